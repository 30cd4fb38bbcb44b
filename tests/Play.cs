using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is global.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	/// <summary>A new empty scene, time 0 and no PlayerPrefs.</summary>
	public static void Reset(string scene)
	{
		Engine.Reset(scene);
		PlayerPrefs.DeleteAll();
	}

	/// <summary>Runs the action and returns what it printed.</summary>
	public static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { action(); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	public static string Frames(int count)
	{
		return Printed(() => { for (int i = 0; i < count; i++) Engine.Step(); });
	}

	/// <summary>The GameLevel scene for the level, run until its set-up is done.</summary>
	public static MainCarScript Level(int level, int startAs = 1)
	{
		Reset("GameLevel");
		PlayerPrefs.SetInt("current_lvl", level);
		MainCarScript game = Example.GameLevel(startAs);
		Printed(() => { while (!game.StartSwitch && Time.frameCount < 500) Engine.Step(); });
		return game;
	}
}
