/*
 * Pool contract: toggle methods, an ownership flag, and events passing the object itself.
 */
using System;

public interface IPooledObject {
	event Action<IPooledObject> isDisabled;

	event Action<IPooledObject> isDestroyed;

	void ToggleOn();

	void ToggleOff();

	bool isUsedByObjectPool { get; set; }
}
