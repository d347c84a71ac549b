using UnityEngine;

/// <summary>
/// The "Level" scene: shows a lock on each locked level and starts an unlocked one through Loading.
/// </summary>
public class LevelMenuUIManager : MonoBehaviour
{
	// The lock icon of each level button; index 0 is level 1.
	public GameObject[] levelLocks;

	void Start ()
	{
		for (int i = 0; i < levelLocks.Length; i++) {
			levelLocks [i].SetActive (PlayerPrefs.GetInt ("level" + (i + 1) + "Locked") == 1);
		}
	}

	public void levelButtonClicked (int level)
	{
		FindObjectOfType<SoundManager> ().GetComponent<SoundManager> ().playClickSound ();
		if (PlayerPrefs.GetInt ("level" + level + "Locked") == 1) {
			return;
		}
		// 900 tells Loading to open MainGame instead of Menu.
		PlayerPrefs.SetInt ("levelSelected", level);
		PlayerPrefs.SetInt ("levelChoice", 900);
		PlayerPrefs.Save ();
		Initiate.Fade ("Loading", Color.black, 0.75f);
	}
}
