/*
 * Decides which premium packs are on offer and keeps three things in step: the persisted
 * available-id set, a per-pack availability flag, and the in-memory list shown to other code.
 * Awake rebuilds the list from the saved ids and runs Update once. Update then runs every frame.
 * Each pass it first retires packs whose helmet is already collected or whose time has run out,
 * then shows new packs through CheckAppearanceConditions. Purchase events clear the flags of
 * bought packs and schedule the warrior pack. Every show or hide goes through
 * SetPremiumPackAvailability, which also raises PremiumPackAvailabilityChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.LockedChests;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.PremiumPacks
{
    public class PremiumPackManager : MonoSingleton<PremiumPackManager>
    {
        [SerializeField]
        private PremiumPackDescription _tempOffer;

        [SerializeField]
        private PremiumPackDescription _starterPack;

        [SerializeField]
        private PremiumPackDescription _warriorPack;

        [SerializeField]
        private PremiumPackDescription _summerPack;

        /// <summary>
        /// Packs currently on offer. It mirrors GameData.PremiumPacks.AvailablePackIds and only
        /// changes through SetPremiumPackAvailability.
        /// </summary>
        private readonly List<PremiumPackDescription> _availablePackDescriptions = new List<PremiumPackDescription>();
        /// <summary>
        /// All four configured packs, filled in Awake in this order: temporary offer, starter,
        /// warrior, summer.
        /// </summary>
        private readonly List<PremiumPackDescription> _premiumPackDescriptions = new List<PremiumPackDescription>();

        public static event Action<PremiumPackDescription, bool> PremiumPackAvailabilityChanged;

        public IEnumerable<PremiumPackDescription> AvailablePackDescriptions
        {
            get { return _availablePackDescriptions; }
        }

        public IEnumerable<PremiumPackDescription> PremiumPackDescriptions
        {
            get { return _premiumPackDescriptions; }
        }

        public static PremiumPackDescription TempOffer
        {
            get { return Instance._tempOffer; }
        }

        public static PremiumPackDescription SummerPack
        {
            get { return Instance._summerPack; }
        }

        protected override void Awake()
        {
            base.Awake();

            _premiumPackDescriptions.Add(_tempOffer);
            _premiumPackDescriptions.Add(_starterPack);
            _premiumPackDescriptions.Add(_warriorPack);
            _premiumPackDescriptions.Add(_summerPack);

            // ToArray takes a snapshot, because SetPremiumPackAvailability reassigns
            // AvailablePackIds while this loop runs. A saved id that matches no description is
            // skipped and stays in the saved set.
            foreach (var availablePackId in GameData.PremiumPacks.AvailablePackIds.ToArray())
            {
                var description = _premiumPackDescriptions.Find(d => d.ProductId == availablePackId);

                if (description == null)
                {
                    continue;
                }

                SetPremiumPackAvailability(description, true);
            }

            // Called once here so that expired or already-owned packs are retired before any other
            // object reads AvailablePackDescriptions.
            Update();

            Purchaser.PurchaseSucceeded += PurchaserOnPurchaseSucceeded;
            Purchaser.PurchaseSucceededAndroid += PurchaserOnPurchaseSucceeded;
        }

        private void Update()
        {
            if (AvailablePackDescriptions.Contains(_tempOffer))
            {
                // The temporary offer ends as soon as its helmet is owned or the stored expiration
                // time has passed.
                if (GameData.Characters.IsCollected(_tempOffer.HelmetId) || UnbiasedTime.Instance.Now() > GameData.PremiumPacks.GetExpirationTime(_tempOffer.ProductId))
                {
                    SetPremiumPackAvailability(_tempOffer, false);
                    GameData.PremiumPacks.SetAvailability(_tempOffer.ProductId, false);

                    // The temporary offer hands over to the starter pack. With an OffsetTime of
                    // 24, the starter pack becomes eligible one day after the offer ends.
                    GameData.PremiumPacks.SetAppearanceTime(_starterPack.ProductId, UnbiasedTime.Instance.Now().AddHours(_starterPack.OffsetTime));
                    GameData.PremiumPacks.SetAvailability(_starterPack.ProductId, true);
                }
            }

            if (AvailablePackDescriptions.Contains(_summerPack) && GameData.Characters.IsCollected(_summerPack.HelmetId))
            {
                // The persisted flag is cleared as well as the list entry. Otherwise
                // CheckAppearanceConditions, running in the same pass, would offer the pack again.
                SetPremiumPackAvailability(_summerPack, false);
                GameData.PremiumPacks.SetAvailability(_summerPack.ProductId, false);
            }

            if (AvailablePackDescriptions.Contains(_warriorPack) && GameData.Characters.IsCollected(_warriorPack.HelmetId))
            {
                GameData.PremiumPacks.SetAvailability(_warriorPack.ProductId, false);
                SetPremiumPackAvailability(_warriorPack, false);
            }

            // Runs after the retirement checks, so a pack retired in this pass already has its
            // flag cleared before appearance is judged.
            CheckAppearanceConditions();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Purchaser.PurchaseSucceeded -= PurchaserOnPurchaseSucceeded;
            Purchaser.PurchaseSucceededAndroid -= PurchaserOnPurchaseSucceeded;
        }

        private void CheckAppearanceConditions()
        {
            // An id with no stored flag yet is treated as new, so the temporary offer and the
            // summer pack both start out eligible.
            if (!GameData.PremiumPacks.HasAvailability(_tempOffer.ProductId))
            {
                GameData.PremiumPacks.SetAvailability(_tempOffer.ProductId, true);
            }

            if (!GameData.PremiumPacks.HasAvailability(_summerPack.ProductId))
            {
                GameData.PremiumPacks.SetAvailability(_summerPack.ProductId, true);
            }

            if (GameData.PremiumPacks.IsAvailable(_summerPack.ProductId)
                && !AvailablePackDescriptions.Contains(_summerPack))
            {
                // Counts gathered common, rare and epic locked chests. For example, one common
                // chest and one rare chest make 2, which passes the check below, while a single
                // chest does not.
                var chestsCount =
                    GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Common)
                    + GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Rare)
                    + GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Epic);

                if (chestsCount > 1)
                {
                    SetPremiumPackAvailability(_summerPack, true);
                }
            }

            // This else-if chain means only one of the three sequential packs is considered per
            // pass. The starter pack is checked only when the temporary offer's flag is false, and
            // the warrior pack only when both earlier flags are false.
            if (GameData.PremiumPacks.IsAvailable(_tempOffer.ProductId))
            {
                if (!AvailablePackDescriptions.Contains(_tempOffer))
                {
                    var chestsCount =
                        GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Common)
                        + GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Rare)
                        + GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Epic);

                    if (chestsCount > 1)
                    {
                        // The expiration is stamped only here, when the offer first appears. An
                        // ExpirationTime of 48 gives the player two days before Update retires it.
                        SetPremiumPackAvailability(_tempOffer, true);

                        GameData.PremiumPacks.SetExpirationTime(
                            _tempOffer.ProductId,
                            UnbiasedTime.Instance.Now().AddHours(_tempOffer.ExpirationTime));
                    }
                }
            }
            else if (GameData.PremiumPacks.IsAvailable(_starterPack.ProductId))
            {
                if (!AvailablePackDescriptions.Contains(_starterPack))
                {
                    // When AlvaraLogger.bDebug is set, the wait for the appearance time is
                    // skipped.
                    if (AlvaraLogger.bDebug || UnbiasedTime.Instance.Now() > GameData.PremiumPacks.GetAppearanceTime(_starterPack.ProductId))
                    {
                        SetPremiumPackAvailability(_starterPack, true);
                    }
                }
            }
            else if (GameData.PremiumPacks.IsAvailable(_warriorPack.ProductId))
            {
                if (!AvailablePackDescriptions.Contains(_warriorPack))
                {
                    if (AlvaraLogger.bDebug || UnbiasedTime.Instance.Now() > GameData.PremiumPacks.GetAppearanceTime(_warriorPack.ProductId))
                    {
                        SetPremiumPackAvailability(_warriorPack, true);
                    }
                }
            }
        }

        private void PurchaserOnPurchaseSucceeded(Product product)
        {
            // Whether the purchased id matches a pack's product id or its non-empty helmet id, it
            // is the purchased id whose flag is cleared.
            if (PremiumPackDescriptions.Any(d => d.ProductId == product.definition.id || (!string.IsNullOrEmpty(d.HelmetId) && d.HelmetId == product.definition.id)))
            {
                GameData.PremiumPacks.SetAvailability(product.definition.id, false);
            }

            // The starter pack's flag is cleared after every purchase, whatever the product, which
            // stops it from appearing later.
            GameData.PremiumPacks.SetAvailability(_starterPack.ProductId, false);

            if (!AvailablePackDescriptions.Contains(_warriorPack))
            {
                // The warrior pack is scheduled only if its helmet is not owned, and appears
                // OffsetTime hours from now.
                var warriorAvailability = !GameData.Characters.IsCollected(_warriorPack.HelmetId, false);
                GameData.PremiumPacks.SetAvailability(_warriorPack.ProductId, warriorAvailability);

                if (warriorAvailability)
                {
                    GameData.PremiumPacks.SetAppearanceTime(_warriorPack.ProductId, UnbiasedTime.Instance.Now().AddHours(_warriorPack.OffsetTime));
                }
            }
        }

        /// <summary>
        /// Handles Android purchase events, which pass only the product id. It acts only on the
        /// starter or warrior pack ids and ignores every other purchase.
        /// </summary>
        private void PurchaserOnPurchaseSucceeded(string product)
        {
            if (product.Equals(_starterPack.ProductId) || product.Equals(_warriorPack.ProductId))
            {
                if (PremiumPackDescriptions.Any(d => d.ProductId == product || (!string.IsNullOrEmpty(d.HelmetId) && d.HelmetId == product)))
                {
                    GameData.PremiumPacks.SetAvailability(product, false);
                }
                
                // Unlike the Product overload, the starter flag is cleared only when the starter
                // pack is not currently on offer.
                if (!AvailablePackDescriptions.Contains(_starterPack))
                {
                    GameData.PremiumPacks.SetAvailability(_starterPack.ProductId, false);
                }

                if (!AvailablePackDescriptions.Contains(_warriorPack))
                {
                    var warriorAvailability = !GameData.Characters.IsCollected(_warriorPack.HelmetId, false);
                    GameData.PremiumPacks.SetAvailability(_warriorPack.ProductId, warriorAvailability);

                    if (warriorAvailability)
                    {
                        GameData.PremiumPacks.SetAppearanceTime(_warriorPack.ProductId, UnbiasedTime.Instance.Now().AddHours(_warriorPack.OffsetTime));
                    }
                }
            }
        }

        /// <summary>
        /// Static and based on Instance, so the manager must already exist. Showing a pack that is
        /// already shown, or hiding one that is not, changes nothing and raises no event.
        /// </summary>
        public static void SetPremiumPackAvailability(PremiumPackDescription description, bool isAvailable)
        {
            if (isAvailable)
            {
                if (!Instance.AvailablePackDescriptions.Contains(description))
                {
                    // The Union keeps the saved id set free of duplicates even if the list and the
                    // saved ids have drifted apart.
                    GameData.PremiumPacks.AvailablePackIds =
                        GameData.PremiumPacks.AvailablePackIds.Union(new[] {description.ProductId}).Distinct();

                    Instance._availablePackDescriptions.Add(description);

                    PremiumPackAvailabilityChanged.SafeInvoke(description, true);
                }
            }
            else if (Instance.AvailablePackDescriptions.Contains(description))
            {
                GameData.PremiumPacks.AvailablePackIds = GameData.PremiumPacks.AvailablePackIds.Where(id => id != description.ProductId);

                Instance._availablePackDescriptions.Remove(description);

                PremiumPackAvailabilityChanged.SafeInvoke(description, false);
            }
        }
    }
}
