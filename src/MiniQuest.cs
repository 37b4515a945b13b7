/*
 * One objective inside a Quest. Quest.Init calls Init, which stores the minimap settings and adds
 * a minimap marker after a quarter-second delay. Completion comes from a direct call to
 * CompleteMiniQuest or, for kTrigger quests, from the Player touching it. Completing removes the
 * marker, plays the optional clip, passes this object to onMiniQuestComplete listeners and may
 * destroy the GameObject. The isQuestComplete flag makes any later completion do nothing.
 */
using UnityEngine;
using System;

public class MiniQuest : MonoBehaviour {

	public System.Action<MiniQuest> onMiniQuestComplete;
	public bool destroyOnComplete;
	public AudioClip completionClip;

	private bool isQuestComplete;
	private GameObject miniMapGraphicPrefab;
	private Sprite miniMapIcon;
	private bl_MiniMapItem mapItem;

	QuestType type;
	public QuestType Type
	{

		get{return type;}
	}

	public void Init(GameObject miniMapGraphicPrefab, Sprite miniMapIcon, QuestType type)
	{

		this.miniMapGraphicPrefab 					= miniMapGraphicPrefab;
		this.miniMapIcon 							= miniMapIcon;
		this.type									= type;

		// CompleteMiniQuest cancels this delayed call, so an objective finished within the first
		// quarter second never gets a marker.
		Invoke("CreateMiniMapItem", 0.25f);
	}
	
	public void CompleteMiniQuest()
	{
		if(!isQuestComplete)
		{
			CancelInvoke("CreateMiniMapItem");
			DestroyMiniMapItem();

			isQuestComplete = true;
			if(completionClip != null)
			{
				GameController.SharedController().soundManager.PlayCustomSound(completionClip);
			}

			if(onMiniQuestComplete != null)
			{
				onMiniQuestComplete(this);
			}
			if(destroyOnComplete)
			{
				Destroy(gameObject);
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
            CompleteMiniQuest();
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
		// No marker is added unless both the prefab and the icon are set.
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
