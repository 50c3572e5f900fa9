// Stand-in for the DOTween plugin (DG.Tweening): tweens interpolate on the engine clock (Engine.FrameUpdate, Time.deltaTime).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Only these five eases exist here, where DOTween offers many more.
	/// </summary>
	public enum Ease { OutQuad, Linear, OutBack, OutCirc, InQuart }

	public enum LoopType { Restart, Yoyo }

	public enum RotateMode { Fast, LocalAxisAdd }

	public abstract class Tween
	{
		static readonly List<Tween> live = new List<Tween>();
		static bool hooked;

		internal float duration, delay, position;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal Action onComplete;
		internal bool started, finished, killed, inSequence;

		protected Tween(float duration)
		{
			this.duration = duration;
			if (!hooked) { hooked = true; Engine.FrameUpdate += UpdateAll; }
			live.Add(this);
		}

		public bool IsPlaying() { return !killed && !finished; }

		/// <summary>
		/// DOTween's Kill takes an optional flag that jumps the tween to its end and fires
		/// OnComplete, while this Kill only stops it.
		/// </summary>
		public void Kill() { killed = true; }

		internal float FullDuration { get { return delay + duration * loops; } }

		internal virtual void Begin() { started = true; }

		internal abstract void Apply(float eased);

		internal virtual bool TargetGone() { return false; }

		// Moves to a time since the tween was played (delay included) and finishes it at the end.
		internal void Goto(float time)
		{
			if (!started) Begin();
			float p = Math.Max(0f, time - delay);
			int loop = 0;
			float f = 1f;
			if (duration > 0f && p < duration * loops)
			{
				loop = (int)(p / duration);
				f = (p - loop * duration) / duration;
			}
			else loop = loops - 1;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1f - f;
			Apply(Evaluate(ease, f));
			if (time >= FullDuration)
			{
				finished = true;
				if (onComplete != null) onComplete();
			}
		}

		static void UpdateAll()
		{
			foreach (Tween t in live.ToArray())
			{
				if (!t.killed && !t.inSequence && t.TargetGone()) t.killed = true;
				if (t.killed || t.finished || t.inSequence) { live.Remove(t); continue; }
				t.position += Time.deltaTime;
				if (t.position < t.delay) continue;
				t.Goto(t.position);
			}
		}

		internal static float Evaluate(Ease e, float t)
		{
			switch (e)
			{
				case Ease.Linear: return t;
				case Ease.InQuart: return t * t * t * t;
				case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
				case Ease.OutBack: { const float s = 1.70158f; t -= 1f; return t * t * ((s + 1f) * t + s) + 1f; }
				default: return -t * (t - 2f);
			}
		}
	}

	// A value tween between two Vector3s; setters that only write some axes ignore the others.
	public class Tweener : Tween
	{
		readonly UnityEngine.Object target;
		readonly bool hasTarget;
		readonly Func<Vector3> getter;
		readonly Action<Vector3> setter;
		internal Vector3 startValue, endValue;
		internal bool relative, shortestAngles, fromSet;

		internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) : base(duration)
		{
			this.target = target;
			hasTarget = target != null;
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
		}

		internal override void Begin()
		{
			base.Begin();
			if (fromSet) return;
			startValue = getter();
			if (relative) endValue = new Vector3(startValue.x + endValue.x, startValue.y + endValue.y, startValue.z + endValue.z);
			else if (shortestAngles) endValue = new Vector3(startValue.x + DeltaAngle(startValue.x, endValue.x), startValue.y + DeltaAngle(startValue.y, endValue.y), startValue.z + DeltaAngle(startValue.z, endValue.z));
		}

		internal void MakeFrom()
		{
			fromSet = true;
			Vector3 current = getter();
			startValue = endValue;
			endValue = current;
			setter(startValue);
		}

		internal override void Apply(float e)
		{
			setter(new Vector3(startValue.x + (endValue.x - startValue.x) * e, startValue.y + (endValue.y - startValue.y) * e, startValue.z + (endValue.z - startValue.z) * e));
		}

		internal override bool TargetGone() { return hasTarget && target == null; }

		static float DeltaAngle(float from, float to)
		{
			float d = (to - from) % 360f;
			if (d > 180f) d -= 360f;
			if (d < -180f) d += 360f;
			return d;
		}
	}

	public class Sequence : Tween
	{
		readonly List<Tween> items = new List<Tween>();
		readonly List<float> starts = new List<float>();

		internal Sequence() : base(0f) { }

		internal void Add(Tween t)
		{
			t.inSequence = true;
			starts.Add(duration);
			items.Add(t);
			duration += t.FullDuration;
		}

		internal override void Apply(float e)
		{
			float time = e * duration;
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].finished || items[i].killed || time < starts[i]) continue;
				items[i].Goto(Math.Min(time - starts[i], items[i].FullDuration));
			}
		}

		internal override bool TargetGone() { return items.Exists(t => t.TargetGone()); }
	}

	public static class DOTween
	{
		public static Tweener To(Action<float> setter, float startValue, float endValue, float duration)
		{
			return new Tweener(null, () => new Vector3(startValue, 0f, 0f), v => setter(v.x), new Vector3(endValue, 0f, 0f), duration);
		}

		public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
		{
			return new Tweener(null, () => new Vector3(getter(), 0f, 0f), v => setter(v.x), new Vector3(endValue, 0f, 0f), duration);
		}

		public static Sequence Sequence() { return new Sequence(); }
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			// In DOTween a loop count of -1 loops forever, but here -1 and any other count below
			// one give a single play.
			t.loops = Math.Max(1, loops);
			t.loopType = loopType;
			return t;
		}

		public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }

		/// <summary>
		/// Play does nothing here, because every tween already runs from the moment it is made; in
		/// DOTween, Play starts or resumes a paused tween.
		/// </summary>
		public static T Play<T>(this T t) where T : Tween { return t; }

		public static Tweener From(this Tweener t) { t.MakeFrom(); return t; }

		public static Sequence Append(this Sequence s, Tween t) { s.Add(t); return s; }
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMove(this Transform t, Vector3 to, float duration)
		{
			return new Tweener(t, () => t.localPosition, v => t.localPosition = v, to, duration);
		}

		public static Tweener DOLocalMoveX(this Transform t, float to, float duration)
		{
			return new Tweener(t, () => t.localPosition, v => { Vector3 p = t.localPosition; p.x = v.x; t.localPosition = p; }, new Vector3(to, 0f, 0f), duration);
		}

		public static Tweener DOScale(this Transform t, float to, float duration)
		{
			return new Tweener(t, () => t.localScale, v => t.localScale = v, new Vector3(to, to, to), duration);
		}

		public static Tweener DOScaleY(this Transform t, float to, float duration)
		{
			return new Tweener(t, () => t.localScale, v => { Vector3 s = t.localScale; s.y = v.y; t.localScale = s; }, new Vector3(0f, to, 0f), duration);
		}

		public static Tweener DOLocalRotate(this Transform t, Vector3 to, float duration, RotateMode mode = RotateMode.Fast)
		{
			Tweener tw = new Tweener(t, () => t.localEulerAngles, v => t.localEulerAngles = v, to, duration);
			tw.relative = mode == RotateMode.LocalAxisAdd;
			tw.shortestAngles = !tw.relative;
			return tw;
		}

		public static Tweener DOAnchorPosX(this RectTransform t, float to, float duration)
		{
			return new Tweener(t, () => new Vector3(t.anchoredPosition.x, 0f, 0f), v => { Vector2 p = t.anchoredPosition; p.x = v.x; t.anchoredPosition = p; }, new Vector3(to, 0f, 0f), duration);
		}
	}
}
