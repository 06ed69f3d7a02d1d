/*
 * Debug console for achievement testing: LogToConsole appends every message to one static log, and
 * the panel shows it only while visible. Toggling the console shows the full log or clears the
 * text, and the GameCenter methods authenticate, list, reset or test achievements through Social,
 * GameCenterPlatform and the achievement manager.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;

public class IOS_DEBUGGING : MonoBehaviour
{
    /// <summary>
    /// Starts true, so the first ToggleConsole call sets it to false and hides the button
    /// container.
    /// </summary>
    private static bool consoleVisible = true;
    public Text debugtext;
    public Transform buttonContainer;

    private static IOS_DEBUGGING instance;
    private static string consolelog;

#region MonoBehaviour
	void Awake()
	{
        Destroy(gameObject);
	}

	void Start()
	{
		LookForControllers();

        ToggleConsole();
	}
#endregion

    void LookForControllers ()
    {
        Debug.Log("Not on UNITY_IOS");
	}

    public static void LogToConsole(string msg)
    {
	    // The log starts null, and C# concatenation treats null as empty, so the first message "a"
	    // gives "\na".
	    consolelog += "\n" + msg;
        if (instance != null && consoleVisible)
            instance.Write(consolelog);
    }
    
    public void Write(string msg)
    {
        debugtext.text = msg;
    }

    public void ToggleConsole()
    {
        consoleVisible = !consoleVisible;
        buttonContainer.gameObject.SetActive(consoleVisible);

        if (consoleVisible && instance != null)
            instance.Write(consolelog);
        else if (!consoleVisible && instance != null)
            instance.Write(string.Empty);
    }

    // GameCenter Actions

    public void GamecenterAuth ()
    {
        Main.AchievementManager.Authenticate(true);
    }

    public void GamecenterList ()
    {
        // The callback builds one tab-indented line per achievement and logs them together in one
        // message.
        Social.LoadAchievements (achievements => {
			if (achievements.Length > 0) {
				Debug.Log ("Got " + achievements.Length + " achievement instances");
				string myAchievements = "My achievements:\n";
				foreach (var achievement in achievements)
					myAchievements += "\t" + achievement.id + " " + achievement.percentCompleted + " " + achievement.completed + " " + achievement.lastReportedDate + "\n";

				Debug.Log (myAchievements);
			}
			else
				Debug.Log ("No achievements returned");
		});
    }

    public void GamecenterReset ()
    {
        Main.AchievementManager.ResetAchievements();
        
        // The manager's reset runs first, then the platform reset, whose callback logs whether it
        // succeeded.
        GameCenterPlatform.ResetAllAchievements (resetResult => {
			Debug.Log (resetResult ? "Reset done." : "Reset failed.");
		});
    }

    public void GamecenterAchieve ()
    {
        Main.AchievementManager.Test();
    }

    void Update()
	{

	}
}
