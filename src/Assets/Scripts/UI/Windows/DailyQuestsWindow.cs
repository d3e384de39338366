using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.DailyQuests.Models;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Windows.RewardWindows;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// Lists a view per daily quest: a complete quest hands out its reward and frees its slot, an
    /// unfinished one can be bought with crowns.
    /// </summary>
    public class DailyQuestsWindow : Window
    {
        [SerializeField]
        private DailyQuestView _viewPrefab;

        [SerializeField]
        private Transform _viewsContainer;

        [SerializeField]
        private DailyQuestRewardWindow _rewardWindow;

        [SerializeField]
        private TutorialController _tutorialController;

        private readonly List<DailyQuestView> _views = new List<DailyQuestView>();
        private bool _isOpenedFromStartMenu;

        public bool IsShown { get; private set; }

        /// <summary>The current quests, also while the window is closed.</summary>
        public IEnumerable<DailyQuestModel> ViewModels
        {
            get { return DailyQuestsManager.DailyQuestsModels.Where(m => m != null); }
        }

        public DailyQuestView GetViewByModel(DailyQuestModel model)
        {
            return _views.FirstOrDefault(v => v.Model == model);
        }

        /// <summary>
        /// isOpenedFromStartMenu: the player opened it from the start menu, which comes back when
        /// the window is closed, and it is a tutorial moment (but for the quests step, whose open
        /// button shows the hint itself). Otherwise the game-over screen shows it for a while.
        /// </summary>
        public void Show(bool isOpenedFromStartMenu)
        {
            _isOpenedFromStartMenu = isOpenedFromStartMenu;
            Show();
            IsShown = true;
            RebuildViews();
            if (isOpenedFromStartMenu && GameData.TutorialStage != TutorialStage.Quests)
            {
                _tutorialController.LaunchTutorial();
            }
        }

        public override void Hide(bool immediately)
        {
            base.Hide(immediately);
            IsShown = false;
        }

        protected override void OnCloseClick(ButtonComponent buttonComponent)
        {
            base.OnCloseClick(buttonComponent);
            if (_isOpenedFromStartMenu)
            {
                MonoSingleton<GameController>.Instance.UIController.ShowStartMenu();
            }
        }

        private void RebuildViews()
        {
            foreach (var view in _views)
            {
                Destroy(view.gameObject);
            }
            _views.Clear();

            foreach (var model in ViewModels)
            {
                var view = Instantiate(_viewPrefab, _viewsContainer);
                view.Initialize(model, ViewOnAdditionalButtonClicked);
                _views.Add(view);
            }
        }

        private void ViewOnAdditionalButtonClicked(DailyQuestView view)
        {
            var model = view.Model;
            if (model.IsComplete)
            {
                _rewardWindow.Show(model.Description.Rewards);
                DailyQuestsManager.FinishQuest(model);
                RebuildViews();
            }
            else if (GameData.Resources.Crowns < model.Description.Price)
            {
                MonoSingleton<NotEnoughCrownsScreen>.Instance.Appear(ResourceType.Crowns);
            }
            else
            {
                GameData.Resources.Crowns.Value -= model.Description.Price;
                model.PurchaseQuest();
                view.Refresh();
            }
        }
    }
}
