// Small working replacement for the analytics wrapper KTFlurry (not that wrapper): events are written
// to the log and no analytics service is called.
using UnityEngine;

public class KTFlurry
{
	public static readonly KTFlurry Instance = new KTFlurry();

	public void LogEvent(string eventName)
	{
		Debug.Log("Analytics event: " + eventName);
	}
}
