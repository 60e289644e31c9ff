// Stand-in for the Unity engine's lights, renderers, cameras, sound, animation, UI, events and
// event system, not the engine: nothing is drawn or heard, what is set is kept and readable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = new Color(1, 1, 1);
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
        public void SetColor(string name, Color value) => colors[name] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
    }

    public class Renderer : Component
    {
        Material m_Material;

        /// <summary>The renderer's own material, made at the first read.</summary>
        public Material material => m_Material ??= new Material();
    }

    /// <summary>A plain pinhole over a screen of pixelWidth by pixelHeight, y up from the bottom.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed at 800 by 600 here; Unity's pixel size is per camera and follows its viewport and
        /// the screen.
        /// </summary>
        public const int pixelWidth = 800, pixelHeight = 600;
        public float fieldOfView = 60;

        public static Camera main => Engine.All<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 position)
        {
            float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var d = new Vector3((2 * position.x / pixelWidth - 1) * t * pixelWidth / pixelHeight, (2 * position.y / pixelHeight - 1) * t, 1);
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public class AudioClip : Object { }

    /// <summary>Keeps what was played; nothing sounds.</summary>
    public class AudioSource : Behaviour
    {
        public static readonly List<AudioClip> playedAtPoint = new List<AudioClip>();
        public readonly List<AudioClip> played = new List<AudioClip>();
        public AudioClip clip;

        public void Play() => played.Add(clip);
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
        /// <summary>
        /// Only records the clip; Unity plays it from a temporary object at the position, which
        /// this stub never creates.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) => playedAtPoint.Add(clip);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Stores values for the parameters it exposes, given when it is made.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public AudioMixer(params string[] exposed) { foreach (var name in exposed) values[name] = 0; }

        public bool SetFloat(string name, float value)
        {
            if (!values.ContainsKey(name)) return false;
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour { public string text = ""; }
    public class Image : MonoBehaviour { public Color color = new Color(1, 1, 1); }
    public class Slider : MonoBehaviour { public float value; }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var call in calls.ToArray()) call(); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    /// <summary>Delivers the pointer click of the frame to the clicked object's handlers.</summary>
    public class EventSystem : MonoBehaviour
    {
        /// <summary>
        /// Delivers the queued click straight to the named object's handlers with no raycast,
        /// unlike Unity's event system, which finds the target under the pointer.
        /// </summary>
        void Update()
        {
            var target = Input.pointerTarget;
            if (target == null) return;
            Input.pointerTarget = null;
            foreach (var handler in target.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(new PointerEventData(this));
        }
    }

    public class StandaloneInputModule : MonoBehaviour { public bool forceModuleActive; }
    public class TouchInputModule : MonoBehaviour { }
}
