/*
 * Forces a full garbage collection every callInterval frames, times it, and shows the average of
 * the last 20 timings as an on-screen label in builds.
 */
using UnityEngine;
using System;

public class GCCaller : MonoBehaviour {

    public int callInterval = 10;

    string curCalc;
    private System.Collections.Generic.List<float> times = new System.Collections.Generic.List<float>();
    private int maxCount = 20;

    private void Update() {
        // callInterval must be nonzero, since integer modulo by zero throws.
        if (Time.frameCount % callInterval == 0) {
            float startTime = Time.realtimeSinceStartup;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            float calctime = (Time.realtimeSinceStartup - startTime) * 1000;

            times.Add(calctime);
            // Keeps a rolling window; the 21st sample pushes out the oldest, so the average covers
            // at most 20 collections.
            if (times.Count > maxCount) {
                times.RemoveAt(0);
            }

            float avg = 0;
            for (int i = 0; i < times.Count; i++) {
                avg += times[i];
            }
            avg /= times.Count;
            curCalc = "GC Collection in " + string.Format("{0:F2}", avg) + " ms";
        }
    }
    private void OnGUI() {
        if (!Application.isEditor) {
            GUI.Label(new Rect(5, 300, 200, 50), curCalc);
        }
    }
}
