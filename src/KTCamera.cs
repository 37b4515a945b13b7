using UnityEngine;

/// <summary>
/// The game camera: keeps the offset from the player that it has at Start.
/// </summary>
public class KTCamera : MonoBehaviour {

	private Transform playerTransform;
	private Vector3 offset;

	void Start () {
		playerTransform = GameController.SharedController ().player.transform;
		offset = transform.position - playerTransform.position;
	}

	void Update () {
		transform.position = playerTransform.position + offset;
	}

	public void ResetCamera () {
		transform.position = playerTransform.position + offset;
		transform.LookAt (playerTransform);
	}
}
