// Stand-in for UnityEngine.Resources (Unity engine): loads the plain files shipped in the
// Resources folder that is copied next to the program (text assets; art is a blank placeholder).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>The shipped Resources folder (UNITY_RESOURCES_PATH overrides it).</summary>
        public static string Root => Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        private static string FindFile(string path)
        {
            var full = Path.Combine(Root, path.Replace('\\', '/'));
            var dir = Path.GetDirectoryName(full);
            if (dir == null || !Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            var file = FindFile(path);
            if (file == null) return null;
            Object asset;
            if (type == typeof(Sprite)) asset = Sprite.Blank(Path.GetFileNameWithoutExtension(file));
            else if (type == typeof(Texture2D) || type == typeof(Texture)) asset = new Texture2D(1, 1);
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                asset = so;
            }
            else if (type == typeof(Object) && ScriptOf(file) is Type script) asset = Load(path, script);
            else if (type == typeof(TextAsset) || type == typeof(Object)) asset = new TextAsset(File.ReadAllBytes(file));
            else return null;
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        /// <summary>
        /// The ScriptableObject class of a shipped .asset file: a JSON file whose "m_Script" names the
        /// class (as a Unity asset refers to its script), so that an untyped Load gives that object.
        /// </summary>
        private static Type ScriptOf(string file)
        {
            if (Path.GetExtension(file) != ".asset") return null;
            var name = (string)Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file))["m_Script"];
            return name == null ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta"))
                .Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).Where(a => a != null).ToArray();
        }
        public static Object[] LoadAll(string path) => LoadAll<Object>(path);

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded and the request marked complete before it is returned, unlike
            // Unity, where a ResourceRequest finishes on a later frame.
            var request = new ResourceRequest { asset = Load(path, type) };
            request.Complete();
            return request;
        }

        /// <summary>
        /// The body is empty, so nothing is freed, unlike Unity, which unloads the asset from
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
        /// <summary>
        /// The operation is complete at once and frees nothing, unlike Unity, which unloads
        /// unreferenced assets over the following frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }
}
