// Stand-in for Unity's engine: Resources and TextAsset. Text assets are read from "Resources" beside the
// program; any other path is a prefab or art that is not here, answered with a blank placeholder.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                using var r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true);
                return r.ReadToEnd();
            }
        }
    }

    public static class Resources
    {
        static readonly string[] text_extensions = { ".json", ".csv", ".txt", ".bytes" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            string short_name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var text = load_text(path, short_name);
                if (text != null || type == typeof(TextAsset)) return text;
            }
            if (type == typeof(Object) || type == typeof(GameObject)) return placeholder(path, short_name);
            if (typeof(Component).IsAssignableFrom(type)) return placeholder(path, short_name).GetComponent(type);
            // Any other concrete Object type with a public parameterless constructor gets a new
            // default instance, cached by type and path, where Unity returns null for a path that
            // holds no asset.
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract ||
                type.GetConstructor(Type.EmptyTypes) == null) return null;
            string key = type.FullName + ":" + path;
            if (!EngineLoop.assets.TryGetValue(key, out var asset))
            {
                asset = (Object)Activator.CreateInstance(type);
                asset.name = short_name;
                EngineLoop.assets[key] = asset;
            }
            return asset;
        }

        static TextAsset load_text(string path, string short_name)
        {
            string key = "text:" + path;
            if (EngineLoop.assets.TryGetValue(key, out var cached)) return (TextAsset)cached;
            string file_base = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in text_extensions)
                if (File.Exists(file_base + ext))
                {
                    var asset = new TextAsset(File.ReadAllBytes(file_base + ext)) { name = short_name };
                    EngineLoop.assets[key] = asset;
                    return asset;
                }
            return null;
        }

        // A placeholder prefab is in no scene, so it gets no messages; Instantiate makes live copies.
        static GameObject placeholder(string path, string short_name)
        {
            string key = "prefab:" + path;
            if (EngineLoop.assets.TryGetValue(key, out var cached)) return (GameObject)cached;
            var go = new GameObject(short_name, (SceneData)null) { placeholder = true };
            EngineLoop.assets[key] = go;
            return go;
        }
    }
}
