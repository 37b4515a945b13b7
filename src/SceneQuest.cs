/*
 * Quest placed in a scene. Awake removes it if its quest is already complete, otherwise disables
 * it until QuestScheduler enables it. Start then initializes it with its external numbers.
 */
using UnityEngine;

public class SceneQuest : Quest {

	public int externalStoryNumber;
	public int externalQuestIndex;

	void Awake()
	{
		if(Controller.IsQuestComplete(externalStoryNumber, externalQuestIndex))
		{
			Destroy(this);
		}else{
			enabled = false;
		}
	}

	void Start () {
		Init(externalStoryNumber, externalQuestIndex);
	}
	

	public void CompleteActionQuest()
	{
		CompleteQuest();
	}
}
