/*
 * Runs the forge menu with four tabbed panels for character, weapons, spells and armour sets.
 * Start labels the tabs from the menu/shopmenu language node, gives each tab's Exclamation its own
 * source, initialises every panel and opens the character panel. Tab clicks go through
 * ChangePanel, which redraws all panels and tab sprites only when the selection changes. The exit
 * button and Escape both save the game. They then go to the level menu if the player came from the
 * statistic screen, and to the main menu otherwise.
 */
using UnityEngine;
using InControl;

public class ForgeScreen : MonoBehaviour
{
	public enum PanelState
	{
		NONE,
		CHARACTER,
		WEAPONS,
		SKILLS,
		SETS,
		SHOP
	}

	public ButtonHandler characterTab;
	public ButtonHandler weaponsTab;
	public ButtonHandler skillsTab;
	public ButtonHandler setsTab;
	public ButtonHandler shopButton;
	public ButtonHandler exitButton;

	public GoldBar goldBar;

	public CharacterSlotManager characterPanel;
	public WeaponSlotManager weaponPanel;
	public SkillsSlotManager skillsPanel;
	public SetsSlotManager setsPanel;

	/// <summary>
	/// Starts at NONE, the enum's default, so the first ChangePanel(CHARACTER) in Start always
	/// differs from it and triggers UpdatePanels.
	/// </summary>
	private PanelState currentPanel;

	void Start()
	{
		// init text
		Main.XPath.Reset();
		Main.XPath.GoToNext("menu", "shopmenu");
		characterTab.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("Character");
		weaponsTab.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("Weapons");
		skillsTab.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("Spells");
		setsTab.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("ArmorSets");

		// Coming from the statistic screen, the exit continues to the level menu; from anywhere
		// else it goes back to the main menu. ClickedExit repeats this check for Escape.
		if (Main.ScreenManager.LastScreen == ScreenManager.Screens.Statistic)
		{
			exitButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("Continue");
			exitButton.OnClickEvent = ClickedExitToGame;
		}
		else
		{
			exitButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("Back");
			exitButton.OnClickEvent = ClickedExitToMenu;
		}

		// init ExcliamationMarks
		characterTab.GetComponent<Exclamation>().Init(new PlayerStats.SkillpointsViewable());
		weaponsTab.GetComponent<Exclamation>().Init(Main.WeaponManager);
		skillsTab.GetComponent<Exclamation>().Init(Main.SkillManager);
		setsTab.GetComponent<Exclamation>().Init(Main.SetCollectionManager);

		// tabs events
		characterTab.OnClickEvent = ClickedCharacter;
		weaponsTab.OnClickEvent = ClickedWeapons;
		skillsTab.OnClickEvent = ClickedSkills;
		setsTab.OnClickEvent = ClickedSets;

		// init all panels
		characterPanel.Init();
		weaponPanel.Init();
		skillsPanel.Init();
		setsPanel.Init();

		ChangePanel(PanelState.CHARACTER);
	}

	void Update()
	{
		// Escape takes the same exit route as the exit button.
		if (Input.GetKeyDown(KeyCode.Escape))
			ClickedExit();
	}

	private void ClickedShop()
	{
	}

	private void ClickedCharacter()
	{
		ChangePanel(PanelState.CHARACTER);
	}

	private void ClickedWeapons()
	{
		ChangePanel(PanelState.WEAPONS);
	}

	private void ClickedSkills()
	{
		ChangePanel(PanelState.SKILLS);
	}

	private void ClickedSets()
	{
		ChangePanel(PanelState.SETS);
	}

	private void ClickedExit()
	{
		if (Main.ScreenManager.LastScreen == ScreenManager.Screens.Statistic)
		{
			ClickedExitToGame();
		}
		else
		{
			ClickedExitToMenu();
		}
	}

	private void ClickedExitToMenu()
	{
		// Both exits save before changing screen.
		Main.SaveGame.Save();
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.MainMenu);
	}

	private void ClickedExitToGame()
	{
		Main.SaveGame.Save();
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.LevelMenu);
	}

	private void ChangePanel(PanelState newPanel)
	{
		// Skips the redraw when that tab is already open.
		if (currentPanel != newPanel)
		{
			currentPanel = newPanel;
			UpdatePanels();
		}
	}

	/// <summary>
	/// Shows only the panel matching currentPanel and hides the others, drawing its tab as pressed
	/// and the rest dark. With NONE, every panel is hidden.
	/// </summary>
	private void UpdatePanels()
	{
		// Character
		characterPanel.Show(currentPanel == PanelState.CHARACTER);

		if (currentPanel == PanelState.CHARACTER)
		{
			characterTab.SetSprite("button_pressed", true, true, true, true);
		}
		else
		{
			characterTab.SetSprite("button_dark", true, true, true, false);
		}

		// Weapon
		weaponPanel.Show(currentPanel == PanelState.WEAPONS);

		if (currentPanel == PanelState.WEAPONS)
		{
			weaponsTab.SetSprite("button_pressed", true, true, true, true);
		}
		else
		{
			weaponsTab.SetSprite("button_dark", true, true, true, false);
		}

		// Skill
		skillsPanel.Show(currentPanel == PanelState.SKILLS);

		if (currentPanel == PanelState.SKILLS)
		{
			skillsTab.SetSprite("button_pressed", true, true, true, true);
		}
		else
		{
			skillsTab.SetSprite("button_dark", true, true, true, false);
		}

		// Sets
		setsPanel.Show(currentPanel == PanelState.SETS);

		if (currentPanel == PanelState.SETS)
		{
			setsTab.SetSprite("button_pressed", true, true, true, true);
		}
		else
		{
			setsTab.SetSprite("button_dark", true, true, true, false);
		}
	}
}
