// A stand-in of the Unity engine (UnityEngine), not Unity itself: only the members that the game's scripts,
// the example and the tests use. Engine.Frame runs one frame as Unity would; what a player would see or hear
// change is written to the console as one line instead of being drawn or played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Unlike Unity, the copy gets no Awake call and takes neither the original's children nor
        /// its active state. Its components are cloned field by field, so a field holding a list or
        /// other object is shared with the original.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = position;
            foreach (var component in original.components)
            {
                copy.components.Add(component.CopyTo(copy));
            }
            Engine.Show(copy.name + " at " + position);
            return copy;
        }

        /// <summary>
        /// Only a GameObject can be passed: the cast throws for a component, which Unity's Destroy
        /// also accepts.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var gameObject = (GameObject)obj;
            if (!gameObject.destroyed)
            {
                gameObject.destroyed = true;
                Engine.Show(gameObject.name + " destroyed");
            }
        }
    }

    public class GameObject : Object
    {
        public Transform transform = new Transform();
        internal bool active = true;
        internal bool destroyed;
        internal List<Component> components = new List<Component>();

        // prefab: an asset, not in the scene; only its copies run
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            if (!prefab)
            {
                Engine.objects.Add(this);
            }
        }

        public GameObject gameObject => this;

        public void SetActive(bool value) => Engine.Change(ref active, value, name + (value ? " shown" : " hidden"));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(InvokeAfter(GetType().GetMethod(methodName, Engine.Methods), time));
        }

        IEnumerator InvokeAfter(MethodInfo method, float time)
        {
            yield return new WaitForSeconds(time);
            method.Invoke(this, null);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform
    {
        public Vector3 position;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum KeyCode
    {
        Space, Return, UpArrow, DownArrow, RightArrow, LeftArrow, A, D, E, M, N, R, S, W
    }

    public static class Input
    {
        internal static KeyCode[] keysDown = new KeyCode[0];

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Time
    {
        public static float deltaTime;
        internal static float time;
        internal static int frameCount;
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        Sprite current;

        public Sprite sprite
        {
            get => current;
            set => Engine.Change(ref current, value, gameObject.name + " sprite: " + value?.name);
        }
    }

    public class Animator : Component
    {
        public void SetBool(string name, bool value) => Engine.Show(gameObject.name + " " + name + " = " + value);
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        bool paused;

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            Engine.Show("Sound: " + clip.name);
        }

        public void Pause() => Engine.Change(ref paused, true, "Music paused");

        public void UnPause() => Engine.Change(ref paused, false, "Music resumed");
    }

    public static class Resources
    {
        // the Resources folder that the build copies beside the program
        public static T Load<T>(string path) where T : Object, new()
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            return Directory.GetFiles(folder, path + ".*").Any() ? new T { name = path } : null;
        }
    }

    public static class PlayerPrefs
    {
        // kept in a small file beside the program, so that it outlives a run
        static string file => Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        static Dictionary<string, int> Read() => File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => Read().GetValueOrDefault(key, defaultValue);

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(pair => pair.Key + "=" + pair.Value));
        }

        public static void DeleteAll() => File.Delete(file);
    }

    // Not a Unity class: the host's side of the stand-in, which runs the scene's frames.
    public static class Engine
    {
        internal const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static List<GameObject> objects = new List<GameObject>();
        static List<(MonoBehaviour owner, IEnumerator routine, float due, int frame)> routines = new List<(MonoBehaviour, IEnumerator, float, int)>();
        static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        internal static bool loading;

        public static void Frame(float deltaTime, params KeyCode[] keysDown)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            Input.keysDown = keysDown;
            var behaviours = objects.Where(o => o.active).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(started.Add))
            {
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours)
            {
                Call(behaviour, "Update");
            }
            foreach (var due in routines.Where(r => r.due <= Time.time && r.frame < Time.frameCount).ToList())
            {
                routines.Remove(due);
                if (!due.owner.gameObject.destroyed)
                {
                    Step(due.owner, due.routine);
                }
            }
            objects.RemoveAll(o => o.destroyed);
            SceneManager.LoadPending();
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                var wait = routine.Current as WaitForSeconds;
                routines.Add((owner, routine, Time.time + (wait?.seconds ?? 0), Time.frameCount));
            }
        }

        static void Call(MonoBehaviour behaviour, string method) => behaviour.GetType().GetMethod(method, Methods)?.Invoke(behaviour, null);

        internal static void Change<T>(ref T field, T value, string line)
        {
            if (!Equals(field, value))
            {
                field = value;
                Show(line);
            }
        }

        // a line for each change that a player would see or hear, none while a scene is being built
        internal static void Show(string line)
        {
            if (!loading)
            {
                Console.WriteLine(line);
            }
        }
    }
}
