/// <summary>
/// kTrigger quests complete on the Player's contact; kAction quests are completed by gameplay code.
/// </summary>
public enum QuestType {
	kTrigger,
	kAction
}
