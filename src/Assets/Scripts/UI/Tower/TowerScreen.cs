using System.Linq;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Tower
{
    /// <summary>
    /// The hero tower screen, opened from the start menu in place of it. A round started while it is
    /// open (the tower tutorial's tap) closes it.
    /// </summary>
    public class TowerScreen : MonoBehaviour
    {
        [SerializeField] private UIController _uiController;
        [SerializeField] private GameObject _screen;
        [SerializeField] private RectTransform _content;
        [SerializeField] private Button _openButton;
        [SerializeField] private Button _closeButton;

        private void Awake()
        {
            _openButton.onClick.AddListener(Show);
            _closeButton.onClick.AddListener(Hide);
            GameController.RoundStarted += GameControllerOnRoundStarted;
        }

        private void OnDestroy()
        {
            _openButton.onClick.RemoveListener(Show);
            _closeButton.onClick.RemoveListener(Hide);
            GameController.RoundStarted -= GameControllerOnRoundStarted;
        }

        /// <summary>
        /// Scrolls the tower so the block of the level is in the middle.
        /// </summary>
        public void CenterOnLevel(int level)
        {
            var levelBlock = _content.GetComponentsInChildren<TowerLevelBlock>(true).FirstOrDefault(b => b.Level == level);
            if (levelBlock != null)
            {
                var blockPosition = levelBlock.GetComponent<RectTransform>().anchoredPosition;
                _content.anchoredPosition = new Vector2(_content.anchoredPosition.x, -blockPosition.y);
            }
        }

        private void Show()
        {
            _uiController.HideStartMenu();
            _screen.SetActive(true);
            CenterOnLevel(GameData.Tower.CurrentLevel);
        }

        private void Hide()
        {
            _screen.SetActive(false);
            _uiController.ShowStartMenu();
        }

        private void GameControllerOnRoundStarted()
        {
            _screen.SetActive(false);
        }
    }
}
