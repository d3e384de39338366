using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// The helmets screen, one helmet per character in GameSettings.CharactersList order: a click on
    /// a helmet selects its character, Use wears it when unlocked, Buy asks the store for it when it
    /// is not collected. The worn character is selected when the screen opens.
    /// </summary>
    public class ArmorWindow : MonoBehaviour
    {
        [SerializeField] private List<Button> _helmets;
        [SerializeField] private Button _useButton;
        [SerializeField] private Button _buyButton;

        private string _selectedCharacterId;

        private void Awake()
        {
            for (var i = 0; i < _helmets.Count; i++)
            {
                var characterId = GameSettings.CharactersList[i].Id;
                _helmets[i].onClick.AddListener(() => _selectedCharacterId = characterId);
            }
            _useButton.onClick.AddListener(UseButtonOnClick);
            _buyButton.onClick.AddListener(BuyButtonOnClick);
        }

        private void OnEnable()
        {
            _selectedCharacterId = GameData.Characters.SelectedCharacterId;
        }

        private void UseButtonOnClick()
        {
            if (GameData.Characters.IsUnlocked(_selectedCharacterId))
            {
                GameData.Characters.Use(_selectedCharacterId);
                MonoSingleton<GameController>.Instance.CharacterFitting(_selectedCharacterId);
            }
        }

        private void BuyButtonOnClick()
        {
            if (!GameData.Characters.IsCollected(_selectedCharacterId, false))
            {
                MonoSingleton<Purchaser>.Instance.BuyProductId(_selectedCharacterId, "helmets");
            }
        }
    }
}
