/*
 * Detaches this object from its parent whenever demo mode is off.
 */
using UnityEngine;

public class DemoLock : MonoBehaviour
{
	void Awake ()
	{
		if( !Common.ModeDemo )
		{
			transform.parent = null;
		}
	}
}
