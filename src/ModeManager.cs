/*
 * Holds the current movement mode as a scene singleton: Awake registers the most recently awakened
 * instance, and other code reads or replaces the mode through GetMode and SetMode.
 */
using UnityEngine;

public class ModeManager : MonoBehaviour
{
	/********** ENUMS **********/
	public enum MODE
	{
		Normal,
		Inverse,
		Acceleration,
		SwitchMove,
		StopAndAcc
	}
	
	/// <summary>
	/// Serialized so the starting mode can be chosen in the Inspector; SetMode overwrites it at
	/// runtime.
	/// </summary>
	[SerializeField]
	public MODE mode;

	/********** SINGLETON **********/

	private static ModeManager instance = null;
	public static ModeManager Instance {
		get {
			return instance;
		}
	}
	
	void Awake() {
		instance = this;
	}

	// Update is called once per frame
	void Update () {
	}
	
	public MODE GetMode() 
	{
		return mode;
	}
	
	public void SetMode(MODE m) 
	{
		mode = m;
	}
}
