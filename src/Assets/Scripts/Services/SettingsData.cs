namespace Assets.Scripts.Services
{
    /// <summary>
    /// The player's game options.
    /// </summary>
    public class SettingsData
    {
        public bool IsBloodTurnedOff => GameData.GetBool("Settings.IsBloodTurnedOff");
    }
}
