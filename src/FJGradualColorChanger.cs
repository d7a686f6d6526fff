using UnityEngine;

/// <summary>
/// Moves its sprite's colour to a new colour over a given time.
/// </summary>
public class FJGradualColorChanger : MonoBehaviour
{
	private Color m_colorFrom;
	private Color m_colorTo;
	private float m_duration;
	private float m_elapsed;

	public void ChangeColor(Color color, float seconds)
	{
		m_colorFrom = CurrentColor;
		m_colorTo = color;
		m_duration = seconds;
		m_elapsed = 0f;
	}

	void Update()
	{
		if(m_elapsed >= m_duration)
			return;

		m_elapsed += Time.deltaTime;
		CurrentColor = Color.Lerp(m_colorFrom, m_colorTo, m_elapsed / m_duration);
	}

	protected virtual Color CurrentColor
	{
		get { return GetComponent<SpriteRenderer>().color; }
		set { GetComponent<SpriteRenderer>().color = value; }
	}
}
