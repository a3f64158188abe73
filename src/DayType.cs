/// <summary>
/// The colour of a day; SaveGameData.GetDayType casts DayNumber % 3 to it.
/// </summary>
public enum DayType
{
    Blue = 0,
    Red = 1,
    Yellow = 2
}
