// Part of the stand-in for Unity's scenes: helpers that make objects the way a scene file would hold them.
using System.Collections.Generic;
using Assets.PrototypingKit;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PlayerHost
{
    /// Small helpers the scene builders use to make objects the way a Unity scene would hold them.
    public static class Kit
    {
        /// What a pointer entering / leaving an object does (Unity's EventTrigger); `hover NAME` and `leave NAME` use it.
        public static readonly Dictionary<GameObject, (UnityAction Enter, UnityAction Exit)> Hovers = new Dictionary<GameObject, (UnityAction, UnityAction)>();

        public static void OnHover(GameObject go, UnityAction enter, UnityAction exit)
        {
            Hovers[go] = (enter, exit);
        }

        public static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            if (!active) go.SetActive(false);
            return go;
        }

        public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        public static Text Text(string name, GameObject parent, string text = "")
        {
            var t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Image Image(string name, GameObject parent, bool active = true)
        {
            var image = Add<Image>(name, parent, active);
            image.sprite = Sprite(name);
            return image;
        }

        public static Button Button(string name, GameObject parent, UnityAction onClick = null, bool active = true)
        {
            var go = Obj(name, parent, active);
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        /// A slideshow of placeholder slides name1..nameN shown on its own image; a delay of 0 takes the common delay.
        public static SlideshowPlayer Slideshow(string name, GameObject parent, float delay, float[] delays, bool[] fades, AlphaFadeOut fade = null, bool active = true)
        {
            var image = Image(name, parent, active);
            var player = image.gameObject.AddComponent<SlideshowPlayer>();
            player.Images = new Sprite[delays.Length];
            for (var i = 0; i < delays.Length; i++) player.Images[i] = Sprite(name + (i + 1));
            player.DelayOverride = delays;
            player.FadeTrigger = fades;
            player.CurrentImage = image;
            player.Delay = delay;
            player.Fade = fade;
            player.OnStart = new UnityEvent();
            player.OnFinish = new UnityEvent();
            return player;
        }

        public static Sprite Sprite(string name)
        {
            return new Sprite(name);
        }

        public static AudioClip Clip(string name, float length = 2f)
        {
            return new AudioClip(name, length);
        }

        public static GameObject Prefab(GameObject go)
        {
            return Host.MakePrefab(go);
        }
    }
}
