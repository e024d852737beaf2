using UnityEngine;

namespace HFramework.Config
{
    /// <summary>
    /// Base of the game's configs, loaded by HApi.Utils.GetConfig from their data files.
    /// </summary>
    public abstract class AbstractConfig : ScriptableObject
    {
    }
}
