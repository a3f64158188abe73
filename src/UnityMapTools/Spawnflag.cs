/*
 * Names each of the 32 bits of an int spawnflags value, so a member marked with one flag can be
 * tested against it.
 */
using System;

namespace UnityMapTools
{
    /// <summary>
    /// One member per bit of an entity's spawnflags.
    /// </summary>
    [Flags]
    public enum Spawnflag
    {
        /// <summary>
        /// Flag n is bit n-1: spawnflags 5 holds Flag1 and Flag3.
        /// </summary>
        Flag1 = 1 << 0, Flag2 = 1 << 1, Flag3 = 1 << 2, Flag4 = 1 << 3,
        Flag5 = 1 << 4, Flag6 = 1 << 5, Flag7 = 1 << 6, Flag8 = 1 << 7,
        Flag9 = 1 << 8, Flag10 = 1 << 9, Flag11 = 1 << 10, Flag12 = 1 << 11,
        Flag13 = 1 << 12, Flag14 = 1 << 13, Flag15 = 1 << 14, Flag16 = 1 << 15,
        Flag17 = 1 << 16, Flag18 = 1 << 17, Flag19 = 1 << 18, Flag20 = 1 << 19,
        Flag21 = 1 << 20, Flag22 = 1 << 21, Flag23 = 1 << 22, Flag24 = 1 << 23,
        Flag25 = 1 << 24, Flag26 = 1 << 25, Flag27 = 1 << 26, Flag28 = 1 << 27,
        /// <summary>
        /// 1 &lt;&lt; 31 is the sign bit of int, so Flag32 has the value int.MinValue.
        /// </summary>
        Flag29 = 1 << 28, Flag30 = 1 << 29, Flag31 = 1 << 30, Flag32 = 1 << 31
    }
}
