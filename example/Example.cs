// The program that plays the engine's part: it lays out a scene's objects as the engine would load them,
// runs the frame loop, presses what a player would press, and prints what the scripts did.
//   dotnet run --project example -- menu [key=value ...] [yes|no]
//   dotnet run --project example -- GameLevel current_lvl=<n> [Money=<m>] [truck|forklift]
using System;
using System.Linq;
using UnityEngine;

public static class Example
{
	/// <summary>
	/// args[0] names the scene, or menu when there is none. Any argument holding '=' becomes a
	/// PlayerPrefs string split at its first '=' only, so Money=a=b stores "a=b". The words yes,
	/// no, truck and forklift are flags read further down.
	/// </summary>
	public static void Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "menu";
		// Reset empties the object list, coroutines, assets and time but leaves PlayerPrefs alone;
		// they live in a file, so keys from earlier runs stay unless overwritten below.
		Engine.Reset(scene);
		// What the screens before this one would have left in PlayerPrefs.
		foreach (string[] pair in args.Where(a => a.Contains('=')).Select(a => a.Split('=', 2)))
			PlayerPrefs.SetString(pair[0], pair[1]);
		// The pref writes above must come first, because Awake handlers such as Save_score's read
		// PlayerPrefs as the scene is built. Only the exact name GameLevel plays a level; truck
		// wins over forklift when both are given, and otherwise the start vehicle is 1.
		if (scene == "GameLevel")
			PlayLevel(args.Contains("truck") ? 2 : args.Contains("forklift") ? 3 : 1);
		else
			PlayMenu(args.Contains("yes"), args.Contains("no"));
	}

	/// <summary>
	/// Components are added, and their Awake run, before the parent is set, so an Awake sees no
	/// parent. The child is made at the world origin and keeps that world position when parented: a
	/// parent at (40, 0, 10) gives it local (-40, 0, -10). It follows the parent only in later
	/// moves.
	/// </summary>
	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.parent = parent.transform;
		return go;
	}

	// A UI button: like the engine's event system, an exception in its handler is printed and play goes on.
	static void Button(string name, Action click)
	{
		// The press is printed before the handler runs, so anything the handler prints comes after
		// the name.
		Console.WriteLine("Pressed " + name);
		try { click(); }
		catch (Exception e) { Console.WriteLine(e.GetType().Name + " in the " + name + " button: " + e.Message); }
	}

	/// <summary>
	/// The MainCamera tag lets Camera.main find this camera; at (0, 5, 0) with no rotation it faces
	/// +z. FlareCamera has no tag and is found by name only.
	/// </summary>
	public static void Cameras()
	{
		GameObject main = new GameObject("Main Camera", typeof(Camera));
		main.tag = "MainCamera";
		main.transform.position = new Vector3(0, 5, 0);
		new GameObject("FlareCamera", typeof(Camera));
	}

	/// <summary>
	/// The panels and the clip are wired into LoadingScreen after its Awake has run, so they are in
	/// place from Start on. The Line child is assigned to no field. PlayMenu finds the overlay by
	/// the name NGUI_LoadingUP.
	/// </summary>
	public static LoadingScreen Overlay()
	{
		GameObject overlay = new GameObject("NGUI_LoadingUP", typeof(LoadingScreen), typeof(UIPanel));
		LoadingScreen loading = overlay.GetComponent<LoadingScreen>();
		Child(overlay, "Line", typeof(UITexture));
		loading.UpperScreen = Child(overlay, "UpperScreen", typeof(UITexture));
		loading.LowerScreen = Child(overlay, "LowerScreen", typeof(UITexture));
		loading.TransitionSound = new AudioClip { name = "Transition" };
		return loading;
	}

	public static void Menu()
	{
		Cameras();
		Overlay();
		// RategamePOP is a child of RateGame, so hiding either makes GameObject.Find miss it; that
		// is how PlayMenu tells whether the popup shows.
		Child(new GameObject("RateGame", typeof(RateGamePop)), "RategamePOP");
		GameObject car = Child(new GameObject("Platform", typeof(Rotate_platform)), "ShowcaseCar");
		// Slot 0 has only _MainTex and slot 1 also has _Cube; PlayMenu reads the paint from slot 0
		// and the cube texture from slot 1.
		car.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material("Paint", "_MainTex"), new Material("Chrome", "_MainTex", "_Cube") };
		RandomCarTexture paint = car.AddComponent<RandomCarTexture>();
		// Fills the fields Tex1 to Tex5 by name through reflection; if any is missing, GetField
		// gives null and SetValue throws.
		for (int i = 1; i <= 5; i++)
			typeof(RandomCarTexture).GetField("Tex" + i).SetValue(paint, new Texture2D { name = "Paint" + i });
		car.AddComponent<RenderCubemapReflection>();
		car.AddComponent<RandomYRotationCar>();
		new GameObject("Fan", typeof(RotatingScript));
		new GameObject("Sign", typeof(RotatingScript2));
		new GameObject("Globe", typeof(RotationArroundY));
		// The rock starts tilted 10 degrees on x and 5 on z, so the printed angles show whether
		// its script keeps those tilts.
		new GameObject("Rock", typeof(RandomYRotation)).transform.eulerAngles = new Vector3(10, 0, 5);
	}

	static void PlayMenu(bool yes, bool no)
	{
		Menu();
		LoadingScreen loading = GameObject.Find("NGUI_LoadingUP").GetComponent<LoadingScreen>();
		Transform upper = loading.UpperScreen.transform, car = GameObject.Find("ShowcaseCar").transform;
		Transform[] turning = new[] { "Platform", "Fan", "Sign", "Globe", "Rock" }.Select(n => GameObject.Find(n).transform).ToArray();
		// Waits at most 100 frames, 2 s of game time, for the upper panel to reach y 920.
		for (int i = 0; i < 100 && upper.localPosition.y < 920; i++)
			Engine.Step();
		Console.WriteLine("Overlay open: upper panel at y " + upper.localPosition.y + ", lower at y " + loading.LowerScreen.transform.localPosition.y
			+ ", textures shown: " + upper.GetComponent<UITexture>().enabled + ", panel shown: " + loading.GetComponent<UIPanel>().enabled
			+ ", FlareCamera on: " + GameObject.Find("FlareCamera").GetComponent<Camera>().enabled);
		RateGamePop rate = GameObject.Find("RateGame").GetComponent<RateGamePop>();
		// Find sees only objects active in the hierarchy, so false means the popup or its parent
		// is hidden.
		bool shown = GameObject.Find("RategamePOP") != null;
		Console.WriteLine("Rate popup shown: " + shown);
		if (shown && yes)
			Button("Yes", rate.RateNow);
		if (shown && no)
			Button("No thanks", rate.NoThanks);
		if (shown && (yes || no))
			Console.WriteLine("Rate popup shown after the answer: " + (GameObject.Find("RategamePOP") != null));
		// Going through Button means an exception in OpenClose is printed and the loop below still
		// runs.
		Button("Play (closes the overlay)", () => loading.OpenClose(2));
		// loading turns false once destroyed. A LoadLevel call destroys every scene object at the
		// end of its frame, so this stops within 150 frames (3 s).
		for (int i = 0; i < 150 && loading; i++)
			Engine.Step();
		// If the overlay survived, no LoadLevel happened. Otherwise loadedLevelName already gives
		// the new scene, which is set at that same frame end.
		Console.WriteLine(loading ? "No scene loaded; overlay closed, upper panel at y " + upper.localPosition.y : "Scene loaded: " + Application.loadedLevelName);
		// This still reads after a scene load: destroying a GameObject only flags it and its
		// components, which stay in its component list and reachable through held transforms.
		Material[] materials = car.GetComponent<Renderer>().sharedMaterials;
		Texture cube = materials[1].GetTexture("_Cube");
		Console.WriteLine("Car paint: " + materials[0].mainTexture.name + "; car heading " + car.eulerAngles.y
			+ "; reflection cube texture bound: " + (cube != null));
		foreach (Transform t in turning)
			Console.WriteLine(t.name + " angles " + t.eulerAngles);
	}

	/// <summary>
	/// Each hub gets a WheelCollider and a Wheel.
	/// </summary>
	static readonly string[] Hubs = { "Wheel Hub Back Left", "Wheel Hub Back Right", "Wheel Hub Front Left", "Wheel Hub Front Right" };
	/// <summary>
	/// The first four names get (Clone) from Instantiate of the Cars prefabs. Truck_1 is placed as
	/// is, and the forklift is built with the suffix already in its name. LevelVehicle searches
	/// only the first four.
	/// </summary>
	static readonly string[] Drivable = { "Excavator(Clone)", "Roller(Clone)", "Paver(Clone)", "Painter(Clone)", "Truck_1", "ForkLift_1(Clone)" };

	static GameObject WheelHubs(GameObject body)
	{
		foreach (string hub in Hubs)
			Child(body, hub, typeof(WheelCollider), typeof(Wheel));
		return body;
	}

	/// <summary>
	/// Hubs and the arrow are attached while the body is still at the origin, so a later Place
	/// carries them along.
	/// </summary>
	static GameObject Vehicle(string name, bool arrow)
	{
		GameObject vehicle = WheelHubs(new GameObject(name, typeof(Rigidbody), typeof(CarController), typeof(CarUserControl), typeof(CarAudio), typeof(ParkingSpot)));
		if (arrow)
			Child(vehicle, "Arrow", typeof(MeshRenderer));
		return vehicle;
	}

	/// <summary>
	/// Sets y to 0, the rotation to yaw only, and the tag. The yaw goes through the Euler wrap, so
	/// 400 is stored as 40 and -30 as 330.
	/// </summary>
	static GameObject Place(GameObject go, float x, float z, float yaw = 0, string tag = "Untagged")
	{
		go.transform.position = new Vector3(x, 0, z);
		go.transform.eulerAngles = new Vector3(0, yaw, 0);
		go.tag = tag;
		return go;
	}

	/// <summary>
	/// The GameLevel scene for the level that PlayerPrefs current_lvl names; startAs (2 truck, 3 forklift)
	/// is the vehicle that level's first parking starts as.
	/// </summary>
	public static MainCarScript GameLevel(int startAs)
	{
		// Defaults to level 1 when the key is missing or is not a number.
		int level = PlayerPrefs.GetInt("current_lvl", 1);
		GameSettings settings = new GameObject("GAME_SETTINGS", typeof(GameSettings)).GetComponent<GameSettings>();
		settings.Traffic = true;
		// There is one entry per level 1 to 16, at index level minus one, each with three starts.
		// Only the current level's first start takes startAs: level 5 with truck gives entry 4 =
		// {2, 1, 1}, and all others get {1, 1, 1}. A level outside 1 to 16 matches none.
		settings.StartAsVehicle = Enumerable.Range(1, 16).Select(l => new GameSettings.StartVehicles { v = new[] { l == level ? startAs : 1, 1, 1 } }).ToArray();
		new GameObject("UI Root", typeof(HUD_CameraScript)).GetComponent<HUD_CameraScript>().StartCamPosition = new Vector3(20, 0, 0);
		foreach (string label in new[] { "MoneyLabel", "LevelLabel", "CollectedStarsLabel" })
			new GameObject(label, typeof(UILabel));
		new GameObject("Arrow", typeof(DirectionalArrow), typeof(MeshRenderer));
		new GameObject("LevelObjects");
		new GameObject("CAR_MATERIALS");
		for (int l = 1; l <= 16; l++)
			for (int k = 0; k < 3; k++)
			{
				// This makes 48 spots. x runs from -30 to 30 in steps of 4, z is -6, 0 or 6, and
				// yaw is (20l + 45k) mod 360. For example, l 3 and k 2 give x -22, z 6 and yaw
				// 150.
				GameObject spot = Place(new GameObject("parking_spot_" + l + "_" + k), l * 4 - 34, k * 6 - 6, (l * 20 + k * 45) % 360, "ParkingSpot");
				Child(spot, "HIT1", typeof(BoxCollider));
				Child(spot, "HIT2", typeof(BoxCollider));
			}
		Cameras();
		Overlay();

		GameObject manager = new GameObject("MainCarScript");
		// MainCarScript's Awake runs here, before saves, the rig and the vehicle fields are set;
		// they are in place by its Start in the first Engine.Step.
		MainCarScript game = manager.AddComponent<MainCarScript>();
		// Save_score's Awake reads current_lvl, PlayArea, Money and levelsplayed now, so Main's
		// key=value writes are already in them.
		game.saves = manager.AddComponent<Save_score>();
		GameObject rig = Child(manager, "Car Camera Rig1", typeof(AutoCam), typeof(ProtectCameraFromWallClip));
		Child(Child(rig, "Pivot"), "Pivot");

		// The scene's saved values.
		game.HasTruck = true;
		// The truck is always present, with an arrow child; the forklift only when starting as
		// one.
		game.TempTruck = Place(Vehicle("Truck_1", true), 40, 10);
		// Trailer_1 gets wheels and a Ramp but no HingeJoint; PlayLevel reports whatever joint it
		// carries after each Space press.
		Child(Place(WheelHubs(new GameObject("Trailer_1", typeof(Rigidbody))), 40, 0), "Ramp", typeof(MeshRenderer), typeof(BoxCollider));
		if (startAs == 3)
		{
			game.HasForkLift = true;
			game.TempForkLift = Place(Vehicle("ForkLift_1(Clone)", true), -40, 0);
		}

		// Traffic: the camera at (0, 5, 0) looks along +z.
		foreach (GameObject ai in new[] { Place(new GameObject("AI_1"), -200, -200), Place(new GameObject("AI_2"), 200, -200), Place(new GameObject("AI_Seen"), 0, 40) })
		{
			ai.tag = "AI";
			ai.AddComponent<MeshRenderer>();
			ai.AddComponent<CarAI_Basic>();
		}
		// Two waypoints sit behind at z -70 with yaws 90 and 30, one is ahead at z 70, and one is
		// behind at z -400, within the 1000 far clip distance.
		foreach (GameObject wp in new[] { Place(new GameObject("WP_Behind_1"), -20, -70, 90), Place(new GameObject("WP_Behind_2"), 20, -70, 30), Place(new GameObject("WP_Seen"), 0, 70), Place(new GameObject("WP_Far"), 0, -400) })
		{
			wp.tag = "Waypoint";
			wp.AddComponent<MeshRenderer>();
		}

		// Each prefab is built in the scene with its Awake already run. Register then takes it
		// out, so Find and the frame loop skip it. Resources.Load hands back this same object.
		foreach (string car in new[] { "Excavator", "Roller", "Paver", "Painter" })
			Resources.Register("Cars/" + car, Vehicle(car, false));
		// Level l's set holds l Star children tagged Coin, one for level 1 up to sixteen for level
		// 16. Every set is registered under Level_1.
		for (int l = 1; l <= 16; l++)
		{
			GameObject objects = new GameObject("LevelObjects_" + l);
			for (int s = 0; s < l; s++)
				Child(objects, "Star", typeof(MeshRenderer)).tag = "Coin";
			Resources.Register("Levels/Level_1/LevelObjects_" + l, objects);
		}
		return game;
	}

	/// <summary>
	/// Returns the first active Excavator, Roller, Paver or Painter clone, in that order, or null
	/// when none is found.
	/// </summary>
	public static GameObject LevelVehicle() { return Drivable.Take(4).Select(GameObject.Find).FirstOrDefault(g => g != null); }

	/// <summary>The vehicles whose controls are on.</summary>
	public static string Controls()
	{
		// Lists, in Drivable order, each active vehicle whose CarController is enabled; gives an
		// empty string when there is none.
		return string.Join(", ", Drivable.Select(GameObject.Find).Where(g => g != null && g.GetComponent<CarController>().enabled).Select(g => g.name));
	}

	static void PlayLevel(int startAs)
	{
		MainCarScript game = GameLevel(startAs);
		// Taken before any frame, so only AI cars active now are tracked, and their current
		// positions are the baseline for movement.
		GameObject[] traffic = GameObject.FindGameObjectsWithTag("AI");
		Vector3[] before = traffic.Select(ai => ai.transform.position).ToArray();
		// Waits up to 500 frames, 10 s of game time, for StartSwitch.
		for (int i = 0; i < 500 && !game.StartSwitch; i++)
			Engine.Step();
		GameObject vehicle = LevelVehicle(), trailer = GameObject.Find("Trailer_1");
		Transform rig = game.transform.Find("Car Camera Rig1");
		// Matches the spot within 0.1 units of the vehicle, a squared distance under 0.01.
		GameObject spot = game.ParkingSpotArray.FirstOrDefault(s => (s.transform.position - vehicle.transform.position).sqrMagnitude < 0.01f);
		Console.WriteLine("Vehicle " + vehicle.name + " at " + vehicle.transform.position + " heading " + vehicle.transform.eulerAngles.y + ", on " + spot.name);
		Console.WriteLine("Level objects " + game.TempLevel.name + "; labels: money " + GameObject.Find("MoneyLabel").GetComponent<UILabel>().text
			+ ", level " + GameObject.Find("LevelLabel").GetComponent<UILabel>().text + ", stars " + GameObject.Find("CollectedStarsLabel").GetComponent<UILabel>().text);
		Console.WriteLine("Spots shown: " + Shown(game) + "; arrow target: " + GameObject.Find("Arrow").GetComponent<DirectionalArrow>().Target.name);
		Console.WriteLine("Camera target: " + rig.GetComponent<AutoCam>().Target.name + ", distance " + rig.GetComponent<ProtectCameraFromWallClip>().originalDist
			+ "; paused: " + game.saves.Pause + "; levelsplayed: " + PlayerPrefs.GetInt("levelsplayed"));

		// Waits up to another 500 frames for GotoStartBack.
		for (int i = 0; i < 500 && !GameObject.Find("UI Root").GetComponent<HUD_CameraScript>().GotoStartBack; i++)
			Engine.Step();
		Console.WriteLine("Intro done, camera distance " + rig.GetComponent<ProtectCameraFromWallClip>().originalDist);
		Button("Start", game.StartCarFunction);
		Console.WriteLine("Controls on: " + Controls() + "; paused: " + game.saves.Pause);
		for (int press = 0; press < 2; press++)
		{
			Engine.Press(KeyCode.Space);
			// Read in the frame's Update, acted on in the next fixed step.
			Engine.Step();
			// The first Step makes the pressed key current and clears it at its end, so this
			// second Step runs with no key down.
			Engine.Step();
			HingeJoint hinge = trailer.GetComponent<HingeJoint>();
			Transform parent = LevelVehicle().transform.parent;
			Console.WriteLine("Space: mode " + game.CarMode + ", controls on: " + Controls() + ", vehicle's parent: " + (parent == null ? "none" : parent.name)
				+ ", trailer hinged to: " + (hinge == null ? "nothing" : hinge.connectedBody.gameObject.name) + ", camera target: " + rig.GetComponent<AutoCam>().Target.name);
		}

		// Steps until any AI car has left its start, or game time reaches 30 s (frame 1500). The
		// indexed Where pairs each car with its own start position.
		while (Time.time < 30 && !traffic.Where((ai, i) => (ai.transform.position - before[i]).sqrMagnitude > 0).Any())
			Engine.Step();
		Console.WriteLine("Traffic, " + Time.time.ToString("0.00") + " s into the level:");
		for (int i = 0; i < traffic.Length; i++)
			Console.WriteLine("  " + traffic[i].name + ((traffic[i].transform.position - before[i]).sqrMagnitude > 0 ? " moved to " + traffic[i].transform.position + " heading " + traffic[i].transform.eulerAngles.y : " stayed at " + before[i]));

		// Acts as one finished parking: the counter is set to 1, then the spots are hidden and the
		// next one shown.
		game.TimesParked = 1;
		game.HideParkingSpots();
		game.ShowParkingSpot();
		Console.WriteLine("Parked once; spots shown: " + Shown(game));
	}

	/// <summary>The parking spots shown.</summary>
	public static string Shown(MainCarScript game) { return string.Join(", ", game.ParkingSpotArray.Where(s => s.activeSelf).Select(s => s.name)); }
}
