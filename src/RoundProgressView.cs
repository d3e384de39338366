/*
 * Animates a progress bar from zero up to the round's points, measured against the save distance
 * of the first follower that is not yet available. Show sets the hero and target sprites and the
 * slider range, then starts the fill half a second later. While the fill runs, Update eases the
 * value along the curve over _updateTime, and at the end it plays the hero's "Fall" animation and
 * shows the points. Hide cancels a pending start and resets everything so Show can run again.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Game;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Services;
using Assets.Scripts.UI;
using TMPro;
using UnityEngine;

using UnityEngine.UI;

public class RoundProgressView : MonoBehaviour {
    [SerializeField] private GameObject _roundProgressView;
    [SerializeField] private GameObject _hero;
    [SerializeField] private TextMeshProUGUI _pointsLable;
    [SerializeField] private Slider _slider;
    [SerializeField] private AnimationCurve _curve;

    [SerializeField] private Image _finishTarget;
    [SerializeField] private TextLocalizator _finishText;

    /// <summary>
    /// Assigned in Start, so it stays null until this component has run its first frame.
    /// </summary>
    public static RoundProgressView Instance;
    private bool _isUpdating;
    private IEnumerator _updateStartPointer;

    [SerializeField] private float _updateTime;
    private float _updateTimer;
    private int _points;
    private int _finishPoints;


    void Start() {
        Instance = this;
    }

    void Update() {
        if (_isUpdating) {
            _updateTimer += Time.deltaTime;
            // The timer is clamped so the last frame evaluates the curve at exactly 1, and
            // clearing _isUpdating makes the animation and label run only once.
            if (_updateTimer >= _updateTime) {
                _updateTimer = _updateTime;
                _isUpdating = false;
                _hero.GetComponent<Animator>().Play("Fall");
                _pointsLable.gameObject.SetActive(value: true);
                _pointsLable.text = _points.ToString();
            }

            // The value is the points times the curve at the elapsed fraction. With 300 points and
            // a curve value of 0.7 at the halfway point, the slider shows 210.
            _slider.value = _points * _curve.Evaluate(_updateTimer / _updateTime);
        }
    }

    public void Show(int points) {
        // A call made while the view is already visible is ignored, so Hide must run before it can
        // be shown again.
        if (_roundProgressView.activeSelf) return;

        // This picks the first entry in the followers asset whose follower is not yet available,
        // in the asset's order.
        var follower = SingletonResourcesAsset<FollowersData>.Instance.FirstOrDefault(d => !GameData.Followers.GetIsFollowerAvailable(d.Key));

        // Nothing is shown when every follower is available, when the chosen follower's save
        // distance is -1, or in the Tropics world.
        if (follower == null || follower.Value.FollowerSaveDistance == -1 || MonoSingleton<LevelController>.Instance.CurrentWorld == WorldName.Tropics) return;

        _finishTarget.sprite = follower.Value.IconProgressView;
        _finishTarget.SetNativeSize();
        _finishText.SetLocalizationKey(follower.Value.Name);

        _hero.GetComponent<Image>().sprite = GameController.PlayerCharacter.PreviewSprite;
        _hero.GetComponent<Image>().SetNativeSize();

        _points = points;
        _finishPoints = follower.Value.FollowerSaveDistance;

        _roundProgressView.SetActive(true);

        // Falcon and Fay followers play the floating animation, and every other type plays the
        // jump.
        if (follower.Value.Follower.FollowerType != FollowerType.Falcon &&
            follower.Value.Follower.FollowerType != FollowerType.Fay) {
            _finishTarget.GetComponent<Animator>().Play("Jump");
        } else if (follower.Value.Follower.FollowerType == FollowerType.Falcon ||
                   follower.Value.Follower.FollowerType == FollowerType.Fay) {
            _finishTarget.GetComponent<Animator>().Play("FalconFloating");
        }

        // The slider's range ends at the save distance. Points beyond it are clamped by the
        // Slider, so the bar stops full.
        _slider.maxValue = _finishPoints;
        _updateTimer = 0;

        // The 0.5-second delay is stored in _updateStartPointer so Hide can cancel it before the
        // fill starts.
        CoroutinesHolder.AfterSeconds(ref _updateStartPointer, 0.5f, () => {
            _isUpdating = true;
        });
    }
    
    public void Hide() {
        CoroutinesHolder.Stop(ref _updateStartPointer);
        _roundProgressView.SetActive(false);
        _points = 0;
        _isUpdating = false;
        _slider.value = 0;
        _pointsLable.gameObject.SetActive(value: false);
    }
}
