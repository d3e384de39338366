/*
 * Builds the shop grid and opens and closes the shop screen. The grid is built from ShopItems.Data
 * when the controller is enabled and rebuilt once when Purchaser reports it is initialized, which
 * makes every item run Initialize again and re-read its price. ShowShop records whether the shop
 * was opened from the start menu ("in") or over the game ("over"), and HideShop reverses the
 * matching change. The king reward button opens the kings chest window.
 */
using System.Collections.Generic;
using Assets.Scripts.Services;
using Assets.Scripts.Shop;
using UnityEngine;
using UnityEngine.UI;

using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.Extentions;

using Assets.Scripts.UI.Shop;
using Assets.Scripts.UI;


public class ShopController : MonoBehaviour
{

    [SerializeField] private UIController _uiController;
    [SerializeField] private GameObject _startMenu;
    [SerializeField] private GameObject _shopScreen;
    [SerializeField] private Button _shopButton;
    [SerializeField] private GameObject _crown;
    [SerializeField] private GameObject _crowns;
    [SerializeField] private GameObject _coin;
    [SerializeField] private GameObject _coins;

    [SerializeField] private KingRewardButton _kingRewardButton;

    [SerializeField] private ShopItem _shopItemPrefab;
    [SerializeField] private RectTransform _grid;
    [SerializeField] private BuyItemConfirmationDialog _confirmationDialog;
    [SerializeField] private GameObject _botPanel;
    [SerializeField] private GameObject _interstitialsLabel;

    [SerializeField] private BackButtonHandler _backButtonHandler;

    private readonly List<ShopItem> _shopItems = new List<ShopItem>();

    /// <summary>
    /// Holds "in" or "over" from the last ShowShop that used one of them; any other value passed to
    /// ShowShop leaves it unchanged.
    /// </summary>
    private string _position;

    public bool IsOpen { get; private set; }

    private void Awake()
    {
        // This subscription lasts until the first successful initialization or until the
        // controller is destroyed.
        Purchaser.Initialized += PurchaserOnInitialized;
        _kingRewardButton.Initialize();
        _backButtonHandler.CloseMethod = () => { HideShop(); };
    }

    private void OnEnable()
    {
        // Calling with false only builds the grid when it is empty, so enabling the controller
        // again never duplicates items.
        PurchaserOnInitialized(isInitialized: false);
        _kingRewardButton.Click += KingRewardButtonOnClick;
    }

    private void OnDisable()
    {
        _kingRewardButton.Click -= KingRewardButtonOnClick;
    }

    private void OnDestroy()
    {
        Purchaser.Initialized -= PurchaserOnInitialized;
    }

    private void KingRewardButtonOnClick(ButtonComponent buttonComponent)
    {
        MonoSingleton<GameController>.Instance.UIController.KingsChestWindow.Show();
    }

    private void PurchaserOnInitialized(bool isInitialized)
    {
        if (isInitialized)
        {
            // Unsubscribing first means later initialization events cause no further rebuilds, and
            // the old items are destroyed so the new ones replace them instead of being added next
            // to them.
            Purchaser.Initialized -= PurchaserOnInitialized;
            foreach (var shopItem in _shopItems)
            {
                Destroy(shopItem.gameObject);
            }
            _shopItems.Clear();
        }
        else
        {
            if (_shopItems.Count > 0)
                return;
        }

        foreach (var element in ShopItems.Data)
        {
            var shopItem = Instantiate(_shopItemPrefab);
            // Each item shares the one confirmation dialog, which is used for items paid in
            // crowns.
            shopItem.Initialize(element, _confirmationDialog);
            // Passing false keeps the prefab's local layout values when the item is placed under
            // the grid.
            shopItem.transform.SetParent(_grid, false);
            _shopItems.Add(shopItem);
        }
    }

    public void ShowShop(string pos)
    {
        // A call made while the shop screen is already active is ignored.
        if (_shopScreen.gameObject.activeSelf) return;

        _shopScreen.gameObject.SetActive(value: true);
        _shopScreen.GetComponent<Animator>().Play("Appearance");

        _crown.gameObject.SetActive(value: true);
        _crowns.gameObject.SetActive(value: true);
        _coin.gameObject.SetActive(value: true);
        _coins.gameObject.SetActive(value: true);

        _kingRewardButton.gameObject.SetActive(true);

        // Opening from "in" hides the start menu, and opening from "over" shows the bottom panel.
        if (pos == "in")
        {
            _uiController.HideStartMenu();
            _position = pos;
        }
        else if (pos == "over")
        {
            _botPanel.gameObject.SetActive(value: true);
            _position = pos;
        }
        IsOpen = true;
    }

    public void HideShop()
    {
        _shopScreen.gameObject.SetActive(value: false);

        // Hiding acts on the last recorded position, so it undoes what the matching ShowShop did.
        if (_position == "in")
        {
            _uiController.ShowStartMenu();
        }
        else if (_position == "over")
        {
            _botPanel.gameObject.SetActive(value: false);
        }
        IsOpen = false;
    }

    public void HideShop(bool dontShowStartMenu)
    {
        // With the flag set, the "in" case rolls the bottom panel down instead of bringing the
        // start menu back.
        if (dontShowStartMenu)
        {
            _shopScreen.gameObject.SetActive(false);

            if (_position == "in")
            {
                _uiController.RolldownBotPanel();
            }
            else if (_position == "over")
            {
                _botPanel.gameObject.SetActive(value: false);
            }
            IsOpen = false;
        }
        else
        {
            HideShop();
        }
    }
}
