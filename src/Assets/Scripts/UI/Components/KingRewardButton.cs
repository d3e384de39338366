using Assets.Scripts.Extentions;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;

namespace Assets.Scripts.UI.Components
{
    /// <summary>
    /// Fills toward the king's next gift (GameData.NextGiftTime) over the current gift interval; the
    /// screen holding it opens the kings chest window on its click.
    /// </summary>
    public class KingRewardButton : FillableButton
    {
        /// <summary>
        /// Before the first gift the interval is 0 and the button is full.
        /// </summary>
        protected override void Update()
        {
            var interval = MonoSingleton<PushNotifications>.Instance.GetKingsChestSpawnInterval(GameSettings.KingChestsAmount);
            var secondsLeft = (GameData.NextGiftTime.Value - UnbiasedTime.Instance.Now()).TotalSeconds;

            Progress.Value = interval > 0 ? 1f - (float)secondsLeft / interval : 1f;
        }
    }
}
