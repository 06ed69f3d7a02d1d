using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a unit's animations on the Animation of its model. The model's clips are named after the
/// model ("Dwarf_run", "OgerSlave_birth"); the unit asks for them by the part after the first
/// underscore ("run", "birth"), or by the full name. Clips whose short name begins with "attack"
/// are the unit's attacks: showRandomAttackAni picks one, and AttackAnimationSpeed sets their speed.
/// </summary>
public class AnimatedObject : MonoBehaviour
{
	private Animation ani;
	// short name (and full name) -> clip name on the Animation
	private Dictionary<string, string> clipNames = new Dictionary<string, string>();
	private List<string> attackClips = new List<string>();
	// clip name -> game time at which Play or CrossFade last started it
	private Dictionary<string, float> startTimes = new Dictionary<string, float>();
	private AnimationState currentAttackingClip;

	private float attackAnimationSpeed = 1f;
	private float movementAnimationSpeed = 1f;

	public void AwakeUnit()
	{
		ani = GetComponentInChildren<Animation>();

		clipNames.Clear();
		foreach (AnimationState state in ani)
		{
			clipNames[state.name] = state.name;
		}
		foreach (AnimationState state in ani)
		{
			string shortName = ShortName(state.name);
			if (!clipNames.ContainsKey(shortName))
			{
				clipNames[shortName] = state.name;
			}
		}
	}

	/// <summary>
	/// Collects the attack clips, in the order the model holds them.
	/// </summary>
	public virtual void StartUnit()
	{
		attackClips.Clear();
		foreach (AnimationState state in ani)
		{
			string shortName = ShortName(state.name);
			if (shortName.StartsWith("attack"))
			{
				attackClips.Add(shortName);
			}
		}
	}

	/// <summary>
	/// The engine runs the clips. A paused animation (Pause) runs on from the next update, so it
	/// stays still while its unit skips updates, e.g. while frozen.
	/// </summary>
	public void UpdateUnit()
	{
		if (!ani.enabled)
		{
			ani.enabled = true;
		}
	}

	public void Play(string name)
	{
		ani.Play(ClipName(name));
		startTimes[ClipName(name)] = Time.time;
	}

	/// <summary>
	/// Plays the clip from its end to its start. The speed stays negative until the caller sets it
	/// back.
	/// </summary>
	public void PlayBackwards(string name)
	{
		AnimationState state = GetAni(name);
		state.speed = -1f;
		state.time = state.length;
		ani.Play(state.name);
	}

	public void CrossFade(string name, float fadeLength)
	{
		ani.CrossFade(ClipName(name), fadeLength);
		startTimes[ClipName(name)] = Time.time;
	}

	/// <summary>
	/// Stops the clip and rewinds it, so a following Play starts it over.
	/// </summary>
	public void Stop(string name)
	{
		ani.Stop(ClipName(name));
		startTimes.Remove(ClipName(name));
	}

	/// <summary>
	/// Holds the current pose until the next UpdateUnit.
	/// </summary>
	public void Pause()
	{
		ani.enabled = false;
	}

	public AnimationState GetAni(string name)
	{
		return ani[ClipName(name)];
	}

	public bool AniExists(string name)
	{
		return clipNames.ContainsKey(name);
	}

	/// <summary>
	/// Length of the clip in seconds at speed 1; 0 for a clip the model does not hold.
	/// </summary>
	public float GetLength(string name)
	{
		return GetAni(name).length;
	}

	/// <summary>
	/// True once the clip, started by Play or CrossFade, has played (at its speed) up to offset
	/// seconds before its end; false for a clip not started or stopped since. A clip played once
	/// is rewound by the engine at its end, so the time it was started is kept here.
	/// </summary>
	public bool IsAnimationComplete(string name, float offset = 0f)
	{
		AnimationState state = GetAni(name);
		float startTime;
		return startTimes.TryGetValue(state.name, out startTime) && (Time.time - startTime) * state.speed >= state.length - offset;
	}

	/// <summary>
	/// Starts an attack clip over from its beginning.
	/// </summary>
	public void showAttackAni(string name)
	{
		currentAttackingClip = GetAni(name);
		currentAttackingClip.time = 0f;
		ani.CrossFade(currentAttackingClip.name, 0.15f);
	}

	/// <summary>
	/// Shows one of the unit's attack clips, picked at random; a unit without attack clips shows
	/// none.
	/// </summary>
	public void showRandomAttackAni()
	{
		if (attackClips.Count > 0)
		{
			showAttackAni(attackClips[Random.Range(0, attackClips.Count)]);
		}
	}

	public bool IsPlaying
	{
		get { return ani.isPlaying; }
	}

	/// <summary>
	/// Seconds the attack clip shown last takes at its speed; 0 before any was shown.
	/// </summary>
	public float CurrentAttackingClipLength
	{
		get
		{
			if (currentAttackingClip == null)
			{
				return 0f;
			}
			return currentAttackingClip.length / currentAttackingClip.speed;
		}
	}

	/// <summary>
	/// Speed of the attack clips.
	/// </summary>
	public virtual float AttackAnimationSpeed
	{
		get { return attackAnimationSpeed; }
		set
		{
			attackAnimationSpeed = value;
			foreach (string name in attackClips)
			{
				GetAni(name).speed = value;
			}
		}
	}

	/// <summary>
	/// Speed of the run clip.
	/// </summary>
	public float MovementAnimationSpeed
	{
		get { return movementAnimationSpeed; }
		set
		{
			movementAnimationSpeed = value;
			GetAni("run").speed = value;
		}
	}

	/// <summary>
	/// The clip's name after the model's prefix ("Dwarf_run" gives "run").
	/// </summary>
	private static string ShortName(string clipName)
	{
		return clipName.Substring(clipName.IndexOf('_') + 1);
	}

	private string ClipName(string name)
	{
		string clipName;
		if (clipNames.TryGetValue(name, out clipName))
		{
			return clipName;
		}
		return name;
	}
}
