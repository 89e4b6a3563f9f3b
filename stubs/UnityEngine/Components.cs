// Stand-in for the Unity engine's built-in components and assets: they only hold their state,
// with only the members that src/ and play/ call. Nothing is drawn and no sound is played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class CreateAssetMenu : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public class ScriptableObject : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool enabled = true;
    }

    public class SpriteMask : Component
    {
    }

    public class Animator : Component
    {
        public float speed = 1;
        internal readonly List<string> triggers = new List<string>();
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>
        /// This stub only records the trigger name. Unity's Animator passes the trigger to the
        /// controller's state machine, which the stub lacks.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);

        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class ParticleSystem : Component
    {
        internal float rate;
        internal Color color;

        public bool isEmitting { get; private set; }

        public void Play() => isEmitting = true;

        public void Stop() => isEmitting = false;

        public EmissionModule emission => new EmissionModule { system = this };

        public MainModule main => new MainModule { system = this };

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public float rateOverTime { get => system.rate; set => system.rate = value; }
        }

        public struct MainModule
        {
            internal ParticleSystem system;

            public Color startColor { get => system.color; set => system.color = value; }
        }
    }

    public class AudioSource : Component
    {
        public float volume = 1;

        /// <summary>
        /// Plays nothing in this stub. Unity plays the clip at the given position through a
        /// temporary audio source.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }

    /// <summary>The main camera is the one tagged MainCamera.</summary>
    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    namespace UI
    {
        public class Text : Component
        {
            public string text = "";
        }
    }

    namespace Playables
    {
        public class PlayableDirector : Component
        {
            internal bool playing;

            public void Play() => playing = true;
        }
    }
}
