/*
 * Waits timeToWait seconds after Start, then slides the object along its local x every frame and
 * deactivates it once |x| exceeds 15.
 */
using UnityEngine;

public class TextMovement : MonoBehaviour
{
	private float time;
	
	[SerializeField]
	private float timeToWait = 1.5f;
	
	[SerializeField]
	private float speed = 7f;
	
	public void Start()
	{
		time = Time.time;
	}
	
	void Update()
	{
		if(Time.time > time + timeToWait)
		{
			Move();
		}
		
		if(Mathf.Abs(transform.position.x) > 15f)
		{
			gameObject.active = false;
		}
	}
	
	private void Move()
	{
		transform.Translate(speed * Time.deltaTime, 0, 0);
	}
}
