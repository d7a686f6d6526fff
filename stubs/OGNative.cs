// Stand-in for the studio's plugin kit, its device helpers (app store, deep links, sharing, alerts,
// keyboard: plain, they log what they are asked; the host closes an opened store), its frame-rate
// recorder and its OGConstant utilities (real).
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class OGNativeAppStore : Singleton<OGNativeAppStore>
{
	public event Action onAppStoreCloseDelegate;
	bool m_isOpen;

	public void _OpenInAppAppStore() => Open("in-app");
	public void _OpenDeviceAppStore() => Open("device");

	void Open(string store)
	{
		m_isOpen = true;
		Log(store + " app store opened (close)");
	}

	public bool Close()
	{
		if (!m_isOpen)
			return false;
		m_isOpen = false;
		onAppStoreCloseDelegate?.Invoke();
		return true;
	}
}

public class OGNativeDeepLink : Singleton<OGNativeDeepLink>
{
	public void _DetectAppInstall() => Log("app install detection: no device here");
	public void _OpenApp() => Log("open app: no device here");
}

public class OGNativeShare : Singleton<OGNativeShare>
{
	public void _TakeScreenshot() => Log("screenshot taken");
	public void _Share() => Log("share sheet shown");
	public void _TakeScreenshotAndShare() => Log("screenshot taken and shared");
}

public class OGNativeAlert : Singleton<OGNativeAlert>
{
	public void _ShowAlert() => Log("alert shown");
}

public class OGNativeKeyboard : Singleton<OGNativeKeyboard>
{
	public void _ShowKeyboard() => Log("keyboard shown");
}

public class OGFpsRecorder : Singleton<OGFpsRecorder>
{
	bool m_isRecording;
	int m_frames;
	float m_seconds;

	public void EnableOnScreenDisplay(bool display) => Log("on-screen display: " + display);

	public void BeginRecording()
	{
		m_isRecording = true;
		m_frames = 0;
		m_seconds = 0f;
	}

	public void StopRecording()
	{
		if (!m_isRecording)
			return;
		m_isRecording = false;
		Log("average " + (m_seconds > 0f ? m_frames / m_seconds : 0f).ToString("F1") + " fps over " + m_frames + " frames");
	}

	void Update()
	{
		if (!m_isRecording)
			return;
		m_frames++;
		m_seconds += Time.deltaTime;
	}
}

public static class OGConstantUtil
{
	public static void _PrintOGConstant()
	{
		foreach (FieldInfo f in typeof(OGConstant).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			object value = f.GetValue(null);
			Debug.Log("OGConstant." + f.Name + " = " + (value is IEnumerable list && !(value is string) ? string.Join(", ", list.Cast<object>()) : value));
		}
	}

	// A missing script shows as an empty component slot.
	public static void FindMissingScriptInAllGameObjects()
	{
		GameObject[] missing = Array.FindAll(Resources.FindObjectsOfTypeAll<GameObject>(), g => g.GetComponents<Component>().Contains(null));
		foreach (GameObject g in missing)
			Debug.LogError("Missing script in " + g.name);
		Debug.Log("[ OGConstantUtil ] " + missing.Length + " object(s) with a missing script");
	}

	public static string PadZero(this int value, int width) => value.ToString().PadLeft(width, '0');
}
