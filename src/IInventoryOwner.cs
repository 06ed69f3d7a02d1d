/*
 * Lets an implementer expose its world position and Inventory together.
 */
using UnityEngine;

public interface IInventoryOwner {
	Vector3 WorldPosition { get; }

	Inventory Inventory { get; }
}
