using UnityEngine;

/// <summary>
/// Extends movement for the player. On a tile change it rebuilds the grid around the player's grid
/// position and refreshes unit blocking and colliders. Each update samples the terrain under a
/// point offset 2 units in x and z to pick a footstep sound, and each footstep plays that sound and
/// adds one step to the achievement count.
/// </summary>
public class PlayerMovingObject : MovingObject
{
	SoundType currentFootstepSoundType = SoundType.Footstep_Concrete;
	
	protected override void OnTileChangedHandler()
	{
		base.OnTileChangedHandler();
		Game.GridManager.CreateNewGrid(this.GridPos);
		Game.UnitManager.BlockAllUnitPositions();
		Game.ColliderManager.CheckCollider();
	}

	public override void UpdateUnit()
	{
		base.UpdateUnit();
		//Get current footstep sound type
		TerrainNode node = TerrainManager.Instance.NodeAt(new Vector3(trans.localPosition.x + 2f, 0, trans.localPosition.z + 2f));
				
		currentFootstepSoundType = node.texture.soundType;
	}

	public override void HandleFootstep()
	{
		base.HandleFootstep();
		if (monoHolder.audioHandler != null) {
			monoHolder.audioHandler.Play(currentFootstepSoundType, true);
		}

		Main.AchievementManager.AddValue("StepsTaken", 1);
	}
}
