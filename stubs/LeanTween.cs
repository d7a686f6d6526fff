// Stand-in for the LeanTween tweening library, which no registry serves: a small replacement with
// only the calls this project makes. Tweens really interpolate, frame by frame, driven by a
// behaviour of its own, and call their completion.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only three curves exist in this stub, whereas LeanTween's LeanTweenType has many more, among
/// them quadratic, elastic and bounce eases.
/// </summary>
public enum LeanTweenType { linear, easeOutCubic, easeInOutCubic }

public class LTDescr
{
	internal GameObject m_target;
	internal float m_time, m_elapsed;
	internal Action<float> m_apply;
	internal Action m_onComplete;
	internal LeanTweenType m_ease;

	public LTDescr setOnComplete(Action onComplete)
	{
		m_onComplete = onComplete;
		return this;
	}

	public LTDescr setEase(LeanTweenType ease)
	{
		m_ease = ease;
		return this;
	}
}

public class LeanTween : MonoBehaviour
{
	static LeanTween s_driver;
	static readonly List<LTDescr> s_tweens = new List<LTDescr>();

	public static void cancel(GameObject target) => s_tweens.RemoveAll(t => t.m_target == target);

	// The alpha of the object's SpriteRenderer colour, else of its Renderer's material colour.
	public static LTDescr alpha(GameObject target, float to, float time)
	{
		SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
		Material material = target.GetComponent<Renderer>().material;
		float from = sprite ? sprite.color.a : material.color.a;
		return Add(target, time, p =>
		{
			Color c = sprite ? sprite.color : material.color;
			c.a = from + (to - from) * p;
			if (sprite)
				sprite.color = c;
			else
				material.color = c;
		});
	}

	public static LTDescr scale(GameObject target, Vector3 to, float time)
	{
		Vector3 from = target.transform.localScale;
		return Add(target, time, p => target.transform.localScale = from + (to - from) * p);
	}

	public static LTDescr moveLocalX(GameObject target, float to, float time) => Move(target, to - target.transform.localPosition.x, 0f, time);
	public static LTDescr moveLocalY(GameObject target, float to, float time) => Move(target, 0f, to - target.transform.localPosition.y, time);

	static LTDescr Move(GameObject target, float dx, float dy, float time)
	{
		Vector3 from = target.transform.localPosition;
		return Add(target, time, p => target.transform.localPosition = from + new Vector3(dx, dy, 0f) * p);
	}

	public static LTDescr delayedCall(float time, Action callback) => delayedCall(null, time, callback);

	public static LTDescr delayedCall(GameObject target, float time, Action callback) => Add(target, time, p => { }).setOnComplete(callback);

	static LTDescr Add(GameObject target, float time, Action<float> apply)
	{
		if (!s_driver)
		{
			s_tweens.Clear();
			s_driver = new GameObject("~LeanTween").AddComponent<LeanTween>();
		}
		var tween = new LTDescr { m_target = target, m_time = time, m_apply = apply };
		s_tweens.Add(tween);
		return tween;
	}

	void Update()
	{
		foreach (LTDescr t in s_tweens.ToArray())
		{
			if (!s_tweens.Contains(t))
				continue;
			if (t.m_target is not null && !t.m_target)
			{
				s_tweens.Remove(t);
				continue;
			}
			t.m_elapsed += Time.deltaTime;
			float p = t.m_time > 0f ? Math.Min(1f, t.m_elapsed / t.m_time) : 1f;
			t.m_apply(Ease(t.m_ease, p));
			if (p >= 1f)
			{
				s_tweens.Remove(t);
				t.m_onComplete?.Invoke();
			}
		}
	}

	static float Ease(LeanTweenType ease, float p) => ease switch
	{
		LeanTweenType.easeOutCubic => 1f - (1f - p) * (1f - p) * (1f - p),
		LeanTweenType.easeInOutCubic => p < 0.5f ? 4f * p * p * p : 1f - (float)Math.Pow(2f - 2f * p, 3) / 2f,
		_ => p
	};
}
