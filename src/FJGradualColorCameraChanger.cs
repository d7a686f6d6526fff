using UnityEngine;

/// <summary>
/// Moves its camera's background colour to a new colour over a given time.
/// </summary>
public class FJGradualColorCameraChanger : FJGradualColorChanger
{
	protected override Color CurrentColor
	{
		get { return GetComponent<Camera>().backgroundColor; }
		set { GetComponent<Camera>().backgroundColor = value; }
	}
}
