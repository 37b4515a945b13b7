/*
 * Turns game progress into PlayerPrefs entries. Each flag is the int 1 under a key built from
 * story, quest, task or family numbers, and it reads as set only when that exact value is stored.
 * The story number and currency are counters, and the SFX volume is a float that defaults to full
 * volume.
 */
using UnityEngine;

/// <summary>
/// The saved progress every script reads, kept in PlayerPrefs under plain keys.
/// </summary>
public static class Controller {

	/// <summary>
	/// Family members are numbered 1 to 4.
	/// </summary>
	const int familyMemberCount = 4;

	// Set by the story end before the CutScene scene loads, which reads it.
	public static int cutSceneStoryNumber;

	public static void Init () {
		// Writes only when the key is missing, so a saved story number survives later calls.
		if (!PlayerPrefs.HasKey ("StoryNumber")) {
			PlayerPrefs.SetInt ("StoryNumber", 1);
		}
	}

	public static int GetStoryNumber () {
		// Reads 1 even before Init has run.
		return PlayerPrefs.GetInt ("StoryNumber", 1);
	}

	public static void UpdateStoryNumber () {
		// With nothing saved this stores 1 + 1 = 2.
		PlayerPrefs.SetInt ("StoryNumber", GetStoryNumber () + 1);
	}

	public static bool IsQuestComplete (int storyNumber, int questIndex) {
		// Story 1, quest 0 reads the key Story1Quest0Complete.
		return IsSaved ("Story" + storyNumber + "Quest" + questIndex + "Complete");
	}

	public static void CompleteQuest (int storyNumber, int questIndex) {
		Save ("Story" + storyNumber + "Quest" + questIndex + "Complete");
	}

	public static bool IsTaskCompleted (int taskNumber) {
		return IsSaved ("Task" + taskNumber + "Complete");
	}

	public static void CompleteTask (int taskNumber) {
		Save ("Task" + taskNumber + "Complete");
	}

	public static bool IsMiniTaskCompleted (int taskNumber, int miniTaskNumber) {
		return IsSaved ("Task" + taskNumber + "Part" + miniTaskNumber + "Complete");
	}

	public static void CompleteMiniTask (int taskNumber, int miniTaskNumber) {
		Save ("Task" + taskNumber + "Part" + miniTaskNumber + "Complete");
	}

	public static void UpdateCurrency (int amount) {
		// A missing Currency reads 0, so the first UpdateCurrency(50) stores 50; a negative amount
		// subtracts.
		PlayerPrefs.SetInt ("Currency", PlayerPrefs.GetInt ("Currency") + amount);
	}

	public static bool IsFamilyMemberUnlocked (int familyNumber) {
		return IsSaved ("FamilyMember" + familyNumber + "Unlocked");
	}

	/// <summary>
	/// Returns true when, with this one, every family member is unlocked.
	/// </summary>
	public static bool UnlockFamilyMember (int familyNumber) {
		// Saved before the check, so unlocking the last locked member returns true, and any unlock
		// repeated after that returns true again.
		Save ("FamilyMember" + familyNumber + "Unlocked");
		for (int i = 1; i <= familyMemberCount; i++) {
			if (!IsFamilyMemberUnlocked (i)) {
				return false;
			}
		}
		return true;
	}

	public static bool IsFamilyFriend (int familyNumber) {
		return IsSaved ("FamilyMember" + familyNumber + "Friend");
	}

	public static void MakeFamilyFriend (int familyNumber) {
		Save ("FamilyMember" + familyNumber + "Friend");
	}

	public static bool IsFamilyMemberKilled (int familyNumber) {
		return IsSaved ("FamilyMember" + familyNumber + "Killed");
	}

	public static void KillFamilyMember (int familyNumber) {
		Save ("FamilyMember" + familyNumber + "Killed");
	}

	public static int GetTextureIndex (int familyNumber) {
		return PlayerPrefs.GetInt ("FamilyMember" + familyNumber + "Texture");
	}

	public static int GetTatooIndex (int familyNumber) {
		return PlayerPrefs.GetInt ("FamilyMember" + familyNumber + "Tatoo");
	}

	public static float GetSFXValue () {
		return PlayerPrefs.GetFloat ("SFXVolume", 1f);
	}

	public static bool IsCubBorned () {
		return IsSaved ("CubBorned");
	}

	public static void SaveCubBorned () {
		Save ("CubBorned");
	}

	public static void EnableAmbush () {
		Save ("AmbushEnabled");
	}

	public static bool IsAmbushEnabled () {
		return IsSaved ("AmbushEnabled");
	}

	public static void AddRandomBosses () {
		Save ("RandomBosses");
	}

	static bool IsSaved (string key) {
		// A missing key reads 0, so unset flags are false; only the value 1 counts as set.
		return PlayerPrefs.GetInt (key) == 1;
	}

	static void Save (string key) {
		PlayerPrefs.SetInt (key, 1);
	}
}
