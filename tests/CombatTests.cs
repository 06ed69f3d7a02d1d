using UnityEngine;
using Xunit;

/// <summary>
/// The player's walk, attack, dash and combos through ControlManager and the on-screen buttons,
/// and the hits through DamageCalculator and ComboCounter.
/// </summary>
public class CombatTests : EngineTest
{
	/// <summary>
	/// The input, held for a second, runs the player along the camera's heading in the input's
	/// scheme, speeding up to 5 a second; released, it stops the player.
	/// </summary>
	internal static void RunsAlongTheHeadingUntilReleased(Player player, InputScheme scheme, System.Action hold, System.Action release)
	{
		Vector3 start = player.transform.position;
		hold();
		Frames(30);
		Assert.Equal(scheme, Main.Options.InputScheme);
		Assert.Equal(ActionState.Run, player.CurrentState);
		Vector2 walked = new Vector2(player.transform.position.x - start.x, player.transform.position.z - start.z);
		Assert.InRange(walked.magnitude, 3f, 5f);
		Assert.Equal(1f, Vector2.Dot(walked.normalized, Game.ControllManager.camRotationOffset), 2);

		release();
		Frames(10);
		Vector3 stopped = player.transform.position;
		Frames(10);
		Assert.Equal(stopped, player.transform.position);
		Assert.Equal(ActionState.Idle, player.CurrentState);
	}

	[Fact]
	public void HeldKeysWalkThePlayerAlongTheCamerasHeadingUntilReleased()
	{
		Boot();
		RunsAlongTheHeadingUntilReleased(Play.Level(), InputScheme.MouseAndKeyboard, () => Input.SetAxis("VerticalKeys", 1f), () => Input.SetAxis("VerticalKeys", 0f));
	}

	[Fact]
	public void AttackButtonHitsForDamageCalculatorsDamageAndKillsAtZero()
	{
		Boot();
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
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void DodgedHitTakesNoLife()
	{
		Boot();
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
		Boot();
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
		Boot();
		Main.PlayerStats.comboHeavyAttackLearned = learned;
		Main.PlayerStats.comboJumpAttackLearned = learned;
		Main.PlayerStats.comboUppercutLearned = learned;
		Main.PlayerStats.comboCircleAttackLearned = learned;
		Player player = Play.Level();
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
		Boot();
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
		Assert.DoesNotContain("Exception", Log);
	}
}
