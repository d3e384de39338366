/*
 * A start-screen button that opens the daily quests window. Clicks are handled only while the
 * object is enabled, and Initialize must supply the UIController before the first click. Show also
 * starts a blinking animation when any quest model is complete.
 */
using System.Linq;
using Assets.Scripts.DailyQuests;


namespace Assets.Scripts.UI.Components.StartScreen
{
    public sealed class DailyQuestsButton : ButtonComponent
    {

        private UIController _uiController;

        private void OnEnable()
        {
            Click += OpenDailyQuestsWindowButtonOnClick;
        }

        private void OnDisable()
        {
            Click -= OpenDailyQuestsWindowButtonOnClick;
        }

        public void Initialize(UIController uiController)
        {
            _uiController = uiController;
        }

        //显示
        public override void Show()
        {
            base.Show();

            // Null entries in the model list are skipped rather than counted.
            if (DailyQuestsManager.DailyQuestsModels.Any(m => m != null && m.IsComplete))
            {
                Animator.Play("Blinking");
            }
        }

        private void OpenDailyQuestsWindowButtonOnClick(ButtonComponent buttonComponent)
        {
            _uiController.HideStartMenu();
            _uiController.DailyQuestsWindow.Show(true);
        }
    }
}
