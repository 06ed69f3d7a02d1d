/*
 * Runs a spike trap on a timer rather than a trigger. After timeDelayedTrigger, it repeats the
 * base StartTrap cycle forever, waiting hiddenDuration seconds between cycles.
 */
using System.Collections;
using UnityEngine;

public class SpikeTrapAutomatic : SpikeTrap
{
	public float hiddenDuration = 2f;

	protected override bool doesReactOnTrigger
	{
		get
		{
			return false;
		}
	}

    protected void Start()
    {
		StartCoroutine(AutomaticUpAndDown(this.timeDelayedTrigger));
    }

	private IEnumerator AutomaticUpAndDown(float delay)
	{
		yield return new WaitForSeconds(delay);

		while (true)
		{
			yield return StartCoroutine(StartTrap());
			yield return new WaitForSeconds(hiddenDuration);
		}
	}
}
