/*
 * Memoizes LoadMaterial per texture name for the length of one import, null results included, so a
 * missing material is loaded and logged only once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityMapTools
{
    public class MaterialCache
    {
        protected readonly Dictionary<string, Material> _cache;
        protected readonly MapMeshCreatorProperties _properties;

        public MaterialCache(MapMeshCreatorProperties properties)
        {
            _cache = new Dictionary<string, Material>();
            _properties = properties;
        }

        public Material GetMaterial(string textureName)
        {
            if (_cache.ContainsKey(textureName))
            {
                return _cache[textureName];
            }

            Material material = _properties.LoadMaterial(textureName);
            // Null is stored too, and ContainsKey still finds it on later lookups.
            _cache[textureName] = material;
            return material;
        }
    }
}
