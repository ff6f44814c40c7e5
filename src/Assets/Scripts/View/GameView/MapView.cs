/*
 * Forwards a map choice to ExploreView, where 0 to 3 pick Playground, Downtown, KimmyHome and
 * Home.
 */
using Assets.PrototypingKit.Patterns;

public class MapView : Singleton<MapView>
{
    public void PickNeighborhood(int which)
    {
        Singleton<ExploreView>.Instance.GoToNeighborhood((ExploreView.Neighborhood) which);
    }
}
