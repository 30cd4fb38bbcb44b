/*
 * Runs one level's player vehicle in Unity: it spawns the work vehicle picked by the level number,
 * places it on a parking spot, loads the level's objects and star coins, and unpauses when
 * StartCarFunction runs. The Temp* fields hold the vehicle, truck, trailer and fork lift in play.
 * SwitchCarMode moves control among them by turning off the others' wheels, controllers and audio
 * and turning on the chosen one, and CameraFunction retargets the follow camera and HUD view
 * flags. Startup runs in order: Start reads the start vehicle, StartGame spreads setup over
 * several frames and seconds, and StartAFTERCOROUTINE finishes the HUD. While traffic is on,
 * FixedUpdate now and then moves unseen AI cars onto unseen waypoints near the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainCarScript : MonoBehaviour
{
	/// <summary>
	/// Persistent progress store; current_lvl, PlayArea, Money, stars and the pause flag used here
	/// all come from it.
	/// </summary>
	public Save_score saves;
	/// <summary>
	/// Parkings completed in this level; it picks the next spot to show
	/// ("parking_spot_{level}_{TimesParked+1}") and the column of the start-vehicle table.
	/// </summary>
	public int TimesParked;
	/// <summary>
	/// 1 selects the car, 2 the truck and 3 the fork lift, as SwitchCarMode and the Space toggle
	/// treat it.
	/// </summary>
	public int CarMode = 1;
	
	public bool ActivateFlashBack;
	
	[HideInInspector]	
	public bool FlashBackCrash;
	[HideInInspector]
	public bool FlashBackDrive;
	
	[HideInInspector]
	public bool FBD;
	
	/// <summary>
	/// In this class the Has* flags are only ever set to true, never cleared.
	/// </summary>
	[HideInInspector]
	public bool HasCar;
	[HideInInspector]
	public bool HasTrailer;
	[HideInInspector]
	public bool HasTruck;
	[HideInInspector]
	public bool HasForkLift;
	
	/// <summary>
	/// Starts at 8 rather than 0, so the first traffic check fires after about 2 seconds of fixed
	/// steps instead of 10.
	/// </summary>
	float TrafficCheckTimer = 8.0f;
	
	public Texture2D APzero;
	
	[HideInInspector]
	public GameObject[] ParkingSpotArray;
	[HideInInspector]
	public GameObject LevelObjects;

	GameObject GameSettings;
	[HideInInspector]
	public GameObject TempCar;
  /// <summary>
  /// The vehicle spawned by StartGame, kept after TempCar is pointed at the truck so TruckFunction
  /// can still parent it to the trailer.
  /// </summary>
  GameObject TempCarMCS;
	[HideInInspector]
	public GameObject TempTruck;
	[HideInInspector]
	public GameObject TempTrailer;
	[HideInInspector]
	public GameObject TempForkLift;
	
	[HideInInspector]
	public GameObject TempLevel;
	
	bool GameHasTraffic;
	
	GameObject[] AI_Car_List;
	GameObject[] WaypointList;
	
	/// <summary>
	/// Camera frustum planes, refreshed at the start of each CheckTraffic run and used to skip
	/// anything the player can see.
	/// </summary>
	Plane[] planes; 
	
	/// <summary>
	/// Set at the end of StartGame to run the intro camera zoom in FixedUpdate; StartCarFunction
	/// clears it and SecToStart.
	/// </summary>
	public bool StartSwitch;
	float SecToStart = 0;
	
	/// <summary>
	/// Start-vehicle choice from CheckToStartAsVehicle; these are only set to true, and
	/// StartCarFunction prefers the truck over the fork lift.
	/// </summary>
	bool StartAsCar;
	bool StartAsTruck;
	bool StartAsForkLift;
	
	bool SwitchPressed;
	
	// Key presses are read once a frame here; FixedUpdate may run zero or several times a frame.
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Space))
		{
			SwitchPressed = true;
		}
	}
	
	void FixedUpdate ()
	{
		// The flag is cleared first, so one Space press gives one switch even when several fixed
		// steps run in that frame.
		if (SwitchPressed)
		{
			SwitchPressed = false;
			Debug.Log ("SWITCHING CAR MODE");
			// Modes 1 and 2 toggle into each other; mode 3 re-applies itself, so Space never
			// leaves the fork lift.
			if (CarMode == 1)
			{
				SwitchCarMode (2);
			}else if (CarMode == 2)
			{
				SwitchCarMode (1);
			}else if (CarMode == 3)
			{
				SwitchCarMode (3);
			}
		}
		
		
		if (GameHasTraffic)
		{
			// Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts simulated
			// seconds; after the first check, checks repeat about every 10 seconds.
			TrafficCheckTimer += Time.deltaTime;
			if (TrafficCheckTimer > 10)
			{
				TrafficCheckTimer = 0;
				StartCoroutine(CheckTraffic());
			}
		}
		
		
		if (StartSwitch)
		{
			// After 2 seconds, each fixed step asks the HUD for the start view and pulls the
			// camera in by 0.5.
			SecToStart +=Time.deltaTime;
			if (SecToStart > 2)
			{
				GameObject UIRoot = GameObject.Find ("UI Root");
				UIRoot.GetComponent<HUD_CameraScript>().GotoStartBack = true;
				
				
				if (CarMode == 1 || (StartAsForkLift && !StartAsTruck))
				{
					transform.Find ("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist -= 0.5f;
					// Clamp: once below 25 the distance snaps to 25, or to 15 when a Roller, Paver
					// or Painter exists; e.g. at 15 a step gives 14.5, which resets to 25 and then
					// to 15, so the distance holds there.
					if (transform.Find ("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist < 25)
					{
						transform.Find ("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 25;
						if (GameObject.Find ("Roller(Clone)") || 
							GameObject.Find ("Paver(Clone)")  || 
							GameObject.Find ("Painter(Clone)"))
						{			
							transform.Find ("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 15;
						}
					}
				}
			}
		}
	}
	void Start ()
	{
	 
		// Reads the start vehicle before StartAsCar is forced true below, so a truck or fork-lift
		// start flag survives alongside it.
		CheckToStartAsVehicle ();

		// Per-level counters are reset before StartGame recounts the stars.
		saves.FlashBackUsed = false;
		saves.StarsCollected = 0;
		  
        PlayerPrefs.SetInt("ActivateFlashBack", 0);

        GameObject CarMaterials = GameObject.Find ("CAR_MATERIALS");

		GameSettings = GameObject.Find ("GAME_SETTINGS");
		LevelObjects = GameObject.Find ("LevelObjects");
			
		// FindGameObjectsWithTag sees only active objects, so this must run before
		// HideParkingSpots deactivates them; the array keeps the references so ShowParkingSpot can
		// turn one back on.
		ParkingSpotArray = GameObject.FindGameObjectsWithTag ("ParkingSpot");
		
		GameHasTraffic = GameSettings.GetComponent<GameSettings> ().Traffic;
		
		
        HasCar = true;
        CarMode = 1;
        StartAsCar = true;
        

        // The rest of setup runs in StartGame over several frames, and StartAFTERCOROUTINE is
        // called from its end.
        StartCoroutine (StartGame ());
    }

    void StartAFTERCOROUTINE()
    {
        // Keeps the game paused until StartCarFunction clears the flag.
        saves.Pause = true;

        GameObject MoneyLabel = GameObject.Find("MoneyLabel");
        MoneyLabel.GetComponent<UILabel>().text = saves.Money.ToString();

        GameObject LevelLabel = GameObject.Find("LevelLabel");
        // Pads single-digit levels to two characters, e.g. level 7 shows "07" and level 12 shows
        // "12".
        if (saves.current_lvl < 10)
        {
           LevelLabel.GetComponent<UILabel>().text = "0" + saves.current_lvl.ToString();
        }
        else
        {
           LevelLabel.GetComponent<UILabel>().text = saves.current_lvl.ToString();
        }

        saves.TotalLevelsPlayed += 1;
        saves.save_on_android();

        HasCar = true;
        CarMode = 1;
        StartAsCar = true;
        // The waypoints gathered here are the candidates CheckTraffic draws from.
        WaypointList = GameObject.FindGameObjectsWithTag("Waypoint");
        // Turns the vehicle's wheels and controls back on and releases the freeze and disabled
        // gravity set in StartGame.
        CarFunction(true);
        CameraFunction("Start");
    }

    public void ShowParkingSpot()
	{
		// Only the spot whose name matches the next parking is shown, e.g. level 3 with
		// TimesParked 0 wants "parking_spot_3_1"; with no match every spot stays hidden.
		for (int i =0; i < ParkingSpotArray.Length; i ++ )
		{

			if (ParkingSpotArray[i].name == "parking_spot_" + saves.current_lvl + "_" + (TimesParked + 1).ToString())
			{
				ParkingSpotArray[i].transform.Find("HIT1").GetComponent<BoxCollider>().enabled = true;
				ParkingSpotArray[i].transform.Find("HIT2").GetComponent<BoxCollider>().enabled = true;
				
				ParkingSpotArray[i].SetActive (true);
			}
		}
	}
	public void HideParkingSpots()
	{
		// Nothing is hidden when GAME_SETTINGS is missing or MakeSpotsVisible is set.
		if (GameSettings != null)
		{
		if (!GameSettings.GetComponent<GameSettings> ().MakeSpotsVisible)
			{
				for (int i =0; i < ParkingSpotArray.Length; i ++ )
				{
					
					ParkingSpotArray[i].transform.Find("HIT1").GetComponent<BoxCollider>().enabled = false;
					ParkingSpotArray[i].transform.Find("HIT2").GetComponent<BoxCollider>().enabled = false;
					ParkingSpotArray[i].SetActive (false);
				}
			}
		}
	}

	public void AddLevelObjects()
	{
		Debug.Log ("Levels/Level_" + saves.PlayArea + "/LevelObjects_" + saves.current_lvl);
		// The path uses saves.PlayArea to pick the folder and the level for the level's own
		// objects; the object is placed at the world origin.
		TempLevel =  (GameObject)Instantiate (Resources.Load ("Levels/Level_" + saves.PlayArea + "/LevelObjects_" + saves.current_lvl, typeof (GameObject)));
		TempLevel.transform.position = new Vector3 (0,0,0);
		
		
		if (Application.loadedLevelName == "GameLevel2")
		{
		}
	}

    private void SetCarPosition()
    {
        // Levels 1, 11 and 14 start on that level's spot 0; every other level starts where the
        // previous one ended, e.g. level 5 uses "parking_spot_4_2". GameObject.Find needs those
        // spots still active, so this runs before HideParkingSpots.
        if (saves.current_lvl == 1 || saves.current_lvl == 11 || saves.current_lvl == 14)
        {
            TempCar.transform.position = GameObject.Find("parking_spot_" + saves.current_lvl + "_" + 0).transform.position;
            // Only the yaw is copied from the spot; pitch and roll keep the vehicle's own values.
            Vector3 temp = TempCar.transform.rotation.eulerAngles;
            temp.y = GameObject.Find("parking_spot_" + saves.current_lvl + "_" + 0).transform.rotation.eulerAngles.y;
            TempCar.transform.eulerAngles = temp;
        }
        else
        {
            TempCar.transform.position = GameObject.Find("parking_spot_" + (saves.current_lvl - 1) + "_" + 2).transform.position;
            Vector3 temp = TempCar.transform.rotation.eulerAngles;
            temp.y = GameObject.Find("parking_spot_" + (saves.current_lvl - 1) + "_" + 2).transform.rotation.eulerAngles.y;
            TempCar.transform.eulerAngles = temp;
        }

    }
    
	public void SwitchCarMode (int num)
	{
		// CarMode is stored even when the requested vehicle is absent, and then nothing is turned
		// off or on; values outside 1 to 3 also change nothing else.
		CarMode = num;
		// Each branch first turns off the other vehicles flagged present, then turns on the chosen
		// one.
		if (CarMode == 1)
		{
			//CAR
			if (HasTruck)
			{
				TruckFunction (false);
			}
			if (HasForkLift)
			{
				ForkLiftFunction (false);
			}
			
			if (HasCar)
			{
				CarFunction (true);
			}
		}else if (CarMode == 2)
		{
			if (HasTruck)
			{
				//TRUCK
				if (HasCar)
				{
					CarFunction (false);
				}
				
				if (HasForkLift)
				{
					ForkLiftFunction (false);
				}
			
				if (HasTruck)
				{
					TruckFunction (true);
				}
			}
		}else if (CarMode == 3)
		{
			if (HasForkLift)
			{
				//FORKLIFT
				if (HasCar)
				{
					CarFunction (false);
				}
				
				if (HasTruck)
				{
					TruckFunction (false);
				}
				if (HasForkLift)
				{
					ForkLiftFunction (true);
				}
			}
		}
	}
	
	public void CarFunction (bool SET)
	{
		// TempCar is found again by the same level brackets StartGame spawned it with (1–7, 8–10,
		// 11–13, 14–16); above 16 it keeps its previous value.
		if (saves.current_lvl <= 7)
		{
			TempCar = GameObject.Find ("Excavator(Clone)");
		}
		else if (saves.current_lvl <= 10)
		{
			TempCar = GameObject.Find ("Roller(Clone)");
		}
		else if (saves.current_lvl <= 13)
		{
			TempCar = GameObject.Find ("Paver(Clone)");
		}
		else if (saves.current_lvl <= 16)
		{
			TempCar = GameObject.Find ("Painter(Clone)");
		}
		GameObject.Find ("Arrow").GetComponent<DirectionalArrow>().Choose();
		
		
		TempCar.transform.Find ("Wheel Hub Back Left").GetComponent<WheelCollider>().enabled = SET;
		TempCar.transform.Find ("Wheel Hub Back Right").GetComponent<WheelCollider>().enabled = SET;
		TempCar.transform.Find ("Wheel Hub Front Left").GetComponent<WheelCollider>().enabled = SET;
		TempCar.transform.Find ("Wheel Hub Front Right").GetComponent<WheelCollider>().enabled = SET;
		
		
		
		TempCar.transform.Find ("Wheel Hub Back Left").GetComponent<Wheel>().enabled = SET;
		TempCar.transform.Find ("Wheel Hub Back Right").GetComponent<Wheel>().enabled = SET;
		TempCar.transform.Find ("Wheel Hub Front Left").GetComponent<Wheel>().enabled = SET;
		TempCar.transform.Find ("Wheel Hub Front Right").GetComponent<Wheel>().enabled = SET;
		
		
		
		GameObject.Find ("Arrow").GetComponent<MeshRenderer>().enabled = SET;
		
		
		TempCar.GetComponent<CarController>().enabled = SET;
		TempCar.GetComponent<CarUserControl>().enabled = SET;
		TempCar.GetComponent<CarAudio>().enabled = SET;
		TempCar.GetComponent<ParkingSpot>().enabled = SET;
		
		
		// These two lines run for both values of SET, so turning the car off still leaves its body
		// unfrozen and under gravity.
		TempCar.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		
		TempCar.GetComponent<Rigidbody>().useGravity = true;
	}
	
	public void ForkLiftFunction (bool SET)
	{
		
		TempForkLift = GameObject.Find ("ForkLift_1(Clone)");
		
		if (SET)
		{
			// Detaches the fork lift from its parent before it gets its own physics body.
			TempForkLift.transform.parent = null;
			
			
			
			
			if (TempForkLift.GetComponent<Rigidbody>() == null)
			{
				TempForkLift.AddComponent<Rigidbody>();
			}
			CameraFunction ("Back");
		}else
		{
			// The body is removed while the fork lift is idle and added back on the next enable;
			// Destroy takes effect at the end of the frame.
			Destroy (TempForkLift.GetComponent<Rigidbody>());
		}
		TempForkLift.transform.Find ("Wheel Hub Back Left").GetComponent<WheelCollider>().enabled = SET;
		TempForkLift.transform.Find ("Wheel Hub Back Right").GetComponent<WheelCollider>().enabled = SET;
		TempForkLift.transform.Find ("Wheel Hub Front Left").GetComponent<WheelCollider>().enabled = SET;
		TempForkLift.transform.Find ("Wheel Hub Front Right").GetComponent<WheelCollider>().enabled = SET;
		
		
		
		TempForkLift.transform.Find ("Wheel Hub Back Left").GetComponent<Wheel>().enabled = SET;
		TempForkLift.transform.Find ("Wheel Hub Back Right").GetComponent<Wheel>().enabled = SET;
		TempForkLift.transform.Find ("Wheel Hub Front Left").GetComponent<Wheel>().enabled = SET;
		TempForkLift.transform.Find ("Wheel Hub Front Right").GetComponent<Wheel>().enabled = SET;
		
		
		
		TempForkLift.transform.Find ("Arrow").GetComponent<MeshRenderer>().enabled = SET;
		
		
		TempForkLift.GetComponent<CarController>().enabled = SET;
		TempForkLift.GetComponent<CarUserControl>().enabled = SET;
		TempForkLift.GetComponent<CarAudio>().enabled = SET;
		TempForkLift.GetComponent<ParkingSpot>().enabled = SET;
	}
	
	public void TruckFunction (bool SET)
	{
		// These lookups only ever set the Has flags; a missing Truck_1 leaves TempTruck as it was.
		if (GameObject.Find ("Trailer_1") != null)
		{
			HasTrailer = true;
			
			TempTrailer = GameObject.Find ("Trailer_1");
		}
		
		if (GameObject.Find ("Truck_1") != null)
		{
			HasTruck = true;
			TempTruck = GameObject.Find ("Truck_1");
		}
		
		if (SET)
		{
			// TempCar now points at the truck, so the camera and CheckTraffic's distance checks
			// follow it. TempCarMCS still holds the spawned vehicle, which is parented to the
			// trailer so it rides along. CameraFunction must come after this reassignment to
			// target the truck.
			TempCar = TempTruck;
		  
            TempCarMCS.transform.parent = TempTrailer.transform;
      
			CameraFunction ("Back");
		}
		
		TempTruck.GetComponent<CarController>().enabled = SET;
		TempTruck.GetComponent<CarUserControl>().enabled = SET;
		TempTruck.GetComponent<CarAudio>().enabled = SET;
		TempTruck.GetComponent<ParkingSpot>().enabled = SET;
		
		
		TempTruck.transform.Find ("Wheel Hub Back Left").GetComponent<WheelCollider>().enabled = SET;
		TempTruck.transform.Find ("Wheel Hub Back Right").GetComponent<WheelCollider>().enabled = SET;
		TempTruck.transform.Find ("Wheel Hub Front Left").GetComponent<WheelCollider>().enabled = SET;
		TempTruck.transform.Find ("Wheel Hub Front Right").GetComponent<WheelCollider>().enabled = SET;
		
		TempTruck.transform.Find ("Wheel Hub Back Left").GetComponent<Wheel>().enabled = SET;
		TempTruck.transform.Find ("Wheel Hub Back Right").GetComponent<Wheel>().enabled = SET;
		TempTruck.transform.Find ("Wheel Hub Front Left").GetComponent<Wheel>().enabled = SET;
		TempTruck.transform.Find ("Wheel Hub Front Right").GetComponent<Wheel>().enabled = SET;
		
		// A parked truck is kinematic and, further down, fully frozen; driving releases both.
		TempTruck.GetComponent<Rigidbody>().isKinematic = !SET;
		
		TempTruck.transform.Find ("Arrow").GetComponent<MeshRenderer>().enabled = SET;
		
		
		if (SET)
		{
			// The hinge is built only when driving, and it stays on the trailer afterwards.
			AttachTrailer ();
		}
		
		if (HasTrailer)
		{
			TempTrailer.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
			
			TempTrailer.GetComponent<Rigidbody>().isKinematic = !SET;
			// The ramp shows and collides only while the truck isn't driven; the trailer's front
			// wheels stay off in both states, so only its back wheels carry it.
			TempTrailer.transform.Find ("Ramp").GetComponent<MeshRenderer>().enabled = !SET;
			TempTrailer.transform.Find ("Ramp").GetComponent<BoxCollider>().enabled = !SET;
			TempTrailer.transform.Find ("Wheel Hub Back Left").GetComponent<WheelCollider>().enabled = SET;
			TempTrailer.transform.Find ("Wheel Hub Back Right").GetComponent<WheelCollider>().enabled = SET;
			TempTrailer.transform.Find ("Wheel Hub Front Left").GetComponent<WheelCollider>().enabled = false;
			TempTrailer.transform.Find ("Wheel Hub Front Right").GetComponent<WheelCollider>().enabled = false;
		
			TempTrailer.transform.Find ("Wheel Hub Back Left").GetComponent<Wheel>().enabled = SET;
			TempTrailer.transform.Find ("Wheel Hub Back Right").GetComponent<Wheel>().enabled = SET;
			TempTrailer.transform.Find ("Wheel Hub Front Left").GetComponent<Wheel>().enabled = false;
			TempTrailer.transform.Find ("Wheel Hub Front Right").GetComponent<Wheel>().enabled = false;
		}
		
		if (SET)
		{
			TempTruck.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		}else
		{
			TempTruck.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		}
	}
	
	
	
	public void CameraFunction (string dir, bool FirstSet = false)
	{
		// All three modes give 25; the Roller/Paver/Painter check at the end can lower it to 15.
		if (CarMode == 1) { 	transform.Find ("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 25; }
		
		if (CarMode == 2) {	transform.Find ("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 25; }
		
		if (CarMode == 3) {	transform.Find ("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 25; }
		
		
		transform.Find ("Car Camera Rig1").GetComponent<AutoCam> ().SetTarget (TempCar.transform);
		
		// FirstSet comes only from the "Start" path; it retargets to the truck or fork lift when
		// the level starts as one, and the fork lift wins if both flags are set.
		if (FirstSet)
		{
			if (StartAsTruck)
			{
				
				transform.Find ("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 25;
				transform.Find ("Car Camera Rig1").GetComponent<AutoCam> ().SetTarget (TempTruck.transform);
			}
			if (StartAsForkLift)
			{
				
				transform.Find ("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 25;
				transform.Find ("Car Camera Rig1").GetComponent<AutoCam> ().SetTarget (TempForkLift.transform);
			}
		}
		
		
		
		// Back and Front each set one HUD view flag and clear the other five; None clears all six;
		// any other string leaves them as they are.
		if (dir == "Back")
		{
			GameObject UIRoot = GameObject.Find ("UI Root");
			UIRoot.GetComponent<HUD_CameraScript>().GotoBack = true;
			UIRoot.GetComponent<HUD_CameraScript>().GotoFront = false;
			UIRoot.GetComponent<HUD_CameraScript>().GotoLeft = false;
			UIRoot.GetComponent<HUD_CameraScript>().GotoRight = false;
			UIRoot.GetComponent<HUD_CameraScript>().GotoTop = false;
			UIRoot.GetComponent<HUD_CameraScript>().GotoTrailerView = false;
		}
		if (dir == "Front")
		{
			GameObject UIRoot = GameObject.Find ("UI Root");
			UIRoot.GetComponent<HUD_CameraScript>().GotoBack = false;
			UIRoot.GetComponent<HUD_CameraScript>().GotoFront = true;
			UIRoot.GetComponent<HUD_CameraScript>().GotoLeft = false;
			UIRoot.GetComponent<HUD_CameraScript>().GotoRight = false;
			UIRoot.GetComponent<HUD_CameraScript>().GotoTop = false;
			UIRoot.GetComponent<HUD_CameraScript>().GotoTrailerView = false;
		}
		if (dir == "None")
		{
			GameObject UIRoot = GameObject.Find ("UI Root");
			UIRoot.GetComponent<HUD_CameraScript>	().GotoBack = false;
			UIRoot.GetComponent<HUD_CameraScript>().GotoFront = false;
			UIRoot.GetComponent<HUD_CameraScript>().GotoLeft = false;
			UIRoot.GetComponent<HUD_CameraScript>().GotoRight = false;
			UIRoot.GetComponent<HUD_CameraScript>().GotoTop = false;
			UIRoot.GetComponent<HUD_CameraScript>().GotoTrailerView = false;
		}
		
		if (dir == "Start")
		{
			// The recursive call clears the view flags and applies the FirstSet target; after it,
			// the start pivot angle is taken from the HUD's StartCamPosition.
			CameraFunction ("None", true);
			transform.Find ("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 25;
			transform.Find ("Car Camera Rig1").Find("Pivot").Find("Pivot").localEulerAngles
			=
			GameObject.Find ("UI Root").GetComponent<HUD_CameraScript>().StartCamPosition;
		}
		
		// Runs last, so it overrides every distance set above, in the recursive call as well.
		if (GameObject.Find ("Roller(Clone)") || 
			GameObject.Find ("Paver(Clone)")  || 
			GameObject.Find ("Painter(Clone)"))
		{
			transform.Find ("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 15;
		}
	
	}
	
	
	public void AttachTrailer ()
	{
		// TempTrailer itself is set only by TruckFunction, which calls this after finding it.
		if (TempTruck == null)
		{
			TempTruck = GameObject.Find ("Truck_1");
		}
		if (GameObject.Find ("Trailer_1") != null)
		{
			HasTrailer = true;
			
		}
		if (HasTrailer == true)
		{
			
			JointSpring spring = new JointSpring();
			// A near-zero spring and damper let the trailer swing almost freely about the vertical
			// axis, up to 90 degrees to either side of the truck.
			spring.spring = 0.0001f;
			spring.damper = 0.0001f;
			
			JointLimits limits = new JointLimits();
			limits.min = -90.0f;
			limits.max = +90.0f;
			
		
			
			// An existing hinge is reused, so repeated switches don't stack joints.
			if (TempTrailer.GetComponent<HingeJoint>() == null)
			{
				TempTrailer.AddComponent<HingeJoint>();
			}
			TempTrailer.GetComponent<HingeJoint>().connectedBody = TempTruck.GetComponent<Rigidbody>();
			TempTrailer.GetComponent<HingeJoint>().axis= Vector3.up;
			TempTrailer.GetComponent<HingeJoint>().useSpring= true;
			TempTrailer.GetComponent<HingeJoint>().spring = spring;
			TempTrailer.GetComponent<HingeJoint>().useLimits= true;
			TempTrailer.GetComponent<HingeJoint>().limits = limits;
		}	
	}
	
	public void CheckToStartAsVehicle ()
	{
		
		if (GameSettings == null)
		{
			GameSettings = GameObject.Find ("GAME_SETTINGS");
		}

        Debug.Log(saves.current_lvl - 1);
		// The row is the level minus one (level 1 reads row 0) and the column is TimesParked; a
		// value other than 1, 2 or 3 sets no flag.
		if (GameSettings.GetComponent<GameSettings> ().StartAsVehicle[saves.current_lvl - 1].v[TimesParked] == 1)
		{
			StartAsCar = true;
		}
		else if (GameSettings.GetComponent<GameSettings> ().StartAsVehicle[saves.current_lvl - 1].v [TimesParked] == 2)
		{
			StartAsTruck = true;
		}
        else if (GameSettings.GetComponent<GameSettings>().StartAsVehicle[saves.current_lvl - 1].v[TimesParked] == 3)
        {
            StartAsForkLift = true;
        }
		
	}
	
	public void StartCarFunction ()
	{
		SecToStart = 0;
		StartSwitch = false;
		GameObject.Find ("UI Root").GetComponent<HUD_CameraScript>().GotoStartBack = false;
		
		// A truck start comes before a fork-lift start; otherwise car mode is used.
		if (StartAsTruck)
		{
			SwitchCarMode (2);
		}else if (StartAsForkLift)
		{
			SwitchCarMode (3);
		}else
		{
			SwitchCarMode (1);
		}
		
		saves.Pause = false;
	}

  IEnumerator CheckTraffic()
  {
    // Candidate waypoints for this run; each one goes to at most one AI car.
    List<GameObject> InRangeList = new List<GameObject>();

    planes = GeometryUtility.CalculateFrustumPlanes(GameObject.Find("Main Camera").GetComponent<Camera>());

    foreach (GameObject wp in WaypointList)
    {

      Vector3 diff = wp.transform.position - TempCar.transform.position;
      // Without a trailer every waypoint counts as far from it.
      Vector3 trailerDiff = TempTrailer != null ? wp.transform.position - TempTrailer.transform.position : Vector3.positiveInfinity;


      float curDistance = diff.sqrMagnitude;
      float trailerDistance = trailerDiff.sqrMagnitude;
      // Squared distances avoid square roots: a waypoint must be within about 122 units of TempCar
      // (15000) and beyond about 26 units of the trailer (700). E.g. 100 units away gives 10000
      // and qualifies, while 130 gives 16900 and does not.
      if (curDistance < 15000 && trailerDistance > 700)
      {
        // Visible waypoints are skipped, so cars never appear in front of the camera.
        if (GeometryUtility.TestPlanesAABB(planes, wp.GetComponent<Renderer>().bounds))
        {
          continue;
        }
        else
        {
          InRangeList.Add(wp);
        }
      }
    }

    if (InRangeList.Count > 0)
    {

      foreach (GameObject ai in AI_Car_List)
      {
        if (InRangeList.Count > 0)
        {

          // AI cars the camera can see are left where they are.
          if (GeometryUtility.TestPlanesAABB(planes, ai.GetComponent<Renderer>().bounds))
          {
          }
          else
          {
            // Moves the hidden car to a random candidate, resets its driving state, turns it to
            // face opposite the waypoint's yaw, and removes that waypoint so no two cars land on
            // it.
            var ran = Random.Range(0, InRangeList.Count);

            ai.GetComponent<CarAI_Basic>().enabled = true;
            ai.GetComponent<CarAI_Basic>().Crashed = false;
            ai.GetComponent<CarAI_Basic>().Turning = false;
            ai.GetComponent<CarAI_Basic>().TurnedAmmount = 0;
            ai.GetComponent<CarAI_Basic>().dirNum = 0;
            ai.GetComponent<CarAI_Basic>().TakeWP = false;

            ai.GetComponent<CarAI_Basic>().tmp = InRangeList[ran].transform.rotation.eulerAngles;
            ai.transform.position = InRangeList[ran].transform.position;
            ai.transform.rotation = Quaternion.Euler(0, InRangeList[ran].transform.eulerAngles.y + 180, 0);
            InRangeList.RemoveAt(ran);
          }
          // One AI car per frame while candidates remain; once they run out, the loop finishes in
          // the same frame.
          yield return null;
        }
      }
    }
  }

  IEnumerator StartGame()
    {	
		// Waits one frame after Start before spawning.
		yield return null;
		// Forces a car start again, so a truck start still spawns the level's work vehicle;
		// StartAsTruck keeps its value for StartCarFunction.
		StartAsCar = true;
		CarMode = 1;
		HasCar = true;
		
		
		if (StartAsCar || StartAsTruck)
		{
            if (saves.current_lvl <= 7)
            {
                TempCar = (GameObject)Instantiate(Resources.Load("Cars/Excavator", typeof(GameObject)));
            }
            else if (saves.current_lvl <= 10)
            {
                TempCar = (GameObject)Instantiate(Resources.Load("Cars/Roller", typeof(GameObject)));
            }
            else if (saves.current_lvl <= 13)
            {
                TempCar = (GameObject)Instantiate(Resources.Load("Cars/Paver", typeof(GameObject)));
            }
            else if (saves.current_lvl <= 16)
            {
                TempCar = (GameObject)Instantiate(Resources.Load("Cars/Painter", typeof(GameObject)));
            }
            // The spawned vehicle is frozen without gravity until CarFunction(true) in
            // StartAFTERCOROUTINE releases it.
            TempCar.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
			
			TempCar.GetComponent<Rigidbody>().useGravity = false;
		}
		
		
		// Placement uses GameObject.Find on parking spots, so it must come before HideParkingSpots
		// below.
		SetCarPosition ();
		
		
		yield return new WaitForSeconds (1);
        TempCarMCS = TempCar;
       
        yield return null;
		AI_Car_List = GameObject.FindGameObjectsWithTag ("AI");
		yield return null;
		AddLevelObjects ();
		yield return new WaitForSeconds (0.25f);
		// Coins are counted after the level objects were created and a short wait; the count feeds
		// saves.TotalStars and the "0/N" label, since StarsCollected was reset in Start.
		TempCar.GetComponent<ParkingSpot>().CoinArray = GameObject.FindGameObjectsWithTag ("Coin");
		saves.TotalStars = TempCar.GetComponent<ParkingSpot>().CoinArray.Length;

		TempCar.GetComponent<ParkingSpot> ().StarsFound = TempCar.GetComponent<ParkingSpot>().CoinArray.Length;

		GameObject CollectedStars = GameObject.Find("CollectedStarsLabel");
		CollectedStars.GetComponent<UILabel>().text = saves.StarsCollected.ToString() + "/" + TempCar.GetComponent<ParkingSpot>().CoinArray.Length;
		
		yield return null;
		
		// Hides every spot, then shows only the next one a frame later.
		HideParkingSpots ();
		
		yield return null;
		ShowParkingSpot (); 
  
  
		// Starts the intro camera zoom handled in FixedUpdate.
		StartSwitch = true;
		
		StartAFTERCOROUTINE ();
				
		GameObject.Find ("NGUI_LoadingUP").GetComponent<LoadingScreen> ().OpenClose (1);
	}
}
