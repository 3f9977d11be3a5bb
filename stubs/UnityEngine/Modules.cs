// Stand-in for the Unity engine, which can't run here: the UI, TextMesh Pro, events, the audio mixer, scene
// management, the Input System and the 2D light, holding what the scripts set and read. Not Unity's code.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        /// <summary>
        /// The colour is set at once whatever the duration, whereas Unity fades it over that time.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) =>
            color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, color.a);
    }

    public class Image : Graphic { public Sprite sprite; }
    /// <summary>
    /// isOn is a plain field, so setting it calls no listeners, unlike Unity's Toggle, which fires
    /// onValueChanged.
    /// </summary>
    public class Toggle : MonoBehaviour { public bool isOn; }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        public float minValue, maxValue = 1f;
        float current;
        /// <summary>
        /// Setting value fires no onValueChanged, unlike Unity's Slider.
        /// </summary>
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic { public string text = ""; }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is stored and true is returned, whereas Unity returns false for a parameter the
        /// mixer doesn't expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name { get; internal set; } }
    public enum LoadSceneMode { Single, Additive }

    //A scene is loaded at the end of the frame; the host builds it on sceneLoaded.
    public static class SceneManager
    {
        static string active = "";
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static void LoadScene(string sceneName) => Host.sceneToLoad = sceneName;
        public static Scene GetActiveScene() => new Scene { name = active };

        internal static void Loaded(string scene)
        {
            active = scene;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = "";
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        public string currentControlScheme { get; private set; }
        public bool SwitchCurrentControlScheme(string controlScheme)
        {
            currentControlScheme = controlScheme;
            return true;
        }
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            readonly object value;
            public bool started { get; }
            //Made by the host: started on a press, not on its release; value a float, bool or Vector2.
            public CallbackContext(bool started, object value)
            {
                this.started = started;
                this.value = value;
            }
            public T ReadValue<T>() where T : struct => value is T t ? t : default;
            public bool ReadValueAsButton() => value is bool b ? b : value is float f && f >= .5f;
        }
    }

    //None is current until a host plugs one in.
    public class Gamepad
    {
        public static Gamepad current { get; set; }
        public float lowFrequency { get; private set; }
        public void SetMotorSpeeds(float lowFrequency, float highFrequency) => this.lowFrequency = lowFrequency;
        public void ResetHaptics() => SetMotorSpeeds(0f, 0f);
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1f;
        public float pointLightInnerRadius;
        public float pointLightOuterRadius = 1f;
    }
}
