using System;
using UnityEngine;

/// <summary>
/// An object a pool hands out and takes back. ToggleOn turns it on when it is handed out, ToggleOff
/// turns it off when it goes back; the object says it is done through isDisabled (NotifyDisabled)
/// and that it is gone through isDestroyed, so the pool can take it back or forget it.
/// </summary>
public class PooledObject : MonoBehaviour, IPooledObject
{
	public event Action<IPooledObject> isDisabled;
	public event Action<IPooledObject> isDestroyed;

	private bool usedByObjectPool;
	// On until a pool turns it off, so an object placed without a pool runs by itself.
	private bool active = true;

	protected virtual void Awake()
	{
	}

	protected virtual void Update()
	{
	}

	public virtual void ToggleOn()
	{
		active = true;
		gameObject.SetActive(true);
	}

	public virtual void ToggleOff()
	{
		active = false;
		gameObject.SetActive(false);
	}

	public bool isUsedByObjectPool
	{
		get { return usedByObjectPool; }
		set { usedByObjectPool = value; }
	}

	/// <summary>
	/// True from ToggleOn to ToggleOff.
	/// </summary>
	public bool isActive
	{
		get { return active; }
	}

	protected void NotifyDisabled()
	{
		if (isDisabled != null)
			isDisabled(this);
	}

	void OnDestroy()
	{
		if (isDestroyed != null)
			isDestroyed(this);
	}
}
