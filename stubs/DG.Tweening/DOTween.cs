// Small working replacement for DOTween: tweens, sequences, eases and the transform shortcuts the game uses, run on the engine clock.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>Unset means the default ease, OutQuad.</summary>
	public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack, InOutBack }

	public enum RotateMode { Fast, WorldAxisAdd, LocalAxisAdd }

	public abstract class Tween
	{
		const float Eps = 1e-5f;
		internal float duration, elapsed;
		internal int loops = 1, loopsDone;
		internal bool unscaled, started, killed, sequenced;
		internal object target;

		internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

		/// <summary>Moves the tween to time t (loops included, forward only); true once it has reached its end.</summary>
		internal bool MoveTo(float t)
		{
			if (!started) { started = true; Startup(); }
			elapsed = t;
			bool end = duration <= 0 || t >= FullDuration - Eps;
			int loop = end ? Math.Max(loops, 1) - 1 : (int)(t / duration);
			while (loopsDone < loop && !killed) { Render(duration); loopsDone++; Rewind(); }
			if (!killed) Render(end ? duration : Math.Max(0, t - loop * duration));
			return end;
		}

		internal virtual void Startup() { }
		internal abstract void Render(float position);
		internal virtual void Rewind() { }
		internal static bool Near(float a, float b) => a >= b - Eps;
	}

	public sealed class Tweener : Tween
	{
		internal Ease ease;
		internal Action startup;
		internal Action<float> apply;
		internal override void Startup() => startup?.Invoke();

		internal override void Render(float position)
		{
			if (target is UnityEngine.Object o && o == null) return;
			apply(duration > 0 ? Evaluate(ease, position / duration) : 1);
		}

		internal static float Evaluate(Ease e, float t)
		{
			const float s = 1.70158f, s2 = s * 1.525f, hp = (float)Math.PI / 2;
			switch (e)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1 - (float)Math.Cos(t * hp);
				case Ease.OutSine: return (float)Math.Sin(t * hp);
				case Ease.InOutSine: return (1 - (float)Math.Cos(t * Math.PI)) / 2;
				case Ease.InQuad: return t * t;
				case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
				case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
				case Ease.InBack: return t * t * ((s + 1) * t - s);
				case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
				case Ease.InOutBack:
					t *= 2;
					if (t < 1) return t * t * ((s2 + 1) * t - s2) / 2;
					t -= 2; return (t * t * ((s2 + 1) * t + s2) + 2) / 2;
				default: return 1 - (1 - t) * (1 - t); // OutQuad
			}
		}
	}

	/// <summary>A timeline of tweens and callbacks; appended tweens are driven by the sequence only.</summary>
	public sealed class Sequence : Tween
	{
		internal sealed class Item { public float time; public Tween tween; public TweenCallback callback; public bool done; }
		internal readonly List<Item> items = new List<Item>();

		// Instance methods (not extensions), so a caller without `using DG.Tweening` can chain them.
		public Sequence Append(Tween t)
		{
			if (t == null || t.sequenced) return this;
			t.sequenced = true;
			DOTween.Remove(t);
			items.Add(new Item { time = duration, tween = t });
			duration += t.FullDuration;
			return this;
		}

		public Sequence AppendInterval(float interval) { duration += interval; return this; }

		public Sequence AppendCallback(TweenCallback callback)
		{
			if (callback != null) items.Add(new Item { time = duration, callback = callback });
			return this;
		}

		internal override void Render(float position)
		{
			foreach (var it in items.ToArray())
			{
				if (killed) return;
				if (it.done || !Near(position, it.time)) continue;
				if (it.callback != null) { it.done = true; it.callback(); continue; }
				var tw = it.tween;
				if (tw.killed) { it.done = true; continue; }
				if (tw.MoveTo(Math.Min(position - it.time, tw.FullDuration)) && !tw.killed) it.done = true;
			}
		}

		internal override void Rewind()
		{
			foreach (var it in items)
			{
				it.done = false;
				if (it.tween != null) { it.tween.elapsed = 0; it.tween.loopsDone = 0; it.tween.Rewind(); }
			}
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		public static Sequence Sequence() => Add(new Sequence());

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
			=> Make(getter, setter, endValue, duration, (a, b, p) => (int)Math.Round(a + (b - a) * (double)p), null);

		internal static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, object target)
			=> Make(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p, target);

		static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, object target)
		{
			T start = default;
			return Add(new Tweener { duration = duration, target = target, startup = () => start = getter(), apply = p => setter(lerp(start, end, p)) });
		}

		static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }
		internal static void Remove(Tween t) => tweens.Remove(t);

		/// <summary>Engine hook: advances every playing tween, once per frame after the scripts' Update.</summary>
		internal static void Step(float deltaTime, float unscaledDeltaTime)
		{
			foreach (var t in tweens.ToArray())
			{
				if (t.killed || t.sequenced) continue;
				if (t.target is UnityEngine.Object o && o == null) { t.Kill(); continue; }
				if (t.MoveTo(t.elapsed + (t.unscaled ? unscaledDeltaTime : deltaTime)) && !t.killed) Finish(t);
			}
		}

		internal static void Finish(Tween t)
		{
			t.killed = true;
			tweens.Remove(t);
		}

		/// <summary>Engine hook: drops every tween when the host resets the engine.</summary>
		internal static void Reset()
		{
			foreach (var t in tweens) t.killed = true;
			tweens.Clear();
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t is Tweener tw) tw.ease = ease; return t; }
		/// <summary>true: the tween runs in unscaled time, so it plays while Time.timeScale is 0.</summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
		/// <summary>-1 loops forever (restarting each loop).</summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
	}

	public static class TweenExtensions
	{
		/// <summary>Stops the tween; with complete, it first jumps to its end (callbacks fire). Nothing happens on null or a killed tween.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || t.killed) return;
			if (complete && t.loops >= 0 && !t.sequenced)
			{
				t.MoveTo(t.FullDuration);
				if (!t.killed) DOTween.Finish(t);
				return;
			}
			t.killed = true;
			DOTween.Remove(t);
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
			=> DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration, target);

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
			=> DOTween.To(() => target.position, v => target.position = snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v, endValue, duration, target);

		/// <summary>Rotates by byValue (Euler degrees), applying each step's change on top of the current rotation, so other rotations blend in.</summary>
		public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			var last = Vector3.zero;
			return DOTween.To(() => last, v =>
			{
				var diff = Quaternion.Euler(v - last);
				last = v;
				target.localRotation = mode == RotateMode.WorldAxisAdd ? diff * target.localRotation : target.localRotation * diff;
			}, byValue, duration, target);
		}
	}
}
