using System;
using UnityEngine;

public class FadeInFadeOut : MonoBehaviour {

	public GameObject fadeObject;
	public float duration = 1f;

	// Set by whoever fades in, after FadeIn may already have started.
	public Action OnFadeInComplete;

	public void FadeIn () {
		fadeObject.SetActive (true);
		Invoke ("FadeInComplete", duration);
	}

	void FadeInComplete () {
		if (OnFadeInComplete != null) {
			OnFadeInComplete ();
		}
	}
}
