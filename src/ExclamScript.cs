using UnityEngine;

/// <summary>
/// The exclamation mark over the hero while it waits for the tap that starts the intro or the
/// round; it goes once either has started or the hero is gone.
/// </summary>
public class ExclamScript : MonoBehaviour
{
    public CharacterController parent;

    [SerializeField] private Vector3 _offset = new Vector3(0, 1.5f, 0);

    private void LateUpdate()
    {
        if (!parent || GameController.isGameStarted || GameController.Instance.IsIntroPlaying)
        {
            Destroy(gameObject);
            return;
        }

        transform.position = parent.CachedTransform.position + _offset;
    }
}
