/*
 * A companion creature that waits in the world to be met and, once befriended, follows the player,
 * runs at an enemy and damages it, or stands idle. Public commands (FollowPlayer, Help, Hunt,
 * Stay, BecomeIdle) set a state field. FixedUpdate reads that state on each physics step to set
 * the Rigidbody velocity, and Update tilts the body to the ground and eases the model's height
 * between its grounded and flying values. Start reads the saved unlock, friend and death flags
 * from Controller to choose the starting setup, and it defers event registration and material
 * updates by 0.25 s.
 */
using UnityEngine;

public class FamilyMember : MonoBehaviour {

	public GameObject model;
	public AudioSource speakSource;
	public SkinnedMeshRenderer[] meshRenderers;
	public int familyNumber;
	public float speed;
	public float normalModelYPos;
	/// <summary>
	/// Local Y the model eases to while moving; it is used only when canFly is set. normalModelYPos
	/// is the resting height.
	/// </summary>
	public float flyingModelYPos = 1.5f;
	/// <summary>
	/// Seconds after GoBackHome during which the run back keeps its current heading instead of
	/// steering; zero or less turns this off.
	/// </summary>
	public float ignoreDirectionDelay;
	public bool isHelpful;
	public bool canFly = true;
	/// <summary>
	/// Index into each renderer's materials array whose mainTexture UpdateTatoo replaces; it must
	/// be in range for every entry of meshRenderers.
	/// </summary>
	public int tatooMatIndex = 1;

	private Transform myTransform;
	private Transform targetTransform;
	private Rigidbody myRigidBody;
	private Constants.FamilyMemberState state;
	/// <summary>
	/// State saved by ChangeDirection on entering the sidestep, and restored by CheckInFront once
	/// the path is clear.
	/// </summary>
	private Constants.FamilyMemberState prevState;
	/// <summary>
	/// Gates Help. It is set in Start for saved friends and in Unlock on first contact.
	/// </summary>
	private bool canHelp;
	private bool isGrounded;
	private bool isHelping;
	private bool canReturnBack;
	private bool isDead;
	private bool isIgnoringDirection;
	/// <summary>
	/// True from Unlock until the first StopWhileFollowing. During that time speed is 60% of
	/// normalSpeed.
	/// </summary>
	private bool isStartingSpeedReduced;
	/// <summary>
	/// While birth or howling is active, the follow-collider triggers do not stop or restart the
	/// member.
	/// </summary>
	private bool isGivingBirth;
	private bool isHowling;
	private float inAirTime;
	private float posChangeVal;
	/// <summary>
	/// Model local Y that Update lerps toward, set by SetFlyingPos and SetGroundedPos.
	/// </summary>
	private float targetModelYPos;
	private Vector3 targetDirection;
	private Renderer childRenderer;
	private Animator modelAnimator;
	/// <summary>
	/// Speed saved when high speed starts and restored when it ends.
	/// </summary>
	private float lastSpeed;
	private float normalSpeed;
	public GameObject miniMapGraphicPrefab;
	public Sprite miniMapIcon;
	private bl_MiniMapItem mapItem;

	/// <summary>
	/// Frame counter so RotateOnSlope raycasts only on every fifth call. Starting at 1 makes the
	/// first cast happen on the fourth Update.
	/// </summary>
	private int raycastCount = 1;

	// Use this for initialization
	void Start () {
		myTransform = transform;
		myRigidBody = GetComponent<Rigidbody> ();
		modelAnimator = model.GetComponent<Animator> ();
		state = Constants.FamilyMemberState.kFamilyMemberFree;
		SetGroundedPos ();

		// Saved as both found and befriended: the member is placed near the home point, turned to
		// the player's yaw, made idle and added to the player's family list.
		if (Controller.IsFamilyMemberUnlocked (familyNumber) && Controller.IsFamilyFriend (familyNumber)) {
			// With zPosDiff -5 the offset is (x, 0, -1) * -5. For family 2 that is (-5, 0, 5) in
			// home space, cast down from 5 units above the player.
			PlaceAtBack (-5, GameController.SharedController ().player.transform.position.y + 5f);
			myTransform.eulerAngles = new Vector3 (myTransform.eulerAngles.x, GameController.SharedController ().player.transform.localEulerAngles.y, myTransform.eulerAngles.z);
			canHelp = true;
			// State is still Free here, so BecomeIdle goes ahead and freezes the body.
			BecomeIdle (false, true);
			isDead = Controller.IsFamilyMemberKilled (familyNumber);
			if (isDead) {
				modelAnimator.SetTrigger ("Dead");
			}
			// Members with a MiniQuest complete it and are destroyed after 0.25 s. The return
			// skips the UI, the family list and the delayed registration and material updates
			// below.
			if (GetComponent<MiniQuest>()) {
				Invoke ("CheckForMiniQuestCompletionAtStart", 0.25f);
				return;
			} 
			Invoke ("HideMapIcon", 0.25f);
			GameController.SharedController().uiController.ActivateFamilyUI (this);
			GameController.SharedController().player.familyMembers.Add (this);			
		} else if (Controller.IsFamilyMemberUnlocked(familyNumber)) {
			CreateMiniMapItem ();
		} else {
			canHelp = false;
			BecomeIdle (false, false);
		}
		isGrounded = true;
		isHelping = false;
		canReturnBack = false;
		childRenderer = GetComponentInChildren<Renderer> ();
		if (speakSource) {
			speakSource.volume = Controller.GetSFXValue ();
		}
		// Deferred by 0.25 s; until then, volume and high-speed events are not received.
		Invoke ("RegisterForVolumeEvents", 0.25f);
		Invoke ("UpdateTexture", 0.25f);
		Invoke ("UpdateTatoo", 0.25f);
	}

	void OnDestroy() {
		UnRegisterForEvents ();
	}

	void CheckForMiniQuestCompletionAtStart() {
		GetComponent<MiniQuest> ().CompleteMiniQuest ();
		Destroy (gameObject);
	}

	void RegisterForVolumeEvents() {
		GameController.SharedController ().soundManager.AdjustVolume += HandleAdjustVolume;
		GameController.SharedController ().player.onHighSpeedStart += OnHighSpeedStart;
		GameController.SharedController ().player.onHighSpeedEnd += OnHighSpeedEnd;
	}

	void UnRegisterForEvents() {
		GameController.SharedController ().soundManager.AdjustVolume -= HandleAdjustVolume;
		GameController.SharedController ().player.onHighSpeedStart -= OnHighSpeedStart;
		GameController.SharedController ().player.onHighSpeedEnd -= OnHighSpeedEnd;
	}

	void HandleAdjustVolume(float volume) {
		if (speakSource) {
			speakSource.volume = volume;
		}
	}

	void OnHighSpeedStart() {
		lastSpeed = speed;
		// Doubles the speed; for example 10 becomes 20, and OnHighSpeedEnd restores 10.
		speed *= 2f;
	}

	void OnHighSpeedEnd() {
		speed = lastSpeed;
	}

	// Update is called once per frame
	void Update () {
		RotateOnSlope ();
		UpdateAirTime ();
		// Moves a fraction of deltaTime * 10 of the remaining height gap each frame. At 60 fps
		// that is about a sixth of the gap.
		model.transform.localPosition =  Vector3.Lerp (model.transform.localPosition, new Vector3 (model.transform.localPosition.x, targetModelYPos, model.transform.localPosition.z), Time.deltaTime * 10f);

		// Facing the player here is what steers the Follow branch of FixedUpdate, which moves
		// along forward.
		if (state == Constants.FamilyMemberState.kFamilyMemberFollow) {
			myTransform.LookAt (GameController.SharedController().player.transform.position);
		}
	}

	void FixedUpdate() {
		if (isDead) {
			return;
		}
		if (state == Constants.FamilyMemberState.kFamilyMemberRunning) {
			Vector3 moveVelocity = Vector3.zero;
			// The target point is the enemy's position offset in the enemy's local space by (x, y,
			// 1) * posChangeVal. Hunt passes 0, so the point is the enemy itself.
			Vector3 targetPos = targetTransform.position + targetTransform.TransformDirection (new Vector3 (targetDirection.x, targetDirection.y, 1)) * posChangeVal;
			float minDistance = 5f;
			float distance = Vector3.Distance (targetPos, myTransform.position);
			// Within 5 units the member stops, faces the target, halts the enemy and switches to
			// attacking. Leaving Running is allowed because the current state is not Attacking.
			if (distance < minDistance) {
				myRigidBody.velocity = Vector3.zero;
				myTransform.LookAt (targetTransform);
				targetTransform.GetComponent<Enemy> ().Stop ();
				SetStateAndAnim (Constants.FamilyMemberState.kFamilyMemberAttacking);
				modelAnimator.SetTrigger ("Attack");
				SetGroundedPos ();
			} else {
				Vector3 dir = Vector3.Normalize (targetPos - myTransform.position);
				dir.y = 0;
				myTransform.forward = Vector3.Slerp (myTransform.forward, dir, Time.fixedDeltaTime * 5f);
				// Velocity is speed * fixedDeltaTime. With speed 500 and a 0.02 step that is 10
				// units/s, or 7.5 units/s once within 10 units.
				if (distance < 10) {
					moveVelocity = myTransform.forward * speed * 0.75f * Time.fixedDeltaTime;
				} else {
					moveVelocity = myTransform.forward * speed * Time.fixedDeltaTime;
				}
				// The vertical velocity is kept so gravity still acts.
				moveVelocity.y = myRigidBody.velocity.y;
				myRigidBody.velocity = moveVelocity;
			}
		} else if (state == Constants.FamilyMemberState.kFamilyMemberAttacking) {
			// canReturnBack is set by Help, so only the first attacking step schedules ReturnBack
			// 6 s later.
			if (canReturnBack) {
				canReturnBack = false;
				CancelInvoke ("ReturnBack");
				Invoke ("ReturnBack", 6f);
			}
			myRigidBody.velocity = Vector3.zero;
			if (targetTransform.gameObject.activeSelf && targetTransform.GetComponent<Enemy> ().State != Constants.EnemyState.kEnemyDead) {
				// Each physics step deals 5% of the player's DamageValue, truncated to int.
				// DamageValue 100 gives 5 per step; values below 20 give 0.
				bool dead = targetTransform.GetComponent<Enemy> ().ApplyDamage ((int)(GameController.SharedController ().player.DamageValue * 0.05f));
				if (dead) {
					// The idle is forced because SetStateAndAnim otherwise refuses to leave
					// Attacking.
					BecomeIdle (true);
				}
			} else {
				BecomeIdle (true);
			}
		} else if (state == Constants.FamilyMemberState.kFamilyMemberRunningBack) {
			Vector3 moveVelocity = Vector3.zero;
			Vector3 targetPos = GameController.SharedController ().player.homeTransform.position;
			float minDistance = 2f;
			float distance = Vector3.Distance (targetPos, myTransform.position);
			// Within 2 units of the home point the member goes idle.
			if (distance < minDistance) {
				BecomeIdle ();
			} else {
				if (!isIgnoringDirection) {
					Vector3 dir = Vector3.Normalize (targetPos - myTransform.position);
					dir.y = 0;
					myTransform.forward = Vector3.Slerp (myTransform.forward, dir, Time.fixedDeltaTime * 5f);
				}
				moveVelocity = myTransform.forward * speed * Time.fixedDeltaTime;
				moveVelocity.y = myRigidBody.velocity.y;
				myRigidBody.velocity = moveVelocity;
			}
		} else if (state == Constants.FamilyMemberState.kFamilyMemberChangingDirection) {
			// While sidestepping there is no movement here; the member only drops to idle when its
			// target is inactive or has zero health.
			if (targetTransform) {
				if (targetTransform.gameObject.activeSelf) {
					if (targetTransform.GetComponent<Enemy> ().IsHealthZero) {
						BecomeIdle (true);
					}
				} else {
					BecomeIdle (true);
				}
			}
		} else if (state == Constants.FamilyMemberState.kFamilyMemberFollow) {
			Vector3 moveVelocity = myTransform.forward * speed * Time.fixedDeltaTime;
			moveVelocity.y = myRigidBody.velocity.y;
			myRigidBody.velocity = moveVelocity;
		}
	}

	void OnCollisionEnter(Collision other) {
		// Touching the player befriends the member; touching terrain or water resets the airborne
		// timer.
		if (other.transform.CompareTag ("Player")) {
			Unlock ();
		} else if (other.gameObject.CompareTag ("Terrain") || other.gameObject.CompareTag("Water")) {
			isGrounded = true;
			inAirTime = 0;
		}
	}

	void OnCollisionExit(Collision other) {
		if (other.gameObject.CompareTag ("Terrain") || other.gameObject.CompareTag("Water")) {
			isGrounded = false;
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.transform.CompareTag ("WorkerFollowCollider") && state == Constants.FamilyMemberState.kFamilyMemberFollow && !isGivingBirth && !isHowling) {
			StopWhileFollowing ();
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.transform.CompareTag ("WorkerFollowCollider") && state == Constants.FamilyMemberState.kFamilyMemberFollow && !isGivingBirth && !isHowling) {
			StartAgainWhileFollowing ();
		}
	}

	void OnTriggerStay(Collider other) {
		// Stay repeats the stop on every physics step while inside, so the freeze holds until
		// OnTriggerExit.
		if (other.transform.CompareTag ("WorkerFollowCollider") && state == Constants.FamilyMemberState.kFamilyMemberFollow && !isGivingBirth && !isHowling) {
			StopWhileFollowing ();
		}
	}

	void StopWhileFollowing() {
		myRigidBody.velocity = Vector3.zero;
		// FreezeAll pins the body in place. The first stop after Unlock also ends the reduced
		// starting speed.
		myRigidBody.constraints = RigidbodyConstraints.FreezeAll;
		modelAnimator.SetTrigger ("Idle");
		SetGroundedPos ();
		if (isStartingSpeedReduced) {
			isStartingSpeedReduced = false;
			speed = normalSpeed;
		}
	}

	void StartAgainWhileFollowing() {
		// Only rotation stays frozen, so physics can move the body again.
		myRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
		modelAnimator.SetTrigger ("Run");
		SetFlyingPos ();
	}

	void SetFlyingPos() {
		if (canFly) {
			targetModelYPos = flyingModelYPos;
		}
	}

	void SetGroundedPos() {
		if (canFly) {
			targetModelYPos = normalModelYPos;
		}
	}

	void CheckInFront() {
		RaycastHit hit;
		// extents.y is half the height, so the ray starts a quarter of the collider height below
		// its center and reaches 2 units forward.
		float yOffset = -(GetComponent<Collider> ().bounds.extents.y / 2);
		bool isCollision = Physics.Raycast (new Vector3 (GetComponent<Collider> ().bounds.center.x, GetComponent<Collider> ().bounds.center.y + yOffset, GetComponent<Collider> ().bounds.center.z), transform.forward, out hit, 2f);
		if (isCollision) {
			// A hit on a living enemy or a tree, other than this object, sidesteps. A dead enemy
			// restores prevState, replays its animation and drops to idle if the target is gone or
			// has zero health.
			if (hit.transform.GetComponent<Enemy> () || hit.transform.CompareTag ("Tree")) {

				if (hit.transform.gameObject != gameObject) {
					if (hit.transform.GetComponent<Enemy> ()) {
						if (hit.transform.GetComponent<Enemy> ().State != Constants.EnemyState.kEnemyDead) {
							ChangeDirection (hit);
						} else {
							state = prevState;
							if (state == Constants.FamilyMemberState.kFamilyMemberIdle) {
								SetStateAndAnim (state);
								modelAnimator.SetTrigger ("Idle");
								SetGroundedPos ();
							} else if (state == Constants.FamilyMemberState.kFamilyMemberAttacking) {
								SetStateAndAnim (state);
								modelAnimator.SetTrigger ("Attack");
								SetGroundedPos ();
							}
							if (targetTransform.gameObject.activeSelf) {
								if (targetTransform.GetComponent<Enemy> ().IsHealthZero) {
									BecomeIdle (true);
								}
							} else {
								BecomeIdle (true);
							}
						}
					} else {
						ChangeDirection (hit);
					}
				}
			}
		} else if (state == Constants.FamilyMemberState.kFamilyMemberChangingDirection) {
			state = prevState;
		} else if (targetTransform) {
			if (targetTransform.gameObject.activeSelf) {
				if (targetTransform.GetComponent<Enemy> ().IsHealthZero) {
					BecomeIdle (true);
				}
			} else {
				BecomeIdle (true);
			}
		}
	}

	void ChangeDirection(RaycastHit hit) {
		// prevState is saved only on entry, so repeated calls do not overwrite it with
		// ChangingDirection.
		if (state != Constants.FamilyMemberState.kFamilyMemberChangingDirection) {
			prevState = state;
			state = Constants.FamilyMemberState.kFamilyMemberChangingDirection;
		}
		Vector3 hitPoint = myTransform.InverseTransformPoint (hit.transform.position);
		Vector3 sideDirection = Vector3.zero;
		// Positive local x means the obstacle is on the right, so the step goes left.
		if (hitPoint.x > 0f) {
			sideDirection = -myTransform.right;
		} else {
			sideDirection = myTransform.right;
		}
		// Moves a deltaTime * 5 fraction of one unit sideways. With deltaTime 0.02 that is 0.1
		// units per call.
		myTransform.position = Vector3.Lerp (myTransform.position, myTransform.position + sideDirection, Time.deltaTime * 5f);
	}

	void GoBackHome() {
		myRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
		myRigidBody.velocity = Vector3.zero;
		if (ignoreDirectionDelay > 0) {
			isIgnoringDirection = true;
			Invoke ("StopIgnoringDirection", ignoreDirectionDelay);
		}
		SetStateAndAnim (Constants.FamilyMemberState.kFamilyMemberRunningBack);
		modelAnimator.SetTrigger ("Run");
		SetFlyingPos ();
		HideMapIcon ();
	}

	void StopIgnoringDirection() {
		isIgnoringDirection = false;
	}

	public void HideMapIcon() {
		// Clears both the item made by CreateMiniMapItem and any bl_MiniMapItem found on the
		// object.
		if (mapItem != null) {
			mapItem.DestroyItem (true);
		}
		if (GetComponent<bl_MiniMapItem> () != null) {
			GetComponent<bl_MiniMapItem> ().DestroyItem (true);
		}
	}

	void CreateMiniMapItem() {
		// Nothing is added unless both the prefab and the icon are assigned.
		if (miniMapGraphicPrefab != null && miniMapIcon != null) {
			mapItem = gameObject.AddComponent<bl_MiniMapItem> ();
			mapItem.GraphicPrefab = miniMapGraphicPrefab;
			mapItem.Icon = miniMapIcon;
			mapItem.Size = 10f;
			mapItem.OffScreen = false;
			mapItem.isInteractable = false;
			mapItem.BorderOffScreen = 0.01f;
			mapItem.OffScreenSize = 10f;
			mapItem.m_Effect = ItemEffect.None;
		}
	}

	float GetMoveDownValue() {
		float y = -1f;
		// Returns -1 normally, or -5 once airborne for more than 0.25 s.
		if (inAirTime > 0.25f) {
			y = -5f;
		}
		return y;
	}

	void UpdateAirTime() {
		// Accumulates only while airborne; OnCollisionEnter with terrain or water resets it.
		if (!isGrounded) {
			inAirTime += Time.deltaTime;
		}
	}

	void BecomeIdleAfterDelay() {
		// Sends the Idle trigger again 0.25 s after BecomeIdle.
		modelAnimator.SetTrigger ("Idle");
	}

	public void BecomeIdle(bool isForced = false, bool isStart = false) {
		// Does nothing when already idle or dead. Otherwise it locks every position axis and
		// rotation, and passes isForced on so Attacking can be left.
		if (state != Constants.FamilyMemberState.kFamilyMemberIdle && state != Constants.FamilyMemberState.kFamilyMemberDead) {
			SetStateAndAnim (Constants.FamilyMemberState.kFamilyMemberIdle, isForced);
			modelAnimator.SetTrigger ("Idle");
			SetGroundedPos ();
			myRigidBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
			Invoke ("BecomeIdleAfterDelay", 0.25f);
		}
	}

	public void Unlock() {
		// Acts only from Idle or Free, and only on first contact: not yet able to help and not
		// saved as a friend.
		if (state == Constants.FamilyMemberState.kFamilyMemberIdle || state == Constants.FamilyMemberState.kFamilyMemberFree) {
			if (!canHelp && !Controller.IsFamilyFriend (familyNumber)) {
				canHelp = true;
				UnlockOnly ();
				normalSpeed = speed;
				// The member follows at 60% speed; for example 10 becomes 6 until the first stop
				// restores normalSpeed.
				speed *= 0.6f;
				isStartingSpeedReduced = true;
				GameController.SharedController().uiController.ActivateFamilyUI (this);
				GameController.SharedController().player.familyMembers.Add (this);
				FollowPlayer ();
				Controller.MakeFamilyFriend (familyNumber);
				// This stop 0.2 s after FollowPlayer halts the member briefly and restores its
				// full speed.
				Invoke ("StopWhileFollowing", 0.2f);
				HideMapIcon ();
			}
		}
	}

	public void UnlockOnly() {
		// The return value is true when this unlock completes the set of members, which triggers
		// the tip.
		bool isAllUnlocked = Controller.UnlockFamilyMember (familyNumber);
		if (isAllUnlocked) {
			GameController.SharedController().ShowTipText ("All Family Members Found!", 3f);
		}
		CheckForQuestCompletion ();
	}

	void CheckForQuestCompletion() {
		MiniQuest miniQuest = GetComponent<MiniQuest> ();
		// Only action-type quests are completed on unlock.
		if (miniQuest && miniQuest.Type == QuestType.kAction) {
			miniQuest.CompleteMiniQuest ();
		}
	}

	void RotateOnSlope() {
		if (raycastCount % 5 == 0) {
			RaycastHit hit;
			Ray ray = new Ray (GetComponent<Collider> ().bounds.center, Vector3.down);
			// Casts down from the collider center for the full collider height. Frames where the
			// ray misses leave the rotation unchanged.
			bool isCollision = Physics.Raycast (ray, out hit, GetComponent<Collider> ().bounds.extents.y * 2f);
			if (isCollision) {
				if (hit.transform.tag.Equals ("Terrain") || hit.transform.tag.Equals("Water")) {
					// Turns the up axis toward the surface normal while keeping the current roll,
					// blending at deltaTime * 2 per frame.
					Quaternion newRot = Quaternion.FromToRotation (transform.up, hit.normal) * myTransform.rotation;
					newRot.eulerAngles = new Vector3 (newRot.eulerAngles.x, newRot.eulerAngles.y, myTransform.eulerAngles.z);
					myTransform.rotation = Quaternion.Lerp (myTransform.rotation, newRot, Time.deltaTime * 2f);
				} else {
					// On any other tagged surface, pitch and roll are reset to zero.
					myTransform.localEulerAngles = new Vector3 (0f, myTransform.localEulerAngles.y, 0);
				}
			}
		}
		raycastCount++;
	}

	void SetStateAndAnim(Constants.FamilyMemberState newState, bool isForcing = false) {
		// Sets only the state. A change happens when the state differs and the current one is
		// neither Dead nor Attacking, or when forced and not Dead. So Dead is never left through
		// this method, and Attacking needs isForcing.
		if ((state != newState && state != Constants.FamilyMemberState.kFamilyMemberDead && state != Constants.FamilyMemberState.kFamilyMemberAttacking) || (isForcing && state != Constants.FamilyMemberState.kFamilyMemberDead)) {
			state = newState;
		}
	}

	void KillMate() {
		// Unsubscribes first; setting isDead makes FixedUpdate stop moving the member, and the
		// death is saved.
		UnRegisterDelegate ();
		isDead = true;
		modelAnimator.SetTrigger ("Dead");
		Controller.KillFamilyMember (familyNumber);
	}

	void UnRegisterDelegate() {
		GameController.SharedController ().MateKilled -= KillMate;
	}

	void SetHelpingPosition () {
		float xPos = 0f;
		// Side offsets for family numbers 1 to 4; any other number gets 0.
		switch (familyNumber) {
		case 1:
			xPos = -0.3f;
			break;
		case 2:
			xPos = -0.1f;
			break;
		case 3:
			xPos = 0.1f;
			break;
		case 4:
			xPos = 0.3f;
			break;
		}
		// Player-space offset (x, 0, -1) * placementDifference * 0.5. For family 1 with
		// placementDifference 40 this gives (-6, 0, -20).
		Vector3 plrPos = GameController.SharedController ().player.transform.TransformPoint (new Vector3 (xPos, 0f, -1f) * GameController.SharedController().enemyGenerator.placementDifference * 0.5f);
		plrPos.y = 200f;
		RaycastHit hit;
		// Casts down from y = 200 onto the ground below that point. If nothing is hit, the
		// position is unchanged.
		if (Physics.Raycast (plrPos, Vector3.down, out hit)) {
			myTransform.position = hit.point;
		}
	}

	void PlaceAtBack(float zPosDiff, float yPos) {
		float xPos = 0f;
		switch (familyNumber) {
		case 1:
			xPos = 0.2f;
			break;
		case 2:
			xPos = 1f;
			break;
		case 3:
			xPos = 1.2f;
			break;
		case 4:
			xPos = 1.5f;
			break;
		}
		// yPos is the height the downward ray starts from, not the final height.
		Vector3 plrPos = GameController.SharedController().player.homeTransform.TransformPoint (new Vector3 (xPos, 0f, -1f) * zPosDiff);
		plrPos.y = yPos;
		RaycastHit hit;
		if (Physics.Raycast (plrPos, Vector3.down, out hit)) {
			myTransform.position = hit.point;
		}
	}

	void PlaceInFront(float zPosDiff, float yPos) {
		float xPos = 0f;
		switch (familyNumber) {
		case 1:
			xPos = 1.2f;
			break;
		case 2:
			xPos = 0.5f;
			break;
		case 3:
			xPos = 1.5f;
			break;
		case 4:
			xPos = 2.5f;
			break;
		}
		// A negative zPosDiff flips both axes. With -2, family 3 gives (-3, 0, -2) in home space.
		Vector3 plrPos = GameController.SharedController().player.homeTransform.TransformPoint(new Vector3 (xPos, 0f, 1f) * zPosDiff);
		plrPos.y = yPos;
		RaycastHit hit;
		if (Physics.Raycast (plrPos, Vector3.down, out hit)) {
			myTransform.position = hit.point;
		}
	}

	public void FollowPlayer() {
		if (state != Constants.FamilyMemberState.kFamilyMemberDead && state != Constants.FamilyMemberState.kFamilyMemberFollow) {
			state = Constants.FamilyMemberState.kFamilyMemberFollow;
			targetDirection = GameController.SharedController().player.transform.position;
			// Components are fetched if missing, so this works even when called before Start has
			// run.
			if (myTransform == null) {
				myTransform = transform;
			}
			if (modelAnimator == null) {
				modelAnimator = model.GetComponent<Animator> ();
			}
			if (myRigidBody == null) {
				myRigidBody = GetComponent<Rigidbody> ();
			}
			float distanceToPlayer = Vector3.Distance (myTransform.position, targetDirection);
			// More than 20 units away and off-screen, the member is moved near the home point,
			// with a ray cast from 500 above the player.
			if (distanceToPlayer > 20) {
				Renderer renderer = GetComponentInChildren<Renderer> ();
				if (renderer && !renderer.isVisible) {
					PlaceAtBack (GameController.SharedController ().enemyGenerator.placementDifference / 5f, GameController.SharedController ().player.transform.position.y + 500f);
				}
			}
			modelAnimator.SetTrigger ("Run");
			myRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
		}
	}

	/// <summary>
	/// Goes after the nearest living enemy through Help, so Help's rules still decide.
	/// </summary>
	public void Hunt() {
		Enemy nearest = null;
		// Linear scan over every enemy, keeping the closest living one; on a tie the one found
		// first stays.
		foreach (Enemy enemy in FindObjectsOfType<Enemy> ()) {
			if (enemy.State != Constants.EnemyState.kEnemyDead && (nearest == null || Vector3.Distance (transform.position, enemy.transform.position) < Vector3.Distance (transform.position, nearest.transform.position))) {
				nearest = enemy;
			}
		}
		if (nearest != null) {
			Help (0f, Vector3.zero, nearest.transform);
		}
	}

	public void Stay() {
		BecomeIdle ();
	}

	public bool CanHelp {
		get { 
			return canHelp;
		}
	}

	public void ReturnBack() {
		// Acts only if Help started a run that is still marked active; the member then follows
		// again.
		if (isHelping) {
			isHelping = false;
			FollowPlayer ();
		}
	}

	/// <summary>
	/// Returns true only when the member was moved near the player because it was over 20 units
	/// away and not visible.
	/// </summary>
	public bool Help(float pChangeVal, Vector3 direction, Transform myTarget) {
		if (!isHelpful) {
			return false;
		}
		bool placedInFront = false;
		if (canHelp) {
			// Accepted only from Idle, RunningBack or Follow; otherwise the call changes nothing
			// and returns false.
			if (state == Constants.FamilyMemberState.kFamilyMemberIdle || state == Constants.FamilyMemberState.kFamilyMemberRunningBack || state == Constants.FamilyMemberState.kFamilyMemberFollow) {
				myRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
				pChangeVal = Mathf.Abs(pChangeVal);
				posChangeVal = pChangeVal;
				float distanceToPlayer = Vector3.Distance (myTransform.position, GameController.SharedController().player.transform.position);
				if (distanceToPlayer > 20) {
					if (childRenderer && !childRenderer.isVisible) {
						placedInFront = true;
						SetHelpingPosition ();
					}
				}
				targetDirection = direction;
				targetTransform = myTarget;
				SetStateAndAnim (Constants.FamilyMemberState.kFamilyMemberRunning);
				modelAnimator.SetTrigger ("Run");
				SetFlyingPos ();
				isHelping = true;
				canReturnBack = true;
			}
		}
		return placedInFront;
	}

	public void ApplyDamage() {
	}

	public void RegisterDelegate () {
		// Removing first keeps repeated calls from subscribing KillMate twice.
		UnRegisterDelegate ();
		GameController.SharedController().MateKilled += KillMate;
	}

	public void UpdateTexture() {
		int textureIndex = Controller.GetTextureIndex (familyNumber);
		for (int i = 0; i < meshRenderers.Length; i++) {
			// Replaces the whole material of each renderer with the editor material at the saved
			// index.
			meshRenderers [i].material = GameController.SharedController().characterEditor.mats [textureIndex];
		}
	}

	public void UpdateTatoo() {
		int tatooIndex = Controller.GetTatooIndex (familyNumber);
		for (int i = 0; i < meshRenderers.Length; i++) {
			// Reading materials gives this renderer its own instances, so only this member's
			// tattoo changes.
			meshRenderers [i].materials [tatooMatIndex].mainTexture = GameController.SharedController().characterEditor.tatooTextures [tatooIndex];
		}
	}

	public void PlaceInfrontOfPlayer() {
		if (Controller.IsFamilyMemberUnlocked (familyNumber) && Controller.IsFamilyFriend (familyNumber)) {
			PlaceInFront (-2, GameController.SharedController ().player.transform.position.y + 15f);
			// Family 1 starts a FamilyBirth component and disables this script, which stops its
			// Update and FixedUpdate.
			if (familyNumber == 1) {
				isGivingBirth = true;
				myTransform.LookAt (GameController.SharedController().player.transform);
				FamilyBirth birthComp = gameObject.AddComponent<FamilyBirth> ();
				birthComp.Init (modelAnimator, myRigidBody);
				this.enabled = false;
			}
		}
	}

	public void StopBirth() {
		isGivingBirth = false;
	}

	public void Howl() {
		// Calls made during birth are ignored; isHowling keeps the follow triggers from
		// interrupting the animation.
		if (!isGivingBirth) {
			isHowling = true;
			modelAnimator.SetTrigger ("Howl");
		}
	}

	public void StopHowling() {
		if (!isGivingBirth) {
			isHowling = false;
			modelAnimator.SetTrigger ("Idle");
		}
	}

	public bool IsHelping {
		get {
			return isHelping;
		}
	}

	public bool CanBeAttacked() {
		// Unlocked members can be attacked until they die.
		return Controller.IsFamilyMemberUnlocked (familyNumber) && !isDead;
	}
}
