/*
 * Completes the MiniQuest on this GameObject once every SubMiniQuest found under it at Start has
 * reported. Each report removes its own handler, so a child counts only once. With three children,
 * the third report completes it.
 */
using UnityEngine;

public class SubMiniQuestCounter : MonoBehaviour {

	SubMiniQuest[] subMiniQuests;
	int totalSubMiniQuests;
	int completedSubMiniQuests;

	void Start()
	{
		subMiniQuests = gameObject.GetComponentsInChildren<SubMiniQuest>();
		for(int i=0;i<subMiniQuests.Length;i++)
		{
			subMiniQuests[i].onSubMiniQuestComplete += MiniQuestComplete;
		}
		totalSubMiniQuests = subMiniQuests.Length;
	}


	void MiniQuestComplete(SubMiniQuest subMiniQuest)
	{
		subMiniQuest.onSubMiniQuestComplete -= MiniQuestComplete;
		completedSubMiniQuests++;

		if(completedSubMiniQuests == totalSubMiniQuests)
		{
			GetComponent<MiniQuest>().CompleteMiniQuest();
		}
	}
}
