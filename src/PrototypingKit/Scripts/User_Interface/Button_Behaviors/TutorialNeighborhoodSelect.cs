/*
 * On click, switches to the tutorial explore interface and moves that view to the chosen tutorial
 * neighborhood, with no music change.
 */
using Assets.PrototypingKit.Patterns;

using UnityEngine;
using UnityEngine.UI;

public class TutorialNeighborhoodSelect : MonoBehaviour
{
    public TutorialExploreView.TutorialNeighborhood ToNeighborhood;


    public void OnClick()
    {
        InterfaceManager.Instance.SwitchInterface(InterfaceManager.InterfaceState.TutorialExplore);
		TutorialExploreView.Instance.GoToNeighborhood(ToNeighborhood);
    }
}
