/*
 * Tests of family members that run on the stubbed engine. Each test first calls TestScene.Fresh,
 * then sets saved state through Controller or PlayerPrefs, builds the scene, spawns members and
 * enemies, and advances simulated time with Engine.Run before checking results. The results
 * checked are animator triggers, rigidbody constraints, UI texts and the game's delegates. Order
 * matters: state meant to be read when the scene or a member starts is set before Build or Member.
 * Checks that depend on physics steps, timed effects or deferred destroys come only after enough
 * time has been run.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class FamilyTests
{
	/// <summary>
	/// Unlocks and befriends the member before Build, so the scene is built with that saved state
	/// already in place.
	/// </summary>
	static GameScene SceneWithFriend(int storyNumber, int familyNumber)
	{
		TestScene.Fresh(storyNumber);
		Controller.UnlockFamilyMember(familyNumber);
		Controller.MakeFamilyFriend(familyNumber);
		return TestScene.Build();
	}

	static Enemy NewEnemy(Vector3 position)
	{
		// The Rigidbody and BoxCollider let the stub physics pair this enemy with other colliders,
		// since a pair is reported only when at least one side has a body.
		Enemy enemy = TestScene.Add<Enemy>("Enemy", position, typeof(Rigidbody), typeof(BoxCollider));
		enemy.gameObject.SetActive(true);
		return enemy;
	}

	[Fact]
	public void ThePlayersContactBefriendsAMemberThatFollowsAtReducedSpeedUntilItFirstStops()
	{
		TestScene.Fresh();
		// Members 2 to 4 are unlocked beforehand. Touching member 1 therefore completes the set,
		// which is why the tip asserted below is the all-found text.
		for (int other = 2; other <= 4; other++)
		{
			Controller.UnlockFamilyMember(other);
		}
		GameScene scene = TestScene.Build();
		FamilyUI panel = scene.game.uiController.familyUIs[0];
		FamilyMember member = TestScene.Member(1, new Vector3(0, 0, 5));
		// Runs a little time first, so the panel is checked in its started state before any
		// contact.
		Engine.Run(0.1f);
		Assert.False(panel.gameObject.activeSelf);

		TestScene.Touch(member);
		Assert.True(Controller.IsFamilyMemberUnlocked(1) && Controller.IsFamilyFriend(1));
		Assert.Equal("All Family Members Found!", scene.game.tipText.text);
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal("Mate1", panel.nameText.text);
		Assert.Contains(member, scene.game.player.familyMembers);
		Assert.Equal("Run", TestScene.LastTrigger(member));
		// A fresh follower moves at 150, and 0.2 s later at 250. The check of FreezeAll after that
		// matches the name: the member stopped once its first run ended.
		Assert.Equal(150f, member.speed, 3);
		Engine.Run(0.2f);
		Assert.Equal(250f, member.speed, 3);
		Assert.Equal(RigidbodyConstraints.FreezeAll, member.GetComponent<Rigidbody>().constraints);
	}

	[Fact]
	public void ABefriendedMemberIsPlacedBehindHomeAtSceneStartAndIsDeadIfKilled()
	{
		GameScene scene = SceneWithFriend(1, 2);
		// The kill is saved before the member is spawned, so the dead state must come from saved
		// data read at start. The expected position (-5, 0, 5) differs from the spawn point (30,
		// 0, 30).
		Controller.KillFamilyMember(2);
		FamilyMember member = TestScene.Member(2, new Vector3(30, 0, 30));
		Engine.Run(0.1f);
		Assert.Equal(new Vector3(-5, 0, 5), member.transform.position);
		Assert.Contains("Dead", member.model.GetComponent<Animator>().triggers);
		Assert.False(member.CanBeAttacked());
		Assert.Contains(member, scene.game.player.familyMembers);
		Assert.True(scene.game.uiController.familyUIs[1].gameObject.activeSelf);
	}

	[Fact]
	public void AFollowerStopsInsideTheWorkerFollowColliderAndRunsAgainOnLeavingIt()
	{
		GameScene scene = SceneWithFriend(1, 1);
		// The trigger zone is a 6 by 6 by 6 box parented to the player and tagged
		// WorkerFollowCollider. A follower that enters it must stop.
		BoxCollider zone = GameScene.Add(scene.game.player.transform, "FollowZone", typeof(BoxCollider)).GetComponent<BoxCollider>();
		zone.isTrigger = true;
		zone.size = new Vector3(6, 6, 6);
		zone.tag = "WorkerFollowCollider";
		FamilyMember member = TestScene.Member(1, new Vector3(30, 0, 30));
		Rigidbody body = member.GetComponent<Rigidbody>();
		Engine.Run(2f);
		Vector3 stopped = member.transform.position;
		// The member started about 42 units away, so two seconds of following brings it into the
		// zone, where it halts near the player.
		Assert.True(stopped.magnitude < 4f);
		Assert.Equal(RigidbodyConstraints.FreezeAll, body.constraints);
		Assert.Equal("Idle", TestScene.LastTrigger(member));

		// Moving the player also moves its child zone, which leaves the stopped member outside the
		// trigger and makes it run again.
		scene.game.player.transform.position = new Vector3(0, 0, -20);
		Engine.Run(0.04f);
		Assert.Equal(RigidbodyConstraints.FreezeRotation, body.constraints);
		Assert.Equal("Run", TestScene.LastTrigger(member));
		Engine.Run(1f);
		Assert.True(member.transform.position.z < stopped.z - 3f);
	}

	[Fact]
	public void AHelperAttacksTheEnemyWithinReachUntilItDiesAndFollowsAgain6SecondsAfterTheFirstBlow()
	{
		SceneWithFriend(1, 1);
		FamilyMember member = TestScene.Member(1, new Vector3(30, 0, 30));
		Enemy enemy = NewEnemy(new Vector3(-1, 0, 25));
		Engine.Run(0.1f);
		// Help returns false here, yet the member still takes up helping, as the next assert
		// checks.
		Assert.False(member.Help(-3f, Vector3.zero, enemy.transform));
		Assert.True(member.IsHelping);
		// Steps 0.02 s at a time, for at most 500 steps (10 s), until the enemy's health first
		// drops below its starting 100.
		for (int step = 0; step < 500 && enemy.health == 100; step++)
		{
			Engine.Run(0.02f);
		}
		Assert.True(Vector3.Distance(member.transform.position, enemy.transform.position + Vector3.forward * 3f) < 5f);
		Assert.Equal("Attack", TestScene.LastTrigger(member));
		int health = enemy.health;
		Engine.Run(0.02f);
		// After the first blow, one more 0.02 s step costs the enemy exactly 5 health.
		Assert.Equal(health - 5, enemy.health);

		Engine.Run(0.5f);
		Assert.Equal(Constants.EnemyState.kEnemyDead, enemy.State);
		Assert.Equal("Idle", TestScene.LastTrigger(member));
		Assert.True(member.IsHelping);
		// The member is still helping once the enemy is dead and idle. It returns to following
		// only after the six seconds counted from the first blow.
		Engine.Run(6f);
		Assert.False(member.IsHelping);
		Assert.Equal("Run", TestScene.LastTrigger(member));
	}

	[Fact]
	public void OnlyAHelpfulBefriendedMemberHelps()
	{
		SceneWithFriend(1, 1);
		FamilyMember unhelpful = TestScene.Member(1, new Vector3(30, 0, 30));
		// One befriended member is made unhelpful, and member 2 was never befriended. Neither may
		// start helping.
		unhelpful.isHelpful = false;
		FamilyMember stranger = TestScene.Member(2, new Vector3(-30, 0, 30));
		Enemy enemy = NewEnemy(new Vector3(0, 0, 40));
		Engine.Run(0.1f);
		unhelpful.Help(0f, Vector3.zero, enemy.transform);
		stranger.Help(0f, Vector3.zero, enemy.transform);
		Assert.False(unhelpful.IsHelping || stranger.IsHelping);
	}

	[Fact]
	public void ThePanelShowsTheSavedNameAndItsDropdownHasTheMemberFollowHuntTheNearerEnemyOrStay()
	{
		TestScene.Fresh();
		Controller.UnlockFamilyMember(1);
		Controller.MakeFamilyFriend(1);
		// The saved name is set before Build, so panel 0 shows it, while panel 1 has no saved name
		// and shows Mate2.
		PlayerPrefs.SetString("Mate1", "Luna");
		GameScene scene = TestScene.Build();
		FamilyUI panel = scene.game.uiController.familyUIs[0];
		Assert.Equal("Luna", panel.nameText.text);
		Assert.Equal("Mate2", scene.game.uiController.familyUIs[1].nameText.text);
		FamilyMember member = TestScene.Member(1, new Vector3(30, 0, 30));
		Enemy far = NewEnemy(new Vector3(-1, 0, 40));
		Enemy near = NewEnemy(new Vector3(-1, 0, 25));
		Enemy dead = NewEnemy(new Vector3(-1, 0, 8));
		// The third enemy is killed at once. Only the living near enemy is expected to be damaged
		// during the hunt.
		dead.ApplyDamage(100);
		Engine.Run(0.1f);

		// Dropdown indices: 2 stays (Idle, all frozen), 0 follows (Run, only rotation frozen), and
		// 1 hunts.
		panel.OnDropDownSelected(2);
		Assert.Equal("Idle", TestScene.LastTrigger(member));
		Assert.Equal(RigidbodyConstraints.FreezeAll, member.GetComponent<Rigidbody>().constraints);
		panel.OnDropDownSelected(0);
		Assert.Equal("Run", TestScene.LastTrigger(member));
		Assert.Equal(RigidbodyConstraints.FreezeRotation, member.GetComponent<Rigidbody>().constraints);
		panel.OnDropDownSelected(1);
		Assert.True(member.IsHelping);
		Engine.Run(5f);
		Assert.True(near.health < 100);
		Assert.Equal(100, far.health);
		// Choosing from the dropdown also plays the sound manager's button click clip.
		Assert.Equal(scene.game.soundManager.buttonClickClip, scene.game.soundManager.GetComponent<AudioSource>().lastPlayed);
	}

	[Fact]
	public void HuntingWithNoLivingEnemyDoesNothing()
	{
		SceneWithFriend(1, 1);
		FamilyMember member = TestScene.Member(1, new Vector3(30, 0, 30));
		// One enemy is dead and the other inactive, so Hunt finds no target and the member does
		// not start helping.
		NewEnemy(new Vector3(0, 0, 20)).ApplyDamage(100);
		NewEnemy(new Vector3(0, 0, 25)).gameObject.SetActive(false);
		Engine.Run(0.1f);
		member.Hunt();
		Assert.False(member.IsHelping);
	}

	[Fact]
	public void FamilyPanelsAreHiddenInStory2()
	{
		foreach (int storyNumber in new[] { 1, 2 })
		{
			GameScene scene = SceneWithFriend(storyNumber, 1);
			// The same befriended member 1 gives a shown panel in story 1 and a hidden one in
			// story 2.
			Assert.Equal(storyNumber == 1, scene.game.uiController.familyUIs[0].gameObject.activeSelf);
		}
	}

	[Fact]
	public void MateKilledKillsARegisteredMemberAndSavesIt()
	{
		GameScene scene = SceneWithFriend(1, 1);
		FamilyMember member = TestScene.Member(1, new Vector3(30, 0, 30));
		Engine.Run(0.1f);
		member.RegisterDelegate();
		// Registering twice and then invoking MateKilled once must still leave the delegate null
		// afterwards.
		member.RegisterDelegate();
		scene.game.MateKilled();
		Assert.True(Controller.IsFamilyMemberKilled(1));
		Assert.Equal("Dead", TestScene.LastTrigger(member));
		Assert.False(member.CanBeAttacked());
		Assert.Null(scene.game.MateKilled);
	}

	[Fact]
	public void InStory2WithNoCubMember1IsPlacedInFrontOfThePlayerAndGivesBirth()
	{
		SceneWithFriend(2, 1);
		FamilyMember member = TestScene.Member(1, new Vector3(30, 0, 30));
		Engine.Run(0.1f);
		// In story 2 with no cub yet born, member 1 is moved to (-2.4, 0, -2), disabled and frozen
		// while the Birth animation plays.
		Assert.Equal(new Vector3(-2.4f, 0, -2), member.transform.position);
		Assert.Equal("Birth", TestScene.LastTrigger(member));
		Assert.False(member.enabled);
		Assert.Equal(RigidbodyConstraints.FreezeAll, member.GetComponent<Rigidbody>().constraints);

		Engine.Run(5f);
		// Five seconds later the cub is saved as born, the member is enabled again, and its
		// FamilyBirth component is gone.
		Assert.True(Controller.IsCubBorned());
		Assert.True(member.enabled);
		Assert.Null(member.GetComponent<FamilyBirth>());
	}

	[Fact]
	public void ThePlayerHowlsAndStopsWithItsFamilyOnlyWhenAsked()
	{
		GameScene scene = SceneWithFriend(1, 1);
		FamilyMember member = TestScene.Member(1, new Vector3(30, 0, 30));
		Engine.Run(0.5f);
		scene.game.player.Howl(true);
		Assert.Equal(("Howl", "Howl"), (TestScene.LastTrigger(scene.game.player), TestScene.LastTrigger(member)));
		scene.game.player.StopHowling(true);
		Assert.Equal(("Idle", "Idle"), (TestScene.LastTrigger(scene.game.player), TestScene.LastTrigger(member)));
		// Howl(false) makes only the player howl, so the member keeps the Idle trigger from
		// StopHowling(true).
		scene.game.player.Howl(false);
		Assert.Equal(("Howl", "Idle"), (TestScene.LastTrigger(scene.game.player), TestScene.LastTrigger(member)));
	}

	[Fact]
	public void TextureAndTatooComeFromTheSavedChoicesThroughTheCharacterEditor()
	{
		GameScene scene = SceneWithFriend(1, 1);
		// The choices are saved after Build but before the member is spawned, so the member reads
		// them when it starts.
		PlayerPrefs.SetInt("FamilyMember1Texture", 1);
		PlayerPrefs.SetInt("FamilyMember1Tatoo", 1);
		FamilyMember member = TestScene.Member(1, new Vector3(30, 0, 30));
		// The shared material is kept from before the run. Its texture staying null shows that the
		// tattoo went onto a per-renderer instance copy, not the shared asset.
		Material shared = member.meshRenderers[0].sharedMaterials[1];
		Engine.Run(0.3f);
		Material[] materials = member.meshRenderers[0].materials;
		Assert.Equal("Fur1 (Instance)", materials[0].name);
		Assert.Equal(scene.game.characterEditor.tatooTextures[1], materials[1].mainTexture);
		Assert.Null(shared.mainTexture);
	}

	[Fact]
	public void VolumeAndHighSpeedReachTheMemberUntilItIsDestroyed()
	{
		// No member is befriended here, yet the volume and speed changes are still expected to
		// reach it.
		TestScene.Fresh();
		PlayerPrefs.SetFloat("SFXVolume", 0.5f);
		GameScene scene = TestScene.Build();
		FamilyMember member = TestScene.Member(1, new Vector3(30, 0, 30));
		Engine.Run(0.1f);
		Assert.Equal(0.5f, member.speakSource.volume);
		Engine.Run(0.2f);
		scene.game.soundManager.AdjustVolume(0.3f);
		Assert.Equal(0.3f, member.speakSource.volume);
		// High speed doubles the follower speed from 250 to 500, and ending it restores 250.
		scene.game.player.onHighSpeedStart();
		Assert.Equal(500f, member.speed);
		scene.game.player.onHighSpeedEnd();
		Assert.Equal(250f, member.speed);

		Object.Destroy(member.gameObject);
		// The stub's Destroy takes effect only as the engine runs, so this step is needed before
		// the delegates can be expected to be null again.
		Engine.Run(0.02f);
		Assert.Null(scene.game.soundManager.AdjustVolume);
		Assert.Null(scene.game.player.onHighSpeedStart);
	}
}
