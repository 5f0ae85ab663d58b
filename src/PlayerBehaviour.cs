/*
 * Handles the two ways the player loses. Die marks death, starts the fall, stops position
 * following, destroys the rope, records a player-caused loss and pauses. Disconnect frees the
 * player from the rope and records the time, and Update declares the loss three seconds later
 * unless one was already recorded.
 */
using UnityEngine;

public class PlayerBehaviour : MonoBehaviour {
	[SerializeField] private GameObject text;
	
	private bool isDead;
	private bool isDisconnected;
	private float disconnectionTime;
	
	private static PlayerBehaviour instance = null;
	public static PlayerBehaviour Instance { get { return instance; } }
	
	private void Awake () {
		instance = this;
	}
	
	private void Update () {
		// Example: disconnected at 12.0 s of level time, so the loss triggers after 15.0 s;
		// GetHasLost keeps it from firing twice.
		if (isDisconnected && Time.timeSinceLevelLoad > disconnectionTime + 3 && !WinningGame.Instance.GetHasLost()) {
			WinningGame.Instance.SetHasLost(true);
			RopeManager.Instance.DestroyRope();
			
			MenuBehaviour.Instance.Pause();
		}
	}
	
	public void Die () {
		// Acts at most once, and not at all once a loss or a disconnect has been recorded.
		if (!isDead && !WinningGame.Instance.GetHasLost()) {
			PlayerAnimManager.Instance.IsDeadON();
			PlayerFall.Instance.enabled = true;
			isDead = true;
			PlayerPosition.Instance.enabled = false;
			
			RopeManager.Instance.DestroyRope();
			
			WinningGame.Instance.SetHasLost(true);
			WinningGame.Instance.failedLevelCause = WinningGame.failedCauses.player;
			
			MenuBehaviour.Instance.Pause();
		}
	}
	
	public void Disconnect () {
		if (!isDisconnected) {
			isDisconnected = true;
			// Disconnect also sets isDead, so a later Die call does nothing.
			isDead = true;
			PlayerPosition.Instance.enabled = false;
			transform.rigidbody.isKinematic = false;
			
			Destroy(GetComponent<CharacterJoint>());
			
			// Children tagged LastRope are made kinematic and moved under the rope manager, so
			// they no longer move with the player.
			for (int i = 0; i < transform.childCount; i++) {
				if (transform.GetChild(i).tag == "LastRope") {
					transform.GetChild(i).rigidbody.isKinematic = true;
					transform.GetChild(i).parent = RopeManager.Instance.transform;
				}
			}
			RopeManager.Instance.enabled = false;
			
			disconnectionTime = Time.timeSinceLevelLoad;
		}
	}
	
	public bool GetIsDead () {
		return isDead;
	}
}
