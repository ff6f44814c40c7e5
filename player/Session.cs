// Stand-in for the Unity player: registers the scenes, runs the frame loop and turns typed commands into clicks, keys and edits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace PlayerHost
{
    /// One run of the game: the scenes, the frame loop, and the commands a user types.
    public class Session
    {
        /// <summary>
        /// Static, so the five scenes are registered with Host once per process, even when several
        /// Sessions are created one after another.
        /// </summary>
        private static bool _registered;
        /// <summary>
        /// Each enabled Text's value as of the last Screen call. Screen compares against it so that
        /// only changed texts are printed.
        /// </summary>
        private Dictionary<Text, string> _shown = new Dictionary<Text, string>();
        /// <summary>
        /// Active scene name at the last print. When it differs, Screen prints the scene line
        /// again.
        /// </summary>
        private string _scene;
        public bool Ended;

        public Session(string startScene = "Menu")
        {
            if (!_registered)
            {
                Host.RegisterScene("Menu", 0, MenuScene.Build);
                Host.RegisterScene("Intro", 1, IntroScene.Build);
                Host.RegisterScene("Main", 2, MainScene.Build);
                Host.RegisterScene("End", 3, EndScene.Build);
                Host.RegisterScene("ChatEditor", 4, ChatEditorScene.Build);
                _registered = true;
            }
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
            // Hover handlers left by an earlier Session are dropped before the new scene is built
            // and adds its own.
            Kit.Hovers.Clear();
            Host.Reset();
            Host.Start(startScene);
        }

        /// Runs one command, then one simulated second, and returns what the screen shows.
        public string Do(string command)
        {
            var output = new StringBuilder();
            // Splits into at most three parts, so the rest keeps its inner spaces: "type Name
            // hello there" gives verb type, name Name and rest "hello there".
            var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var verb = words.Length > 0 ? words[0] : "";
            var name = words.Length > 1 ? words[1] : "";
            var rest = words.Length > 2 ? words[2] : "";
            // Returns before any frames or screen output, so nothing runs after Quit.
            if (verb == "quit")
            {
                Quit();
                return "";
            }
            // A failing command is only logged. The second of frames and the screen print still
            // follow, so the input loop carries on.
            try
            {
                var said = Run(verb, name, rest);
                if (said != null) output.Append(said.TrimEnd('\n')).Append('\n');
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            // Every command, even an unknown or failed one, advances one simulated second.
            Frames(1f);
            // Entries whose object was destroyed compare equal to null through Unity's overloaded
            // ==. They are removed so the hover table holds only live objects.
            foreach (var gone in Kit.Hovers.Keys.Where(go => go == null).ToList()) Kit.Hovers.Remove(gone);
            Screen(output, verb == "look");
            // A quit requested by game code during the frames ends the session once the screen
            // text has been built.
            if (Host.QuitRequested) Quit();
            return output.ToString();
        }

        /// Ends the run as Unity quits: the quit messages, then the open scene is closed.
        public void Quit()
        {
            // The guard means Host.Quit runs once, even when quit was typed and Main then calls
            // Quit again after the loop.
            if (!Ended) Host.Quit();
            Ended = true;
        }

        private string Run(string verb, string name, string rest)
        {
            switch (verb)
            {
                case "click":
                {
                    var found = Live<Button>(name).ToList();
                    // N counts from 1 among the interactable buttons with that name, so "click
                    // Next 2" takes the second. A missing, non-numeric, 0 or 1 value takes the
                    // first.
                    var nth = int.TryParse(rest, out var n) && n > 1 ? n - 1 : 0;
                    var button = found.Where(b => b.interactable).Skip(nth).FirstOrDefault();
                    // Separates "no active button by that name" from "buttons exist but none
                    // interactable, or fewer than N".
                    if (button == null) return found.Count == 0 ? "no button " + name : name + " cannot be clicked now";
                    button.onClick.Invoke();
                    return null;
                }
                case "hover":
                case "leave":
                {
                    // Only objects registered through Kit.OnHover and active in the hierarchy
                    // qualify. If names repeat, the first in Host.Objects order wins.
                    var go = Host.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && Kit.Hovers.ContainsKey(o));
                    if (go == null) return "nothing to hover named " + name;
                    var hover = Kit.Hovers[go];
                    if (verb == "hover") hover.Enter?.Invoke();
                    else hover.Exit?.Invoke();
                    return null;
                }
                case "type":
                {
                    var field = Live<InputField>(name).FirstOrDefault(f => f.interactable);
                    if (field == null) return "no input field " + name;
                    // A typed backslash-n becomes a real newline. onEndEdit is then invoked by
                    // hand with the new text, as finishing an edit would.
                    field.text = rest.Replace("\\n", "\n");
                    field.onEndEdit.Invoke(field.text);
                    return null;
                }
                case "toggle":
                {
                    var toggle = Live<Toggle>(name).FirstOrDefault(t => t.interactable);
                    if (toggle == null) return "no toggle " + name;
                    // Flips the first interactable toggle and reports its new state.
                    toggle.isOn = !toggle.isOn;
                    return "toggle " + name + " " + (toggle.isOn ? "on" : "off");
                }
                case "slide":
                {
                    var slider = Live<Slider>(name).FirstOrDefault(s => s.interactable);
                    if (slider == null) return "no slider " + name;
                    // Parsed with the invariant culture, so the decimal mark is a dot. The reply
                    // reads the value back from the slider after assignment.
                    if (!Number(rest, out var value)) return "not a number: " + rest;
                    slider.value = value;
                    return "slider " + name + " " + Format(slider.value);
                }
                case "pick":
                {
                    var dropdown = Live<Dropdown>(name).FirstOrDefault(d => d.interactable);
                    if (dropdown == null) return "no dropdown " + name;
                    if (!Number(rest, out var index)) return "not a number: " + rest;
                    // The number is truncated: 1.9 picks index 1. Caption prints an empty string
                    // when the index is outside the options.
                    dropdown.value = (int)index;
                    return "dropdown " + name + " " + dropdown.value + " " + Caption(dropdown);
                }
                case "key":
                    // Name and rest are joined and split again, so any number of keys are pressed
                    // in order before this command's second of frames.
                    foreach (var key in (name + " " + rest).Split(' ', StringSplitOptions.RemoveEmptyEntries)) Host.PressKey(key);
                    return null;
                case "wait":
                    if (!Number(name, out var seconds)) return "not a number: " + name;
                    Frames(seconds);
                    return null;
                case "look":
                    return null;
                case "verify":
                    // Only the exact word fix passes true; any other name runs the check alone.
                    return ChatManagerExtensions.VerifyFiles(name == "fix");
                case "aggregate":
                    return ChatManagerExtensions.AggregateChatLines();
                default:
                    return "commands: click NAME [N], hover NAME, leave NAME, type NAME TEXT, toggle NAME, slide NAME VALUE, pick NAME INDEX, key NAME [NAME...], wait SECONDS, look, verify [fix], aggregate, quit";
            }
        }

        /// <summary>
        /// Yields, in Host.Objects order, every enabled T on active objects with exactly that name;
        /// several can match.
        /// </summary>
        private static IEnumerable<T> Live<T>(string name) where T : Behaviour
        {
            foreach (var go in Host.Objects)
            {
                if (go.name != name || !go.activeInHierarchy) continue;
                var component = go.GetComponent<T>();
                if (component != null && component.enabled) yield return component;
            }
        }

        private static bool Number(string text, out float value)
        {
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static string Format(float value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        private static string Caption(Dropdown dropdown)
        {
            return dropdown.value >= 0 && dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : "";
        }

        private void Frames(float seconds)
        {
            // Rounds the time to whole steps. With a DeltaTime of 0.02, wait 1 gives 50 steps.
            // Zero or negative time runs none, and the loop stops early once quit is requested.
            var count = (int)Math.Round(seconds / Host.DeltaTime);
            for (var i = 0; i < count && !Host.QuitRequested; i++)
            {
                Host.Step();
            }
        }

        /// The scene if it changed, the texts that changed since the last print (all of them and the controls for `look`), then the clickable buttons.
        private void Screen(StringBuilder output, bool all)
        {
            var scene = SceneManager.GetActiveScene().name;
            // look always prints the scene line; other commands print it only when the scene
            // changed.
            if (all || scene != _scene) output.Append("scene: ").Append(scene).Append('\n');
            _scene = scene;
            var shown = new Dictionary<Text, string>();
            var buttons = new List<string>();
            var controls = new List<string>();
            foreach (var go in Host.Objects.ToList())
            {
                // Inactive objects are left out of the new shown table, so their texts count as
                // changed when they become active again.
                if (!go.activeInHierarchy) continue;
                foreach (var text in go.GetComponents<Text>())
                {
                    if (!text.enabled) continue;
                    var value = text.text ?? "";
                    shown[text] = value;
                    _shown.TryGetValue(text, out var before);
                    // look prints every non-empty text. Otherwise a text prints when its value
                    // differs from the last print, except a new text that is still empty. A text
                    // cleared to "" does print, as an empty value.
                    if (all ? value.Length > 0 : value != before && (value.Length > 0 || before != null))
                        output.Append(go.name).Append(": ").Append(value.Replace("\n", "\\n")).Append('\n');
                }
                var button = go.GetComponent<Button>();
                // A name is listed once even when several buttons share it, in object order.
                if (button != null && button.enabled && button.interactable && !buttons.Contains(go.name)) buttons.Add(go.name);
                // Toggles, sliders, input fields and dropdowns are listed only for look.
                if (!all) continue;
                var toggle = go.GetComponent<Toggle>();
                if (toggle != null && toggle.enabled) controls.Add("toggle " + go.name + " " + (toggle.isOn ? "on" : "off"));
                var slider = go.GetComponent<Slider>();
                if (slider != null && slider.enabled) controls.Add("slider " + go.name + " " + Format(slider.value) + " (" + Format(slider.minValue) + " to " + Format(slider.maxValue) + ")");
                var field = go.GetComponent<InputField>();
                if (field != null && field.enabled) controls.Add("input " + go.name + " \"" + (field.text ?? "").Replace("\n", "\\n") + "\"");
                var dropdown = go.GetComponent<Dropdown>();
                if (dropdown != null && dropdown.enabled) controls.Add("dropdown " + go.name + " " + dropdown.value + " " + Caption(dropdown) + " (" + dropdown.options.Count + " options)");
            }
            // The table is replaced, not merged, so texts not seen this time are forgotten.
            _shown = shown;
            foreach (var control in controls) output.Append(control).Append('\n');
            output.Append("buttons: ").Append(string.Join(", ", buttons)).Append('\n');
        }
    }
}
