/*
 * Drives an FMOD Studio event through BaseSoundFader's fade and removal logic. Callers set the
 * asset path first. Load then creates the instance and indexes its parameters by name for
 * SetParameter, and Play starts it.
 */
using UnityEngine;
using System.Collections.Generic;
using FMOD.Studio;
using FMOD;

public class FMODSoundFader : BaseSoundFader
{
	private FMOD.Studio.EventInstance soundInstance;

	private string assetPath;

	private Dictionary<string,FMOD.Studio.ParameterInstance> parameters = new Dictionary<string, FMOD.Studio.ParameterInstance>();


	public void SetAsset(string assetPath)
	{
		this.assetPath = assetPath;
	}

	/// <summary>
	/// Any exception from creating the instance or reading its parameters is caught here and only
	/// logged.
	/// </summary>
	public void Load()
	{
		try
		{
			Debug.Log("LOAD FMOD");
			soundInstance = FMODUnity.RuntimeManager.CreateInstance(assetPath);
			GetParameters();
		}
		catch
		{
			Debug.LogError("Could not get FMOD_StudioSystem.instance");
		}
	}

	private void GetParameters()
	{
		if(soundInstance == null)
		{
			Debug.LogError("Could not get FMOD Event Instance. Wrong path or FMOD_Listener missing?");
			return;
		}

		int parameterCount;
		RESULT result = soundInstance.getParameterCount(out parameterCount);
		if(result != RESULT.OK)
		{
			Debug.LogError("Could not get Parameters from FMOD Instance");
			return;
		}

		for(int i=0; i < parameterCount; i++)
		{
			FMOD.Studio.ParameterInstance parameterInstance = null;
			result = soundInstance.getParameterByIndex(i, out parameterInstance);
			if(result == RESULT.OK)
			{
				PARAMETER_DESCRIPTION description;
				parameterInstance.getDescription(out description);
				string parameterName = description.name;
				float value;
				parameterInstance.getValue(out value);

				// Add throws on a name already present, for example on a second Load; that
				// exception ends the loop and is caught in Load.
				parameters.Add(parameterName, parameterInstance);
			}
		}
	}

	/// <summary>
	/// Names the event does not define are ignored.
	/// </summary>
	public void SetParameter(string parameterName, float value)
	{
		if(parameters.ContainsKey(parameterName))
		{
			parameters[parameterName].setValue(value);
		}
	}

	public override void Play(bool loop = true)
	{
		if(soundInstance != null)
			soundInstance.start();
		// Starts at zero on the FMOD side while the inherited volume field is untouched. The sound
		// stays silent until ApplyVolume runs from the Volume or MasterVolume setters or from a
		// fade in Update.
		SetVolume(0);
		isPlaying = true;
		hasPlayed = true;
	}

	public override void Stop()
	{
		if(soundInstance != null)
		{
			soundInstance.stop(STOP_MODE.IMMEDIATE);
			soundInstance.release();
		}
		
		isPlaying = false;
		if(removeAfterPlaying)
			DestroyThis();
	}

	public override bool IsPlaying 
	{
		get {
			return isPlaying;
		}
	}

	protected override void SetVolume(float volume)
	{
		if(soundInstance != null)
			soundInstance.setVolume(volume);
	}

	void OnDisable()
	{
		if(IsPlaying)
			Stop();
	}
}
