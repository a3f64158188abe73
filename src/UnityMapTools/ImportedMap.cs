using UnityEngine;

namespace UnityMapTools
{
    /// <summary>
    /// Remembers where an imported map came from and how it was imported, so that it can be reimported.
    /// </summary>
    public class ImportedMap : MonoBehaviour
    {
        public string PathToMap;
        public MapMeshCreatorProperties ImportProperties;
    }
}
