/*
 * A goal that rewards currency when the Player touches it. A Task is either whole (miniTaskNumber
 * -1) or one part of a task split into maxMiniTasks parts numbered from 1. The task completes once
 * Controller has recorded every part. Start reads mainObject's collider to choose between trigger
 * and collision contact, and hides anything Controller already shows as done.
 */
using UnityEngine;

public class Task : MonoBehaviour {
	
	public int maxMiniTasks = 4;
	public int rewardValue = 1000;
	public GameObject particleEffect;
	public GameObject mainObject;
	public int taskNumber;
	public int miniTaskNumber;
	public string taskText;
	public AudioClip taskClip;
	public bool hideGameObjectOnCompletion;
	public bool canPlaySound = true;

	bool isTriggered;

	void Start()
	{


		if(mainObject == null){
			mainObject = gameObject;
		}

		// The box collider is checked before the sphere. A mesh collider, or no supported
		// collider, leaves isTriggered false, so only solid collisions count.
		if(mainObject.GetComponent<BoxCollider>())
		{
			isTriggered = mainObject.GetComponent<BoxCollider>().isTrigger;
		}else if (mainObject.GetComponent<SphereCollider>()){
			isTriggered = mainObject.GetComponent<SphereCollider>().isTrigger;
		}else if (mainObject.GetComponent<MeshCollider>()){
			isTriggered = false;
		}


		// A whole task already done is switched off entirely, while a finished part only hides its
		// effect and mainObject.
		if(miniTaskNumber == -1 && Controller.IsTaskCompleted(taskNumber))
		{
			particleEffect.gameObject.SetActive(false);
			HideMapIcon();
			if(hideGameObjectOnCompletion)
			{
				gameObject.SetActive(false);
			}
			GetComponent<Task>().enabled = false;
		}else if(Controller.IsMiniTaskCompleted(taskNumber, miniTaskNumber))
		{
			particleEffect.gameObject.SetActive(false);
			mainObject.SetActive(false);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(isTriggered)
		{
			CheckCompletionTask(other.tag);
		}
	}

	void OnCollisionEnter(Collision other)
	{
		if(!isTriggered)
		{
			CheckCompletionTask(other.transform.tag);
		}
	}

	/// <summary>
	/// Shared by whole tasks and the last finished part: records the task and adds rewardValue in
	/// both Controller and GameController.
	/// </summary>
	void CompleteTask()
	{
		Controller.CompleteTask(taskNumber);
		GameController.SharedController().ShowTaskText(taskText);

		Controller.UpdateCurrency(rewardValue);
		GameController.SharedController().UpdateData(rewardValue, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);

		GetComponent<Task>().enabled = false;
		HideMapIcon();

		if(hideGameObjectOnCompletion)
		{

            if (GetComponent<BoxCollider>())
            {
                GetComponent<BoxCollider>().enabled = false;
            }
		}
	}

	void HideMapIcon()
	{
		if (GetComponent<bl_MiniMapItem>())
		{
			GetComponent<bl_MiniMapItem>().DestroyItem(true);
		}
	}

	void CheckCompletionTask(string tag)
	{
		if(tag.Equals("Player"))
		{
			particleEffect.gameObject.SetActive(false);

			if(miniTaskNumber == -1)
			{
				if(!Controller.IsTaskCompleted(taskNumber))
				{
					if(canPlaySound)
					{
						GameController.SharedController().soundManager.PlayTaskSound(taskClip);
					}
					CompleteTask ();
				}
			}else{
				
				if(!Controller.IsMiniTaskCompleted(taskNumber, miniTaskNumber))
				{
					Controller.CompleteMiniTask(taskNumber, miniTaskNumber);
					
					if(hideGameObjectOnCompletion)
					{
						if(GetComponent<BoxCollider>())
						{
						GetComponent<BoxCollider>().enabled = false;
						}
					}

					bool isComplete = true;

					// Parts are checked from 1 to maxMiniTasks. With the default of 4, finishing
					// part 3 completes the task only if parts 1, 2 and 4 are already recorded.
					for(int i=1;i<=maxMiniTasks;i++)
					{
						if(!Controller.IsMiniTaskCompleted(taskNumber, i))
						{
							isComplete = false;
							break;
						}
					}
					
					if(isComplete)
					{
						if(canPlaySound)
						{
							GameController.SharedController().soundManager.PlayTaskSound(taskClip);
						}
						CompleteTask ();
					}
				}
			}


		}
		
	}

	/// <summary>
	/// Shows the object again only while the task is not yet complete.
	/// </summary>
	public void Activate()
	{
		if(!Controller.IsTaskCompleted(taskNumber))
		{
			gameObject.SetActive(true);
		}
	}

}
