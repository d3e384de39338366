/*
 * Cycles a press through idle, falling, down and lift states, using four flags and one shared
 * timer. Idle holds the press still for IdleTimeout and then switches to falling. Floor contact
 * switches it to down, which waits DownTimeout. Lift then drives it up at LiftSpeed until it is
 * back at its start height.
 */
using UnityEngine;

public class Press : MonoBehaviour {

	public bool IsIdle = false;
	public bool IsFalling = false;
	public bool IsDown = false;
	public bool IsLift = false;

	public float FallingSpeed = 0;
	public float IdleTimeout = 0;
	public float DownTimeout = 0;
	public float LiftSpeed = 0;

	private Vector3 _startPos;
	private Transform _transform;

	public float CurTimer = 0;
				
	// Use this for initialization
	void Start () {
		// This position is the height that the lift phase returns to.
		_startPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if(IsIdle) {
			CurTimer += Time.deltaTime;
			GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
			if(CurTimer >= IdleTimeout) {
				IsIdle = false;
				IsFalling = true;
				CurTimer = 0;
			}
		}

		// While falling, the timer only counts up, and the press is moved by physics.
		if(IsFalling) {
			CurTimer += Time.deltaTime;
		}
		if(IsDown) {
			CurTimer += Time.deltaTime;
			if(CurTimer >= DownTimeout) {
				IsDown = false;
				IsLift = true;
				CurTimer = 0;
			}
		}
		if(IsLift) {
			GetComponent<Rigidbody2D>().velocity = new Vector2(0, LiftSpeed);
			// The lift ends once the press is at or above its starting y, and the cycle restarts
			// from idle.
			if(transform.position.y >= _startPos.y) {
				IsLift = false;
				IsIdle = true;
				CurTimer = 0;
			}
		}
	}

	void OnCollisionStay2D(Collision2D Coll) {
		// The check only applies while falling, so contact with the floor during other phases does
		// not restart the down phase.
		if(Coll.gameObject.tag == "Floor" && IsFalling) {
			IsFalling = false;
			IsDown = true;
		}
	}
}
