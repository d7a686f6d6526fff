using UnityEngine;

/// <summary>
/// One character skin as set up in the scene. A colour left transparent black, or a sprite, sound
/// or equipment left unset, makes SCharacter use its default.
/// </summary>
[System.Serializable]
public class CharacterSkin
{
	public string name;

	public Sprite idle;
	public Sprite charge;
	public Sprite die;
	public Sprite blink;
	public Sprite spritePlatform;

	public Color particleColor;
	public Color frameColor;
	public Color buttonColor;
	public Color buttonIconColor;
	public Color platformTextColor;

	public Texture feathers;
	public Texture dottedTrail;

	public AudioClip sfxCharge;
	public AudioClip sfxDie;
	public AudioClip sfxJump;
	public AudioClip sfxLand;

	public GameObject characterEquipment;

	// Bought with coins in the shop, so never given on a platform.
	public bool isPriceBased;
}
