using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home screen: fades in when shown, and after the first press (JumpDown sets m_willDisappear)
/// fades out and hides itself.
/// </summary>
public class SHomePopup : MonoBehaviour
{
	public bool m_willDisappear;
	public float m_currentAlpha;

	void Update()
	{
		if(m_willDisappear)
			m_currentAlpha = Mathf.Clamp(m_currentAlpha - 2f * Time.deltaTime, 0f, 1f);
		else
			m_currentAlpha = Mathf.Clamp(m_currentAlpha + 2f * Time.deltaTime, 0f, 1f);

		Image image = GetComponent<Image>();
		image.color = new Color(image.color.r, image.color.g, image.color.b, m_currentAlpha);

		if(m_willDisappear && m_currentAlpha <= 0f)
			gameObject.SetActive(false);
	}
}
