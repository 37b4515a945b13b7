/*
 * Each of the five private methods invokes its matching public action, so AttackComplete raises
 * onCompleteAttackComplete. A method does nothing when no listener is attached.
 */
using UnityEngine;

public class PlayerModel : MonoBehaviour {

	public System.Action onCompleteAttackComplete;
	public System.Action onThrow;
	public System.Action onJumpComplete;
	public System.Action onEatComplete;
	public System.Action onHowlComplete;

	void AttackComplete() {

		if(onCompleteAttackComplete != null) {
			onCompleteAttackComplete();
		}
	}

	void Throw() {

		if(onThrow != null) {
			onThrow();
		}
	}

	void JumpComplete() {
		if(onJumpComplete != null) {
			onJumpComplete();
		}
	}

	void EatComplete() {
		
		if(onEatComplete != null) {
			onEatComplete();
		}
	}

	void HowlComplete() {

		if(onHowlComplete != null) {
			onHowlComplete();
		}
	}
}
