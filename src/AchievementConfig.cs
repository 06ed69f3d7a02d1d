/// <summary>
/// How the achievements are known to the sign-in service: SocialId holds the id an achievement has
/// there (a GPGSIds constant).
/// </summary>
public static class AchievementConfig
{
	public class SocialId
	{
		private string id;

		public SocialId(string id)
		{
			this.id = id;
		}

		public string Id
		{
			get { return id; }
		}
	}
}
