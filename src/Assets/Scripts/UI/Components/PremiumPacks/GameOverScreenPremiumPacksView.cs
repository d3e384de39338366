using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.PremiumPacks;
using UnityEngine;

namespace Assets.Scripts.UI.Components.PremiumPacks
{
    /// <summary>
    /// The game-over screen's premium pack offer: on activation it takes the temporary offer when
    /// available, else the first available pack; its button opens that pack's window.
    /// </summary>
    public class GameOverScreenPremiumPacksView : MonoBehaviour
    {
        [SerializeField] private ButtonComponent _openButton;

        private PremiumPackDescription _pack;

        private void OnEnable()
        {
            var packs = MonoSingleton<PremiumPackManager>.Instance.AvailablePackDescriptions;
            _pack = packs.Contains(PremiumPackManager.TempOffer) ? PremiumPackManager.TempOffer : packs.FirstOrDefault();
            _openButton.Click += OpenButtonOnClick;
        }

        private void OnDisable()
        {
            _openButton.Click -= OpenButtonOnClick;
        }

        /// <summary>
        /// The summer pack has a window of its own; the other packs share the offer window.
        /// </summary>
        private void OpenButtonOnClick(ButtonComponent buttonComponent)
        {
            var uiController = MonoSingleton<GameController>.Instance.UIController;
            var window = _pack == PremiumPackManager.SummerPack ? uiController.SummerPackWindow : uiController.TempOfferWindow;
            window.Show(_pack);
        }
    }
}
