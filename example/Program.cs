// The host's part: builds the game scene in code, as the engine would load it, and runs the engine
// stand-in's loop while the player walks into each quest of story 1.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>What the game's scene holds, built under an inactive root that is then activated.</summary>
public class GameScene
{
	public GameController game;
	public QuestController questPanel;
	public QuestScheduler scheduler;

	/// <summary>
	/// Builds the whole scene under one root that stays inactive until the last step, so every
	/// field is wired before any script on it wakes. Objects meant as prefabs are made with no
	/// parent and handed to Register instead of joining the root.
	/// </summary>
	public static GameScene Build()
	{
		GameScene scene = new GameScene();
		Transform root = new GameObject("Scene").transform;
		root.gameObject.SetActive(false);

		// SoundManager plays through the AudioSource it finds with GetComponent on its own object,
		// so the two have to share this object.
		GameObject hub = Add(root, "GameController", typeof(GameController), typeof(SoundManager), typeof(AudioSource), typeof(UIController),
			typeof(EnemyGenerator), typeof(AmbushController), typeof(FadeInFadeOut), typeof(CharacterEditor), typeof(FamilyController));
		GameController game = scene.game = hub.GetComponent<GameController>();
		game.soundManager = hub.GetComponent<SoundManager>();
		game.uiController = hub.GetComponent<UIController>();
		game.enemyGenerator = hub.GetComponent<EnemyGenerator>();
		game.amubshController = hub.GetComponent<AmbushController>();
		game.fadeInfadeOut = hub.GetComponent<FadeInFadeOut>();
		game.characterEditor = hub.GetComponent<CharacterEditor>();
		game.familyController = hub.GetComponent<FamilyController>();
		game.notificationText = Label(hub.transform, "Notification");
		game.tipText = Label(hub.transform, "Tip");
		game.taskText = Label(hub.transform, "Task");
		game.dataText = Label(hub.transform, "Data");
		game.soundManager.buttonClickClip = new AudioClip { name = "ButtonClick" };
		game.soundManager.questClip = new AudioClip { name = "Quest" };
		game.soundManager.newQuestClip = new AudioClip { name = "NewQuest" };
		game.soundManager.storyPart1CompleteClip = new AudioClip { name = "StoryPartComplete" };
		game.fadeInfadeOut.fadeObject = Add(hub.transform, "Fade");
		// Starts hidden; FadeIn activates it and calls OnFadeInComplete after duration seconds, 1
		// by default.
		game.fadeInfadeOut.fadeObject.SetActive(false);
		game.characterEditor.mats = new[] { new Material { name = "Fur0" }, new Material { name = "Fur1" } };
		game.characterEditor.tatooTextures = new[] { new Texture { name = "Tatoo0" }, new Texture { name = "Tatoo1" } };
		// PlaceEnemy puts an enemy this far along the player's forward: a player at the origin
		// facing +z gets one at (0, 0, 20).
		game.enemyGenerator.placementDifference = 20f;
		// Made with no parent, so it is inactive while built; Register then takes it out of the
		// scene, to be copied by Instantiate.
		GameObject enemy = Add(null, "Enemy", typeof(Enemy), typeof(BoxCollider), typeof(Rigidbody));
		Register("Prefabs/Enemy", enemy);
		game.enemyGenerator.enemyPrefab = enemy.GetComponent<Enemy>();

		UIController ui = game.uiController;
		ui.questTitleText = Label(hub.transform, "QuestTitle");
		ui.instructionsText = Label(hub.transform, "Instructions");
		ui.gameUI = Add(hub.transform, "GameUI");
		// Four entries, Mate1 to Mate4, one for each family number 1 to 4 that Controller counts.
		ui.familyData = Enumerable.Range(1, 4).Select(n => new FamilyData { name = "Mate" + n }).ToArray();
		ui.familyUIs = ui.familyData.Select((data, i) =>
		{
			FamilyUI panel = Add(hub.transform, "FamilyPanel" + (i + 1), typeof(FamilyUI), typeof(UIProgressBar)).GetComponent<FamilyUI>();
			// Panel i holds family number i + 1, matching the familyNumber - 1 index that
			// UIController uses.
			panel.familyNumber = i + 1;
			panel.nameText = Label(panel.transform, "Name");
			return panel;
		}).ToArray();

		GameObject player = Add(root, "Player", typeof(BoxCollider), typeof(Rigidbody), typeof(Player), typeof(Animator));
		player.tag = "Player";
		// Kinematic, so gravity and forces leave it where Main sets its position each frame.
		player.GetComponent<Rigidbody>().isKinematic = true;
		game.player = player.GetComponent<Player>();
		// Equal to Enemy's starting health of 100: ApplyDamage(100) takes health to 0, which
		// counts as dead.
		game.player.DamageValue = 100;
		// Home stays at the origin with no rotation, so MovePlayerToHomePosition returns the
		// player to (0, 0, 0).
		game.player.homeTransform = Add(root, "Home").transform;
		GameObject terrain = Add(root, "Terrain", typeof(BoxCollider));
		terrain.tag = "Terrain";
		terrain.GetComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);
		// A box 1 unit tall centred at y -0.5 has its top at y 0, the height the player and the
		// quests stand at.
		terrain.transform.position = new Vector3(0, -0.5f, 0);

		GameObject camera = Add(root, "Main Camera", typeof(Camera), typeof(KTCamera), typeof(CameraLookAt), typeof(SWS.splineMove));
		camera.tag = "MainCamera";
		// KTCamera records its offset from the player at Start; with the player at the origin that
		// offset is (0, 5, -10), and it keeps it from then on.
		camera.transform.position = new Vector3(0, 5, -10);
		camera.GetComponent<CameraLookAt>().target = player.transform;
		// Off at start; while enabled it would turn the camera to the player every Update.
		camera.GetComponent<CameraLookAt>().enabled = false;
		GameObject path = Add(root, "CameraPath", typeof(SWS.PathManager));
		path.GetComponent<SWS.PathManager>().enabled = false;
		Add(path.transform, "Waypoint1").transform.position = new Vector3(0, 20, -20);
		Add(path.transform, "Waypoint2").transform.position = new Vector3(20, 20, 0);
		camera.GetComponent<SWS.splineMove>().pathContainer = path.GetComponent<SWS.PathManager>();

		GameObject panelObject = Add(root, "QuestPanel", typeof(QuestController), typeof(StoryController));
		// Inactive in itself, so it stays hidden when the root is activated until something
		// activates it.
		panelObject.SetActive(false);
		QuestController questPanel = scene.questPanel = panelObject.GetComponent<QuestController>();
		questPanel.storyController = panelObject.GetComponent<StoryController>();
		questPanel.headerText = Label(panelObject.transform, "Header");
		questPanel.questTitleText = Label(panelObject.transform, "QuestTitle");
		questPanel.questDetailText = Label(panelObject.transform, "QuestDetail");
		questPanel.storyController.titleText = Label(panelObject.transform, "StoryTitle");
		questPanel.storyController.lowerTitleText = Label(panelObject.transform, "StoryLowerTitle");
		questPanel.storyController.bodyText = Label(panelObject.transform, "StoryBody");
		// slotsParent is typed as RectTransform, so this object is created with one in place of a
		// plain Transform.
		questPanel.slotsParent = (RectTransform)new GameObject("Slots", typeof(RectTransform)).transform;
		questPanel.slotsParent.SetParent(panelObject.transform);
		GameObject slot = Add(null, "QuestSlot", typeof(QuestSlot), typeof(Button));
		slot.GetComponent<QuestSlot>().questTitle = Label(slot.transform, "Title");
		slot.GetComponent<QuestSlot>().questToggle = Add(slot.transform, "Toggle", typeof(Toggle)).GetComponent<Toggle>();
		Register("Prefabs/QuestSlot", slot);
		questPanel.slotPrefab = slot.GetComponent<QuestSlot>();

		scene.scheduler = Add(root, "QuestScheduler", typeof(QuestScheduler)).GetComponent<QuestScheduler>();
		scene.scheduler.questController = questPanel;
		// Activation wakes every object under the root at once, so each Awake runs with all fields
		// above already set, and GameController's Awake makes it the shared controller.
		root.gameObject.SetActive(true);
		return scene;
	}

	/// <summary>A story's quest prefab at Resources path: a kTrigger RunTimeQuest with a trigger collider.</summary>
	public static RunTimeQuest RegisterQuest(string path, string title, Vector3 position)
	{
		// The object is named after the last path segment: Stories/1/Quest_1 gives Quest_1.
		GameObject quest = Add(null, path.Substring(path.LastIndexOf('/') + 1), typeof(RunTimeQuest), typeof(BoxCollider));
		// A trigger collider reports the player's entry without stopping its movement.
		quest.GetComponent<BoxCollider>().isTrigger = true;
		quest.transform.position = position;
		RunTimeQuest runTimeQuest = quest.GetComponent<RunTimeQuest>();
		runTimeQuest.questTitle = title;
		runTimeQuest.questDescription = "Lead CharacterName there.";
		runTimeQuest.type = QuestType.kTrigger;
		Register(path, quest);
		return runTimeQuest;
	}

	/// <summary>The prefab leaves the scene, then is made active, as a prefab is, with no message sent.</summary>
	public static void Register(string path, GameObject prefab)
	{
		Resources.Register(path, prefab);
		prefab.SetActive(true);
	}

	/// <summary>An object under parent, or an inactive one, so no message reaches it while it is built.</summary>
	public static GameObject Add(Transform parent, string name, params Type[] components)
	{
		GameObject g = new GameObject(name);
		// A parented object keeps its own active flag but is inactive in the hierarchy while the
		// root is; an unparented one has to be switched off itself.
		if (parent)
		{
			g.transform.SetParent(parent);
		}
		else
		{
			g.SetActive(false);
		}
		foreach (Type component in components)
		{
			g.AddComponent(component);
		}
		return g;
	}

	static Text Label(Transform parent, string name)
	{
		return Add(parent, name, typeof(Text)).GetComponent<Text>();
	}
}

public static class Program
{
	public static void Main()
	{
		// Registered before Build, so both quest prefabs are under Resources by the time the
		// scene's scripts wake. Quest_1 is 10 units ahead of the origin and Quest_2 is 10 units to
		// its side.
		GameScene.RegisterQuest("Stories/1/Quest_1", "Find CharacterName's den", new Vector3(0, 0, 10));
		GameScene.RegisterQuest("Stories/1/Quest_2", "Drink at the river", new Vector3(10, 0, 10));
		GameScene scene = GameScene.Build();
		Text[] watched = { scene.game.uiController.questTitleText, scene.game.notificationText, scene.game.tipText };
		string[] shown = new string[watched.Length];
		Transform player = scene.game.player.transform;
		// Eight seconds in steps of 0.02 is about 400 passes, each one engine frame.
		for (float seconds = 0; seconds < 8; seconds += Time.fixedDeltaTime)
		{
			// The first quest the search finds is the target; with none, the player stands still
			// for that frame.
			RunTimeQuest quest = UnityEngine.Object.FindObjectsOfType<RunTimeQuest>().FirstOrDefault();
			if (quest)
			{
				// 10 units a second is 0.2 per 0.02-second frame, so reaching Quest_1 at (0, 0,
				// 10) from the origin takes 50 frames.
				player.position = Vector3.MoveTowards(player.position, quest.transform.position, 10 * Time.fixedDeltaTime);
			}
			// Round(0.02 / 0.02) is 1, so each pass runs exactly one frame.
			Engine.Run(Time.fixedDeltaTime);
			for (int i = 0; i < watched.Length; i++)
			{
				// A label whose object is hidden reads as empty, so hiding a message resets it,
				// and the same text shown again prints again.
				string text = watched[i].gameObject.activeInHierarchy ? watched[i].text : "";
				// Only a change to non-empty text is printed, once per change.
				if (text != shown[i] && text != "")
				{
					Console.WriteLine(watched[i].name + ": " + text);
				}
				shown[i] = text;
			}
		}
		Console.WriteLine("Player at " + player.position + ", home at " + scene.game.player.homeTransform.position);
		Console.WriteLine("Story number: " + Controller.GetStoryNumber());
	}
}
