/*
 * Converts the player's saved progress to and from a compact byte array. Local takes a snapshot of
 * the live GameData state and Empty builds a zeroed default. ToByteArray writes a fixed 70-byte
 * block of scalar fields, then three length-prefixed bit sets for followers, spells and helmets.
 * FromByteArray reads the revision stored in the first two bytes and picks the layout that
 * revision used; fields an older layout lacks come from current GameData values or zero. Both
 * directions need the follower, spell and character lists in the same order when writing and
 * reading, because each item is stored only as a bit at its list position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Game;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Player.Spells;

using UnityEngine;

namespace Assets.Scripts.Services.ProgressSavingSystem
{
	/// <summary>
	/// Plain data holder whose constructor is private, so instances come from Local, Empty or
	/// FromByteArray. The list properties have private setters: outside code can change what a list
	/// holds but cannot replace the list.
	/// </summary>
	public class GameProgress
	{
		/// <summary>
		/// ToByteArray writes this into the first two bytes. FromByteArray sends any revision
		/// outside 1 to 8, including this one, to its default branch, which reads the current
		/// layout. A layout change therefore needs a new number here and a case that keeps reading
		/// the old layout.
		/// </summary>
		private const ushort RevisionNumber = 9;
		/// <summary>
		/// Length of the fixed scalar block. It ends with TropicsHighscore at offsets 66 to 69, and
		/// the followers length byte sits at this offset.
		/// </summary>
		private const int ByteArraySize = 70;
		/// <summary>
		/// Bits per byte when packing flags: item i goes to byte i / 8 of a bit set, at bit i % 8
		/// within it.
		/// </summary>
		private const int ByteBitsCount = 8;

		/// <summary>
		/// Cache behind SerializableCharacters. Because it is static, it is filled once and shared
		/// by every instance.
		/// </summary>
		private static CharacterController[] _serializableCharacters;
		
		/// <summary>
		/// Starts with empty lists, so an instance has no null lists even when an object
		/// initializer skips them. The initializers in Local, Empty and FromByteArray then assign
		/// their own lists.
		/// </summary>
		private GameProgress()
		{
			SavedFollowers = new List<FollowerType>();
			AvailableSpells = new List<SpellType>();
			AvailableHelmetsIds = new List<string>();
		}
		
		/// <summary>
		/// Characters sorted by SerializationIndex; a character's position here is its bit index in
		/// the helmets bit set. The array is built on first use and kept, so later changes to
		/// GameSettings.CharactersList are not seen. Changing a SerializationIndex shifts the bits,
		/// and existing saves then map to other characters.
		/// </summary>
		private static CharacterController[] SerializableCharacters => 
			_serializableCharacters ?? (_serializableCharacters = GameSettings.CharactersList
				.OrderBy(x => x.SerializationIndex)
				.ToArray());

		/// <summary>
		/// Holds the revision read on load. ToByteArray ignores it and writes RevisionNumber, so
		/// saving a loaded old save stamps it with the current revision.
		/// </summary>
		public ushort Revision { get; set; }

		public int SummerlandVolcanoHighscore { get; set; }
		
		public int GameSessionsAmount { get; set; }
		
		public int TowerLevel { get; set; }
		
		public int KingChestsAmount { get; set; }
		
		public DateTime NextGiftTime { get; set; }
		
		public bool IsTowerGiftChestOpened { get; set; }
		
		public int StarsCount { get; set; }
		
		public int CrownsCount { get; set; }
		
		public int TowerPower { get; set; }
		
		public short TutorialChestsCount { get; set; }
		
		public int CommonChestsCount { get; set; }
		
		public int RareChestsCount { get; set; }
		
		public int EpicChestsCount { get; set; }
		
		public bool IsChestsTutorialComplete { get; set; }
		
		public bool IsFollowersTutorialComplete { get; set; }
		
		public bool IsQuestsTutorialComplete { get; set; }
		
		public bool IsReviveUsed { get; set; }
		
		public bool HasSomethingPurchased { get; set; }
		
		public DateTime NextDailyCrownsOfferTime { get; set; }
		
		public int TropicsHighscore { get; set; }
		
		public List<FollowerType> SavedFollowers { get; private set; }

		public List<SpellType> AvailableSpells { get; private set; }

		public List<string> AvailableHelmetsIds { get; private set; }

		public static bool IsGameProgressUpdated { get; set; }

		/// <summary>
		/// Builds a new snapshot from live game state on every access, so two reads can differ.
		/// Helmet ids are copied into a new list with ToList; followers and spells are assigned the
		/// lists GameData returns.
		/// </summary>
		public static GameProgress Local =>
			new GameProgress
			{
				Revision = RevisionNumber,
				AvailableHelmetsIds = GameData.Characters.Collected.ToList(),
				SummerlandVolcanoHighscore = GameData.GetWorldHighscore(WorldName.Summerland),
				TowerLevel = (int) GameData.Tower.CurrentLevel,
				GameSessionsAmount = GameSettings.GameSessionsAmount,
				KingChestsAmount = (int) GameSettings.KingChestsAmount,
				NextGiftTime = (DateTime) GameData.NextGiftTime,
				IsTowerGiftChestOpened = GameData.IsTowerGiftChestOpened,
				StarsCount = (int) GameData.Resources.Stars.Value,
				CrownsCount = (int) GameData.Resources.Crowns.Value,
				TowerPower = GameData.Tower.Power,
				TutorialChestsCount = (byte) GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Tutorial),
				CommonChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Common),
				RareChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Rare),
				EpicChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Epic),
				IsFollowersTutorialComplete = GameData.IsFollowersTutorialComplete,
				IsChestsTutorialComplete = GameData.Tutorial.IsFreeLockedChestUsed,
				IsQuestsTutorialComplete = GameData.IsQuestsTutorialComplete,
				IsReviveUsed = GameData.Tutorial.IsReviveUsed,
				HasSomethingPurchased = GameData.HasSomethingPurchased,
				NextDailyCrownsOfferTime = GameData.NextDailyCrownsOfferTime,
				TropicsHighscore = GameData.GetWorldHighscore(WorldName.Tropics),
				SavedFollowers = GameData.Followers.SavedFollowers,
				AvailableSpells = GameData.Tower.AvailableSpellTypes,
			};

		/// <summary>
		/// Builds a fresh default on each access: zeros, false flags and empty lists. NextGiftTime
		/// is DateTime.MinValue, but NextDailyCrownsOfferTime is the current local time.
		/// </summary>
		public static GameProgress Empty =>
			new GameProgress
			{
				Revision = RevisionNumber,
				AvailableHelmetsIds = new List<string>(),
				SummerlandVolcanoHighscore = 0,
				TowerLevel = 0,
				GameSessionsAmount = 0,
				KingChestsAmount = 0,
				NextGiftTime = DateTime.MinValue,
				IsTowerGiftChestOpened = false,
				StarsCount = 0,
				CrownsCount = 0,
				TowerPower = 0,
				TutorialChestsCount = 0,
				CommonChestsCount = 0,
				RareChestsCount = 0,
				EpicChestsCount = 0,
				IsFollowersTutorialComplete = false,
				IsChestsTutorialComplete = false,
				IsQuestsTutorialComplete = false,
				IsReviveUsed = false,
				HasSomethingPurchased = false,
				NextDailyCrownsOfferTime = DateTime.Now,
				TropicsHighscore = 0,
				AvailableSpells = new List<SpellType>(),
				SavedFollowers = new List<FollowerType>()
			};
			
		/// <summary>
		/// Copies all of source into target starting at initialIndex. If the copy would run past
		/// the end of target, it logs an error and copies nothing; that region stays zero and
		/// serialization carries on.
		/// </summary>
		private static void CopyData(byte[] target, int initialIndex, byte[] source)
		{
			if (initialIndex + source.Length > target.Length)
			{
				Debug.LogError("Unexpected serializatio error: index is out of boundaries");
				return;
			}
			
			Array.Copy(source, 0, target, initialIndex, source.Length);
		}

		/// <summary>
		/// Decodes a bit set written by ConvertBooleanArrayToBytes: a two-byte count at
		/// startingIndex, then the bits from startingIndex + 2. It yields dataSource[i] for each
		/// set bit i. The result is lazy, so callers materialize it with ToList. Example: a count
		/// of 10 and a value of 2 at byte startingIndex + 3 mean bit 9 is set, which yields
		/// dataSource[9].
		/// </summary>
		private static IEnumerable<T> ConvertBooleanArrayToDataList<T>(byte[] bytes, int startingIndex, IList<T> dataSource)
		{
			// Reads the count in BitConverter's platform byte order, the same order ToByteArray
			// used to write it.
			var amount = BitConverter.ToUInt16(bytes, startingIndex);

			// Stops at the smaller of the stored count and the current list size. Items added to
			// the list after the save read as absent, and bits beyond the list's end are ignored.
			for (var i = 0; i < amount && i < dataSource.Count; i++)
				if ((bytes[startingIndex + 2 + i / ByteBitsCount] & (1 << i % ByteBitsCount)) == 1 << i % ByteBitsCount)
					yield return dataSource[i];
		}

		/// <summary>
		/// Packs flags into a two-byte count followed by one bit per flag, lowest bit first within
		/// each byte. The result length, 2 plus the bit bytes, is what ToByteArray stores as the
		/// section length.
		/// </summary>
		private static byte[] ConvertBooleanArrayToBytes(bool[] booleans)
		{
			// Only logs; the method still runs. It stores the length cast to ushort and packs at
			// most the first 65535 flags.
			if (booleans.Length > ushort.MaxValue)
				Debug.LogError($"Maximal expected amount of helmets '{ushort.MaxValue}' exceeded ({booleans.Length})");
			
			// Gives length / 8 rounded up for positive lengths: 10 flags give 9 / 8 + 1 = 2 bytes,
			// and 8 flags give 1. An empty array gives -1 / 8 + 1 = 1, since integer division
			// truncates toward zero, so a section is never shorter than 3 bytes.
			var bytesCount = (booleans.Length - 1) / ByteBitsCount + 1;
			
			var byteArray = new byte[2 + bytesCount];
			
			// The count fills bytes 0 and 1, and the bit data starts at index 2.
			CopyData(byteArray, 0, BitConverter.GetBytes((ushort) booleans.Length));
			
			// The index 1 + i / 8 + 1 equals 2 + i / 8. For example, flag 9 sets bit 1 of byte 3.
			for (var i = 0; i < booleans.Length && i < ushort.MaxValue; i++)
				if (booleans[i])
					byteArray[1 + i / ByteBitsCount + 1] |= (byte) (1 << i % ByteBitsCount);

			return byteArray;
		}

		/// <summary>
		/// Serializes the current field values. The bit sets are built against
		/// SerializableCharacters, GameData.Tower.SpellTypes and GameData.Followers.FollowerTypes,
		/// the same lists FromByteArray decodes with, so the output also depends on game data.
		/// Layout: 70 fixed bytes, followers length byte, followers set, spells length byte, spells
		/// set, then the helmets set, which has no length byte because it comes last.
		/// </summary>
		public byte[] ToByteArray()
		{
			// A character's flag is true when its Id appears in AvailableHelmetsIds. Ids that
			// match no character are not stored.
			var helmetsBytes = ConvertBooleanArrayToBytes(
				SerializableCharacters.Select(x => AvailableHelmetsIds.Contains(x.Id)).ToArray());

			// Spell flags follow the order of GameData.Tower.SpellTypes, the list FromByteArray
			// uses to map the bits back.
			var spellsBytes = ConvertBooleanArrayToBytes(
				GameData.Tower.SpellTypes.Select(x => AvailableSpells.Contains(x)).ToArray());

			var followersBytes = ConvertBooleanArrayToBytes(
				GameData.Followers.FollowerTypes.Select(x => SavedFollowers.Contains(x)).ToArray());

			// Adds one byte for each of the followers and spells lengths; the helmets set needs
			// none because it runs to the end. Example: 5 followers, 12 spells and 20 characters
			// give sets of 3, 4 and 5 bytes, so 70 + 1 + 3 + 1 + 4 + 5 = 84 bytes.
			var byteArray =
				new byte[
					ByteArraySize
					+ 1 + followersBytes.Length
					+ 1 + spellsBytes.Length
					+ helmetsBytes.Length];

			// Each offset follows from the sizes of the values before it: ushort 2, int 4,
			// DateTime stored as an 8-byte long through ToBinary, bool 1, short 2. FromByteArray
			// reads the same fixed offsets, so moving one field shifts every later field and needs
			// a new revision.
			CopyData(byteArray, 0, BitConverter.GetBytes(RevisionNumber));
			CopyData(byteArray, 2, BitConverter.GetBytes(SummerlandVolcanoHighscore));
			CopyData(byteArray, 6, BitConverter.GetBytes(GameSessionsAmount));
			CopyData(byteArray, 10, BitConverter.GetBytes(TowerLevel));
			CopyData(byteArray, 14, BitConverter.GetBytes(KingChestsAmount));
			// ToBinary keeps the DateTime Kind, and DateTime.FromBinary restores it on load.
			CopyData(byteArray, 18, BitConverter.GetBytes(NextGiftTime.ToBinary()));
			CopyData(byteArray, 26, BitConverter.GetBytes(IsTowerGiftChestOpened));
			CopyData(byteArray, 27, BitConverter.GetBytes(StarsCount));
			CopyData(byteArray, 31, BitConverter.GetBytes(CrownsCount));
			CopyData(byteArray, 35, BitConverter.GetBytes(TowerPower));
			// TutorialChestsCount is a short, so this field takes 2 bytes and the next one starts
			// at 41.
			CopyData(byteArray, 39, BitConverter.GetBytes(TutorialChestsCount));
			CopyData(byteArray, 41, BitConverter.GetBytes(CommonChestsCount));
			CopyData(byteArray, 45, BitConverter.GetBytes(RareChestsCount));
			CopyData(byteArray, 49, BitConverter.GetBytes(EpicChestsCount));
			CopyData(byteArray, 53, BitConverter.GetBytes(IsFollowersTutorialComplete));
			CopyData(byteArray, 54, BitConverter.GetBytes(IsChestsTutorialComplete));
			CopyData(byteArray, 55, BitConverter.GetBytes(IsQuestsTutorialComplete));
			CopyData(byteArray, 56, BitConverter.GetBytes(IsReviveUsed));
			CopyData(byteArray, 57, BitConverter.GetBytes(HasSomethingPurchased));
			// A second 8-byte DateTime, which is why the fixed offsets jump from 58 to 66.
			CopyData(byteArray, 58, BitConverter.GetBytes(NextDailyCrownsOfferTime.ToBinary()));
			// Last fixed field; its four bytes end exactly at ByteArraySize.
			CopyData(byteArray, 66, BitConverter.GetBytes(TropicsHighscore));
			
			// The lengths written here are what FromByteArray reads back as followersBinaryLength
			// and spellsBinaryLength to find the next section.
			CopyData(byteArray, ByteArraySize, BitConverter.GetBytes((short) (byte) followersBytes.Length));
			// The length was written as two bytes, but this copy starts one byte later and
			// overwrites the second one. A single length byte remains at ByteArraySize.
			CopyData(byteArray, ByteArraySize + 1, followersBytes);
			
			// Same one-byte length pattern, placed right after the followers set. The spells set,
			// copied at the next offset, overwrites its second byte.
			CopyData(byteArray, ByteArraySize + 1 + followersBytes.Length, BitConverter.GetBytes((short) (byte) spellsBytes.Length));
			CopyData(byteArray, ByteArraySize + 1 + followersBytes.Length + 1, spellsBytes);
			// The helmets set fills the rest of the array and ends exactly at its last byte.
			CopyData(byteArray, ByteArraySize + 1 + followersBytes.Length + 1 + spellsBytes.Length, helmetsBytes);

			return byteArray;
		}

		/// <summary>
		/// Reads the ushort revision at offset 0 and builds a GameProgress using the layout of that
		/// revision. Any revision other than 1 to 8 uses the current layout. Fields an older layout
		/// lacks are taken from live GameData or set to 0, so a load can mix saved and current
		/// state. The three lists are matched by bit position against the current followers, spells
		/// and characters lists.
		/// </summary>
		public static GameProgress FromByteArray(byte[] byteArray)
		{
			var revision = BitConverter.ToUInt16(byteArray, 0);
			
			switch (revision)
			{
				// Revision 1 stores scalars up to NextGiftTime at 18, then the helmets bit set at
				// 26. The tower gift flag and every later field come from GameData, except
				// TowerLevel and TropicsHighscore, which are set to 0.
				case 1:
					return new GameProgress
					{
						Revision = revision,
						SummerlandVolcanoHighscore = BitConverter.ToInt32(byteArray, 2),
						GameSessionsAmount = BitConverter.ToInt32(byteArray, 6),
						TowerLevel = 0,
						KingChestsAmount = BitConverter.ToInt32(byteArray, 14),
						NextGiftTime = DateTime.FromBinary(BitConverter.ToInt64(byteArray, 18)),
						IsTowerGiftChestOpened = GameData.IsTowerGiftChestOpened,
						StarsCount = (int) GameData.Resources.Stars.Value,
						CrownsCount = (int) GameData.Resources.Crowns.Value,
						TowerPower = GameData.Tower.Power,
						TutorialChestsCount = (short) GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Tutorial),
						CommonChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Common),
						RareChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Rare),
						EpicChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Epic),
						IsFollowersTutorialComplete = GameData.IsFollowersTutorialComplete,
						IsChestsTutorialComplete = GameData.Tutorial.IsFreeLockedChestUsed,
						IsQuestsTutorialComplete = GameData.IsQuestsTutorialComplete,
						IsReviveUsed = GameData.Tutorial.IsReviveUsed,
						HasSomethingPurchased = GameData.HasSomethingPurchased,
						NextDailyCrownsOfferTime = GameData.NextDailyCrownsOfferTime,
						SavedFollowers = GameData.Followers.SavedFollowers,
						AvailableHelmetsIds = ConvertBooleanArrayToDataList(byteArray, 26, SerializableCharacters).Select(c => c.Id).ToList(),
						AvailableSpells = GameData.Tower.AvailableSpellTypes,
						TropicsHighscore = 0
					};
				// Revision 2 adds IsTowerGiftChestOpened at 26, which moves helmets to 27. Tower
				// level is not stored yet and is set to 0.
				case 2:
					return new GameProgress
					{
						Revision = revision,
						SummerlandVolcanoHighscore = BitConverter.ToInt32(byteArray, 2),
						GameSessionsAmount = BitConverter.ToInt32(byteArray, 6),
						TowerLevel = 0,
						KingChestsAmount = BitConverter.ToInt32(byteArray, 14),
						NextGiftTime = DateTime.FromBinary(BitConverter.ToInt64(byteArray, 18)),
						IsTowerGiftChestOpened = BitConverter.ToBoolean(byteArray, 26),
						StarsCount = (int) GameData.Resources.Stars.Value,
						CrownsCount = (int) GameData.Resources.Crowns.Value,
						TowerPower = GameData.Tower.Power,
						TutorialChestsCount = (short) GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Tutorial),
						CommonChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Common),
						RareChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Rare),
						EpicChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Epic),
						IsFollowersTutorialComplete = GameData.IsFollowersTutorialComplete,
						IsChestsTutorialComplete = GameData.Tutorial.IsFreeLockedChestUsed,
						IsQuestsTutorialComplete = GameData.IsQuestsTutorialComplete,
						IsReviveUsed = GameData.Tutorial.IsReviveUsed,
						HasSomethingPurchased = GameData.HasSomethingPurchased,
						NextDailyCrownsOfferTime = GameData.NextDailyCrownsOfferTime,
						SavedFollowers = GameData.Followers.SavedFollowers,
						AvailableHelmetsIds = ConvertBooleanArrayToDataList(byteArray, 27, SerializableCharacters).Select(c => c.Id).ToList(),
						AvailableSpells = GameData.Tower.AvailableSpellTypes,
						TropicsHighscore = 0
					};
				// Revision 3 reads tower level at 10 and stars and crowns at 27 and 31; helmets
				// move to 35.
				case 3:
					return new GameProgress
					{
						Revision = revision,
						SummerlandVolcanoHighscore = BitConverter.ToInt32(byteArray, 2),
						GameSessionsAmount = BitConverter.ToInt32(byteArray, 6),
						TowerLevel = BitConverter.ToInt32(byteArray, 10),
						KingChestsAmount = BitConverter.ToInt32(byteArray, 14),
						NextGiftTime = DateTime.FromBinary(BitConverter.ToInt64(byteArray, 18)),
						IsTowerGiftChestOpened = BitConverter.ToBoolean(byteArray, 26),
						StarsCount = BitConverter.ToInt32(byteArray, 27),
						CrownsCount = BitConverter.ToInt32(byteArray, 31),
						TowerPower = GameData.Tower.Power,
						TutorialChestsCount = (short) GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Tutorial),
						CommonChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Common),
						RareChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Rare),
						EpicChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Epic),
						IsFollowersTutorialComplete = GameData.IsFollowersTutorialComplete,
						IsChestsTutorialComplete = GameData.Tutorial.IsFreeLockedChestUsed,
						IsQuestsTutorialComplete = GameData.IsQuestsTutorialComplete,
						IsReviveUsed = GameData.Tutorial.IsReviveUsed,
						HasSomethingPurchased = GameData.HasSomethingPurchased,
						NextDailyCrownsOfferTime = GameData.NextDailyCrownsOfferTime,
						SavedFollowers = GameData.Followers.SavedFollowers,
						AvailableHelmetsIds = ConvertBooleanArrayToDataList(byteArray, 35, SerializableCharacters).Select(c => c.Id).ToList(),
						AvailableSpells = GameData.Tower.AvailableSpellTypes,
						TropicsHighscore = 0
					};
				// Revision 4 adds TowerPower at 35; helmets move to 39.
				case 4:
					return new GameProgress
					{
						Revision = revision,
						SummerlandVolcanoHighscore = BitConverter.ToInt32(byteArray, 2),
						GameSessionsAmount = BitConverter.ToInt32(byteArray, 6),
						TowerLevel = BitConverter.ToInt32(byteArray, 10),
						KingChestsAmount = BitConverter.ToInt32(byteArray, 14),
						NextGiftTime = DateTime.FromBinary(BitConverter.ToInt64(byteArray, 18)),
						IsTowerGiftChestOpened = BitConverter.ToBoolean(byteArray, 26),
						StarsCount = BitConverter.ToInt32(byteArray, 27),
						CrownsCount = BitConverter.ToInt32(byteArray, 31),
						TowerPower = BitConverter.ToInt32(byteArray, 35),
						TutorialChestsCount = (short) GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Tutorial),
						CommonChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Common),
						RareChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Rare),
						EpicChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Epic),
						IsFollowersTutorialComplete = GameData.IsFollowersTutorialComplete,
						IsChestsTutorialComplete = GameData.Tutorial.IsFreeLockedChestUsed,
						IsQuestsTutorialComplete = GameData.IsQuestsTutorialComplete,
						IsReviveUsed = GameData.Tutorial.IsReviveUsed,
						HasSomethingPurchased = GameData.HasSomethingPurchased,
						NextDailyCrownsOfferTime = GameData.NextDailyCrownsOfferTime,
						SavedFollowers = GameData.Followers.SavedFollowers,
						AvailableHelmetsIds = ConvertBooleanArrayToDataList(byteArray, 39, SerializableCharacters).Select(c => c.Id).ToList(),
						AvailableSpells = GameData.Tower.AvailableSpellTypes,
						TropicsHighscore = 0
					};
				// Revision 5 adds the chest counts and tutorial flags, IsFollowersTutorialComplete
				// at 53 and IsChestsTutorialComplete at 54.
				case 5:
					// Also reads IsQuestsTutorialComplete at 55 and IsReviveUsed at 56. Helmets
					// start at 57, while purchases, followers and spells still come from GameData.
					return new GameProgress
					{
						Revision = revision,
						SummerlandVolcanoHighscore = BitConverter.ToInt32(byteArray, 2),
						GameSessionsAmount = BitConverter.ToInt32(byteArray, 6),
						TowerLevel = BitConverter.ToInt32(byteArray, 10),
						KingChestsAmount = BitConverter.ToInt32(byteArray, 14),
						NextGiftTime = DateTime.FromBinary(BitConverter.ToInt64(byteArray, 18)),
						IsTowerGiftChestOpened = BitConverter.ToBoolean(byteArray, 26),
						StarsCount = BitConverter.ToInt32(byteArray, 27),
						CrownsCount = BitConverter.ToInt32(byteArray, 31),
						TowerPower = BitConverter.ToInt32(byteArray, 35),
						TutorialChestsCount = BitConverter.ToInt16(byteArray, 39),
						CommonChestsCount = BitConverter.ToInt32(byteArray, 41),
						RareChestsCount = BitConverter.ToInt32(byteArray, 45),
						EpicChestsCount = BitConverter.ToInt32(byteArray, 49),
						IsFollowersTutorialComplete = BitConverter.ToBoolean(byteArray, 53),
						IsChestsTutorialComplete = BitConverter.ToBoolean(byteArray, 54),
						IsQuestsTutorialComplete = BitConverter.ToBoolean(byteArray, 55),
						IsReviveUsed = BitConverter.ToBoolean(byteArray, 56),
						HasSomethingPurchased = GameData.HasSomethingPurchased,
						NextDailyCrownsOfferTime = GameData.NextDailyCrownsOfferTime,
						SavedFollowers = GameData.Followers.SavedFollowers,
						AvailableHelmetsIds = ConvertBooleanArrayToDataList(byteArray, 57, SerializableCharacters).Select(c => c.Id).ToList(),
						AvailableSpells = GameData.Tower.AvailableSpellTypes,
						TropicsHighscore = 0
					};
				// Revision 6 stores spells as a bit set at 58 with a length byte at 57. Helmets
				// start right after the spells set, at 58 plus that length.
				case 6:
				    // Length of the spells section (2 plus its bit bytes), used to skip past it to
				    // the helmets.
				    var spellsBinaryLength6 = byteArray[57];
				    
					return new GameProgress
					{
						Revision = revision,
						SummerlandVolcanoHighscore = BitConverter.ToInt32(byteArray, 2),
						GameSessionsAmount = BitConverter.ToInt32(byteArray, 6),
						TowerLevel = BitConverter.ToInt32(byteArray, 10),
						KingChestsAmount = BitConverter.ToInt32(byteArray, 14),
						NextGiftTime = DateTime.FromBinary(BitConverter.ToInt64(byteArray, 18)),
						IsTowerGiftChestOpened = BitConverter.ToBoolean(byteArray, 26),
						StarsCount = BitConverter.ToInt32(byteArray, 27),
						CrownsCount = BitConverter.ToInt32(byteArray, 31),
						TowerPower = BitConverter.ToInt32(byteArray, 35),
						TutorialChestsCount = BitConverter.ToInt16(byteArray, 39),
						CommonChestsCount = BitConverter.ToInt32(byteArray, 41),
						RareChestsCount = BitConverter.ToInt32(byteArray, 45),
						EpicChestsCount = BitConverter.ToInt32(byteArray, 49),
						IsFollowersTutorialComplete = BitConverter.ToBoolean(byteArray, 53),
						IsChestsTutorialComplete = BitConverter.ToBoolean(byteArray, 54),
						IsQuestsTutorialComplete = BitConverter.ToBoolean(byteArray, 55),
						IsReviveUsed = BitConverter.ToBoolean(byteArray, 56),
						HasSomethingPurchased = GameData.HasSomethingPurchased,
						NextDailyCrownsOfferTime = GameData.NextDailyCrownsOfferTime,
						SavedFollowers = GameData.Followers.SavedFollowers,
						AvailableSpells = ConvertBooleanArrayToDataList(byteArray, 58, GameData.Tower.SpellTypes).ToList(),
						AvailableHelmetsIds = ConvertBooleanArrayToDataList(byteArray, 58 + spellsBinaryLength6, SerializableCharacters).Select(c => c.Id).ToList(),
						TropicsHighscore = 0
					};
				// Revision 7 adds HasSomethingPurchased at 57. This moves the followers length
				// byte to 58 and the followers set to 59; the spells length byte and spells set
				// follow.
				case 7:
				    var followersBinaryLength7 = byteArray[58];
				    // The followers set spans 59 to 58 + followersBinaryLength7, so the spells
				    // length byte sits at the next index. Example: a 3-byte followers set puts the
				    // spells length byte at 62 and the spells set at 63.
				    var spellsBinaryLength7 = byteArray[58 + followersBinaryLength7 + 1];
				    
				    return new GameProgress
					{
						Revision = revision,
						SummerlandVolcanoHighscore = BitConverter.ToInt32(byteArray, 2),
						GameSessionsAmount = BitConverter.ToInt32(byteArray, 6),
						TowerLevel = BitConverter.ToInt32(byteArray, 10),
						KingChestsAmount = BitConverter.ToInt32(byteArray, 14),
						NextGiftTime = DateTime.FromBinary(BitConverter.ToInt64(byteArray, 18)),
						IsTowerGiftChestOpened = BitConverter.ToBoolean(byteArray, 26),
						StarsCount = BitConverter.ToInt32(byteArray, 27),
						CrownsCount = BitConverter.ToInt32(byteArray, 31),
						TowerPower = BitConverter.ToInt32(byteArray, 35),
						TutorialChestsCount = BitConverter.ToInt16(byteArray, 39),
						CommonChestsCount = BitConverter.ToInt32(byteArray, 41),
						RareChestsCount = BitConverter.ToInt32(byteArray, 45),
						EpicChestsCount = BitConverter.ToInt32(byteArray, 49),
						IsFollowersTutorialComplete = BitConverter.ToBoolean(byteArray, 53),
						IsChestsTutorialComplete = BitConverter.ToBoolean(byteArray, 54),
						IsQuestsTutorialComplete = BitConverter.ToBoolean(byteArray, 55),
						IsReviveUsed = BitConverter.ToBoolean(byteArray, 56),
						HasSomethingPurchased = BitConverter.ToBoolean(byteArray, 57),
						NextDailyCrownsOfferTime = GameData.NextDailyCrownsOfferTime,
						SavedFollowers = ConvertBooleanArrayToDataList(byteArray, 59, GameData.Followers.FollowerTypes).ToList(),
						AvailableSpells = ConvertBooleanArrayToDataList(byteArray, 59 + followersBinaryLength7 + 1, GameData.Tower.SpellTypes).ToList(),
						AvailableHelmetsIds = ConvertBooleanArrayToDataList(byteArray, 58 + followersBinaryLength7 + 1 + 1 + spellsBinaryLength7, SerializableCharacters).Select(c => c.Id).ToList(),
						TropicsHighscore = 0
					};
				// Revision 8 adds NextDailyCrownsOfferTime at 58 to 65. The variable sections
				// therefore start at 66, in the same order as revision 7 but shifted by 8.
				case 8:
				    var followersBinaryLength8 = byteArray[66];
				    var spellsBinaryLength8 = byteArray[66 + followersBinaryLength8 + 1];

				    return new GameProgress
				    {
					    Revision = revision,
					    SummerlandVolcanoHighscore = BitConverter.ToInt32(byteArray, 2),
					    GameSessionsAmount = BitConverter.ToInt32(byteArray, 6),
					    TowerLevel = BitConverter.ToInt32(byteArray, 10),
					    KingChestsAmount = BitConverter.ToInt32(byteArray, 14),
					    NextGiftTime = DateTime.FromBinary(BitConverter.ToInt64(byteArray, 18)),
					    IsTowerGiftChestOpened = BitConverter.ToBoolean(byteArray, 26),
					    StarsCount = BitConverter.ToInt32(byteArray, 27),
					    CrownsCount = BitConverter.ToInt32(byteArray, 31),
					    TowerPower = BitConverter.ToInt32(byteArray, 35),
					    TutorialChestsCount = BitConverter.ToInt16(byteArray, 39),
					    CommonChestsCount = BitConverter.ToInt32(byteArray, 41),
					    RareChestsCount = BitConverter.ToInt32(byteArray, 45),
					    EpicChestsCount = BitConverter.ToInt32(byteArray, 49),
					    IsFollowersTutorialComplete = BitConverter.ToBoolean(byteArray, 53),
					    IsChestsTutorialComplete = BitConverter.ToBoolean(byteArray, 54),
					    IsQuestsTutorialComplete = BitConverter.ToBoolean(byteArray, 55),
					    IsReviveUsed = BitConverter.ToBoolean(byteArray, 56),
					    HasSomethingPurchased = BitConverter.ToBoolean(byteArray, 57),
					    NextDailyCrownsOfferTime = DateTime.FromBinary(BitConverter.ToInt64(byteArray, 58)),
					    SavedFollowers = ConvertBooleanArrayToDataList(byteArray, 67, GameData.Followers.FollowerTypes).ToList(),
					    AvailableSpells = ConvertBooleanArrayToDataList(byteArray, 67 + followersBinaryLength8 + 1, GameData.Tower.SpellTypes).ToList(),
					    AvailableHelmetsIds = ConvertBooleanArrayToDataList(byteArray, 66 + followersBinaryLength8 + 1 + 1 + spellsBinaryLength8, SerializableCharacters).Select(c => c.Id).ToList(),
					    TropicsHighscore = 0
				    };
				// Current layout written by ToByteArray, also applied to revision 0 and to numbers
				// above 9. It adds TropicsHighscore at 66 and starts the variable sections at
				// ByteArraySize.
				default:
				    // The section lengths are single bytes. With a 3-byte followers set: followers
				    // length at 70, followers at 71 to 73, spells length at 74, spells from 75,
				    // and helmets from 75 plus the spells length.
				    var followersBinaryLength = byteArray[ByteArraySize];
				    var spellsBinaryLength = byteArray[ByteArraySize + followersBinaryLength + 1];
				    
					return new GameProgress
					{
						Revision = revision,
						SummerlandVolcanoHighscore = BitConverter.ToInt32(byteArray, 2),
						GameSessionsAmount = BitConverter.ToInt32(byteArray, 6),
						TowerLevel = BitConverter.ToInt32(byteArray, 10),
						KingChestsAmount = BitConverter.ToInt32(byteArray, 14),
						NextGiftTime = DateTime.FromBinary(BitConverter.ToInt64(byteArray, 18)),
						IsTowerGiftChestOpened = BitConverter.ToBoolean(byteArray, 26),
						StarsCount = BitConverter.ToInt32(byteArray, 27),
						CrownsCount = BitConverter.ToInt32(byteArray, 31),
						TowerPower = BitConverter.ToInt32(byteArray, 35),
						TutorialChestsCount = BitConverter.ToInt16(byteArray, 39),
						CommonChestsCount = BitConverter.ToInt32(byteArray, 41),
						RareChestsCount = BitConverter.ToInt32(byteArray, 45),
						EpicChestsCount = BitConverter.ToInt32(byteArray, 49),
						IsFollowersTutorialComplete = BitConverter.ToBoolean(byteArray, 53),
						IsChestsTutorialComplete = BitConverter.ToBoolean(byteArray, 54),
						IsQuestsTutorialComplete = BitConverter.ToBoolean(byteArray, 55),
						IsReviveUsed = BitConverter.ToBoolean(byteArray, 56),
						HasSomethingPurchased = BitConverter.ToBoolean(byteArray, 57),
						NextDailyCrownsOfferTime = DateTime.FromBinary(BitConverter.ToInt64(byteArray, 58)),
						TropicsHighscore = BitConverter.ToInt32(byteArray, 66),
						SavedFollowers = ConvertBooleanArrayToDataList(byteArray, ByteArraySize + 1, GameData.Followers.FollowerTypes).ToList(),
						AvailableSpells = ConvertBooleanArrayToDataList(byteArray, ByteArraySize + 1 + followersBinaryLength + 1, GameData.Tower.SpellTypes).ToList(),
						AvailableHelmetsIds = ConvertBooleanArrayToDataList(byteArray, ByteArraySize + 1 + followersBinaryLength + 1 + spellsBinaryLength, SerializableCharacters).Select(c => c.Id).ToList()
					};
			}
		}
	}
}
