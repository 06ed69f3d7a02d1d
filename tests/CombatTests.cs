using System;
using UnityEngine;
using Xunit;
using RunicRampage.Sound;

/// <summary>
/// Builds what the Game scene holds for a level (scenes and prefabs are not written here).
/// </summary>
internal static class GameScene
{
	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	public static GameObject Node(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	static T Tweened<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = Node(parent, name);
		go.AddComponent<UIAnchor>();
		go.AddComponent<ButtonTweener>();
		return go.AddComponent<T>();
	}

	static ButtonHandler ActionButton(GameObject parent, string name)
	{
		ButtonHandler button = Tweened<ButtonHandler>(parent, name);
		button.gameObject.AddComponent<BoxCollider>();
		button.gameObject.AddComponent<UIImageButton>().target = Child<UISprite>(button.gameObject, "Sprite");
		return button;
	}

	/// <summary>
	/// The Game scene's objects, under inactive roots so the inspector fields are set before Awake,
	/// then switched on: the loading screen first, as Game's Awake looks for it.
	/// </summary>
	public static void Build()
	{
		// The arena's terrain art, as its untyped loads find it
		Resources.Load<Material>("Terrain/IceworldMaterial");
		Resources.Load<Texture2D>("Terrain/aomap");
		GameObject uiRoot = new GameObject("UI Root");
		uiRoot.SetActive(false);
		uiRoot.AddComponent<UIRoot>();

		// Loading screen
		GameObject loadingRoot = new GameObject("LoadingRoot");
		loadingRoot.SetActive(false);
		LoadingScreen loading = Child<LoadingScreen>(loadingRoot, "LoadingScreen");
		loading.gameObject.AddComponent<UIPanel>();
		loading.loadingBar = Child<UISlicedSprite>(loading.gameObject, "Bar");
		loading.processLabel = Child<UILabel>(loading.gameObject, "Process");
		loading.background = Child<UISprite>(loading.gameObject, "Background");
		loading.labelActName = Child<UILabel>(loading.gameObject, "Act");
		loading.labelLevelName = Child<UILabel>(loading.gameObject, "Level");
		loading.labelLevelNum = Child<UILabel>(loading.gameObject, "Num");
		loading.progressHolder = Child<UISprite>(loading.gameObject, "ProgressHolder");
		loading.progress = new UISprite[4];
		for (int i = 0; i < 4; i++)
			loading.progress[i] = Child<UISprite>(loading.progressHolder.gameObject, "Progress" + i);

		// In-level interface
		IngameGui gui = Child<IngameGui>(uiRoot, "IngameGui");
		GameObject g = gui.gameObject;
		gui.actionButton1 = ActionButton(g, "Action1");
		gui.actionButton2 = ActionButton(g, "Action2");
		gui.actionButton3 = ActionButton(g, "Action3");
		gui.cheatWin = Child<ButtonHandler>(g, "CheatWin");
		gui.pauseButton = Tweened<ButtonHandler>(g, "Pause");
		gui.playerHealthBar = HealthBar(g, "PlayerHealth");
		gui.enemyHealthBar = HealthBar(g, "EnemyHealth");
		gui.compassContainer = Tweened<UIWidget>(g, "Compass").transform;
		Child<Compass>(gui.compassContainer.gameObject, "Needle").gameObject.AddComponent<UISprite>();
		gui.popupDamage = Popup("PopupDamage");
		gui.popupGold = Popup("PopupGold");
		gui.popupRunes = Popup("PopupRunes");
		gui.popupPowerUp = Popup("PopupPowerUp");
		gui.slotImage = Child<UISprite>(g, "SlotImage");
		gui.joystickFixed = Joystick<JoystickFixed>(g, "JoystickFixed");
		gui.joystickDetached = Joystick<JoystickDetached>(g, "JoystickDetached");

		EmblemManager emblems = Tweened<EmblemManager>(g, "Emblems");
		emblems.slotButton = Child<ButtonHandler>(emblems.gameObject, "Slot");
		emblems.slotButton.gameObject.AddComponent<BoxCollider>();
		emblems.toggleButton = Child<ButtonHandler>(emblems.gameObject, "Toggle");
		emblems.slotSprite = Child<UISprite>(emblems.gameObject, "SlotSprite");
		emblems.slotButtonBG = Child<UISprite>(emblems.gameObject, "SlotBG");
		emblems.cooldownSprite = Child<UIFilledSprite>(emblems.gameObject, "Cooldown");
		emblems.stackHolder = Child<UISlicedSprite>(emblems.gameObject, "Stack");
		emblems.stackItemSprites = new[] { Child<UISprite>(emblems.stackHolder.gameObject, "Item0") };
		emblems.stackDeco = Node(emblems.gameObject, "Deco");
		gui.spellDisplay = emblems;

		ManaBar mana = Child<ManaBar>(g, "ManaBar");
		mana.bar = Child<UIFilledSprite>(mana.gameObject, "Bar");
		mana.markerParent = Node(mana.gameObject, "Markers").transform;
		mana.marker = Child<UISprite>(mana.markerParent.gameObject, "Marker").gameObject;
		gui.manaBar = mana;

		TutorialController tutorial = Child<TutorialController>(g, "Tutorial");
		tutorial.container = Node(tutorial.gameObject, "Container").transform;
		tutorial.headline = Child<UILabel>(tutorial.container.gameObject, "Headline");
		tutorial.description = Child<UILabel>(tutorial.container.gameObject, "Description");
		tutorial.counter = Child<UILabel>(tutorial.container.gameObject, "Counter");
		tutorial.background = Child<UISprite>(tutorial.container.gameObject, "Background");
		tutorial.buttonGraphics = new UISprite[3];
		for (int i = 0; i < 3; i++)
			tutorial.buttonGraphics[i] = Child<UISprite>(tutorial.container.gameObject, "Button" + i);
		gui.tutorialController = tutorial;

		NotificationManager notifications = Child<NotificationManager>(g, "Notifications");
		notifications.headline = Child<UILabel>(notifications.gameObject, "Headline");
		notifications.message = Child<UILabel>(notifications.gameObject, "Message");
		notifications.background = Child<UISprite>(notifications.gameObject, "Background");
		gui.notificationManager = notifications;

		ComboDisplay combo = Tweened<ComboDisplay>(g, "Combo");
		combo.labelContainer = Node(combo.gameObject, "Labels").transform;
		combo.numberLabel = Child<UILabel>(combo.labelContainer.gameObject, "Number");
		combo.numberLabelBG = Child<UILabel>(combo.labelContainer.gameObject, "NumberBG");
		combo.descriptionLabel = Child<UILabel>(combo.labelContainer.gameObject, "Description");
		combo.descriptionLabelBG = Child<UILabel>(combo.labelContainer.gameObject, "DescriptionBG");
		combo.decalUpper = Child<UISprite>(combo.gameObject, "DecalUpper");
		combo.decalLower = Child<UISprite>(combo.gameObject, "DecalLower");
		gui.comboDisplay = combo;

		PauseWin pause = Child<PauseWin>(g, "PauseWin");
		pause.helpButton = LabelledButton(pause.gameObject, "Help");
		pause.backToMenuButton = LabelledButton(pause.gameObject, "Quit");
		pause.optionsWinButton = LabelledButton(pause.gameObject, "Options");
		pause.resumeButton = LabelledButton(pause.gameObject, "Resume");
		pause.ingameGui = gui;
		pause.helpScreen = Child<HelpScreen>(pause.gameObject, "Help");
		pause.optionsScreen = Child<OptionsScreen>(pause.gameObject, "Options");
		pause.quitDialogue = Child<QuitDialogue>(pause.gameObject, "QuitDialogue");
		// The windows are shown when opened
		pause.gameObject.SetActive(false);
		pause.helpScreen.gameObject.SetActive(false);
		pause.optionsScreen.gameObject.SetActive(false);
		pause.quitDialogue.gameObject.SetActive(false);
		pause.brickWall = Node(pause.gameObject, "BrickWall");
		gui.pauseWin = pause;
		gui.gameOverScreen = Node(g, "GameOver");

		LifebarManager lifebars = Child<LifebarManager>(uiRoot, "Lifebars");
		lifebars.gameObject.AddComponent<UIPanel>();
		GameObject lifebar = EngineLoop.CreatePrefab("Lifebar");
		LifebarItem item = lifebar.AddComponent<LifebarItem>();
		item.lifebarSprite = Child<UISprite>(lifebar, "Bar");
		item.lifebarBG = Child<UISprite>(lifebar, "BG");
		lifebars.lifebarPrefab = lifebar;

		// The Game object with the camera rig as its child
		GameObject game = new GameObject("Game");
		game.SetActive(false);
		GameObject holder = Node(game, "CameraHolder");
		GameplayCam cam = holder.AddComponent<GameplayCam>();
		GameObject camera = Node(holder, "Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraShaker>();
		cam.EffectSnow = Node(holder, "EffectSnow");
		game.AddComponent<Game>();
		game.AddComponent<AssetLibrary>();
		game.AddComponent<ControlManager>();
		game.AddComponent<AudioHandler>();

		loadingRoot.SetActive(true);
		game.SetActive(true);
		uiRoot.SetActive(true);
	}

	static HealthBar HealthBar(GameObject parent, string name)
	{
		HealthBar bar = Tweened<HealthBar>(parent, name);
		bar.bar = Child<UIFilledSprite>(bar.gameObject, "Bar");
		bar.portraitSprite = Child<UISprite>(bar.gameObject, "Portrait");
		bar.hitOutline = Child<HitOutline>(bar.gameObject, "HitOutline");
		bar.hitOutline.gameObject.AddComponent<UISprite>();
		bar.hitBox = Child<HitOutline>(bar.gameObject, "HitBox");
		bar.hitBox.gameObject.AddComponent<UISprite>();
		bar.buffDisplay = Node(bar.gameObject, "Buffs").transform;
		return bar;
	}

	static ButtonHandler LabelledButton(GameObject parent, string name)
	{
		ButtonHandler button = Child<ButtonHandler>(parent, name);
		Child<UILabel>(button.gameObject, "Label");
		return button;
	}

	static TextPopup Popup(string name)
	{
		GameObject prefab = EngineLoop.CreatePrefab(name);
		Child<UILabel>(prefab, "Label");
		return prefab.AddComponent<TextPopup>();
	}

	static T Joystick<T>(GameObject parent, string name) where T : Joystick
	{
		T stick = Child<T>(parent, name);
		stick.joystick = Tweened<UICircleButton>(stick.gameObject, "Stick");
		stick.joystick.joystickTip = Child<UISprite>(stick.joystick.gameObject, "Tip").transform;
		stick.joystick.gameObject.AddComponent<BoxCollider>();
		stick.joystickBG = Tweened<UISprite>(stick.gameObject, "BG");
		return stick;
	}
}

/// <summary>
/// The unit prefabs the level spawns, filled with the components they hold (the art is not here).
/// </summary>
internal static class Units
{
	static readonly string[] DwarfClips = { "stand", "run", "attack1", "combo_1A", "combo_2A", "comboGroundSmash", "combo_2B", "combo_2C", "combo_3B", "combo_3C", "dash", "dashcombo1", "rageMode", "hit", "death", "cast" };
	static readonly string[] EnemyClips = { "stand", "run", "attack1", "hit", "death", "birth" };

	static GameObject Model(GameObject unit, string prefix, string[] clips)
	{
		GameObject model = GameScene.Node(unit, "Model");
		model.tag = "Model";
		Animation animation = model.AddComponent<Animation>();
		model.AddComponent<SkinnedMeshRenderer>().material = new Material((Shader)null);
		foreach (string clip in clips)
			animation.AddClip(new AnimationClip { name = prefix + "_" + clip, length = 0.5f }, prefix + "_" + clip);
		return model;
	}

	/// <summary>The player's prefab, Models/Units/Player/Dwarf/Dwarf.</summary>
	public static GameObject Dwarf()
	{
		GameObject dwarf = Resources.Load<GameObject>("Models/Units/Player/Dwarf/Dwarf");
		dwarf.AddComponent<MonoHolder>();
		dwarf.AddComponent<CharacterController>();
		dwarf.AddComponent<AudioHandler>().sounds = new SoundScheme();
		GameObject model = Model(dwarf, "Dwarf", DwarfClips);
		model.AddComponent<PlayerAnimationHandler>();
		GameScene.Child<WeaponTrail>(model, "Hammer");
		dwarf.AddComponent<InteractiveObject>();
		dwarf.AddComponent<PlayerAttackable>().icon = dwarf.AddComponent<SpritePicker>();
		dwarf.GetComponent<PlayerAttackable>().hitIcon = dwarf.GetComponent<SpritePicker>();
		dwarf.AddComponent<PlayerMovingObject>();
		dwarf.AddComponent<PlayerAnimatedObject>();
		// The hammer's reach
		dwarf.AddComponent<DwarfAttackingObject>().maxRange = 2f;
		dwarf.AddComponent<PlayerBehaviour>();
		dwarf.AddComponent<CollectingObject>();
		dwarf.AddComponent<BuffableObject>();
		dwarf.AddComponent<PlayerSpells>();
		dwarf.AddComponent<PlayerEmblemEffects>();
		dwarf.AddComponent<ComboCounter>();
		dwarf.AddComponent<PlayerBloodEffects>();
		dwarf.AddComponent<Player>();
		return dwarf;
	}

	/// <summary>
	/// The drop prefabs DropManager loads: each pickup is the child of its drop (a pickup removes its
	/// parent).
	/// </summary>
	public static void Drops()
	{
		Orb<CollectableLife>("Gameitems/HealthItems/HealthGlobe").lifeRefresh = 0.25f;
		Orb<CollectableMana>("Gameitems/HealthItems/ManaGlobe").manaRefresh = 0.5f;
		GameObject coins = Resources.Load<GameObject>("Models/Gameitems/GoldRunes/CoinSpawner");
		coins.AddComponent<CoinSpawner>().coinObject = EngineLoop.CreatePrefab("Coin");
	}

	/// <summary>The arena's end chest (the ice world's), which its keeper's death unlocks.</summary>
	public static void Chest()
	{
		GameObject chest = Resources.Load<GameObject>("Models/Gameitems/Chests/ChestFrozen");
		chest.AddComponent<MonoHolder>();
		GameScene.Node(chest, "Model").tag = "Model";
		chest.AddComponent<InteractiveObject>();
		chest.AddComponent<Attackable>();
		chest.AddComponent<ChestQuest>().sparkles = GameScene.Child<ParticleSystem>(chest, "Sparkles");
	}

	/// <summary>The fire emblem: its pickup holds the weapon buff it gives on use.</summary>
	public static GameObject FireEmblem()
	{
		GameObject emblem = Resources.Load<GameObject>("Models/Gameitems/PowerUps/EmblemOfFire");
		GameObject pickup = GameScene.Node(emblem, "Emblem");
		pickup.AddComponent<BoxCollider>().isTrigger = true;
		pickup.AddComponent<AudioHandler>().sounds = new SoundScheme();
		pickup.AddComponent<BuffableObject>().sourceBuffs.Add(new SourceBuff { triggerType = SourceBuff.BuffTriggerType.TriggerOnUse, type = BuffType.FireWeapon });
		CollectableBuff buff = pickup.AddComponent<CollectableBuff>();
		buff.xmlPopupName = "emblemFire";
		buff.storeInInventory = true;
		return emblem;
	}

	static T Orb<T>(string path) where T : Collectable
	{
		GameObject drop = Resources.Load<GameObject>("Models/" + path);
		GameObject orb = GameScene.Node(drop, "Orb");
		orb.AddComponent<BoxCollider>().isTrigger = true;
		return orb.AddComponent<T>();
	}

	/// <summary>A melee enemy's prefab under Models/.</summary>
	public static GameObject Enemy(string path)
	{
		GameObject enemy = Resources.Load<GameObject>("Models/" + path);
		enemy.layer = LayerMask.NameToLayer("Enemys");
		enemy.AddComponent<MonoHolder>();
		enemy.AddComponent<CharacterController>();
		enemy.AddComponent<AudioHandler>().sounds = new SoundScheme();
		GameObject model = Model(enemy, enemy.name, EnemyClips);
		model.AddComponent<AnimationHandler>();
		enemy.AddComponent<InteractiveObject>();
		enemy.AddComponent<Attackable>();
		enemy.AddComponent<MovingObject>();
		enemy.AddComponent<AnimatedObject>();
		enemy.AddComponent<AttackingObjectMelee>();
		enemy.AddComponent<FollowBehaviour>();
		enemy.AddComponent<EnemyBehaviour>();
		enemy.AddComponent<Enemy>();
		return enemy;
	}
}

/// <summary>
/// Plays a level the way the player reaches it: from the level menu into the Game scene, whose
/// objects GameScene builds, with the unit prefabs Units fills; the game builds the level and
/// starts it.
/// </summary>
internal static class Play
{
	/// <summary>The prologue's second level, which the code builds as the small arena with one troll.</summary>
	public const int ArenaLevel = 1;

	public static GameObject Troll;

	public static Player Level(Action<GameObject> troll = null, bool booted = false)
	{
		if (!booted)
			Host.Boot();
		Units.Dwarf();
		Troll = Units.Enemy("Units/Enemys/Trolls/Troll");
		if (troll != null)
			troll(Troll);
		Units.Drops();
		Units.Chest();
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.LevelMenu);
		Main.ScreenManager.SelectedLevel = ArenaLevel;
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Game);
		GameScene.Build();
		Game.OverwriteSeed = 7;
		// The build, then the intro's fade until the interface shows
		EngineLoop.RunFrames(120);
		return Game.UnitManager.Player;
	}

	/// <summary>A troll spawned in front of the player, as the spawners do.</summary>
	public static Enemy TrollAhead(Player player, float distance = 1f)
	{
		Enemy troll = Game.UnitManager.SpawnEnemy(Troll, player.transform.position + new Vector3(0f, 0f, distance));
		EngineLoop.RunFrames(2);
		return troll;
	}

	public static void Press(ButtonHandler button, int frames = 1)
	{
		UICamera.Notify(button.gameObject, "OnPress", true);
		EngineLoop.RunFrames(frames);
		UICamera.Notify(button.gameObject, "OnPress", false);
		EngineLoop.RunFrames(1);
	}

	/// <summary>The hit moment of the attack clip playing: its animation event (the clips are art, not here).</summary>
	public static void Strike(Player player)
	{
		player.GetComponent<InteractiveObject>().Model.gameObject.SendMessage("attackHandler");
		EngineLoop.RunFrames(1);
	}

	public static string Combo(Player player)
	{
		return player.GetComponent<PlayerAttackingObject>().CurComboState.Name;
	}

	public static ActionState State(Enemy enemy)
	{
		return enemy.Components.interactiveObject.CurrentAction;
	}

	/// <summary>Whether nothing the game ran threw (the missing art's errors aside).</summary>
	public static bool Clean(string log)
	{
		return !log.Contains("Exception");
	}
}

/// <summary>
/// J17: the player's attack, dash and combos through ControlManager and the on-screen buttons, and
/// the hits through DamageCalculator and ComboCounter.
/// </summary>
public class CombatTests : EngineTest
{
	[Fact]
	public void AttackButtonHitsForDamageCalculatorsDamageAndKillsAtZero()
	{
		Player player = Play.Level();
		Enemy troll = Play.TrollAhead(player);
		DwarfAttackingObject hammer = player.GetComponent<DwarfAttackingObject>();
		Attackable target = troll.Components.attackable;

		Play.Press(Game.IngameGui.actionButton1);
		Assert.Equal("attack1", Play.Combo(player));
		Assert.Equal(ActionState.Attack, player.CurrentState);
		Play.Strike(player);
		Assert.Equal(100f - hammer.TotalAttackDamage, target.CurLife, 3);
		Assert.Equal(ActionState.Hit, Play.State(troll));

		// The next step opens 0.4 s into the first and hits 1.1 times as hard
		Play.Press(Game.IngameGui.actionButton1);
		Frames(12);
		Assert.Equal("combo_1A", Play.Combo(player));
		Play.Strike(player);
		Assert.Equal(0f, target.CurLife);
		Assert.Equal(ActionState.Dead, Play.State(troll));
		Assert.Equal(1, Game.Statistic.killedEnemys);
		// The statistic counts each hit in full
		Assert.Equal(hammer.TotalAttackDamage * 2.1f, Game.Statistic.damageOutput, 3);
		Assert.DoesNotContain(target, Game.UnitManager.Attackables);
		Assert.True(Play.Clean(Log), Log);
	}

	[Fact]
	public void DodgedHitTakesNoLife()
	{
		Player player = Play.Level(troll => troll.GetComponent<Attackable>().chanceToDodge = 1f);
		Enemy troll = Play.TrollAhead(player);

		Play.Press(Game.IngameGui.actionButton1);
		Play.Strike(player);

		Assert.Equal(100f, troll.Components.attackable.CurLife);
		Assert.Equal(0f, Game.Statistic.damageOutput);
		Assert.NotEqual(ActionState.Dead, Play.State(troll));
	}

	[Fact]
	public void CritThenReductionThenLifeStealAndReflect()
	{
		Player player = Play.Level(troll =>
		{
			troll.GetComponent<Attackable>().damageReduction = 0.5f;
			troll.GetComponent<Attackable>().damageReflect = 0.2f;
		});
		Enemy troll = Play.TrollAhead(player);
		DwarfAttackingObject hammer = player.GetComponent<DwarfAttackingObject>();
		hammer.critChance = 1f;
		hammer.lifeSteal = 0.4f;
		player.Attackable.HitWithEnvironmentDamage(100f);
		float life = player.Attackable.CurLife;
		Frames(20);

		Play.Press(Game.IngameGui.actionButton1);
		Play.Strike(player);

		// Doubled by the crit, halved by the reduction
		float dealt = hammer.TotalAttackDamage * hammer.critDamage * 0.5f;
		Assert.Equal(100f - dealt, troll.Components.attackable.CurLife, 3);
		Assert.Equal(life + dealt * 0.4f - dealt * 0.2f, player.Attackable.CurLife, 3);
		Main.XPath.Reset();
		Assert.Equal(Main.XPath.GetLang("ingameGui/popups/crit"), Game.IngameGui.comboDisplay.descriptionLabel.text);
	}

	/// <summary>
	/// Props' sequences: A attack, D dash, H attack held, S the hit of the clip playing, W 0.4 s, w 0.1 s.
	/// </summary>
	[Theory]
	[InlineData("H", true, "comboGroundSmash")]
	[InlineData("DDw", true, "dashcombo1")]
	[InlineData("ASDW", true, "combo_2C")]
	[InlineData("ASAWSDW", true, "combo_2B")]
	[InlineData("ASDW", false, "attack1")]
	public void InputSequencesMakeTheirCombosOnceLearned(string sequence, bool learned, string combo)
	{
		Host.Boot();
		Main.PlayerStats.comboHeavyAttackLearned = learned;
		Main.PlayerStats.comboJumpAttackLearned = learned;
		Main.PlayerStats.comboUppercutLearned = learned;
		Main.PlayerStats.comboCircleAttackLearned = learned;
		Player player = Play.Level(booted: true);
		Play.TrollAhead(player, 3f);

		foreach (char step in sequence)
		{
			if (step == 'A')
				Play.Press(Game.IngameGui.actionButton1);
			else if (step == 'D')
				Play.Press(Game.IngameGui.actionButton2);
			else if (step == 'H')
				Play.Press(Game.IngameGui.actionButton1, 27);
			else if (step == 'S')
				Play.Strike(player);
			else
				Frames(step == 'W' ? 12 : 3);
		}

		Assert.Equal(combo, Play.Combo(player));
	}

	[Fact]
	public void FiveHitsInARowRaiseRageUntilTheComboTimesOut()
	{
		Player player = Play.Level(troll =>
		{
			troll.GetComponent<Attackable>().maxLife = 1000f;
			troll.GetComponent<MovingObject>().canBePushed = false;
		});
		Play.TrollAhead(player);
		Main.XPath.Reset();
		string rage = Main.XPath.GetLang("ingameGui/ragemodes/rage");
		ComboDisplay display = Game.IngameGui.comboDisplay;

		// attack1, combo_1A, combo_2A, then a fresh chain: attack1, combo_1A
		for (int hit = 0; hit < 5; hit++)
		{
			if (hit == 3)
				Frames(30);
			Play.Press(Game.IngameGui.actionButton1);
			Frames(hit == 0 || hit == 3 ? 0 : 12);
			Play.Strike(player);
			if (hit == 3)
				Assert.False(display.descriptionLabel.gameObject.activeSelf);
		}

		Assert.Equal("5x", display.numberLabel.text);
		Assert.Equal(rage, display.descriptionLabel.text);
		Assert.Equal(5, Game.Statistic.highestCombo);
		// A hit taken in rage keeps the combo; 5 s without a hit end it
		player.Attackable.HitWithEnvironmentDamage(1f);
		Assert.Equal(0, Game.Statistic.comboPoints);
		Frames(160);
		Assert.Equal((int)Mathf.Pow(5, 1.5f), Game.Statistic.comboPoints);
		Assert.True(Play.Clean(Log), Log);
	}
}
