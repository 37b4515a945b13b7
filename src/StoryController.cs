/*
 * Fills the story intro panel and supplies story titles by number. Both arrays are indexed by
 * story number minus one, so parts 1 to 8 map to entries 0 to 7, and numbers outside 1 to 8 are
 * out of range for both.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryController : MonoBehaviour
{
    public Text titleText;
    public Text lowerTitleText;
    public Text bodyText;


    /// <summary>
    /// One title per story part, in part order; for example, GetStoryTitle(3) returns the third
    /// entry.
    /// </summary>
    readonly string[] storyTitles = { "Welcome to Zimbali",
                                      "Cub in Training",
                                      "Craft your Magic",
                                      "Cave Explore",
									  "Defeat the Clans",
									  "Cave Giants",
									  "Final Clan Battle",
									  "Final Battle"
                                    };

    /// <summary>
    /// Body text for each part, in the same order as storyTitles.
    /// </summary>
    readonly string[] storyBodies = { "Hello young Puma, welcome to the world. Prepare yourself for an epic journey in this massive world of Zimbali.  In part 1, your will cover some of the ",
                                      "Its time to train your cub.  Show him the ways of the world by teaching him to hunt, drink, and survive.",
                                      "Collect the magic elements around the map and use them to craft magic spells",
                                      "its time to explore the caves and defeat the cave bosses. Good luck!  Happy spelunking!",
									"Search the map and defeat the 4 Forest Clans and dominate the territory",
									"The Cave dwellers have risen again.  This time, bigger and stronger than ever. Its time to search for them and defeat them.",
									"This is the final battle. Defeat the Clans and rule the land of Greyhawk.",
									"Well done!! You have made it to the final battle. The journey to get here has not been easy, but you make it. Now, its time to bring back peace to the land. Defeat the Birds and win back your long lost brother wolves. Hint : You will be wise to use your family members and magic spells.  Good luck!"
                                    };




    /// <summary>
    /// Reads the current story number on every enable, so the panel shows the progress made since
    /// it was last shown.
    /// </summary>
    void OnEnable()
    {
        int storyNumber = Controller.GetStoryNumber();
        titleText.text = "Part: " + storyNumber;
        lowerTitleText.text = storyTitles[storyNumber - 1];
        bodyText.text = storyBodies[storyNumber - 1];
    }

    /// <summary>
    /// Used by QuestController for the quest list header; story 2 reads index 1.
    /// </summary>
    public string GetStoryTitle(int storyNumber)
    {
        return storyTitles[storyNumber - 1];
    }
}
