using UnityEngine;

namespace Torii.Util
{
    /// <summary>
    /// A float kept in an asset, so that several objects can share it; it passes as a float.
    /// </summary>
    public class FloatVariable : ScriptableObject
    {
        public float Value;

        public static implicit operator float(FloatVariable variable)
        {
            return variable.Value;
        }
    }
}
