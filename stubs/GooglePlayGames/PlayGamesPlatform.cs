// Stand-in for Google Play Games' GooglePlayGames.PlayGamesPlatform: the achievements service.
// There is no service here, so every report answers false through its callback.
using System;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		public static PlayGamesPlatform Instance { get { return instance; } }

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}
	}
}
