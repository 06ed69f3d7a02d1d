using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The lessons in a level: TutorialController's queue on Game, started by IngameGui.StartUnit
/// and advanced by the player's attack events.
/// </summary>
public class TutorialTests : EngineTest
{
	static TutorialController Tutorial { get { return Game.IngameGui.tutorialController; } }

	/// <summary>Raises the player's move events as the attacking object does when a move lands.</summary>
	static PlayerAttackingObject Attacks { get { return Game.UnitManager.Player.GetComponent<PlayerAttackingObject>(); } }

	static string Name(string lesson)
	{
		Main.XPath.Reset();
		return Main.XPath.GetLang("tutorials/" + lesson + "/name");
	}

	/// <summary>Runs frames until the lesson shows (a notification on screen holds it back).</summary>
	static void WaitFor(string lesson)
	{
		WaitForHeadline(Name(lesson));
	}

	/// <summary>Runs frames until a lesson with this headline shows (an emblem's lessons are headed by the skill's name).</summary>
	internal static void WaitForHeadline(string headline)
	{
		for (int i = 0; i < 300 && (Tutorial.headline.text != headline || !Tutorial.gameObject.activeSelf); i++)
			Frames(1);
		Assert.Equal(headline, Tutorial.headline.text);
		Assert.True(Tutorial.HasTutorialRunning);
	}

	[Fact]
	public void TutorialLevelTeachesEachMoveInTurnAndStoresTheLearnedCombos()
	{
		Boot();
		PlayerStats stats = Main.PlayerStats;
		stats.comboUppercutLearned = stats.comboJumpAttackLearned = stats.comboCircleAttackLearned = stats.comboHeavyAttackLearned = false;
		GameScene.Build(0);
		Collider attackButton = Game.IngameGui.actionButton1.GetComponent<Collider>();

		// Touch controls: the first lesson ends when the player leaves the joystick zone.
		WaitFor("Joystick");
		Assert.False(attackButton.enabled);
		GameObject zone = new GameObject("TutorialJoystick");
		zone.AddComponent<TutorialJoystickZone>();
		zone.SendMessage("OnTriggerExit", Game.UnitManager.Player.GetComponent<Collider>());

		WaitFor("Attack");
		Assert.Equal("0/3", Tutorial.counter.text);
		Assert.Equal("tutorial_attack_controller", Tutorial.buttonGraphics[0].spriteName);
		Attacks.OnAttack();
		Attacks.OnAttack();
		Assert.Equal("2/3", Tutorial.counter.text);
		Attacks.OnAttack();
		Assert.False(Tutorial.HasTutorialRunning);
		Frames(15);
		Assert.True(attackButton.enabled);

		var lessons = new (string, Func<PlayerAttackingObject.AttackEvent>)[] {
			("Dash", () => Attacks.OnDash), ("Uppercut", () => Attacks.OnUppercut), ("JumpAttack", () => Attacks.OnJumpAttack),
			("CircularAttack", () => Attacks.OnCircleAttack), ("HeavyAttack", () => Attacks.OnHeavyAttack) };
		foreach (var (lesson, move) in lessons)
		{
			WaitFor(lesson);
			Assert.False(Tutorial.counter.gameObject.activeSelf);
			move()();
			Assert.False(Tutorial.HasTutorialRunning);
		}

		// The last lesson times out on its own and ends the queue.
		WaitFor("Chest");
		Frames(200);
		Assert.False(Tutorial.HasTutorialRunning);
		Assert.False(Tutorial.gameObject.activeSelf);
		Assert.True(stats.comboUppercutLearned && stats.comboJumpAttackLearned && stats.comboCircleAttackLearned && stats.comboHeavyAttackLearned);
	}

	[Fact]
	public void MovesDoNotCountWhileANotificationHidesTheLesson()
	{
		Boot();
		GameScene.Build(0);
		WaitFor("Joystick");
		Tutorial.TutorialJoystickEnd();
		WaitFor("Attack");

		Game.IngameGui.notificationManager.ShowMessage("Level up!");
		Assert.False(Tutorial.gameObject.activeSelf);
		Attacks.OnAttack();
		Assert.Equal("0/3", Tutorial.counter.text);

		// The lesson comes back when the notification has faded out.
		Frames(4 * 30 + 30);
		Assert.True(Tutorial.gameObject.activeSelf);
		Attacks.OnAttack();
		Assert.Equal("1/3", Tutorial.counter.text);
	}

	[Fact]
	public void LaterLevelTeachesTheFirstComboNotLearnedAndTheCompassLessonWaitsForIt()
	{
		Boot();
		// The learned flags start true; a save can hold them unlearned.
		Main.PlayerStats.comboJumpAttackLearned = Main.PlayerStats.comboUppercutLearned = false;
		GameScene.Build(2);

		WaitFor("JumpAttack");
		Assert.Equal(new[] { "tutorial_dash_controller", "tutorial_dash_controller" },
			new[] { Tutorial.buttonGraphics[0].spriteName, Tutorial.buttonGraphics[1].spriteName });
		Assert.False(Tutorial.buttonGraphics[2].gameObject.activeSelf);
		Assert.False(Tutorial.TutorialCompass());

		Attacks.OnJumpAttack();
		Assert.True(Main.PlayerStats.comboJumpAttackLearned);
		Assert.False(Main.PlayerStats.comboUppercutLearned);
		// It may start once the ended lesson has faded out.
		Frames(30);
		Assert.True(Tutorial.TutorialCompass());
		Assert.Equal(Name("CompassGotLost"), Tutorial.headline.text);
	}
}
