using UnityEngine;

/// <summary>
/// Keeps the camera _offsetX ahead of the hero, easing there when GameController's camera inertia
/// is on. Its height follows the hero only while IsVertCorrect is set.
/// </summary>
public class CameraScript : MonoBehaviour
{
    [SerializeField] private float _offsetX = 3f;
    [SerializeField] private float _offsetY = 1f;
    [SerializeField] private float _inertia = 5f;

    private CharacterController _playerCharacter;

    public CharacterController PlayerCharacter { set { _playerCharacter = value; } }

    public bool IsVertCorrect { get; set; }

    /// <summary>
    /// Both are false on a square screen.
    /// </summary>
    public bool IsPortrait { get { return Screen.height > Screen.width; } }

    public bool IsLandscape { get { return Screen.width > Screen.height; } }

    private void Start()
    {
        if (IsPortrait)
        {
            ScreenController.Instance.SetPortraitOffsetsX();
        }
        else if (IsLandscape)
        {
            ScreenController.Instance.SetLandscapeOfssetsX();
        }
    }

    private void LateUpdate()
    {
        if (!_playerCharacter)
        {
            return;
        }

        var position = transform.position;
        var hero = _playerCharacter.CachedTransform.position;
        var target = new Vector3(hero.x + _offsetX, IsVertCorrect ? hero.y + _offsetY : position.y, position.z);
        transform.position = GameController.Instance.IsCameraInertionOn ? Vector3.Lerp(position, target, _inertia * Time.deltaTime) : target;
    }
}
