using UnityEngine;
using System.Collections;

/// <summary>
/// A scripted scene that takes over the camera. GameplayCam starts it with Play and learns of its
/// end through OnFinish, which Stop raises: a scene stops itself when it has played (often through
/// Wait), or GameplayCam stops it when the player skips it. Subclasses set up their objects in
/// Awake and extend Play and Stop.
/// </summary>
public class Cutscene : MonoBehaviour
{
	public delegate void CutsceneEvent();

	/// <summary>
	/// Raised when the scene stops.
	/// </summary>
	public CutsceneEvent OnFinish;

	/// <summary>
	/// Whether the player may skip the scene; GameplayCam makes boss-defeat scenes unskippable.
	/// </summary>
	public bool isSkippable = true;

	protected bool isPlaying;

	protected virtual void Awake()
	{
		isPlaying = false;
	}

	public virtual void Play()
	{
		isPlaying = true;
	}

	/// <summary>
	/// Ends the scene and raises OnFinish, also for a scene skipped before it began to play (during
	/// GameplayCam's fade into it), so whoever waits for its end goes on.
	/// </summary>
	public virtual void Stop()
	{
		isPlaying = false;
		if (OnFinish != null)
		{
			OnFinish();
		}
	}

	/// <summary>
	/// Stops the scene after the given seconds of game time.
	/// </summary>
	protected IEnumerator Wait(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Stop();
	}
}
