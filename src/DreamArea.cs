/// <summary>
/// The game's areas; the save data keeps one DreamDiaryCollectableData per value.
/// </summary>
public enum DreamArea
{
    Garden,
    Harbour,
    Library,
    Mountain,
    Station
}
