using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameplayTests
{
	/// <summary>
	/// Builds an active trigger task paying 500 across two parts; the tests pass -1 as the part
	/// number for a task without parts and 1 or 2 for the parts of one task.
	/// </summary>
	static Task NewTask(int taskNumber, int miniTaskNumber, Vector3 position)
	{
		Task task = TestScene.Add<Task>("Task", position, typeof(BoxCollider));
		task.GetComponent<BoxCollider>().isTrigger = true;
		task.taskNumber = taskNumber;
		task.miniTaskNumber = miniTaskNumber;
		task.maxMiniTasks = 2;
		task.rewardValue = 500;
		task.taskText = "Found the herbs";
		task.taskClip = new AudioClip();
		task.hideGameObjectOnCompletion = true;
		// The effect is a child of the task, so tests can check that completion deactivates it.
		task.particleEffect = GameScene.Add(task.transform, "Effect");
		task.gameObject.SetActive(true);
		return task;
	}

	[Fact]
	public void ATaskTouchedByThePlayerPaysItsRewardAndIsSaved()
	{
		TestScene.Fresh();
		GameScene scene = TestScene.Build();
		Task task = NewTask(7, -1, new Vector3(0, 0, 10));
		// Lets the task start before the player touches it.
		Engine.Run(0.1f);
		TestScene.Touch(task);
		Assert.True(Controller.IsTaskCompleted(7));
		Assert.Equal(500, PlayerPrefs.GetInt("Currency"));
		// The currency display shows the saved total, 500 after one reward from zero.
		Assert.Equal("500", scene.game.dataText.text);
		Assert.Equal("Found the herbs", scene.game.taskText.text);
		Assert.Equal(task.taskClip, scene.game.soundManager.GetComponent<AudioSource>().lastPlayed);
		// Completion hides the effect and turns off both the component and its collider, so the
		// task cannot pay twice.
		Assert.False(task.particleEffect.activeSelf);
		Assert.False(task.enabled);
		Assert.False(task.GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void ATaskOfPartsPaysOnlyWhenEveryPartIsTouched()
	{
		TestScene.Fresh();
		TestScene.Build();
		Task first = NewTask(7, 1, new Vector3(0, 0, 10));
		Task second = NewTask(7, 2, new Vector3(0, 0, 20));
		Engine.Run(0.1f);
		// After one of the two parts is touched, only that part is recorded and nothing is paid
		// yet.
		TestScene.Touch(first);
		Assert.True(Controller.IsMiniTaskCompleted(7, 1));
		Assert.False(Controller.IsTaskCompleted(7));
		Assert.Equal(0, PlayerPrefs.GetInt("Currency"));
		// Touching the remaining part completes task 7 and pays the single 500 reward.
		TestScene.Touch(second);
		Assert.True(Controller.IsTaskCompleted(7));
		Assert.Equal(500, PlayerPrefs.GetInt("Currency"));
	}

	[Fact]
	public void FinishedTasksAreHiddenAtLoadAndOnlyUnfinishedOnesActivate()
	{
		TestScene.Fresh();
		// Progress is saved before the scene is built, so the tasks read it when they start.
		Controller.CompleteTask(7);
		Controller.CompleteMiniTask(8, 1);
		TestScene.Build();
		Task finished = NewTask(7, -1, new Vector3(0, 0, 10));
		Task part = NewTask(8, 1, new Vector3(0, 0, 20));
		Task open = NewTask(9, -1, new Vector3(0, 0, 30));
		Engine.Run(0.1f);
		// Task 7 is finished and part 1 of task 8 is recorded, so both are hidden at start along
		// with the part's effect; task 9 stays visible.
		Assert.False(finished.gameObject.activeSelf || part.gameObject.activeSelf || part.particleEffect.activeSelf);
		Assert.True(open.gameObject.activeSelf);

		// Open is deactivated first so the last assertion shows Activate turning it back on, while
		// the finished task stays hidden.
		open.gameObject.SetActive(false);
		finished.Activate();
		open.Activate();
		Assert.False(finished.gameObject.activeSelf);
		Assert.True(open.gameObject.activeSelf);
	}

	[Fact]
	public void AQuestMessageShowsOnceAfterItsDelayForItsDuration()
	{
		TestScene.Fresh();
		Text notification = TestScene.Build().game.notificationText;
		QuestMessage message = TestScene.Add<QuestMessage>("Message", Vector3.zero);
		message.message = "Beware of the clan";
		message.showDelay = 1f;
		message.messageDuration = 2f;
		message.gameObject.SetActive(true);
		// With a 1 second delay, nothing is shown at 0.9 s but the text appears by 1.1 s.
		Engine.Run(0.9f);
		Assert.NotEqual(message.message, notification.text);
		Engine.Run(0.2f);
		Assert.Equal(message.message, notification.text);
		// At 2.9 s the message is still up, and by 3.1 s the 2 second duration since it appeared
		// at 1 s has run out.
		Engine.Run(1.8f);
		Assert.True(notification.gameObject.activeSelf);
		Engine.Run(0.2f);
		Assert.False(notification.gameObject.activeSelf);

		// Re-enabling the message and waiting past its delay does not show it again.
		message.gameObject.SetActive(false);
		message.gameObject.SetActive(true);
		Engine.Run(1.1f);
		Assert.False(notification.gameObject.activeSelf);
	}

	[Fact]
	public void LogEventLogsItsEventOnceWhenItsQuestCompletes()
	{
		TestScene.Fresh();
		TestScene.Build();
		RunTimeQuest quest = TestScene.Add<RunTimeQuest>("Quest", Vector3.zero, typeof(LogEvent));
		quest.type = QuestType.kAction;
		quest.GetComponent<LogEvent>().eventName = "Den found";
		quest.gameObject.SetActive(true);
		Engine.Run(0.04f);
		// Console output is captured so the logged event name can be counted, and the original
		// writer is restored in finally so a failure cannot leave later tests writing into this
		// buffer.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			quest.CompleteActionQuest();
			// The quest's completion handler is invoked directly as well, yet the name must appear
			// exactly once in the captured output.
			quest.onQuestComplete?.Invoke(1, 0, quest);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Single(Regex.Matches(log.ToString(), "Den found"));
	}

	[Fact]
	public void TheEffectRemoverRemovesOnlyTheParticleSystemAtThePlayersTouch()
	{
		TestScene.Fresh();
		TestScene.Build();
		EffectRemover remover = TestScene.Add<EffectRemover>("Effect", new Vector3(0, 0, 10), typeof(ParticleSystem), typeof(BoxCollider));
		remover.gameObject.SetActive(true);
		// A non-player body at the same spot must not trigger the removal before the player's
		// touch.
		TestScene.Add<Rigidbody>("Stranger", new Vector3(0, 0, 10), typeof(BoxCollider)).gameObject.SetActive(true);
		Engine.Run(0.1f);
		Assert.NotNull(remover.GetComponent<ParticleSystem>());
		TestScene.Touch(remover);
		Assert.Null(remover.GetComponent<ParticleSystem>());
		// Only the ParticleSystem component is removed; the GameObject itself survives.
		Assert.True(remover.gameObject != null);
	}

	[Fact]
	public void APropellerMovesAlongThePlayersForwardAndIsGoneAfter2Seconds()
	{
		TestScene.Fresh();
		Transform player = TestScene.Build().game.player.transform;
		// A 90 degree yaw points the player's forward along +x.
		player.eulerAngles = new Vector3(0, 90, 0);
		Propeller propeller = TestScene.Add<Propeller>("Propeller", Vector3.zero);
		propeller.gameObject.SetActive(true);
		propeller.Init(player);
		Engine.Run(1f);
		// After 1 s the propeller is 25 units along +x, so it travels 25 units per second from the
		// origin.
		Assert.Equal(new Vector3(25, 0, 0), propeller.transform.position);
		Engine.Run(1f);
		// Unity's overloaded == reports a destroyed object as null, showing it is gone 2 s after
		// starting.
		Assert.True(propeller == null);
	}

	[Fact]
	public void TheRagdollSwitcherSwitchesEveryChildColliderAndBody()
	{
		TestScene.Fresh();
		RagdollSwitcher ragdoll = TestScene.Add<RagdollSwitcher>("Body", Vector3.zero);
		// Builds a nested body: Spine under the root and Leg under Spine, so switching must reach
		// grandchildren too.
		GameScene.Add(GameScene.Add(ragdoll.transform, "Spine", typeof(Rigidbody), typeof(BoxCollider)).transform, "Leg", typeof(Rigidbody), typeof(SphereCollider));
		ragdoll.gameObject.SetActive(true);
		// Disabling first and then enabling checks both directions: enabled means colliders on and
		// bodies not kinematic.
		foreach (bool enable in new[] { false, true })
		{
			ragdoll.EnableRagdoll(enable);
			Assert.All(ragdoll.GetComponentsInChildren<Collider>(), c => Assert.Equal(enable, c.enabled));
			Assert.All(ragdoll.GetComponentsInChildren<Rigidbody>(), b => Assert.Equal(!enable, b.isKinematic));
			// The switch adds no bodies; the count stays at the two children's.
			Assert.Equal(2, ragdoll.GetComponentsInChildren<Rigidbody>().Length);
		}
	}

	[Fact]
	public void ThePlayerModelsAnimationEventsReachTheirListeners()
	{
		TestScene.Fresh();
		PlayerModel model = TestScene.Add<PlayerModel>("Model", Vector3.zero);
		model.gameObject.SetActive(true);
		string[] events = { "AttackComplete", "Throw", "JumpComplete", "EatComplete", "HowlComplete" };
		// Events sent before any listener is assigned must not fail, and they record nothing.
		foreach (string animationEvent in events)
		{
			model.gameObject.SendMessage(animationEvent);
		}
		List<string> heard = new List<string>();
		model.onCompleteAttackComplete = () => heard.Add("AttackComplete");
		model.onThrow = () => heard.Add("Throw");
		model.onJumpComplete = () => heard.Add("JumpComplete");
		model.onEatComplete = () => heard.Add("EatComplete");
		model.onHowlComplete = () => heard.Add("HowlComplete");
		foreach (string animationEvent in events)
		{
			model.gameObject.SendMessage(animationEvent);
		}
		// Each event reaches exactly its own listener, in the order sent.
		Assert.Equal(events, heard);
	}

	[Fact]
	public void SavedProgressReadsBack()
	{
		TestScene.Fresh();
		PlayerPrefs.DeleteAll();
		Controller.Init();
		Assert.Equal(1, Controller.GetStoryNumber());
		Controller.UpdateStoryNumber();
		// Init re-reads the saved story number, which UpdateStoryNumber advanced from 1 to 2.
		Controller.Init();
		Assert.Equal(2, Controller.GetStoryNumber());

		Controller.CompleteQuest(2, 3);
		Assert.True(Controller.IsQuestComplete(2, 3));
		// Quests are saved by story and index, so completing (2, 3) does not mark (3, 2).
		Assert.False(Controller.IsQuestComplete(3, 2));
		Controller.CompleteMiniTask(4, 1);
		Assert.True(Controller.IsMiniTaskCompleted(4, 1));
		// Recording part 1 of task 4 neither marks part 2 nor the whole task.
		Assert.False(Controller.IsMiniTaskCompleted(4, 2) || Controller.IsTaskCompleted(4));
		// UnlockFamilyMember returns false for members 1 to 3 and true for member 4, and member 2
		// reads back as unlocked afterwards.
		Assert.False(Controller.UnlockFamilyMember(1) || Controller.UnlockFamilyMember(2) || Controller.UnlockFamilyMember(3));
		Assert.True(Controller.IsFamilyMemberUnlocked(2));
		Assert.True(Controller.UnlockFamilyMember(4));
		Assert.Equal(1f, Controller.GetSFXValue());
	}
}
