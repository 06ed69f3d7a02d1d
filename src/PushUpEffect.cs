/*
 * Lifts the model along a half-sine arc and drops it back down over a duration given to Show, then
 * goes idle.
 */
using UnityEngine;

public class PushUpEffect : MonoBehaviour
{
	private const float pushUpHeight = 4;
	
	private MonoHolder monoHolder;

	private bool isActive;
	private float startTime;
	private float showDuration;

	public bool IsActive
	{
		get { return isActive; }
	}

	void Awake()
	{
		monoHolder = GetComponent<MonoHolder>();
	}

	void Update()
	{
		if (isActive)
		{
			float time = Time.time - startTime;
			float percent = time / showDuration;
			percent = Mathf.Clamp01(percent);
			
			// Height is 0 at the start and end and pushUpHeight at the midpoint, for example 4 at
			// percent 0.5.
			float fallHeight = Mathf.Sin(Mathf.PI * percent) * pushUpHeight;
			monoHolder.modelTransform.localPosition = new Vector3(0, fallHeight, 0);
			
			if (percent == 1)
				isActive = false;
		}
	}

	/// <summary>
	/// Calling this again during an arc restarts it from the ground.
	/// </summary>
	public void Show(float time)
	{
		this.isActive = true;
		this.startTime = Time.time;
		this.showDuration = time;
	}
}
