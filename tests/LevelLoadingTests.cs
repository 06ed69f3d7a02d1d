/*
 * Checks how a level loads in the engine harness. Entering the game scene with a level id and a
 * seed shows the loading screen with the act's art and names, and its bar must grow on every
 * frame. Once the build is done, the screen must be hidden, the in-game GUI and the level objects
 * must exist, and the level and seed must be recorded in the player stats. F9 on a built level
 * must destroy the old player, bring the loading screen back and rebuild an identical layout.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The level built behind the loading screen from Game's frames, and its restart.
/// </summary>
public class LevelLoadingTests : EngineTest
{
	[Fact]
	public void LevelIsBuiltStepByStepBehindTheLoadingScreen()
	{
		Boot();
		GameScene.Enter(2, 1234);
		LoadingScreen loading = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
		Transform bar = loading.loadingBar.transform;
		// The labels and bar are read only after two frames, and at that point the bar's x scale
		// must still be exactly 0.
		Frames(2);

		Assert.Equal("loading_desert", loading.background.spriteName);
		Assert.Equal(Props.LEVEL_GetActName(2), loading.labelActName.text);
		Assert.Equal(Props.LEVEL_GetLevelName(2), loading.labelLevelName.text);
		Assert.Equal(0, bar.localScale.x);
		// Each of the next 30 frames must widen the bar strictly, and the level must still be
		// generating after them.
		for (int i = 0; i < 30; i++)
		{
			float last = bar.localScale.x;
			Frames(1);
			Assert.True(bar.localScale.x > last);
		}
		Assert.True(Game.IsGeneratingLevel);
		GameScene.RunUntilBuilt();

		// After the build finishes, the bar's x scale must end at exactly 400.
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
		GameScene.Build(2, 1234);
		string layout = LevelGenerationTests.Layout();
		GameObject player = GameObject.Find("Player");

		Input.PressKey(KeyCode.F9);
		Frames(1);

		Assert.Contains("Restarting engine... #1", Log);
		// Unity's overloaded == makes a destroyed object compare equal to null, so this checks
		// that the old player was gone one frame after F9.
		Assert.True(player == null);
		Assert.True(Game.IsGeneratingLevel);
		Assert.True(UnityEngine.Object.FindObjectOfType<LoadingScreen>().gameObject.activeSelf);
		GameScene.RunUntilBuilt();
		// The same seed must give the same Layout string, and the rebuild must leave exactly one
		// player and one of each top-level part.
		Assert.Equal(layout, LevelGenerationTests.Layout());
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Player>());
		foreach (string part in new[] { "Terrain", "QuestItems", "Doodads", "Effects & Projectiles" })
			Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == part);
		Assert.DoesNotContain("Exception", Log);
	}
}
