using UnityEngine;

public class FamilyController : MonoBehaviour {

	/// <summary>
	/// Called in QuestScheduler.Awake, so the members are placed once their own Start has run.
	/// </summary>
	public void CubBorned () {
		Invoke ("PlaceFamilyInFront", 0f);
	}

	void PlaceFamilyInFront () {
		foreach (FamilyMember member in GameController.SharedController ().player.familyMembers) {
			member.PlaceInfrontOfPlayer ();
		}
	}
}
