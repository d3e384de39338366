namespace Assets.Scripts.Game
{
    /// <summary>
    /// The worlds in this order: the value indexes per-world data (DayNightController._daysData).
    /// </summary>
    public enum WorldName
    {
        Summerland,
        Volcano,
        Tropics
    }
}
