/*
 * Builds the main menu. Start localizes button labels from the menu/main language path, assigns
 * each button's click handler, and starts menu music plus an optional ambient loop. Each handler
 * then hands control to Main.ScreenManager by changing screen, and Escape quits the application
 * from Update. A stats window can be swapped in for the menu panel and back through showStats and
 * hideStats.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public ButtonHandler playButton;
    public ButtonHandler forgeButton;
    public ButtonHandler optionsButton;
    public ButtonHandler creditsButton;
    public ButtonHandler statsButton;
    public ButtonHandler statsBackButton;
    public ButtonHandler feedbackButton;
    public ButtonHandler facebookButton;
    public ButtonHandler bottomButton;
    public UIPanel menu;
    public StatsWin statsWin;
    public UILabel scoreLabel;

    private SoundFader ambientSound;
    
    // Use this for initialization
    void Start()
    {
		// Reset then GoToNext set the lookup position, so the GetLang keys below are read relative
		// to menu/main.
		Main.XPath.Reset();
		Main.XPath.GoToNext(new string[]{"menu","main"});
		
        playButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedPlay);
		playButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("Play");
		
        forgeButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedShop);
		forgeButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("Shop");
		// The shop button's Exclamation is given the skill point, weapon, skill and set collection
		// sources as IViewable entries. The bottom button below gets the achievements source the
		// same way, while its label is a fixed string rather than a lookup.
		forgeButton.GetComponent<Exclamation>().Init( 
			new IViewable[]{
				new PlayerStats.SkillpointsViewable(),
				Main.WeaponManager,
				Main.SkillManager,
				Main.SetCollectionManager
		});
		
        optionsButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedOptions);
		optionsButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("Options");
		
        bottomButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedAchievements);
		bottomButton.GetComponentInChildren<UILabel>().text = "PlayGames";
		bottomButton.GetComponent<Exclamation>().Init( new IViewable[]{ new AchievementManager.AchievementsViewable() } );
		
        creditsButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedCredits);
        feedbackButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedFeedback);
        facebookButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedFacebook);
		
		scoreLabel.text = Main.GlobalStatistic.totalScore.ToString();
		
        SoundManager.Instance.PlayMenuMusic();

        //start the NOT bgm switching ambient sound
		RunicRampage.Sound.SoundScheme ambientScheme = Resources.Load("Sounds/Sfx/Atmos/MainMenu") as RunicRampage.Sound.SoundScheme;
        // Resources.Load returns null when no asset exists at that path, and the as cast gives
        // null for an asset of another type. In either case no ambient sound is created and
        // ambientSound stays null.
        if (ambientScheme != null)
        {
            ambientSound = SoundManager.Instance.CreateSound(ambientScheme);
            ambientSound.Play(true);
        }

        // Fade in only when coming from the splash screen; other screens handle their own transition.
        if (Main.ScreenManager.LastScreen == ScreenManager.Screens.Splash)
        {
            Main.FadingSequence.FadeIn( 1.0f );
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ClickedExit();
        }
    }

    void ClickedPlay()
    {	
		// A first start fades out all sound and sends the player through the story screen into the
		// tutorial level. Later starts go straight to level selection.
		if(Main.PlayerStats.firstStart){
			SoundManager.Instance.StopAll(1f);
			Main.ScreenManager.SelectedLevel = Props.LEVEL_TUTORIAL;
			Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Story);
		}
		else
			Main.ScreenManager.ChangeScreen(ScreenManager.Screens.LevelMenu);
    }
    
	void ClickedOptions()
	{
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Options);
	}
	
	void ClickedFeedback(){
	}
	
	void ClickedFacebook(){
	}
	
	void ClickedExit(){
		Application.Quit();
	}
	
	void ClickedAchievements(){
		Main.AchievementManager.OpenAchievementsUI();
	}
	
	void ClickedShop(){
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Forge);
	}
	
    void onOptionsPressed(ButtonHandler caller)
    {
        if (caller.IsPressed == false)
        {
            Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Options);
        }
    }

    void ClickedCredits()
    {
        Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Credits);
    }

    void onStatsPressed(ButtonHandler caller)
    {
        if (caller.IsPressed == false)
        {
            showStats();
        }
    }
    void onStatsBackPressed(ButtonHandler caller)
    {
        if (caller.IsPressed == false)
        {
            hideStats();
        }
    }

    public void showStats()
    {
        // The window object is activated before Show, and Hide runs before it is deactivated, so
        // both calls reach the window while its object is active. The menu panel is always toggled
        // opposite to the window.
        statsWin.gameObject.SetActive(true);
        statsWin.Show();
        menu.gameObject.SetActive(false);
    }

    public void hideStats()
    {
        statsWin.Hide();

        statsWin.gameObject.SetActive(false);
        menu.gameObject.SetActive(true);
    }
}
