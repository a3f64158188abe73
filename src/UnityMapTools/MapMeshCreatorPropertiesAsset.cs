/*
 * Stores one MapMeshCreatorProperties as a saveable ScriptableObject asset.
 */
using UnityEngine;

namespace UnityMapTools
{
    public class MapMeshCreatorPropertiesAsset : ScriptableObject
    {
        [SerializeField] public MapMeshCreatorProperties MapMeshCreatorProperties = new MapMeshCreatorProperties();
    }
}
