// Stands in for DOTween's shortcut and settings extension methods (DG.Tweening): the Transform
// tweens the game's scripts call (DOMove and DOJump on the world position, DORotate on the z angle,
// DOScale on the local scale, DOLocalPath on the local position), DOFade on a UI Text or Image,
// and the settings chained onto a tween (SetEase, SetRelative, SetLoops). Each shortcut reads its
// start value when the tween starts running; with SetRelative the end value is the start value
// plus the given value. Written from what the scripts need, plainly.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>Moves the world position to endValue.</summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			var t = new Tweener(duration, target);
			Vector3 from = default, to = default;
			t.capture = () => {
				from = target.position;
				to = t.isRelative ? add(from, endValue) : endValue;
			};
			t.apply = e => target.position = snap(lerp(from, to, e), snapping);
			return DOTween.add(t);
		}

		/// <summary>Moves the world position to endValue while hopping numJumps arcs of jumpPower height (a negative power dips).</summary>
		public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			var t = new Tweener(duration, target);
			int jumps = numJumps < 1 ? 1 : numJumps;
			Vector3 from = default, to = default;
			t.capture = () => {
				from = target.position;
				to = t.isRelative ? add(from, endValue) : endValue;
			};
			t.apply = e => {
				Vector3 p = lerp(from, to, e);
				// Each hop is a parabola: 0 at its ends, jumpPower at its middle.
				float h = e * jumps;
				h -= (float)Math.Floor(h);
				p.y += jumpPower * 4f * h * (1f - h);
				target.position = snap(p, snapping);
			};
			return DOTween.add(t);
		}

		/// <summary>Turns the z angle to endValue.z: the short way round, or by the full amount when relative.</summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			var t = new Tweener(duration, target);
			float from = 0f, delta = 0f;
			t.capture = () => {
				from = target.rotation.eulerAngles.z;
				if (t.isRelative) {
					delta = endValue.z;
				} else {
					// Difference brought into [-180, 180): the short way round.
					delta = (((endValue.z - from) % 360f) + 540f) % 360f - 180f;
				}
			};
			t.apply = e => target.rotation = Quaternion.Euler(0f, 0f, from + delta * e);
			return DOTween.add(t);
		}

		/// <summary>Scales the local scale to endValue.</summary>
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			var t = new Tweener(duration, target);
			Vector3 from = default, to = default;
			t.capture = () => {
				from = target.localScale;
				to = t.isRelative ? add(from, endValue) : endValue;
			};
			t.apply = e => target.localScale = lerp(from, to, e);
			return DOTween.add(t);
		}

		/// <summary>Moves the local position from where it is through the points of path, in order, at an even speed along the way (a Catmull-Rom curve through them).</summary>
		public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution, Color? gizmoColor)
		{
			var t = new Tweener(duration, target);
			Vector3[] points = null;
			float[] lengths = null;
			float total = 0f;
			t.capture = () => {
				Vector3 start = target.localPosition;
				int n = path == null ? 0 : path.Length;
				points = new Vector3[n + 1];
				points[0] = start;
				for (int i = 0; i < n; i++) {
					points[i + 1] = t.isRelative ? add(start, path[i]) : path[i];
				}
				lengths = new float[n];
				total = 0f;
				for (int i = 0; i < n; i++) {
					lengths[i] = distance(points[i], points[i + 1]);
					total += lengths[i];
				}
			};
			t.apply = e => target.localPosition = pointOnPath(points, lengths, total, e);
			return DOTween.add(t);
		}

		/// <summary>Fades the Text's alpha to endValue.</summary>
		public static Tweener DOFade(this Text target, float endValue, float duration)
		{
			return fade(target, () => target.color, c => target.color = c, endValue, duration);
		}

		/// <summary>Fades the Image's alpha to endValue.</summary>
		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			return fade(target, () => target.color, c => target.color = c, endValue, duration);
		}

		internal static Tweener fade(object target, Func<Color> get, Action<Color> set, float endValue, float duration)
		{
			var t = new Tweener(duration, target);
			float from = 0f, to = 0f;
			t.capture = () => {
				from = get().a;
				to = t.isRelative ? from + endValue : endValue;
			};
			t.apply = e => {
				Color c = get();
				c.a = from + (to - from) * e;
				set(c);
			};
			return DOTween.add(t);
		}

		static Vector3 pointOnPath(Vector3[] points, float[] lengths, float total, float e)
		{
			int segments = lengths.Length;
			if (segments == 0) {
				return points[0];
			}
			if (e <= 0f) {
				return points[0];
			}
			if (e >= 1f || total <= 0f) {
				return points[segments];
			}
			float d = e * total;
			int i = 0;
			while (i < segments - 1 && d > lengths[i]) {
				d -= lengths[i];
				i++;
			}
			float u = lengths[i] > 0f ? d / lengths[i] : 1f;
			if (u > 1f) {
				u = 1f;
			}
			Vector3 p0 = points[i > 0 ? i - 1 : 0];
			Vector3 p1 = points[i];
			Vector3 p2 = points[i + 1];
			Vector3 p3 = points[i + 2 <= segments ? i + 2 : segments];
			return new Vector3(
				catmullRom(p0.x, p1.x, p2.x, p3.x, u),
				catmullRom(p0.y, p1.y, p2.y, p3.y, u),
				catmullRom(p0.z, p1.z, p2.z, p3.z, u));
		}

		/// <summary>The curve between b and c (u from 0 to 1), shaped by their neighbours a and d.</summary>
		static float catmullRom(float a, float b, float c, float d, float u)
		{
			return 0.5f * (2f * b + (c - a) * u + (2f * a - 5f * b + 4f * c - d) * u * u + (3f * b - a - 3f * c + d) * u * u * u);
		}

		static Vector3 lerp(Vector3 a, Vector3 b, float e)
		{
			return new Vector3(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e);
		}

		static Vector3 add(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		static float distance(Vector3 a, Vector3 b)
		{
			float x = b.x - a.x, y = b.y - a.y, z = b.z - a.z;
			return (float)Math.Sqrt(x * x + y * y + z * z);
		}

		static Vector3 snap(Vector3 v, bool snapping)
		{
			return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
		}
	}

	/// <summary>The settings chained onto a new tween, before it starts.</summary>
	public static class TweenSettingsExtensions
	{
		/// <summary>Shapes the tween's progress (the default is an ease-out).</summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tweener
		{
			t.ease = ease;
			return t;
		}

		/// <summary>With isRelative (the default), the end value is the start value plus the given value.</summary>
		public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tweener
		{
			if (t.started) {
				Debug.LogWarning("DOTween: SetRelative on a tween that has started is ignored");
				return t;
			}
			t.isRelative = isRelative;
			return t;
		}

		/// <summary>Plays the tween `loops` times (-1: forever), going back to its start each time.</summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			if (t.started || t.owner != null) {
				Debug.LogWarning("DOTween: SetLoops on a tween that has started or is in a Sequence is ignored");
				return t;
			}
			t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
			return t;
		}
	}
}
