/*
 * Value-type item record: a type, display strings and a min–max range, copied on assignment.
 */
using System;using System.Collections.Generic;
using UnityEngine;

public struct Item {
	public ItemType type;

	public string icon;

	public string name;

	public string description;

	public string special;

	public float min;

	public float max;
}
