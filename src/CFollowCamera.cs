using UnityEngine;

/// <summary>
/// While enabled, keeps its object at the character's height, plus an offset.
/// </summary>
public class CFollowCamera : MonoBehaviour
{
	public float m_offsetY;

	void Update()
	{
		Vector3 position = transform.localPosition;
		position.y = SCharacter.instance.transform.localPosition.y + m_offsetY;
		transform.localPosition = position;
	}
}
