/*
 * Puts a lock over a level button in a scroll list and decides, from saved prefs, whether the next
 * level button may open. Start sets the required count on the label, marks the object started and
 * then runs the enable check itself, because Unity calls OnEnable before Start on first
 * activation. Each enable finds the owning universe panel and either locks (stores the required
 * count, disables the next button) or unlocks. Unlocking activates the button and shows a
 * localized unlock message once, if a required count was stored and the universe panel is current.
 */
using UnityEngine;
using System.Collections;

public class LockDeactivator : MonoBehaviour {
	[SerializeField] private SceneButtonActivator 		nextButton;
	[SerializeField] private int 						saphirNumberToUnlock;
	[SerializeField] private GameObject 				text;
	[SerializeField] private UIPanel 					panel;
	/// <summary>
	/// Stays false until Start, so the first OnEnable (which runs before Start) does nothing.
	/// </summary>
	private	bool started;
	
	private Transform parentUniverse;
	private UIPanel parentPanel;
	
	private void Start() {
		GetComponentInChildren<SpriteText>().Text = saphirNumberToUnlock.ToString();
		started = true;
		OnEnable();
	}
	
	private void OnEnable () {
		if (started) {
			// The universe is normally the grandparent; when that is named "Mover" it is five
			// levels up instead.
			parentUniverse = transform.parent.parent;
			if (parentUniverse.name == "Mover")
				parentUniverse = transform.parent.parent.parent.parent.parent;
			parentPanel = parentUniverse.GetComponent<UIPanel>();
			// Unlocks when everything is unlocked, or when the universe's saved total meets the
			// requirement and either demo mode is off or the parent name from index 14 matches one
			// of two fixed values. Example: required 10, total 12, demo off → Unlock.
			if (PreviewLabs.PlayerPrefs.GetBool("isUnlockedAll")
				|| ((!Common.ModeDemo ||
					transform.parent.name.Substring(14) == "01_01" || transform.parent.name.Substring(14) == "01_02")
					&& PreviewLabs.PlayerPrefs.GetInt(parentUniverse.name+"_TotalSaphirs") >= saphirNumberToUnlock))
				Unlock();
			else 
				Lock();
		}
	}
	
	private void Lock () {
		// Storing the required count marks an unlock message as pending for when this lock later
		// opens.
		if (PreviewLabs.PlayerPrefs.GetInt(transform.parent.name+"_SaphirsCountToUnlock") != saphirNumberToUnlock)
			PreviewLabs.PlayerPrefs.SetInt(transform.parent.name+"_SaphirsCountToUnlock", saphirNumberToUnlock);
		// Only clears and deactivates the next button if it was stored as unlocked.
		if (PreviewLabs.PlayerPrefs.GetBool(nextButton.GetIsUnlockedKey())) {
			PreviewLabs.PlayerPrefs.SetBool(nextButton.GetIsUnlockedKey(), false);
			nextButton.Deactivate();
		}
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	private void Unlock () {	
		StartCoroutine(UnlockCoroutine(0));
	}
	
	private IEnumerator UnlockCoroutine (float t) {
		// With a positive delay, it locks input, brings the universe in and scrolls to this item
		// twice a frame apart, then dismisses the lock panel, saves and activates the next button,
		// reloads a level group and releases input.
		if (t > 0) {
			UIManager.instance.LockInput();
			GameObject.Find("Menu Manager").GetComponent<UIPanelManager>().BringInImmediate(parentUniverse.name);
			parentUniverse.GetComponentInChildren<UIScrollList>().ScrollToItem(transform.parent.GetComponent<UIListItemContainer>(), 0);
			yield return null;
			GameObject.Find("Menu Manager").GetComponent<UIPanelManager>().BringInImmediate(parentUniverse.name);
			parentUniverse.GetComponentInChildren<UIScrollList>().ScrollToItem(transform.parent.GetComponent<UIListItemContainer>(), 0);
			yield return new WaitForSeconds(t);
			panel.Dismiss();
			PreviewLabs.PlayerPrefs.SetBool(nextButton.GetIsUnlockedKey(), true);
			PreviewLabs.PlayerPrefs.Flush();
			while (panel.IsTransitioning)
				yield return null;
			nextButton.Activate();
			yield return new WaitForSeconds(1);
			GameObject.Find("GlobalController").GetComponent<UniversPanelsLoader>().LoadRightGroupLevel(3);
			UIManager.instance.UnlockInput();
		}
		// Waits for the lock panel to finish any transition before enabling the next button.
		while (panel.IsTransitioning)
			yield return null;
		nextButton.Activate();
		
		//Play OK.
		if (MenuBehaviour.Instance.GetPanelManager().CurrentPanel == parentPanel
			&& PreviewLabs.PlayerPrefs.GetInt(transform.parent.name+"_SaphirsCountToUnlock") > 0) {
			while (parentPanel.IsTransitioning)
				yield return null;
			// Resetting the pending count to 0 makes the message show only once; later enables
			// skip this block.
			PreviewLabs.PlayerPrefs.SetInt(transform.parent.name+"_SaphirsCountToUnlock", 0);
			PreviewLabs.PlayerPrefs.Flush();
			int i;
			// Reads two characters at index 17 of the parent name; if they don't parse, i stays 0.
			int.TryParse(transform.parent.name.Substring(17,2), out i);
			// The message id is offset from UnlockSecond by i-2, so i = 2 gives UnlockSecond
			// itself.
			string unlockMessage = Localization.Text(Localization.Id.UnlockSecond + (i-2));
			MenuBehaviour.Instance.StartCoroutine(MenuBehaviour.Instance.UnlockOkCoroutine(0, unlockMessage));
		}
		
		gameObject.SetActiveRecursively(false);
		yield return null;
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Uses parentUniverse, which is set only once OnEnable has run after Start.
	/// </summary>
	public bool CanBeUnlocked () {
		return PreviewLabs.PlayerPrefs.GetInt(parentUniverse.name+"_TotalSaphirs") >= saphirNumberToUnlock;
	}
	
	public SceneButtonActivator GetNextButton () {
		return nextButton;
	}
	
	public int GetSaphirNumberToUnlock () {
		return saphirNumberToUnlock;
	}
}
