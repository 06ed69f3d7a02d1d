/*
 * After a delay, moves the object straight down at a given speed and destroys it once it has
 * dropped maxSinkHeight below where sinking began.
 */
using System.Collections;
using UnityEngine;

public class SinkAndDestroy : MonoBehaviour
{
	private const float maxSinkHeight = 7;

	private float speed;
	private float startHeight;
	private bool doSink;
	private Transform trans;

	void Awake()
	{
		trans = transform;
	}

	void Update()
	{
		if (doSink)
		{
			Vector3 oldPosition = trans.position;
			oldPosition.y -= speed * Time.deltaTime;
			trans.position = oldPosition;
			
			if (oldPosition.y < startHeight - maxSinkHeight)
			{
				Destroy(gameObject);
			}
		}
	}
	
	public void Sink(float delay, float speed)
	{
		this.speed = speed;

		//Remove grounder if available before start sinking!!!
		GameObjectGrounder grounder = GetComponentInChildren<GameObjectGrounder>();
		if (grounder != null)
			Destroy(grounder);
		
		// Calls the coroutine overload, which waits before sinking starts.
		StartCoroutine(Sink(delay));
	}
	
	IEnumerator Sink(float delay)
	{
		yield return new WaitForSeconds(delay);

		doSink = true;
		// The start height is taken after the delay, so the 7-unit drop is measured from the
		// position at that moment.
		startHeight = trans.position.y;
	}
}
