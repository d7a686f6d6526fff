using UnityEngine;

/// <summary>
/// Shown after death; a tap on it starts the next run from the home screen.
/// </summary>
public class SResultsPopup : MonoBehaviour
{
	void Update()
	{
		if(Singleton<OInputMgr>.Instance.getTouchCount() <= 0)
			return;

		if((Application.isEditor && Input.GetMouseButtonUp(0)) || (!Application.isEditor && Input.GetTouch(0).phase == TouchPhase.Ended))
		{
			SCharacter.instance.Reset();
			Singleton<OGGameMgr>.Instance.ShowPopup("SHomePopup");
		}
	}
}
