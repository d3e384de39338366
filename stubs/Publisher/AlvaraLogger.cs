// Stands in for AlvaraLogger, the publisher's logger: its messages go to the console.
using System;

public static class AlvaraLogger
{
    /// <summary>
    /// The publisher's debug switch; off in this build.
    /// </summary>
    public static bool bDebug = false;

    public static void LogError(string message)
    {
        Console.WriteLine("[AlvaraLogger] " + message);
    }
}
