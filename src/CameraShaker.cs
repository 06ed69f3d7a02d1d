/*
 * Shakes this object's local position and rotation by random offsets whose size, shake_intensity,
 * falls each frame by shake_decay scaled to frame time until it reaches zero. The Shake overloads
 * set the starting size and decay, and shakeInLateUpdate chooses whether Update or LateUpdate
 * applies the shake.
 */
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
	public enum Intensity
	{
		LOW = 0,
		NORMAL = 1,
		HEAVY = 2
	}
	
	public const float HIGH_INTENSITY = 0.065f;
	public const float NORMAL_INTENSITY = 0.04f;
	public const float LOW_INTENSITY = 0.02f;
	
	public bool shakePosition = true;
	public bool shakeRotation = true;

	private Vector3 originPosition;
	private Quaternion originRotation;
	public float shake_decay;
	public float shake_intensity;
    /// <summary>
    /// The method not chosen returns at once, so the shake is applied once per frame.
    /// </summary>
    public bool shakeInLateUpdate;
	
	void Update()
	{
        if (shakeInLateUpdate) {
            return;
        }

		// Skipped when deltaTime is zero, as when the time scale is zero, which holds the shake at
		// its current size.
		if (shake_intensity > 0 && Time.deltaTime > 0) {
            if (shakePosition)
            {
                transform.localPosition = originPosition + Random.insideUnitSphere * shake_intensity;
            }
            if (shakeRotation)
            {
                transform.localRotation = new Quaternion(
                    originRotation.x + Random.Range(-shake_intensity, shake_intensity) * .2f,
                    originRotation.y + Random.Range(-shake_intensity, shake_intensity) * .2f,
                    originRotation.z + Random.Range(-shake_intensity, shake_intensity) * .2f,
                    originRotation.w + Random.Range(-shake_intensity, shake_intensity) * .2f);
            }
            
            // At 60 fps the default Shake() drops 0.007 × 0.0167 × 30 ≈ 0.0035 per frame, so a
            // starting size of 0.04 lasts about 12 frames.
            shake_intensity -= shake_decay * Time.deltaTime * 30;
		}
	}
	
    void LateUpdate() {
        if (!shakeInLateUpdate) {
            return;
        }

        if (shake_intensity > 0 && Time.deltaTime > 0) {
            if (shakePosition) {
                transform.localPosition = originPosition + Random.insideUnitSphere * shake_intensity;
            }
            if (shakeRotation) {
                transform.localRotation = new Quaternion(
                    originRotation.x + Random.Range(-shake_intensity, shake_intensity) * .2f,
                    originRotation.y + Random.Range(-shake_intensity, shake_intensity) * .2f,
                    originRotation.z + Random.Range(-shake_intensity, shake_intensity) * .2f,
                    originRotation.w + Random.Range(-shake_intensity, shake_intensity) * .2f);
            }

            shake_intensity -= shake_decay * Time.deltaTime * 30;
        }
    }

	void Start()
	{
		// Shaking centers on the parent's origin rather than on the starting local position.
		originPosition = Vector3.zero;
		originRotation = transform.localRotation;
	}
	
	public void Shake( float intensity = NORMAL_INTENSITY, float decay = 0.007f)
	{
		shake_intensity = intensity;
		shake_decay = decay;
	}
    public void Shake(Intensity intensity)
    {
		switch (intensity) {
			case Intensity.HEAVY : 
				shake_intensity = 0.1f;
				shake_decay = 0.005f;
				break;
			case Intensity.NORMAL : 
				shake_intensity = 0.06f;
				shake_decay = 0.006f;
				break;
			// LOW, and any other value, takes this case.
			default : 
				shake_intensity = 0.03f;
				shake_decay = 0.007f;
				break;
		}
    }
}
