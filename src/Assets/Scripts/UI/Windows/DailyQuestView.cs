using System;
using System.Linq;
using Assets.Scripts.DailyQuests.Models;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// One daily quest: its text, progress and reward, and a button that takes the reward of a
    /// complete quest or buys an unfinished one.
    /// </summary>
    public class DailyQuestView : MonoBehaviour
    {
        [SerializeField]
        private TextLocalizator _title;

        [SerializeField]
        private Slider _progressSlider;

        [SerializeField]
        private TextMeshProUGUI _progressLabel;

        [SerializeField]
        private TextMeshProUGUI _rewardLabel;

        [SerializeField]
        private Button _additionalButton;

        [SerializeField]
        private TextLocalizator _additionalButtonLabel;

        [SerializeField]
        private TextMeshProUGUI _priceLabel;

        public DailyQuestModel Model { get; private set; }

        /// <summary>The progress bar is full.</summary>
        public bool IsFull { get { return _progressSlider.value >= _progressSlider.maxValue; } }

        public Button AdditionalButton { get { return _additionalButton; } }

        public void Initialize(DailyQuestModel model, Action<DailyQuestView> additionalButtonClicked)
        {
            Model = model;
            _additionalButton.onClick.AddListener(() => additionalButtonClicked(this));
            Refresh();
        }

        public void Refresh()
        {
            var description = Model.Description;
            _title.SetLocalizationKey(description.Title);
            // The maximum goes first, or the slider clamps the value against the old one.
            _progressSlider.maxValue = description.RequiredCounterValue;
            _progressSlider.value = (int)Model.Counter;
            _progressLabel.text = Model.Counter + "/" + description.RequiredCounterValue;
            _rewardLabel.text = string.Join(" ", description.Rewards.Select(r => "+" + r.ResourceAmount + " " + r.ResourceType));
            _priceLabel.gameObject.SetActive(!Model.IsComplete);
            _priceLabel.text = description.Price.ToString();
            _additionalButtonLabel.SetLocalizationKey(Model.IsComplete ? "Take reward" : "Buy");
        }
    }
}
