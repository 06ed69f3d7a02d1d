using UnityEngine;
using Xunit;

/// <summary>
/// The cutscenes: GameplayCam fades into a scene, plays it, and hands the camera back when the
/// scene raises OnFinish.
/// </summary>
public class CutsceneTests : EngineTest
{
	int finished;
	int handedBack;

	/// <summary>The level's scene object (a new one where the level holds none), and the cutscene's listeners a boss would hold.</summary>
	T Scene<T>() where T : Cutscene
	{
		T scene = Object.FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
		scene.OnFinish += () => finished++;
		Game.GameplayCam.FinishedCutscene += () => handedBack++;
		return scene;
	}

	[Fact]
	public void SceneSkippedDuringTheFadeStillEnds()
	{
		Boot();
		Play.Level();
		Game.GameplayCam.PlayCutscene(Scene<CutsceneActII_Outro>());
		Frames(5);

		// A skip takes two presses
		Game.GameplayCam.SkipCutscene();
		Assert.True(Game.GameplayCam.IsInCutScene);
		Game.GameplayCam.SkipCutscene();

		Assert.False(Game.GameplayCam.IsInCutScene);
		Assert.Equal(1, finished);
		Assert.Equal(1, handedBack);
		Frames(40);
		Assert.Equal(1, finished);
	}

	[Fact]
	public void BossDefeatSlowsTimeThenPlaysItsSceneUnskippable()
	{
		Boot();
		// The act II boss's scene in its level, whose fountain it repairs.
		GameScene.Build(7, 1);
		CutsceneActII_Outro scene = Scene<CutsceneActII_Outro>();

		Game.GameplayCam.PlayCutsceneBossDefeat(scene);
		Frames(30);
		Assert.Equal(0.25f, Time.timeScale);
		Game.GameplayCam.SkipCutscene();
		Game.GameplayCam.SkipCutscene();
		Assert.False(scene.isSkippable);
		Assert.Equal(0, finished);

		// Three real seconds slowed, then the second of the fade into the scene, which is still a
		// cutscene for the camera
		Frames(80);
		Assert.True(Game.GameplayCam.IsInCutScene);
		Frames(15);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, finished);
		Assert.Equal(1, handedBack);
		Assert.False(Game.GameplayCam.IsInCutScene);
		Assert.DoesNotContain("Exception", Log);
	}
}
