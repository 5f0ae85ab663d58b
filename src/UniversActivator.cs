/*
 * Locks or unlocks a universe entry button by comparing the saphir counter's total with the
 * required count. Like the level lock, Start runs the enable check itself after setting the label.
 * An unlock with a stored pending count waits until the "Univers" panel is current and settled. It
 * then scrolls to the button, dismisses the lock panel after one second and clears the pending
 * count. Every unlock then enables the button and hides the lock panel. While toUnlock stays set,
 * Update repeats the unlock whenever the panel is active again and no unlock is running.
 */
using UnityEngine;
using System.Collections;

public class UniversActivator : MonoBehaviour {
	[SerializeField] private int 						saphirNumberToUnlock;
	[SerializeField] private TotalSaphirCounter 		globalSaphirsCounter;
	[SerializeField] private UIPanel 					panel;
	private	bool started;
	private bool unlocking;
	private bool toUnlock;
	
	private void Start() {
		// Creates this universe's total key at 0 so later reads find it.
		if (!PreviewLabs.PlayerPrefs.HasKey(name+"_TotalSaphirs")) {
			PreviewLabs.PlayerPrefs.SetInt(name+"_TotalSaphirs", 0);
			PreviewLabs.PlayerPrefs.Flush();
		}

		GetComponentInChildren<SpriteText>().Text = saphirNumberToUnlock.ToString();
		started = true;
		OnEnable();
	}
	
	private void OnEnable () {
		if (started) {
			// The counter reads the key named after its own parent, not this object's name.
			int unlocked = globalSaphirsCounter.GetTotalSaphirs();
			if (Debug.isDebugBuild) {
				Debug.Log(PreviewLabs.PlayerPrefs.GetBool("isUnlockedAll"));
				Debug.Log(PreviewLabs.PlayerPrefs.GetBool(name+"_IsUnlocked"));
				Debug.Log(unlocked);
				Debug.Log(saphirNumberToUnlock);
			}
			if (PreviewLabs.PlayerPrefs.GetBool("isUnlockedAll")
				|| (!Common.ModeDemo && (PreviewLabs.PlayerPrefs.GetBool(name+"_IsUnlocked")
					|| unlocked >= saphirNumberToUnlock)))
				Unlock();
			else 
				Lock();
		}
	}
	
	private void Update () {
		// toUnlock is set when an unlock starts and cleared only by Lock, so a reactivated panel
		// is hidden again.
		if (toUnlock && !unlocking && panel.gameObject.active)
			Unlock ();
	}
	
	private void Lock () {
		toUnlock = false;
		if (PreviewLabs.PlayerPrefs.GetInt(name+"_SaphirsCountToUnlock") != saphirNumberToUnlock)
			PreviewLabs.PlayerPrefs.SetInt(name+"_SaphirsCountToUnlock", saphirNumberToUnlock);
		if (!PreviewLabs.PlayerPrefs.HasKey(gameObject.name+"_IsUnlocked"))
			PreviewLabs.PlayerPrefs.SetBool(gameObject.name+"_IsUnlocked", false);
		PreviewLabs.PlayerPrefs.Flush();
		GetComponent<UIListButton>().controlIsEnabled = false;
	}
	
	private void Unlock () {	
		// The one-second animated path needs unlock-all off, the stored unlocked flag set and a
		// pending count above 0; it clears the count, so later unlocks take the instant path.
		if (!PreviewLabs.PlayerPrefs.GetBool("isUnlockedAll") &&
				(PreviewLabs.PlayerPrefs.GetBool(name+"_IsUnlocked") != false
				&& PreviewLabs.PlayerPrefs.GetInt(name+"_SaphirsCountToUnlock") > 0))
			StartCoroutine(UnlockCoroutine(1));
		else 
			StartCoroutine(UnlockCoroutine(0));
	}
	
	private IEnumerator UnlockCoroutine (float t) {
		unlocking = true;
		toUnlock = true;
		if (t > 0) {
			UIPanelManager panelManager = GameObject.Find("Menu Manager").GetComponent<UIPanelManager>();
			UIPanel universPanel = GameObject.Find("Univers").GetComponent<UIPanel>();
			// Waits until the menu shows the Univers panel and it has finished transitioning
			// before locking input.
			while (panelManager.CurrentPanel != universPanel
				|| universPanel.IsTransitioning)
				yield return null;
			UIManager.instance.LockInput();
			transform.parent.parent.GetComponent<UIScrollList>().ScrollToItem(GetComponent<UIListButton>(), 3);
			yield return new WaitForSeconds(t);
			panel.Dismiss();
			PreviewLabs.PlayerPrefs.SetInt(name+"_SaphirsCountToUnlock", 0);
			PreviewLabs.PlayerPrefs.Flush();
			UIManager.instance.UnlockInput();
		}
		while (panel.IsTransitioning)
			yield return null;
		// This runs on both paths, after any panel transition has finished.
		GetComponent<UIListButton>().controlIsEnabled = true;
		panel.gameObject.SetActiveRecursively(false);
		yield return new WaitForFixedUpdate(); //To execute the last frame.
		panel.gameObject.SetActiveRecursively(false);
		unlocking = false;
	}
}
