/*
 * Runs one game. NewGame resets score and time, shows a lane count set by the difficulty, and
 * switches to PLAY. Lanes report taps, passed obstacles and crashes: a tap makes the hero jump
 * only during PLAY, each pass adds a point, and a crash ends the game, stores per-difficulty bests
 * and shows a popup 0.7 seconds later. Update maps keys 1 to 5 to lanes and Tab to a restart, and
 * counts play time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PriveLio;

public class GameManager : SingletonMonoBehaviour<GameManager> {
	public GameObject laneMold;
	public GameObject laneParent;
	public Action<int> onChangeScore;
	public Action<string> onChangeDifficult;
	public GAME_STATE GameState {
		get;
		private set;
	}
	public DIFFICULT Difficult {
		get;
		private set;
	}
	public float PlayTime {
		get;
		private set;
	}
	int score;
	public int Score {
		get {
			return score;
		}
		private set {
			// Callbacks fire only on a real change, so resetting a score that is already zero
			// raises none.
			if(score == value) return;
			score = value;
			if(onChangeScore != null)onChangeScore(score);
		}
	}

	List<Lane> lanes = new List<Lane>();
	float screenWidth;

	float _bannerHeight;
	public float BannerHeight {
		get {
			return _bannerHeight;
		}
	}

	tk2dCamera tk2dCam;
	public float offsetX;

	void Awake() {
		tk2dCam = Camera.main.GetComponent<tk2dCamera>();

		screenWidth = tk2dCam.ScreenExtents.width;

		// Half the width gained over the native layout, e.g. 1200 against 1000 gives 100;
		// FitHeight lanes shift left by it.
		offsetX = (tk2dCam.ScreenExtents.width - tk2dCam.NativeScreenExtents.width) * 0.5f;
	}


	void Start() {
		_bannerHeight = BMTool.ConvertPixelToWorldLength(Camera.main, AdMobHelper.GetBannerHeightInPixel());
	}

	void Update() {
		if(Input.GetKeyDown (KeyCode.Alpha1)) {
			OnDownLane(lanes[0]);
		}
		
		if(Input.GetKeyDown (KeyCode.Alpha2)) {
			OnDownLane(lanes[1]);
		}

		if(Input.GetKeyDown (KeyCode.Alpha3) && lanes.Count > 2) {
			OnDownLane(lanes[2]);
		}

		if(Input.GetKeyDown (KeyCode.Alpha4) && lanes.Count > 3) {
			OnDownLane(lanes[3]);
		}

		if(Input.GetKeyDown (KeyCode.Alpha5) && lanes.Count > 4) {
			OnDownLane(lanes[4]);
		}
		
		if(Input.GetKeyDown(KeyCode.Tab)) {
			NewGame(Difficult);
		}
		
		if(GameState == GAME_STATE.PLAY) {
			// True only on the frame whose time crosses a multiple of ten, e.g. 19.98 plus 0.03:
			// 19 gives 9 and 20 gives 0.
			if(((int)PlayTime) % 10 == (10 - 1) && ((int)(PlayTime + Time.deltaTime) % 10) == 0) {
				switch(UnityEngine.Random.Range(0, 2)) {
					case 0:
						Sound.Play("blade1");
					break;
					
					case 1:
						Sound.Play("blade2");
					break;
					default:
						Sound.Play("blade1");
					break;
				}
			}
			PlayTime += Time.deltaTime;
		}
	}

	public void NewGame(DIFFICULT difficult) {
		this.Score = 0;
		PlayTime = 0;
		Difficult = difficult;
		if(onChangeDifficult != null) onChangeDifficult(difficult.ToString());
		switch(difficult) {
			case DIFFICULT.EASY:
				SpawnLane(2);
			break;
			
			case DIFFICULT.NORMAL:
				SpawnLane(3);
			break;
			
			case DIFFICULT.HARD:
				SpawnLane(4);
			break;
			
			case DIFFICULT.HELL:
				SpawnLane(5);
			break;
		}
		
		GameState = GAME_STATE.PLAY;
	}

	public void CancleGame() {
		GameState = GAME_STATE.GAMEOVER;
		foreach(Lane lane in lanes) {
			lane.Stop();
		}

		// Drops a pending popup, so a cancelled game shows none.
		CancelInvoke("ShowPopup");
	}

	void SpawnLane(int spawnCount) {
		// Lanes split the screen evenly, e.g. a width of 960 over 3 lanes gives 320, placing lanes
		// at x 0, 320 and 640.
		var laneWidth = screenWidth / spawnCount;
		
		var count = spawnCount;
		// Only missing lanes are created, and each is subscribed once; existing lanes are reused
		// and extras are hidden below.
		if(count > lanes.Count) {
			count -= lanes.Count;
			for(int i = 0; i < count; i++) {
				var laneObj = (Instantiate(laneMold) as GameObject).GetComponent<Lane>();
				laneObj.transform.parent = laneParent.transform;
				laneObj.onCrashHero += OnCrashHero;
				laneObj.onDownLane += OnDownLane;
				laneObj.onPassObstacle += OnPassObstacle;
				lanes.Add(laneObj);
			}
		}

		for(int i = 0; i < lanes.Count; i++) {
			if(i < spawnCount) {
				lanes[i].gameObject.SetActive(true);
				switch(tk2dCam.CurrentResolutionOverride.autoScaleMode) {
					case tk2dCameraResolutionOverride.AutoScaleMode.FitWidth:
						lanes[i].transform.localPosition = Vector3.right * laneWidth * i;
					break;
					
					case tk2dCameraResolutionOverride.AutoScaleMode.FitHeight:
						var lanePos = (Vector3.right * laneWidth * i);
						lanePos.x -= offsetX;
						lanes[i].transform.localPosition = lanePos;
					break;
				}

				lanes[i].Reset(laneWidth);
			}else {
				lanes[i].gameObject.SetActive(false);
			}
		}
	}

	void OnCrashHero() {
		CancleGame();
		
		if(PlayerPrefs.GetInt("BEST_SCORE_" + Difficult, 0) < Score) {
			PlayerPrefs.SetInt("BEST_SCORE_" + Difficult, Score);
			PlayerPrefs.Save();
		}

		if(PlayerPrefs.GetFloat("BEST_TIME_" + Difficult, 0) < PlayTime) {
			PlayerPrefs.SetFloat("BEST_TIME_" + Difficult, PlayTime);
			PlayerPrefs.Save();

			// The difficulty's enum value indexes the leaderboard list, and time is sent in
			// milliseconds, e.g. 12.345 s as 12345.
			var leaderboardID = Context.SocialPlatformBase.leaderboards[(int)Difficult].id;
			SocialInfoReporter.ReportScore((long)(PlayTime * 1000), leaderboardID);
		}
		
		Sound.Play("die");
		Invoke("ShowPopup", 0.7f);
	}
	
	void ShowPopup() {
		Scene.ShowPopup("GameOverPopup", Difficult, (result) => {
			// Results other than MAIN and RETRY do nothing here.
			switch((POPUP_RESULT)result) {
				case POPUP_RESULT.MAIN:
					Scene.ChangeTo("MenuScene");
				break;
				
				case POPUP_RESULT.RETRY:
					NewGame(Difficult);
				break;
			}
		});
	}

	void OnDownLane(Lane lane) {
		if(GameState != GAME_STATE.PLAY) return;
		
		lane.JumpHero();
	}

	void OnPassObstacle() {
		Score++;
	}
}
