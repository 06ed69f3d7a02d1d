using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the written helpers that the game's jobs rest on: the state machine's bridges (screens,
/// the player's combos, enemies) and the ground-plane angles (paths, movement, aiming).
/// </summary>
public class HelperRulesTests : EngineTest
{
	private static void Step(StateMachine machine, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Frames(1);
			machine.Update();
		}
	}

	[Fact]
	public void BridgesWaitOutTheirBlockingTimeAndFireByLifetimeScaledByTheirMultiplier()
	{
		State idle = new State("idle"), combo = new State("combo"), dash = new State("dash");
		StateMachine machine = new StateMachine(idle);
		List<string> changes = new List<string>();
		machine.StateChanged = old => changes.Add(old.Name + ">" + machine.CurrentState.Name);
		bool attack = true;
		// Not autoproof: only an explicit proof (as ScreenManager makes) opens it.
		StateBridge toDash = new StateBridge(idle, dash, false);
		toDash.Conditions += bridge => !attack;
		machine.AddBridge(toDash);
		// As the player's combo: opens on the attack key once 0.2 s have passed in idle.
		StateBridge toCombo = new StateBridge(idle, combo, true, 0.2f);
		toCombo.Conditions += bridge => attack;
		machine.AddBridge(toCombo);
		// No condition of its own: the combo ends by its lifetime.
		StateBridge comboEnd = new StateBridge(combo, idle, true, 0.6f, 0.6f);
		machine.AddBridge(comboEnd);

		Step(machine, 5);
		Assert.Same(idle, machine.CurrentState);
		Step(machine, 2);
		Assert.Same(combo, machine.CurrentState);
		Step(machine, 16);
		Assert.Same(combo, machine.CurrentState);
		Step(machine, 2);
		Assert.Same(idle, machine.CurrentState);

		// Twice the speed halves both times.
		toCombo.TimeMultiplier = 2f;
		comboEnd.TimeMultiplier = 2f;
		Step(machine, 2);
		Assert.Same(idle, machine.CurrentState);
		Step(machine, 2);
		Assert.Same(combo, machine.CurrentState);
		Step(machine, 7);
		Assert.Same(combo, machine.CurrentState);
		Step(machine, 2);
		Assert.Same(idle, machine.CurrentState);

		attack = false;
		Step(machine, 10);
		Assert.Same(idle, machine.CurrentState);
		machine.CurrentState.proofStateChanges();
		Assert.Same(dash, machine.CurrentState);
		Assert.Equal(new[] { "idle>combo", "combo>idle", "idle>combo", "combo>idle", "idle>dash" }, changes);
	}

	[Fact]
	public void GroundAnglesTurnClockwiseFromForwardAsTheEngineRotates()
	{
		// PathGenerator takes +90 (or -270 across the wrap) between two steps as a right turn.
		Vector2[] clockwise = { new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, -1), new Vector2(-1, 0) };
		for (int i = 0; i < 4; i++)
		{
			float turn = Mathf.Round(GeneralHelper.Vec2Deg(clockwise[(i + 1) % 4]) - GeneralHelper.Vec2Deg(clockwise[i]));
			Assert.True(turn == 90f || turn == -270f, "right turn " + i + ": " + turn);
			turn = Mathf.Round(GeneralHelper.Vec2Deg(clockwise[i]) - GeneralHelper.Vec2Deg(clockwise[(i + 1) % 4]));
			Assert.False(turn == 90f || turn == -270f, "left turn " + i + ": " + turn);
		}

		// A y rotation and its ground direction (cameras, movement), and the rotation that looks
		// from one position to another (aiming), agree with the engine's rotations.
		foreach (float y in new[] { 30f, 135f, 250f })
		{
			Vector3 forward = Quaternion.Euler(0f, y, 0f) * Vector3.forward;
			Vector2 direction = GeneralHelper.Deg2Vec(y);
			Assert.Equal(forward.x, direction.x, 4);
			Assert.Equal(forward.z, direction.y, 4);
			Vector3 from = new Vector3(2f, 0f, -1f);
			float look = GeneralHelper.GetYRotationFromPosToPos(from, from + forward * 5f);
			Assert.Equal(y, Mathf.Repeat(look, 360f), 3);
		}
	}
}
