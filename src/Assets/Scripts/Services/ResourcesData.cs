/*
 * Holds the player's balances as secure observable ints, loaded from prefs on first read and saved
 * on each change. It also holds the energy restore time, which is stored only while it is set.
 */
using System;
using Assets.Scripts.Extentions.SecureTypes;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// The player's balances and the time the next energy unit arrives (null while energy is full).
    /// </summary>
    public class ResourcesData
    {
        private ObservableSecureInt32 _coins;
        private ObservableSecureInt32 _stars;
        private ObservableSecureInt32 _crowns;
        /// <summary>
        /// Null until first read; caching keeps one observable and one save handler per balance.
        /// </summary>
        private ObservableSecureInt32 _energy;

        public ObservableSecureInt32 Coins => _coins ?? (_coins = Load("Resources.Coins", 0));

        public ObservableSecureInt32 Stars => _stars ?? (_stars = Load("Resources.Stars", 0));

        public ObservableSecureInt32 Crowns => _crowns ?? (_crowns = Load("Resources.Crowns", 0));

        /// <summary>Starts full.</summary>
        public ObservableSecureInt32 Energy => _energy ?? (_energy = Load("Resources.Energy", GameSettings.MaxEnergyCount));

        public DateTime? NextEnergyRestoreTime
        {
            get
            {
                // The key's presence is the null marker: a missing key reads null, and setting
                // null deletes the key.
                return PlayerPrefs.HasKey("Resources.NextEnergyRestoreTime")
                    ? PlayerPrefs.GetDateTime("Resources.NextEnergyRestoreTime", DateTime.MinValue)
                    : (DateTime?)null;
            }
            set
            {
                if (value.HasValue)
                {
                    PlayerPrefs.SetDateTime("Resources.NextEnergyRestoreTime", value.Value);
                }
                else
                {
                    PlayerPrefs.DeleteKey("Resources.NextEnergyRestoreTime");
                }
            }
        }

        private static ObservableSecureInt32 Load(string key, int defaultValue)
        {
            // Each balance saves under its own key. The default applies only while that key is
            // missing, so Energy starts at GameSettings.MaxEnergyCount on a fresh save.
            return GameData.Persist(new ObservableSecureInt32(PlayerPrefs.GetInt(key, defaultValue)), (SecureInt32 v) => PlayerPrefs.SetInt(key, v));
        }
    }
}
