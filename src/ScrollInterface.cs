/*
 * Shows the selected active spell's scroll icon, energy bar and ready beacon during a round. When
 * a round starts and a non-passive spell is selected, the icon appears with a flash animation.
 * UpdateEnergy fills the bar on every call but changes the ready colour and beacon only when the
 * ready state flips. RoundFinished hides everything again. Both round events are subscribed in
 * Start and released in OnDestroy.
 */
using Assets.Scripts.Player.Spells;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;

public class ScrollInterface : MonoBehaviour
{
    [SerializeField] private Image _scrollImage;
    [SerializeField] private Image _flashImage;
    [SerializeField] private Slider _energySlider;
    [SerializeField] private Image _darkBackground;

    [SerializeField] private Color _notReadyColor;
    [SerializeField] private Color _readyColor;

    private bool _isReady;

    private Animator _flashAnimator;

    [SerializeField] private GameObject _beacon;

    private void Start()
    {
        _flashAnimator = _flashImage.gameObject.GetComponent<Animator>();

        GameController.RoundStarted += GameControllerOnRoundStarted;

        GameController.RoundFinished += Hide;
    }

    private void OnDestroy()
    {
        GameController.RoundStarted -= GameControllerOnRoundStarted;

        GameController.RoundFinished -= Hide;
    }

    private void GameControllerOnRoundStarted()
    {
        // The selection is nullable, and with no spell selected nothing is shown for the round.
        if (GameData.Tower.SelectedSpellType.Value.HasValue)
        {
            var selectedSpell = SpellsData.GetElementBySpellType(GameData.Tower.SelectedSpellType.Value.Value);

            if (selectedSpell == null)
            {
                Debug.LogError("Unable to get spell data for spell type: " + GameData.Tower.SelectedSpellType.Value);
                return;
            }

            // Passive spells get no scroll UI, because there is nothing to trigger.
            if (!selectedSpell.Value.IsPassive)
            {
                SetSpellIcon(selectedSpell);
                // The beacon takes the last recorded ready state, because UpdateEnergy only
                // touches it when that state changes.
                _beacon.gameObject.SetActive(_isReady);
            }
        }
    }

    public void SetSpellIcon(SpellsData.DictionaryElement spellData)
    {
        _scrollImage.sprite = spellData.Value.Icon;

        _scrollImage.gameObject.SetActive(true);
        _flashImage.gameObject.SetActive(true);
        _flashAnimator.Play("ScrollUiFlash");
        _energySlider.gameObject.SetActive(true);
        _darkBackground.gameObject.SetActive(true);
    }

    public void UpdateEnergy(int curEnergy, int maxEnergy, bool isReady)
    {
        // The bar gets the fraction of maximum energy, so 30 of 120 sets it to 0.25.
        _energySlider.value = (float) curEnergy / maxEnergy;

        // An unchanged ready state returns here, so the colour and beacon are only written on a
        // transition.
        if (isReady == _isReady)
            return;

        _scrollImage.color = isReady ? _readyColor : _notReadyColor;
        _isReady = isReady;
        if (isReady)
        {
            _beacon.gameObject.SetActive(true);
        }
        else
        {
            _beacon.gameObject.SetActive(false);
        }
    }

    public void Hide()
    {
        _scrollImage.gameObject.SetActive(false);
        _energySlider.gameObject.SetActive(false);
        _flashImage.gameObject.SetActive(false);
        _darkBackground.gameObject.SetActive(false);

        // _isReady is not reset here, so the next round starts from the last ready state until
        // UpdateEnergy reports a change.
        _beacon.gameObject.SetActive(false);
    }
}
