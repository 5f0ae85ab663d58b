/*
 * While an object tagged Player is inside this trigger, registers this zone with PlayerPosition
 * and sets PlayerAnimManager's wind flag; exit clears both only if this zone is still the
 * registered one, so leaving an older overlapping zone keeps the newer one.
 */
using UnityEngine;

public class WindBehaviour : MonoBehaviour
{
	//Force added to the gravity of the player inside the wind
	[SerializeField]
	private Vector3 windForce = new Vector3(10.0f, 0.0f, 0.0f);

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
		{
			PlayerPosition.Instance.SetWindWB(this);
			PlayerAnimManager.Instance.SetIsCollidingWind(true);
		}
	}

	void OnTriggerExit(Collider col)
	{
		if (col.tag == "Player" && PlayerPosition.Instance.GetWindWB() == this)
		{
			PlayerPosition.Instance.SetWindWB(null);
			PlayerAnimManager.Instance.SetIsCollidingWind(false);
		}
	}

	public Vector3 getWindForce()
	{
		return windForce;
	}
}
