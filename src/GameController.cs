using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's hub: the scripts reach the player, sound, UI and the other game parts through it.
/// </summary>
public class GameController : MonoBehaviour {

	public delegate void MateDelegate ();

	// Raised by whatever kills the mates; family members register for it.
	public MateDelegate MateKilled;

	public Player player;
	public SoundManager soundManager;
	public UIController uiController;
	public EnemyGenerator enemyGenerator;
	public CharacterEditor characterEditor;
	public FamilyController familyController;
	public AmbushController amubshController;
	public FadeInFadeOut fadeInfadeOut;
	public Text notificationText;
	public Text tipText;
	public Text taskText;
	public Text dataText;

	private static GameController sharedController;
	private int totalData;

	void Awake () {
		sharedController = this;
	}

	public static GameController SharedController () {
		return sharedController;
	}

	/// <summary>
	/// The message is hidden after quarterSeconds steps of a quarter second.
	/// </summary>
	public void ShowAchNotification (string message, int quarterSeconds) {
		ShowText (notificationText, message, "HideAchNotification", quarterSeconds * 0.25f);
	}

	public void ShowTipText (string text, float seconds) {
		ShowText (tipText, text, "HideTipText", seconds);
	}

	public void ShowTaskText (string text) {
		taskText.text = text;
	}

	public void UpdateData (int value, Constants.EnemyType enemyType, Constants.ExtraType extraType) {
		totalData += value;
		dataText.text = totalData.ToString ();
	}

	public void CallEnemyGenerator () {
		enemyGenerator.PlaceEnemy ();
	}

	public void StopJoystickMovement () {
		player.GetComponent<Rigidbody> ().velocity = Vector3.zero;
	}

	void ShowText (Text label, string text, string hideMethod, float seconds) {
		label.text = text;
		label.gameObject.SetActive (true);
		// A newer message keeps its own full time on screen.
		CancelInvoke (hideMethod);
		Invoke (hideMethod, seconds);
	}

	void HideAchNotification () {
		notificationText.gameObject.SetActive (false);
	}

	void HideTipText () {
		tipText.gameObject.SetActive (false);
	}
}
