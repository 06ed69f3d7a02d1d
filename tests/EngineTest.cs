using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs on a fresh run of the engine stand-in with its own persistentDataPath, and can
/// read what the game logged.
/// </summary>
public abstract class EngineTest : IDisposable
{
	private readonly StringWriter log = new StringWriter();
	private readonly TextWriter console;
	protected readonly string dataPath;

	protected EngineTest()
	{
		EngineLoop.EndRun();
		dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Application.persistentDataPath = dataPath;
		// A new process starts with the code's default language.
		XpathHelper.language = "en";
		console = Console.Out;
		Console.SetOut(log);
	}

	public virtual void Dispose()
	{
		EngineLoop.EndRun();
		Console.SetOut(console);
		Directory.Delete(dataPath, true);
	}

	protected string Log
	{
		get { return log.ToString(); }
	}

	protected static void Frames(int count)
	{
		EngineLoop.RunFrames(count);
	}

	/// <summary>
	/// Boots the game as the start does: the startup scene and its object with FadingSequence and Main.
	/// </summary>
	protected static GameObject Boot()
	{
		return Host.Boot();
	}
}
