using UnityEngine;

namespace HFramework.API
{
    /// <summary>
    /// Keeps the game's custom save as JSON in PlayerPrefs.
    /// </summary>
    public class GameplayService
    {
        public const string CUSTOM_SAVE_PREFS_KEY = "HFramework.Gameplay.customSave";

        private string customSave;

        /// <summary>
        /// Reads the stored custom save into memory.
        /// </summary>
        public void StartGame()
        {
            customSave = PlayerPrefs.GetString(CUSTOM_SAVE_PREFS_KEY, null);
        }

        public void SetCustomSave(object save)
        {
            customSave = JsonUtility.ToJson(save);
            PlayerPrefs.SetString(CUSTOM_SAVE_PREFS_KEY, customSave);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Returns null when there is no save.
        /// </summary>
        public T GetCustomSave<T>() where T : class
        {
            return string.IsNullOrEmpty(customSave) ? null : JsonUtility.FromJson<T>(customSave);
        }
    }
}
