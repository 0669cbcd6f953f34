/*
 * Stand-in for the NGUI-style UI kit: widgets with depth, colour, size and four anchors; labels
 * whose Wrap really wraps the text into the label's width (colour codes take no room); 2D sprites;
 * alpha and scale tweens that run on unscaled time and call onFinished once at the end;
 * EventDelegate and NGUITools.AddWidget. Nothing is drawn.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
	}

	public int depth;
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint { relative = 1 };
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint { relative = 1 };

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public void SetAnchor(GameObject go) { SetAnchor(go == null ? null : go.transform); }

	// Anchors all four sides to the target's edges; null leaves the widget unanchored.
	public void SetAnchor(Transform t)
	{
		leftAnchor = new AnchorPoint { target = t };
		rightAnchor = new AnchorPoint { target = t, relative = 1 };
		bottomAnchor = new AnchorPoint { target = t };
		topAnchor = new AnchorPoint { target = t, relative = 1 };
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int fontSize = 16;

	// Breaks each line every width / fontSize characters; false when the lines overrun the height.
	public bool Wrap(string text, out string final)
	{
		int perLine = Math.Max(1, width / fontSize);
		StringBuilder sb = new StringBuilder();
		int lines = 0;
		foreach (string line in text.Split('\n')) {
			if (lines > 0) sb.Append('\n');
			lines++;
			int used = 0;
			for (int i = 0; i < line.Length; i++) {
				Match code = Regex.Match(line.Substring(i), @"^\[([0-9a-fA-F]{6}|-)\]");
				if (code.Success) {
					sb.Append(code.Value);
					i += code.Length - 1;
					continue;
				}
				if (used == perLine) {
					sb.Append('\n');
					lines++;
					used = 0;
				}
				sb.Append(line[i]);
				used++;
			}
		}
		final = sb.ToString();
		return lines * fontSize <= height;
	}
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
	public float fillAmount = 1f;

	// Nothing is drawn, so the size stays as it is.
	public void MakePixelPerfect() { }
}

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;

	public EventDelegate(Callback callback) { this.callback = callback; }

	public void Execute() { callback(); }

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float factor;

	protected abstract void Sample(float t);

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.factor = 0;
		tween.enabled = true;
		return tween;
	}

	void Update()
	{
		factor = duration > 0 ? Mathf.Clamp01(factor + Time.unscaledDeltaTime / duration) : 1f;
		Sample(animationCurve.Evaluate(factor));
		if (factor < 1f) return;
		enabled = false;
		foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.alpha : to; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; }
	}

	protected override void Sample(float t) { value = Mathf.Lerp(from, to, t); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = tween.value;
		tween.to = alpha;
		return tween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float t)
	{
		transform.localScale = from + (to - from) * t;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		return tween;
	}
}

public static class NGUITools
{
	// A child object holding a new widget drawn above the others under the parent.
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		GameObject child = new GameObject(typeof(T).Name);
		child.layer = go.layer;
		child.transform.SetParent(go.transform, false);
		int depth = 0;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) depth = Math.Max(depth, w.depth + 1);
		T widget = child.AddComponent<T>();
		widget.depth = depth;
		return widget;
	}
}
