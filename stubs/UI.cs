// A stand-in for the Unity engine: UI graphics, slider and events, TextMeshPro text, the event system,
// the video player, IsDestroyed, and empty namespaces for the packages that src/ only names in a `using`.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        /// <summary>
        /// Only listeners added through AddListener run here. Unity's UnityEvent also invokes the
        /// persistent listeners set up in the Inspector, and this stub has none.
        /// </summary>
        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField] float fill = 1f;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class RawImage : MaskableGraphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    // The value stays within [minValue, maxValue]; any change of it raises onValueChanged with the new value.
    public class Slider : MonoBehaviour
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float min = 0f;
        [SerializeField] float max = 1f;
        [SerializeField] float current = 0f;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue
        {
            get => min;
            set { min = value; Set(current); }
        }

        public float maxValue
        {
            get => max;
            set { max = value; Set(current); }
        }

        public float value
        {
            get => current;
            set => Set(value);
        }

        void Set(float v)
        {
            v = min <= max ? Mathf.Clamp(v, min, max) : Mathf.Clamp(v, max, min);
            if (v == current) return;
            current = v;
            onValueChanged.Invoke(v);
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.EventSystems
{
    // `current` is the last enabled event system that is still enabled.
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        public static EventSystem current
        {
            get
            {
                enabledSystems.RemoveAll(e => e.destroyed);
                return enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null;
            }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        void OnEnable()
        {
            enabledSystems.Remove(this);
            enabledSystems.Add(this);
        }

        void OnDisable() => enabledSystems.Remove(this);
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; }

        public VideoClip(string name, double length)
        {
            this.name = name;
            this.length = length;
        }
    }

    // Play runs the clip over game time from where it was paused; isPlaying holds until its length has
    // passed, or until Pause.
    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public Camera targetCamera;

        [NonSerialized] bool playing;
        [NonSerialized] double playedBefore;
        [NonSerialized] float startedAt;

        public double length => clip != null ? clip.length : 0;

        public double time => Math.Min(length, playedBefore + (playing ? Time.time - startedAt : 0));

        public bool isPlaying => playing && time < length;

        public void Play()
        {
            if (clip == null || playing) return;
            if (playedBefore >= length) playedBefore = 0;
            playing = true;
            startedAt = Time.time;
        }

        public void Pause()
        {
            if (!playing) return;
            playedBefore = time;
            playing = false;
        }
    }
}

namespace Unity.VisualScripting
{
    public static class UnityObjectExtensions
    {
        public static bool IsDestroyed(this UnityEngine.Object target) => !(target is null) && target.destroyed;
    }
}

namespace Cinemachine
{
    internal static class Placeholder { }
}

namespace UnityEngine.InputSystem
{
    internal static class Placeholder { }
}

namespace UnityEngine.InputSystem.UI
{
    internal static class Placeholder { }
}
