// Stand-ins for the engine's legacy Animation component, AnimationState, AnimationClip and WrapMode.
// Nothing is animated: an Animation never reports playing; Play only records the clip name (as a
// state). Its states keep the values they are given; a state is made for a clip name the first
// time it is asked for (by the indexer or Play) or when a clip is added with AddClip, and
// enumerating the Animation yields its states in that order.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
	}

	public sealed class AnimationClip : Object
	{
		/// <summary>Seconds. The engine derives it from the clip's keys; there are none here, so
		/// it is whatever the clip is given (0 by default).</summary>
		public float length { get; set; }
	}

	public sealed class AnimationState
	{
		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			this.clip = clip;
			speed = 1f;
			wrapMode = WrapMode.Default;
		}

		internal AnimationClip clip;

		public string name { get; set; }
		public float speed { get; set; }
		public WrapMode wrapMode { get; set; }
		public float time { get; set; }
		public float length { get { return (object)clip != null ? clip.length : 0f; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		private readonly List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get { return State(name); }
		}

		/// <summary>Adds a clip under a name (replacing the clip a state of that name had).</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = State(newName);
			state.clip = clip;
		}

		/// <summary>The clip of the named state; a clip of length 0 for a name no clip was added
		/// under.</summary>
		public AnimationClip GetClip(string name)
		{
			AnimationState state = State(name);
			if ((object)state.clip == null)
			{
				state.clip = new AnimationClip();
				state.clip.name = name;
			}
			return state.clip;
		}

		/// <summary>Nothing is animated here, so nothing is ever playing.</summary>
		public bool isPlaying { get { return false; } }

		public bool IsPlaying(string name) { return false; }

		/// <summary>Nothing plays; returns false.</summary>
		public bool Play() { return false; }

		/// <summary>Records the clip name by making its state (so enumerating yields it); nothing
		/// plays, so it returns false.</summary>
		public bool Play(string animation)
		{
			State(animation);
			return false;
		}

		/// <summary>Records the clip name by making its state, as Play does; nothing fades or
		/// plays.</summary>
		public void CrossFade(string animation, float fadeLength)
		{
			State(animation);
		}

		/// <summary>Rewinds every state, as the engine's Stop does.</summary>
		public void Stop()
		{
			for (int i = 0; i < states.Count; i++)
				states[i].time = 0f;
		}

		/// <summary>Rewinds the named state, as the engine's Stop(name) does.</summary>
		public void Stop(string name)
		{
			State(name).time = 0f;
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}

		private AnimationState State(string name)
		{
			for (int i = 0; i < states.Count; i++)
				if (states[i].name == name)
					return states[i];
			AnimationState state = new AnimationState(name, null);
			states.Add(state);
			return state;
		}
	}
}
