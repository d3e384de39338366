using System.Collections.Generic;
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// The platform leaderboards. There is no platform service here, so a report is logged and the
    /// best reported score is kept per world, as the platform board keeps it.
    /// </summary>
    public class NativeLeaderboards : MonoBehaviour
    {
        private readonly Dictionary<WorldName, int> _bestScores = new Dictionary<WorldName, int>();

        public void ReportScore(int score, WorldName world)
        {
            int best;
            if (_bestScores.TryGetValue(world, out best) && best >= score)
            {
                Debug.Log("Leaderboard " + world + ": " + score + " does not beat " + best);
                return;
            }

            _bestScores[world] = score;
            Debug.Log("Leaderboard " + world + ": score " + score + " reported");
        }
    }
}
