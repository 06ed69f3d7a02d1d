/*
 * Keeps a value clamped between zero and its maximum and changes it by fractions of that maximum.
 * Each change raises onValueChanged, and raises onGotFull only when the value climbs to the
 * maximum from below it.
 */
using UnityEngine;

/// <summary>
/// A refillable amount, such as the player's mana, kept as a proportion of its maximum.
/// </summary>
public class Energy
{
	public delegate void EnergyEvent();

	public event EnergyEvent onValueChanged;
	public event EnergyEvent onGotFull;

	private float max;
	private float value;

	public Energy(float max)
	{
		this.max = max;
		this.value = max;
	}

	public float Proportion
	{
		get { return value / max; }
	}

	public bool IsEmpty
	{
		get { return value <= 0f; }
	}

	public void AddPortion(float portion)
	{
		setValue(value + portion * max);
	}

	public void LosePortion(float portion)
	{
		setValue(value - portion * max);
	}

	public void SetToFull()
	{
		setValue(max);
	}

	private void setValue(float newValue)
	{
		// Taken before clamping. With max 50 and value 40, AddPortion(0.5) gives 65, clamped to
		// 50, and onGotFull fires. A further add fires only onValueChanged.
		bool wasFull = value >= max;
		value = Mathf.Clamp(newValue, 0f, max);
		if (onValueChanged != null)
		{
			onValueChanged();
		}
		if (!wasFull && value >= max && onGotFull != null)
		{
			onGotFull();
		}
	}
}
