/*
 * Scene controller that shows the home popup at start and, only while the character is home, turns
 * button presses into JumpDown.
 */
using UnityEngine;

public class SGameScene : OGGameScene 
{
	private void Start()
	{
		Singleton<OGGameMgr>.Instance.ShowPopup("SHomePopup");
	}

	private void Update()
	{
	}

	public override void OnButtonDown(OGButton btn)
	{
		if (SCharacter.instance.m_eState != SGAME_STATE.HOME)
			return;

		SCharacter.instance.JumpDown();
	}

	public override void OnButtonUp(OGButton btn) 
	{
	}
}
