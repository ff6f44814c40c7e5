/*
 * Shows a randomly chosen dog pair while StuckChecker reports that the player is stuck. Update
 * picks a pair once and hides it when the player is no longer stuck. _didPick stays set until the
 * next day starts, so at most one pick happens per day.
 */
using UnityEngine;

public class DoggletWalker : MonoBehaviour
{
    public GameObject[] Doges;
    public GameObject[] Doggerinos;
    public PlayerStuckChecker StuckChecker;

    private bool _didPick;

    void Awake()
    {
        Assets.PrototypingKit.Patterns.Singleton<EventManager>.Instance.DayStartEvent.AddListener(OnDayStartEvent);
    }


	void Start ()
    {
        HideDogge();
        _didPick = false;
	}
	public void Update ()
    {
	    if(StuckChecker.PlayerIsStuck)
            PickDogge();
        else if(_didPick && !StuckChecker.PlayerIsStuck)
            HideDogge();

	}

    void PickDogge()
    {
        if(_didPick)
            return;
        HideDogge();
        // The same index turns on an entry in both arrays, so Doges and Doggerinos are paired by
        // position.
        var rand = Random.Range(0, Doges.Length);
        Doges[rand].SetActive(true);
        Doggerinos[rand].SetActive(true);
        _didPick = true;
    }

    private void OnDayStartEvent(int whichDay)
    {
        HideDogge();
        _didPick = false;
    }

    private void HideDogge()
    {
        foreach (var go in Doges)
            go.SetActive(false);
        foreach (var go in Doggerinos)
            go.SetActive(false);
    }
}
