/*
 * Tutorial counterpart of ExploreView's neighborhood switching. Start hides all four
 * neighborhoods, and GoToNeighborhood then shows only the requested one. It throws for a value
 * outside the enum, such as an out-of-range int cast by TutorialMapView. Kid buttons can be hidden
 * one at a time by character, or all shown again at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using UnityEngine;

public class TutorialExploreView : Singleton<TutorialExploreView>
{

    public enum TutorialNeighborhood
    {
        Playground,
        Downtown,
        KimmyHome,
        Home
    }

    private List<GameObject> _neighborhoodGameObjects;
    public TutorialNeighborhood ActiveNeighborhood;
    public GameObject Downtown, HomeBlock, KimmyHome, Playground;

    public GameObject[] KidButtons;

    // Use this for initialization
    void Start()
    {
        _neighborhoodGameObjects = new List<GameObject>() { Playground, Downtown, KimmyHome, HomeBlock };
        _neighborhoodGameObjects.ForEach(o => o.SetActive(false));
    }

    public void GoToNeighborhood(TutorialNeighborhood which)
    {
        // Hides all four first so only the requested neighborhood remains active.
        _neighborhoodGameObjects.ForEach(o => o.SetActive(false));
        switch (which)
        {
            case TutorialNeighborhood.Playground:
                Playground.SetActive(true);
                break;
            case TutorialNeighborhood.Downtown:
                Downtown.SetActive(true);
                break;
            case TutorialNeighborhood.KimmyHome:
                KimmyHome.SetActive(true);
                break;
            case TutorialNeighborhood.Home:
                HomeBlock.SetActive(true);
                break;
            default:
                throw new ArgumentOutOfRangeException("which", which, null);
        }
    }

    private void OnDayEndEvent()
    {
        KidButtons.ToList().ForEach(kid => kid.SetActive(true));
    }

    public void HideKid(KidDictionary.KidByName.CharacterName which)
    {
        // Indexes KidButtons by the CharacterName value, so the array's order must match that
        // enum; a value past its end throws.
        KidButtons[(int)which].SetActive(false);
    }
}
