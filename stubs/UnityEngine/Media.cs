// Stand-in for the Unity engine, which can't run here: audio, animation, sprites, lights, the camera and
// particles. They hold what the scripts set and read; nothing is rendered or heard. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    //Playing lasts, in real time, as long as the clip.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool mute;
        float level = 1f;
        double playingUntil;
        public float volume { get => level; set => level = Mathf.Clamp(value, 0f, 1f); }
        public bool isPlaying => Time.unscaledTime < playingUntil;
        public void Play() => Sound(clip);
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Sound(clip);
        public void Stop() => playingUntil = 0;
        void Sound(AudioClip c)
        {
            // Unity speeds up or slows down playback by pitch and scales a one-shot by
            // volumeScale; here the end time always comes from the clip's length and volumeScale
            // is ignored.
            if (c) playingUntil = Math.Max(playingUntil, Time.unscaledTime + c.length);
        }
    }

    public class AnimationClip : Object { }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        string playing;
        public AnimationClip clip;
        public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;
        public AnimationClip GetClip(string name) => clips.GetValueOrDefault(name);
        public bool IsPlaying(string name) => playing == name;
        public bool Play() => clip && Play(clip.name);
        public void Stop(string name)
        {
            if (playing == name) playing = null;
        }

        public bool Play(string animation)
        {
            if (!clips.ContainsKey(animation) && !(clip && clip.name == animation)) return false;
            playing = animation;
            return true;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        string state;
        public bool GetBool(string name) => parameters.GetValueOrDefault(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>
        /// A trigger stays true here until SetBool clears it, whereas in Unity the transition that
        /// uses a trigger resets it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void Play(string stateName) => state = stateName;
        /// <summary>
        /// The state changes at once, whereas Unity blends over the transition.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Light : Behaviour { public float intensity = 1f; }
    public class Canvas : Behaviour { }

    public class ParticleSystem : Component
    {
        public EmissionModule emission { get; } = new EmissionModule();
        public class EmissionModule { public float rateOverTime; public bool enabled; }
    }

    //An orthographic camera on a 1920 x 1080 screen.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        const float width = 1920, height = 1080;
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x / (2 * orthographicSize * width / height) + .5f, d.y / (2 * orthographicSize) + .5f, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) =>
            transform.position + new Vector3((s.x / width - .5f) * 2 * orthographicSize * width / height, (s.y / height - .5f) * 2 * orthographicSize, s.z);
    }
}
