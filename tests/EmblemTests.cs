using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// An emblem picked up with its strike and ultimate learned: the buffed hammer's ground smash
/// runs the strike, the spell button pressed again the ultimate (PlayerEmblemEffects).
/// </summary>
public class EmblemTests : EngineTest
{
	/// <summary>
	/// The arena with the emblem walked into and used, its strike and ultimate bought (first rank)
	/// and the ground smash (the held attack) learned.
	/// </summary>
	static Player PickUp(string emblem)
	{
		Player player = WalkIntoEmblem(emblem);
		Play.Press(Game.IngameGui.actionButton3);
		return player;
	}

	static Player WalkIntoEmblem(string emblem)
	{
		Boot();
		Main.PlayerStats.comboHeavyAttackLearned = true;
		Main.SkillManager.GetSkill(emblem.ToLower() + "_strike").Buy();
		Main.SkillManager.GetSkill(emblem.ToLower() + "_ultimate").Buy();
		Player player = Play.Level();
		GameObject drop = Game.DropManager.DropOjectAtWithOffset(GameScene.Prefab("Gameitems/PowerUps/EmblemOf" + emblem), player.gameObject, 1f);
		Frames(1);
		Play.WalkInto(player, drop);
		return player;
	}

	static Enemy TrollAt(Player player, Vector3 offset)
	{
		Enemy troll = Play.TrollAhead(player, 0f);
		troll.transform.position = player.transform.position + offset;
		return troll;
	}

	/// <summary>Four trolls 3 away, where the rings' eight objects pass.</summary>
	static Enemy[] Around(Player player)
	{
		return new[] { Vector3.forward, Vector3.right, Vector3.back, Vector3.left }.Select(side => TrollAt(player, side * 3f)).ToArray();
	}

	static void Smash(Player player)
	{
		Play.Press(Game.IngameGui.actionButton1, 27);
		Assert.Equal("comboGroundSmash", Play.Combo(player));
		Play.Strike(player);
	}

	/// <summary>
	/// Trolls at the distances along the player's look (behind him for those below 0), then the
	/// strike and a second; the smash reaches 3.3 ahead, the hammer's hit 2: none is hit.
	/// </summary>
	static Enemy[] StrikeAlongTheLook(string emblem, params float[] distances)
	{
		Player player = PickUp(emblem);
		Vector3 look = player.GetComponent<MovingObject>().LookDirection.normalized;
		Enemy[] trolls = distances.Select(distance => TrollAt(player, look * distance)).ToArray();
		Smash(player);
		Frames(30);
		return trolls;
	}

	static bool Has(Enemy troll, BuffType buff)
	{
		return troll.GetComponent<BuffableObject>().HasBuffType(buff);
	}

	[Fact]
	public void EachEmblemLessonFollowsTheLastUpToTheUltimate()
	{
		Player player = WalkIntoEmblem("Fire");
		TutorialTests.WaitForHeadline(Main.SkillManager.GetSkill("fire_effect").Name);
		Play.Press(Game.IngameGui.actionButton3);
		TutorialTests.WaitForHeadline(Main.SkillManager.GetSkill("fire_strike").Name);
		Smash(player);
		TutorialTests.WaitForHeadline(Main.SkillManager.GetSkill("fire_ultimate").Name);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void FireWallBurnsWhoStandsInItAndTheInfernoRingBurnsAllAround()
	{
		Enemy[] trolls = StrikeAlongTheLook("Fire", 6f, -6f);
		Assert.True(Has(trolls[0], BuffType.FireWall));
		Assert.True(trolls[0].Components.attackable.CurLife < 100f);
		Assert.False(Has(trolls[1], BuffType.FireWall));
		Assert.Equal(100f, trolls[1].Components.attackable.CurLife);

		Enemy[] around = Around(Game.UnitManager.Player);
		Play.Press(Game.IngameGui.actionButton3);
		Frames(15);
		Assert.All(around, troll => Assert.True(troll.Components.attackable.CurLife < 100f));
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void FrozenMobBurstsAtTheStrikeAndTheFrostNovaFreezesAllAroundForItsTime()
	{
		Player player = PickUp("Ice");
		Vector2 heading = Game.ControllManager.camRotationOffset;
		Enemy troll = TrollAt(player, new Vector3(heading.x, 0f, heading.y));
		Play.Press(Game.IngameGui.actionButton1);
		Play.Strike(player);
		Frames(1);
		Assert.Equal(ActionState.Freeze, Play.State(troll));
		Vector3 frozenAt = troll.transform.position;
		// The player steps back 3, turning from it: out of the smash's and the hammer's reach (2),
		// in the strike's (5 1/3 at its first rank)
		Input.SetAxis("VerticalKeys", -1f);
		Frames(30);
		Input.SetAxis("VerticalKeys", 0f);

		Smash(player);
		Assert.True(troll == null);
		Assert.Equal(frozenAt, Object.FindObjectOfType<Bursting>().transform.position);

		// The ultimate's first rank freezes for 5 1/3 s: 160 frames
		Enemy[] around = Around(player);
		Play.Press(Game.IngameGui.actionButton3);
		Frames(150);
		Assert.All(around, frozen => Assert.Equal(ActionState.Freeze, Play.State(frozen)));
		Frames(30);
		Assert.All(around, frozen => Assert.NotEqual(ActionState.Freeze, Play.State(frozen)));
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void DeathBreathInfectsAlongTheLookAndTheExecutionKillsTheInfectedInItsRange()
	{
		Enemy[] trolls = StrikeAlongTheLook("Vampire", 4f, 7f, -3f);
		Assert.True(Has(trolls[0], BuffType.Vampire));
		Assert.True(Has(trolls[1], BuffType.Vampire));
		Assert.False(Has(trolls[2], BuffType.Vampire));

		// The ultimate's first rank reaches a third of 16: the near one, not the far one
		Play.Press(Game.IngameGui.actionButton3);
		Frames(1);
		Assert.Equal(ActionState.Dead, Play.State(trolls[0]));
		Assert.NotEqual(ActionState.Dead, Play.State(trolls[1]));
		Assert.NotEqual(ActionState.Dead, Play.State(trolls[2]));
		Assert.DoesNotContain("Exception", Log);
	}
}
