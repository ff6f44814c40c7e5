/*
 * Drives the game's music and ambient audio as two state machines, each state tied to a named
 * snapshot on MusicMixer or AmbientMixer and an AudioSource to start. Callers pick a state through
 * ChangeMusicState or ChangeAmbientState, and most music states also set a matching ambient state.
 * Each transition goes through ChangeTrack, MusicCrossfade or AmbientCrossfade, which start the
 * incoming source and move the mixer to the snapshot. Update polls the music source started last,
 * so a finished day intro advances to the day loop and a finished outro to the interstitial or, on
 * day 6, back to the loop. Day numbers come from the caller, the day-start event or TurnHelper,
 * and index the per-day source arrays from 1.
 */
using Assets.PrototypingKit.Patterns;
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

[SuppressMessage("ReSharper", "CheckNamespace")]
public class AudioManager : AudioManagerBase<AudioManager> 
{
    /// <summary>
    /// Lengths in seconds. ChangeTrack always fades over VeryFastCrossfadeTime, and the other
    /// constants that are used serve as fade times or as extra start delays.
    /// </summary>
    public const float InstantCrossfadeTime = 0f;
    public const float VeryFastCrossfadeTime = 0.125f;
    public const float FastCrossfadeTime = 0.5f;
    public const float NormalCrossfadeTime = 1f;
    public const float SlowCrossfadeTime = 3f;
    public const float VerySlowCrossfadeTime = 6f;

    /// <summary>
    /// Set only when ChangeMusicState really changes state, so GoToPreviousState returns to the
    /// state that was left by the latest real change.
    /// </summary>
    private MusicState _previousMusicState;

    /// <summary>
    /// Current music state. Update reads it every frame, and ChangeMusicState compares against it
    /// before doing any audio work.
    /// </summary>
    public MusicState MusicMixerState;
    private AmbientState _previousAmbientState;

    public AmbientState AmbientMixerState;
    
    public AudioMixer MusicMixer;
    public AudioMixer AmbientMixer;

    public AudioSource[] IntroSources;
    public AudioSource[] OutroSources;
    public AudioSource[] LoopSources;
    public AudioSource[] DayThreeCutsceneSources;
    
    public AudioSource InterstitialSource;
    public AudioSource NewGameCutsceneSource;
    public AudioSource MainMenuSource;

    public AudioSource ShopLoopSource;
    
    public AudioSource DanaHomeSource;
    public AudioSource KimmyHomeSource;
    public AudioSource DowntonSource;
    public AudioSource PlaygroundSource;
    public AudioSource EndSource;

    public AudioSource AmbientMainMenuSource;
    public AudioSource AmbientDanaHomeSource;
    public AudioSource AmbientKimmyHomeSource;
    public AudioSource AmbientDowntownSource;
    public AudioSource AmbientPlaygroundSource;
    public AudioSource AmbientIntroSource;
    public AudioSource AmbientEndSource;
    public AudioSource AmbientDay3CutsceneSource;
    public AudioSource AmbientNightSource;

    /// <summary>
    /// The Report methods copy next into last right after each transition starts, so outside those
    /// methods the next fields are null and the last fields hold the most recent target.
    /// </summary>
    private AudioMixerSnapshot _lastMusicSnapshot;
    private AudioMixerSnapshot _nextMusicSnapshot;

    private AudioMixerSnapshot _lastAmbientSnapshot;
    private AudioMixerSnapshot _nextAmbientSnapshot;

    /// <summary>
    /// Source started by the latest music transition, watched by Update to tell when an intro or
    /// outro clip has ended. It is null after Paused because that state starts no source.
    /// </summary>
    private AudioSource _watchThisSource;

    public AudioSource FxSource;
    public AudioSource FxDucksSource;
	public AudioClip TeachGameSuccessAudioClip;
    public AudioClip TeachGameFailAudioClip;
    public AudioClip GameZoneAudioClip;
    public AudioClip ChatSurpriseAudioClip;
    public AudioClip ChatGoodAudioClip;

    public enum MusicState
    {
        /// <summary>
        /// As the first member, Paused is value 0 and the field default, so Start's first call
        /// returns early while MusicMixerState still holds it.
        /// </summary>
        Paused,
        Intro,
        DayLoop,
        Outro,
        Interstitial,
        Shop,
        NewGameCutscene,
        DayThreeCutscene,
        MainMenu,
        DanaHome,
        KimmyHome,
        Downtown,
        Playground,
        End
    }

    public enum AmbientState 
    {
        NoAmbient,
        MainMenu,
        Downtown,
        Playground,
        DanaHome,
        KimmyHome,
        Intro,
        End,
        Day3Cutscene,
        Night
    }

    /// <summary>
    /// Resets both channels first. The day-start listener is hooked only when an EventManager
    /// exists, and menu music starts only when the active scene is Menu.
    /// </summary>
    protected override void Start ()
    {
        ChangeMusicState(MusicState.Paused);
        ChangeAmbientState(AmbientState.NoAmbient);
        if (EventManager.Instance != null)
        {
            EventManager.Instance.DayStartEvent.AddListener(NewDayListener);
        }

        if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("Menu"))
        {
            ChangeMusicState(MusicState.MainMenu);
        }

        // GameObject.Find returns null when the object is absent, so GetComponent throws. The
        // catch leaves the FX fields as they were, and a failure on the first lookup skips the
        // second.
        try
        {
            FxSource = GameObject.Find("GlobalUI_SFX").GetComponent<AudioSource>();
            FxDucksSource = GameObject.Find("FX_Ducks").GetComponent<AudioSource>();
        }
        catch (NullReferenceException) {}
    }

    /// <summary>
    /// Unity passes the build index of the scene just loaded. Unlike Start, the Main branch has no
    /// null guards, so both FX objects and EventManager must exist in that scene.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        if (level == SceneManager.GetSceneByName("Main").buildIndex)
        {
            FxSource = GameObject.Find("GlobalUI_SFX").GetComponent<AudioSource>();
            FxDucksSource = GameObject.Find("FX_Ducks").GetComponent<AudioSource>();
            EventManager.Instance.DayStartEvent.AddListener(NewDayListener);
        }

        if (level == SceneManager.GetSceneByName("Menu").buildIndex)
        {
            ChangeMusicState(MusicState.MainMenu);
        }
    }

    /// <summary>
    /// A day of -1 means the day is read from TurnHelper. Without TurnHelper, the three daily
    /// states log an error and fall back to Interstitial, because they need a day to pick a
    /// snapshot and an array slot.
    /// </summary>
    public void ChangeMusicState (MusicState toState, int day = -1)
    {
        var fromState = MusicMixerState;

        if (day == -1)
        {
            if (TurnHelper.Instance != null)
            {
                day = TurnHelper.Instance.Day;
            }
            else if (toState == MusicState.Intro
                     || toState == MusicState.Outro
                     || toState == MusicState.DayLoop)
            {
                Debug.LogError("[AudioManager] Something is trying to set a daily music outside of the main game scene!");
                toState = MusicState.Interstitial;
            }
        }

        MusicMixerState = toState;
        // Requesting the current state does no audio work and leaves _previousMusicState as it
        // was.
        if (fromState == toState)
            return;
        _previousMusicState = fromState;

        switch (toState)
        {
            case MusicState.Intro:
                // Days count from 1, so day 3 looks up snapshot Day3Intro and plays
                // IntroSources[2]. Day 0, or a day past the array length, throws
                // IndexOutOfRangeException.
                ChangeTrack(MusicMixer.FindSnapshot("Day" + day + "Intro"), IntroSources[day - 1]);
                break;
            case MusicState.DayLoop:
                // An extra delay of 1 starts the loop clip 0.125 + 1 = 1.125 s after the call,
                // once the fade is done. Ambient is cleared while the loop plays.
                ChangeTrack(MusicMixer.FindSnapshot("Day" + day + "Loop"), LoopSources[day - 1], 1);
                ChangeAmbientState(AmbientState.NoAmbient);
                break;
            case MusicState.Outro:
                // The extra delay of 0.125 starts the outro 0.25 s after the call.
                ChangeTrack(MusicMixer.FindSnapshot("Day" + day + "Outro"), OutroSources[day - 1], VeryFastCrossfadeTime);
                break;
            case MusicState.Interstitial:
                // The only music state that uses MusicCrossfade. The fade lasts 3 s, and
                // InterstitialSource keeps its position if it is already playing and looping.
                MusicCrossfade(MusicMixer.FindSnapshot("Interstitial"), InterstitialSource, SlowCrossfadeTime);
                break;
            case MusicState.Shop:
                ChangeTrack(MusicMixer.FindSnapshot("Shop"), ShopLoopSource);
                break;
            case MusicState.NewGameCutscene:
                ChangeTrack(MusicMixer.FindSnapshot("NewGameCutscene"), NewGameCutsceneSource);
                ChangeAmbientState(AmbientState.Intro);
                break;
            case MusicState.MainMenu:
                ChangeTrack(MusicMixer.FindSnapshot("MainMenu"), MainMenuSource);
                ChangeAmbientState(AmbientState.MainMenu);
                break;
            case MusicState.DanaHome:
                // Each of the four location states starts its clip 0.125 + 0.5 = 0.625 s after the
                // call and fades its ambient over 0.5 s.
                ChangeTrack(MusicMixer.FindSnapshot("DanaHome"), DanaHomeSource, 0.5f);
                ChangeAmbientState(AmbientState.DanaHome, 0.5f);
                break;
            case MusicState.KimmyHome:
                ChangeTrack(MusicMixer.FindSnapshot("KimmyHome"), KimmyHomeSource, 0.5f);
                ChangeAmbientState(AmbientState.KimmyHome, 0.5f);
                break;
            case MusicState.Downtown:
                ChangeTrack(MusicMixer.FindSnapshot("Downtown"), DowntonSource, 0.5f);
                ChangeAmbientState(AmbientState.Downtown, 0.5f);
                break;
            case MusicState.Playground: 
                ChangeTrack(MusicMixer.FindSnapshot("Playground"), PlaygroundSource, 0.5f);
                ChangeAmbientState(AmbientState.Playground, 0.5f);
                break;
            case MusicState.Paused:
                // With a null source the extra delay has no effect. The music mixer reaches
                // AllMute over 0.125 s while the ambient fade takes 1 s.
                ChangeTrack(MusicMixer.FindSnapshot("AllMute"), null, NormalCrossfadeTime);
                ChangeAmbientState(AmbientState.NoAmbient, NormalCrossfadeTime);
                break;
            // No audio change happens here. TriggerDayThreeCutsceneTrack sets this state and then
            // picks the track itself.
            case MusicState.DayThreeCutscene:
                break;
            case MusicState.End:
                ChangeTrack(MusicMixer.FindSnapshot("End"), EndSource, 0.5f);
                ChangeAmbientState(AmbientState.End);
                break;
            default:
                // Reached only by values outside the enum, such as a cast integer.
                throw new ArgumentOutOfRangeException("toState", toState, null);
        }
    }

    /// <summary>
    /// Each real change records the state it left, so two calls in a row swap between the last two
    /// states.
    /// </summary>
    public void GoToPreviousState()
    {
        ChangeMusicState(_previousMusicState);
    }
	/// <summary>
	/// Any override of 0 or less, including the default -1, becomes 0.5 s, while Paused passes 1
	/// and gets a 1 s fade. There is no same-state check, so every call restarts the transition.
	/// </summary>
	public void ChangeAmbientState(AmbientState toState, float fadeTimeOverride = -1f)
	{
		switch (toState)
		{
		    case AmbientState.MainMenu:
                AmbientCrossfade(AmbientMixer.FindSnapshot("MainMenu"), AmbientMainMenuSource, fadeTimeOverride > 0 ? fadeTimeOverride : 0.5f);
                break;
            case AmbientState.Downtown:
                AmbientCrossfade(AmbientMixer.FindSnapshot("Downtown"), AmbientDowntownSource, fadeTimeOverride > 0 ? fadeTimeOverride : 0.5f);
                break;
            case AmbientState.Playground:
                AmbientCrossfade(AmbientMixer.FindSnapshot("Playground"), AmbientPlaygroundSource, fadeTimeOverride > 0 ? fadeTimeOverride : 0.5f);
                break;
            case AmbientState.DanaHome:
                // DanaHome uses the snapshot named Home, not DanaHome.
                AmbientCrossfade(AmbientMixer.FindSnapshot("Home"), AmbientDanaHomeSource, fadeTimeOverride > 0 ? fadeTimeOverride : 0.5f);
                break;
            case AmbientState.KimmyHome:
                AmbientCrossfade(AmbientMixer.FindSnapshot("KimmyHome"), AmbientKimmyHomeSource, fadeTimeOverride > 0 ? fadeTimeOverride : 0.5f);
                break;
            case AmbientState.NoAmbient:
                // No source is stopped here. What stays audible depends on the AllMute snapshot's
                // mixer settings.
                AmbientCrossfade(AmbientMixer.FindSnapshot("AllMute"), null, fadeTimeOverride > 0 ? fadeTimeOverride : 0.5f);
                break;
            case AmbientState.Intro:
                AmbientCrossfade(AmbientMixer.FindSnapshot("Intro"), AmbientIntroSource, fadeTimeOverride > 0 ? fadeTimeOverride : 0.5f);
                // Play is called after the crossfade whether or not Crossfade already started the
                // source.
                AmbientIntroSource.Play();
                break;
            case AmbientState.End:
                AmbientCrossfade(AmbientMixer.FindSnapshot("End"), AmbientEndSource, fadeTimeOverride > 0 ? fadeTimeOverride : 0.5f);
                break;
            case AmbientState.Day3Cutscene:
                AmbientCrossfade(AmbientMixer.FindSnapshot("Day3_2"), AmbientDay3CutsceneSource, fadeTimeOverride > 0 ? fadeTimeOverride : 0.5f);
                break;
            case AmbientState.Night:
                AmbientCrossfade(AmbientMixer.FindSnapshot("Night"), AmbientNightSource, fadeTimeOverride > 0 ? fadeTimeOverride : 0.5f);
                break;
			default:
				throw new ArgumentOutOfRangeException("toState", toState, null);
		}
	}

    /// <summary>
    /// Only Intro and Outro react. Their transitions read TurnHelper.Instance, except the Outro
    /// branch taken when no source is watched.
    /// </summary>
    private void Update ()
    {
        switch (MusicMixerState)
        {
            case MusicState.Paused:
                break;
            case MusicState.Intro:
                if (_watchThisSource != null)
                {
                    // The watched source stops playing when a non-looping intro clip ends. With no
                    // watched source, the loop starts at once.
                    if (!_watchThisSource.isPlaying)
                    {
                        ChangeMusicState(MusicState.DayLoop, TurnHelper.Instance.Day);
                    }    
                }
                else
                {
                    ChangeMusicState(MusicState.DayLoop, TurnHelper.Instance.Day);
                }
                break;
            case MusicState.DayLoop:
                break;
            case MusicState.Outro:
                if (_watchThisSource != null)
                {
                    // When the outro ends, day 6 goes back to its day loop and every other day
                    // moves to the interstitial.
                    if (!_watchThisSource.isPlaying)
                        ChangeMusicState(TurnHelper.Instance.Day == 6 ? MusicState.DayLoop : MusicState.Interstitial);
                }
                else
                {
                    ChangeMusicState(MusicState.Interstitial);
                }
                break;
            case MusicState.Interstitial:
                break;
            case MusicState.Shop:
                break;
            case MusicState.NewGameCutscene:
                break;
            case MusicState.MainMenu:
                break;
            case MusicState.DanaHome:
                break;
            case MusicState.KimmyHome:
                break;
            case MusicState.Downtown:
                break;
            case MusicState.Playground:
                break;
            case MusicState.DayThreeCutscene:
                break;
            case MusicState.End:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Called right after a transition is started, so last marks the requested snapshot rather than
    /// one that has finished fading.
    /// </summary>
    private void ReportFinishMusicTransition()
    {
        _lastMusicSnapshot = _nextMusicSnapshot;
        _nextMusicSnapshot = null;
    }

    private void ReportFinishAmbientTransition()
    {
        _lastAmbientSnapshot = _nextAmbientSnapshot;
        _nextAmbientSnapshot = null;
    }

    /// <summary>
    /// A stopped source starts, a playing non-looping source restarts from the top, and a playing
    /// looping source restarts only when resetLoop is true and otherwise keeps its position. A null
    /// source skips straight to the snapshot move.
    /// </summary>
    private void Crossfade (AudioMixer targetMixer, AudioMixerSnapshot toSnapshot, AudioSource incomingSource, float crossfadeTime, bool resetLoop = false)
    {
        if (incomingSource)
        {
            if (!incomingSource.isPlaying)
                incomingSource.Play();
            else if (!incomingSource.loop || (incomingSource.loop && resetLoop))
            {
                incomingSource.Stop();
                incomingSource.Play();
            }
        }

        // A single snapshot at weight 1 is a plain transition to that snapshot over crossfadeTime
        // seconds.
        targetMixer.TransitionToSnapshots(new[] { toSnapshot }, new[] { 1f }, crossfadeTime);
    }

    private void MusicCrossfade (AudioMixerSnapshot toSnapshot, AudioSource incomingSource, float crossfadeTime, bool resetLoop = false)
    {
        _nextMusicSnapshot = toSnapshot;
        _watchThisSource = incomingSource;
        Crossfade(MusicMixer, toSnapshot, incomingSource, crossfadeTime, resetLoop);
        ReportFinishMusicTransition();
    }

    private void AmbientCrossfade (AudioMixerSnapshot toSnapshot, AudioSource incomingSource, float crossfadeTime, bool resetLoop=false)
    {
        _nextAmbientSnapshot = toSnapshot;
        Crossfade(AmbientMixer, toSnapshot, incomingSource, crossfadeTime, resetLoop);
        ReportFinishAmbientTransition();
    }

    /// <summary>
    /// The fade length is fixed at VeryFastCrossfadeTime, and additionalDelay only postpones the
    /// clip. The source is always stopped and restarted, so with additionalDelay 0.5 a clip already
    /// playing starts over from the top 0.625 s later.
    /// </summary>
    private void ChangeTrack (AudioMixerSnapshot toSnapshot, AudioSource incomingSource, float additionalDelay = 0f)
    {
        _nextMusicSnapshot = toSnapshot;
        _watchThisSource = incomingSource;
        float crossfadeTime = VeryFastCrossfadeTime;
        if (_watchThisSource)
        {
            _watchThisSource.Stop();
            _watchThisSource.PlayDelayed(crossfadeTime + additionalDelay);
        }

        MusicMixer.TransitionToSnapshots(new[] { _nextMusicSnapshot }, new[] { 1f }, crossfadeTime);
        ReportFinishMusicTransition();
    }

    /// <summary>
    /// Hooked to DayStartEvent. The event's day is passed on explicitly, so TurnHelper is not read
    /// here.
    /// </summary>
    private void NewDayListener (int day)
    {
        ChangeMusicState(MusicState.Intro, day);
    }

    /// <summary>
    /// whichTrack counts from 1, so track 2 uses snapshot D3Cutscene2 and
    /// DayThreeCutsceneSources[1]. Repeat calls still switch tracks, because only the state change
    /// is skipped once the state is already DayThreeCutscene. Track 1 pairs with Night ambient and
    /// higher tracks with Day3Cutscene.
    /// </summary>
    public void TriggerDayThreeCutsceneTrack(int whichTrack)
    {
        ChangeMusicState(MusicState.DayThreeCutscene);
        ChangeTrack(MusicMixer.FindSnapshot("D3Cutscene" + whichTrack), DayThreeCutsceneSources[whichTrack-1], VeryFastCrossfadeTime);
        ChangeAmbientState(whichTrack < 2 ? AmbientState.Night : AmbientState.Day3Cutscene);
    }
}
