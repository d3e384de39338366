using TMPro;
using UnityEngine;

/// <summary>
/// The round's score label; at game over it plays its "GameOver" state, and a reset brings it back
/// to "Idle".
/// </summary>
public class ScoreScript : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _scoreText;
    [SerializeField] private Animator _animator;

    public static ScoreScript Instance { get; private set; }

    public int Score
    {
        set { _scoreText.text = value.ToString(); }
    }

    private void Awake()
    {
        Instance = this;
        GameController.Reset += GameControllerOnReset;
    }

    private void OnDestroy()
    {
        GameController.Reset -= GameControllerOnReset;
    }

    public void GameOver()
    {
        _animator.Play("GameOver");
    }

    private void GameControllerOnReset()
    {
        _animator.Play("Idle");
    }
}
