/*
 * Shows an end-of-round window that plays back recorded frames, shows the round's points and lets
 * the player share the last recorded frame. Awake seeds playback with only the last frame, and
 * Show then swaps in the full recording and hides the currency panels. Hide puts the currency
 * panel back and stops playback. The plain Show hides the title, and only the two-flag overload
 * shows it again after choosing its localization key.
 */
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.Game;
using Assets.Scripts.Services;
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class ShareLastMomentsWindow : Window
    {
        [SerializeField] private LastMoments _lastMoments;

        [SerializeField] private TextLocalizator _titleLabelLocalizator;
        [SerializeField] private string _lkNewHighscore;
        [SerializeField] private string _lkPrincessSaved;

        [SerializeField] private TextMeshProUGUI _highscoreLabel;

        [SerializeField] private ButtonComponent _shareButton;

        [SerializeField] private BackButtonHandler _backButtonHandler;


        protected override void Awake()
        {
            base.Awake();

            // Initialize runs before any Show, and the first playback gets a one-element list so
            // the view has an image before the full frame list is handed over.
            _lastMoments.Initialize();
            _lastMoments.Show(
                new List<RenderTexture> {MonoSingleton<FramesRecorder>.Instance.LastFrame},
                MonoSingleton<FramesRecorder>.Instance.FrameTime);

            // The back button closes with the animated hide (immediately false), so it goes
            // through the same Hide override as other closes and the currency panel comes back.
            _backButtonHandler.CloseMethod = () => { Hide(immediately: false); };
        }

        private void OnEnable()
        {
            // The handler is attached on enable and removed on disable, so toggling the window
            // never leaves two share handlers on the button.
            _shareButton.Click += ShareButtonOnClick;
        }

        private void OnDisable()
        {
            _shareButton.Click -= ShareButtonOnClick;
        }

        public override void Show()
        {
            base.Show();
            
            MonoSingleton<GameController>.Instance.UIController.HideAllCurrencyPanel();

            // Kept hidden here so a plain Show never displays a title left over from an earlier
            // call.
            _titleLabelLocalizator.gameObject.SetActive(false);

            _highscoreLabel.text = GameController.Points.ToString();

            _lastMoments.Show(MonoSingleton<FramesRecorder>.Instance.Frames,
                MonoSingleton<FramesRecorder>.Instance.FrameTime);
        }

        public void Show(bool isNewHighscore, bool isRateTime)
        {
            Show();

            // A new highscore picks the highscore key, and any other case picks the princess-saved
            // key.
            _titleLabelLocalizator.SetLocalizationKey(isNewHighscore ? _lkNewHighscore : _lkPrincessSaved);

            _titleLabelLocalizator.gameObject.SetActive(true);
        }

        public override void Hide(bool immediately)
        {
            base.Hide(immediately);
            MonoSingleton<GameController>.Instance.UIController.ShowCurrencyPanel();
            _lastMoments.Hide();
        }

        private void ShareButtonOnClick(ButtonComponent buttonComponent)
        {
            MonoSingleton<SharingManager>.Instance.ShareScreenshot(MonoSingleton<FramesRecorder>.Instance.LastFrame);
        }
    }
}
