/*
 * Base quest component. Init stores the story and quest numbers, then either wires up its
 * MiniQuests or, if there are none, schedules its own minimap marker. Each mini completion is
 * counted, and the quest completes when all are done, or on the first one when
 * singleMiniQuestComplete is set. kTrigger quests also complete when the Player touches them.
 * Completing removes the marker, raises onQuestComplete with the story number, quest index and
 * itself, moves its children to its parent and destroys its GameObject.
 */
using UnityEngine;
using System;

public class Quest : MonoBehaviour {

	public System.Action<int, int, Quest> onQuestComplete;
	public System.Action on1LessMiniQuestComplete;

	public string questTitle;
	public string questDescription;
	public MiniQuest[] miniQuests;

	public GameObject miniMapGraphicPrefab;
	public Sprite miniMapIcon;

	public QuestType type;
	public bool singleMiniQuestComplete;

	int storyNumber;
	int questIndex;
	int maxMiniQuests;
	int completedMiniQuests;

	bool isQuestComplete;

	private bl_MiniMapItem mapItem;
	
	public void Init(int storyNumber, int questIndex)
	{

		this.storyNumber = storyNumber;
		this.questIndex = questIndex;

		// With no MiniQuests, maxMiniQuests stays 0 and the quest shows its own marker in place of
		// its children's.
		if(miniQuests.Length == 0)
		{
			Invoke("CreateMiniMapItem", 0.25f);
		}else{
			maxMiniQuests = miniQuests.Length;
			for(int i=0;i<miniQuests.Length;i++)
			{
				miniQuests[i].Init(miniMapGraphicPrefab, miniMapIcon, type);

				miniQuests[i].onMiniQuestComplete += OnMiniQuestComplete;
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{

		CheckForQuestCompletion(other.gameObject);

	}

    void OnCollisionEnter(Collision other)
    {

        CheckForQuestCompletion(other.gameObject);
    }

    void CheckForQuestCompletion(GameObject other)
    {
        if (other.transform.CompareTag("Player") && !isQuestComplete && type == QuestType.kTrigger)
        {

            CompleteQuest();
        }
    }
    

	protected void CompleteQuest()
	{
		if(!isQuestComplete)
		{

			DestroyMiniMapItem();


			isQuestComplete = true;
			if(onQuestComplete != null)
			{
				onQuestComplete(storyNumber, questIndex, this);
			}

			// Children are moved out before Destroy so they are not destroyed with the quest.
			// Taking the last child each time ends the loop as childCount drops to zero.
			while (transform.childCount > 0)
			{
				transform.GetChild(transform.childCount - 1).SetParent(transform.parent);
			}

			Destroy(gameObject);

		}
	}
	
	void OnMiniQuestComplete(MiniQuest miniQuest)
	{
		miniQuest.onMiniQuestComplete -= OnMiniQuestComplete;

		completedMiniQuests++;

		// Example with three minis: the second completion raises on1LessMiniQuestComplete and the
		// third completes the quest.
		if(completedMiniQuests == maxMiniQuests || singleMiniQuestComplete)
		{
			CompleteQuest();
		}
		else if (completedMiniQuests == maxMiniQuests - 1)
		{
			if(on1LessMiniQuestComplete != null)
			{
				on1LessMiniQuestComplete();
			}
		}
	}

	void DestroyMiniMapItem()
	{
		if(mapItem != null)
		{
			mapItem.DestroyItem(true);
		}
	}

	void CreateMiniMapItem()
	{
		if(miniMapGraphicPrefab != null && miniMapIcon != null)
		{
			mapItem 							= gameObject.AddComponent<bl_MiniMapItem>();
			mapItem.GraphicPrefab 				= miniMapGraphicPrefab;
			mapItem.Icon 						= miniMapIcon;
			mapItem.Size 						= 10f;
			mapItem.OffScreen 					= false;
			mapItem.isInteractable 				= false;
			mapItem.BorderOffScreen 			= 0.01f;
			mapItem.OffScreenSize				= 10;
			mapItem.m_Effect 					= ItemEffect.None;
		}
	}
}
