/*
 * Covers the screen during a level load. It locks UI input and survives the load, then removes
 * itself and unlocks input once loading is done within the new level's first second.
 */
using UnityEngine;

public class LoadingScreenBehaviour : MonoBehaviour {
	public bool wasMenuLevel = false;

	// Use this for initialization
	void Start () {
		UpdatePosition();

		UIManager.instance.LockInput();
		DontDestroyOnLoad(gameObject);

		if(Application.loadedLevel == 0){
			wasMenuLevel = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		UpdatePosition();

		if(Application.isLoadingLevel == false 
		   && Time.timeSinceLevelLoad < 1f){
			Disappear();
		}
	}

	/// <summary>
	/// Level 0 keeps it at y 0, other levels at y 10.
	/// </summary>
	void UpdatePosition(){
		if(Application.loadedLevel == 0){
			if(transform.position.y != 0){
				transform.position = new Vector3(0, 0, transform.position.z);
			}
		}
		else if(transform.position.y != 10)
		{
			transform.position = new Vector3(0, 10, transform.position.z);
		}
	}

	void Disappear(){
		if(Application.loadedLevel != 0){
			TouchScreenManager.Instance.enabled = true;
		}
		UIManager.instance.UnlockInput();
		Destroy(gameObject);
	}
}
