/*
 * Performs one-time setup in the first Awake. It installs the Android API binding, forwards scene
 * activation, load and unload events to UnityDependency, and gives UnityDependency delegates for
 * the scene count, scene lookup and JSON conversion. Every Scene passed across is wrapped as a
 * SceneCompat.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TapjoyUnity.Internal.UnityCompat;

namespace TapjoyUnity.Internal
{
	public sealed class TapjoyUnityInit : MonoBehaviour
	{
		/// <summary>
		/// Static, so later instances, including those created after a scene reload, skip setup and
		/// the scene handlers are not subscribed twice.
		/// </summary>
		static bool initialized = false;

		private void Awake()
		{
			if (!initialized)
			{
				initialized = true;

				ApiBindingAndroid.Install();
				SceneManager.activeSceneChanged += (oldScene, newScene) => UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
				// The load mode is passed as its integer value.
				SceneManager.sceneLoaded += (scene, mode) => UnityDependency.OnSceneLoaded(Wrap(scene), (int)mode);
				SceneManager.sceneUnloaded += (scene) => UnityDependency.OnSceneUnloaded(Wrap(scene));

				UnityDependency.sceneCount = () => SceneManager.sceneCount;
				UnityDependency.GetActiveScene = () => Wrap(SceneManager.GetActiveScene());
				UnityDependency.GetSceneAt = (index) => Wrap(SceneManager.GetSceneAt(index));
				UnityDependency.ToJson = JsonUtility.ToJson;
			}
		}

		/// <summary>
		/// Copies validity, build index, name and path into a SceneCompat alongside the scene
		/// itself.
		/// </summary>
		static SceneCompat Wrap(Scene scene)
		{
			return new SceneCompat(scene, scene.IsValid(), scene.buildIndex, scene.name, scene.path);
		}
	}
}
