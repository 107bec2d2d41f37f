// Stand-in for Unity's assets and Application: Resources.Load reads text assets from the program's
// Resources folder, gives blank placeholders for art, sound and materials (named after their path),
// and prefabs that the host registered; Application answers with this machine's folders and language.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }

    public class AudioClip : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Material source)
        {
            name = source.name;
            foreach (var pair in source.properties) { properties[pair.Key] = pair.Value; }
        }

        internal Material(string name) { this.name = name; }

        public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Host API: a prefab that Resources.Load&lt;GameObject&gt;(path) returns.</summary>
        public static void Register(string path, GameObject prefab) { prefabs[path] = prefab; }

        internal static void Clear()
        {
            loaded.Clear();
            prefabs.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                // Prefabs come only from Register, and an unregistered path gives null. Unity
                // instead loads prefabs from Resources folders.
                prefabs.TryGetValue(path, out GameObject prefab);
                return prefab as T;
            }
            string key = typeof(T).Name + ":" + path;
            if (!loaded.TryGetValue(key, out Object asset))
            {
                asset = Create(typeof(T), path);
                if (asset == null) { return null; }
                loaded[key] = asset;
            }
            return (T)asset;
        }

        static Object Create(Type type, string path)
        {
            if (type == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
            }
            // Sprites, textures, clips and materials are made for any path, so Load never gives
            // null for them here. Unity gives null when no asset exists at the path.
            if (type == typeof(Sprite)) { return new Sprite { name = path, texture = new Texture2D { name = path } }; }
            if (type == typeof(Texture2D)) { return new Texture2D { name = path }; }
            if (type == typeof(AudioClip)) { return new AudioClip { name = path }; }
            if (type == typeof(Material)) { return new Material(path); }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Engine.PersistentDataPath);
                return Engine.PersistentDataPath;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only Russian and English are told apart here; every other language gives
                // Unknown, unlike Unity.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ru": return SystemLanguage.Russian;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void Quit() { Engine.Quit(); }

        public static void CancelQuit() { Engine.CancelQuit(); }

        public static void LoadLevel(string name) { Engine.LoadLevel(name); }

        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadLevelAsync(name); }

        /// <summary>
        /// Only logs the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log("url", url); }
    }
}
