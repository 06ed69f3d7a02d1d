/*
 * Queue element whose coroutine only waits the given number of seconds.
 */
using System.Collections;
using UnityEngine;

public class WaitQueueElement : QueueElement
{
	private float time;

	public WaitQueueElement(float time)
	{
		this.time = time;
	}
	
	public IEnumerator Start ()
	{
		yield return new WaitForSeconds(time);
	}
}
