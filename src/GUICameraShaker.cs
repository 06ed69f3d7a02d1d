/*
 * Shakes this object's local position and rotation in every Update by random offsets that shrink
 * as shake_intensity falls by shake_decay scaled to frame time; the Shake overloads set the
 * starting values.
 */
using UnityEngine;

public class GUICameraShaker : MonoBehaviour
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
	
	private Vector3 originPosition;
	private Quaternion originRotation;
	public float shake_decay;
	public float shake_intensity;
	
	void Update()
	{
		// Zero deltaTime holds the shake. An intensity of 0.06 with decay 0.006 at 60 fps loses
		// 0.003 per frame, so it lasts 20 frames.
		if (shake_intensity > 0 && Time.deltaTime > 0) {
			transform.localPosition = originPosition + Random.insideUnitSphere * shake_intensity;
			transform.localRotation = new Quaternion(
				originRotation.x + Random.Range(-shake_intensity,shake_intensity)*.2f, 
				originRotation.y + Random.Range(-shake_intensity,shake_intensity)*.2f, 
				originRotation.z + Random.Range(-shake_intensity,shake_intensity)*.2f, 
				originRotation.w + Random.Range(-shake_intensity,shake_intensity)*.2f);
			shake_intensity -= shake_decay * Time.deltaTime * 30;
		}
    }

    void Start() {
        originPosition = Vector3.zero;
        originRotation = transform.localRotation;
    }
	
	public void Shake( float intensity = NORMAL_INTENSITY)
	{
		shake_intensity = intensity;
		// Decay is fixed in this overload; only the enum overload varies it.
		shake_decay = 0.007f;
	}
    public void Shake(Intensity intensity) {
        switch (intensity) {
            case Intensity.HEAVY :
                shake_intensity = 0.1f;
                shake_decay = 0.005f;
                break;
            case Intensity.NORMAL :
                shake_intensity = 0.06f;
                shake_decay = 0.006f;
                break;
            default :
                // LOW and any unlisted value land here.
                shake_intensity = 0.03f;
                shake_decay = 0.007f;
                break;
        }
    }
}
