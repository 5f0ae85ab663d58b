using UnityEngine;

public class WheelBehaviour : MonoBehaviour
{
	//Degrees per second around the z axis
	[SerializeField]
	private float speed = 90.0f;

	void Update()
	{
		transform.Rotate(new Vector3(0, 0, speed * Time.deltaTime));
	}
}
