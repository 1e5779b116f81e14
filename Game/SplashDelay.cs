/*
 * Blocks the main thread in Awake for about two seconds, polling a stopwatch between empty
 * million-step loops, so nothing else in the scene updates meanwhile.
 */
using UnityEngine;
using System.Diagnostics;

public class SplashDelay : MonoBehaviour {

	void Awake () {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();

        long nextTime = 0;

        while (nextTime < 2000)
        {
            for (int i = 0; i < 1000000; i++) { }
            nextTime = stopwatch.ElapsedMilliseconds;
        }
        stopwatch.Stop();
        stopwatch.Reset();
    }
	
}
