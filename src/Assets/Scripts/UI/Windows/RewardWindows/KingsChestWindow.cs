using Assets.Scripts.Extentions;
using Assets.Scripts.Services;

namespace Assets.Scripts.UI.Windows.RewardWindows
{
    /// <summary>
    /// The king's gift: it opens only once GameData.NextGiftTime has passed, and claiming it
    /// schedules the next one.
    /// </summary>
    public class KingsChestWindow : RewardWindow
    {
        public override void Show()
        {
            if (GameData.NextGiftTime.Value > UnbiasedTime.Instance.Now())
            {
                return;
            }

            MonoSingleton<GameController>.Instance.ScheduleGift();
            base.Show();
        }
    }
}
