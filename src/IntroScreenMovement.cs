/*
 * Plays a one-shot intro. The camera fades to black, the sprite is placed on one side over a black
 * backdrop, the camera fades back in, and the sprite slides to the mirrored position. After a
 * pause it brings in a menu panel, fades to black, hides itself and the backdrop, fades back in,
 * and destroys both. Update drives these stages with a one-second timer and the flags
 * gottaSeeBlackScreen, isReachedPos and canDestroy.
 */
using UnityEngine;

public class IntroScreenMovement : MonoBehaviour {
	[SerializeField]
	GameObject blackScreen;
	[SerializeField]
	UIPanel blackPanel;

	[SerializeField]
	float waitTimeAtStart;
	[SerializeField]
	float waitTimeAtEnd;

	public enum DIRECTION{
		UP,
		DOWN,
		RIGHT,
		LEFT
	}
	
	public DIRECTION direction;
	[SerializeField]
	float speed;
	[SerializeField]
	float fadeSpeed;
	[SerializeField]
	int PanelID;
	/// <summary>
	/// Time since level load when the current wait began; set on creation and on arrival, then
	/// compared against waitTimeAtStart or waitTimeAtEnd.
	/// </summary>
	float begenningWaitTime;
	bool isReachedPos;
	float posToReach;

	GameObject forwardBlackScreen;
	GameObject backGroundBlackScreen;

	/// <summary>
	/// True while a camera fade must finish before the next step runs.
	/// </summary>
	bool gottaSeeBlackScreen = true;
	Color black = Color.black;
	/// <summary>
	/// Counts down from one second, matching each one-second fade, so a step only runs once its
	/// fade is done.
	/// </summary>
	float timer = 1;

	bool canDestroy = false;

	void Start(){
		timer = 1;
		iTween.CameraFadeTo(iTween.Hash("amount", 1f,
		                                "time", 1f,
		                                "easetype", iTween.EaseType.easeInOutSine));
	}

	void Update () {
		timer -= Time.deltaTime;
		if(gottaSeeBlackScreen == true){
			if(isReachedPos == true){

				if(timer <= 0){
					gottaSeeBlackScreen = false;
					gameObject.renderer.enabled = false;
					// Runs after the closing fade to black, so the sprite and backdrop vanish
					// while the screen is dark.
					backGroundBlackScreen.renderer.enabled = false;
					canDestroy = true;
					timer = 1.0f;
					iTween.CameraFadeTo(iTween.Hash("amount", 0f,
					                                "time", 1,
					                                "easetype", iTween.EaseType.easeInOutSine));
				}
			}
			else if(timer <= 0){
				
				// First expiry after Start's fade, so the sprite is positioned while the screen is
				// black.
				CreateIntroScreen();
				gottaSeeBlackScreen = false;
				timer = 1.0f;
				iTween.CameraFadeTo(iTween.Hash("amount", 0f,
				                                "time", 1,
				                                "easetype", iTween.EaseType.easeInOutSine));
				
			}
		}
		else if(timer <= 0){
			if(canDestroy == true){
				DestroyImmediate(forwardBlackScreen);
				DestroyImmediate(backGroundBlackScreen);
				DestroyImmediate(this.gameObject);
			}
			else{
				MoveIntroScreen();
			}
		}
	}

	void MoveIntroScreen(){
		// Once arrived and waitTimeAtEnd has passed, the PanelID panel is brought in and a fade
		// starts; setting gottaSeeBlackScreen routes Update to the hide branch.
		if(isReachedPos == true && Time.timeSinceLevelLoad > begenningWaitTime + waitTimeAtEnd){
			GameObject.Find("Menu Manager").GetComponent<UIPanelManager>().BringInImmediate(
							PanelID, UIPanelManager.MENU_DIRECTION.Auto);

			gottaSeeBlackScreen = true;

			iTween.CameraFadeTo(iTween.Hash("amount", 1f,
			                                "time", 1,
			                                "easetype", iTween.EaseType.easeInOutSine));
			timer = 1.0f;
		}
		else if(isReachedPos == false && Time.timeSinceLevelLoad > begenningWaitTime + waitTimeAtStart){
			switch(direction){
			
			case DIRECTION.UP:
				transform.position = transform.position + new Vector3(0, speed * Time.deltaTime, 0);
				// Overshoot is clamped to posToReach, the other axis is zeroed, and the arrival
				// time starts the end wait.
				if(transform.position.y > posToReach){
					transform.position = new Vector3(0, posToReach, transform.position.z);
					isReachedPos = true;
					begenningWaitTime = Time.timeSinceLevelLoad;
				} 
				break;
			case DIRECTION.DOWN:
				transform.position = transform.position - new Vector3(0, speed * Time.deltaTime, 0);
				if(transform.position.y < posToReach){
					transform.position = new Vector3(0, posToReach, transform.position.z);
					isReachedPos = true;
					begenningWaitTime = Time.timeSinceLevelLoad;
				} 
				break;
			case DIRECTION.RIGHT:
				transform.position = transform.position + new Vector3(speed * Time.deltaTime, 0, 0);
				if(transform.position.x > posToReach){
					transform.position = new Vector3(posToReach, 0, transform.position.z);
					isReachedPos = true;
					begenningWaitTime = Time.timeSinceLevelLoad;
				} 
				break;
			case DIRECTION.LEFT:
				transform.position = transform.position - new Vector3(speed * Time.deltaTime, 0, 0);
				if(transform.position.x < posToReach){
					transform.position = new Vector3(posToReach, 0, transform.position.z);
					isReachedPos = true;
					begenningWaitTime = Time.timeSinceLevelLoad;
				} 
				break;
			}
		}
	}
	
	void CreateIntroScreen(){
		// RIGHT example: screen height 800 gives devider 40, screen width 1200 gives 1200 / 80 =
		// 15, and a sprite 100 wide at scale 1 gives 50 - 15 = 35, so it starts at x = -35 and
		// slides to 35.
		float devider = (Camera.mainCamera.GetScreenHeight() / 20);

		float positionModifier = 0;

		switch(direction){
		case DIRECTION.UP:
			if(Debug.isDebugBuild == true){
				Debug.Log(GetComponent<SpriteRoot>().height / 2 * transform.lossyScale.x
				          + " - " + (Camera.mainCamera.GetScreenHeight() / 40));
			}

			// UP example: height 40 at scale 1 gives 20 - 10 = 10, so the sprite starts at y = -10
			// and rises to 10.
			positionModifier = GetComponent<SpriteRoot>().height / 2 * transform.lossyScale.x - 10;

			positionModifier = -positionModifier;

			transform.position = new Vector3(0, positionModifier , transform.position.z);
			break;
		case DIRECTION.DOWN:
			positionModifier = GetComponent<SpriteRoot>().height / 2 * transform.lossyScale.x - 10;
			transform.position = new Vector3(0, positionModifier, transform.position.z);
			break;
		case DIRECTION.RIGHT:
			positionModifier = GetComponent<SpriteRoot>().width / 2 * transform.lossyScale.y - 
				Camera.mainCamera.GetScreenWidth() / (2 * devider);
			positionModifier = -positionModifier;
			transform.position = new Vector3(positionModifier, 0 , transform.position.z);
			break;
		case DIRECTION.LEFT:
			positionModifier = GetComponent<SpriteRoot>().width / 2 * transform.lossyScale.y - 
				Camera.mainCamera.GetScreenWidth() / (2 * devider);
			transform.position = new Vector3(positionModifier, 0, transform.position.z);
			break;
		}

		// Backdrop is centred and 0.1 further along z than the sprite.
		backGroundBlackScreen = (GameObject)Instantiate(blackScreen);
		backGroundBlackScreen.transform.position = new Vector3(0, 
		                                                       0, transform.position.z + 0.1f);

		// Target mirrors the start across the origin, so the sprite always crosses the centre.
		posToReach = -(positionModifier);
		begenningWaitTime = Time.timeSinceLevelLoad;
	}
}
