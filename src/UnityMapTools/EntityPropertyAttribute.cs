using System;

namespace UnityMapTools
{
    /// <summary>
    /// Marks a member that is set to the entity's property of this key, or of the member's name when no key is
    /// given, converted to the member's type. A property the map leaves out leaves the member as it is.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class EntityPropertyAttribute : Attribute
    {
        public string Key { get; }

        public EntityPropertyAttribute(string key = null)
        {
            Key = key;
        }
    }
}
