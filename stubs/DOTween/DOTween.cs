// Stands in for DOTween's engine and its static entry points (DG.Tweening.DOTween): Sequence()
// makes an empty timeline, To and ToAlpha animate a Color through a getter and a setter. The tweens
// are ticked once a frame by a hidden component on an object kept across scene loads ("[DOTween]",
// made on first use and made again when it has been destroyed, e.g. by the engine's reset between
// tests: the tweens of the destroyed one are dropped with it). Time is the game's scaled time
// (Time.deltaTime), so Time.timeScale 0 stops every tween and 25 makes them run 25 times as fast;
// each tween's own timeScale multiplies on top. A tween made during a frame starts on the next
// tick.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		/// <summary>Allowance for float time sums (30 frames of 1/30 s count as one second).</summary>
		internal const double EPS = 1e-5;

		/// <summary>Tweens playing by themselves (owned ones leave this list when their Sequence takes them).</summary>
		static readonly List<Tween> playing = new List<Tween>();
		static DOTweenComponent runner;

		/// <summary>A new, empty Sequence; it starts playing on the next tick, so fill it now.</summary>
		public static Sequence Sequence()
		{
			return add(new Sequence());
		}

		/// <summary>Animates a Color, read with getter and written with setter, to endValue.</summary>
		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			var t = new Tweener(duration, null);
			Color from = default, to = default;
			t.capture = () => {
				from = getter();
				to = t.isRelative
					? new Color(from.r + endValue.r, from.g + endValue.g, from.b + endValue.b, from.a + endValue.a)
					: endValue;
			};
			t.apply = e => setter(new Color(
				from.r + (to.r - from.r) * e,
				from.g + (to.g - from.g) * e,
				from.b + (to.b - from.b) * e,
				from.a + (to.a - from.a) * e));
			return add(t);
		}

		/// <summary>Animates only the alpha of a Color, read with getter and written with setter, to endValue.</summary>
		public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return ShortcutExtensions.fade(null, () => getter(), c => setter(c), endValue, duration);
		}

		/// <summary>Registers a new tween to play by itself, making the ticking object first if needed.</summary>
		internal static T add<T>(T tween) where T : Tween
		{
			if (runner == null) {
				if (!ReferenceEquals(runner, null)) {
					// The ticking object was destroyed (engine reset): its tweens go with it.
					foreach (Tween t in playing) {
						t.killed = true;
					}
					playing.Clear();
				}
				var holder = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(holder);
				runner = holder.AddComponent<DOTweenComponent>();
			}
			playing.Add(tween);
			return tween;
		}

		/// <summary>One frame of every tween playing by itself, dt seconds of scaled time.</summary>
		internal static void tick(float dt)
		{
			// Tweens made during this tick (by callbacks) are not in the copy: they start next tick.
			Tween[] now = playing.ToArray();
			foreach (Tween t in now) {
				if (t.killed || t.owner != null || t.paused) {
					continue;
				}
				double full = t.length <= 0.0 ? 0.0 : t.fullDuration;
				double step = (double)dt * t.timeScale;
				double target = t.elapsed + (step > 0.0 ? step : 0.0);
				if (target > full || full - target <= EPS) {
					target = full;
				}
				if (t.started && target == t.elapsed && target < full) {
					continue;
				}
				guarded(t, () => {
					t.advanceTo(target);
					if (!t.killed && t.elapsed >= full) {
						t.complete = true;
						t.killed = true;
					}
				});
			}
			playing.RemoveAll(t => t.killed || t.owner != null);
		}

		/// <summary>Runs part of a tween's play; a destroyed target kills the tween quietly, an exception kills it with a warning.</summary>
		internal static void guarded(Tween tween, Action action)
		{
			try {
				action();
			} catch (TargetGoneException) {
				tween.root.killed = true;
			} catch (Exception e) {
				string where = (e.StackTrace ?? "").Split('\n')[0].Trim();
				Debug.LogWarning("DOTween: " + e.GetType().Name + " in a tween or callback, the tween is killed: " + e.Message
					+ (where.Length > 0 ? " " + where : ""));
				tween.root.killed = true;
			}
		}
	}

	/// <summary>The hidden component that ticks the tweens once a frame.</summary>
	internal class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.tick(Time.deltaTime);
		}
	}
}
