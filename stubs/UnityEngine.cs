// Stand-in for the Unity engine: only what AppSystem and the example call; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public static GameObject Instantiate(GameObject original)
        {
            var copy = (GameObject)original.MemberwiseClone();
            copy.components = original.components.ConvertAll(component => (Component)component.MemberwiseClone());
            copy.components.ForEach(component => component.gameObject = copy);
            copy.transform.children = original.transform.children.ConvertAll(child => Instantiate(child.gameObject).transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public bool activeSelf = true;
        internal List<Component> components = new List<Component>();
        public Transform transform => GetComponent<Transform>();

        /// <summary>
        /// Adds a RectTransform to every GameObject, whereas Unity gives a new GameObject a plain
        /// Transform.
        /// </summary>
        public GameObject(string name) { this.name = name; AddComponent<RectTransform>(); }

        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() { components.Add(new T { gameObject = this }); return (T)components[^1]; }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        /// <summary>
        /// Only adds to the new parent's children and never removes the child from its old parent,
        /// unlike Unity, which moves it.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);
        public Transform FindChild(string name) => children.Find(child => child.gameObject.name == name);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta, localScale;
    }

    public class MonoBehaviour : Component
    {
        readonly List<IEnumerator> coroutines = new List<IEnumerator>();
        bool started;
        public bool idle => coroutines.Count == 0;

        public void StartCoroutine(IEnumerator routine) { if (routine.MoveNext()) coroutines.Add(routine); }

        // Start once, then Update and the coroutines that can go on.
        public void Frame()
        {
            if (!started) Call("Start");
            started = true;
            Call("Update");
            Input.released = null;
            foreach (var routine in coroutines.ToList())
                if (!(routine.Current is WWW www && !www.isDone) && !routine.MoveNext()) coroutines.Remove(routine);
        }

        /// <summary>
        /// Finds only non-public Start and Update, whereas Unity also calls public ones.
        /// </summary>
        void Call(string name) => GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static KeyCode? released;
        public static bool GetKeyUp(KeyCode key) => released == key;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void LoadLevel(string name) => Console.WriteLine("LoadLevel " + name);
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public record struct Vector2(float x, float y);
    public record struct Rect(float x, float y, float width, float height);

    public enum TextureFormat { RGBA32 }

    public class Texture2D
    {
        public int width, height;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
    }

    public record Sprite(Rect rect)
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite(rect);
    }

    public class WWWForm : Dictionary<string, string>
    {
        public void AddField(string name, string value) => this[name] = value;
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<HttpResponseMessage> response;

        public WWW(string url, WWWForm form = null)
        {
            response = form == null ? client.GetAsync(url) : client.PostAsync(url, new FormUrlEncodedContent(form));
        }

        public bool isDone => response.IsCompleted;
        public string text => response.IsCompletedSuccessfully ? response.Result.Content.ReadAsStringAsync().Result : "";

        public void LoadImageIntoTexture(Texture2D texture)
        {
            // Keeps only the image size and no pixels, unlike Unity, which loads the pixels into
            // the texture.
            var image = StbImageSharp.ImageResult.FromMemory(response.Result.Content.ReadAsByteArrayAsync().Result);
            texture.width = image.Width;
            texture.height = image.Height;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }
    public class Image : Component { public Sprite sprite; }
    public class Button : Component { public UnityEvent onClick; }

    public class GridLayoutGroup : Component
    {
        // Two columns of 100x100 cells.
        public float minHeight => (gameObject.transform.children.Count + 1) / 2 * 100;
    }
}

namespace UnityEngine.Events
{
    // A struct, so that each copy of a Button has listeners of its own.
    public struct UnityEvent
    {
        Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}
