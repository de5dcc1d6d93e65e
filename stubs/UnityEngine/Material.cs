// Stand-in of Unity's Shader and Material (UnityEngine), written for this project's scripts; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new();
        private static readonly Dictionary<string, int> ids = new();
        private static readonly Dictionary<string, Vector4> globalVectors = new();
        private static readonly Dictionary<string, float> globalFloats = new();

        private Shader(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Always returns a shader, creating one for any name. Unity returns null when no shader
        /// has that name.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader shader))
                shaders[name] = shader = new Shader(name);
            return shader;
        }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
                ids[name] = id = ids.Count + 1;
            return id;
        }

        public static void SetGlobalVector(string name, Vector4 value) => globalVectors[name] = value;

        public static Vector4 GetGlobalVector(string name) => globalVectors.GetValueOrDefault(name);

        // Unity keeps global ints as floats too.
        public static void SetGlobalInt(string name, int value) => globalFloats[name] = value;

        public static int GetGlobalInt(string name) => (int)globalFloats.GetValueOrDefault(name);
    }

    public class Material : Object
    {
        private static readonly int mainTexId = Shader.PropertyToID("_MainTex");

        private readonly Dictionary<int, float> floats = new();
        private readonly Dictionary<int, Vector4> vectors = new();
        private readonly Dictionary<int, Texture> textures = new();

        /// <summary>
        /// The shader argument is ignored, so a new material starts with no properties.
        /// </summary>
        public Material(Shader shader)
        {
        }

        public Material(Material source)
        {
            name = source.name;
            floats = new(source.floats);
            vectors = new(source.vectors);
            textures = new(source.textures);
        }

        public Texture mainTexture
        {
            get => GetTexture(mainTexId);
            set => SetTexture(mainTexId, value);
        }

        public void SetFloat(int nameID, float value) => floats[nameID] = value;

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);

        public float GetFloat(int nameID) => floats.GetValueOrDefault(nameID);

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));

        public void SetVector(int nameID, Vector4 value) => vectors[nameID] = value;

        public Vector4 GetVector(int nameID) => vectors.GetValueOrDefault(nameID);

        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));

        public void SetTexture(int nameID, Texture value) => textures[nameID] = value;

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);

        public Texture GetTexture(int nameID) => textures.GetValueOrDefault(nameID);

        /// <summary>
        /// Returns true only for properties already set on this material. Unity asks the shader, so
        /// a declared but unset property also counts.
        /// </summary>
        public bool HasProperty(int nameID) => floats.ContainsKey(nameID) || vectors.ContainsKey(nameID) || textures.ContainsKey(nameID);
    }
}
