// Stand-in for the TestFlight plugin's TestFlightUnity: beta-test reporting. Nothing is reported
// here; a checkpoint is only logged.
using UnityEngine;

public static class TestFlightUnity
{
	public static void PassCheckpoint(string checkpoint)
	{
		Debug.Log("TestFlight checkpoint: " + checkpoint);
	}
}
