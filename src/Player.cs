/*
 * Holds the player's home point, its family members and its damage value. Howl and StopHowling set
 * a trigger on the first Animator on the player or its children and, when asked, pass the call to
 * each family member; MovePlayerToHomePosition copies home's position and rotation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {

	public Transform homeTransform;
	public List<FamilyMember> familyMembers;
	public int DamageValue;

	// Raised by whatever starts and ends the player's high speed.
	public Action onHighSpeedStart;
	public Action onHighSpeedEnd;

	public void Howl (bool withFamily) {
		GetComponentInChildren<Animator> ().SetTrigger ("Howl");
		if (withFamily) {
			familyMembers.ForEach (member => member.Howl ());
		}
	}

	public void StopHowling (bool withFamily) {
		GetComponentInChildren<Animator> ().SetTrigger ("Idle");
		if (withFamily) {
			familyMembers.ForEach (member => member.StopHowling ());
		}
	}

	public void MovePlayerToHomePosition () {
		transform.position = homeTransform.position;
		transform.rotation = homeTransform.rotation;
	}
}
