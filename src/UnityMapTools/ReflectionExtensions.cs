/*
 * Finds instance fields and properties, public or not, that carry a given attribute, and reads
 * such an attribute from a member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityMapTools
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// With NonPublic, GetFields still returns no private fields declared in base classes, only
        /// the type's own and inherited non-private ones.
        /// </summary>
        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static IEnumerable<PropertyInfo> GetPropertiesWithAttribute<T>(this Type type) where T : Attribute
        {
            return type.GetProperties(InstanceMembers).Where(prop => prop.IsDefined(typeof(T), true));
        }

        public static IEnumerable<FieldInfo> GetFieldsWithAttribute<T>(this Type type) where T : Attribute
        {
            return type.GetFields(InstanceMembers).Where(field => field.IsDefined(typeof(T), true));
        }

        public static T GetAttribute<T>(this MemberInfo member) where T : Attribute
        {
            // Gives null when the member lacks the attribute and throws AmbiguousMatchException
            // when it has more than one.
            return member.GetCustomAttribute<T>(true);
        }
    }
}
