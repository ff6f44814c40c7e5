/*
 * Switches between four neighborhood scenes, keeping exactly one active after each
 * GoToNeighborhood call, and manages the kid buttons placed in them. Start hides all neighborhoods
 * and subscribes to the day start event, so every kid button is shown again each day. It also
 * collects every Image under the kid buttons so they can all be faded out and back in together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class ExploreView : Singleton<ExploreView>
{

    public enum Neighborhood
    {
        Playground,
        Downtown,
        KimmyHome,
        Home
    }

    private List<GameObject> _neighborhoodGameObjects; 
    public Neighborhood ActiveNeighborhood;
    public GameObject Downtown, HomeBlock, KimmyHome, Playground;

    public GameObject[] KidButtons;

    private List<Image> KidSprites; 
	
    // Use this for initialization
    void Start () {
        _neighborhoodGameObjects = new List<GameObject>(){Playground, Downtown, KimmyHome, HomeBlock };
        _neighborhoodGameObjects.ForEach(o => o.SetActive(false));
        Singleton<EventManager>.Instance.DayStartEvent.AddListener(OnDayStartEvent);


        // GetComponentsInChildren includes each button's own Image, so backgrounds and sprites are
        // recolored alike.
        KidSprites = new List<Image>();
        foreach (var btn in KidButtons)
        {
            var imgs = btn.GetComponentsInChildren<Image>();
            foreach (var img in imgs)
            {
                KidSprites.Add(img);
            }
        }
    }

    

    public void GoToNeighborhood(Neighborhood which)
    {
        _neighborhoodGameObjects.ForEach(o => o.SetActive(false));
        switch (which)
        {
            case Neighborhood.Playground:
                Playground.SetActive(true);
                break;
            case Neighborhood.Downtown:
                Downtown.SetActive(true);
                break;
            case Neighborhood.KimmyHome:
                KimmyHome.SetActive(true);
                break;
            case Neighborhood.Home:
                HomeBlock.SetActive(true);
                break;
            default:
                // Reached only for an int cast outside 0 to 3, such as one passed from MapView.
                throw new ArgumentOutOfRangeException("which", which, null);
        }
    }

    private void OnDayStartEvent(int whichDay)
    {
        ActivateAllKids();
    }

    public void HideKid(KidDictionary.KidByName.CharacterName which)
    {
        // Indexes by the enum's numeric value, so KidButtons must be ordered to match
        // CharacterName; a value past the array's end throws.
        KidButtons[(int)which].SetActive(false);
    }

    public void ActivateAllKids()
    {
        KidButtons.ToList().ForEach(kid => kid.SetActive(true));
    }

    public void MakeEveryoneInvisible()
    {
        // Color.clear keeps the buttons active but fully transparent; MakeEveryoneVisible restores
        // white, which overwrites any other tint.
        KidSprites.ForEach(sprite => sprite.color = Color.clear);
    }

    public void MakeEveryoneVisible()
    {
        KidSprites.ForEach(sprite => sprite.color = Color.white);
    }
}
