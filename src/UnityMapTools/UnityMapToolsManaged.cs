using System.Numerics;
using Sledge.Formats.Map.Formats;
using Sledge.Formats.Map.Objects;
using UnityEngine;

namespace UnityMapTools
{
    public class UnityMapToolsManaged : MonoBehaviour
    {
        
    }
}
