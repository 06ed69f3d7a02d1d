// Stand-in for Google Play Games' GooglePlayGames.PlayGamesPlatform: the achievements service.
// There is no service here, so sign-in and every report answer false through their callbacks.
using System;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		public static PlayGamesPlatform Instance { get { return instance; } }

		/// <summary>The plugin makes itself the platform Social uses; with no service, Social keeps its own.</summary>
		public static PlayGamesPlatform Activate() { return instance; }

		/// <summary>Signs in, silently (never showing the sign-in) when asked to; no service, so it fails.</summary>
		public void Authenticate(Action<bool> callback, bool silent)
		{
			if (callback != null) callback(false);
		}

		/// <summary>Would show the service's achievements screen; there is none here.</summary>
		public void ShowAchievementsUI()
		{
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}
	}
}
