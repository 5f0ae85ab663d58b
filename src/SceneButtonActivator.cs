/*
 * Controls a level select button from saved prefs keyed by its scene name. Start enables the
 * button if everything is unlocked, its parent's parent is "UPT", it is stored unlocked, or the
 * previous button's level is won (which also stores it unlocked); otherwise it is stored locked. A
 * button with no previous button instead gets its keys filled in with defaults and is enabled only
 * if marked first or stored unlocked. For a won level, Start adds a diamond and three saphir
 * icons, dimming saphirs beyond the stored count.
 */
using UnityEngine;

public class SceneButtonActivator : MonoBehaviour {
	[SerializeField] private SceneButtonActivator lastButton;
	[SerializeField] private bool firstButton;
	[SerializeField] private GameObject diamond;
	[SerializeField] private GameObject saphir;
	
	private string isUnlockedKey;
	private string isWonKey;
	private string saphirsNumberKey;
	/// <summary>
	/// The label text captured in Awake, so Activate can restore it after Deactivate blanks it.
	/// </summary>
	private string num;
	
	private void Awake() {
		SetKeys();
		num = GetComponentInChildren<SpriteText>().Text;
	}
	
	private void Start() {
		GetComponent<UIBtnLoadScene>().loadingPanel = MenuBehaviour.Instance.GetBlackPanel();
		
		if (PreviewLabs.PlayerPrefs.GetBool("isUnlockedAll"))
			Activate();
		else if (lastButton != null) {
			// Fills in the previous button's keys before its won key is read.
			lastButton.SetKeys();
			if (transform.parent.parent.name == "UPT" || PreviewLabs.PlayerPrefs.GetBool(GetIsUnlockedKey()))
				Activate();
			else if (PreviewLabs.PlayerPrefs.GetBool(lastButton.GetIsWonKey())) {
				if (!PreviewLabs.PlayerPrefs.GetBool(GetIsUnlockedKey())) {
					PreviewLabs.PlayerPrefs.SetBool(GetIsUnlockedKey(), true);
					PreviewLabs.PlayerPrefs.Flush();
					Activate();
				}
			}
			else {
				// Neither unlocked nor reachable: the locked state is written explicitly.
				PreviewLabs.PlayerPrefs.SetBool(GetIsUnlockedKey(), false);
				Deactivate();
			}
		}
		else if (GetComponent<UIBtnLoadScene>() != null) {
			// Missing keys are created with false or 0 defaults; keys that already exist are left
			// as they are.
			if (!PreviewLabs.PlayerPrefs.HasKey(isUnlockedKey))
				PreviewLabs.PlayerPrefs.SetBool(isUnlockedKey, false);
			if (!PreviewLabs.PlayerPrefs.HasKey(isWonKey))
				PreviewLabs.PlayerPrefs.SetBool(isWonKey, false);
			if (!PreviewLabs.PlayerPrefs.HasKey(saphirsNumberKey))
				PreviewLabs.PlayerPrefs.SetInt(saphirsNumberKey, 0);
			PreviewLabs.PlayerPrefs.Flush();
				
			if (firstButton)
				Activate();
			else if (!PreviewLabs.PlayerPrefs.GetBool(isUnlockedKey))
				Deactivate();
		}
		
		// After the icons are added, the list container rescans its children to pick them up.
		if (PreviewLabs.PlayerPrefs.GetBool(isWonKey)) {
			DisplayDiamond();
			DisplaySaphirs();
			transform.parent.GetComponent<UIListItemContainer>().ScanChildren();
		}
	}
	
	public void SetKeys () {
		// Keys are the loader's scene name plus a suffix; with neither a previous button nor a
		// loader, a fixed scene prefix is used.
		if (lastButton != null || GetComponent<UIBtnLoadScene>() != null) {
			isUnlockedKey = GetComponent<UIBtnLoadScene>().scene+"_IsUnlocked";
			isWonKey = GetComponent<UIBtnLoadScene>().scene+"_IsWon";
			saphirsNumberKey = GetComponent<UIBtnLoadScene>().scene+"_Saphirs";
		}
		else {
			isUnlockedKey = "U01_T00_L001p_IsUnlocked";
			isWonKey = "U01_T00_L001p_IsWon";
			saphirsNumberKey = "U01_T00_L001p_Saphirs";
		}
	}
	
	private void DisplayDiamond () {
		// The field is replaced by the new instance, which is then resized and placed above the
		// button.
		diamond = (GameObject) Instantiate(diamond);
		Destroy(DiamondCollision.Instance);
		diamond.transform.parent = gameObject.transform;
		diamond.GetComponent<PackedSprite>().width = 1;
		diamond.GetComponent<PackedSprite>().height = 0.66f;
		diamond.GetComponent<PackedSprite>().DoAnim(1);
		diamond.transform.localPosition = new Vector3(0, 0.7f, 0.01f);
	}
	
	private void DisplaySaphirs () {
		GameObject saphir1 = (GameObject) Instantiate(saphir);
		Destroy(saphir1.GetComponent<SaphirCollision>());
		saphir1.transform.parent = gameObject.transform;
		saphir1.GetComponent<PackedSprite>().width = 0.5f;
		saphir1.GetComponent<PackedSprite>().height = 0.5f;
		saphir1.GetComponent<PackedSprite>().DoAnim(1);
		saphir1.transform.localPosition = new Vector3(-0.45f, -0.88f, -0.01f);
		GameObject saphir2 = (GameObject) Instantiate(saphir);
		Destroy(saphir2.GetComponent<SaphirCollision>());
		saphir2.transform.parent = gameObject.transform;
		saphir2.GetComponent<PackedSprite>().width = 0.5f;
		saphir2.GetComponent<PackedSprite>().height = 0.5f;
		saphir2.GetComponent<PackedSprite>().DoAnim(1);
		saphir2.transform.localPosition = new Vector3(0, -0.88f, -0.01f);
		GameObject saphir3 = (GameObject) Instantiate(saphir);
		Destroy(saphir3.GetComponent<SaphirCollision>());
		saphir3.transform.parent = gameObject.transform;
		saphir3.GetComponent<PackedSprite>().width = 0.5f;
		saphir3.GetComponent<PackedSprite>().height = 0.5f;
		saphir3.GetComponent<PackedSprite>().DoAnim(1);
		saphir3.transform.localPosition = new Vector3(0.45f, -0.88f, -0.01f);
		
		// Saphirs at positions at or above the stored count get alpha 0.2. Example: count 1 dims
		// saphir2 and saphir3, and count 3 dims none.
		int i = PreviewLabs.PlayerPrefs.GetInt(saphirsNumberKey);
		Color color = saphir1.GetComponent<MeshRenderer>().material.color;
		color.a = 0.2f;
		if (i < 3)
			saphir3.GetComponent<MeshRenderer>().material.color = color;
		if (i < 2)
			saphir2.GetComponent<MeshRenderer>().material.color = color;
		if (i < 1)
			saphir1.GetComponent<MeshRenderer>().material.color = color;
	}
	
	public void Activate () {
		GetComponent<UIBtnLoadScene>().controlIsEnabled = true;
		if (GetComponentInChildren<SpriteText>())
			GetComponentInChildren<SpriteText>().Text = num;
	}
	
	public void Deactivate () {
		GetComponent<UIBtnLoadScene>().controlIsEnabled = false;
		if (GetComponentInChildren<SpriteText>())
			GetComponentInChildren<SpriteText>().Text = string.Empty;
	}
	
	/// <summary>
	/// Each getter builds the keys on demand, so calls made before Awake still return keys.
	/// </summary>
	public string GetIsUnlockedKey () {
		if (isUnlockedKey == null)
			SetKeys();
		return isUnlockedKey;
	}
	
	public string GetIsWonKey () {
		if (isWonKey == null)
			SetKeys();
		return isWonKey;
	}
	
	public string GetSaphirsNumberKey () {
		if (saphirsNumberKey == null)
			SetKeys();
		return saphirsNumberKey;
	}
}
