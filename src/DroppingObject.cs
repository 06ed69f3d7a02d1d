/*
 * Animates a dropped item. It is tossed up and back down on a sine-eased path while it spins from
 * a random start rotation back to its original rotation. On landing it snaps to its original local
 * pose, enables its collider and switches to a steady bob and spin about the world up axis.
 */
using UnityEngine;

public class DroppingObject : MonoBehaviour
{
	private const float throwDistance = 3f;
	private const float throwMinRot = 3f;
	private const float throwMaxRot = 4f;
	private const float distance = 0.2f;
	/// <summary>
	/// One bob cycle takes 1.5 seconds.
	/// </summary>
	private const float interval = 60f / 40;
	private const float degPerSec = 120f;

	private enum State
	{
		Throw,
		Rotate
	}

	State state;

	private Vector3 startRotation;
	public Transform targetTransform;
	private Collider myCollider;
	private Vector3 myPosition, myRotation;

	private float time;
	private float rotTime;
	private float curDir;
	public float throwDuration = 0.3f;

	void Awake()
	{
		if (targetTransform == null)
			targetTransform = transform;

		myCollider = GetComponent<Collider>();
		myCollider.enabled = false;

		myPosition = targetTransform.localPosition;
		myRotation = targetTransform.localRotation.eulerAngles;

		state = State.Throw;

		time = 0;
		curDir = 1;
		rotTime = 0;

		// Starts three to four full turns about X plus a random Y angle; calcRotation blends this
		// back to the original rotation over the whole toss.
		startRotation = new Vector3(360 * Random.Range(throwMinRot, throwMaxRot), Random.Range(0, 360), 0);
		targetTransform.localRotation = Quaternion.Euler(startRotation);
	}

	void Update()
	{
		if (State.Rotate == state)
		{
			rotateState();
		}
		else
		{
			throwState();
		}
	}

	private void throwState()
	{
		// time rises to throwDuration and then counts back down, so the toss lasts about twice
		// throwDuration, 0.6 s by default, before it drops below zero and ends.
		time += Time.deltaTime * curDir;
		if (time >= throwDuration)
		{
			//change
			time = throwDuration;
			curDir *= -1;
		}
		else
		if (time < 0)
		{
			//End
			targetTransform.localRotation = Quaternion.Euler(myRotation);
			targetTransform.localPosition = myPosition;

			myCollider.enabled = true;

			time = 0;
			curDir = 1;
			state = State.Rotate;
			return;
		}

		float height = Easing.OutSine(time, 0, throwDistance, throwDuration);
		// X and Z are forced to 0 rather than kept at their original local values.
		targetTransform.localPosition = new Vector3(0, myPosition.y + height, 0);

		rotTime += Time.deltaTime;
		targetTransform.localRotation = Quaternion.Euler(calcRotation());
	}

	private void rotateState()
	{
		// The bob is driven by Time.time, so its phase is shared by all drops and does not restart
		// at landing.
		float height = Mathf.Sin(Time.time * Mathf.PI * 2 / interval) * distance;
		targetTransform.localPosition = new Vector3(0, myPosition.y + height, 0);

		targetTransform.RotateAround(targetTransform.position, Vector3.up, degPerSec * Time.deltaTime);
	}

	private Vector3 calcRotation()
	{
		// rotTime reaches twice throwDuration just as the toss ends, so the blend comes close to 1
		// at landing, where the exact rotation is then set.
		float x = Mathf.Lerp(startRotation.x, myRotation.x, rotTime / (throwDuration * 2));
		float y = Mathf.Lerp(startRotation.y, myRotation.y, rotTime / (throwDuration * 2));

		return new Vector3(x, y, 0);
	}
}
