using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    /// <summary>
    /// Offers a character (skin) from the store, its id being the product id.
    /// </summary>
    public class BuySkinButton : ButtonComponent
    {
        [SerializeField] private Image _skinIcon;

        private string _characterId;

        protected override void Awake()
        {
            base.Awake();
            Click += OnClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Click -= OnClick;
        }

        /// <summary>
        /// Shows the button with the character's preview.
        /// </summary>
        public void SetData(string characterId)
        {
            _characterId = characterId;
            _skinIcon.sprite = GameSettings.CharactersList.Find(c => c.Id == characterId).PreviewSprite;
            Show();
        }

        private void OnClick(ButtonComponent buttonComponent)
        {
            MonoSingleton<Purchaser>.Instance.BuyProductId(_characterId, "game_over");
        }
    }
}
