/*
 * A gold-reward ad button that fills as the cooldown to the next gold ad runs out. Initialize must
 * be called to track GameSettings.NextAdTime; its changes set the timestamp that Update turns into
 * a progress value and a countdown label. A click shows an ad tagged "gold". When AdFinished
 * reports that tag, the next ad time moves one GoldAdsPeriod ahead and the reward window opens; a
 * successful result hides the button. IsFilledOnChanged swaps the countdown label for the text
 * label once the button is filled.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Ads;
using Assets.Scripts.UI.Windows.RewardWindows;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public sealed class WatchAdButton : FillableButton
    {

        private DateTime _finalTimestamp;

        [SerializeField]
        private TextMeshProUGUI _textLabel;

        [SerializeField]
        private TextMeshProUGUI _timeoutLabel;

        [SerializeField]
        private string _format;

        [SerializeField]
        private AdRewardWindow _adRewardWindow;

        public bool IsAvailable
        {
            get { return MonoSingleton<AdManager>.Instance.IsRewardedVideoAdReady; }
        }

        protected override void Awake()
        {
            base.Awake();
            Click += OnClick;
            AdManager.AdFinished += AdManagerOnAdFinished;
        }

        protected override void Update()
        {
            TimeSpan timeSpan = _finalTimestamp - UnbiasedTime.Instance.Now();
            // Progress is the elapsed share of the period: with a period of 600 s and 150 s left,
            // 1 - 150/600 = 0.75. Once the timestamp has passed, the span is negative and the
            // value goes above 1.
            Progress.Value = 1.0f - (float)timeSpan.TotalSeconds / GameSettings.GoldAdsPeriod;
            // _format receives hours, minutes and seconds as arguments 0, 1 and 2.
            _timeoutLabel.text = string.Format(_format, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Click -= OnClick;
            AdManager.AdFinished -= AdManagerOnAdFinished;
            // Removing the handler is harmless when Initialize never subscribed it.
            GameSettings.NextAdTime.Changed -= NextAdTimeChanged;
        }

        private void OnClick(ButtonComponent buttonComponent)
        {
            MonoSingleton<AdManager>.Instance.ShowRewardedAd("gold", result =>
            {
                if (result)
                {
                    Hide(true);
                }

            });
        }

        //视频播放完成触发
        private void AdManagerOnAdFinished(string adTag)
        {
            if (adTag == "gold")
            {
                GameSettings.NextAdTime.Value = UnbiasedTime.Instance.Now().AddSeconds(GameSettings.GoldAdsPeriod);

                _adRewardWindow.Show();
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            GameSettings.NextAdTime.Changed += NextAdTimeChanged;
            // Applies the current value at once instead of waiting for the next change.
            NextAdTimeChanged(GameSettings.NextAdTime.Value);
        }

        protected override void IsFilledOnChanged(bool flag)
        {
            base.IsFilledOnChanged(flag);
            if (flag)
            {
                _timeoutLabel.gameObject.SetActive(false);
                _textLabel.gameObject.SetActive(true);
            }
            else
            {
                _timeoutLabel.gameObject.SetActive(true);
                _textLabel.gameObject.SetActive(false);
            }
        }

        private void NextAdTimeChanged(DateTime newTimeStamp)
        {
            _finalTimestamp = newTimeStamp;
        }
    }
}
