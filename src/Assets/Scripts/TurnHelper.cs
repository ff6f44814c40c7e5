using UnityEngine;
using Assets.PrototypingKit.Patterns;

/// <summary>
/// Owns the day and turn counters. Requests are queued as counters and applied on the next
/// interface switch (turns) or in Update (day changes).
/// </summary>
public class TurnHelper : Singleton<TurnHelper>
{
    public const int TurnMax = 5;
	public const int DayMax = 6;
	
	public Watch Watch;
	public int Day;
	public int TurnsRemaining;
	public GameObject DayIntroSlideshow;
	public CalendarImage Calendar;
	private int _shouldUseTurn;
	private int _shouldEndDay;
	private int _shouldStartNextDay;
    
    private void Start()
    {
        // -1 marks the counters as unsynchronized until Synchronize copies the saved values.
        Day = -1;
        TurnsRemaining = -1;
	    Singleton<InterfaceManager>.Instance.EventDidSwitchView.AddListener(OnInterfaceChangeComplete);
        Synchronize();
    }
   
    public void Synchronize()
    {
        Day = Singleton<GameManager>.Instance.UserInfo.CurrentDay;
        TurnsRemaining = Singleton<GameManager>.Instance.UserInfo.TurnsRemaining;
        
        if (TurnsRemaining == 0)
        {
            // If we're synchronizing to a time where the day is over, make sure that day ends on
            // time every time. This is important for not missing autosave points after loading.
            _shouldEndDay += 1;
        }

        // Day six needs DaySixManager monitoring as soon as a save is loaded.
        if (Day == DayMax) // Has to be 6 when you're loading a save file
        {
            Singleton<DaySixManager>.Instance.DaySixState = DaySixManager.State.Monitoring;
        }
    }
	
	void OnInterfaceChangeComplete (InterfaceManager.InterfaceState toState)
	{	
		// Every completed interface switch calls this, but a turn is spent only if one was queued.
		UseTurn();
	}

	void Update()
    {
		// A queued day start runs before the day-end check in the same frame.
		if (ShouldStartNextDay())
		{
			StartNewDay();
		}
		
		// Day end waits until the watch is idle or has finished animating.
		if (ShouldEndDay() && (Watch.WatchState == Watch.State.AnimationDidFinish || Watch.WatchState == Watch.State.Idle))
		{
		    EndDay();
		}
    }

    private void UseTurn()
    {
	    if (_shouldUseTurn > 0)
	    {
		    if (_shouldUseTurn > 1)
			    Debug.LogWarning("Something is trying to use multiple turns!");
		    
		    // Several queued requests still spend a single turn.
		    _shouldUseTurn = 0;

		    // TurnsRemaining never goes below zero here.
		    if (TurnsRemaining > 0)
		    {
			    TurnsRemaining--;
		    }

		    // Reaching zero queues the day end. The model is updated before TurnEndEvent, so
		    // listeners such as PlayerStuckChecker read the new count.
		    if (TurnsRemaining == 0)
		    {
			    _shouldEndDay++;
		    }
		    
			// Update the model.
			Singleton<GameManager>.Instance.UserInfo.TurnsRemaining = TurnsRemaining;
		    
			// Tell everyone we've used a turn.
			Singleton<EventManager>.Instance.TurnEndEvent.Invoke();
			
			// Don't forget to save...
			Singleton<GameManager>.Instance.Autosave();
	    }
    }
    
    private void UseAllRemainingTurns(bool autosave = true)
    {
	    // With no turns remaining and a day end queued, Update will call EndDay.
	    TurnsRemaining = 0;
	    // Queued here and carried out by Update once the watch allows it.
	    _shouldEndDay++;
	    
	    // Update the model.
	    Singleton<GameManager>.Instance.UserInfo.TurnsRemaining = 0;
	    
	    // Tell everyone we've used a turn.
	    Singleton<EventManager>.Instance.TurnEndEvent.Invoke();
	    
	    if (autosave)
	    Singleton<GameManager>.Instance.Autosave();
    }

    private void EndDay(bool autosave = true)
    {
	    _shouldEndDay = 0;

	    // Days 1 to 5 raise DayEndEvent; the last day does not.
	    if (Day < 6)
	            Singleton<EventManager>.Instance.DayEndEvent.Invoke();
	    
        if (autosave)
            Singleton<GameManager>.Instance.Autosave();

        // After the day is over, show the chat interface required for end of day.
	    string endOuputPath = Chat.GeneralChat.GetPath(Chat.GeneralChat.Category.Outro,
		    Singleton<GameManager>.Instance.UserInfo.CurrentDay, 1);

	    var endChatFile = Resources.Load(endOuputPath) as TextAsset;
	    Singleton<InterfaceManager>.Instance.StartChat(endChatFile);

        Singleton<ExploreView>.Instance.GoToNeighborhood(ExploreView.Neighborhood.KimmyHome);
        
        Singleton<AudioManager>.Instance.ChangeMusicState(AudioManager.MusicState.Outro);
    }

    public void StartGameOutro()
    {
		string endOuputPath = Chat.GeneralChat.GetPath(Chat.GeneralChat.Category.Outro, 6, 1);	
		var endChatFile = Resources.Load(endOuputPath) as TextAsset;
		Singleton<InterfaceManager>.Instance.StartChat(endChatFile);
        Singleton<AudioManager>.Instance.ChangeMusicState(AudioManager.MusicState.Outro);
        Singleton<ChatView>.Instance.PhoneImage.SetActive(true);
    }
    
    private void StartNewDay(bool autosave = true)
    {
	    // By default, start a new day.
	    if (Day >= DayMax)
	    {
		    Debug.LogError("[Turn Helper] You can't go to the next day! You're at the end!");
	    }
	    
	    Day++;
	    // Each day starts with TurnMax (5) turns.
	    TurnsRemaining = TurnMax;
	    
	    // Reset the states.
	    _shouldStartNextDay = 0;
	    // Clearing the queues drops requests left over from the previous day.
	    _shouldEndDay = 0;
	    _shouldUseTurn = 0;
	    
	    // Update the model.
	    Singleton<GameManager>.Instance.UserInfo.CurrentDay = Day;
	    Singleton<GameManager>.Instance.UserInfo.TurnsRemaining = TurnsRemaining;
	    // Reset so Dean's intro chat plays on the first store visit of the new day.
	    Singleton<GameManager>.Instance.UserInfo.UsedStoreToday = false;
	    
        // The model values are set before the save and DayStartEvent, so the store preset and the
        // stuck check use the new day.
        if (autosave)
            Singleton<GameManager>.Instance.Autosave();
	    
	    // Tell everyone the day has started.
	    Singleton<EventManager>.Instance.DayStartEvent.Invoke(Day);
	    
	    // Starts a text chat in the phone interface, loading the appropriate intro at the given day
	    Singleton<InterfaceManager>.Instance.StartChat(Resources.Load(Chat.GeneralChat.GetPath(Chat.GeneralChat.Category.Intro, Singleton<GameManager>.Instance.UserInfo.CurrentDay, 0)) as TextAsset);
	    // Day one has no calendar animation.
	    if (Day > 1)
	    {
		    // Show the calendar
		    Calendar.ShowCalendarToDayIntroAnim(Day);
	    }
	    
	    // Keep a save of the start of this day.
	    Singleton<GameManager>.Instance.Save(Singleton<SaveFileManager>.Instance.Profile.DayStartFilePath);
    }

	/* Event Listeners */

	public void UseTurnOnNextInterfaceChangeDidFinish()
	{
		Debug.Log("[Turn Helper] Turn End message received!");
		
		// Ignored while a day change is pending, so no turn carries into the new day.
		if (ShouldEndDay() || ShouldStartNextDay())
		{
			Debug.Log("[Turn Helper] Preventing turn use because a day change is queued!");
			return;	
		}
		
		_shouldUseTurn++;
	}

	public void EndDayOnNextInterfaceChangeDidFinish()
	{
		Debug.Log("[Turn Helper] Day End message received!");
		// No autosave here, because EndDay saves when it runs.
		UseAllRemainingTurns(autosave: false);
	}

	public void StartNextDayOnInterfaceChangeDidFinish()
	{
		Debug.Log("[Turn Helper] New Day Start message received!");
		_shouldStartNextDay++;
	}

	private bool ShouldEndDay()
	{
		if (_shouldEndDay > 0)
		{
			if (_shouldEndDay > 1)
				Debug.LogWarning("Something is trying to use multiple days!");
			
			return true;
		}
		
		return false;
	}

	private bool ShouldStartNextDay()
	{
		if (_shouldStartNextDay > 0)
		{
			if (_shouldStartNextDay > 1)
				Debug.LogWarning("Something is trying to start multiple days!");
			
			return true;
		}
		
		return false;
	}
}
