using UnityEngine;

public class KillerActivation : MonoBehaviour {
	
	[SerializeField]
	private
	bool isActive = true;
	
	//Use this for initialization
	void Start () {
		//Initilisation of the shooters
		if (!isActive) {
			this.gameObject.active = false;
		}
	}

	public bool GetIsActive() {
		return isActive;
	}
}
