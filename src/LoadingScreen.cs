using UnityEngine;

/// <summary>
/// Loading screen contents chosen from Main.ScreenManager.SelectedLevel; the bar is driven by
/// AwakeUnit then showProcess.
/// </summary>
public class LoadingScreen : MonoBehaviour {
	
	public UISlicedSprite loadingBar;
	public UILabel processLabel;
	public UISprite background;
	public UILabel labelActName;
	public UILabel labelLevelName;
	public UILabel labelLevelNum;
	public UISprite progressHolder;		//in holder is also the victory label, only shows on specified stages
	public UISprite[] progress;			//can be 0 to 4, specifies the overall progress necessary to win this level
	private float originalLength;
	
	// Use this for initialization
	void Start () {
		string backgroundName="desert"; //desert
		// Stages 0-4 desert, 5-7 forest, 8-10 stronghold, 11-13 ice; anything above 13 keeps the
		// desert default.
		if(Main.ScreenManager.SelectedLevel <= Props.LEVEL_ACT1_BOSS)
			backgroundName = "desert";
		else if(Main.ScreenManager.SelectedLevel <= Props.LEVEL_ACT2_BOSS)
			backgroundName = "forest";
		else if(Main.ScreenManager.SelectedLevel <= Props.LEVEL_ACT3_BOSS)
			backgroundName = "stronghold";
		else if(Main.ScreenManager.SelectedLevel <= Props.LEVEL_ACT4_BOSS)
			backgroundName = "ice";
		
		background.spriteName = "loading_"+backgroundName;	//display according background
		labelActName.text		= Props.LEVEL_GetActName(Main.ScreenManager.SelectedLevel);
		labelLevelName.text		= Props.LEVEL_GetLevelName(Main.ScreenManager.SelectedLevel);
		
		int selectedStage = Main.ScreenManager.SelectedLevel;
		
		//if this level has more than one wins to be won, then show the label holding up all wins
		if(Props.LEVELWINS[selectedStage]>1){
			NGUITools.SetActive(labelLevelNum.gameObject, false);
			for(int i = 0; i < progress.Length; i++){
				// Slots below the victory count are filled, the slot equal to it stays visible but
				// empty, later slots are hidden. With 2 victories and 4 slots: 0 and 1 filled, 2
				// empty, 3 hidden.
				if(i < Main.PlayerStats.VictoriesPerLevel[selectedStage])
					progress[i].spriteName = "loadingscreenProgress";
				else if(i > Main.PlayerStats.VictoriesPerLevel[selectedStage])
					NGUITools.SetActive(progress[i].gameObject, false);
			}
		}
		else{
			NGUITools.SetActive(labelLevelNum.gameObject, true);
			foreach(UISprite spr in progress)
				NGUITools.SetActive(spr.gameObject, false);
			progressHolder.spriteName = "loadingscreenWinBottomQuest";
			
			// Reset before GetLang so the path is not left at another screen's node.
			Main.XPath.Reset();
			if(selectedStage == Props.LEVEL_TUTORIAL)
				labelLevelNum.text = Main.XPath.GetLang("menu/loadingscreen/Tutorial");
			else if(selectedStage == Props.LEVEL_ACT1_BOSS || selectedStage == Props.LEVEL_ACT2_BOSS || selectedStage == Props.LEVEL_ACT3_BOSS || selectedStage == Props.LEVEL_ACT4_BOSS ) //BOSSLEVEL!
				labelLevelNum.text = Main.XPath.GetLang("menu/loadingscreen/Bosslevel");
		}
	}
	
	/// <summary>
	/// Must run before showProcess, which scales against originalLength; until then originalLength
	/// is 0 and the bar stays empty.
	/// </summary>
	public void AwakeUnit () {
		originalLength = loadingBar.transform.localScale.x;
		Vector3 newScale = loadingBar.transform.localScale;
		newScale.x = 0;
		loadingBar.transform.localScale	 = newScale;
	}

	/// <summary>
	/// Progress is clamped to 0..1, so 0.5 with an original width of 200 gives 100. processStep is
	/// not used.
	/// </summary>
	public void showProcess ( float process, int processStep ) {
		process				= Mathf.Clamp01(process);
		Vector3 newScale = loadingBar.transform.localScale;
		newScale.x = process * originalLength;
		loadingBar.transform.localScale	 = newScale;
	}
}
