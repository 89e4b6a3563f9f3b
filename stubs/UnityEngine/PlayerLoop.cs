// Stand-in for the Unity engine's player loop: scenes built by the builders that play/ registers,
// Awake, Start, FixedUpdate and Update found by reflection, coroutines, Invoke, Destroy at the end of
// the frame, scene loading and time. A frame is one fixed step of 0.02 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float step = 0.02f;
        public static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, int frame)> invokes = new List<(MonoBehaviour, string, int)>();
        static readonly List<Routine> routines = new List<Routine>();
        internal static bool building;
        internal static int frame;
        internal static int activeScene;
        internal static int? pendingScene;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public Func<bool> until;
        }

        /// <summary>Destroys the old scene's objects, builds scene index with its builder, then wakes it.</summary>
        public static void Load(int index)
        {
            foreach (GameObject obj in scene.ToList()) { Kill(obj); }
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            activeScene = index;
            building = true;
            builders[index]();
            building = false;
            Wake(scene.ToList());
        }

        public static void Run(float seconds)
        {
            for (int i = Frames(seconds); i > 0; i--) { Frame(); }
        }

        public static void Frame()
        {
            frame++;
            Phase("FixedUpdate");
            Phase("Update");
            foreach (var call in invokes.Where(c => c.frame <= frame).ToList())
            {
                invokes.Remove(call);
                if (call.owner) { Call(call.owner, call.method); }
            }
            foreach (Routine routine in routines.ToList())
            {
                // This stub stops a coroutine only when its owner is destroyed. Unity also stops
                // it when the owner's game object is deactivated.
                if (!routine.owner) { routines.Remove(routine); }
                else if (routine.until != null ? routine.until() : routine.frame <= frame) { Step(routine); }
            }
            foreach (GameObject obj in doomed.ToList()) { Kill(obj); }
            doomed.Clear();
            if (pendingScene is int index)
            {
                pendingScene = null;
                Load(index);
            }
        }

        internal static int Frames(float seconds) => (int)Math.Ceiling(seconds / step - 0.001);

        internal static void Wake(List<GameObject> objects)
        {
            foreach (MonoBehaviour behaviour in Behaviours(objects).Where(b => !b.woken))
            {
                behaviour.woken = true;
                Call(behaviour, "Awake");
            }
        }

        /// <summary>Start comes before a behaviour's first FixedUpdate or Update.</summary>
        static void Phase(string method)
        {
            foreach (MonoBehaviour behaviour in Behaviours(scene))
            {
                if (!behaviour.startCalled)
                {
                    behaviour.startCalled = true;
                    Call(behaviour, "Start");
                }
                if (behaviour) { Call(behaviour, method); }
            }
        }

        static List<MonoBehaviour> Behaviours(List<GameObject> objects)
        {
            return objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>Calls the named method, private or inherited, when the behaviour has one.</summary>
        static void Call(MonoBehaviour behaviour, string name)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }

        /// <summary>Runs a coroutine to its next yield and notes what it waits for.</summary>
        internal static void Step(Routine routine)
        {
            routines.Remove(routine);
            if (!routine.body.MoveNext()) { return; }
            routines.Add(routine);
            routine.until = (routine.body.Current as WaitUntil)?.predicate;
            routine.frame = frame + (routine.body.Current is WaitForSeconds wait ? Frames(wait.seconds) : 1);
        }

        /// <summary>
        /// Calls no OnDisable or OnDestroy in this stub, unlike Unity, which calls them on
        /// destroyed behaviours.
        /// </summary>
        static void Kill(GameObject obj)
        {
            if (obj.destroyed) { return; }
            foreach (Transform child in obj.transform.children.ToList()) { Kill(child.gameObject); }
            obj.destroyed = true;
            obj.components.ForEach(c => c.destroyed = true);
            obj.transform.parent = null;
            scene.Remove(obj);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Time is never scaled here, so real seconds are game seconds.</summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time)
        {
        }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public static class Time
    {
        public static float fixedDeltaTime => PlayerLoop.step;
        /// <summary>
        /// Always one fixed step in this stub; Unity's deltaTime is the real time of each frame and
        /// varies.
        /// </summary>
        public static float deltaTime => PlayerLoop.step;
    }

    namespace SceneManagement
    {
        public struct Scene
        {
            public int buildIndex;
        }

        /// <summary>Loading takes effect at the end of the frame.</summary>
        public static class SceneManager
        {
            public static void LoadScene(int sceneBuildIndex)
            {
                PlayerLoop.pendingScene = sceneBuildIndex;
            }

            /// <summary>
            /// Same as LoadScene in this stub: the scene is swapped at the end of this frame. Unity
            /// loads asynchronously over several frames.
            /// </summary>
            public static void LoadSceneAsync(int sceneBuildIndex)
            {
                PlayerLoop.pendingScene = sceneBuildIndex;
            }

            public static Scene GetActiveScene() => new Scene { buildIndex = PlayerLoop.activeScene };
        }
    }
}
