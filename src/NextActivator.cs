using UnityEngine;

public class NextActivator : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Activate();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Activate () {
		if (PreviewLabs.PlayerPrefs.GetBool(Application.loadedLevelName+"_IsWon"))
			GetComponent<UIActionBtn>().controlIsEnabled = true;
		else
			GetComponent<UIActionBtn>().controlIsEnabled = false;
	}
}
