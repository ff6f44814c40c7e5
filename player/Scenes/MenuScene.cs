// Stand-in for Unity's Menu scene file: builds its objects in code.
using Assets.PrototypingKit;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace PlayerHost
{
    /// <summary>
    /// Builds the menu scene's objects in code under one MenuCanvas, setting each component's
    /// fields and button listeners in the same way a saved scene would hold them.
    /// </summary>
    public static class MenuScene
    {
        public static void Build()
        {
            // Every menu object below is parented to this canvas, except the SaveFileManager and
            // the prefab templates, which are created with no parent.
            var canvas = Kit.Obj("MenuCanvas");

            // The pool goes into the scene as an ordinary object, because ObjectPool.Instance
            // finds it with FindObjectOfType rather than creating one.
            Kit.Add<Assets.ObjectPool.Scripts.ObjectPool>("ObjectPool", canvas);
            var bubbleLayer = Kit.Obj("BubbleLayer", canvas);
            var bubbles = Kit.Add<BubbleManager>("Bubbles", canvas);
            bubbles.Parent = bubbleLayer;
            bubbles.Bubbles = new[] { BubblePrefab() };
            // MinPos and MaxPos span a box 800 units wide (x from -400 to 400) and 100 units high
            // (y from -300 to -200).
            bubbles.MinPos = new Vector3(-400f, -300f, 0f);
            bubbles.MaxPos = new Vector3(400f, -200f, 0f);
            bubbles.BubbleMinTime = 0.5f;
            bubbles.BubbleMaxTime = 1.5f;
            bubbles.InitBubbleAmount = 4;
            bubbles.MakeBubs = true;

            var animation = Kit.Add<UIAnimatedImageController>("TitleAnimation", canvas);
            // Both title images are children of the controller's own object, and each gets three
            // numbered sprites from AnimatedImage.
            animation.AnimatedImages = new[] { AnimatedImage("DanaTitle", animation.gameObject), AnimatedImage("KimmyTitle", animation.gameObject) };
            animation.MinTime = 1f;
            animation.MaxTime = 3f;

            var loader = Kit.Add<LoaderMenu>("LoaderMenu", canvas);
            loader.AudioManagerPrefab = AudioManagerPrefab();
            // The SaveFileManager is made as a root object rather than under the canvas, and is
            // then handed to the loader through Kit.Prefab, like the audio manager.
            loader.SaveManagerPrefab = Kit.Prefab(Kit.Add<SaveFileManager>("SaveFileManager").gameObject);

            // Continue passes 2 to LoadScene, while New Game asks the loader for the intro after a
            // 0.5 second delay.
            var continueButton = MenuButton("Continue", canvas, () => loader.LoadScene(2));
            var newGameButton = MenuButton("NewGame", canvas, () => loader.LoadIntroDelayed(0.5f));
            // The loader holds the button objects, not the Button components.
            loader.ContinueButton = continueButton.gameObject;
            loader.NewGameButton = newGameButton.gameObject;

            var browser = Kit.Add<SaveFileBrowser>("SaveFileBrowser", canvas);
            // Load Game ends up with two click handlers: this one refreshes the browser, and the
            // ToggleTargetOnClick added below toggles the save list.
            var loadGame = MenuButton("LoadGame", canvas, browser.Refresh);
            var deleteSaves = MenuButton("DeleteSaves", canvas);
            var options = MenuButton("Options", canvas);
            var quit = MenuButton("Quit", canvas);
            // QuitGame is added to the button's own object, and its OnClick is registered by hand
            // rather than through MenuButton's onClick argument.
            quit.onClick.AddListener(quit.gameObject.AddComponent<QuitGame>().OnClick);

            var saveFiles = Kit.Obj("SaveFiles", canvas, false);
            browser.InfoDisplayPanel = Kit.Obj("SaveFileList", saveFiles);
            browser.InfoButtonPrefab = SaveFileButtonPrefab();
            // The browser starts with an empty array rather than null.
            browser.InfoDisplays = new SaveFileInfoDisplay[0];
            // The close button toggles the SaveFiles object through a ToggleScript on that same
            // object, so opening and closing act on one target.
            Kit.Button("CloseSaveFiles", saveFiles, saveFiles.AddComponent<ToggleScript>().Toggle);
            loadGame.gameObject.AddComponent<ToggleTargetOnClick>().TargetGameObject = saveFiles;

            var confirm = Kit.Obj("ConfirmPanel", canvas);
            var popup = confirm.AddComponent<Popup>();
            // One ToggleScript closes the panel for both Confirm and Cancel; Confirm calls
            // DeleteSaves first and closes the panel only after that call returns.
            var closeConfirm = confirm.AddComponent<ToggleScript>();
            Kit.Text("ConfirmText", confirm);
            Kit.Button("ConfirmDelete", confirm, () =>
            {
                loader.DeleteSaves();
                closeConfirm.Toggle();
            });
            Kit.Button("CancelDelete", confirm, closeConfirm.Toggle);
            loader.ConfirmGameObject = confirm;
            // Delete Saves sets the popup's message in its own listener, and its
            // ToggleTargetOnClick toggles the confirm panel on the same click.
            deleteSaves.onClick.AddListener(() => popup.SetMessage("Delete all save files? This cannot be undone."));
            deleteSaves.gameObject.AddComponent<ToggleTargetOnClick>().TargetGameObject = confirm;

            var module = Kit.Add<OptionsModule>("OptionsModule", canvas);
            // The options panel is built under this canvas, and only the Options button's
            // ToggleTargetOnClick refers to it.
            options.gameObject.AddComponent<ToggleTargetOnClick>().TargetGameObject = OptionsPanel(module, canvas);
        }

        /// The options panel of OptionsModule, as the Menu and Main scenes hold it.
        public static GameObject OptionsPanel(OptionsModule module, GameObject parent)
        {
            // Each control is wired both ways: the module field holds the control, and the
            // control's change event calls the matching module setter.
            var panel = Kit.Obj("OptionsPanel", parent, false);
            module.AutoModeAlwaysAvailableToggle = Toggle("AutoModeAlwaysAvailable", panel, module.SetAutoDisplayModeSetting);
            module.AutoSkipSeenDialogueToggle = Toggle("SkipSeenDialogue", panel, module.SetAutoSkipSeenDialogueSetting);
            // AutoDelay runs in whole steps from 500 to 5000 and TextDelay from 0 to 100, while
            // all four volume sliders share the same -80 to 0 range without whole-number rounding.
            module.AutoModeDelayMillisSlider = Slider("AutoDelay", panel, 500f, 5000f, true, module.SetAutoDisplayDelay);
            module.TextDelayMillisSlider = Slider("TextDelay", panel, 0f, 100f, true, module.SetTextDisplayDelay);
            module.MasterVolumeSlider = Slider("MasterVolume", panel, -80f, 0f, false, module.SetMasterVolume);
            module.MusicVolumeSlider = Slider("MusicVolume", panel, -80f, 0f, false, module.SetMusicVolume);
            module.FxVolumeSlider = Slider("FxVolume", panel, -80f, 0f, false, module.SetEffectsVolume);
            module.AmbientVolumeSlider = Slider("AmbientVolume", panel, -80f, 0f, false, module.SetAmbientVolume);
            // Reset calls SaveDefaultAndLoad, and nothing here sets the controls directly.
            Kit.Button("ResetOptions", panel, module.SaveDefaultAndLoad);
            Kit.Button("CloseOptions", panel, panel.AddComponent<ToggleScript>().Toggle);
            return panel;
        }

        /// The audio manager as its prefab holds it: three mixers, one AudioSource object per track, placeholder clips.
        public static GameObject AudioManagerPrefab()
        {
            var go = Kit.Obj("AudioManager");
            var audio = go.AddComponent<AudioManager>();
            audio.MasterMixer = new AudioMixer { name = "Master" };
            audio.MusicMixer = new AudioMixer { name = "Music" };
            audio.AmbientMixer = new AudioMixer { name = "Ambient" };
            // All three per-day arrays have DayMax entries and are filled by day - 1, so with a
            // DayMax of 3 the loop fills indices 0, 1 and 2.
            audio.IntroSources = new AudioSource[TurnHelper.DayMax];
            audio.OutroSources = new AudioSource[TurnHelper.DayMax];
            audio.LoopSources = new AudioSource[TurnHelper.DayMax];
            for (var day = 1; day <= TurnHelper.DayMax; day++)
            {
                audio.IntroSources[day - 1] = Source(go, "Day" + day + "Intro", false);
                // Only the Loop source of each day repeats; the Intro and Outro sources play once.
                audio.LoopSources[day - 1] = Source(go, "Day" + day + "Loop", true);
                audio.OutroSources[day - 1] = Source(go, "Day" + day + "Outro", false);
            }
            // The three Day 3 cutscene sources and the Fx and FxDucks sources are set not to loop;
            // every other named track loops.
            audio.DayThreeCutsceneSources = new[] { Source(go, "D3Cutscene1", false), Source(go, "D3Cutscene2", false), Source(go, "D3Cutscene3", false) };
            audio.InterstitialSource = Source(go, "Interstitial", true);
            audio.NewGameCutsceneSource = Source(go, "NewGameCutscene", false);
            audio.MainMenuSource = Source(go, "MainMenu", true);
            audio.ShopLoopSource = Source(go, "Shop", true);
            audio.DanaHomeSource = Source(go, "DanaHome", true);
            audio.KimmyHomeSource = Source(go, "KimmyHome", true);
            audio.DowntonSource = Source(go, "Downtown", true);
            audio.PlaygroundSource = Source(go, "Playground", true);
            audio.EndSource = Source(go, "End", true);
            audio.AmbientMainMenuSource = Source(go, "AmbientMainMenu", true);
            audio.AmbientDanaHomeSource = Source(go, "AmbientDanaHome", true);
            audio.AmbientKimmyHomeSource = Source(go, "AmbientKimmyHome", true);
            audio.AmbientDowntownSource = Source(go, "AmbientDowntown", true);
            audio.AmbientPlaygroundSource = Source(go, "AmbientPlayground", true);
            audio.AmbientIntroSource = Source(go, "AmbientIntro", true);
            audio.AmbientEndSource = Source(go, "AmbientEnd", true);
            audio.AmbientDay3CutsceneSource = Source(go, "AmbientDay3Cutscene", true);
            audio.AmbientNightSource = Source(go, "AmbientNight", true);
            audio.FxSource = Source(go, "Fx", false);
            audio.FxDucksSource = Source(go, "FxDucks", false);
            // These five clips are assigned directly, with no AudioSource of their own.
            audio.TeachGameSuccessAudioClip = Kit.Clip("TeachGameSuccess");
            audio.TeachGameFailAudioClip = Kit.Clip("TeachGameFail");
            audio.GameZoneAudioClip = Kit.Clip("GameZone");
            audio.ChatSurpriseAudioClip = Kit.Clip("ChatSurprise");
            audio.ChatGoodAudioClip = Kit.Clip("ChatGood");
            return Kit.Prefab(go);
        }

        /// <summary>
        /// Adds an AudioSource on a new child called name and loads the clip of that same name, so
        /// each object and its clip share one name.
        /// </summary>
        private static AudioSource Source(GameObject parent, string name, bool loop)
        {
            var source = Kit.Add<AudioSource>(name, parent);
            source.clip = Kit.Clip(name);
            source.loop = loop;
            return source;
        }

        /// <summary>
        /// The bubble template has no parent; SinWaveMove's Frequency of 0.5 gives one full sway
        /// every 1 / 0.5 = 2 seconds, reaching up to 20 units either side of its origin.
        /// </summary>
        private static GameObject BubblePrefab()
        {
            var go = Kit.Image("Bubble", null).gameObject;
            go.AddComponent<Animator>();
            var wave = go.AddComponent<SinWaveMove>();
            wave.Amplitude = 20f;
            wave.Frequency = 0.5f;
            var bubble = go.AddComponent<Bubble>();
            // Bubble takes a speed range of 0.5 to 1.5.
            bubble.MinSpeed = 0.5f;
            bubble.MaxSpeed = 1.5f;
            return Kit.Prefab(go);
        }

        /// <summary>
        /// Each save entry is a button whose child Text is assigned to its SaveFileInfoDisplay,
        /// ready for the browser to fill in.
        /// </summary>
        private static GameObject SaveFileButtonPrefab()
        {
            var button = Kit.Button("SaveFileButton", null);
            button.gameObject.AddComponent<SaveFileInfoDisplay>().Text = Kit.Text("SaveFileText", button.gameObject);
            return Kit.Prefab(button.gameObject);
        }

        private static UIAnimatedImage AnimatedImage(string name, GameObject parent)
        {
            var image = Kit.Image(name, parent).gameObject.AddComponent<UIAnimatedImage>();
            // Sprite names are the image name plus 1, 2 and 3, for example DanaTitle1 to
            // DanaTitle3.
            image.Sprites = new[] { Kit.Sprite(name + "1"), Kit.Sprite(name + "2"), Kit.Sprite(name + "3") };
            image.Loop = true;
            image.FrameDelay = 0.2f;
            return image;
        }

        /// <summary>
        /// The onClick argument is optional; buttons built without it get their listeners added by
        /// the caller.
        /// </summary>
        private static Button MenuButton(string name, GameObject parent, UnityEngine.Events.UnityAction onClick = null)
        {
            var button = Kit.Button(name, parent, onClick);
            var grow = button.gameObject.AddComponent<GrowOnMouseOver>();
            // Hovering grows the button to 110% in x and y and leaves z at 1; Kit.OnHover starts
            // the tween when the pointer enters and stops it when it leaves.
            grow.TargetScale = new Vector3(1.1f, 1.1f, 1f);
            grow.TweenSpeed = 10f;
            grow.ResetOnActivate = true;
            Kit.OnHover(button.gameObject, grow.StartTween, grow.StopTween);
            return button;
        }

        private static Toggle Toggle(string name, GameObject parent, UnityEngine.Events.UnityAction<bool> onChange)
        {
            var toggle = Kit.Add<Toggle>(name, parent);
            // Only the module setter listens, so the toggle's new state is passed straight through
            // as the bool argument.
            toggle.onValueChanged.AddListener(onChange);
            return toggle;
        }

        private static Slider Slider(string name, GameObject parent, float min, float max, bool wholeNumbers, UnityEngine.Events.UnityAction<float> onChange)
        {
            var slider = Kit.Add<Slider>(name, parent);
            slider.minValue = min;
            slider.maxValue = max;
            slider.wholeNumbers = wholeNumbers;
            // The listener is added after the range and rounding are set, so no module setter is
            // registered while those values change.
            slider.onValueChanged.AddListener(onChange);
            return slider;
        }
    }
}
