// Stand-in of Unity's Resources (UnityEngine), written for this project's scripts; not Unity's code.
// Reads the Resources folder copied beside the program: *.inputactions and *.wav files; prefabs are
// the assets the host registers with Engine.AddAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new();

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            if (Engine.GetAsset(path) is T asset)
                return asset;

            string folder = Path.GetDirectoryName(Path.Combine(Root, path));
            // Takes the first file of that name whatever its extension, so a same-named file of
            // another type can hide the asset Unity would find by type.
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            return file == null ? null : LoadFile(file) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder))
                return Array.Empty<T>();
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).Select(LoadFile).OfType<T>().ToArray();
        }

        private static Object LoadFile(string file)
        {
            if (loaded.TryGetValue(file, out Object obj))
                return obj;

            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".inputactions":
                    obj = InputActionAsset.FromJson(File.ReadAllText(file));
                    break;
                case ".wav":
                    obj = AudioClip.FromWav(File.ReadAllBytes(file));
                    break;
                default:
                    return null;
            }
            obj.name = name;
            loaded[file] = obj;
            return obj;
        }
    }
}
