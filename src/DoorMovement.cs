/*
 * Slides the object along its own x axis between closed, at 0, and open, at distance, by at most
 * speed units a second, and shifts each rope piece in ropePieceOnDoor by the same world offset.
 * SetGottaOpen and SetGottaClose pick the target; while neither flag is set the door holds still.
 */
using UnityEngine;
using System.Collections;

public class DoorMovement : MonoBehaviour
{
	[SerializeField]
	private float speed = 2.0f;
	//Distance along the local x axis between closed and open
	[SerializeField]
	private float distance = 2.0f;
	private float opening = 0.0f;
	private bool gottaOpen = false;
	private bool gottaClose = false;
	private bool isMoving = false;
	private ArrayList ropePieceOnDoor = new ArrayList();

	void Update()
	{
		float target = gottaOpen ? distance : (gottaClose ? 0.0f : opening);
		// With speed 2 and a 0.02 s frame, a step is at most 0.04; when only 0.01 is left the step
		// is 0.01, so the door never overshoots.
		float step = Mathf.Clamp(target - opening, -speed * Time.deltaTime, speed * Time.deltaTime);
		isMoving = step != 0.0f;
		if (isMoving)
		{
			Vector3 before = transform.position;
			transform.Translate(step, 0.0f, 0.0f);
			opening += step;
			//The rope pieces resting on the door follow it
			foreach (GameObject piece in ropePieceOnDoor)
			{
				if (piece)
					piece.transform.position += transform.position - before;
			}
		}
	}

	public void SetGottaOpen(bool b)
	{
		gottaOpen = b;
		gottaClose = !b;
	}

	public void SetGottaClose(bool b)
	{
		gottaClose = b;
		gottaOpen = !b;
	}

	public bool GetIsMoving()
	{
		return isMoving;
	}

	public ArrayList GetRopePieceOnDoor()
	{
		return ropePieceOnDoor;
	}
}
