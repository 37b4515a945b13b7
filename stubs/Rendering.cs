// Plain stand-in for the Unity engine (not the engine): renderers, materials, cameras, animators and
// audio. Nothing is drawn or heard: an Animator remembers its triggers, an AudioSource its last clip.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class Material : Object
	{
		public Texture mainTexture;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name + " (Instance)";
			mainTexture = source.mainTexture;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials;
		[NonSerialized] bool ownsMaterials;

		public Material material
		{
			get { return materials.FirstOrDefault(); }
			set { sharedMaterials = new[] { value }.Concat(sharedMaterials.Skip(1)).ToArray(); }
		}

		/// <summary>The first read gives this renderer its own copies of its materials.</summary>
		public Material[] materials
		{
			get
			{
				if (!ownsMaterials)
				{
					ownsMaterials = true;
					sharedMaterials = sharedMaterials.Select(m => m ? new Material(m) : m).ToArray();
				}
				return sharedMaterials;
			}
		}

		/// <summary>True while the object lies in front of the main camera, within its far clip plane.</summary>
		public bool isVisible
		{
			get
			{
				Camera camera = Camera.main;
				if (!enabled || !gameObject.activeInHierarchy || !camera) return false;
				float depth = Vector3.Dot(transform.position - camera.transform.position, camera.transform.forward);
				return depth > 0 && depth <= camera.farClipPlane;
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
	}

	public class Camera : Behaviour
	{
		public float farClipPlane = 1000f;

		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
	}

	public class Animator : Behaviour
	{
		public readonly List<string> triggers = new List<string>();

		public void SetTrigger(string name) { triggers.Add(name); }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public AudioClip clip;

		public AudioClip lastPlayed { get; private set; }

		public void Play() { lastPlayed = clip; }
		public void PlayOneShot(AudioClip oneShot) { lastPlayed = oneShot; }
	}
}
