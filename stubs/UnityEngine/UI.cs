// Stand-in for the Unity engine's UI: graphics, buttons, sliders and the event system that gates them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<Action> m_calls = new List<Action>();
		public void AddListener(Action call) { m_calls.Add(call); }
		public void Invoke() { foreach (Action call in m_calls.ToArray()) call(); }
	}

	public class UnityEvent<T>
	{
		readonly List<Action<T>> m_calls = new List<Action<T>>();
		public void AddListener(Action<T> call) { m_calls.Add(call); }
		public void Invoke(T value) { foreach (Action<T> call in m_calls.ToArray()) call(value); }
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>While it is disabled, no button or slider takes the pointer.</summary>
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current => FindObjectOfType(typeof(EventSystem)) as EventSystem;
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		/// <summary>The colour that CrossFadeAlpha and CrossFadeColor tween, over color.</summary>
		public Color canvasColor = Color.white;
		int m_fade;

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color c = canvasColor;
			CrossFadeColor(new Color(c.r, c.g, c.b, alpha), duration, ignoreTimeScale, true);
		}

		/// <summary>On an inactive object the colour is set at once, as Unity does.</summary>
		public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			if (!useAlpha) target.a = canvasColor.a;
			int fade = ++m_fade;
			if (!gameObject.activeInHierarchy || duration <= 0) canvasColor = target;
			else StartCoroutine(Fade(canvasColor, target, duration, ignoreTimeScale, fade));
		}

		IEnumerator Fade(Color from, Color to, float duration, bool ignoreTimeScale, int fade)
		{
			for (float t = 0; t < duration && fade == m_fade; )
			{
				yield return null;
				t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				if (fade == m_fade) canvasColor = Color.Lerp(from, to, t / duration);
			}
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;

		/// <summary>True when the pointer can reach it: the event system is on, and it is active and interactable.</summary>
		public bool IsInteractable()
		{
			EventSystem events = EventSystem.current;
			return interactable && enabled && gameObject.activeInHierarchy && events != null && events.enabled;
		}
	}

	/// <summary>A press enters the Animator's Pressed state, runs onClick and goes back to Normal.</summary>
	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();

		public bool Press()
		{
			if (!IsInteractable()) return false;
			Animator animator = GetComponent<Animator>();
			animator?.Play("Pressed");
			onClick.Invoke();
			animator?.Play("Normal");
			return true;
		}
	}

	public class Slider : Selectable
	{
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		float m_value;

		public float value
		{
			get => m_value;
			set { m_value = value; onValueChanged.Invoke(value); }
		}
	}
}
