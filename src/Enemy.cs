/*
 * Tracks an enemy's health, starting at 100, and marks it dead once damage takes health to zero or
 * below. The dead state never reverts, and Stop zeroes its Rigidbody's velocity.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

	public int health = 100;

	private Constants.EnemyState state = Constants.EnemyState.kEnemyAlive;

	public Constants.EnemyState State {
		get {
			return state;
		}
	}

	public bool IsHealthZero {
		get {
			return health <= 0;
		}
	}

	/// <summary>
	/// Returns true when the damage leaves the enemy dead.
	/// </summary>
	public bool ApplyDamage (int damage) {
		health -= damage;
		if (IsHealthZero) {
			state = Constants.EnemyState.kEnemyDead;
		}
		return state == Constants.EnemyState.kEnemyDead;
	}

	public void Stop () {
		GetComponent<Rigidbody> ().velocity = Vector3.zero;
	}
}
