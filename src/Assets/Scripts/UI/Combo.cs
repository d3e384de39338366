using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// The kill combo: each kill within ComboTime of the previous one raises it by one; it drops
    /// back to zero once ComboTime passes without a kill.
    /// </summary>
    public static class Combo
    {
        private const float ComboTime = 1.5f;

        private static float _points;
        private static float _lastKillTime = float.NegativeInfinity;

        public static float Points
        {
            get { return Time.time - _lastKillTime > ComboTime ? 0 : _points; }
        }

        public static void AddKill()
        {
            _points = Points + 1;
            _lastKillTime = Time.time;
        }
    }
}
