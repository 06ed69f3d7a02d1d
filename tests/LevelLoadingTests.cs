using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// The Game scene and the prefabs a level build loads, built as their files (not here) would hold
/// them: each object with the components its scripts look up and its inspector fields set.
/// </summary>
static class LevelScene
{
	/// <summary>
	/// From the level menu into the Game scene of the level, as the menu does (the level's seed
	/// through Game.OverwriteSeed when given); the level is then built frame by frame.
	/// </summary>
	public static void Enter(int levelId, int? seed = null)
	{
		GoTo(ScreenManager.Screens.LevelMenu);
		Main.ScreenManager.SelectedLevel = levelId;
		GoTo(ScreenManager.Screens.Game);
		BuildPrefabs();
		BuildScene();
		if (seed.HasValue)
			Game.OverwriteSeed = seed.Value;
	}

	public static void GoTo(ScreenManager.Screens screen)
	{
		Main.ScreenManager.ChangeScreen(screen);
		for (int i = 0; i < 60 && Application.loadedLevelName != screen.ToString(); i++)
			EngineLoop.RunFrames(1);
		Assert.Equal(screen.ToString(), Application.loadedLevelName);
	}

	/// <summary>
	/// Frames until the level runs. The monsters' prefabs get their parts once the builder has
	/// picked them (step 19), before the first one spawns; a boss level's end boss is a boss.
	/// </summary>
	public static void RunUntilBuilt()
	{
		for (int i = 0; i < 200 && (Game.UnitManager == null || Game.UnitManager.Templates.Count == 0); i++)
			EngineLoop.RunFrames(1);
		foreach (MonsterTemplate template in Game.UnitManager.Templates)
			Unit(template.prefab, typeof(Enemy)).GetComponent<Enemy>().isBoss |= Game.IsBossLevel && template.isMiniBoss;
		for (int i = 0; i < 20 && !Game.IsRunning; i++)
			EngineLoop.RunFrames(1);
		Assert.True(Game.IsRunning);
	}

	/// <summary>
	/// Frames until the intro (the camera's zoom and fade-in) has played and the player has control.
	/// </summary>
	public static void RunUntilIntroEnds()
	{
		for (int i = 0; i < 120 && Game.GameplayCam.IsInCutScene; i++)
			EngineLoop.RunFrames(1);
		Assert.False(Game.GameplayCam.IsInCutScene);
	}

	public static void Build(int levelId, int seed)
	{
		Enter(levelId, seed);
		RunUntilBuilt();
		RunUntilIntroEnds();
	}

	/// <summary>
	/// A digest of the layout: each map cell's type and block, each terrain node's type, texture,
	/// height and path flag, and the main path's blocks.
	/// </summary>
	public static string Layout()
	{
		StringBuilder s = new StringBuilder();
		foreach (MapCell cell in TerrainManager.Instance.MapCells)
			s.Append((int)cell.type).Append(cell.block == null ? "-" : cell.block.baseRect.ToString()).Append(';');
		foreach (TerrainNode node in TerrainManager.Instance.Nodes)
			s.Append((int)node.type).Append(node.texture == null ? "" : node.texture.ToString()).Append(node.position.y).Append(node.isPath).Append(';');
		foreach (MapBlock block in Game.SectionManager.GetMainPathMapBlocks())
			s.Append(block.baseRect).Append(';');
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(s.ToString())));
	}

	public static GameObject Prefab(string path)
	{
		return Resources.Load<GameObject>("Models/" + path);
	}

	public static GameObject Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// Adds the component and builds its unset inspector fields (objects, transforms, components
	/// and arrays of them) as children, depth levels down; a field of a component type an ancestor
	/// holds points at that ancestor. Other arrays, lists and strings come out empty.
	/// </summary>
	public static Component Add(GameObject go, Type type, int depth = 1)
	{
		Component c = go.GetComponent(type) ?? go.AddComponent(type);
		foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			object value = f.GetValue(c);
			if (f.IsDefined(typeof(HideInInspector)) || value as UnityEngine.Object != null || value is Array { Length: > 0 })
				continue;
			object made = Make(f.FieldType, f.Name, go.transform, depth);
			if (made != null)
				f.SetValue(c, made);
		}
		return c;
	}

	public static T Add<T>(GameObject go, int depth = 1) where T : Component
	{
		return (T)Add(go, typeof(T), depth);
	}

	static object Make(Type t, string name, Transform parent, int depth)
	{
		// The engine reads a serialized array, list or string it holds no value for as empty.
		if (t == typeof(string))
			return string.Empty;
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
			return Activator.CreateInstance(t);
		if (t.IsArray)
		{
			if (Make(t.GetElementType(), name + 0, parent, depth) is not object first || first is string)
				return Array.CreateInstance(t.GetElementType(), 0);
			Array array = Array.CreateInstance(t.GetElementType(), 3);
			array.SetValue(first, 0);
			for (int i = 1; i < 3; i++)
				array.SetValue(Make(t.GetElementType(), name + i, parent, depth), i);
			return array;
		}
		if (t == typeof(GameObject))
			return Child(name, parent);
		if (t == typeof(Transform))
			return Child(name, parent).transform;
		// A button's alternative-control hint is optional; the scene's buttons go without it.
		if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || depth <= 0 || t == typeof(ButtonAltControl))
			return null;
		for (Transform p = parent; p != null; p = p.parent)
			if (p.GetComponent(t) != null)
				return p.GetComponent(t);
		return Add(Child(name, parent), t, depth - 1);
	}

	/// <summary>
	/// A prefab with a "Model" child (its animations and skinned mesh) and the given parts.
	/// </summary>
	static GameObject Model(GameObject prefab, Type handler, params Type[] parts)
	{
		if (prefab.GetComponent<MonoHolder>() != null)
			return prefab;
		GameObject model = Child("Model", prefab.transform);
		model.tag = "Model";
		Animation animation = model.AddComponent<Animation>();
		foreach (string clip in new[] { "stand", "run", "attack1", "dash", "die", "hit", "hit1", "hit2", "hit3", "open", "close" })
			animation.AddClip(new AnimationClip(), prefab.name + "_" + clip);
		model.AddComponent<SkinnedMeshRenderer>();
		if (handler != null)
			model.AddComponent(handler);
		foreach (Type t in parts)
			Add(prefab, t);
		return prefab;
	}

	/// <summary>
	/// A unit: the player's parts with Player, or a monster's (on the monsters' layer) with own.
	/// </summary>
	public static GameObject Unit(GameObject prefab, params Type[] own)
	{
		bool player = own.Contains(typeof(Player));
		if (!player)
			prefab.layer = LayerMask.NameToLayer("Enemys");
		Type[] parts = player
			? new[] { typeof(PlayerMovingObject), typeof(DwarfAttackingObject), typeof(PlayerAttackable), typeof(PlayerAnimatedObject), typeof(CollectingObject), typeof(PlayerBehaviour), typeof(PlayerSpells), typeof(PlayerEmblemEffects), typeof(ComboCounter), typeof(PlayerBloodEffects) }
			: new[] { typeof(MovingObject), typeof(AnimatedObject), typeof(FollowBehaviour), typeof(EnemyBehaviour), typeof(Attackable), typeof(AttackingObjectMelee) };
		return Model(prefab, player ? typeof(PlayerAnimationHandler) : typeof(AnimationHandler),
			new[] { typeof(CharacterController), typeof(MonoHolder), typeof(InteractiveObject) }.Concat(parts).Concat(new[] { typeof(BuffableObject), typeof(AudioHandler) }).Concat(own).ToArray());
	}

	/// <summary>
	/// A quest item or chest standing in the level: collider, model, attackable and its own parts.
	/// </summary>
	static GameObject Item(GameObject prefab, params Type[] own)
	{
		return Model(prefab, null, new[] { typeof(BoxCollider), typeof(MonoHolder), typeof(InteractiveObject), typeof(AnimatedObject), typeof(StandingObject), typeof(Attackable) }.Concat(own).ToArray());
	}

	static void Item(string path, params Type[] own)
	{
		Item(Prefab(path), own);
	}

	/// <summary>
	/// The player (Dwarf), the health and mana globes, whose refill DropManager reads, the end
	/// chests with their quest and opening cutscene, the doors, levers, buttons and key of the
	/// quests, and the liquids WaterGenerator lays into the levels' hollows.
	/// </summary>
	static void BuildPrefabs()
	{
		if (Prefab("Units/Player/Dwarf/Dwarf").GetComponent<Player>() != null)
			return;
		Unit(Prefab("Units/Player/Dwarf/Dwarf"), typeof(Player));
		Add<CollectableLife>(Child("Globe", Prefab("Gameitems/HealthItems/HealthGlobe").transform));
		Add<CollectableMana>(Child("Globe", Prefab("Gameitems/HealthItems/ManaGlobe").transform));
		foreach (string chest in new[] { "BasicChest", "ChestDesert", "ChestWoods", "ChestStronghold", "ChestFrozen" })
		{
			Item("Gameitems/Chests/" + chest, typeof(ChestQuest));
			Add<CutsceneChest>(Child("Cutscene", Prefab("Gameitems/Chests/" + chest).transform));
		}
		foreach (string door in new[] { "Door/Door", "Desert/DesertGate", "Forest/ForestGate", "Iceworld/DarkGate", "Stronghold/StoneGate" })
			Item("Gameitems/Doors/" + door, typeof(Gate));
		Item("Gameitems/Doors/CloseGate", typeof(CloseGate));
		foreach (string world in new[] { "Desert", "Forest", "Stronghold" })
		{
			Item("Gameitems/Misc/Switch" + world, typeof(HitLever));
			Item("Gameitems/Misc/Button" + world, typeof(HitButton));
		}
		GameObject key = Child("Key", Prefab("Gameitems/Keys/KeySilver").transform);
		key.AddComponent<MeshRenderer>();
		key.AddComponent<BoxCollider>().isTrigger = true;
		Add<CollectableKey>(key);
		// The boss arenas: the fountain with its quest item and the boss's outro, and the cage with
		// the Ogre Lord's quest, its two pairs of hit buttons and the elder dwarf's outro.
		GameObject fountain = Prefab("Doodads/Deco/Forest/Fountain/FountainSet");
		fountain.AddComponent<CutsceneActII_Outro>();
		GameObject water = Child("QuestItem", Child("Water", fountain.transform).transform);
		water.AddComponent<BoxCollider>().isTrigger = true;
		Add<CollectableQuestItem>(water).questType = CollectableQuestItem.QuestType.FOUNTAIN;
		GameObject cage = Prefab("Doodads/Deco/Stronghold/Cage/CageSet");
		cage.AddComponent<CutsceneActIII_Outro>();
		cage.AddComponent<AudioHandler>();
		for (int i = 0; i < 4; i++)
			Item(Child("Button" + i, cage.transform), typeof(HitButton));
		Add<OgerLordQuest>(cage);
		foreach (string liquid in new[] { "Doodads/Deco/Forest/Water", "Doodads/Deco/Stronghold/Lava" })
		{
			Prefab(liquid).AddComponent<MeshFilter>();
			Prefab(liquid).AddComponent<MeshRenderer>();
			Add<WaterArea>(Prefab(liquid));
		}
	}

	/// <summary>
	/// The loading screen, the Game object (with the camera holder and its camera), then the UI
	/// root (a panel) with the in-game overlay, which Game hides on its first frame, and the life
	/// bars.
	/// </summary>
	static void BuildScene()
	{
		GameObject loading = new GameObject("LoadingScreen");
		loading.AddComponent<UIPanel>();
		Add<LoadingScreen>(loading).loadingBar.transform.localScale = new Vector3(400, 20, 1);

		GameObject game = new GameObject("Game");
		game.SetActive(false);
		GameObject holder = Child("CameraHolder", game.transform);
		Add<GameplayCam>(holder);
		GameObject camera = Child("Main Camera", Child("Distance", holder.transform).transform);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraShaker>();
		foreach (Type t in new[] { typeof(AssetLibrary), typeof(ControlManager), typeof(AudioHandler), typeof(DebugGame), typeof(Game) })
			game.AddComponent(t);
		game.SetActive(true);

		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		root.AddComponent<UIPanel>();
		GameObject gui = Child("IngameGui", root.transform);
		gui.SetActive(false);
		IngameGui ingameGui = Add<IngameGui>(gui, 3);
		foreach (Component c in new Component[] { ingameGui.pauseButton, ingameGui.playerHealthBar, ingameGui.comboDisplay, ingameGui.compassContainer, ingameGui.actionButton1, ingameGui.actionButton2, ingameGui.actionButton3, ingameGui.spellDisplay })
		{
			c.gameObject.AddComponent<UIAnchor>();
			c.gameObject.AddComponent<ButtonTweener>();
		}
		foreach (ButtonHandler button in gui.GetComponentsInChildren<ButtonHandler>(true))
		{
			Child("Label", button.transform).AddComponent<UILabel>();
			Child("Background", button.transform).AddComponent<UISprite>();
		}
		foreach (TextPopup popup in new[] { ingameGui.popupDamage, ingameGui.popupGold, ingameGui.popupRunes, ingameGui.popupPowerUp })
			Child("Label", popup.transform).AddComponent<UILabel>();
		Child("Needle", ingameGui.compassContainer).AddComponent<UISprite>().gameObject.AddComponent<Compass>();
		ingameGui.pauseWin.gameObject.SetActive(false);
		ingameGui.gameOverScreen.SetActive(false);
		gui.SetActive(true);
		GameObject lifebar = EngineLoop.CreatePrefab("Lifebar");
		Add<LifebarItem>(lifebar);
		Child("Lifebars", root.transform).AddComponent<LifebarManager>().lifebarPrefab = lifebar;
	}
}

/// <summary>
/// The level built behind the loading screen from Game's frames (J16), and its restart (J16, J37).
/// </summary>
public class LevelLoadingTests : EngineTest
{
	[Fact]
	public void LevelIsBuiltStepByStepBehindTheLoadingScreen()
	{
		Boot();
		LevelScene.Enter(2, 1234);
		LoadingScreen loading = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
		Transform bar = loading.loadingBar.transform;
		Frames(2);

		Assert.Equal("loading_desert", loading.background.spriteName);
		Assert.Equal(Props.LEVEL_GetActName(2), loading.labelActName.text);
		Assert.Equal(Props.LEVEL_GetLevelName(2), loading.labelLevelName.text);
		Assert.Equal(0, bar.localScale.x);
		for (int i = 0; i < 30; i++)
		{
			float last = bar.localScale.x;
			Frames(1);
			Assert.True(bar.localScale.x > last);
		}
		Assert.True(Game.IsGeneratingLevel);
		LevelScene.RunUntilBuilt();

		Assert.Equal(400, bar.localScale.x);
		Assert.False(loading.gameObject.activeSelf);
		Assert.True(Game.IngameGui.gameObject.activeSelf);
		Assert.Equal(GameObject.Find("Player"), Game.UnitManager.Player.gameObject);
		Assert.NotNull(GameObject.Find("Terrain"));
		Assert.NotNull(GameObject.Find("QuestItems"));
		Assert.Contains("LEVEL SEED: 1234", Log);
		Assert.Equal(2, Main.PlayerStats.LastPlayedLevel);
		Assert.Equal(1234, Main.PlayerStats.debug_LastLevelSeed);
		Frames(60);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void F9TearsTheLevelDownAndRebuildsTheSameLayout()
	{
		Boot();
		LevelScene.Build(2, 1234);
		string layout = LevelScene.Layout();
		GameObject player = GameObject.Find("Player");

		Input.PressKey(KeyCode.F9);
		Frames(1);

		Assert.Contains("Restarting engine... #1", Log);
		Assert.True(player == null);
		Assert.True(Game.IsGeneratingLevel);
		Assert.True(UnityEngine.Object.FindObjectOfType<LoadingScreen>().gameObject.activeSelf);
		LevelScene.RunUntilBuilt();
		Assert.Equal(layout, LevelScene.Layout());
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Player>());
		foreach (string part in new[] { "Terrain", "QuestItems", "Doodads", "Effects & Projectiles" })
			Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == part);
		Assert.DoesNotContain("Exception", Log);
	}
}
