// Stand-in for the Tapjoy SDK (not the real SDK): keeps what the game's init hands it, prints
// the scene events it is told of and asks the program's runtime callbacks for the user id.
using System;
using System.Linq;
using UnityEngine;

namespace TapjoyUnity
{
    public abstract class TapjoyRuntimeCallbacks
    {
        public abstract string GetFyberUserId();
    }
}

namespace TapjoyUnity.Internal.UnityCompat
{
    public static class ApiBindingAndroid
    {
        public static bool Installed { get; private set; }
        public static string UserId { get; private set; }

        /// <summary>Installs the binding, then creates the program's TapjoyRuntimeCallbacks and keeps the user id it answers.</summary>
        public static void Install()
        {
            Installed = true;
            Console.WriteLine("tapjoy: Android binding installed");
            Type callbacks = typeof(TapjoyRuntimeCallbacks).Assembly.GetTypes().First(t => t.IsSubclassOf(typeof(TapjoyRuntimeCallbacks)) && !t.IsAbstract);
            UserId = ((TapjoyRuntimeCallbacks)Activator.CreateInstance(callbacks)).GetFyberUserId();
            Console.WriteLine("tapjoy: user id \"" + UserId + "\"");
        }
    }

    public class SceneCompat
    {
        public readonly object scene;
        public readonly bool isValid;
        public readonly int buildIndex;
        public readonly string name, path;

        public SceneCompat(object scene, bool isValid, int buildIndex, string name, string path)
        {
            this.scene = scene;
            this.isValid = isValid;
            this.buildIndex = buildIndex;
            this.name = name;
            this.path = path;
        }
    }

    public static class UnityDependency
    {
        public static Func<int> sceneCount;
        public static Func<SceneCompat> GetActiveScene;
        public static Func<int, SceneCompat> GetSceneAt;
        public static Func<object, string> ToJson;

        public static SceneCompat LastLoaded { get; private set; }

        public static void OnActiveSceneChanged(SceneCompat oldScene, SceneCompat newScene)
        {
            Console.WriteLine("tapjoy: active scene changed to " + newScene.name);
        }

        public static void OnSceneLoaded(SceneCompat scene, int mode)
        {
            LastLoaded = scene;
            Console.WriteLine("tapjoy: scene loaded " + scene.name + " (" + scene.path + ", mode " + mode + ")");
        }

        public static void OnSceneUnloaded(SceneCompat scene)
        {
            Console.WriteLine("tapjoy: scene unloaded " + scene.name);
        }
    }
}
