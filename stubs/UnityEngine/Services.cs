// Stand-in for the Unity engine (not the real engine): scenes, PlayerPrefs and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal SceneData data;

        public string name => data?.name;
        public string path => data?.path;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.isLoaded;

        public bool IsValid() => data != null;

        /// <summary>
        /// For a scene that is not valid, data is null and this throws NullReferenceException,
        /// where Unity throws ArgumentException.
        /// </summary>
        public GameObject[] GetRootGameObjects() => data.roots.ToArray();

        public void GetRootGameObjects(List<GameObject> rootGameObjects) => rootGameObjects.AddRange(data.roots);
    }

    internal class SceneData
    {
        public string name, path;
        public int buildIndex;
        public bool isLoaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public static class SceneManager
    {
        internal static SceneData active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static event UnityAction<Scene> sceneUnloaded;

        public static int sceneCount => active != null ? 1 : 0;

        public static Scene GetActiveScene() => new Scene { data = active };

        public static Scene GetSceneAt(int index) => index == 0 && active != null ? GetActiveScene() : throw new ArgumentException("Invalid scene index " + index);

        internal static void OnLoaded(Scene previous)
        {
            // The mode passed is always Single here, where Unity passes the mode the scene was
            // loaded with.
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
            activeSceneChanged?.Invoke(previous, GetActiveScene());
        }

        internal static void OnUnloaded(Scene scene) => sceneUnloaded?.Invoke(scene);
    }
}

namespace UnityEngine
{
    /// <summary>Ints and strings kept in one JSON file, read at start and written by Save.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Ints and strings live in separate maps, so one key can hold an int and a string at once;
        /// in Unity a key holds one value, and setting it again replaces it whatever the type.
        /// </summary>
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        static Dictionary<string, string> strings = new Dictionary<string, string>();
        static string file;

        /// <summary>Reads the file at path; a null path keeps the prefs in memory only, empty.</summary>
        public static void Load(string path)
        {
            file = path;
            ints = new Dictionary<string, int>();
            strings = new Dictionary<string, string>();
            if (path == null || !File.Exists(path))
                return;
            JsonNode root = JsonNode.Parse(File.ReadAllText(path));
            ints = root["ints"].Deserialize<Dictionary<string, int>>();
            strings = root["strings"].Deserialize<Dictionary<string, string>>();
        }

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static string GetString(string key, string defaultValue = "") => strings.TryGetValue(key, out string value) ? value : defaultValue;
        public static void SetString(string key, string value) => strings[key] = value;

        /// <summary>
        /// Writes only to the file given to Load and does nothing when none was given, where
        /// Unity's PlayerPrefs save to the platform's own storage.
        /// </summary>
        public static void Save()
        {
            if (file == null)
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, new JsonObject
            {
                ["ints"] = JsonSerializer.SerializeToNode(ints),
                ["strings"] = JsonSerializer.SerializeToNode(strings),
            }.ToJsonString());
        }
    }

    /// <summary>Public and [SerializeField] fields, as Unity serializes them.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToNode(obj, obj.GetType()).ToJsonString();

        public static T FromJson<T>(string json) => (T)FromNode(JsonNode.Parse(json), typeof(T), null);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => FromNode(JsonNode.Parse(json), objectToOverwrite.GetType(), objectToOverwrite);

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)))
                        yield return f;
                }
            }
        }

        static JsonNode ToNode(object value, Type type)
        {
            if (value == null)
                return null;
            if (type.IsEnum)
                return JsonValue.Create(Convert.ToInt32(value));
            if (type.IsPrimitive || type == typeof(string))
                return JsonSerializer.SerializeToNode(value, type);
            if (value is IList list)
            {
                var array = new JsonArray();
                foreach (object item in list)
                    array.Add(ToNode(item, item?.GetType() ?? typeof(object)));
                return array;
            }
            var node = new JsonObject();
            foreach (FieldInfo f in Fields(type))
                node[f.Name] = ToNode(f.GetValue(value), f.FieldType);
            return node;
        }

        static object FromNode(JsonNode node, Type type, object target)
        {
            if (node == null)
                return null;
            if (type.IsEnum)
                return Enum.ToObject(type, node.GetValue<int>());
            if (type.IsPrimitive || type == typeof(string))
                return node.Deserialize(type);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                JsonArray array = node.AsArray();
                IList list = type.IsArray ? Array.CreateInstance(element, array.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < array.Count; i++)
                {
                    object item = FromNode(array[i], element, null);
                    if (type.IsArray)
                        list[i] = item;
                    else
                        list.Add(item);
                }
                return list;
            }
            target ??= Activator.CreateInstance(type, true);
            JsonObject obj = node.AsObject();
            foreach (FieldInfo f in Fields(type))
            {
                if (obj.TryGetPropertyValue(f.Name, out JsonNode value))
                    f.SetValue(target, FromNode(value, f.FieldType, null));
            }
            return target;
        }
    }
}
