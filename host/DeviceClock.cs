// The device's clock: time away from the game (the `clock` command) moves both the cheat-proof
// clock (UnbiasedTime) and the local clock the game reads through DateTime.Now. The offset is kept
// process-wide, so one patch of DateTime.Now serves every game started in the process.
using System;
using HarmonyLib;

namespace Host
{
    public static class DeviceClock
    {
        private const string OffsetKey = "Host.DeviceClockOffset";

        /// <summary>Makes DateTime.Now follow the device clock, starting from this game's UnbiasedTime offset.</summary>
        public static void Install()
        {
            if (AppContext.GetData(OffsetKey) == null)
            {
                new Harmony("host.deviceclock").Patch(AccessTools.PropertyGetter(typeof(DateTime), nameof(DateTime.Now)),
                    postfix: new HarmonyMethod(typeof(DeviceClock), nameof(NowPostfix)));
            }
            AppContext.SetData(OffsetKey, UnbiasedTime.Offset);
        }

        /// <summary>The clock moves on by this many seconds without frames.</summary>
        public static void MoveOn(double seconds)
        {
            UnbiasedTime.MoveClock(seconds);
            AppContext.SetData(OffsetKey, UnbiasedTime.Offset);
        }

        private static void NowPostfix(ref DateTime __result)
        {
            __result += (TimeSpan)AppContext.GetData(OffsetKey);
        }
    }
}
