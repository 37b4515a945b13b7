/*
 * When saved progress enables ambushes, has GameController place one enemy ambushDelay seconds
 * after Start; ScheduleAmbush can queue another.
 */
using UnityEngine;

public class AmbushController : MonoBehaviour {

	public float ambushDelay = 10f;

	void Start () {
		if (Controller.IsAmbushEnabled ()) {
			ScheduleAmbush ();
		}
	}

	public void ScheduleAmbush () {
		Invoke ("Ambush", ambushDelay);
	}

	void Ambush () {
		GameController.SharedController ().CallEnemyGenerator ();
	}
}
