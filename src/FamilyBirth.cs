using UnityEngine;

/// <summary>
/// Added by FamilyMember for the birth; holds the member still, then saves the cub and removes itself.
/// </summary>
public class FamilyBirth : MonoBehaviour {

	public float birthDuration = 5f;

	public void Init (Animator animator, Rigidbody body) {
		animator.SetTrigger ("Birth");
		body.velocity = Vector3.zero;
		body.constraints = RigidbodyConstraints.FreezeAll;
		Invoke ("EndBirth", birthDuration);
	}

	void EndBirth () {
		Controller.SaveCubBorned ();
		FamilyMember member = GetComponent<FamilyMember> ();
		member.enabled = true;
		member.StopBirth ();
		Destroy (this);
	}
}
