namespace Assets.Scripts.UI.Windows.RewardWindows
{
    /// <summary>
    /// Grants a completed daily quest's reward; the quests window opens it with Show(rewards).
    /// </summary>
    public class DailyQuestRewardWindow : RewardWindow
    {
    }
}
