/*
 * Switches the app between full-screen views by turning every view in _views off and then turning
 * on only the ones that belong to the requested InterfaceState. Each switch also resets shared UI
 * (confirm dialog, journal, watch, chat), refreshes the money label, records PreviousState and
 * State, and changes the music for some states. A chat can be started at once with StartChat, or
 * queued with QueueChat and shown later by TrySwitchToQueuedView. Listeners on EventDidSwitchView
 * are told whenever the state really changes, except when the new state is None.
 */
using System;
using System.Collections.Generic;
using Assets.PrototypingKit;
using Assets.PrototypingKit.Patterns;
using Chat;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class should have a public function for each possible view in the app.
/// It handles the priority logic for which view should be showing.
/// </summary>
public class InterfaceManager : Singleton<InterfaceManager>
{

	public enum InterfaceState
	{
		Map,
		Dialogue,
		Explore,
		Store,
		Calendar,
		PlaydateSelect,
		TutorialMap,
		TutorialExplore,
		TutorialSlideshow,
		None
	}

	/// <summary>
	/// Holds only the views that SwitchInterface turns off wholesale. The watch, journal and
	/// confirm view are not in this list and are reset one by one instead.
	/// </summary>
	private List<GameObject> _views;
	public GameObject DialogueView;
	public GameObject ExploreViewObject;
	public GameObject JournalView;
	public GameObject MapView;
	public GameObject StoreView;
	public GameObject Watch;
	public GameObject ConfirmView;
	public GameObject CalendarView;
	public GameObject PlaydateSelectView;
	public GameObject TutorialMapView;
	public GameObject TutorialExploreView;
	public GameObject TutorialSlideshowView;

	/// <summary>
	/// Label that shows the user's money. SwitchInterface rewrites it on every switch.
	/// </summary>
	public Text Money;

	public AlphaFadeOut Fade;
	public AlphaFadeOut LongFade;

	private void Awake()
	{
		EventDidSwitchView = new DidSwitchViewEvent();
        // Awake builds the list and the event before any Start runs, so Start here and listeners
        // added elsewhere find them ready.
        _views = new List<GameObject> {MapView, DialogueView, ExploreViewObject, StoreView, CalendarView, PlaydateSelectView, TutorialExploreView, TutorialMapView, TutorialSlideshowView};
        _views.ForEach(view => view.SetActive(false));
    }

	// Use this for initialization
	private void Start()
	{
        SwitchInterface(InterfaceState.Map);
        LongFade.gameObject.SetActive(true);
    }

    /// <summary>
    /// SwitchInterface sets _queuedState back to None. A second call with nothing queued therefore
    /// switches to None, which leaves every view in _views hidden.
    /// </summary>
    public void TrySwitchToQueuedView()
	{
		SwitchInterface(_queuedState);
	}

	public bool SwitchInterface(InterfaceState toState)
	{
		_views.ForEach(view => view.SetActive(false));

        ExploreView.Instance.MakeEveryoneVisible();

		// Money is stored in hundredths and shown in the current culture's currency format. For
		// example, 1234 becomes 12.34, which shows as "$12.34" under an en-US culture.
		Money.text = string.Format ("{0:C}", GameManager.Instance.UserInfo.Money / 100f);

		ConfirmView.SetActive(false);
		JournalView.GetComponent<JournalController>().Hide();
		Watch watch = Watch.GetComponent<Watch>();
		watch.Hide();
		ChatManager.Instance.Clear();
		ChatView.Instance.DisableBackButton();

		// The fade only plays on a real change; switching to the state that is already current
		// skips it.
		if (State != toState)
		{
			Fade.DoFade();
		}

		// PreviousState must be captured before State is overwritten, because the Dialogue case
		// and the return value both compare against it.
		PreviousState = State;
		State = toState;
		// Any explicit switch drops a chat queued by QueueChat.
		_queuedState = InterfaceState.None;

		switch (toState)
		{
			case InterfaceState.Map:
				Watch.SetActive(true);
				watch.ShowSmall();
				MapView.SetActive(true);
				JournalView.GetComponent<JournalController>().Show(false);
                JournalView.GetComponent<JournalController>().Close();
                // Before the tutorial is done, the map plays the interstitial music instead of the
                // day loop.
                AudioManager.Instance.ChangeMusicState(
					GameManager.Instance.UserInfo.DidTutorial ? AudioManager.MusicState.DayLoop : AudioManager.MusicState.Interstitial);
				break;
			case InterfaceState.Dialogue:
				ExploreView.Instance.MakeEveryoneInvisible();
				
				// During the tutorial, dialogue sits over the tutorial explore view instead of the
				// normal one.
				if(!GameManager.Instance.UserInfo.DidTutorial)
				{
					TutorialExploreView.SetActive(true);
				}
				else
				{
					ExploreViewObject.SetActive(true);
				}
				
				DialogueView.SetActive(true);
				watch.Hide();

                if (PreviousState != InterfaceState.Dialogue)
                {
                    RectTransform rect = ChatView.Instance.DialogueBox.GetComponent<RectTransform>();

                    // This works out to (0, 100, 0). The dialogue box is repositioned only when
                    // entering Dialogue from another state, so dialogue that follows dialogue
                    // keeps its current position.
                    rect.anchoredPosition3D = (Vector3.zero) - Vector3.down * 100;
                }
				break;
			case InterfaceState.Explore:
				ExploreViewObject.SetActive(true);
				GameManager.Instance.Kids.ForEach(kid => kid.ChangePosition());
				watch.Hide();
				break;
			case InterfaceState.Store:
				StoreView.SetActive(true);

				AudioManager.Instance.ChangeMusicState(AudioManager.MusicState.Shop);
				break;
			case InterfaceState.None:
				break;
			case InterfaceState.Calendar:
				CalendarView.SetActive(true);
				break;
			case InterfaceState.PlaydateSelect:
				// Kid visibility is updated before the select view is shown.
				PlaydateManager.Instance.ToggleKids();
				PlaydateSelectView.SetActive(true);
				break;
			case InterfaceState.TutorialMap:
				TutorialMapView.SetActive(true);
				JournalView.GetComponent<JournalController>().Show(false);
				watch.ShowSmall();
				AudioManager.Instance.ChangeMusicState(AudioManager.MusicState.Interstitial);
				break;
			case InterfaceState.TutorialExplore:
				TutorialExploreView.SetActive(true);
				watch.Hide();
				break;
			case InterfaceState.TutorialSlideshow:
				TutorialSlideshowView.SetActive(true);
				break;
			default:
				// This is reachable through the int overload with a value outside the enum, such
				// as 42.
				throw new ArgumentOutOfRangeException("toState", toState, null);
		}

        // The result is true when the state changed. It is false for a repeat switch, such as Map
        // to Map.
        bool viewDidSwitch = PreviousState != toState;

        if (viewDidSwitch && toState != InterfaceState.None)
        {
            EventDidSwitchView.Invoke(toState);
        }
        return viewDidSwitch;
    }

    public void StartFirstDay()
    {
		StartChat(Resources.Load(GeneralChat.GetPath(GeneralChat.Category.Intro, 1)) as TextAsset);
	    AudioManager.Instance.ChangeMusicState(AudioManager.MusicState.Intro);
    }

	public void StartChat(TextAsset table)
	{
		// The switch runs before the table is enqueued, because SwitchInterface calls
		// ChatManager.Instance.Clear(). Enqueueing first would place the table ahead of that
		// clear.
		SwitchInterface(InterfaceState.Dialogue);
		ChatManager.EnqueueTable(table);
		ChatManager.Instance.DisplayNextLine(0);
	}

	public void QueueChat(TextAsset table)
	{
		// Unlike StartChat, this does not switch views; the Dialogue state only takes effect on
		// TrySwitchToQueuedView.
		_queuedState = InterfaceState.Dialogue;
		
		ChatManager.EnqueueTable(table);
		ChatManager.Instance.DisplayNextLine(0);
	}

	/// <summary>
	/// The int is cast by declaration order: 0 is Map, 1 is Dialogue, and so on up to 9, which is
	/// None.
	/// </summary>
	public void SwitchInterface(int toState)
	{
		SwitchInterface((InterfaceState) toState);
	}

    public InterfaceState PreviousState { get; private set; }
    public InterfaceState State;
    private InterfaceState _queuedState;

    public DidSwitchViewEvent EventDidSwitchView;
}
