/*
 * Keeps the player's options in an OptionsJson, mirrors them onto UI toggles and sliders, and
 * pushes the volumes into AudioManager's MasterMixer. On Start it loads the profile's options
 * file, first writing one from the Resources defaults if none exists. On disable it writes the
 * current options back. The file holds a JSON object with the options nested under an "Options"
 * field.
 */
using UnityEngine;
using Assets.PrototypingKit.Patterns;
using System;
using System.IO;
using PrototypingKit.UnityJSON;
using UnityEngine.UI;

public class OptionsModule : Singleton<OptionsModule>
{
	public OptionsJson Options;
    public Toggle AutoModeAlwaysAvailableToggle;
    public Toggle AutoSkipSeenDialogueToggle;
    public Slider AutoModeDelayMillisSlider;
    public Slider TextDelayMillisSlider;
    public Slider MasterVolumeSlider;
    public Slider MusicVolumeSlider;
    public Slider FxVolumeSlider;
    public Slider AmbientVolumeSlider;

    public void Start()
    {
        // Without a SaveFileManager there is no profile path, so nothing is loaded and Options
        // keeps whatever it already holds.
        if(!SaveFileManager.Instance)
        {
            Debug.LogWarning("[Options Module] Save file not loaded!");
            return;
        }

        Load(SaveFileManager.Instance.Profile.OptionsFilePath);
    }

    public void OnEnable()
    {
	    
    }

	public void OnDisable()
	{
		Save();
	}

    /// <summary>
    /// Each setting is applied through its setter before its slider is moved, so the delays are
    /// clamped and the mixer receives the volumes as loaded.
    /// </summary>
    public void Initialize(OptionsJson withSettings)
	{
		Options = withSettings;

        AutoModeAlwaysAvailableToggle.isOn = Options.AutoDisplayModeAlwaysAvailable;
        AutoSkipSeenDialogueToggle.isOn = Options.SkipSeenDialogue;

        SetAutoDisplayDelay(Options.AutoModeDelayMillis);
        AutoModeDelayMillisSlider.value = Options.AutoModeDelayMillis;

        SetTextDisplayDelay(Options.TextDelayMillis);
        TextDelayMillisSlider.value = Options.TextDelayMillis;
		
        SetMasterVolume(withSettings.VolumeMaster);
        MasterVolumeSlider.value = withSettings.VolumeMaster;

        SetAmbientVolume(withSettings.VolumeAmbient);
        AmbientVolumeSlider.value = withSettings.VolumeAmbient;

        SetMusicVolume(withSettings.VolumeMusic);
        MusicVolumeSlider.value = withSettings.VolumeMusic;

        SetEffectsVolume(withSettings.VolumeEffects);
        FxVolumeSlider.value = withSettings.VolumeEffects;

        Debug.LogFormat("[OptionsModule] Initialized with settings {0}", Options.Print());
	}

    /// <summary>
    /// The model and the toggle are both updated, so calling this from code keeps the UI in step.
    /// </summary>
    public void SetAutoDisplayModeSetting(bool toState)
    {
        Options.AutoDisplayModeAlwaysAvailable = toState;
        AutoModeAlwaysAvailableToggle.isOn = Options.AutoDisplayModeAlwaysAvailable;
    }

    public void SetAutoSkipSeenDialogueSetting(bool toState)
    {
        Options.SkipSeenDialogue = toState;
        AutoSkipSeenDialogueToggle.isOn = Options.SkipSeenDialogue;
    }

    public void SetAutoDisplayDelay(float value)
    {
        // The value is clamped to the slider's range, with the bounds truncated to int. For
        // example, on a 0–5000 slider a value of 7000 is stored as 5000. The result is then
        // truncated to whole milliseconds.
        value = Mathf.Clamp(value, (int) AutoModeDelayMillisSlider.minValue, (int) AutoModeDelayMillisSlider.maxValue);

        Options.AutoModeDelayMillis = (int) value;
    }

    public void SetTextDisplayDelay(float value)
    {
        value = Mathf.Clamp(value, (int) TextDelayMillisSlider.minValue, (int) TextDelayMillisSlider.maxValue);

        Options.TextDelayMillis = (int) value;
    }

    public void SetMasterVolume(float value)
    {
        // The string must match a parameter exposed on the mixer. The value is passed through
        // unchanged and stored as is.
        AudioManager.Instance.MasterMixer.SetFloat("MasterVolume", value);

        Options.VolumeMaster = value;
    }

    public void SetMusicVolume(float value)
    {
        AudioManager.Instance.MasterMixer.SetFloat("MusicVolume", value);

        Options.VolumeMusic = value;
    }

    public void SetAmbientVolume(float value)
    {
        AudioManager.Instance.MasterMixer.SetFloat("AmbientVolume", value);

        Options.VolumeAmbient = value;
    }

    public void SetEffectsVolume(float value)
    {
        AudioManager.Instance.MasterMixer.SetFloat("FxVolume", value);

        Options.VolumeEffects = value;
    }

	public void Save()
	{
		JSONObject objData = new JSONObject(JSONObject.Type.OBJECT);
		// The current options are printed and re-parsed, then nested under "Options", which is the
		// shape Load expects.
		JSONObject fileData = new JSONObject(Singleton<OptionsModule>.Instance.Options.Print(), -2, false, false);

		objData.AddField("Options", fileData);

		try
		{
			FileUtility.WriteToFile(SaveFileManager.Instance.Profile.OptionsFilePath, objData.Print(true));
		}
		catch (System.NullReferenceException)
		{
			Debug.LogWarningFormat("[Options Module] Save file manager was null!");
		}
	}

    /// <summary>
    /// Writes the defaults from Resources/JSON/options to the profile file without touching the
    /// in-memory Options or the UI. SaveDefaultAndLoad adds the reload step.
    /// </summary>
    public void SaveDefault()
    {
        JSONObject objData = new JSONObject(JSONObject.Type.OBJECT);
        OptionsJson defaultOptions = MonoJson<OptionsJson>.Load(Resources.Load("JSON/options") as TextAsset);
        
		JSONObject options = new JSONObject(defaultOptions.Print(), -2, false, false);

        objData.AddField("Options", options);

        try
        {
            FileUtility.WriteToFile(SaveFileManager.Instance.Profile.OptionsFilePath, objData.Print(true));
        }
        catch (Exception)
        {
            throw;
        }
    }

	public void Load(string path)
	{
		// A missing file is first replaced with defaults, so the read below always has a file to
		// parse.
		if(!File.Exists(path))
		{
			Debug.Log("[OptionsModule] Options file missing. Creating file with default settings.");
			SaveDefault();
		}

        JSONObject json = JSONObjectExtensions.GetJSONFromPath(path);

		json.GetField("Options", (options) =>
		{
			// Values are read into a fresh OptionsJson. Numbers arrive as floats and are truncated
			// for the two millisecond delays. The result is applied through Initialize so the UI
			// and mixer match the file.
			OptionsJson initOptions = new OptionsJson();

            options.GetField("VolumeMaster", (value) => { initOptions.VolumeMaster = value.n; });
            options.GetField("VolumeMusic", (value) => { initOptions.VolumeMusic = value.n; });
            options.GetField("VolumeAmbient", (value) => { initOptions.VolumeAmbient = value.n; });
            options.GetField("VolumeEffects", (value) => { initOptions.VolumeEffects = value.n; });
            options.GetField("TextDelayMillis", (value) => { initOptions.TextDelayMillis = (int) value.n; });
            options.GetField("AutoModeDelayMillis", (value) => { initOptions.AutoModeDelayMillis = (int) value.n; });
            options.GetField("AutoDisplayModeAlwaysAvailable", (value) => { initOptions.AutoDisplayModeAlwaysAvailable = value.b; });
            options.GetField("SkipSeenDialogue", (value) => { initOptions.SkipSeenDialogue = value.b; });
			Instance.Initialize(initOptions);
		});
	}

    /// <summary>
    /// Resets to defaults by writing the default file and then reading it back, which refreshes
    /// both the UI and the mixer.
    /// </summary>
    public void SaveDefaultAndLoad()
    {
        SaveDefault();
        Load(SaveFileManager.Instance.Profile.OptionsFilePath);
    }
}
