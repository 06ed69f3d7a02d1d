using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using PickType = ChestPickItem.PickType;

/// <summary>
/// Builds what a screen's scene or a slot prefab would hold: each empty public field of a game
/// component that names a GameObject, Transform or component gets an object of its own, inside a
/// holder under the component (so hiding a field's parent hides that field only); arrays get six.
/// Buttons get a collider, an image button with its sprite and a child label; the game's own
/// components are filled in turn (buttons keep their defaults).
/// </summary>
internal static class Ui
{
	public static T Add<T>(Transform parent, string name = null) where T : Component
	{
		return (T)Make(typeof(T), parent, name ?? typeof(T).Name, false);
	}

	public static T Fill<T>(T c) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType;
			if (t.IsArray && IsObject(t.GetElementType()) && (f.GetValue(c) == null || ((Array)f.GetValue(c)).Length == 0))
			{
				Array a = Array.CreateInstance(t.GetElementType(), 6);
				for (int i = 0; i < a.Length; i++) a.SetValue(Make(t.GetElementType(), c.transform, f.Name + i, true), i);
				f.SetValue(c, a);
			}
			else if (IsObject(t) && (f.GetValue(c) as UnityEngine.Object) == null)
				f.SetValue(c, Make(t, c.transform, f.Name, true));
		}
		return c;
	}

	/// <summary>A slot prefab: the slot with its marker, collider and drag contents.</summary>
	public static GameObject Template<T>() where T : ItemSlot
	{
		GameObject prefab = EngineLoop.CreatePrefab(typeof(T).Name);
		prefab.AddComponent<BoxCollider>();
		prefab.AddComponent<UIDragPanelContents>();
		Fill(prefab.AddComponent<Exclamation>());
		Fill(prefab.AddComponent<T>());
		return prefab;
	}

	/// <summary>A panel of the Forge: the manager, its draggable panel holding the slots.</summary>
	public static T Panel<T>(Transform parent, GameObject template) where T : ItemSlotManager
	{
		T manager = new GameObject(typeof(T).Name).AddComponent<T>();
		manager.transform.parent = parent;
		GameObject panel = new GameObject("Panel");
		panel.transform.parent = manager.transform;
		manager.ItemContainer = panel.AddComponent<UIPanel>();
		manager.draggablePanel = panel.AddComponent<UIDraggablePanel>();
		manager.container = panel.transform;
		manager.itemSlotTemplate = template;
		return manager;
	}

	/// <summary>The UI camera the scene holds (the "!" markers look through it).</summary>
	public static void Camera()
	{
		new GameObject("UICamera", typeof(Camera), typeof(UICamera));
	}

	public static void Click(Component button)
	{
		UICamera.Notify(button.gameObject, "OnClick", null);
	}

	public static string Text(string path, params object[] args)
	{
		return Main.XPath.GetLangRoot(path, args);
	}

	private static bool IsObject(Type t)
	{
		return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
	}

	private static object Make(Type t, Transform parent, string name, bool inHolder)
	{
		if (inHolder)
		{
			GameObject holder = new GameObject(name + "Holder");
			holder.transform.parent = parent;
			parent = holder.transform;
		}
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		if (t == typeof(GameObject)) return go;
		if (t == typeof(Transform)) return go.transform;
		if (typeof(ButtonHandler).IsAssignableFrom(t))
		{
			go.AddComponent<BoxCollider>();
			go.AddComponent<UIImageButton>().target = Add<UISprite>(go.transform, "Background");
			Add<UILabel>(go.transform, "Label");
		}
		Component c = go.AddComponent(t);
		if (t.Assembly == typeof(Main).Assembly && !(c is ButtonHandler)) Fill(c);
		return c;
	}
}

/// <summary>
/// The chest pick after a won level (J28), reached as the game walks its screens.
/// </summary>
public class ChestPickTests : EngineTest
{
	/// <summary>
	/// What a won level leaves (Game.SetupLevel, LevelManager.FinishGame) on the way from the level
	/// menu through the game to the chest pick.
	/// </summary>
	internal static Statistic WinLevel(int level, Statistic stat = null)
	{
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.LevelMenu);
		Main.ScreenManager.SelectedLevel = level;
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Game);
		stat = stat ?? new Statistic();
		stat.levelId = level;
		Main.PlayerStats.LastPlayedLevel = level;
		stat.unlockedNewLevel = Main.PlayerStats.SolveLevel(level);
		Main.GlobalStatistic.Add(stat, true);
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.ChestPick);
		return stat;
	}

	/// <summary>The chest pick scene: notifications, gold bar, key window and the screen.</summary>
	internal static ChestPick BuildChestPick(out ChestPickIAPWindow window)
	{
		Ui.Add<NotificationManager>(null);
		window = Ui.Add<ChestPickIAPWindow>(null);
		ChestPick screen = Ui.Add<ChestPick>(null);
		foreach (ChestPickItem item in screen.items) item.skillpointsSprite.AddComponent<UISprite>();
		Frames(1);
		return screen;
	}

	private static ChestPickItem Item(ChestPick screen, PickType type)
	{
		return screen.items.First(item => item.pickType == type && item.button.IsEnabled);
	}

	[Fact]
	public void TutorialDealGivesRuneThenSecretSkillPointsSetItemAndGoldAndLeavesToStory()
	{
		Boot();
		WinLevel(0);
		ChestPick screen = BuildChestPick(out ChestPickIAPWindow window);

		Assert.Equal(Ui.Text("menu/chestpick/runeTutorial"), screen.headline.text);
		Assert.Equal(new[] { PickType.RuneFragment }, screen.items.Where(item => item.button.IsEnabled).Select(item => item.pickType));
		Assert.False(window.gameObject.activeSelf);

		// The key window adds its keys without any store step, saves, and closes.
		window.Open();
		Frames(1);
		Ui.Click(window.iapItems[0].button);
		Assert.Equal(1, Main.PlayerStats.Keys);
		Assert.False(window.gameObject.activeSelf);

		Ui.Click(Item(screen, PickType.RuneFragment).button);
		Assert.Equal(1, Main.PlayerStats.RuneFragments);
		Assert.Equal(Ui.Text("menu/chestpick/headline"), screen.headline.text);
		Assert.StartsWith(Ui.Text("notifications/runeFound"), NotificationManager.Instance.headline.text);

		ChestPickItem secret = Item(screen, PickType.Locked);
		Ui.Click(secret.button);
		Assert.Equal(0, Main.PlayerStats.Keys);
		Assert.Equal(PickType.Skillpoints, secret.pickType);
		Ui.Click(secret.button);
		Assert.InRange(Main.PlayerStats.SkillPoints, 1, 3);

		ChestPickItem set = Item(screen, PickType.SetItem);
		Ui.Click(set.button);
		SetCollection collection = Main.SetCollectionManager.Collections.Single(c => !c.Unlocked && c.NumCollected == 1);
		Assert.Contains(collection.Name, NotificationManager.Instance.headline.text);

		int gold = Main.PlayerStats.Money;
		Ui.Click(Item(screen, PickType.Gold).button);
		Assert.True(Main.PlayerStats.Money > gold);
		Assert.Equal(Main.PlayerStats.Money.ToString(), screen.goldBar.goldLabel.text);
		Assert.DoesNotContain(screen.items, item => item.button.IsEnabled);

		Frames(60);
		Assert.Equal("Story", Application.loadedLevelName);
		Assert.Equal(-1, Main.ScreenManager.SelectedLevel);
		Assert.DoesNotContain("Exception", Log);

		// Leaving saved the finished tutorial with what was picked.
		EngineLoop.EndRun();
		Boot();
		Assert.True(Main.PlayerStats.chestTutorialCompleted);
		Assert.Equal(1, Main.PlayerStats.RuneFragments);
	}

	[Fact]
	public void NormalDealKeepsTheSecretChestShutWithoutKeyAndLeavesToResultsAfterThreePicks()
	{
		Boot();
		WinLevel(1);
		UnityEngine.Random.seed = 2;
		ChestPick screen = BuildChestPick(out _);
		Assert.Equal(Ui.Text("menu/chestpick/headline"), screen.headline.text);

		ChestPickItem secret = screen.items.Single(item => item.pickType == PickType.Locked);
		Ui.Click(secret.button);
		Assert.Equal(PickType.Locked, secret.pickType);
		Assert.Equal(Ui.Text("menu/chestpick/headline"), screen.headline.text);

		Ui.Click(Item(screen, PickType.Trash).button);
		Ui.Click(Item(screen, PickType.Gold).button);
		Assert.Equal(Ui.Text("menu/chestpick/notePicksLeft", 1), screen.headline.text);
		int collected = Main.SetCollectionManager.Collections.Sum(set => set.NumCollected);
		Ui.Click(Item(screen, PickType.SetItem).button);
		Assert.Equal(collected + 1, Main.SetCollectionManager.Collections.Sum(set => set.NumCollected));
		Assert.DoesNotContain(screen.items, item => item.button.IsEnabled);
		Assert.Equal(Main.GlobalStatistic.LastLevelStatistic.collectedMoney, Main.PlayerStats.Money);

		Frames(60);
		Assert.Equal("Statistic", Application.loadedLevelName);
		Assert.Equal(0, Main.PlayerStats.RuneFragments);
		Assert.DoesNotContain("Exception", Log);
	}
}
