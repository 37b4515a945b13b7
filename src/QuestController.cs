/*
 * Drives the quest list screen and the quest flow for each story. SetupQuestData loads the Quest
 * assets under Stories/<story> into title and description pairs, which OnEnable turns into
 * QuestSlot buttons and OnSelectQuestSlot shows in the detail texts. GetQuestNumberToSetup picks
 * the first incomplete quest. CompleteQuest records progress and may schedule an ambush. On the
 * story's last quest it advances the story and starts a fade, whose completion resets the camera,
 * loads a cut scene or reloads the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class QuestController : MonoBehaviour
{
    public StoryController storyController;
    public Text headerText;
    public Text questTitleText;
    public Text questDetailText;
    public RectTransform slotsParent;
    public QuestSlot slotPrefab;
    public int ambushEnableStoryNumber;
    public int ambushEnableQuestIndex;

    /// <summary>
    /// Filled by SetupQuestData and set to null when a story completes. OnEnable reads its Length
    /// directly, so SetupQuestData must have run first.
    /// </summary>
    QuestDetails[] questDetails;



    void OnEnable()
    {
        int storyNumber	= Controller.GetStoryNumber();  

        for (int i = 0; i < questDetails.Length; i++)
        {
            QuestSlot slot = Instantiate(slotPrefab);
            // Assigning parent this way keeps the world position, so scale and z are reset
            // afterwards to fit the layout.
            slot.transform.parent = slotsParent;
            slot.transform.localScale = Vector3.one;
            slot.transform.localPosition = new Vector3(slot.transform.localPosition.x, slot.transform.localPosition.y, 0);
            slot.Init(questDetails[i].questTitle, i, storyNumber);
            slot.OnSelectAction += OnSelectQuestSlot;
        }

        headerText.text = storyController.GetStoryTitle(storyNumber);

        OnSelectQuestSlot(storyNumber, 0);
    }

    void OnDisable()
    {
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in slotsParent)
        {
            children.Add(child.gameObject);
            child.GetComponent<QuestSlot>().OnSelectAction -= OnSelectQuestSlot;
        }

        children.ForEach(child => Destroy(child));
    }

    string GetQuestString()
    {
        string name = string.Empty;

        int currentStoryNumber = GetCurrentStoryNumber();
        int questNumber = GetQuestNumberToSetup() + 1; //QUEST STARTS AT INDEX #1 NOT #0;

        // Example: for story 2 with quests 0 and 1 done, questNumber is 3, the path is
        // Stories/2/Quest_3 and the result is "Quest 3: " followed by its title.
        string newPath = "Stories/" + currentStoryNumber + "/" + "Quest_" + questNumber;
        Quest quest = Resources.Load(newPath, typeof(Quest)) as Quest;
        if (quest != null)
        {
            if (quest.questTitle.Contains("CharacterName"))
            {
                quest.questTitle = quest.questTitle.Replace("CharacterName", "Cougar");
            }

            if (quest.questDescription.Contains("CharacterName"))
            {
                quest.questDescription = quest.questDescription.Replace("CharacterName", "Cougar");
            }

            name = "Quest " + questNumber + ": " + quest.questTitle;
        }

        return name;
    }

    void OnSelectQuestSlot(int storyNumber, int questIndex)
    {

        // An index past the end, or a cleared list, is ignored and the previous texts stay shown.
        if (questDetails != null && questDetails.Length > questIndex)
        {
            QuestDetails details = questDetails[questIndex];

            // The placeholder swap is written back into the stored QuestDetails, so each entry is
            // changed only once.
            if (details.questTitle.Contains("CharacterName"))
            {
                details.questTitle = details.questTitle.Replace("CharacterName", "Cougar");
            }

            if (details.questDetails.Contains("CharacterName"))
            {
                details.questDetails = details.questDetails.Replace("CharacterName", "Cougar");
            }
            
            questTitleText.text = details.questTitle;
            questDetailText.text = details.questDetails;
        }
    }

    /// <summary>
    /// Shared start of each story-end sequence. It hides the game UI, moves the main camera from
    /// KTCamera to a spline move with look-at, stops joystick movement and starts the fade. The
    /// caller then sets the fade's OnFadeInComplete.
    /// </summary>
    void SetupStoryEndGeneralItems()
    {
        GameController.SharedController().uiController.DisableGameUI();
        Camera.main.GetComponent<KTCamera>().enabled = false;
        GameController.SharedController().player.Howl(false);
        GameController.SharedController().StopJoystickMovement();

        Camera.main.GetComponent<SWS.splineMove>().StartMove();
        Camera.main.GetComponent<SWS.splineMove>().pathContainer.enabled = true;
        Camera.main.GetComponent<CameraLookAt>().enabled = true;

        GameController.SharedController().fadeInfadeOut.FadeIn();
    }

    void SetupStory1End()
    {
        SetupStoryEndGeneralItems();

        // Story 1 ends in place: after the fade the player returns home and the camera goes back
        // to a reset KTCamera.
        GameController.SharedController().fadeInfadeOut.OnFadeInComplete = () =>
        {
            GameController.SharedController().player.MovePlayerToHomePosition();
            GameController.SharedController().player.StopHowling(true);

            Camera.main.GetComponent<SWS.splineMove>().Stop();
            Camera.main.GetComponent<SWS.splineMove>().pathContainer.enabled = false;
            Camera.main.GetComponent<CameraLookAt>().enabled = false;
            Camera.main.GetComponent<KTCamera>().enabled = true;
            Camera.main.GetComponent<KTCamera>().ResetCamera();

        };

    }

    void SetupStoryEnd(int storyNumber)
    {
        // Finishing story n plays the cut scene for story n+1; for example, finishing story 3
        // loads CutScene with cutSceneStoryNumber set to 4.
        SetupCutScene(storyNumber + 1);
    }

    void SetupCutScene(int nextStoryNumber)
    {
        SetupStoryEndGeneralItems();

        GameController.SharedController().fadeInfadeOut.OnFadeInComplete = () =>
        {
            Controller.cutSceneStoryNumber = nextStoryNumber;
            SceneManager.LoadScene("CutScene");

        };
    }

    void SetupStoryEnd()
    {
        SetupStoryEndGeneralItems();

        GameController.SharedController().fadeInfadeOut.OnFadeInComplete = () =>
        {
            string name = SceneManager.GetActiveScene().name;
            SceneManager.LoadScene(name);
        };
    }

    public void Init()
    {

        int storyNumber = GetCurrentStoryNumber();

        // Story 2 triggers the cub birth only while Controller.IsCubBorned is false.
        if (storyNumber == 2)
        {
            if (!Controller.IsCubBorned())
            {
                GameController.SharedController().familyController.CubBorned();
            }
        }
    }

    public int GetCurrentStoryNumber()
    {
        return Controller.GetStoryNumber();
    }

    /// <summary>
    /// Returns the index of the first quest in questDetails not yet complete for the current story,
    /// or -1 when all are done or the list is null.
    /// </summary>
    public int GetQuestNumberToSetup()
    {


        int storyNumber = Controller.GetStoryNumber();
        int retVal = -1;
        if (questDetails != null)
        {
            for (int i = 0; i < questDetails.Length; i++)
            {
                if (!Controller.IsQuestComplete(storyNumber, i))
                {
                    retVal = i;
                    break;
                }
            }
        }
        return retVal;
    }

    public void SetupQuestData()
    {
        int currentStoryNumber = Controller.GetStoryNumber();
        string storyPath = "Stories/" + currentStoryNumber;

        // Indexes follow the order LoadAll returns them in, while the rest of the flow treats
        // index i as the asset Quest_<i+1>.
        Quest[] quests = Resources.LoadAll<Quest>(storyPath);
        questDetails = new QuestDetails[quests.Length];
        for (int i = 0; i < questDetails.Length; i++)
        {
            questDetails[i] = new QuestDetails(quests[i].questTitle, quests[i].questDescription);
        }
    }

    /// <summary>
    /// Returns true only when questIndex is the last entry in questDetails, which means the story
    /// has just finished.
    /// </summary>
    public bool CompleteQuest(int storyNumber, int questIndex)
    {
        Controller.CompleteQuest(storyNumber, questIndex);


        if (storyNumber == ambushEnableStoryNumber && questIndex == ambushEnableQuestIndex)
        {
            Controller.EnableAmbush();
            GameController.SharedController().amubshController.ScheduleAmbush();
        }

        // Example with 5 quests: completing index 4 ends the story, while indexes 0 to 3 only play
        // the quest sound. questDetails is cleared here, so SetupQuestData must run again before
        // it is used.
        if (questDetails.Length == (questIndex + 1))
        {
            Controller.UpdateStoryNumber();
            questDetails = null;
            GameController.SharedController().soundManager.PlayStoryPart1CompleteSound();

            KTFlurry.Instance.LogEvent("Part " + storyNumber + " Completed");

            // The finished story picks the ending: 1 returns home, 2 to 8 play the next cut scene
            // and any other number reloads the scene. Story 8 also adds random bosses.
            if (storyNumber == 1)
            {
                SetupStory1End();
            }
            else if (storyNumber >= 2 && storyNumber <= 8)
            {
                SetupStoryEnd(storyNumber);
            }
            else
            {
                SetupStoryEnd();
            }

            if (storyNumber == 8)
            {
                Controller.AddRandomBosses();
            }
            return true;

        }
        else
        {
            GameController.SharedController().soundManager.PlayQuestSound();
        }

        return false;
    }

    public void UpdateQuestTitleOnGamePlay(bool playSound)
    {

        string questTitle = GetQuestString();
        if (playSound && !string.IsNullOrEmpty(questTitle))
        {
            // The new-quest sound plays 2.5 seconds later, and only when a title was found.
            Invoke("PlayNewQuestSound", 2.5f);
        }
        GameController.SharedController().uiController.UpdateQuestTitle(questTitle);
    }

    void PlayNewQuestSound()
    {
        GameController.SharedController().soundManager.PlayNewQuestSound();
    }


}

/// <summary>
/// Title and description pair copied from a Quest asset for the list screen.
/// </summary>
public class QuestDetails
{
    public string questTitle;
    public string questDetails;

    public QuestDetails(string title, string details)
    {
        questTitle = title;
        questDetails = details;
    }

}
