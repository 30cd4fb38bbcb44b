using UnityEngine;

/// <summary>
/// The player's progress: read back from PlayerPrefs on load and stored again by save_on_android.
/// </summary>
public class Save_score : MonoBehaviour
{
	public int current_lvl;
	public int PlayArea;
	public int Money;
	public int TotalLevelsPlayed;
	public int TotalStars;
	public int StarsCollected;
	public bool FlashBackUsed;
	public bool Pause;

	void Awake ()
	{
		current_lvl = PlayerPrefs.GetInt ("current_lvl", 1);
		PlayArea = PlayerPrefs.GetInt ("PlayArea", 1);
		Money = PlayerPrefs.GetInt ("Money");
		// Stored under the key that RateGamePop reads and resets.
		TotalLevelsPlayed = PlayerPrefs.GetInt ("levelsplayed");
	}

	public void save_on_android ()
	{
		PlayerPrefs.SetInt ("current_lvl", current_lvl);
		PlayerPrefs.SetInt ("PlayArea", PlayArea);
		PlayerPrefs.SetInt ("Money", Money);
		PlayerPrefs.SetInt ("levelsplayed", TotalLevelsPlayed);
	}
}
