// Stands in for the UnbiasedTime plugin, the cheat-proof clock: on a device it counts real time
// even when the player moves the system clock. Here it is the machine's clock plus an offset that
// the host moves on (its `clock` command) to stand for time spent away from the game.
using System;

public class UnbiasedTime
{
    private static readonly UnbiasedTime _instance = new UnbiasedTime();

    public static UnbiasedTime Instance
    {
        get { return _instance; }
    }

    /// <summary>How far the clock has been moved on from the machine's clock.</summary>
    public static TimeSpan Offset { get; private set; }

    /// <summary>Stand-in only: the device clock moves on by the given seconds (time away from the game).</summary>
    public static void MoveClock(double seconds)
    {
        Offset += TimeSpan.FromSeconds(seconds);
    }

    public DateTime Now()
    {
        return DateTime.UtcNow.ToLocalTime() + Offset;
    }
}
