using UnityEngine;

public class WaterfallBehaviour : MonoBehaviour
{
	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
		{
			if (PlayerPosition.Instance.GetWaterFallColliders().IndexOf(collider) == -1)
				PlayerPosition.Instance.GetWaterFallColliders().Add(collider);
			//The sound is heard while the player is in the waterfall
			audio.volume = 1.0f;
		}
	}

	void OnTriggerExit(Collider col)
	{
		if (col.tag == "Player")
		{
			PlayerPosition.Instance.GetWaterFallColliders().Remove(collider);
			audio.volume = 0.0f;
		}
	}
}
