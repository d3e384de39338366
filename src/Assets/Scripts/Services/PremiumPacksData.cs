using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// The premium packs on offer and, per product id, the stored availability flag and times.
    /// </summary>
    public class PremiumPacksData
    {
        /// <summary>The packs on offer; a copy is stored, so later changes to a given sequence do not leak in.</summary>
        public IEnumerable<string> AvailablePackIds
        {
            get { return PlayerPrefs.GetString("PremiumPacks.Available", string.Empty).Split(',').Where(id => id.Length > 0).ToArray(); }
            set { PlayerPrefs.SetString("PremiumPacks.Available", string.Join(",", value.ToArray())); }
        }

        public void SetAvailability(string productId, bool flag)
        {
            GameData.SetBool("PremiumPacks.Availability." + productId, flag);
        }

        /// <summary>Whether a flag is stored for the pack.</summary>
        public bool HasAvailability(string productId)
        {
            return PlayerPrefs.HasKey("PremiumPacks.Availability." + productId);
        }

        public bool IsAvailable(string productId)
        {
            return GameData.GetBool("PremiumPacks.Availability." + productId);
        }

        public DateTime GetExpirationTime(string productId)
        {
            return PlayerPrefs.GetDateTime("PremiumPacks.Expiration." + productId, DateTime.MinValue);
        }

        public void SetExpirationTime(string productId, DateTime dateTime)
        {
            PlayerPrefs.SetDateTime("PremiumPacks.Expiration." + productId, dateTime);
        }

        public DateTime GetAppearanceTime(string productId)
        {
            return PlayerPrefs.GetDateTime("PremiumPacks.Appearance." + productId, DateTime.MinValue);
        }

        public void SetAppearanceTime(string productId, DateTime dateTime)
        {
            PlayerPrefs.SetDateTime("PremiumPacks.Appearance." + productId, dateTime);
        }

        /// <summary>When the pack's helmet may be test-driven again.</summary>
        public DateTime GetNextTestDriveDateTime(string productId)
        {
            return PlayerPrefs.GetDateTime("PremiumPacks.NextTestDrive." + productId, DateTime.MinValue);
        }

        public void SetNextTestDriveDateTime(string productId, DateTime dateTime)
        {
            PlayerPrefs.SetDateTime("PremiumPacks.NextTestDrive." + productId, dateTime);
        }
    }
}
