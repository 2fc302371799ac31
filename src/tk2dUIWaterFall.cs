/*
 * Turns a tk2d button into a toggle that slides a row of items out to one side and back. Each
 * click flips IsOpened, and its setter runs Flow. Opening places item i at i offsets from this
 * object and moves it one offset further, showing each item as its tween starts and enabling
 * colliders when all tweens finish. Closing runs in reverse, disabling colliders at once and
 * hiding each item as its tween ends. Enabling or disabling snaps everything closed.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

[RequireComponent(typeof(tk2dUIItem))]
public class tk2dUIWaterFall : MonoBehaviour {
	public float itemOffset;
	public GameObject[] items;
	public WATERFALL_SIDE side;
	private tk2dUIItem button;
	Sequence seq;
	bool isOpened;
	public bool IsOpened {
		get {
			return isOpened;
		}
		private set {
			if(isOpened == value) return;
			isOpened = value;
			if(isOpened) {
				Flow(false);
			}else {
				Flow(true);
			}
		}
	}
	void Awake() {
		button = GetComponent<tk2dUIItem>();
	}

	void OnEnable() {
		button.OnUpUIItem += OnUp;
		Reset();
	}

	void OnDisable() {
		button.OnUpUIItem -= OnUp;
		Reset();
	}

	void OnUp(tk2dUIItem item) {
		IsOpened = !IsOpened;
	}

	/// <summary>
	/// Closes at once, killing any running tween. Items go back to this object's local position,
	/// hidden and unclickable.
	/// </summary>
	void Reset() {
		if(seq != null) HOTween.Kill(seq);
		// The field is set directly so the setter does not start a closing Flow.
		isOpened = false;
		ExcuteForeach((int index, GameObject item) => {
			item.transform.localPosition = transform.localPosition;
			if(item.collider != null)item.collider.enabled = false;
			item.SetActive(false);
		});
	}

	void ExcuteForeach(Action<int, GameObject> action, bool isReverse = false) {
		for(int i = 0; i < items.Length; i++) {
			// When reversed, i walks the items from last to first.
			int targetIndex = isReverse ? items.Length - (i + 1) : i;
			if(action != null) action(targetIndex, items[targetIndex]);
		}
	}

	void Flow(bool isReverse) {
		if(seq != null) HOTween.Kill(seq);

		if(isReverse) {
			seq = new Sequence();
			ExcuteForeach((int index, GameObject item) => {
				if(item.collider != null)item.collider.enabled = false;
				var tarPos = GetReversePos(index);
				seq.Append(HOTween.To(item.transform, 0.1f, "localPosition", tarPos));
				// Items run last to first, so an item's tween ends at 0.1 times (Length minus
				// index); with 3 items, item 2 hides at 0.1 and item 0 at 0.3.
				seq.InsertCallback(0.1f * (items.Length - index), ()=> { item.SetActive(false); });
			}, true);
		}else {
			// Colliders come back only when the full sequence completes; a click that kills it
			// midway leaves them off.
			seq = new Sequence(new SequenceParms().OnComplete(() =>{
				ExcuteForeach((int index, GameObject item) => {
					if(item.collider != null)item.collider.enabled = true;
				});
			}));

			ExcuteForeach((int index, GameObject item) => {
				var startPos = GetItemStartPos(index);
				item.transform.localPosition = startPos;
				var endPos = GetItemEndPos(startPos);
				seq.Append(HOTween.To(item.transform, 0.1f, "localPosition", endPos));
				seq.InsertCallback(0.1f * index, ()=> { item.SetActive(true); });
			});
		}
		seq.Play();
	}

	Vector3 GetReversePos(int index) {
		Vector3 reversePos = transform.localPosition;

		switch(side) {
			case WATERFALL_SIDE.DOWN:
				// Item k returns to k minus 1 offsets, e.g. with offset 10 and DOWN, item 2,
				// opened at y minus 30, closes to y minus 10, and items 0 and 1 close to y.
				if(index > 0) reversePos.y -= itemOffset * (index - 1);
			break;
			case WATERFALL_SIDE.UP:
				if(index > 0) reversePos.y += itemOffset * (index - 1);
			break;
			case WATERFALL_SIDE.LEFT:
				if(index > 0) reversePos.x -= itemOffset * (index - 1);
			break;
			case WATERFALL_SIDE.RIGHT:
				if(index > 0) reversePos.x += itemOffset * (index - 1);
			break;
		}

		return reversePos;
	}

	Vector3 GetItemStartPos(int index) {
		Vector3 startPos = transform.localPosition;

		switch(side) {
			case WATERFALL_SIDE.DOWN:
				startPos.y -= itemOffset * index;
			break;
			case WATERFALL_SIDE.UP:
				startPos.y += itemOffset * index;
			break;
			case WATERFALL_SIDE.LEFT:
				startPos.x -= itemOffset * index;
			break;
			case WATERFALL_SIDE.RIGHT:
				startPos.x += itemOffset * index;
			break;
		}

		return startPos;
	}

	Vector3 GetItemEndPos(Vector3 pos) {
		Vector3 endPos = pos;
		
		switch(side) {
			case WATERFALL_SIDE.DOWN:
				endPos.y -= itemOffset;
			break;
			case WATERFALL_SIDE.UP:
				endPos.y += itemOffset;
			break;
			case WATERFALL_SIDE.LEFT:
				endPos.x -= itemOffset;
			break;
			case WATERFALL_SIDE.RIGHT:
				endPos.x += itemOffset;
			break;
		}

		return endPos;
	}
}
