// Plain stand-in for the Unity engine; asset bundles are read from the plain-text placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Instantiate here is a member-wise copy, so a copied GameObject shares its component and
        /// child lists with the original, whereas Unity clones the whole hierarchy; only Material
        /// gives its copy its own property table.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)original.Copy();

        protected virtual Object Copy() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        public List<Component> components = new List<Component>();
        public List<GameObject> children = new List<GameObject>();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        /// <summary>
        /// includeInactive is ignored and nothing has an active state, so inactive objects are
        /// searched too, unlike Unity's default search.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        // Hierarchy order: this object's components, then each child's in turn.
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            components.OfType<T>().Concat(children.SelectMany(child => child.GetComponentsInChildren<T>(includeInactive))).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
    }

    public class MonoBehaviour : Component { }

    public class Renderer : Component { }

    public class Texture : Object { }

    public class Mesh : Object { }

    public class Sprite : Object { }

    public struct Color
    {
        public float r, g, b, a;

        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    public class Material : Object
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetColor(string property, Color value) => properties[property] = value;

        public void SetFloat(string property, float value) => properties[property] = value;

        public void SetTexture(string property, Texture value) => properties[property] = value;

        public Texture GetTexture(string property) => properties.TryGetValue(property, out var value) ? value as Texture : null;

        protected override Object Copy()
        {
            var copy = (Material)base.Copy();
            copy.properties = new Dictionary<string, object>(properties);
            return copy;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var asset) ? asset as T : null;
    }

    public class AssetBundle : Object
    {
        readonly List<Object> assets = new List<Object>();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            foreach (var line in new StreamReader(stream).ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = line.Split(' ');
                var asset = (Object)Activator.CreateInstance(typeof(Object).Assembly.GetType("UnityEngine." + parts[0]));
                asset.name = parts[1];
                (asset as Material)?.SetTexture("_MainTex", new Texture { name = parts[1] });
                bundle.assets.Add(asset);
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => assets.OfType<T>().FirstOrDefault(asset => asset.name == name);
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
