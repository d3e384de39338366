using Assets.Scripts.Player.Followers;
using UnityEngine;

/// <summary>
/// The princess at home by the tower, shown only while the monsters do not hold her.
/// </summary>
public class GirlScript : MonoBehaviour
{
    [SerializeField] private GameObject _girl;

    private void Update()
    {
        _girl.SetActive(!FollowersManager.IsPrincessCaptive);
    }
}
