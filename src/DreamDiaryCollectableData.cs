/*
 * Holds one dream area's progress as three collected flags, one per day type, and a Visited flag,
 * all stored in the protobuf save under fixed member numbers. IsCollected and Collect map a
 * DayType to its flag; Visited is left to callers.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class DreamDiaryCollectableData
{
    /// <summary>
    /// The member numbers identify each field in existing save files, so renumbering them would
    /// misread saves that are already on disk.
    /// </summary>
    [ProtoMember(1)] public bool RedCollected;
    [ProtoMember(2)] public bool BlueCollected;
    [ProtoMember(3)] public bool YellowCollected;
    [ProtoMember(4)] public bool Visited;

    public bool IsCollected(DayType dayType)
    {
        switch (dayType)
        {
            case DayType.Blue: return BlueCollected;
            case DayType.Red: return RedCollected;
            case DayType.Yellow: return YellowCollected;
            // A DayType other than Blue, Red or Yellow has no flag here, so it is reported as not
            // collected.
            default:
                Debug.LogWarning($"Unrecognized DayType {dayType}");
                return false;
        }
    }

    /// <summary>
    /// Collecting only ever sets a flag to true; nothing in this class clears one again.
    /// </summary>
    public void Collect(DayType dayType)
    {
        switch (dayType)
        {
            case DayType.Blue:
                BlueCollected = true;
                break;
            case DayType.Red:
                RedCollected = true;
                break;
            case DayType.Yellow:
                YellowCollected = true;
                break;
            default:
                Debug.LogWarning($"Unrecognized DayType {dayType}");
                break;
        }
    }

    public override string ToString()
    {
        return $"R:{RedCollected}, B:{BlueCollected}, Y:{YellowCollected}, V:{Visited}";
    }
}
