/*
 * Gives a brief slow-motion effect: Start records the normal time scale and physics step once,
 * StartSlowMo divides both by eight, and a coroutine restores the recorded values.
 */
using System.Collections;
using UnityEngine;

public class SlowMoManager : MonoBehaviour
{
	public static float normalTime;
	public static float normalDeltaTime;
    private static SlowMoManager inst;

	private void Start() 
	{
        inst = this;
		if (normalTime == 0) 
		{
			normalTime = Time.timeScale;
			normalDeltaTime = Time.fixedDeltaTime;
		}
	}

	public static void StartSlowMo()
	{
		// Only from normal speed, so overlapping calls don't divide again; scale 1 becomes 0.125.
		if (Time.timeScale >= 1)
        {
            Time.timeScale /= 8;
            Time.fixedDeltaTime /= 8;
            inst.StartCoroutine(SlowMoLifetime());
        }
	}

	static IEnumerator SlowMoLifetime()
	{
		// WaitForSeconds counts scaled time, so at one eighth speed this lasts about 1.4 to 3 real
		// seconds.
		yield return new WaitForSeconds(Random.Range(0.18f,0.38f));
		Time.timeScale = normalTime;
		Time.fixedDeltaTime = normalDeltaTime;
	}
}
