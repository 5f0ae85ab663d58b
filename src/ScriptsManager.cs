/*
 * Runs once at scene start: it spawns the shared GlobalController prefab if no object has that
 * name, enables SwitchManager when a Switch-tagged object exists, then disables itself.
 */
using UnityEngine;

public class ScriptsManager : MonoBehaviour {
		
	/* VARIABLES */
		
	#region Cache
	[SerializeField]
	private GameObject GlobalController;
	#endregion
	
	/* STARTUP */

	void Start() {
		if (GameObject.Find("GlobalController") == null) {
			Object obj = Instantiate(GlobalController);
			// Renamed so the name lookup above matches this instance instead of a "(Clone)" name.
			obj.name = "GlobalController";
		}
		
		if (GameObject.FindGameObjectsWithTag("Switch").Length > 0) {
			GetComponent<SwitchManager>().enabled = true;
		}
		
		enabled = false;
	}
}
