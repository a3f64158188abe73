/*
 * Empty marker: ReimportMap destroys children that carry it and keeps the rest.
 */
using UnityEngine;

namespace UnityMapTools
{
    public class UnityMapToolsManaged : MonoBehaviour
    {
        
    }
}
