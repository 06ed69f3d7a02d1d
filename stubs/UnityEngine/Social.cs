// Stand-ins for the engine's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms:
// ISocialPlatform, ILocalUser, IAchievement; UnityEngine.SocialPlatforms.GameCenter:
// GameCenterPlatform). There is no sign-in or achievements service here: the local user is never
// authenticated, and every request answers through its callback with false or an empty list.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
	}

	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
	}

	/// <summary>The platform when no service is there.</summary>
	internal sealed class NoServicePlatform : ISocialPlatform
	{
		private readonly NoServiceUser user = new NoServiceUser();

		public ILocalUser localUser { get { return user; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			if (callback != null)
				callback(new IAchievement[0]);
		}
	}

	internal sealed class NoServiceUser : ILocalUser
	{
		public bool authenticated { get { return false; } }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		/// <summary>No Game Center here: the reset fails.</summary>
		public static void ResetAllAchievements(Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private static ISocialPlatform active = new NoServicePlatform();

		public static ISocialPlatform Active { get { return active; } }

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
	}
}
