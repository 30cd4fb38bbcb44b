/*
 * Tests that drive the GameLevel scene through the Play helpers and check what a level sets up and
 * how the player's inputs change it. Each test starts from Play.Level or Play.Reset, which clear
 * the scene, time and stored preferences, so no test depends on another. Helpers here look objects
 * up by scene name, press start or space and step frames. The asserts read names, positions,
 * angles and labels straight from the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Reads the text of the UILabel on the named scene object. Find returns null when no object
	/// has that name, and this then throws.
	/// </summary>
	static string Label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }
	/// <summary>
	/// Fetches the wall-clip component on the camera rig under the game object, so a test can read
	/// the camera distance the level chose.
	/// </summary>
	static ProtectCameraFromWallClip Camera(MainCarScript game) { return game.transform.Find("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>(); }

	[Fact]
	public void J3_LevelStartsOnThePreviousLevelsLastSpotWithItsOwnObjects()
	{
		MainCarScript game = Play.Level(3);
		GameObject vehicle = Example.LevelVehicle();
		Transform spot = game.ParkingSpotArray.Single(s => s.name == "parking_spot_2_2").transform;
		Assert.Equal("Excavator(Clone)", vehicle.name);
		// A squared distance of exactly zero requires the vehicle to sit precisely on the spot,
		// not merely near it.
		Assert.Equal(0, (vehicle.transform.position - spot.position).sqrMagnitude);
		Assert.Equal(spot.eulerAngles.y, vehicle.transform.eulerAngles.y);
		Assert.Equal("LevelObjects_3(Clone)", game.TempLevel.name);
		Assert.Equal("03", Label("LevelLabel"));
		Assert.Equal("0/3", Label("CollectedStarsLabel"));
		// Level 3 starts on spot 2_2, where level 2 ends. Its target is the first spot of level 3,
		// which is both the shown spot and the arrow's target.
		Assert.Equal("parking_spot_3_1", Example.Shown(game));
		Assert.Equal("parking_spot_3_1", GameObject.Find("Arrow").GetComponent<DirectionalArrow>().Target.name);
		Assert.Same(vehicle.transform, game.transform.Find("Car Camera Rig1").GetComponent<AutoCam>().Target);
		// The level waits paused until start is pressed. Play.Level cleared the preferences, so
		// this one level makes the played count 1.
		Assert.True(game.saves.Pause);
		Assert.Equal(1, PlayerPrefs.GetInt("levelsplayed"));
	}

	[Fact]
	public void J3_FirstLevelOfAVehicleStartsOnItsOwnSpotWithACloseCamera()
	{
		MainCarScript game = Play.Level(11);
		GameObject vehicle = Example.LevelVehicle();
		Assert.Equal("Paver(Clone)", vehicle.name);
		Assert.Equal(0, (vehicle.transform.position - game.ParkingSpotArray.Single(s => s.name == "parking_spot_11_0").transform.position).sqrMagnitude);
		// Level 11 is the paver's first level, so it starts on spot 11_0 rather than on a previous
		// level's last spot, with a camera distance of 15.
		Assert.Equal(15, Camera(game).originalDist);
	}

	static void PressStart(MainCarScript game)
	{
		HUD_CameraScript hud = GameObject.Find("UI Root").GetComponent<HUD_CameraScript>();
		// Frames are stepped until the HUD raises its start flag, and their printed output is
		// discarded. The start call must then clear the flag.
		Play.Printed(() => { while (!hud.GotoStartBack) Engine.Step(); });
		game.StartCarFunction();
		Assert.False(hud.GotoStartBack);
	}

	[Fact]
	public void J4_StartDrivesTheStartingVehicle()
	{
		MainCarScript game = Play.Level(3);
		PressStart(game);
		Assert.False(game.saves.Pause);
		Assert.Equal("Excavator(Clone)", Example.Controls());

		// The second argument picks the vehicle to start as, and 2 starts in the truck.
		game = Play.Level(3, 2);
		PressStart(game);
		Assert.False(game.saves.Pause);
		Assert.Equal("Truck_1", Example.Controls());
	}

	static void Space()
	{
		Engine.Press(KeyCode.Space);
		// Two frames run after the key press, so the switch has been handled before the asserts
		// read the scene.
		Play.Frames(2);
	}

	[Fact]
	public void J5_SpaceSwitchesToTheTruckCarryingTheVehicleAndBack()
	{
		MainCarScript game = Play.Level(3);
		PressStart(game);
		Space();
		GameObject trailer = GameObject.Find("Trailer_1");
		Assert.Equal(2, game.CarMode);
		Assert.Equal("Truck_1", Example.Controls());
		// Taking the truck hinges the trailer to the truck's rigidbody and parents the level
		// vehicle to the trailer, so the vehicle rides along.
		Assert.Same(GameObject.Find("Truck_1").GetComponent<Rigidbody>(), trailer.GetComponent<HingeJoint>().connectedBody);
		Assert.Same(trailer.transform, Example.LevelVehicle().transform.parent);
		Space();
		Assert.Equal(1, game.CarMode);
		Assert.Equal("Excavator(Clone)", Example.Controls());

		// Starting as 3 makes space switch to the forklift, with car mode 3.
		game = Play.Level(3, 3);
		PressStart(game);
		Space();
		Assert.Equal(3, game.CarMode);
		Assert.Equal("ForkLift_1(Clone)", Example.Controls());

		// A later level's vehicle rides too, and the trailer keeps one hinge however often the truck is taken.
		game = Play.Level(9);
		PressStart(game);
		Space();
		// Three presses go truck, vehicle, truck, so the trailer is hinged twice, yet exactly one
		// hinge may remain.
		Space();
		Space();
		trailer = GameObject.Find("Trailer_1");
		Assert.Equal("Truck_1", Example.Controls());
		Assert.Same(trailer.transform, Example.LevelVehicle().transform.parent);
		Assert.Single(trailer.transform.GetComponentsInChildren<HingeJoint>());
	}

	[Fact]
	public void J6_TrafficMovesHiddenCarsOntoHiddenWaypointsNearby()
	{
		Play.Level(3);
		// Play.Level already stepped some frames, so this steps only the rest up to frame 120. If
		// set-up took 40 frames, 80 more run.
		Play.Frames(120 - Time.frameCount);
		Transform hidden = GameObject.Find("AI_1").transform;
		// The hidden car must stand exactly on one of the two hidden waypoints. Single fails if it
		// stands on neither or on both.
		Transform waypoint = new[] { "WP_Behind_1", "WP_Behind_2" }.Select(n => GameObject.Find(n).transform).Single(w => (w.position - hidden.position).sqrMagnitude == 0);
		// The car faces opposite to the waypoint. A waypoint at 270 degrees gives (270 + 180) %
		// 360 = 90.
		Assert.Equal((waypoint.eulerAngles.y + 180) % 360, hidden.eulerAngles.y);
		Assert.Equal(0, (GameObject.Find("AI_Seen").transform.position - new Vector3(0, 0, 40)).sqrMagnitude);
	}

	[Fact]
	public void J7_SpotsStayShownWhenMadeVisible()
	{
		Play.Reset("GameLevel");
		PlayerPrefs.SetInt("current_lvl", 3);
		// The level is built directly rather than through Play.Level, so the settings flag is set
		// before any frame is stepped.
		MainCarScript game = Example.GameLevel(1);
		GameObject.Find("GAME_SETTINGS").GetComponent<GameSettings>().MakeSpotsVisible = true;
		Play.Frames(120);
		// All 48 spots must still be active after 120 frames, so nothing hides them again once
		// they are shown.
		Assert.Equal(48, game.ParkingSpotArray.Count(s => s.activeSelf));
	}
}
