/*
 * Each frame after Reset, counts down a random 1 to 2 s delay, spawns an obstacle at the lane's
 * right edge and slides every obstacle left at speed. It fires onCrashHero or onPassObstacle as an
 * obstacle crosses the hero's x, and drops it once past x 0. Update does nothing until Reset sets
 * running, and Stop halts it and kills a running jump. JumpHero tweens the hero up and back
 * through HOTween, and a press on the lane's tk2dUIItem goes out through onDownLane.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Holoville.HOTween;

/// <summary>
/// One lane: its hero runs in the middle and jumps over obstacles that come from the right edge.
/// Positions are local to the lane, whose floor is y 0 and left edge x 0.
/// </summary>
[RequireComponent(typeof(tk2dUIItem))]
public class Lane : MonoBehaviour {
	public GameObject heroMold;
	public GameObject obstacleMold;
	/// <summary>
	/// World units per second: with a width of 640, an obstacle spawned at 640 reaches a hero at
	/// 320 in 320 / 200 = 1.6 s.
	/// </summary>
	public float speed = 200;
	public float obstacleHeight = 40;
	public float jumpHeight = 100;
	public float jumpTime = 0.3f;
	public Action onCrashHero;
	public Action<Lane> onDownLane;
	public Action onPassObstacle;

	GameObject hero;
	List<GameObject> obstacles = new List<GameObject>();
	float width;
	float spawnTime;
	bool running;
	Sequence jump;

	void Awake() {
		hero = Instantiate(heroMold) as GameObject;
		hero.transform.parent = transform;
		hero.SetActive(true);
		GetComponent<tk2dUIItem>().OnDownUIItem += (item) => {
			if(onDownLane != null) onDownLane(this);
		};
	}

	public void Reset(float width) {
		Stop();
		foreach(var obstacle in obstacles) {
			Destroy(obstacle);
		}
		obstacles.Clear();
		this.width = width;
		// Vector3.right * width * 0.5 has y 0, so this also puts a hero left mid-air by a killed
		// jump back on the floor.
		hero.transform.localPosition = Vector3.right * width * 0.5f;
		spawnTime = UnityEngine.Random.Range(1f, 2f);
		running = true;
	}

	void Update() {
		if(!running) return;

		spawnTime -= Time.deltaTime;
		if(spawnTime <= 0) {
			spawnTime = UnityEngine.Random.Range(1f, 2f);
			var obstacle = Instantiate(obstacleMold) as GameObject;
			obstacle.transform.parent = transform;
			obstacle.transform.localPosition = Vector3.right * width;
			obstacle.SetActive(true);
			obstacles.Add(obstacle);
		}

		var heroPos = hero.transform.localPosition;
		// Iterates a copy, because passed obstacles are removed from the list inside the loop.
		foreach(var obstacle in obstacles.ToArray()) {
			// A crash stops every lane, this one included, and all stay put.
			if(!running) return;
			var pos = obstacle.transform.localPosition;
			var x = pos.x - speed * Time.deltaTime;
			obstacle.transform.localPosition = new Vector3(x, pos.y, pos.z);
			// Old and new x together catch the crossing in one frame, however large the step (3.33
			// units a frame at 200 units/s and 1/60 s), so each obstacle reports at most once.
			if(pos.x > heroPos.x && x <= heroPos.x) {
				if(heroPos.y < obstacleHeight) {
					if(onCrashHero != null) onCrashHero();
				}else {
					if(onPassObstacle != null) onPassObstacle();
				}
			}
			if(x < 0) {
				obstacles.Remove(obstacle);
				Destroy(obstacle);
			}
		}
	}

	public void JumpHero() {
		// A press during a jump is ignored; the OnComplete callback clears jump when the sequence
		// ends.
		if(jump != null) return;

		var floorPos = hero.transform.localPosition;
		var topPos = floorPos;
		topPos.y += jumpHeight;
		jump = new Sequence(new SequenceParms().OnComplete(() => {
			jump = null;
		}));
		// Up with an ease-out, then down with an ease-in, each jumpTime long, so a jump lasts 0.6
		// s by default.
		jump.Append(HOTween.To(hero.transform, jumpTime, new TweenParms().Prop("localPosition", topPos).Ease(EaseType.EaseOutQuad)));
		jump.Append(HOTween.To(hero.transform, jumpTime, new TweenParms().Prop("localPosition", floorPos).Ease(EaseType.EaseInQuad)));
		jump.Play();
	}

	public void Stop() {
		running = false;
		// Kill drops the sequence without completing it, so OnComplete never runs and jump must be
		// cleared here.
		if(jump != null) HOTween.Kill(jump);
		jump = null;
	}
}
