/*
 * A UI panel for one family member. It is shown only when that member is found and befriended, and
 * always hidden in story 2. It shows the member's saved name, and its dropdown sends follow, hunt
 * or stay to the member given by AssignTarget.
 */
using UnityEngine;
using UnityEngine.UI;

public class FamilyUI : MonoBehaviour {

	public int familyNumber;
	public Text nameText;

	private UIProgressBar progressBar;
	private FamilyMember targetMember;

	// Use this for initialization
	void Awake () {
		int storyNumber = Controller.GetStoryNumber ();
		if (storyNumber == 2) {
			gameObject.SetActive (false);
		} else {
			progressBar = GetComponent<UIProgressBar> ();
			gameObject.SetActive (Controller.IsFamilyMemberUnlocked (familyNumber) && Controller.IsFamilyFriend (familyNumber));
		}
		UpdateName ();
	}

	string GetPersistedName(string nameKey) {
		// The default name doubles as the PlayerPrefs key; an empty or missing saved value falls
		// back to it.
		string nameVal = PlayerPrefs.GetString (nameKey);
		if (string.IsNullOrEmpty (nameVal)) {
			return nameKey;
		}
		return nameVal;
	}

	public void OnDropDownSelected(int index) {
		// Needs AssignTarget to have run first; indexes other than 0 to 2 only play the click
		// sound.
		switch (index) {
		case 0:
			targetMember.FollowPlayer ();
			break;
		case 1:
			targetMember.Hunt ();
			break;
		case 2:
			targetMember.Stay ();
			break;
		default:
			break;
		}
		if (GameController.SharedController ()) {
			GameController.SharedController ().soundManager.PlayButtonClickSound ();
		}
	}

	public void UpdateName() {
		// familyNumber is 1-based, so family 1 reads familyData[0].
		nameText.text = GetPersistedName (GameController.SharedController ().uiController.familyData [familyNumber - 1].name);
	}

	public void AssignTarget(FamilyMember targetMember) {
		this.targetMember = targetMember;
		// Assigning a member also sets it to follow the player.
		this.targetMember.FollowPlayer ();
		UpdateName ();
	}
}
