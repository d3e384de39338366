using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Shows the best score of the current world.
    /// </summary>
    public class BestScoreView : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _scoreLabel;

        public void SetParams(int score)
        {
            SetParams(score.ToString());
        }

        public void SetParams(string score)
        {
            _scoreLabel.text = score;
        }
    }
}
