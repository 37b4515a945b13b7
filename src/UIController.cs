/*
 * Fronts the game UI: sets the quest title, hides the instructions or the whole game UI, and shows
 * one family member's panel, chosen by number.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour {

	// Indexed by familyNumber - 1, as FamilyUI reads it.
	public FamilyData[] familyData;
	public FamilyUI[] familyUIs;
	public Text questTitleText;
	public Text instructionsText;
	public GameObject gameUI;

	public void ActivateFamilyUI (FamilyMember member) {
		// Member 4 takes familyUIs[3]; a number outside 1 to the array length throws.
		FamilyUI familyUI = familyUIs [member.familyNumber - 1];
		familyUI.gameObject.SetActive (true);
		familyUI.AssignTarget (member);
	}

	public void UpdateQuestTitle (string title) {
		questTitleText.text = title;
	}

	public void HideInstructionsText () {
		instructionsText.gameObject.SetActive (false);
	}

	public void DisableGameUI () {
		gameUI.SetActive (false);
	}
}
