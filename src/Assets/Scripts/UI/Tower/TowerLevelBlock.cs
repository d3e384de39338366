using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Spells;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Tower
{
    /// <summary>
    /// One level of the tower: the next unbuilt level can be built for stars, and a built level's
    /// toggle takes and selects its spell.
    /// </summary>
    public class TowerLevelBlock : MonoBehaviour
    {
        [SerializeField] private int _level;
        [SerializeField] private SpellType _spellType;
        [SerializeField] private ButtonComponent _buildButton;
        [SerializeField] private TextMeshProUGUI _priceLabel;
        [SerializeField] private ToggleComponent _spellToggle;

        public int Level
        {
            get { return _level; }
        }

        public ButtonComponent BuildButton
        {
            get { return _buildButton; }
        }

        private void OnEnable()
        {
            _buildButton.Click += BuildButtonOnClick;
            GameData.Tower.CurrentLevel.Changed += CurrentLevelOnChanged;
            GameData.Tower.SelectedSpellType.Changed += SelectedSpellTypeOnChanged;
            CurrentLevelOnChanged(GameData.Tower.CurrentLevel);
            SelectedSpellTypeOnChanged(GameData.Tower.SelectedSpellType);
        }

        private void OnDisable()
        {
            _buildButton.Click -= BuildButtonOnClick;
            GameData.Tower.CurrentLevel.Changed -= CurrentLevelOnChanged;
            GameData.Tower.SelectedSpellType.Changed -= SelectedSpellTypeOnChanged;
            _spellToggle.State.Changed -= SpellToggleStateOnChanged;
        }

        private void CurrentLevelOnChanged(int currentLevel)
        {
            _buildButton.gameObject.SetActive(_level == currentLevel);
            _priceLabel.text = GameData.Tower.GetLevelUpgradePrice(_level).ToString();
            _spellToggle.gameObject.SetActive(_level < currentLevel);
        }

        /// <summary>
        /// The toggle's handler is detached while the toggle is set from code, so the write does
        /// not select the spell back.
        /// </summary>
        private void SelectedSpellTypeOnChanged(SpellType? spellType)
        {
            _spellToggle.State.Changed -= SpellToggleStateOnChanged;
            _spellToggle.State.Value = spellType == _spellType;
            _spellToggle.State.Changed += SpellToggleStateOnChanged;
        }

        /// <summary>
        /// The star balance is checked on the click; short of stars shows the not-enough screen.
        /// </summary>
        private void BuildButtonOnClick(ButtonComponent buttonComponent)
        {
            var price = GameData.Tower.GetLevelUpgradePrice(_level);
            if (GameData.Resources.Stars < price)
            {
                NotEnoughCrownsScreen.Instance.Appear(ResourceType.Stars);
                return;
            }

            GameData.Resources.Stars.Value -= price;
            GameData.Tower.BuildNextLevel();
            // The new level's island is shown by the next tap.
            MonoSingleton<GameController>.Instance.SetIntroBlock(GameData.Tower.CurrentLevel);
        }

        private void SpellToggleStateOnChanged(bool flag)
        {
            if (flag)
            {
                GameData.Tower.TakeSpell(_spellType);
            }
            else
            {
                GameData.Tower.SelectedSpellType.Value = null;
            }
        }
    }
}
