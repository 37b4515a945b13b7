using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from cleared preferences and a fresh game scene, as the example builds it.</summary>
static class TestScene
{
	public static void Fresh(int storyNumber = 1)
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		SceneManager.LoadScene("Game");
		PlayerPrefs.SetInt("StoryNumber", storyNumber);
	}

	/// <summary>The saved story's quests, 10 units apart along z, then the scene.</summary>
	public static GameScene Build(params string[] questTitles)
	{
		for (int i = 0; i < questTitles.Length; i++)
		{
			GameScene.RegisterQuest("Stories/" + Controller.GetStoryNumber() + "/Quest_" + (i + 1), questTitles[i], new Vector3(0, 0, 10 * (i + 1)));
		}
		return GameScene.Build();
	}

	public static T Add<T>(string name, Vector3 position, params System.Type[] more) where T : Component
	{
		GameObject g = GameScene.Add(null, name, more.Prepend(typeof(T)).ToArray());
		g.transform.position = position;
		return g.GetComponent<T>();
	}

	/// <summary>The player walks onto the object; the contact lands in the next fixed step.</summary>
	public static void Touch(Component target)
	{
		GameController.SharedController().player.transform.position = target.transform.position;
		Engine.Run(0.04f);
	}

	public static FamilyMember Member(int familyNumber, Vector3 position)
	{
		FamilyMember member = Add<FamilyMember>("Member" + familyNumber, position, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource));
		member.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
		member.familyNumber = familyNumber;
		member.speed = 250f;
		member.isHelpful = true;
		member.speakSource = member.GetComponent<AudioSource>();
		member.model = GameScene.Add(member.transform, "Model", typeof(Animator), typeof(SkinnedMeshRenderer));
		member.meshRenderers = new[] { member.model.GetComponent<SkinnedMeshRenderer>() };
		member.meshRenderers[0].sharedMaterials = new[] { new Material(), new Material() };
		member.gameObject.SetActive(true);
		return member;
	}

	public static string LastTrigger(Component owner)
	{
		return owner.GetComponentInChildren<Animator>().triggers.LastOrDefault();
	}
}
