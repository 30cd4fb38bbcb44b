/*
 * Tests for the menu scene and the loading overlay that moves between scenes, along with the rate
 * popup, car reflections, paint, headings and turning decorations. Most tests start with
 * Play.Reset, set the preferences the scene reads before Example.Menu builds it, and then step
 * frames. They check the scene or the text printed while those frames ran. The rate popup tests
 * relaunch through Engine.Reset alone, skipping the PlayerPrefs.DeleteAll that Play.Reset adds, so
 * counts stored by one launch carry to the next.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// The overlay is looked up afresh each time because a scene load can remove it. Find then
	/// returns null and this throws.
	/// </summary>
	static LoadingScreen Overlay() { return GameObject.Find("NGUI_LoadingUP").GetComponent<LoadingScreen>(); }

	[Fact]
	public void J1_OverlayOpensInTheMenuAndStaysClosedInAGameLevel()
	{
		Play.Reset("menu");
		Example.Menu();
		Play.Frames(60);
		LoadingScreen loading = Overlay();
		// In the menu the upper screen rests at y 920 with its texture and panel off. In a
		// GameLevel it ends at 230 instead.
		Assert.Equal(920, loading.UpperScreen.transform.localPosition.y);
		Assert.False(loading.UpperScreen.GetComponent<UITexture>().enabled);
		Assert.False(loading.GetComponent<UIPanel>().enabled);
		Assert.True(GameObject.Find("FlareCamera").GetComponent<Camera>().enabled);

		Play.Reset("GameLevel");
		Example.Cameras();
		loading = Example.Overlay();
		Play.Frames(60);
		Assert.Equal(230, loading.UpperScreen.transform.localPosition.y);
		Assert.False(GameObject.Find("FlareCamera").GetComponent<Camera>().enabled);
	}

	/// <summary>
	/// Lets the overlay settle for 60 frames, calls OpenClose(2) and returns what the next 60
	/// frames printed, which is where a scene load and an ad request appear.
	/// </summary>
	static string OpenThenClose(LoadingScreen loading)
	{
		Play.Frames(60);
		loading.OpenClose(2);
		return Play.Frames(60);
	}

	[Fact]
	public void J2_ClosingLoadsTheChosenSceneWithAnAd()
	{
		Play.Reset("menu");
		PlayerPrefs.SetInt("LoadSceneNumber", 3);
		Example.Menu();
		// LoadSceneNumber 3 selects GameLevel. Closing requests and logs an ad, and the overlay is
		// no longer found in the new scene.
		string printed = OpenThenClose(Overlay());
		Assert.Equal("GameLevel", Application.loadedLevelName);
		Assert.Contains("Interstitial ad asked for", printed);
		Assert.Contains("Analytics event Advertisement / Admob Call", printed);
		Assert.Null(GameObject.Find("NGUI_LoadingUP"));
	}

	[Fact]
	public void J2_AnUnknownSceneNumberLoadsNothingAndDisableAdsSkipsTheAd()
	{
		Play.Reset("menu");
		PlayerPrefs.SetInt("LoadSceneNumber", 10);
		Example.Menu();
		LoadingScreen loading = Overlay();
		Assert.DoesNotContain("Loading scene", OpenThenClose(loading));
		// A Unity object tests false once destroyed, so this checks the overlay survives number 10
		// loading no scene. It stops at y 236 with its texture on.
		Assert.True(loading);
		Assert.Equal(236, loading.UpperScreen.transform.localPosition.y);
		Assert.True(loading.UpperScreen.GetComponent<UITexture>().enabled);

		Play.Reset("menu");
		PlayerPrefs.SetInt("LoadSceneNumber", 4);
		// Number 4 loads the scene stored under PreviousScene, and DisableAds 1 suppresses the ad
		// request.
		PlayerPrefs.SetString("PreviousScene", "Shop");
		PlayerPrefs.SetInt("DisableAds", 1);
		Example.Menu();
		string printed = OpenThenClose(Overlay());
		Assert.Equal("Shop", Application.loadedLevelName);
		Assert.DoesNotContain("ad asked for", printed);
	}

	/// <summary>
	/// Relaunches the scene while keeping preferences, then reports whether the popup exists after
	/// one frame.
	/// </summary>
	static bool Launch(string scene)
	{
		Engine.Reset(scene);
		Example.Menu();
		Play.Frames(1);
		return GameObject.Find("RategamePOP") != null;
	}

	[Fact]
	public void J8_RatePopupShowsEverySecondMenuLaunchUntilRated()
	{
		Play.Reset("menu");
		// The popup appears on every second menu launch. NoThanks closes it but keeps that rhythm,
		// while RateNow stops it for every later launch.
		Assert.False(Launch("menu"));
		Assert.True(Launch("menu"));
		RateGamePop rate = GameObject.Find("RateGame").GetComponent<RateGamePop>();
		Assert.Contains("Rategame / Pressed: NoThanks", Play.Printed(rate.NoThanks));
		Assert.Null(GameObject.Find("RategamePOP"));
		Assert.False(Launch("menu"));
		Assert.True(Launch("menu"));
		string printed = Play.Printed(GameObject.Find("RateGame").GetComponent<RateGamePop>().RateNow);
		Assert.Contains("Opening URL market://details?id=" + Application.bundleIdentifier, printed);
		Assert.Contains("Rategame / Pressed: Yes", printed);
		Assert.False(Launch("menu"));
		Assert.False(Launch("menu"));
	}

	[Fact]
	public void J8_RatePopupShowsElsewhereAfterThreeLevels()
	{
		Play.Reset("level_selection");
		PlayerPrefs.SetInt("levelsplayed", 2);
		Assert.False(Launch("level_selection"));
		PlayerPrefs.SetInt("levelsplayed", 3);
		Assert.True(Launch("level_selection"));
		// Three played levels bring up the popup in level selection and reset the count to 0, so
		// the next launch shows nothing.
		Assert.Equal(0, PlayerPrefs.GetInt("levelsplayed"));
		Assert.False(Launch("level_selection"));
	}

	static RenderCubemapReflection Reflection() { return GameObject.Find("ShowcaseCar").GetComponent<RenderCubemapReflection>(); }
	/// <summary>
	/// Reads the _Cube texture of the car's second material, where the reflection cubemap is set.
	/// </summary>
	static Texture Cube() { return GameObject.Find("ShowcaseCar").GetComponent<Renderer>().sharedMaterials[1].GetTexture("_Cube"); }

	[Fact]
	public void J9_ReflectionsRenderOnceThenPerFrameAndRegenerate()
	{
		Play.Reset("menu");
		PlayerPrefs.SetInt("HighQualityCars", 1);
		Example.Menu();
		string printed = Play.Frames(5);
		// With CreateOnce left on, five frames give exactly one render, and it covers all six
		// faces: mask 63 sets bits 0 to 5.
		Assert.Single(printed.Split('\n'), l => l.Contains("Rendered cube faces"));
		Assert.Contains("mask 63", printed);
		RenderTexture cube = Assert.IsType<RenderTexture>(Cube());
		Assert.True(cube.isCubemap);

		Reflection().CreateOnce = false;
		Reflection().oneFacePerFrame = true;
		for (int i = 0; i < 6; i++)
			Assert.Contains("mask " + (1 << (Time.frameCount % 6)) + "\n", Play.Frames(1).Replace("\r", ""));
		Reflection().oneFacePerFrame = false;
		Assert.Contains("mask 63", Play.Frames(1));

		Assert.Contains("mask 63", Play.Printed(Reflection().Regenerate));
		// Regenerate renders all six faces into a new texture, which replaces the old one on the
		// material.
		Assert.NotSame(cube, Cube());
	}

	[Fact]
	public void J9_ReflectionsAreOffWithoutHighQualityCars()
	{
		Play.Reset("menu");
		PlayerPrefs.SetInt("HighQualityCars", 0);
		Example.Menu();
		Assert.DoesNotContain("Rendered cube faces", Play.Frames(5));
		Assert.False(Reflection().enabled);
		// Without high-quality cars the component is disabled and no cube texture is set.
		Assert.Null(Cube());
	}

	[Fact]
	public void J10_TheCarGetsOneOfTheFivePaints()
	{
		Play.Reset("menu");
		Example.Menu();
		Play.Frames(1);
		Texture paint = GameObject.Find("ShowcaseCar").GetComponent<Renderer>().material.mainTexture;
		// Any of the five paints passes, so only membership is checked.
		Assert.Contains(paint.name, new[] { "Paint1", "Paint2", "Paint3", "Paint4", "Paint5" });
	}

	[Fact]
	public void J11_RandomHeadingsKeepTheTiltAndTurnCarsHalfway()
	{
		Play.Reset("menu");
		Example.Menu();
		Play.Frames(1);
		Vector3 rock = GameObject.Find("Rock").transform.eulerAngles;
		// The rock's tilt stays at x 10 and z 5, and its heading is a whole degree from 0 to 359.
		// The showcase car's heading is only 0 or 180.
		Assert.Equal(10, rock.x, 3);
		Assert.Equal(5, rock.z, 3);
		Assert.InRange(rock.y, 0, 359);
		Assert.Equal(System.Math.Floor(rock.y), rock.y);
		Assert.Contains(GameObject.Find("ShowcaseCar").transform.eulerAngles.y, new[] { 0f, 180f });
	}

	[Fact]
	public void J12_DecorationsTurn()
	{
		Play.Reset("menu");
		Example.Menu();
		Play.Frames(50);
		// After 50 frames each decoration has reached a fixed angle, checked to two decimal
		// places, which ties these values to the frame count.
		Assert.Equal(15, GameObject.Find("Platform").transform.eulerAngles.y, 2);
		Assert.Equal(100, GameObject.Find("Fan").transform.eulerAngles.z, 2);
		Assert.Equal(310, GameObject.Find("Sign").transform.eulerAngles.z, 2);
		Assert.Equal(50, GameObject.Find("Globe").transform.eulerAngles.y, 2);
	}
}
