/*
 * Passes a tutorial map choice, an int from 0 to 3, on to TutorialExploreView's neighborhood
 * switch.
 */
using Assets.PrototypingKit.Patterns;
using UnityEngine;

public class TutorialMapView : MonoBehaviour
{
    public void PickNeighborhood(int which)
    {
        Singleton<TutorialExploreView>.Instance.GoToNeighborhood((TutorialExploreView.TutorialNeighborhood)which);
    }
}
