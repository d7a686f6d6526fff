// Stand-in for the studio's plugin kit, its core: singletons, the OG front door, the game scene,
// buttons and popups, and the audio and input managers. The kit is not to be had; this holds only
// what the game calls, written from its callers.
using System;
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T s_instance;

	// The instance in the scene, else one made on a new GameObject.
	public static T Instance
	{
		get
		{
			if (!s_instance)
				s_instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
			return s_instance;
		}
	}

	public bool LogEnabled = true;

	protected void Log(string message)
	{
		if (LogEnabled)
			Debug.Log("[ " + GetType().Name + " ] " + message);
	}
}

public static class OG
{
	public static ZenneRoMgr Tech => Singleton<ZenneRoMgr>.Instance;
	public static OGDatastore Datastore => Singleton<OGDatastore>.Instance;
	public static OGStats Stats => Singleton<OGStats>.Instance;
	public static OGRemote Remote => Singleton<OGRemote>.Instance;
	public static OGBackdoor Backdoor => Singleton<OGBackdoor>.Instance;
	public static OGAnalytics Analytics => Singleton<OGAnalytics>.Instance;
	public static OGCrossSell CrossSell => Singleton<OGCrossSell>.Instance;
	public static OGRateUs RateUs => Singleton<OGRateUs>.Instance;
	public static OGMmediaAd MmediaAd => Singleton<OGMmediaAd>.Instance;
	public static OGMat Mat => Singleton<OGMat>.Instance;
}

public class OGGameScene : MonoBehaviour
{
	public virtual void OnButtonDown(OGButton btn) { }
	public virtual void OnButtonUp(OGButton btn) { }
}

// A kit button: Unity's event system (here the host) presses and releases it, and the scene's
// OGGameScene is told.
public class OGButton : MonoBehaviour
{
	public void OnPointerDown() => FindObjectOfType<OGGameScene>().OnButtonDown(this);
	public void OnPointerUp() => FindObjectOfType<OGGameScene>().OnButtonUp(this);
}

public class OGGameMgr : Singleton<OGGameMgr>
{
	GameObject m_popupShown;

	// Shows the scene's popup object of that name and hides the one shown before.
	public void ShowPopup(string popupName)
	{
		if (m_popupShown)
			m_popupShown.SetActive(false);
		m_popupShown = Array.Find(Resources.FindObjectsOfTypeAll<GameObject>(), g => g.name == popupName);
		m_popupShown.SetActive(true);
	}
}

// The audio device: plain, it logs what it is asked to play.
public class OAudioMgr : Singleton<OAudioMgr>
{
	public void PlaySFX(AudioClip clip, float pitch = 1f) => Log("PlaySFX " + (clip ? clip.name : "none") + " pitch " + pitch);
	public void Stop(AudioClip clip) => Log("Stop " + (clip ? clip.name : "none"));
}

public class OInputMgr : Singleton<OInputMgr>
{
	// Touches this frame; in the editor 1 while the left mouse button is held or released this frame.
	public int getTouchCount()
	{
		if (!Application.isEditor)
			return Input.touchCount;
		return Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) ? 1 : 0;
	}
}
