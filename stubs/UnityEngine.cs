// Stand-in for the part of the Unity engine's API that the game's scripts and the start call. It keeps
// the scene's objects, saved values and time in memory and draws nothing.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class Collider : Component { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        /// <summary>
        /// Only sets the flag: no sound plays and isPlaying never turns false again, whereas in
        /// Unity it drops once the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new();
        Transform parent;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            (parent = newParent).children.Add(this);
        }
    }

    public class GameObject
    {
        readonly List<Component> components = new();
        public string name;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => (T)(object)components.Find(c => c is T);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // Calls the named method, public or not, on every script of this object that has it.
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no script has is skipped silently, whereas Unity's SendMessage reports
            // an error by default.
            foreach (var component in components.ToArray())
                component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(component, value == null ? null : new[] { value });
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        // One frame of 1/50 s, scaled.
        public static float deltaTime => 0.02f * timeScale;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> saved = new();
        public static int GetInt(string key, int defaultValue = 0) => saved.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => saved[key] = value;
        public static string GetString(string key) => saved.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetString(string key, string value) => saved[key] = value;
        public static void DeleteAll() => saved.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;
        // The start builds the named scene when this is raised.
        public static event Action<Scene> sceneLoaded;
        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Loads at once and raises sceneLoaded before returning, whereas Unity's LoadScene
        /// finishes the load in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
    }

    public class Button : Behaviour { }
}
