using UnityEngine;

/// <summary>
/// A platform the character lands on, or the deadly floor named spikebot. Every collider the
/// character can touch carries one.
/// </summary>
public class SObstacle : MonoBehaviour
{
	public bool m_hasLanded;
	public GameObject m_objectBest;
	public TextMesh m_textmeshLabel;

	// A skin to unlock, shown only on a platform that carries one, and that skin's unlocked look.
	public SpriteRenderer m_spriteCharacter;
	public Sprite m_spriteLive;

	/// <summary>
	/// The platform left behind falls away and touches nothing more.
	/// </summary>
	public void Fall()
	{
		GetComponent<Collider2D>().enabled = false;
		LeanTween.moveLocalY(gameObject, transform.localPosition.y - 20f, 1f).setEase(LeanTweenType.easeInOutCubic);
	}

	/// <summary>
	/// The unlocked skin's sprite flies off to the left.
	/// </summary>
	public void FlyLeft()
	{
		LeanTween.moveLocalX(m_spriteCharacter.gameObject, m_spriteCharacter.transform.localPosition.x - 10f, 1f).setEase(LeanTweenType.easeInOutCubic);
	}
}
