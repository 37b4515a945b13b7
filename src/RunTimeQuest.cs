/*
 * Quest that outside code can complete through CompleteActionQuest, which calls the protected
 * CompleteQuest.
 */
using UnityEngine;

public class RunTimeQuest : Quest {

	public void CompleteActionQuest()
	{
		CompleteQuest();
	}
}
