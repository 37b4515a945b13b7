/*
 * Drives the story and quest flow: quests registered per story are loaded in order, set up as the
 * current quest, completed by the player's touch and followed by the next one. Tests also cover
 * story endings, ambush scheduling, trigger and action quests, quests made of mini quests and sub
 * mini quests, minimap icons, scene quests and the quest log and story panels. Saved progress is
 * written with Controller before TestScene.Build so that the scene reads it on start, and
 * Engine.Run advances time for delayed steps such as fades and spawns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class QuestTests
{
	/// <summary>
	/// Single throws unless exactly one quest is alive, so each call also checks that only the
	/// current quest was set up.
	/// </summary>
	static RunTimeQuest CurrentQuest()
	{
		return Object.FindObjectsOfType<RunTimeQuest>().Single();
	}

	[Fact]
	public void TheFirstUnfinishedQuestIsSetUpAndCompletingItSetsUpTheNext()
	{
		TestScene.Fresh();
		// With quest 0 of story 1 done, the scene sets up the second registered quest as current.
		Controller.CompleteQuest(1, 0);
		GameScene scene = TestScene.Build("Wake up", "Find CharacterName's den", "Drink at the river");
		Engine.Run(0.1f);
		// The title is numbered from one and has its CharacterName placeholder replaced with the
		// name in the assertion.
		Assert.Equal("Quest 2: Find Cougar's den", scene.game.uiController.questTitleText.text);
		Assert.Equal("Find Cougar's den", CurrentQuest().questTitle);

		TestScene.Touch(CurrentQuest());
		Assert.True(Controller.IsQuestComplete(1, 1));
		Assert.Equal("Quest Complete!", scene.game.notificationText.text);
		// The next quest appears after a short delay, at z = 30 since registered quests sit 10
		// units apart.
		Engine.Run(0.3f);
		Assert.Equal("Quest 3: Drink at the river", scene.game.uiController.questTitleText.text);
		Assert.Equal(new Vector3(0, 0, 30), CurrentQuest().transform.position);
		// The new-quest sound is only checked after a further 2.5 s.
		Engine.Run(2.5f);
		Assert.Equal(scene.game.soundManager.newQuestClip, scene.game.soundManager.GetComponent<AudioSource>().lastPlayed);
	}

	[Fact]
	public void Story1EndBringsThePlayerHomeAfterTheFade()
	{
		TestScene.Fresh();
		GameScene scene = TestScene.Build("Come home");
		scene.game.player.homeTransform.position = new Vector3(5, 0, -5);
		Engine.Run(0.1f);
		TestScene.Touch(CurrentQuest());
		// Finishing the last quest of story 1 advances the saved story to 2 and starts a fade with
		// the game UI hidden and the look-at camera in control.
		Assert.Equal(2, Controller.GetStoryNumber());
		Assert.Equal("Part 1 Complete!", scene.game.tipText.text);
		Assert.False(scene.game.uiController.instructionsText.gameObject.activeSelf);
		Assert.False(scene.game.uiController.gameUI.activeSelf);
		Assert.True(scene.game.fadeInfadeOut.fadeObject.activeSelf);
		Assert.False(Camera.main.GetComponent<KTCamera>().enabled);
		Assert.True(Camera.main.GetComponent<CameraLookAt>().enabled);

		// After the fade the player is at home, idle, and the follow camera is back, placed 5 up
		// and 10 behind home: (5, 0, -5) becomes (5, 5, -15).
		Engine.Run(1.1f);
		Assert.Equal(new Vector3(5, 0, -5), scene.game.player.transform.position);
		Assert.Equal("Idle", TestScene.LastTrigger(scene.game.player));
		Assert.True(Camera.main.GetComponent<KTCamera>().enabled);
		Assert.False(Camera.main.GetComponent<CameraLookAt>().enabled);
		Assert.Equal(new Vector3(5, 5, -15), Camera.main.transform.position);
	}

	[Fact]
	public void Story8EndLoadsTheCutSceneAndAddsRandomBosses()
	{
		TestScene.Fresh(8);
		TestScene.Build("Final battle");
		Engine.Run(0.1f);
		TestScene.Touch(CurrentQuest());
		// Ending story 8 sets the RandomBosses flag at once but keeps the Game scene until the
		// fade ends.
		Assert.Equal(1, PlayerPrefs.GetInt("RandomBosses"));
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Engine.Run(1.1f);
		Assert.Equal("CutScene", SceneManager.GetActiveScene().name);
		// The cut scene is loaded with story 9 as its story number.
		Assert.Equal(9, Controller.cutSceneStoryNumber);
	}

	[Fact]
	public void AStoryBeyond8ReloadsTheSceneAfterTheFade()
	{
		TestScene.Fresh(9);
		bool reloaded = false;
		// Registers a callback so the reload of the Game scene can be observed.
		SceneManager.Register("Game", () => reloaded = true);
		TestScene.Build("Random boss");
		Engine.Run(0.1f);
		TestScene.Touch(CurrentQuest());
		Engine.Run(1.1f);
		Assert.True(reloaded);
		Assert.Equal(10, Controller.GetStoryNumber());
	}

	[Fact]
	public void TheConfiguredQuestSchedulesTheAmbush()
	{
		TestScene.Fresh();
		GameScene scene = TestScene.Build("Find the den", "Drink");
		// Configures completing story 1, quest 0 to enable the ambush, with a 1 s delay before
		// enemies appear.
		scene.questPanel.ambushEnableStoryNumber = 1;
		scene.questPanel.ambushEnableQuestIndex = 0;
		scene.game.amubshController.ambushDelay = 1f;
		Engine.Run(0.1f);
		TestScene.Touch(CurrentQuest());
		Assert.True(Controller.IsAmbushEnabled());
		// Enabling the ambush spawns nothing right away; one enemy appears after the delay.
		Assert.Empty(Object.FindObjectsOfType<Enemy>());
		Engine.Run(1f);
		Assert.Equal(new Vector3(0, 0, 30), Object.FindObjectsOfType<Enemy>().Single().transform.position);
	}

	[Fact]
	public void EnemiesArePlacedOnceStory1Quest5IsDoneAndAtStartWhereTheAmbushIsEnabled()
	{
		TestScene.Fresh();
		// Quest 5 of story 1 is done and the ambush is enabled before the scene starts.
		Controller.CompleteQuest(1, 5);
		Controller.EnableAmbush();
		GameScene scene = TestScene.Build();
		scene.game.amubshController.ambushDelay = 1f;
		Engine.Run(0.1f);
		// One enemy is placed at start and a second once the 1 s ambush delay passes.
		Assert.Single(Object.FindObjectsOfType<Enemy>());
		Engine.Run(1f);
		Assert.Equal(2, Object.FindObjectsOfType<Enemy>().Length);
	}

	[Fact]
	public void OnlyThePlayersContactCompletesATriggerQuestAndActionQuestsAreCompletedByCall()
	{
		TestScene.Fresh();
		TestScene.Build();
		var completed = new List<(int, int)>();
		RunTimeQuest trigger = TestScene.Add<RunTimeQuest>("Trigger", new Vector3(0, 0, 10), typeof(BoxCollider));
		RunTimeQuest action = TestScene.Add<RunTimeQuest>("Action", new Vector3(0, 0, 20), typeof(BoxCollider));
		action.type = QuestType.kAction;
		foreach (RunTimeQuest quest in new[] { trigger, action })
		{
			quest.gameObject.SetActive(true);
			// The trigger quest gets index 1 and the action quest index 2, both in story 3.
			quest.Init(3, quest == trigger ? 1 : 2);
			quest.onQuestComplete += (story, index, q) => completed.Add((story, index));
		}
		// A non-player body overlaps the trigger quest, yet nothing may complete.
		Rigidbody stranger = TestScene.Add<Rigidbody>("Stranger", new Vector3(0, 0, 10), typeof(BoxCollider));
		stranger.gameObject.SetActive(true);
		Engine.Run(0.1f);
		Assert.Empty(completed);

		TestScene.Touch(trigger);
		// Touching an action quest does not complete it; only the trigger quest reports (3, 1).
		TestScene.Touch(action);
		Assert.Equal(new[] { (3, 1) }, completed);
		// The completed trigger quest has destroyed itself, which Unity's == reports as null.
		Assert.True(trigger == null);
		action.CompleteActionQuest();
		Assert.Equal(new[] { (3, 1), (3, 2) }, completed);
	}

	/// <summary>
	/// Makes a quest with three trigger mini quests at x = 10, 20 and 30, z = 50, initialised as
	/// story 1, quest 0.
	/// </summary>
	static (Quest, MiniQuest[]) QuestWithMiniQuests(bool singleMiniQuestComplete, GameObject icon = null)
	{
		Quest quest = TestScene.Add<Quest>("Quest", Vector3.zero);
		quest.singleMiniQuestComplete = singleMiniQuestComplete;
		quest.miniMapGraphicPrefab = icon;
		quest.miniMapIcon = new Sprite();
		quest.miniQuests = Enumerable.Range(1, 3).Select(i =>
		{
			MiniQuest mini = GameScene.Add(quest.transform, "Mini" + i, typeof(MiniQuest), typeof(BoxCollider)).GetComponent<MiniQuest>();
			mini.GetComponent<BoxCollider>().isTrigger = true;
			mini.transform.position = new Vector3(10 * i, 0, 50);
			return mini;
		}).ToArray();
		quest.gameObject.SetActive(true);
		quest.Init(1, 0);
		return (quest, quest.miniQuests);
	}

	[Fact]
	public void AQuestIsDoneByAllItsMiniQuestsOrByTheFirstWithSingleMiniQuestComplete()
	{
		TestScene.Fresh();
		TestScene.Build();
		(Quest all, MiniQuest[] minis) = QuestWithMiniQuests(false);
		int oneLess = 0, done = 0;
		all.on1LessMiniQuestComplete += () => oneLess++;
		all.onQuestComplete += (story, index, q) => done++;
		TestScene.Touch(minis[0]);
		// With all three required, the first touch fires neither event.
		Assert.Equal((0, 0), (oneLess, done));
		TestScene.Touch(minis[1]);
		// The second touch leaves one mini quest, which fires on1LessMiniQuestComplete once.
		Assert.Equal((1, 0), (oneLess, done));
		TestScene.Touch(minis[2]);
		// The third touch completes the quest.
		Assert.Equal((1, 1), (oneLess, done));

		(Quest single, MiniQuest[] singleMinis) = QuestWithMiniQuests(true);
		single.onQuestComplete += (story, index, q) => done++;
		// With singleMiniQuestComplete set, touching any one mini quest, here the middle one,
		// completes the quest.
		TestScene.Touch(singleMinis[1]);
		Assert.Equal(2, done);
	}

	[Fact]
	public void MapItemsAreMadeAfterInitAndRemovedOnCompletion()
	{
		TestScene.Fresh();
		TestScene.Build();
		GameObject icon = GameScene.Add(null, "Icon");
		// Registers the icon under a resources path, by which the map items may look it up.
		GameScene.Register("Prefabs/Icon", icon);
		(Quest quest, MiniQuest[] minis) = QuestWithMiniQuests(false, icon);
		Quest plain = TestScene.Add<Quest>("Plain", Vector3.zero);
		plain.miniMapGraphicPrefab = icon;
		plain.miniMapIcon = new Sprite();
		plain.gameObject.SetActive(true);
		plain.Init(1, 0);
		int Icons() => Object.FindObjectsOfType<Transform>().Count(t => t.name == "Icon(Clone)");
		Engine.Run(0.1f);
		// No icons exist 0.1 s after Init; they appear by 0.4 s.
		Assert.Equal(0, Icons());
		Engine.Run(0.3f);
		Assert.NotNull(plain.GetComponent<bl_MiniMapItem>());
		Assert.Null(quest.GetComponent<bl_MiniMapItem>());
		Assert.All(minis, mini => Assert.NotNull(mini.GetComponent<bl_MiniMapItem>()));
		// Four icons: one for the plain quest and one for each mini quest, while the quest owning
		// mini quests gets no map item itself.
		Assert.Equal(4, Icons());

		TestScene.Touch(minis[0]);
		// Completing a mini quest removes its map item and one icon but keeps the mini quest
		// object.
		Assert.Null(minis[0].GetComponent<bl_MiniMapItem>());
		Assert.True(minis[0] != null);
		Assert.Equal(3, Icons());
	}

	[Fact]
	public void ASceneQuestStandsInWhereNoPrefabIsAndAFinishedOneRemovesItself()
	{
		TestScene.Fresh();
		// Quest 1 of story 1 is saved as done, so the scene quest for index 1 is finished at
		// start.
		Controller.CompleteQuest(1, 1);
		GameObject data = GameScene.Add(null, "Quest_1", typeof(Quest));
		data.GetComponent<Quest>().questTitle = "Meet the pack";
		// Registers the data the scene quest for index 0 reads its title from.
		GameScene.Register("Stories/1/Quest_1", data);
		GameScene scene = TestScene.Build();
		SceneQuest[] sceneQuests = Enumerable.Range(0, 2).Select(i =>
		{
			SceneQuest quest = TestScene.Add<SceneQuest>("SceneQuest" + i, new Vector3(0, 0, 10 + i), typeof(BoxCollider));
			quest.externalStoryNumber = 1;
			quest.externalQuestIndex = i;
			quest.GetComponent<BoxCollider>().isTrigger = true;
			quest.gameObject.SetActive(true);
			return quest;
		}).ToArray();
		scene.scheduler.sceneQuests = sceneQuests;
		// Scene quests stay disabled until the scheduler starts them.
		Assert.False(sceneQuests[0].enabled);
		Engine.Run(0.1f);
		// The finished scene quest has removed itself, while the unfinished one is enabled as the
		// current quest.
		Assert.True(sceneQuests[1] == null);
		Assert.True(sceneQuests[0].enabled);
		Assert.Equal("Quest 1: Meet the pack", scene.game.uiController.questTitleText.text);
		TestScene.Touch(sceneQuests[0]);
		// Touching the scene quest records quest 0 of story 1 as complete.
		Assert.True(Controller.IsQuestComplete(1, 0));
	}

	[Fact]
	public void AMiniQuestCompletesWhenItsLastSubMiniQuestDoes()
	{
		TestScene.Fresh();
		TestScene.Build();
		MiniQuest mini = TestScene.Add<MiniQuest>("Mini", Vector3.zero, typeof(SubMiniQuestCounter));
		SubMiniQuest[] subs = Enumerable.Range(0, 2).Select(i => GameScene.Add(mini.transform, "Sub" + i, typeof(SubMiniQuest)).GetComponent<SubMiniQuest>()).ToArray();
		mini.gameObject.SetActive(true);
		int done = 0;
		mini.onMiniQuestComplete += m => done++;
		Engine.Run(0.04f);
		subs[0].CompleteSubMiniQuest();
		// Completing the same sub mini quest twice counts only once, so the mini quest is not done
		// yet.
		subs[0].CompleteSubMiniQuest();
		Assert.Equal(0, done);
		subs[1].CompleteSubMiniQuest();
		// Completing the second and last sub mini quest completes the mini quest exactly once.
		Assert.Equal(1, done);
	}

	[Fact]
	public void TheQuestLogListsTheStorysQuestsAndShowsTheClickedOnesDetails()
	{
		TestScene.Fresh();
		Controller.CompleteQuest(1, 0);
		GameScene scene = TestScene.Build("Wake up", "Find CharacterName's den");
		Engine.Run(0.1f);
		scene.questPanel.gameObject.SetActive(true);
		QuestSlot[] slots = scene.questPanel.slotsParent.GetComponentsInChildren<QuestSlot>();
		// One slot is listed per registered quest of the story, in order, with the name
		// placeholder filled in.
		Assert.Equal(new[] { "Wake up", "Find Cougar's den" }, slots.Select(s => s.questTitle.text));
		Assert.Equal(new[] { true, false }, slots.Select(s => s.questToggle.isOn));
		// The completed quest's toggle is on and cannot be changed by the player.
		Assert.False(slots[0].questToggle.interactable);
		Assert.Equal("Welcome to Zimbali", scene.questPanel.headerText.text);
		// The details start on the first quest.
		Assert.Equal("Wake up", scene.questPanel.questTitleText.text);

		// Clicking the second slot shows its title and detail text and plays the button click
		// sound.
		slots[1].GetComponent<Button>().onClick.Invoke();
		Assert.Equal("Find Cougar's den", scene.questPanel.questTitleText.text);
		Assert.Equal("Lead Cougar there.", scene.questPanel.questDetailText.text);
		Assert.Equal(scene.game.soundManager.buttonClickClip, scene.game.soundManager.GetComponent<AudioSource>().lastPlayed);

		scene.questPanel.gameObject.SetActive(false);
		Engine.Run(0.02f);
		// Closing the panel clears the slots after a frame.
		Assert.Equal(0, scene.questPanel.slotsParent.childCount);
	}

	[Fact]
	public void TheStoryPanelShowsTheSavedPart()
	{
		// Story 3 is saved, so the panel shows part 3's title and text.
		TestScene.Fresh(3);
		GameScene scene = TestScene.Build();
		scene.questPanel.gameObject.SetActive(true);
		StoryController story = scene.questPanel.storyController;
		Assert.Equal("Part: 3", story.titleText.text);
		Assert.Equal("Craft your Magic", story.lowerTitleText.text);
		Assert.StartsWith("Collect the magic elements", story.bodyText.text);
	}
}
