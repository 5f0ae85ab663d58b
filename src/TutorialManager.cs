/*
 * Shows one of three tutorial texts while Common.IsSettingRope() is true, picked by a counter that
 * starts at 0 and that SetTextToDisplay advances; a value past 2 shows nothing.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	/********** GAME OBJECTS **********/

	[SerializeField]
	private GameObject timerText;
	[SerializeField]
	private GameObject gyroText;
	[SerializeField]
	private GameObject upText;

	/********** VARIABLES **********/
	private int textToDisplay;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Common.IsSettingRope()) {

			switch (textToDisplay) {
			case 0:
				// Texts are only switched on here; this class never hides an earlier one.
				if (!timerText.active)
					timerText.active = true;
				break;
			case 1:
				if (!gyroText.active)
					gyroText.active = true;
				break;
			case 2:
				if (!upText.active)
					upText.active = true;
				break;
			}
		}
	}

	public void SetTextToDisplay()
	{
		textToDisplay++;
	}
}
