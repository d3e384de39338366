/*
 * Ad button for ChestSlot whose label takes a localization key rather than literal text.
 */
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using UnityEngine;
using UnityEngine.UI;

    public class ChestSlotAdButton : ButtonComponent
    {

        [SerializeField]
        private TextLocalizator _textLable;

        public void SetTextLable(string text)
        {
            _textLable.SetLocalizationKey(text);
        }
    }
