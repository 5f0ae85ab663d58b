/*
 * Enabling this component starts a fear episode: it flags the ghost-collision animation and
 * freezes PlayerPosition, then a coroutine waits the fear duration and calls Stop, which restores
 * movement unless the game is lost or the player is dead, and after the bravery duration disables
 * the component.
 */
using UnityEngine;
using System.Collections;

public class PlayerFrightened : MonoBehaviour {
	private static PlayerFrightened instance = null;
	public static PlayerFrightened Instance { get { return instance; } }

	[SerializeField] private float _fearDuration = 2;
	[SerializeField] private float _braveryDuration = 1;

	void Awake() {
		instance = this;
	}

	void Update () {
	}

	private void Stop() {
		var _hasProtection = false;

		if(!_hasProtection && !WinningGame.Instance.GetHasLost() && !PlayerBehaviour.Instance.GetIsDead())
			PlayerPosition.Instance.enabled = true;

		// Avoid ugly transition between collide ghost animation and running animation
		PlayerAnimManager.Instance.SetIsCollidingGhost(false);
	}

	#region MonoBehaviour functions
	public void OnEnable() {
		PlayerAnimManager.Instance.SetIsCollidingGhost(true);
		PlayerPosition.Instance.enabled = false;
		StartCoroutine(FearCoroutine());
	}
	#endregion

	private IEnumerator FearCoroutine() {
		yield return new WaitForSeconds(_fearDuration);
		Stop();
		// The component stays enabled through this wait, so setting enabled to true again does not
		// fire OnEnable and cannot start a new episode until the component is disabled.
		yield return new WaitForSeconds(_braveryDuration);
		this.enabled = false;
	}
}
