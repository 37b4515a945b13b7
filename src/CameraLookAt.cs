/*
 * Turns its object toward target every frame while enabled.
 */
using UnityEngine;

public class CameraLookAt : MonoBehaviour {

	public Transform target;

	void Update () {
		transform.LookAt (target);
	}
}
