// The host's part: small helpers that set up objects in code as the engine would load them from
// a scene. Art is a blank placeholder.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class Build
    {
        /// <summary>
        /// Creates a bare GameObject; the parent is set with worldPositionStays false, so the new
        /// node takes the parent's origin instead of keeping a world pose, and it is deactivated
        /// only after it has been parented.
        /// </summary>
        public static GameObject Node(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            if (!active) go.SetActive(false);
            return go;
        }

        /// <summary>
        /// A one-component object: Node followed by AddComponent, returning the component rather
        /// than the GameObject.
        /// </summary>
        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return Node(name, parent, active).AddComponent<T>();
        }

        /// <summary>
        /// Adding a RectTransform swaps the node's plain Transform for a UI one, so every UI helper
        /// below starts from here.
        /// </summary>
        public static RectTransform Ui(string name, Transform parent, bool active = true)
        {
            GameObject go = Node(name, parent, active);
            return go.AddComponent<RectTransform>();
        }

        /// <summary>
        /// A UI label; with the default empty string the label starts blank.
        /// </summary>
        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = Ui(name, parent).gameObject.AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent)
        {
            Image i = Ui(name, parent).gameObject.AddComponent<Image>();
            // Each image gets its own blank sprite named after the element, so sprites can be told
            // apart by name.
            i.sprite = Blank(name);
            return i;
        }

        /// <summary>A UI element that fades: hidden (inactive, transparent) unless shown.</summary>
        public static S_GUIFadeInOut Fade(string name, Transform parent, bool shown = false)
        {
            // Visibility is set twice and kept in step: the object's active state and the
            // CanvasGroup alpha both follow shown (true gives active and 1, false gives inactive
            // and 0).
            RectTransform rt = Ui(name, parent, shown);
            rt.gameObject.AddComponent<CanvasGroup>().alpha = shown ? 1f : 0f;
            return rt.gameObject.AddComponent<S_GUIFadeInOut>();
        }

        public static Button Button(string name, Transform parent, UnityAction onClick, bool active = true)
        {
            RectTransform rt = Ui(name, parent, active);
            // The Image gives the button a graphic on the same object before the Button is added.
            rt.gameObject.AddComponent<Image>();
            Button b = rt.gameObject.AddComponent<Button>();
            // A null onClick leaves the button with no listener, so it can still be built and
            // pressed.
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        /// <summary>A button that fades in and out with the menu it belongs to.</summary>
        public static S_GUIFadeInOut FadeButton(string name, Transform parent, UnityAction onClick, bool shown = false)
        {
            // Starts from Fade, so the button is hidden and transparent unless shown is true, then
            // adds the same Image and Button pair as Button does.
            S_GUIFadeInOut f = Fade(name, parent, shown);
            f.gameObject.AddComponent<Image>();
            f.gameObject.AddComponent<Button>().onClick.AddListener(onClick);
            return f;
        }

        /// <summary>A button held down and let go, wired with an EventTrigger as a scene would.</summary>
        public static EventTrigger Hold(string name, Transform parent, UnityAction down, UnityAction up)
        {
            RectTransform rt = Ui(name, parent);
            rt.gameObject.AddComponent<Image>();
            EventTrigger trigger = rt.gameObject.AddComponent<EventTrigger>();
            // Down and up are separate entries, so holding is the time between a PointerDown and a
            // PointerUp event on this object.
            trigger.triggers.Add(Entry(EventTriggerType.PointerDown, down));
            trigger.triggers.Add(Entry(EventTriggerType.PointerUp, up));
            return trigger;
        }

        /// <summary>
        /// Wraps a parameterless action as an EventTrigger callback; the BaseEventData passed in is
        /// ignored.
        /// </summary>
        static EventTrigger.Entry Entry(EventTriggerType type, UnityAction action)
        {
            EventTrigger.Entry e = new EventTrigger.Entry { eventID = type };
            e.callback.AddListener(data => action());
            return e;
        }

        public static Slider Slider(string name, Transform parent, UnityAction onChange)
        {
            Slider s = Ui(name, parent).gameObject.AddComponent<Slider>();
            // The new value is dropped; onChange must read the slider itself if it needs the
            // number.
            s.onValueChanged.AddListener(v => onChange());
            return s;
        }

        public static Sprite Blank(string name)
        {
            // A 64 by 64 sprite over the whole new texture, pivoted at its centre.
            Sprite s = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        public static Texture2D BlankTexture(string name)
        {
            Texture2D t = new Texture2D(64, 64);
            t.name = name;
            return t;
        }

        public static Material Material(string name)
        {
            // Every call creates a new material on the Standard shader, so objects never share one
            // through this helper.
            Material m = new Material(Shader.Find("Standard"));
            m.name = name;
            return m;
        }

        public static AudioSource Audio(string name, Transform parent, float seconds = 1f, bool loop = false)
        {
            AudioSource a = Add<AudioSource>(name, parent);
            // Sample count is seconds times 44100 at one channel and 44100 Hz, so 1 s gives 44100
            // samples and 2.5 s gives 110250.
            a.clip = AudioClip.Create(name, Mathf.RoundToInt(seconds * 44100), 1, 44100, false);
            // playOnAwake is off, so the sound is heard only when code starts it.
            a.playOnAwake = false;
            a.loop = loop;
            return a;
        }

        public static ParticleSystem Particles(string name, Transform parent, bool active = true)
        {
            ParticleSystem p = Node(name, parent, active).AddComponent<ParticleSystem>();
            // MainModule is a struct handle; setting playOnAwake through the copy still changes
            // the system, and no emission starts on its own.
            ParticleSystem.MainModule main = p.main;
            main.playOnAwake = false;
            return p;
        }

        public static MeshRenderer Renderer(string name, Transform parent, bool active = true)
        {
            GameObject go = Node(name, parent, active);
            go.AddComponent<MeshFilter>();
            MeshRenderer r = go.AddComponent<MeshRenderer>();
            r.sharedMaterial = Material(name);
            return r;
        }

        public static Gradient Gradient(Color a, Color b)
        {
            Gradient g = new Gradient();
            // The colour runs from a at time 0 to b at time 1, and both alpha keys are 1, so the
            // gradient stays fully opaque.
            g.SetKeys(new[] { new GradientColorKey(a, 0f), new GradientColorKey(b, 1f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
            return g;
        }

        public static AnimationCurve Line(float from, float to)
        {
            // Two keys, value from at time 0 and value to at time 1; Line(1, 3) starts at 1 and
            // ends at 3.
            return new AnimationCurve(new Keyframe(0f, from), new Keyframe(1f, to));
        }

        /// <summary>Marks a set-up object as an asset (a prefab): it never runs; its copies do.</summary>
        public static T Prefab<T>(T obj) where T : UnityEngine.Object
        {
            // Hands the set-up object to Host.MakeAsset and returns whatever that gives back.
            return Host.MakeAsset(obj);
        }
    }
}
