/*
 * Shows a rate-the-game popup on a schedule kept in PlayerPrefs counters and handles its two
 * buttons, which hide it and send an analytics event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RateGamePop : MonoBehaviour {
	private GameObject POP;
	void Start () {
		POP = transform.Find ("RategamePOP").gameObject;
		POP.SetActive (false);
		if (SceneManager.GetActiveScene ().name == "menu") {
			if (PlayerPrefs.GetInt ("VotedForGame") != 1) {
				PlayerPrefs.SetInt ("GameStartUps", PlayerPrefs.GetInt ("GameStartUps") + 1);
				// Every second menu start without a vote shows it: the counter goes from 0 to 1
				// with no popup, then to 2, which shows the popup and resets the counter to 0.
				if (PlayerPrefs.GetInt ("GameStartUps") >= 2) {
					PlayerPrefs.SetInt ("GameStartUps", 0);
					POP.SetActive (true);
				}
			}
		} else {
			if (PlayerPrefs.GetInt ("levelsplayed") >= 3) {
				if (PlayerPrefs.GetInt ("VotedForGame") != 1) {
					PlayerPrefs.SetInt ("levelsplayed", 0);
					POP.SetActive (true);	
				}
			}
					
		}
		
	}

	public void RateNow(){
		GoogleUniversalAnalytics.Instance.sendEventHit ("Rategame", "Pressed: Yes");
		POP.SetActive (false);
		// Once this is set, both checks in Start skip the popup.
		PlayerPrefs.SetInt ("VotedForGame", 1);
		Application.OpenURL ("market://details?id=" + Application.bundleIdentifier);
	}
	public void NoThanks(){
		GoogleUniversalAnalytics.Instance.sendEventHit ("Rategame", "Pressed: NoThanks");
		POP.SetActive (false);
	}

	
}
