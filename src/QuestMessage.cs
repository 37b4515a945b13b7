/*
 * Shows message once as a notification, showDelay seconds after the first enable. The duration is
 * passed in quarter-second steps, so 2 seconds becomes 8.
 */
using UnityEngine;

public class QuestMessage : MonoBehaviour {


	public string message;
	public float showDelay;
	public float messageDuration;

	bool isMessageShown;

	void OnEnable()
	{
		Invoke("ShowMessage", showDelay);
	}

	void ShowMessage()
	{
		if(!isMessageShown)
		{
			isMessageShown = true;
			GameController.SharedController().ShowAchNotification(message, (int) (messageDuration / 0.25f));
		}
	}
}
