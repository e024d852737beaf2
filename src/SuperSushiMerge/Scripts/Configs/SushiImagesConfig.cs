/*
 * Maps names to sprites through a serialized list that GetImageByName searches in order. The first
 * entry with an equal name wins, and the first entry overall is returned for unknown names, so the
 * list needs at least one mapping.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SuperSushiMerge.Scripts.Configs
{
    [CreateAssetMenu(fileName = "SushiImagesConfig.asset", menuName = "Dorrania/Config/SushiImagesConfig")]
    public class SushiImagesConfig : ScriptableObject
    {
        [SerializeField] private List<ImageMapping> imagesMappings;
        
        public Sprite GetImageByName(string name)
        {
            foreach (var mapping in imagesMappings)
            {
                if (mapping.name == name)
                {
                    return mapping.image;
                }
            }

            return imagesMappings[0].image;
        }
    }
}
