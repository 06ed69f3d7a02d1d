// The start: does the engine's part and no more. It loads the startup scene, creates the startup
// object with FadingSequence and Main, as the scene holds them, and runs frames of the engine
// stand-in's loop. The log goes to the console.
using UnityEngine;

public static class Host
{
	public const string StartupScene = "MainMenu";

	/// <summary>
	/// Loads the startup scene and creates its object; Main.Awake builds the game's services.
	/// </summary>
	public static GameObject Boot()
	{
		Application.LoadLevel(StartupScene);
		GameObject startup = new GameObject("Main");
		startup.AddComponent<FadingSequence>();
		startup.AddComponent<Main>();
		return startup;
	}

	public static void Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 90;
		Boot();
		EngineLoop.RunFrames(frames);
	}
}
