// Stands in for the UnbiasedTime plugin, the cheat-proof clock: on a device it counts real time
// even when the player moves the system clock. Here it is the machine's clock plus an offset that
// the host moves on (its `clock` command) to stand for time spent away from the game.
using System;

public class UnbiasedTime
{
    private static readonly object Sync = new object();
    private static UnbiasedTime _instance;
    private static TimeSpan _offset = TimeSpan.Zero;

    public static UnbiasedTime Instance
    {
        get
        {
            lock (Sync)
            {
                if (_instance == null)
                {
                    _instance = new UnbiasedTime();
                }

                return _instance;
            }
        }
    }

    /// <summary>
    /// How far the clock has been moved on from the machine's clock.
    /// </summary>
    public static TimeSpan Offset
    {
        get
        {
            lock (Sync)
            {
                return _offset;
            }
        }
    }

    /// <summary>
    /// Stand-in only: the device clock moves on by the given seconds (time away from the game).
    /// </summary>
    public static void MoveClock(double seconds)
    {
        lock (Sync)
        {
            _offset += TimeSpan.FromSeconds(seconds);
        }
    }

    public DateTime Now()
    {
        return DateTime.Now + Offset;
    }
}
