// Stand-in for the sound middleware's FMOD.Studio API: an event instance and its parameters. No
// banks and no sound are here: an instance keeps whether it was started, stopped or released, its
// volume and its parameters. An event has no parameters of its own (they would come
// from its bank); getParameter(name) creates the named one on first use and keeps it, so values
// set through it read back and getParameterCount/getParameterByIndex list it.
using System.Collections.Generic;
using FMOD;

namespace FMOD.Studio
{
	public enum STOP_MODE
	{
		ALLOWFADEOUT,
		IMMEDIATE,
	}

	public struct PARAMETER_DESCRIPTION
	{
		public string name;
	}

	public class ParameterInstance
	{
		internal readonly string mName;
		private float mValue;

		internal ParameterInstance(string name) { mName = name; }

		public RESULT getDescription(out PARAMETER_DESCRIPTION description)
		{
			description = new PARAMETER_DESCRIPTION();
			description.name = mName;
			return RESULT.OK;
		}

		public RESULT getValue(out float value)
		{
			value = mValue;
			return RESULT.OK;
		}

		public RESULT setValue(float value)
		{
			mValue = value;
			return RESULT.OK;
		}
	}

	public class EventInstance
	{
		private bool mStarted;
		private bool mReleased;
		private float mVolume = 1f;
		private List<ParameterInstance> mParameters = new List<ParameterInstance>();

		internal EventInstance() { }

		// Stand-in only: the state of the instance, for tests to read.
		public bool isStarted { get { return mStarted; } }
		public float volume { get { return mVolume; } }

		public RESULT start()
		{
			if (mReleased) return RESULT.ERR_INVALID_HANDLE;
			mStarted = true;
			return RESULT.OK;
		}

		public RESULT stop(STOP_MODE mode)
		{
			if (mReleased) return RESULT.ERR_INVALID_HANDLE;
			mStarted = false;
			return RESULT.OK;
		}

		/// <summary>Frees the instance; later calls on it fail with ERR_INVALID_HANDLE.</summary>
		public RESULT release()
		{
			if (mReleased) return RESULT.ERR_INVALID_HANDLE;
			mReleased = true;
			return RESULT.OK;
		}

		public RESULT setVolume(float volume)
		{
			if (mReleased) return RESULT.ERR_INVALID_HANDLE;
			mVolume = volume;
			return RESULT.OK;
		}

		public RESULT getParameter(string name, out ParameterInstance instance)
		{
			instance = null;
			if (mReleased) return RESULT.ERR_INVALID_HANDLE;
			if (name == null) return RESULT.ERR_INVALID_PARAM;
			foreach (ParameterInstance p in mParameters)
			{
				if (p.mName == name)
				{
					instance = p;
					return RESULT.OK;
				}
			}
			instance = new ParameterInstance(name);
			mParameters.Add(instance);
			return RESULT.OK;
		}

		public RESULT getParameterCount(out int count)
		{
			count = 0;
			if (mReleased) return RESULT.ERR_INVALID_HANDLE;
			count = mParameters.Count;
			return RESULT.OK;
		}

		public RESULT getParameterByIndex(int index, out ParameterInstance instance)
		{
			instance = null;
			if (mReleased) return RESULT.ERR_INVALID_HANDLE;
			if (index < 0 || index >= mParameters.Count) return RESULT.ERR_INVALID_PARAM;
			instance = mParameters[index];
			return RESULT.OK;
		}
	}
}
