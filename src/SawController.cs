using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Ads;
using UnityEngine;

/// <summary>
/// Alternates the Up and Down animations forever, pausing between them.
/// </summary>
public class SawController : MonoBehaviour {

	private Animator _animator;
	[SerializeField] private float _pauseBot = 0;
	[SerializeField] private float _pauseTop = 0;
	[SerializeField] private float _startDelay = 0;

	// Use this for initialization
	void Start () {
		_animator = GetComponent<Animator>();
		// The first Up waits for the start delay, letting several saws run out of step.
		MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(_startDelay, () => { GoUp(); });
	}
	
	// Update is called once per frame
	void Update () {
	
		
	}

	void GoUp() {
		// Scheduled on the shared holder, so the cycle ends here once this object is destroyed.
		if (this == null) return;
		_animator.Play("Up");
		MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(_pauseTop, () => { GoDown(); });
	}

	void GoDown() {
		if (this == null) return;
		_animator.Play("Down");
		MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(_pauseBot, () => { GoUp(); });
	}
}
