// Stand-in for the DOTween plugin (namespace DG.Tweening), the members the game calls: each tween
// runs over its duration on the engine's frames, sets the value as it goes, ends on the target value
// and then calls OnComplete. Easing curves are drawn as linear (nothing is drawn here).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Unset, Linear, InBack, OutBack, InCubic, OutCubic }

	public class Tween
	{
		private static readonly List<Tween> s_Running = new List<Tween>();
		private static bool s_Hooked;

		private readonly Action<float> m_Apply;
		private readonly float m_Duration;
		private readonly UnityEngine.Object m_Target;
		private float m_Elapsed;
		internal bool m_Unscaled;
		internal TweenCallback m_OnComplete;

		internal Tween(UnityEngine.Object target, float duration, Action<float> apply)
		{
			m_Target = target;
			m_Duration = duration;
			m_Apply = apply;
			if (!s_Hooked)
			{
				s_Hooked = true;
				Engine.FrameUpdate += UpdateAll;
				Engine.ResetHooks += Clear;
			}
			s_Running.Add(this);
		}

		private static void Clear()
		{
			s_Running.Clear();
			s_Hooked = false;
			Engine.ResetHooks -= Clear;
		}

		private static void UpdateAll()
		{
			foreach (Tween t in s_Running.ToArray())
			{
				if (!t.m_Target)
				{
					s_Running.Remove(t);
					continue;
				}
				t.m_Elapsed += t.m_Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
				bool done = t.m_Elapsed >= t.m_Duration;
				t.m_Apply(done || t.m_Duration <= 0f ? 1f : t.m_Elapsed / t.m_Duration);
				if (!done) continue;
				s_Running.Remove(t);
				t.m_OnComplete?.Invoke();
			}
		}

		internal static Tweener To<T>(UnityEngine.Object target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
		{
			T start = get();
			return new Tweener(target, duration, p => set(lerp(start, end, p)));
		}
	}

	public class Tweener : Tween
	{
		internal Tweener(UnityEngine.Object target, float duration, Action<float> apply) : base(target, duration, apply) { }
	}

	public static class TweenSettingsExtensions
	{
		/// <summary>
		/// The ease is ignored here, so every tween runs linearly, unlike DOTween, which applies
		/// the chosen curve (OutBack overshoots before settling).
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }

		/// <summary>true: the tween runs on unscaled time, untouched by Time.timeScale.</summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.m_Unscaled = isIndependentUpdate;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.m_OnComplete = action;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		private static float Lerp(float a, float b, float p) { return a + (b - a) * p; }

		private static Color Fade(Color c, float a) { c.a = a; return c; }

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return Tween.To(target, duration, () => target.alpha, v => target.alpha = v, endValue, Lerp);
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return Tween.To(target, duration, () => target.color.a, v => target.color = Fade(target.color, v), endValue, Lerp);
		}

		/// <summary>Types the text in over the duration.</summary>
		public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
		{
			endValue = endValue ?? string.Empty;
			// richTextEnabled is ignored in this stub, so rich-text tags can be cut midway, unlike
			// DOTween, which keeps tags whole when it is true.
			return new Tweener(target, duration, p => target.text = endValue.Substring(0, (int)Math.Round(endValue.Length * p)));
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Tween.To(target, duration, () => target.localScale, v => target.localScale = v, endValue, Vector3.Lerp);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return Tween.To(target, duration, () => target.localScale.x, v => target.localScale = new Vector3(v, target.localScale.y, target.localScale.z), endValue, Lerp);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return Tween.To(target, duration, () => target.position, v => target.position = v, endValue, Vector3.Lerp);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return Tween.To(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, Vector3.Lerp);
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
		{
			return Tween.To(target, duration, () => target.sizeDelta, v => target.sizeDelta = v, endValue, Vector2.Lerp);
		}
	}

	/// <summary>An animation set up in the inspector; DORestart plays it again from the start.</summary>
	public class DOTweenAnimation : MonoBehaviour
	{
		public int restarts;

		/// <summary>
		/// This stub only counts the call and plays nothing, unlike DOTween, where DORestart
		/// rewinds the animation and plays it from the start.
		/// </summary>
		public void DORestart(bool fromHere = false) { restarts++; }
	}
}
