using UnityEngine;

/// <summary>
/// Sits on a unit's model, beside its Animation, and receives the events the clips send. The base
/// hands the hit moment of an attack clip to the unit's attacking object; the subclasses add the
/// events of their own models (weapon trail, footsteps, muzzle flash). While blockHandler is set,
/// the events are ignored.
/// </summary>
public class AnimationHandler : MonoBehaviour
{
	public bool blockHandler;

	protected MonoHolder monoholder;

	protected void Awake()
	{
		// The model is a direct child of the unit (InteractiveObject finds it there).
		monoholder = transform.parent.GetComponent<MonoHolder>();
	}

	/// <summary>
	/// Animation event: the attack clip has reached its hit.
	/// </summary>
	public void attackHandler()
	{
		if (!blockHandler)
		{
			monoholder.attackingObject.attackAnimationHandler();
		}
	}
}
