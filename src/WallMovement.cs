/*
 * Once GotDiamantON is called, slides the object along x toward x = 0 until it has gone distance
 * units, easing speed up toward speedmax and setting it back to zero on arrival.
 */
using UnityEngine;

public class WallMovement : MonoBehaviour
{
	[SerializeField]
	private float speedmax = 1.0f;
	[SerializeField]
	private float distance = 2.0f;
	private float speed = 0.0f;
	private float travelled = 0.0f;
	private bool gottaMove = false;

	void Update()
	{
		if (gottaMove && travelled < distance)
		{
			// Closes half the remaining gap per second: from 0 with speedmax 1, one 0.1 s frame
			// gives speed 0.05.
			speed += (speedmax - speed) * (Time.deltaTime / 2.0f);
			float ds = Mathf.Min(speed * Time.deltaTime, distance - travelled);
			travelled += ds;
			//toward the centre of the room
			transform.position += new Vector3(transform.position.x < 0 ? ds : -ds, 0.0f, 0.0f);
			if (travelled >= distance)
				speed = 0.0f;
		}
	}

	public void GotDiamantON()
	{
		gottaMove = true;
	}

	public bool GetGottaMove()
	{
		return gottaMove;
	}

	public float GetSpeed()
	{
		return speed;
	}
}
