/*
 * Each queue element supplies its work as an IEnumerator returned from Start.
 */
using System.Collections;

public interface QueueElement {
	IEnumerator Start();
}
