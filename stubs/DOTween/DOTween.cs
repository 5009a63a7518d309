// Stand-in for DOTween (DG.Tweening): tweens, sequences, eases and the shortcuts the game calls, run by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public enum Ease { Linear, InOutSine, OutQuad, OutQuart, InOutQuart, InBack, OutBack, InOutBack }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast, FastBeyond360 }

	public class Tween
	{
		internal object target;
		internal float duration, delay, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenCallback onComplete;
		internal bool started, complete, killed, nested;
		internal Action startup;
		internal Action<float> apply;

		internal Tween() { DOTween.Add(this); }

		public float Duration(bool includeLoops = true) => includeLoops && loops > 1 ? duration * loops : duration;
		internal float FullDuration => delay + (loops < 0 ? float.PositiveInfinity : duration * loops);

		public CustomYieldInstruction WaitForCompletion() => new WaitForTween(this);

		internal void Kill() => killed = true;

		// Moves the tween to a time since its start, delay included; completes it at its end.
		internal virtual void Goto(float time)
		{
			if (killed || complete) return;
			if (target is UnityEngine.Object o && !o)
			{
				killed = true;
				return;
			}
			elapsed = time;
			if (elapsed < delay) return;
			if (!started)
			{
				started = true;
				startup?.Invoke();
			}
			float t = elapsed - delay;
			bool end = loops >= 0 && t >= duration * loops;
			int loop = duration <= 0 ? 0 : end ? loops - 1 : (int)(t / duration);
			float p = end || duration <= 0 ? 1 : (t - loop * duration) / duration;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
			apply?.Invoke(DOTween.Evaluate(ease, p));
			if (end) Complete();
		}

		internal void Complete()
		{
			complete = true;
			onComplete?.Invoke();
		}

		class WaitForTween : CustomYieldInstruction
		{
			readonly Tween m_Tween;
			public WaitForTween(Tween tween) { m_Tween = tween; }
			public override bool keepWaiting => !m_Tween.complete && !m_Tween.killed;
		}
	}

	public class Tweener : Tween { }

	public class Sequence : Tween
	{
		readonly List<(float start, Tween tween, TweenCallback callback)> m_Items = new List<(float, Tween, TweenCallback)>();
		int m_Fired;

		internal Sequence() { ease = Ease.Linear; }

		public Sequence Append(Tween t)
		{
			t.nested = true;
			m_Items.Add((duration, t, null));
			duration += t.FullDuration;
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			m_Items.Add((duration, null, callback));
			return this;
		}

		internal override void Goto(float time)
		{
			if (killed || complete) return;
			elapsed = time;
			float t = elapsed - delay;
			if (t < 0) return;
			for (int i = 0; i < m_Items.Count; i++)
			{
				var item = m_Items[i];
				if (t < item.start) break;
				if (item.tween != null) item.tween.Goto(t - item.start);
				else if (i >= m_Fired) item.callback();
				m_Fired = Math.Max(m_Fired, i + 1);
			}
			if (t >= duration) Complete();
		}
	}

	public static class DOTween
	{
		static List<Tween> s_Tweens = new List<Tween>();

		static DOTween()
		{
			Engine.onUpdate += Update;
			Engine.onReset += () => s_Tweens.Clear();
		}

		internal static void Add(Tween t) => s_Tweens.Add(t);

		static void Update()
		{
			foreach (var t in s_Tweens.ToArray())
			{
				if (!t.nested) t.Goto(t.elapsed + Time.deltaTime);
				if (t.nested || t.complete || t.killed) s_Tweens.Remove(t);
			}
		}

		public static Sequence Sequence() => new Sequence();

		internal static void Kill(object target, bool complete)
		{
			foreach (var t in s_Tweens.ToArray())
				if (!t.nested && ReferenceEquals(t.target, target))
				{
					if (complete) t.Goto(t.FullDuration);
					t.Kill();
				}
		}

		internal static float Evaluate(Ease ease, float p)
		{
			const float s = 1.70158f, s2 = s * 1.525f;
			switch (ease)
			{
				case Ease.Linear: return p;
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * p) - 1);
				case Ease.OutQuart: return 1 - (float)Math.Pow(1 - p, 4);
				case Ease.InOutQuart: return p < 0.5f ? 8 * p * p * p * p : 1 - (float)Math.Pow(-2 * p + 2, 4) / 2;
				case Ease.InBack: return p * p * ((s + 1) * p - s);
				case Ease.OutBack: return (p - 1) * (p - 1) * ((s + 1) * (p - 1) + s) + 1;
				case Ease.InOutBack:
					return p < 0.5f
						? (2 * p) * (2 * p) * ((s2 + 1) * 2 * p - s2) / 2
						: ((2 * p - 2) * (2 * p - 2) * ((s2 + 1) * (p * 2 - 2) + s2) + 2) / 2;
				default: return -p * (p - 2);
			}
		}

		internal static Tweener To<T>(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
		{
			var t = new Tweener { target = target, duration = duration };
			T start = default;
			t.startup = () => start = getter();
			t.apply = p => setter(lerp(start, end, p));
			return t;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T Play<T>(this T t) where T : Tween => t;
	}

	public static class ShortcutExtensions
	{
		static Vector3 V3(Vector3 a, Vector3 b, float p) => Vector3.LerpUnclamped(a, b, p);
		static float F(float a, float b, float p) => a + (b - a) * p;
		static Color C(Color a, Color b, float p) => new Color(F(a.r, b.r, p), F(a.g, b.g, p), F(a.b, b.b, p), F(a.a, b.a, p));

		public static Tweener DOMove(this Transform t, Vector3 end, float duration) => DOTween.To(t, () => t.position, v => t.position = v, end, duration, V3);
		public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) => DOTween.To(t, () => t.localPosition, v => t.localPosition = v, end, duration, V3);
		public static Tweener DOLocalMoveX(this Transform t, float end, float duration) => DOTween.To(t, () => t.localPosition.x, v => t.localPosition = new Vector3(v, t.localPosition.y, t.localPosition.z), end, duration, F);
		public static Tweener DOLocalMoveY(this Transform t, float end, float duration) => DOTween.To(t, () => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z), end, duration, F);
		public static Tweener DOScale(this Transform t, Vector3 end, float duration) => DOTween.To(t, () => t.localScale, v => t.localScale = v, end, duration, V3);
		public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);
		public static Tweener DOScaleY(this Transform t, float end, float duration) => DOTween.To(t, () => t.localScale.y, v => t.localScale = new Vector3(t.localScale.x, v, t.localScale.z), end, duration, F);

		public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
		{
			// Only the z angle is tweened and x and y are forced to 0, unlike DOTween, which
			// rotates all three axes.
			return DOTween.To(t, () => t.localEulerAngles.z, z => t.localEulerAngles = new Vector3(0, 0, z), 0f, duration, (from, _, p) =>
			{
				float diff = mode == RotateMode.FastBeyond360 ? end.z - from : Mathf.Repeat(end.z - from + 180, 360) - 180;
				return from + diff * p;
			});
		}

		public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration) => DOTween.To(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, duration, (a, b, p) => (Vector2)V3(a, b, p));
		public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration) => DOTween.To(t, () => t.anchoredPosition.x, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y), end, duration, F);
		public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration) => DOTween.To(t, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), end, duration, F);

		public static Tweener DOFade(this Graphic g, float end, float duration) => DOTween.To(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), end, duration, F);
		public static Tweener DOFade(this SpriteRenderer r, float end, float duration) => DOTween.To(r, () => r.color.a, a => r.color = new Color(r.color.r, r.color.g, r.color.b, a), end, duration, F);
		public static Tweener DOColor(this Graphic g, Color end, float duration) => DOTween.To(g, () => g.color, c => g.color = c, end, duration, C);

		public static Tweener DOText(this Text text, string end, float duration)
		{
			return DOTween.To(text, () => text.text, s => text.text = s, end, duration, (from, to, p) =>
			{
				int n = (int)Math.Round(to.Length * p);
				return to.Substring(0, n) + (from.Length > n ? from.Substring(n) : "");
			});
		}

		public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			// vibrato, randomness and snapping are ignored and a new random offset is picked every
			// frame, unlike DOTween, which uses these arguments.
			return DOTween.To(t, () => t.position, v => t.position = v, Vector3.zero, duration, (from, _, p) =>
			{
				if (p >= 1) return from;
				float angle = UnityEngine.Random.Range(0f, 2 * Mathf.PI), power = strength * (fadeOut ? 1 - p : 1);
				return from + new Vector3(Mathf.Sin(angle + Mathf.PI / 2), Mathf.Sin(angle)) * power;
			});
		}

		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			// elasticity is ignored here, unlike DOTween's DOPunchScale.
			return DOTween.To(t, () => t.localScale, v => t.localScale = v, punch, duration, (from, amount, p) => from + amount * (Mathf.Sin(p * Mathf.PI * vibrato) * (1 - p)));
		}

		public static void DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
	}
}
