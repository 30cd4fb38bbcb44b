/*
 * Animates a two-panel screen transition. An upper and a lower texture slide apart to reveal the
 * scene, or slide together to cover it, and then a new scene is loaded. OpenClose picks the mode,
 * and FixedUpdate runs it as a small state machine over Opening, Closing, FadeLine and LineDone,
 * moving each panel by Speed every fixed step. An opening passes through the FadeLine branch first
 * to set LineDone, while a closing ends in that branch, which calls LoadSceneFunction. A flare
 * camera is kept off while the panels cover the screen.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	public AudioClip TransitionSound;
	public AudioSource TransitionSoundSource;

	/// <summary>
	/// This is the distance in local units that each panel moves per FixedUpdate, so the pace
	/// follows the fixed timestep rather than the frame rate.
	/// </summary>
	private float Speed = 16;

	bool set0 = false;
	/// <summary>
	/// These guards let the flare camera be switched off or on only once for this component's
	/// lifetime, because nothing here clears them.
	/// </summary>
	bool setlightout;
	bool setlighton;
	
	GameObject flareshow;
	
	/// <summary>
	/// These are the targets that a closing upper and lower panel snap to, and SetPositionAndSize
	/// overwrites them.
	/// </summary>
	int UpperScreenStoppingPosition = 225;
	int LowerScreenStoppingPosition = 225;
	
	public GameObject UpperScreen;
	public GameObject LowerScreen;
	bool Closing = false;
	bool Opening = false;
	
	/// <summary>
	/// OpenClose sets this so the transition sound plays once per open or close.
	/// </summary>
	bool PlayOneSound;
	bool FadeLine = false;
	bool LineDone;
		
	/// <summary>
	/// The source starts at volume 0, so it plays silently. FixedUpdate raises the volume to 0.5
	/// before PlayOneShot, whose loudness scales with the source volume.
	/// </summary>
	AudioSource SetUpEngineAudioSource(AudioClip clip, float vol = 0.5f){
		AudioSource newAudio = Camera.main.gameObject.AddComponent<AudioSource>();
		newAudio.clip = clip;
		newAudio.volume = 0;
		newAudio.loop = false;
		newAudio.Play();
		newAudio.minDistance = 5;
		newAudio.dopplerLevel = 0;
		return newAudio;
	}
	
	void Start(){
		if (GameObject.Find("FlareCamera")){
			flareshow = GameObject.Find("FlareCamera");
			flareshow.GetComponent<Camera>().enabled = false;
		}
		TransitionSoundSource = SetUpEngineAudioSource(TransitionSound);
						
		SetPositionAndSize();
		
		// Outside these two scenes the screen opens on load; in them it stays closed until
		// OpenClose is called.
		if (Application.loadedLevelName != "GameLevel" && Application.loadedLevelName != "GameLevel2") {
			OpenClose(1);
		}

	}


	/// <summary>
	/// Puts both panels in the covering position, upper at y 230 and lower at y -251, and sets the
	/// closing targets so the upper panel ends 6 units higher.
	/// </summary>
	public void SetPositionAndSize(){
		UpperScreen.transform.localPosition = new Vector3(0, 230, 0);
		UpperScreen.GetComponent<UITexture>().height = 443;
		
		LowerScreen.transform.localPosition = new Vector3(0, -251, 0);
		LowerScreen.GetComponent<UITexture>().height = 402;
		
		GameObject tex = transform.Find("Line").gameObject;
		tex.GetComponent<UITexture>().height = 100;
		
		UpperScreenStoppingPosition = 236;
		LowerScreenStoppingPosition = -251;
	}
	
	/// <summary>
	/// A value of 1 opens and 2 closes; any other value only clears every flag, which halts the
	/// animation.
	/// </summary>
	public void OpenClose(int num){
		 Closing = false;
		 Opening = false;
		 FadeLine=false;
		 LineDone = false;
		 PlayOneSound = true;
		
		if (num == 1){
			Opening = true;
			FadeLine=true;
		}
		if (num == 2){
			Closing = true;
		}
	}
	
	 void FixedUpdate(){
		 // The upper panel rises 16 per step. From 230 it passes 920 after 44 steps (y 934) and is
		 // clamped, and then both textures and the panel are hidden.
		 if (LineDone == true && Opening == true){
			if (PlayOneSound == true){
				PlayOneSound = false;
				
				TransitionSoundSource.volume = 0.5f;
				TransitionSoundSource.PlayOneShot(TransitionSound);
			}
			
		 	LowerScreen.GetComponent<UITexture>().enabled = true;
			UpperScreen.GetComponent<UITexture>().enabled = true;
			
			if (transform.GetComponent<UIPanel>() != null){ 
				transform.GetComponent<UIPanel>().enabled = true;
			}
			
			UpperScreen.transform.localPosition = new Vector3(0,UpperScreen.transform.localPosition.y + Speed,-1);
			LowerScreen.transform.localPosition = new Vector3(0,LowerScreen.transform.localPosition.y - Speed,-1);
			
			if (UpperScreen.transform.localPosition.y > 920f){
				UpperScreen.transform.localPosition = new Vector3(0,920f,-1);
				LowerScreen.GetComponent<UITexture>().enabled = false;
				UpperScreen.GetComponent<UITexture>().enabled = false;
					
				if (transform.GetComponent<UIPanel>() != null){ 
					transform.GetComponent<UIPanel>().enabled = false;
				}
				
				if (setlighton == false){
					if (flareshow != null){
						flareshow.GetComponent<Camera>().enabled = true;
					}
					setlighton = true;
				}
				
				Opening = false;
			}
		 }
		 
		 // The panels move toward each other. From 920 the upper one drops below 236 after 43
		 // steps (y 232), and both snap to their stopping positions, so FadeLine runs in this same
		 // step.
		 if (Closing == true && FadeLine == false){
			if (transform.GetComponent<UIPanel>() != null){ 
				transform.GetComponent<UIPanel>().enabled = true;
			}
			LowerScreen.GetComponent<UITexture>().enabled = true;
			UpperScreen.GetComponent<UITexture>().enabled = true;
			
			if (setlightout == false){
				if (flareshow != null){
					flareshow.GetComponent<Camera>().enabled = false;
				}
				setlightout = true;
			}

			if (PlayOneSound == true){
				PlayOneSound = false;
				
				TransitionSoundSource.volume = 0.5f;
				TransitionSoundSource.PlayOneShot(TransitionSound);
			}
			
			UpperScreen.transform.localPosition = new Vector3(0,UpperScreen.transform.localPosition.y - Speed,-1);
			LowerScreen.transform.localPosition = new Vector3(0,LowerScreen.transform.localPosition.y + Speed,-1);
			
			if (UpperScreen.transform.localPosition.y < UpperScreenStoppingPosition){
				UpperScreen.transform.localPosition = new Vector3(0,UpperScreenStoppingPosition,-1);
				LowerScreen.transform.localPosition = new Vector3(0,LowerScreenStoppingPosition,-1);
				FadeLine = true;
			}
		 }
		 
		 // When opening, this only sets LineDone so the panels start moving on the next step; when
		 // closing, it ends the transition.
		 if (FadeLine == true){
			GameObject tex = transform.Find("Line").gameObject;
			tex.GetComponent<UITexture>().enabled = false;
				Color thisColor = tex.GetComponent<UITexture>().color; 
				
				if (Opening){	 
					LineDone = true;
					FadeLine = false;
					tex.GetComponent<UITexture>().enabled = false;
					thisColor.a = 0f;
				}else if (Closing){
					thisColor.a = 0f;
						
					LineDone = true;
					FadeLine = false;
					Closing = false;
					
					// The scene load happens only once per close, because FadeLine and Closing are
					// cleared here, so the closed panels are not moved and snapped again.
					LoadSceneFunction();
					tex.GetComponent<UITexture>().enabled = false;
				}
		 }
	 }
	 
	 private void LoadSceneFunction(){
		// A missing key reads as 0, so it loads nothing, as does any value outside 1 to 9. Values
		// 3 and 4 also request an ad, and 4 loads the scene named under PreviousScene.
		if (PlayerPrefs.GetInt("LoadSceneNumber") == 1){ 
			Application.LoadLevel("menu");
		}else if (PlayerPrefs.GetInt("LoadSceneNumber") == 2){
			Application.LoadLevel("level_selection");
		}else if (PlayerPrefs.GetInt("LoadSceneNumber") == 3){
			Application.LoadLevel("GameLevel");
			ShowAdvertisement();
		}else if (PlayerPrefs.GetInt("LoadSceneNumber") == 4){
			Application.LoadLevel(PlayerPrefs.GetString("PreviousScene"));
			ShowAdvertisement();
		}else if (PlayerPrefs.GetInt("LoadSceneNumber") == 5){
			Application.LoadLevel("menu");
		}else if (PlayerPrefs.GetInt("LoadSceneNumber") == 6){
			Application.LoadLevel("Shop");
		}else if (PlayerPrefs.GetInt("LoadSceneNumber") == 7){
			Application.LoadLevel("GameLevel2");
		}else if (PlayerPrefs.GetInt("LoadSceneNumber") == 8){
			Application.LoadLevel("GameLevel3");
		}else if (PlayerPrefs.GetInt("LoadSceneNumber") == 9){
			Application.LoadLevel("GameLevel4");
		}
	 }
	 
	public void ShowAdvertisement(){
		Debug.Log("Calling ad");
		Debug.Log("AdsHandler.Instance: "+AdsHandler.Instance+" | GoogleUniversalAnalytics.Instance: "+GoogleUniversalAnalytics.Instance);
		// Ads run unless DisableAds is exactly 1; a missing key reads as 0, so ads are on by
		// default.
		if (PlayerPrefs.GetInt("DisableAds") != 1){ 
			AdsHandler.Instance.LoadAd();
			GoogleUniversalAnalytics.Instance.sendEventHit("Advertisement", "Admob Call", null, -1);
		}
	}
}
