using System;

namespace UnityMapTools
{
    /// <summary>
    /// Marks a bool that is set to whether the entity's spawnflags hold this flag.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class EntitySpawnflagAttribute : Attribute
    {
        public Spawnflag Spawnflag { get; }

        public EntitySpawnflagAttribute(Spawnflag spawnflag)
        {
            Spawnflag = spawnflag;
        }
    }
}
