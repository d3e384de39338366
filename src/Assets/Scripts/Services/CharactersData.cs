using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// The heroes the player has: the unlocked ids (bought ones and the one a test drive lends),
    /// the one worn, and the rounds played with each. A flag of false leaves out a character that
    /// is only lent by the running test drive.
    /// </summary>
    public class CharactersData
    {
        private const string UnlockedKey = "Characters.Unlocked";

        private List<string> _unlocked;

        private List<string> Unlocked
        {
            get
            {
                return _unlocked ?? (_unlocked = PlayerPrefs.GetString(UnlockedKey, string.Empty)
                    .Split(',').Where(id => id.Length > 0).ToList());
            }
        }

        /// <summary>The characters the player owns (a test drive's character excluded).</summary>
        public IEnumerable<string> Collected
        {
            get { return Unlocked.Where(id => !IsLent(id)).ToList(); }
            set
            {
                _unlocked = value.ToList();
                Save();
            }
        }

        public bool IsTestDriveActive => !string.IsNullOrEmpty(TestDriveCharacterId);

        /// <summary>The character lent by the running test drive, empty when none.</summary>
        public string TestDriveCharacterId
        {
            get { return PlayerPrefs.GetString("Characters.TestDrive", string.Empty); }
            set { PlayerPrefs.SetString("Characters.TestDrive", value); }
        }

        /// <summary>
        /// The character worn: the one last put on while it stays unlocked, else the player's own
        /// last choice, else the first character (always unlocked).
        /// </summary>
        public string SelectedCharacterId
        {
            get
            {
                return new[] { PlayerPrefs.GetString("Characters.InUse", null), PlayerPrefs.GetString("Characters.Chosen", null) }
                    .FirstOrDefault(id => id != null && IsUnlocked(id)) ?? GameSettings.CharactersList[0].Id;
            }
        }

        public bool IsUnlocked(string id, bool countTestDrive = true)
        {
            return Unlocked.Contains(id) && (countTestDrive || !IsLent(id));
        }

        public bool IsCollected(string id, bool countTestDrive = true)
        {
            return IsUnlocked(id, countTestDrive);
        }

        public void Unlock(string id)
        {
            if (!Unlocked.Contains(id))
            {
                Unlocked.Add(id);
                Save();
            }
        }

        public void Lock(string id)
        {
            Unlocked.Remove(id);
            Save();
        }

        /// <summary>
        /// Buys the character: it stays unlocked, also when a test drive had only lent it.
        /// </summary>
        public void Collect(string id)
        {
            Unlock(id);
            if (IsLent(id))
            {
                TestDriveCharacterId = string.Empty;
            }
        }

        /// <summary>Puts the character on; a character of the player's own is also their choice.</summary>
        public void Use(string id)
        {
            PlayerPrefs.SetString("Characters.InUse", id);
            if (!IsLent(id))
            {
                PlayerPrefs.SetString("Characters.Chosen", id);
            }
        }

        public bool IsInUse(string id)
        {
            return PlayerPrefs.GetString("Characters.InUse", null) == id;
        }

        public int GetPlayedRoundCount(string id)
        {
            return PlayerPrefs.GetInt("Characters.PlayedRounds." + id, 0);
        }

        public void SetPlayedRoundCount(string id, int count)
        {
            PlayerPrefs.SetInt("Characters.PlayedRounds." + id, count);
        }

        private bool IsLent(string id)
        {
            return IsTestDriveActive && TestDriveCharacterId == id;
        }

        private void Save()
        {
            PlayerPrefs.SetString(UnlockedKey, string.Join(",", Unlocked));
        }
    }
}
