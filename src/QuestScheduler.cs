/*
 * Runs the active quest for the current story. Awake prepares Controller and the QuestController
 * data, and Start then sets up the first incomplete quest. SetupQuest prefers a RunTimeQuest asset
 * at Stories/<story>/Quest_<n>. If none loads, it enables the matching SceneQuest in the scene.
 * Completion goes to OnQuestComplete, which records it, shows notifications and sets up the next
 * quest, with sound, a quarter second later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestScheduler : MonoBehaviour {

	public QuestController questController;
	public SceneQuest[] sceneQuests;

	void Awake()
	{
		Controller.Init();
		questController.SetupQuestData();
		questController.Init();


	}

	void Start () {

		SetupQuest(false);

	}

	void SetupQuestWithSound()
	{
		SetupQuest(true);
	}

	void SetupQuest(bool playSound)
	{

		int storyNumber = questController.GetCurrentStoryNumber();
		// -1 means every quest of the story is done, so no quest is created.
		int questNumber = questController.GetQuestNumberToSetup();

		if (questNumber > -1)
		{
			
			string newPath = "Stories/" + storyNumber + "/" + "Quest_" + (questNumber + 1);
			UnityEngine.Object obj = Resources.Load(newPath, typeof(RunTimeQuest));
			if (obj != null)
			{
				RunTimeQuest newQuest = Instantiate(obj) as RunTimeQuest;

				if (newQuest.questTitle.Contains("CharacterName"))
				{
					newQuest.questTitle = newQuest.questTitle.Replace("CharacterName", "Cougar");
				}

				if (newQuest.questDescription.Contains("CharacterName"))
				{
					newQuest.questDescription = newQuest.questDescription.Replace("CharacterName", "Cougar");
				}

				newQuest.transform.localScale = Vector3.one;
				// Init receives the zero-based index, while the asset name uses index+1.
				newQuest.Init(storyNumber, questNumber);
				newQuest.onQuestComplete += OnQuestComplete;
				print ("setup runtime quest");
				questController.UpdateQuestTitleOnGamePlay(playSound);
			}
			else
			{
				//CHECK FOR SCENE QUEST

				SceneQuest sceneQuest = GetSceneQuest(storyNumber, questNumber);
				if(sceneQuest != null)
				{

					if (sceneQuest.questTitle.Contains("CharacterName"))
					{
						sceneQuest.questTitle = sceneQuest.questTitle.Replace("CharacterName", "Cougar");
					}

					if (sceneQuest.questDescription.Contains("CharacterName"))
					{
						sceneQuest.questDescription = sceneQuest.questDescription.Replace("CharacterName", "Cougar");
					}

					sceneQuest.enabled = true;
					sceneQuest.onQuestComplete += OnQuestComplete;
					print ("setup scene quest");
					questController.UpdateQuestTitleOnGamePlay(playSound);
				}
			}
		}

		// Whichever quest was set up, enemy generation starts once quest 5 of story 1 is recorded
		// as complete.
		if(Controller.IsQuestComplete(1, 5))
		{
			GameController.SharedController().CallEnemyGenerator();
		}

	}

	void OnQuestComplete(int storyNumber, int questIndex, Quest quest)
	{
		quest.onQuestComplete -= OnQuestComplete;

		bool isStoryComplete = questController.CompleteQuest(storyNumber, questIndex);

		GameController.SharedController().ShowAchNotification("Quest Complete!", 10);

		if (isStoryComplete)
		{
			
			GameController.SharedController().ShowTipText("Part " + storyNumber + " Complete!", 5);
			GameController.SharedController().uiController.HideInstructionsText();
		}

		// When the story has just ended, questDetails is null, so this setup gets index -1 and
		// creates no quest.
		Invoke("SetupQuestWithSound", 0.25f);
	}


	/// <summary>
	/// Returns the first SceneQuest whose external story and quest numbers match, or null.
	/// </summary>
	SceneQuest GetSceneQuest(int storyNumber, int questIndex)
	{

		SceneQuest sceneQuest = null;
		for(int i=0;i<sceneQuests.Length;i++)
		{
			if(sceneQuests[i].externalStoryNumber == storyNumber && sceneQuests[i].externalQuestIndex == questIndex)
			{
				sceneQuest = sceneQuests[i];
				break;
			}
		}

		return sceneQuest;
	}
}
