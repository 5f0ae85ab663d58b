using UnityEngine;

/// <summary>
/// This script assigns the camera for all UI objects, which is necessary if you are using more than one camera.
/// </summary>

[AddComponentMenu("UI/Camera Assigner")]
public class CameraAssigner : MonoBehaviour
{
	[SerializeField]
	private UIBtnChangePanel[] panelButtons;
	[SerializeField]
	private UIStateToggleBtn[] stateButtons;
	[SerializeField]
	private UIActionBtn[] actionButtons;
	[SerializeField]
	private UIManager manager;
	
	void Start ()
	{
		foreach( UIBtnChangePanel o in panelButtons)
		{
			o.renderCamera = Camera.mainCamera;
		}
		
		foreach( UIStateToggleBtn o in stateButtons)
		{
			o.renderCamera = Camera.mainCamera;
		}
		
		foreach( UIActionBtn o in actionButtons)
		{
			o.renderCamera = Camera.mainCamera;
		}
		
		manager.rayCamera = Camera.mainCamera;
		manager.uiCameras[0].camera = Camera.mainCamera;

		this.enabled = false;
	}
}
