/*
 * Plays a squash, stretch and hop on this object, taking turns with other instances. Each enabled
 * instance polls every 1 to 2 seconds and starts only when no instance is playing and it was not
 * the last to play, using the static nowShowing and prevEffect fields.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class ChainEffect : MonoBehaviour {
	private bool _stopedShow = true;
	private bool StopedShow {
		get {
			return _stopedShow;
		}
		set {
			// Equal values return early, so enabling again never starts a second polling
			// coroutine.
			if(_stopedShow == value) return;
			_stopedShow = value;
			if(!_stopedShow){
				StartCoroutine(CoShowEffect());
			}
		}
	}

	Sequence seq;
	public void StartEffect() {
		// Completing the old sequence snaps the transform back to its resting values before they
		// are read as the start.
		if(seq != null)HOTween.Complete(seq);

		var startPos = transform.localPosition;
		var endPos = startPos;
		endPos.y += 0.5f;

		seq = new Sequence(new SequenceParms().OnComplete(()=>{
			prevEffect = this;
			nowShowing = false;
		}));

		var tParam = new TweenParms().Prop("localScale", new Vector3(1.1f, 0.9f, 1f)).Ease(EaseType.EaseInQuad);
		seq.Append(HOTween.To(transform, 0.5f, tParam));

		tParam = new TweenParms().Prop("localScale", new Vector3(0.9f, 1.1f, 1f)).Ease(EaseType.EaseOutQuad);
		seq.Append(HOTween.To(transform, 0.3f, tParam));
		tParam = new TweenParms().Prop("localPosition", endPos).Ease(EaseType.EaseInOutQuad);
		seq.Insert(0.5f, HOTween.To(transform, 0.3f, tParam));

		tParam = new TweenParms().Prop("localPosition", startPos).Ease(EaseType.EaseInQuad);
		seq.Append(HOTween.To(transform, 0.3f, tParam));

		tParam = new TweenParms().Prop("localScale", new Vector3(1.05f, 0.95f, 1f)).Ease(EaseType.EaseOutQuad);
		seq.Append(HOTween.To(transform, 0.2f, tParam));
		tParam = new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutQuad);
		seq.Append(HOTween.To(transform, 0.2f, tParam));

		// The tweens end at 1.5 seconds, so this pause makes a turn last 2.5 seconds before
		// OnComplete frees it.
		seq.AppendInterval(1);
		seq.Play();

		nowShowing = true;
	}

	void OnEnable() {
		StopedShow = false;
	}

	void OnDisable() {
		StopedShow = true;
		if(seq != null)HOTween.Complete(seq);
	}

	IEnumerator CoShowEffect() {
		while(!StopedShow) {
			yield return new WaitForSeconds(Random.Range(1f, 2f));
			if(!nowShowing && prevEffect != this) {
				StartEffect();
			}
		}
	}

	static bool nowShowing;
	static ChainEffect prevEffect;
}
