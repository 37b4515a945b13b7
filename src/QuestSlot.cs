/*
 * One row of the quest list. It shows the title with the placeholder replaced and a
 * non-interactive toggle set from the quest's completion. On click it reports its story number and
 * quest index through OnSelectAction, then plays a click sound if a GameController exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestSlot : MonoBehaviour
{
    public System.Action<int, int> OnSelectAction;
    public Text questTitle;
    public Toggle questToggle;

	public void Init(string title, int questIndex, int storyNumber)
	{

        if (title.Contains("CharacterName"))
        {
            title = title.Replace("CharacterName", "Cougar");
        }
		questTitle.text = title;
		questToggle.isOn = Controller.IsQuestComplete(storyNumber, questIndex);
		questToggle.interactable = false;
		GetComponent<Button>().onClick.AddListener(()=>{

			if(OnSelectAction != null)
			{
				OnSelectAction(storyNumber, questIndex);
			}

            if (GameController.SharedController())
            {
                GameController.SharedController().soundManager.PlayButtonClickSound();
            }
		});
	}

}
