using UnityEngine;

namespace SuperSushiMerge.Scripts.Configs
{
    /// <summary>
    /// Pairs a sushi name with its image.
    /// </summary>
    [System.Serializable]
    public class ImageMapping
    {
        public string name;
        public Sprite image;
    }
}
