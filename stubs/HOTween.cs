// A small working replacement of the HOTween tweening library: the members the scripts call.
// Played sequences advance each frame by Time.deltaTime; a tween eases a Vector3 member of its
// target by reflection and takes its start value when it starts.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween {
	public enum EaseType { EaseInQuad, EaseOutQuad, EaseInOutQuad }

	public class TweenParms {
		internal string property;
		internal Vector3 endValue;
		internal EaseType ease = EaseType.EaseOutQuad;

		public TweenParms Prop(string property, Vector3 endValue) {
			this.property = property;
			this.endValue = endValue;
			return this;
		}

		public TweenParms Ease(EaseType ease) {
			this.ease = ease;
			return this;
		}
	}

	public class SequenceParms {
		internal Action onComplete;

		public SequenceParms OnComplete(Action onComplete) {
			this.onComplete = onComplete;
			return this;
		}
	}

	public class Tweener {
		internal object target;
		internal float duration;
		internal TweenParms parms;
		Vector3 startValue;

		// Sets the value at a time from the tween's own start; the first call takes the start value.
		internal void Goto(float time, bool first) {
			// Only a public field is found, and its value must be a Vector3; HOTween itself tweens
			// properties as well as fields, and other value types.
			var member = target.GetType().GetField(parms.property);
			if(first) startValue = (Vector3)member.GetValue(target);
			var t = Math.Min(1f, time / duration);
			switch(parms.ease) {
				case EaseType.EaseInQuad:
					t = t * t;
				break;
				case EaseType.EaseOutQuad:
					t = t * (2 - t);
				break;
				case EaseType.EaseInOutQuad:
					t = t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
				break;
			}
			member.SetValue(target, startValue * (1 - t) + parms.endValue * t);
		}
	}

	public class Sequence {
		class Item {
			public float time;
			public Tweener tween;
			public Action callback;
			public bool started, done;
		}

		List<Item> items = new List<Item>();
		SequenceParms parms;
		internal float duration, elapsed;
		bool completed;

		public Sequence(SequenceParms parms = null) {
			this.parms = parms;
		}

		public void Append(Tweener tween) {
			Insert(duration, tween);
		}

		public void AppendInterval(float interval) {
			duration += interval;
		}

		public void Insert(float time, Tweener tween) {
			Add(new Item { time = time, tween = tween });
			duration = Math.Max(duration, time + tween.duration);
		}

		public void InsertCallback(float time, Action callback) {
			Add(new Item { time = time, callback = callback });
			duration = Math.Max(duration, time);
		}

		// Items stay in time order, so a later tween of the same member is set last.
		void Add(Item item) {
			var index = items.FindIndex(i => i.time > item.time);
			items.Insert(index < 0 ? items.Count : index, item);
		}

		public void Play() {
			HOTween.Play(this);
		}

		internal bool Goto(float time) {
			elapsed = time;
			foreach(var item in items) {
				if(item.done || item.time > time) continue;
				if(item.callback != null) {
					item.done = true;
					item.callback();
				}else {
					item.tween.Goto(time - item.time, !item.started);
					item.started = true;
					item.done = time >= item.time + item.tween.duration;
				}
			}
			if(time < duration || completed) return completed;
			completed = true;
			if(parms != null && parms.onComplete != null) parms.onComplete();
			return true;
		}

		internal void Complete() {
			Goto(Math.Max(duration, elapsed));
		}
	}

	public static class HOTween {
		class Runner : MonoBehaviour {
			void Update() {
				foreach(var sequence in playing.ToArray()) {
					if(playing.Contains(sequence) && sequence.Goto(sequence.elapsed + Time.deltaTime)) playing.Remove(sequence);
				}
			}
		}

		static List<Sequence> playing = new List<Sequence>();
		static Runner runner;

		internal static void Play(Sequence sequence) {
			if(runner == null) {
				runner = new GameObject("HOTween").AddComponent<Runner>();
				UnityEngine.Object.DontDestroyOnLoad(runner.gameObject);
			}
			if(!playing.Contains(sequence)) playing.Add(sequence);
		}

		public static Tweener To(object target, float duration, TweenParms parms) {
			return new Tweener { target = target, duration = duration, parms = parms };
		}

		public static Tweener To(object target, float duration, string property, Vector3 endValue) {
			return To(target, duration, new TweenParms().Prop(property, endValue));
		}

		public static void Complete(Sequence sequence) {
			Kill(sequence);
			sequence.Complete();
		}

		public static void Kill(Sequence sequence) {
			playing.Remove(sequence);
		}
	}
}
