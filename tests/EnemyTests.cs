using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// An enemy's behaviour through its bridges, and its strength scaled by the level's difficulty.
/// </summary>
public class EnemyTests : EngineTest
{
	[Fact]
	public void EnemyWakesNearThePlayerThenGoesThroughHitToDeath()
	{
		Boot();
		Player player = Play.Level();
		Enemy far = Play.TrollAhead(player, 25f);
		Enemy near = Play.TrollAhead(player);

		Assert.Equal(ActionState.Sleep, Play.State(far));
		Assert.False(far.Components.attackable.enabled);
		// In reach and in view, the near one attacks at once
		Assert.Equal(ActionState.Attack, Play.State(near));

		Play.Press(Game.IngameGui.actionButton1);
		Play.Strike(player);
		Assert.Equal(ActionState.Hit, Play.State(near));
		// The hit clip plays half a second; the attack's cooldown runs on
		Frames(16);
		Assert.Equal(ActionState.AttackCooldown, Play.State(near));

		Play.Press(Game.IngameGui.actionButton1);
		Frames(12);
		Play.Strike(player);
		Assert.Equal(ActionState.Dead, Play.State(near));
		Assert.Equal("DeadEnemies", near.transform.parent.name);
		Assert.Null(near.GetComponent<EnemyBehaviour>());
		Assert.DoesNotContain(near.Components.attackable, Game.UnitManager.Attackables);
		Assert.Equal(1, Game.Statistic.killedEnemys);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void PathFromATileTheGridLeftBehindIsNotFoundAndTheLevelGoesOn()
	{
		Boot();
		Player player = Play.Level();
		MovingObject troll = Play.TrollAhead(player, 2f).GetComponent<MovingObject>();
		PathRequest request = new PathRequest(troll.GridPos, player.GetComponent<MovingObject>().GridPos, troll);
		// The player dashes away before the path thread takes the request: the grid is rebuilt around him.
		player.transform.position += new Vector3(0f, 0f, -10f);
		Frames(1);
		Assert.False(Game.GridManager.Grid.IsInGrid(request.StartPos));
		Game.Pathfinder.AddRequest(request);
		for (int i = 0; i < 50 && !request.IsSolved; i++)
			Frames(1);
		Assert.False(request.CalculatedPath.targetFound);
		Frames(10);
		Assert.True(Game.IsRunning);
	}

	[Fact]
	public void PathThreadKeepsRunningWhileTheGridIsRebuiltAroundTheMovingPlayer()
	{
		Boot();
		Player player = Play.Level();
		MovingObject walker = player.GetComponent<MovingObject>();
		MovingObject[] trolls = new[] { 3f, -3f, 5f }.Select(distance => Play.TrollAhead(player, distance).GetComponent<MovingObject>()).ToArray();
		// The player steps two tiles to and fro each frame, so his handler rebuilds and blocks the
		// grid while the path thread searches the trolls' ways to him, asked for anew each frame.
		for (int i = 0; i < 3000; i++)
		{
			foreach (MovingObject troll in trolls)
				troll.InitNewAttackTarget(walker);
			player.transform.position += new Vector3(i % 2 == 0 ? 0.8f : -0.8f, 0f, 0f);
			Frames(1);
		}
		Assert.True(Game.IsRunning);
	}

	[Fact]
	public void SpawnedEnemiesHitAsHardAsTheDifficultySays()
	{
		Boot();
		Player player = Play.Level(troll => troll.GetComponent<AttackingObject>().attackDamage = 40f);
		Enemy troll = Play.TrollAhead(player);

		Assert.Equal(40f * Game.LevelParameters.difficulty, troll.Components.attackingObject.attackDamage, 3);
		// A new difficulty replaces the old one
		Game.Difficulty = 2f;
		Assert.Equal(80f, troll.Components.attackingObject.attackDamage, 3);
		// and holds for those spawned after
		Assert.Equal(80f, Play.TrollAhead(player).Components.attackingObject.attackDamage, 3);
	}
}
