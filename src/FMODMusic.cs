/*
 * Wraps one FMOD Studio event instance for music, created from an asset path, with a master volume
 * and a "Distance" parameter set through SetDistance.
 */
using UnityEngine;
using FMOD;
using FMOD.Studio;

public class FMODMusic
{
	private FMOD.Studio.EventInstance musicInstance;

	private FMOD.Studio.ParameterInstance musicIntensity;

	private float masterVolume = 1;

	public FMODMusic(string assetPath)
	{
		musicInstance = FMODUnity.RuntimeManager.CreateInstance(assetPath);
		GetParameters();
	}

	public float MasterVolume {
		set {
			masterVolume = value;
			ApplyVolume();
		}
	}

	public void SetDistance(float intensity)
	{
		if(musicIntensity != null)
			musicIntensity.setValue(intensity);
	}

	public void Play()
	{
		musicInstance.start();
	}

	public void Stop()
	{
		// FMOD frees a released instance once it has stopped, so this instance ends here.
		musicInstance.stop(STOP_MODE.IMMEDIATE);
		musicInstance.release();
	}

	private void ApplyVolume()
	{
		// The volume is set directly, with no fading.
		if(musicInstance != null)
			musicInstance.setVolume(masterVolume);
	}

	private void GetParameters()
	{
		if(musicInstance != null)
			musicInstance.getParameter("Distance", out musicIntensity);
		else
			Debug.LogError("Could not get FMOD music Instance. Is there an FMOD_Listener in the scene?");
	}
}
