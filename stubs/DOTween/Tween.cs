// Stands in for DOTween's tween types (namespace DG.Tweening): Tween, the base the scripts control
// (Kill, IsComplete, IsPlaying, Pause, Play, Restart, timeScale), Tweener, one value animated from
// its start to its end, and Sequence, a timeline the scripts fill with Append, Join,
// AppendInterval and AppendCallback. Written from what the game's scripts ask of them:
// - every tween plays by itself from the frame after its creation; a tween put into a Sequence is
//   owned by it and plays only as part of it;
// - a Sequence takes new items only until it starts playing (on the first tick after its
//   creation); an item offered later, or to a killed Sequence, is ignored with a warning and, being
//   a tween of its own, plays by itself;
// - a tween takes its start value when it first starts running (for an owned tween: when the
//   Sequence's playhead first reaches it), and keeps it through loops and Restart;
// - loops restart: at the end of each loop the tween goes back to its start and plays again;
// - a tween whose target object has been destroyed stops quietly, and the Sequence that owns it
//   stops with it; an exception in a tween or a callback is logged as a warning and kills the
//   tween or the Sequence it belongs to, never the frame.
// The engine that ticks the tweens is in DOTween.cs; the Transform and UI shortcuts in
// ShortcutExtensions.cs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>A method called by a Sequence when its playhead passes it.</summary>
	public delegate void TweenCallback();

	/// <summary>Reads the value that DOTween.To animates.</summary>
	public delegate T DOGetter<out T>();

	/// <summary>Writes the value that DOTween.To animates.</summary>
	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>How a Tweener's progress is shaped over its duration.</summary>
	public enum Ease
	{
		/// <summary>Constant speed.</summary>
		Linear,
		/// <summary>Fast at first, slowing to the end (the default).</summary>
		OutQuad,
	}

	/// <summary>How DORotate reaches its angle.</summary>
	public enum RotateMode
	{
		/// <summary>The short way round (for an absolute angle); a relative angle is turned in full.</summary>
		Fast,
	}

	/// <summary>The kind of curve DOLocalPath draws through its points.</summary>
	public enum PathType
	{
		/// <summary>A smooth curve through every point.</summary>
		CatmullRom,
	}

	/// <summary>The space a path lives in (only 3D here; it does not change the movement).</summary>
	public enum PathMode
	{
		Full3D,
	}

	/// <summary>Something the tween engine plays: a Tweener or a Sequence.</summary>
	public abstract class Tween
	{
		/// <summary>Speed of this tween (for a tween playing by itself or a whole Sequence): 2 plays twice as fast.</summary>
		public float timeScale = 1f;

		/// <summary>Number of plays; -1 forever.</summary>
		internal int loops = 1;
		/// <summary>The object the tween animates (a Transform, Text, Image), or null.</summary>
		internal object target;
		/// <summary>The Sequence that owns this tween, or null when it plays by itself.</summary>
		internal Sequence owner;
		internal bool started, killed, complete, paused;
		/// <summary>Time played so far, all loops together.</summary>
		internal double elapsed;

		/// <summary>Length of one loop.</summary>
		internal abstract double length { get; }

		/// <summary>Length of all loops (infinite for -1).</summary>
		internal double fullDuration => loops < 0 ? double.PositiveInfinity : length * loops;

		/// <summary>The tween that plays by itself and carries this one (itself when not owned).</summary>
		internal Tween root
		{
			get {
				Tween t = this;
				while (t.owner != null) {
					t = t.owner;
				}
				return t;
			}
		}

		/// <summary>Moves forward to total time t (all loops together), starting the tween if needed.</summary>
		internal abstract void advanceTo(double t);

		/// <summary>Puts what the tween animates back at its start values; time goes back to 0.</summary>
		internal abstract void rewind();

		/// <summary>The loop now playing, counted from 0.</summary>
		internal abstract int currentLoop();

		/// <summary>Stops the tween for good; with complete it first jumps to its end (for endless loops: the end of the current loop), firing the callbacks it passes.</summary>
		public void Kill(bool complete = false)
		{
			if (killed) {
				return;
			}
			if (owner != null) {
				Debug.LogWarning("DOTween: a tween inside a Sequence is controlled by its Sequence; Kill is ignored");
				return;
			}
			if (complete) {
				DOTween.guarded(this, () => {
					if (loops < 0) {
						loops = currentLoop() + 1;
					}
					advanceTo(fullDuration);
				});
				if (!killed) {
					this.complete = true;
				}
			}
			killed = true;
		}

		/// <summary>True once the tween has played to its end (a killed tween that never got there is not complete).</summary>
		public bool IsComplete()
		{
			return root.complete;
		}

		/// <summary>True while the tween is alive and not paused (also before its first frame).</summary>
		public bool IsPlaying()
		{
			Tween r = root;
			return !r.killed && !r.paused;
		}

		/// <summary>Stops the tween where it is, until Play or Restart.</summary>
		public void Pause()
		{
			paused = true;
		}

		/// <summary>Resumes a paused tween.</summary>
		public void Play()
		{
			paused = false;
		}

		/// <summary>Goes back to the start (the animated values too) and plays again from there.</summary>
		public void Restart()
		{
			if (killed) {
				Debug.LogWarning("DOTween: Restart on a tween that has been killed or has completed is ignored");
				return;
			}
			if (owner != null) {
				Debug.LogWarning("DOTween: a tween inside a Sequence is controlled by its Sequence; Restart is ignored");
				return;
			}
			DOTween.guarded(this, rewind);
			paused = false;
		}
	}

	/// <summary>A tween of one value, from its start value to its end value.</summary>
	public class Tweener : Tween
	{
		internal double duration;
		internal Ease ease = Ease.OutQuad;
		internal bool isRelative;
		/// <summary>Reads the start value from the target (and works out the end value).</summary>
		internal Action capture;
		/// <summary>Writes the value at the given eased progress (0 = start, 1 = end).</summary>
		internal Action<float> apply;

		internal Tweener(float duration, object target)
		{
			this.duration = duration < 0f ? 0.0 : duration;
			this.target = target;
		}

		internal override double length => duration;

		internal override int currentLoop()
		{
			return duration <= 0.0 ? 0 : (int)Math.Floor(elapsed / duration);
		}

		internal override void advanceTo(double t)
		{
			if (!started) {
				started = true;
				checkTarget();
				capture();
			}
			elapsed = t;
			double p;
			if (duration <= 0.0 || (loops >= 0 && t >= duration * loops)) {
				p = 1.0;
			} else {
				p = (t % duration) / duration;
			}
			checkTarget();
			apply(evaluate(ease, (float)p));
		}

		internal override void rewind()
		{
			elapsed = 0.0;
			if (!started) {
				return;
			}
			checkTarget();
			apply(evaluate(ease, 0f));
		}

		/// <summary>A destroyed target (Unity's null) stops the tween, and its Sequence, quietly.</summary>
		void checkTarget()
		{
			if (target is UnityEngine.Object o && o == null) {
				throw new TargetGoneException();
			}
		}

		internal static float evaluate(Ease ease, float p)
		{
			switch (ease) {
				case Ease.Linear:
					return p;
				default:
					return p * (2f - p);
			}
		}
	}

	/// <summary>Thrown when a tween finds its target destroyed; the engine stops the tween quietly.</summary>
	internal class TargetGoneException : Exception
	{
	}

	/// <summary>A timeline of tweens, pauses and callbacks, played as one tween.</summary>
	public sealed class Sequence : Tween
	{
		class Item
		{
			public double at;
			public Tween tween;
			public TweenCallback callback;
			public int order;
			/// <summary>This loop: the playhead has reached the tween / fired the callback.</summary>
			public bool reached;
			public double last;
		}

		readonly List<Item> items = new List<Item>();
		double duration;
		/// <summary>Start time of the last appended item (tween or interval), where Join puts its tween.</summary>
		double lastStart;
		int completedLoops;

		internal Sequence()
		{
		}

		internal override double length => duration;

		internal override int currentLoop()
		{
			return completedLoops;
		}

		/// <summary>Adds a tween after the end of everything added so far.</summary>
		public Sequence Append(Tween t)
		{
			if (!canTake() || !canOwn(t)) {
				return this;
			}
			lastStart = duration;
			insert(duration, t);
			return this;
		}

		/// <summary>Adds a tween at the start of the last appended item (tween or interval), to play alongside it.</summary>
		public Sequence Join(Tween t)
		{
			if (!canTake() || !canOwn(t)) {
				return this;
			}
			insert(lastStart, t);
			return this;
		}

		/// <summary>Adds a wait after the end of everything added so far.</summary>
		public Sequence AppendInterval(float interval)
		{
			if (!canTake()) {
				return this;
			}
			lastStart = duration;
			if (interval > 0f) {
				duration += interval;
			}
			return this;
		}

		/// <summary>Adds a callback at the end of everything added so far; it is called when the playhead passes it.</summary>
		public Sequence AppendCallback(TweenCallback callback)
		{
			if (!canTake()) {
				return this;
			}
			if (callback == null) {
				Debug.LogWarning("DOTween: AppendCallback was given no callback; ignored");
				return this;
			}
			items.Add(new Item { at = duration, callback = callback, order = items.Count });
			return this;
		}

		void insert(double at, Tween t)
		{
			t.owner = this;
			items.Add(new Item { at = at, tween = t, order = items.Count });
			double end = at + t.fullDuration;
			if (end > duration) {
				duration = end;
			}
		}

		bool canTake()
		{
			if (killed) {
				Debug.LogWarning("DOTween: this Sequence has been killed; the new item is ignored");
				return false;
			}
			if (started) {
				Debug.LogWarning("DOTween: this Sequence has already started playing and takes no new items; the new item is ignored");
				return false;
			}
			return true;
		}

		bool canOwn(Tween t)
		{
			if (t == null) {
				Debug.LogWarning("DOTween: a Sequence was given no tween; ignored");
				return false;
			}
			if (t == this || t.killed || t.started || t.owner != null) {
				Debug.LogWarning("DOTween: a tween that has started, been killed or is already in a Sequence cannot go into a Sequence; ignored");
				return false;
			}
			for (Sequence s = owner; s != null; s = s.owner) {
				if (s == t) {
					Debug.LogWarning("DOTween: a Sequence cannot go into itself; ignored");
					return false;
				}
			}
			return true;
		}

		internal override void advanceTo(double t)
		{
			if (!started) {
				started = true;
				// Timeline order; items at the same time keep the order they were added in.
				items.Sort((a, b) => a.at != b.at ? a.at.CompareTo(b.at) : a.order.CompareTo(b.order));
			}
			while (true) {
				double loopStart = completedLoops * duration;
				double loopEnd = loopStart + duration;
				double local = Math.Min(t, loopEnd) - loopStart;
				if (!playTo(local)) {
					return;
				}
				elapsed = loopStart + local;
				bool more = loops < 0 || completedLoops + 1 < loops;
				if (!more || duration <= 0.0 || t < loopEnd) {
					return;
				}
				// Next loop: back to the start, then on from there.
				completedLoops++;
				rewindItems();
				elapsed = completedLoops * duration;
			}
		}

		/// <summary>Plays the current loop up to local time l, callbacks in timeline order. False when the tween was stopped on the way.</summary>
		bool playTo(double l)
		{
			for (int i = 0; i < items.Count; i++) {
				Item it = items[i];
				if (it.callback == null || it.reached || it.at > l + DOTween.EPS) {
					continue;
				}
				// Everything before the callback in the timeline is brought to its time first.
				if (!renderTweens(i, it.at)) {
					return false;
				}
				it.reached = true;
				it.callback();
				if (root.killed) {
					return false;
				}
			}
			return renderTweens(items.Count, l);
		}

		/// <summary>Brings the first `count` tween items to local time l: each starts when first reached.</summary>
		bool renderTweens(int count, double l)
		{
			for (int i = 0; i < count; i++) {
				Item it = items[i];
				if (it.tween == null) {
					continue;
				}
				double local = l - it.at;
				if (local < -DOTween.EPS) {
					continue;
				}
				double full = it.tween.fullDuration;
				local = local < 0.0 ? 0.0 : (local > full ? full : local);
				if (it.reached && local == it.last) {
					continue;
				}
				it.reached = true;
				it.last = local;
				it.tween.advanceTo(local);
				if (root.killed) {
					return false;
				}
			}
			return true;
		}

		/// <summary>Puts the items back at their start values, latest first, so the earliest start value wins.</summary>
		void rewindItems()
		{
			for (int i = items.Count - 1; i >= 0; i--) {
				Item it = items[i];
				if (it.tween != null && it.reached) {
					it.tween.rewind();
				}
				it.reached = false;
			}
		}

		internal override void rewind()
		{
			if (started) {
				rewindItems();
			}
			completedLoops = 0;
			elapsed = 0.0;
		}
	}
}
