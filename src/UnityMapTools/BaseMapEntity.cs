using System.Collections.Generic;
using UnityEngine;

namespace UnityMapTools
{
    /// <summary>
    /// The script on an entity prefab that takes the entity's spawnflags and properties from the map. Fields and
    /// properties marked EntitySpawnflag or EntityProperty are set before these are called.
    /// </summary>
    public abstract class BaseMapEntity : MonoBehaviour
    {
        public abstract void ApplySpawnflags(int spawnflags);
        public abstract void ApplyProperties(Dictionary<string, string> properties);
    }
}
