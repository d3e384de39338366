namespace Assets.Scripts.UI.Windows.RewardWindows
{
    /// <summary>
    /// Grants the coins of a watched gold ad.
    /// </summary>
    public class AdRewardWindow : RewardWindow
    {
    }
}
