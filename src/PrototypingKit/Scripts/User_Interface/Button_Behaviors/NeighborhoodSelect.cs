/*
 * Handles a neighborhood button click. It switches the interface to the explore view and moves
 * that view to the chosen neighborhood. Before day 6 it also changes the music to match that
 * neighborhood.
 */
using System;

using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class NeighborhoodSelect : MonoBehaviour
{
    public ExploreView.Neighborhood ToNeighborhood;

    public void OnClick()
    {
        InterfaceManager.Instance.SwitchInterface(InterfaceManager.InterfaceState.Explore);

        ExploreView.Instance.GoToNeighborhood(ToNeighborhood);

        // From day 6 on, the music is left as it is, but the view has already switched because
        // those two calls run before this check.
        if (TurnHelper.Instance.Day >= 6) return;

        switch (ToNeighborhood)
        {
            case ExploreView.Neighborhood.Playground:
                AudioManager.Instance.ChangeMusicState(AudioManager.MusicState.Playground, day: -1);
                break;
            case ExploreView.Neighborhood.Downtown:
                AudioManager.Instance.ChangeMusicState(AudioManager.MusicState.Downtown, day: -1);
                break;
            case ExploreView.Neighborhood.KimmyHome:
                AudioManager.Instance.ChangeMusicState(AudioManager.MusicState.KimmyHome, day: -1);
                break;
            case ExploreView.Neighborhood.Home:
                AudioManager.Instance.ChangeMusicState(AudioManager.MusicState.DanaHome, day: -1);
                break;
            default:
                // A neighborhood with no case here throws, but only after the interface and view
                // have already changed.
                throw new ArgumentOutOfRangeException();
        }
    }
}
