/*
 * Passes eventName to KTFlurry.Instance.LogEvent once, when the RunTimeQuest on the same
 * GameObject reports completion; without such a quest it never logs.
 */
using UnityEngine;

public class LogEvent : MonoBehaviour
{
	public string eventName;

	void Start()
	{

		if(GetComponent<RunTimeQuest>())
		{
			GetComponent<RunTimeQuest>().onQuestComplete += Log;
		}
	}

	void OnDestroy()
	{
		if(GetComponent<RunTimeQuest>())
		{
			GetComponent<RunTimeQuest>().onQuestComplete -= Log;
		}
	}

	void Log(int storyNumber, int questIndex, Quest quest)
	{
		
		GetComponent<RunTimeQuest>().onQuestComplete -= Log;

		KTFlurry.Instance.LogEvent(eventName);
	}
	

}
