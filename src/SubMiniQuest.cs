/*
 * CompleteSubMiniQuest passes this object to the onSubMiniQuestComplete listeners on every call;
 * nothing marks it as done.
 */
using UnityEngine;

public class SubMiniQuest : MonoBehaviour {

	public System.Action<SubMiniQuest> onSubMiniQuestComplete;

	void Start () {
	
	}
	
	public void CompleteSubMiniQuest()
	{
		if(onSubMiniQuestComplete != null)
		{
			onSubMiniQuestComplete(this);
		}
	}
}
