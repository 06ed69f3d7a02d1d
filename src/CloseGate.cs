/*
 * Closes an open gate once the player stands inside its section.
 */
using UnityEngine;

public class CloseGate : Gate
{
	protected override void updateGate()
	{
		base.updateGate();
		if (gateIsOpen && Section.IsInsideSection(playerTransform.position))
		{
			closeGate();
		}
	}
}
