using UnityEngine;

public class EnemyGenerator : MonoBehaviour {

	// How far ahead of the player an enemy is placed; FamilyMember places helpers with it too.
	public float placementDifference;
	public Enemy enemyPrefab;

	public void PlaceEnemy () {
		Transform playerTransform = GameController.SharedController ().player.transform;
		Enemy enemy = Instantiate (enemyPrefab);
		enemy.transform.position = playerTransform.position + playerTransform.forward * placementDifference;
	}
}
