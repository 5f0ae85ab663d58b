/*
 * Shows a saphir total on a child label, read either from the global key or from a key named after
 * the parent, which is created as 0 if missing.
 */
using UnityEngine;

public class TotalSaphirCounter : MonoBehaviour {
	[SerializeField] private bool globalCounter;
	
	private int totalSaphirs;
	
	private void Start () {
		if (globalCounter)
			totalSaphirs = PreviewLabs.PlayerPrefs.GetInt("Univers_TotalSaphirs");
		else {
			if (!PreviewLabs.PlayerPrefs.HasKey(transform.parent.name+"_TotalSaphirs"))
				PreviewLabs.PlayerPrefs.SetInt(transform.parent.name+"_TotalSaphirs", 0);
			totalSaphirs = PreviewLabs.PlayerPrefs.GetInt(transform.parent.name+"_TotalSaphirs");
		}

		GetComponentInChildren<SpriteText>().Text = totalSaphirs.ToString();
	}
	
	/// <summary>
	/// Reads the parent-named key at call time, ignoring globalCounter and the value cached in
	/// Start.
	/// </summary>
	public int GetTotalSaphirs () {
		return PreviewLabs.PlayerPrefs.GetInt(transform.parent.name+"_TotalSaphirs");
	}
}
