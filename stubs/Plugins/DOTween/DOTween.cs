// Stand-in for Demigiant DOTween: DOTween.Init/To/Sequence, Tween/Tweener/Sequence, SetRelative/SetLoops,
// and the Transform shortcuts DOMove/DOMoveX/DOMoveY/DORotate/DOScaleY.
// Tweens start on the next frame (capturing their start values then) and advance by Time.deltaTime on every
// frame, driven by a hidden "[DOTween]" object; tweeners ease OutQuad (DOTween's default), sequences linearly.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }
	public enum LoopType { Restart, Yoyo }

	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public abstract class Tween
	{
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal bool relative;
		internal bool isSequenced;
		internal bool started;
		float mElapsed;

		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		// One loop's length, times the loops when includeLoops (infinite loops: Infinity).
		public float Duration(bool includeLoops = true) { return includeLoops ? FullDuration : duration; }

		internal abstract void Startup();
		internal abstract void Apply(float loopTime);

		// Puts the tween at a time from its start, loops included.
		internal void Goto(float time)
		{
			if (!started)
			{
				started = true;
				Startup();
			}
			if (duration <= 0f)
			{
				Apply(0f);
				return;
			}
			float full = FullDuration;
			if (time > full) time = full;
			int loop = (int)(time / duration);
			float t = time - loop * duration;
			if (loop > 0 && t == 0f && time >= full)
			{
				loop--;
				t = duration;
			}
			if (loopType == LoopType.Yoyo && loop % 2 == 1) t = duration - t;
			Apply(t);
		}

		// Advances a playing (not sequenced) tween; true once it has completed.
		internal bool Advance(float delta)
		{
			mElapsed += delta;
			Goto(mElapsed);
			return mElapsed >= FullDuration;
		}
	}

	public class Tweener : Tween
	{
		readonly DOGetter<Vector3> mGetter;
		readonly DOSetter<Vector3> mSetter;
		readonly Vector3 mEndValue;
		readonly int mAxis;
		Vector3 mStart, mEnd;

		// axis: -1 tweens the whole vector, 0/1/2 only x/y/z (the other components are left as they are).
		internal Tweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, int axis)
		{
			mGetter = getter;
			mSetter = setter;
			mEndValue = endValue;
			this.duration = duration;
			mAxis = axis;
			DOTween.Play(this);
		}

		internal override void Startup()
		{
			mStart = mGetter();
			mEnd = relative ? mStart + mEndValue : mEndValue;
		}

		internal override void Apply(float loopTime)
		{
			float p = duration > 0f ? loopTime / duration : 1f;
			p = -p * (p - 2f);
			Vector3 v = Vector3.Lerp(mStart, mEnd, p);
			if (mAxis >= 0)
			{
				Vector3 cur = mGetter();
				if (mAxis == 0) cur.x = v.x;
				else if (mAxis == 1) cur.y = v.y;
				else cur.z = v.z;
				v = cur;
			}
			mSetter(v);
		}
	}

	public class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> mItems = new List<KeyValuePair<float, Tween>>();
		float mLastInsertTime;

		internal Sequence() { DOTween.Play(this); }

		public Sequence Append(Tween t) { return Insert(duration, t); }

		public Sequence Join(Tween t)
		{
			float at = mLastInsertTime;
			Insert(at, t);
			return this;
		}

		public Sequence Insert(float atPosition, Tween t)
		{
			DOTween.Remove(t);
			t.isSequenced = true;
			mItems.Add(new KeyValuePair<float, Tween>(atPosition, t));
			mLastInsertTime = atPosition;
			duration = Math.Max(duration, atPosition + t.FullDuration);
			return this;
		}

		internal override void Startup() { }

		// Each nested tween is placed at its own time once the sequence has reached its start (and back at its
		// start when a yoyo returns before it).
		internal override void Apply(float loopTime)
		{
			foreach (var item in mItems)
				if (loopTime >= item.Key || item.Value.started) item.Value.Goto(Math.Max(0f, loopTime - item.Key));
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> mPlaying = new List<Tween>();
		static Core.DOTweenComponent mComponent;

		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { Driver(); }

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return new Tweener(getter, setter, endValue, duration, -1);
		}

		public static Sequence Sequence() { return new Sequence(); }

		internal static void Play(Tween t)
		{
			Driver();
			mPlaying.Add(t);
		}

		internal static void Remove(Tween t) { mPlaying.Remove(t); }

		static void Driver()
		{
			if (mComponent) return;
			mPlaying.Clear();
			mComponent = new GameObject("[DOTween]").AddComponent<Core.DOTweenComponent>();
		}

		internal static void Update(float delta)
		{
			foreach (Tween t in mPlaying.ToArray())
				if (!t.isSequenced && t.Advance(delta)) mPlaying.Remove(t);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetRelative<T>(this T t) where T : Tween
		{
			t.relative = true;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return new Tweener(() => target.position, v => target.position = v, endValue, duration, -1);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return new Tweener(() => target.position, v => target.position = v, new Vector3(endValue, 0f, 0f), duration, 0);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return new Tweener(() => target.position, v => target.position = v, new Vector3(0f, endValue, 0f), duration, 1);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, -1);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return new Tweener(() => target.localScale, v => target.localScale = v, new Vector3(0f, endValue, 0f), duration, 1);
		}
	}
}

namespace DG.Tweening.Core
{
	// The hidden object whose Update advances every playing tween.
	public class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Update(Time.deltaTime); }
	}
}
