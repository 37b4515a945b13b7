using UnityEngine;

/// <summary>
/// Holds the choices that Controller saves per family member as indexes.
/// </summary>
public class CharacterEditor : MonoBehaviour {

	public Material[] mats;
	public Texture[] tatooTextures;
}
