/*
 * Switches the active colliders and rigidbodies in this object and its children together. Enabling
 * turns colliders on and makes bodies non-kinematic; disabling does the reverse.
 */
using UnityEngine;

public class RagdollSwitcher : MonoBehaviour
{
	void Start()
	{
	}

	public void EnableRagdoll(bool enable)
	{

		Rigidbody[] rbs = gameObject.GetComponentsInChildren<Rigidbody>();
		Collider[] cols = gameObject.GetComponentsInChildren<Collider>();

		for(int i=0;i<cols.Length;i++)
		{
			cols[i].enabled = enable;
		}

		for(int i=0;i<rbs.Length;i++)
		{
			rbs[i].isKinematic = !enable;
		}
	}
}
