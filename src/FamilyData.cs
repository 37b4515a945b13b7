/// <summary>
/// One family member's entry in UIController.familyData; its name is the default display name.
/// </summary>
[System.Serializable]
public class FamilyData {

	public string name;
}
