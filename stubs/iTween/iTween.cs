// Replacement for the iTween tweening library, written from what the game's scripts call: each tween is
// a component on the object it moves and advances every frame, in scaled time unless told otherwise.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
	enum Kind { Move, Scale, Rotate, Value, Color }

	static readonly List<iTween> s_running = new List<iTween>();

	Kind m_kind;
	string m_name, m_onUpdate, m_onComplete;
	GameObject m_onCompleteTarget;
	float m_time, m_elapsed;
	/// <summary>
	/// Tweens given no easetype run linear here; iTween's default ease is easeOutExpo.
	/// </summary>
	EaseType m_ease = EaseType.linear;
	bool m_ignoreTimeScale, m_isLocal, m_begun;
	object m_from, m_to;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		// An odd count of arguments silently drops the last one. iTween logs an error for it
		// instead of building the table.
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args, args["position"]); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args, args["scale"]); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args, args["rotation"]); }
	/// <summary>Tweens a float or a Color, handing each value to the "onupdate" method on target's scripts.</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args, args["to"]).m_from = args["from"]; }

	/// <summary>Tweens the colour of the object's Image.</summary>
	internal static void ColorTo(GameObject target, Color color, float time, float delay)
	{
		Launch(target, Kind.Color, Hash("time", time, "delay", delay), color);
	}

	public static void Stop()
	{
		foreach (iTween tween in s_running.ToArray()) tween.End();
	}

	public static void StopByName(string name)
	{
		foreach (iTween tween in s_running.ToArray()) if (tween.m_name == name) tween.End();
	}

	/// <summary>A new tween replaces one of the same kind that the object is running; value tweens run side by side.</summary>
	static iTween Launch(GameObject target, Kind kind, Hashtable args, object to)
	{
		foreach (iTween old in s_running.ToArray()) if (old == null || (old.gameObject == target && old.m_kind == kind && kind != Kind.Value)) old.End();
		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		tween.m_to = to;
		tween.m_name = args["name"] as string;
		tween.m_time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.m_elapsed = args.ContainsKey("delay") ? -Convert.ToSingle(args["delay"]) : 0f;
		object ease = args["easetype"];
		if (ease is EaseType e) tween.m_ease = e;
		else if (ease is string s) tween.m_ease = (EaseType)Enum.Parse(typeof(EaseType), s, true);
		tween.m_isLocal = args["islocal"] is bool local && local;
		tween.m_ignoreTimeScale = args["ignoretimescale"] is bool ignore && ignore;
		tween.m_onUpdate = args["onupdate"] as string;
		tween.m_onComplete = args["oncomplete"] as string;
		tween.m_onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
		s_running.Add(tween);
		return tween;
	}

	void End()
	{
		s_running.Remove(this);
		if (this == null) return;
		enabled = false;
		Destroy(this);
	}

	void Update()
	{
		m_elapsed += m_ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (m_elapsed < 0) return;
		if (!m_begun)
		{
			m_begun = true;
			if (m_kind == Kind.Move) m_from = m_isLocal ? transform.localPosition : transform.position;
			if (m_kind == Kind.Scale) m_from = transform.localScale;
			if (m_kind == Kind.Rotate) m_from = transform.rotation;
			if (m_kind == Kind.Color) m_from = GetComponent<Image>().color;
		}
		float t = m_time > 0 ? Math.Min(m_elapsed / m_time, 1f) : 1f;
		float k = Ease(m_ease, t);
		switch (m_kind)
		{
			case Kind.Move:
				Vector3 p = Vector3.LerpUnclamped((Vector3)m_from, (Vector3)m_to, k);
				if (m_isLocal) transform.localPosition = p; else transform.position = p;
				break;
			case Kind.Scale:
				transform.localScale = Vector3.LerpUnclamped((Vector3)m_from, (Vector3)m_to, k);
				break;
			case Kind.Rotate:
				transform.rotation = Quaternion.Slerp((Quaternion)m_from, Quaternion.Euler((Vector3)m_to), k);
				break;
			case Kind.Color:
				GetComponent<Image>().color = Color.Lerp((Color)m_from, (Color)m_to, k);
				break;
			case Kind.Value:
				object value = m_to is Color to ? Color.Lerp((Color)m_from, to, k)
					: (object)(Convert.ToSingle(m_from) + (Convert.ToSingle(m_to) - Convert.ToSingle(m_from)) * k);
				if (m_onUpdate != null) gameObject.SendMessage(m_onUpdate, value);
				break;
		}
		if (t < 1f) return;
		End();
		if (m_onComplete != null) m_onCompleteTarget.SendMessage(m_onComplete);
	}

	static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return -t * (t - 2);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return (t - 1) * (t - 1) * (t - 1) + 1;
			case EaseType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1;
			case EaseType.easeOutQuint: return 1 + (float)Math.Pow(t - 1, 5);
			case EaseType.easeInOutSine: return -((float)Math.Cos(Math.PI * t) - 1) / 2;
			// Any ease type not listed, such as easeOutExpo or the spring and bounce ones, runs
			// linear here. iTween gives each of them its own curve.
			default: return t;
		}
	}
}

/// <summary>The GameObject shorthands of the tween library.</summary>
public static class iTweenExtensions
{
	public static void MoveTo(this GameObject go, Vector3 position, float time, float delay, EaseType easeType)
	{
		iTween.MoveTo(go, iTween.Hash("position", position, "time", time, "delay", delay, "easetype", easeType));
	}

	public static void ColorTo(this GameObject go, Color color, float time, float delay)
	{
		iTween.ColorTo(go, color, time, delay);
	}
}
