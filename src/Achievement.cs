/*
 * Tracks one achievement made of conditions, sends its progress to the social platform and saves
 * the last confirmed progress as XML. A DEFAULT achievement is reported once as complete when
 * every condition matches. An INCREMENTAL one sends the gap between its first condition's progress
 * and the last confirmed value. ReportAchievement stages the new value in cachedProgress and sets
 * isReporting, and the platform callback ProcessReport commits that value only on success and then
 * clears the flag. WriteToXml and ReadFromXml persist only the confirmed state, never live
 * condition progress.
 */
using UnityEngine;
using System.Xml;

public class Achievement : Writable
{
	public enum Type
	{
		DEFAULT,
		INCREMENTAL
	};

	private const string KEY_ID			= "id";
	private const string KEY_REPORTED	= "reported";
	private const string KEY_PROGRESS	= "progress";

	private string 						id;
	private AchievementConfig.SocialId 	socialId;
	private Type 						type;
	private AchievementCondition[] 		conditions;

	private bool 	achievedAndReported;
	private bool 	reportedInSession;
	private float 	reportedProgress;

	/// <summary>
	/// Progress staged by ReportAchievement; it becomes reportedProgress only when ProcessReport
	/// gets a success.
	/// </summary>
	private float 	cachedProgress;
	private bool	isReporting;
	private float	lastReported;
	private float 	debugReported;

	/// <summary>
	/// Scales local progress units into the platform's increment steps; ReportAchievement divides
	/// by it again to find how much local progress one report covers.
	/// </summary>
	private float 	googlePlayMultiplier			= 1f;

	public Achievement(string id, AchievementConfig.SocialId socialId, Type type, params AchievementCondition[] conditions) : this(id, socialId, type, 1, conditions)
	{
	}

	public Achievement(string id, AchievementConfig.SocialId socialId, Type type, float multiplier, params AchievementCondition[] conditions)
	{
		this.id 					= id;
		this.socialId 				= socialId;
		this.type 					= type;
		this.googlePlayMultiplier	= multiplier;
		this.conditions 			= conditions;
	}

	public void SetGooglePlayMultiplier(float multiplier)
	{
		googlePlayMultiplier	= multiplier;
	}

	public string Id
	{
		get { return id; }
	}

	public string SocialId
	{
		get { return socialId.Id; }
	}

	public Type AchievementType
	{
		get { return type; }
	}

	public AchievementCondition[] Conditions
	{
		get { return conditions; }
	}

	public bool Achieved
	{
		get
		{
			// Every condition must match, so an empty conditions array counts as achieved.
			foreach (AchievementCondition condition in conditions)
			{
				if (!condition.Matches)
				{
					return false;
				}
			}

			return true;
		}
	}

	public bool AchievedAndReported
	{
		get { return achievedAndReported; }
	}

	public int Progress
	{
		get 
		{ 
			return conditions.Length > 0 ? conditions[0].Progress : 0; 
		}
	}

	public int Increment
	{
		get
		{
			// Only the first condition drives incremental progress; any others affect only
			// Achieved.
			if (type == Type.INCREMENTAL && conditions.Length > 0)
			{
				return (conditions[0].Progress - (int)reportedProgress);
			}

			return Achieved ? 1 : 0;
	
		}
	}

	public bool ProgressChanged
	{
		get { return Progress != reportedProgress; }
	}

	public float Percent
	{
		get
		{
			if (type == Type.INCREMENTAL && conditions.Length > 0)
			{
				return conditions[0].Percent;
			}

			return Achieved ? 100 : 0;
		}
	}

	public bool IsReporting
	{
		get { return isReporting; }
	}


	/// <summary>
	/// Writes the confirmed reportedProgress and flag, so a restart resends whatever was still
	/// unconfirmed.
	/// </summary>
	public override void WriteToXml(XmlWriter xmlWriter)
	{
		xmlWriter.WriteStartElement(GetWritableType());
		xmlWriter.WriteStartAttribute(KEY_ID);
		xmlWriter.WriteValue(id);
		xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_PROGRESS);
		xmlWriter.WriteValue(reportedProgress);
		xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_REPORTED);
		xmlWriter.WriteValue(achievedAndReported);
		xmlWriter.WriteEndAttribute();


		xmlWriter.WriteEndElement();
	}

	public override void ReadFromXml(XmlReader xmlReader)
	{
		try
		{
			// A missing or unparsable attribute throws here and resets both values to their
			// defaults in the catch block.
			achievedAndReported 	= bool.Parse(xmlReader.GetAttribute(KEY_REPORTED));
			reportedProgress 		= int.Parse(xmlReader.GetAttribute(KEY_PROGRESS));

			xmlReader.ReadStartElement(GetWritableType());
		}
		catch
		{
			achievedAndReported 	= false;
			reportedProgress 		= 0;
		}
	}

	public void MarkAsReported()
	{
		this.achievedAndReported 	= true;
	}

	public void ResetAchievement()
	{
		achievedAndReported 	= false;
		reportedProgress 		= 0;
		cachedProgress			= 0;

		Debug.Log("Reset Achievement: " + id);
	}

	public void ReportAchievement()
	{
		if (!isReporting)
		{
			// A DEFAULT achievement is sent only once all its conditions match; an INCREMENTAL one
			// is sent whenever its progress differs from the confirmed value. When the user is not
			// authenticated, nothing happens and nothing is logged.
			if ((type == Type.DEFAULT && Achieved) || (type == Type.INCREMENTAL && reportedProgress != Progress))
			{
				if (Social.localUser.authenticated)
				{
					isReporting = true;

					Debug.Log("Reporting: " + id);

					if (type == Type.INCREMENTAL)
					{
						// With an Increment of 3 and a multiplier of 0.5, increment is (int)1.5 =
						// 1 and adjustedIncrement is (int)(1/0.5) = 2. Local progress moves by 2,
						// and the leftover 1 is sent in a later report.
						int increment				= (int)(Increment * googlePlayMultiplier);
						int adjustedIncrement 		= (int)(increment / googlePlayMultiplier);

						cachedProgress 				= reportedProgress + adjustedIncrement;
						debugReported				= increment;

						GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(socialId.Id, increment, ProcessReport);
					}
					else
					{
						Social.Active.ReportProgress(socialId.Id, 100, ProcessReport);
						cachedProgress 	= 100;
						debugReported	= 100;
					}

					lastReported 	= Time.realtimeSinceStartup;
				}
			}
		}	
		else
		{
			Debug.LogWarning("WARNING: Achievement " + Id + " is currently being reported");
		}
	}

	private void ProcessReport(bool success)
	{
		if (success)
		{
			// Achieved is checked again at callback time, so the flag follows the conditions as
			// they are now.
			reportedProgress 		= cachedProgress;
			achievedAndReported 	= Achieved;

			Debug.Log("-> Reported " + Id + " (" + socialId.Id + ") with Increment: " + (int)debugReported);
		}
		else
		{
			Debug.Log("-> Unable to report " + Id + " (" + SocialId + ")");
		}

		// Cleared on both outcomes so that a failed report can be retried.
		isReporting = false;
	}
}
