using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.LockedChests
{
    /// <summary>
    /// The row of chest slots: builds them, opens the chest window on a slot click and places the
    /// chests the hero gathers. Only one chest unlocks at a time.
    /// </summary>
    public class ChestPanel : MonoSingleton<ChestPanel>
    {
        [SerializeField]
        private ChestSlot _slotPrefab;

        [SerializeField]
        private Transform _slotsContainer;

        [SerializeField]
        private int _slotsCount;

        [SerializeField]
        private ChestWindow _chestWindow;

        [SerializeField]
        private NotificationRemindWindow _remindWindow;

        private List<ChestSlot> _slots;

        /// <summary>
        /// Built on first use, so the tutorial can read them before this panel's Start.
        /// </summary>
        public IEnumerable<ChestSlot> Slots
        {
            get
            {
                BuildSlots();
                return _slots;
            }
        }

        public int SlotsCount { get { return _slotsCount; } }

        public NotificationRemindWindow RemindWindow { get { return _remindWindow; } }

        /// <summary>
        /// Set when a force touch has started an unlock: the click of that same touch is then
        /// swallowed, so it does not open the window as well.
        /// </summary>
        public bool IsForceTouched { get; set; }

        private void Start()
        {
            BuildSlots();
        }

        private void Update()
        {
            // The flag lives only while the touch that set it is held.
            if (Input.touchCount == 0)
            {
                IsForceTouched = false;
            }
        }

        public ChestSlot GetSlotInProgress()
        {
            return Slots.FirstOrDefault(s => s.State.Value == ChestSlot.SlotState.UnlockInProgress);
        }

        /// <summary>
        /// Puts a gathered chest into the first empty slot; with every slot taken it is lost.
        /// </summary>
        public void AddChest(LockedChestRarity rarity)
        {
            var slot = Slots.FirstOrDefault(s => s.State.Value == ChestSlot.SlotState.Empty);
            if (slot == null)
            {
                return;
            }

            slot.SetChest(rarity);
            GameData.LockedChests.IncreaseGatheredLockedChestsCount(rarity);
        }

        /// <summary>
        /// The normal click handling: the chest window shows the slot's chest, unlocks it, or
        /// opens it when it is unlocked.
        /// </summary>
        public void SlotOnClickPublic(ChestSlot slot)
        {
            _chestWindow.Show(slot);
        }

        private void SlotOnClick(ButtonComponent buttonComponent)
        {
            if (IsForceTouched)
            {
                IsForceTouched = false;
                return;
            }

            SlotOnClickPublic((ChestSlot)buttonComponent);
        }

        private void BuildSlots()
        {
            if (_slots != null)
            {
                return;
            }

            _slots = new List<ChestSlot>();
            // The container is off while the slots are made, so no slot is enabled before
            // Initialize has given it its state.
            var isContainerActive = _slotsContainer.gameObject.activeSelf;
            _slotsContainer.gameObject.SetActive(false);
            for (var i = 0; i < _slotsCount; i++)
            {
                var slot = Instantiate(_slotPrefab, _slotsContainer);
                slot.name = "ChestSlot" + i;
                slot.Initialize(i);
                slot.Click += SlotOnClick;
                _slots.Add(slot);
            }
            _slotsContainer.gameObject.SetActive(isContainerActive);
        }
    }
}
