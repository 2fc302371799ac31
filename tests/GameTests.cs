/*
 * Tests a lane-jumping game by driving its scene frame by frame. Each test's constructor sends
 * console output to a fresh StringWriter, loads the game scene and takes the GameManager
 * singleton. Each test then steps the engine at 60 frames per second, feeding key presses and lane
 * taps. It checks active clones by name, PlayerPrefs records and the console text for sounds,
 * score reports and level loads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	StringWriter output = new StringWriter();
	GameManager manager;

	public GameTests() {
		Console.SetOut(output);
		Program.LoadGameScene();
		manager = GameManager.Instance;
	}

	/// <summary>
	/// Steps round(seconds × 60) frames of 1/60 s. For example, 0.65 s is 39 frames and 9.9 s is
	/// 594 frames.
	/// </summary>
	internal static void Play(float seconds) {
		for(int i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame(1 / 60f);
	}

	/// <summary>
	/// Pooled clones that are deactivated keep their name, so this filter on activeInHierarchy
	/// counts only the objects in use.
	/// </summary>
	internal static List<GameObject> Active(string name) {
		return Engine.objects.Where(o => o.activeInHierarchy && o.name == name).ToList();
	}

	/// <summary>
	/// The 600-frame cap stops a run that never crashes after ten simulated seconds.
	/// </summary>
	void PlayUntilCrash() {
		for(int i = 0; i < 600 && manager.GameState == GAME_STATE.PLAY; i++) Engine.Frame(1 / 60f);
	}

	[Fact]
	public void NewGameLaysOutPooledLanes() {
		string announced = null;
		manager.onChangeDifficult += (name) => announced = name;
		// Lane count is (int)difficult + 2, and going from most to fewest lanes checks that unused
		// pooled lanes drop out. A value of 1 gives three lanes 213.33 wide, at x 0, 213.33 and
		// 426.67, with each hero centred at 106.67.
		foreach(var difficult in new[] { DIFFICULT.HELL, DIFFICULT.HARD, DIFFICULT.NORMAL, DIFFICULT.EASY }) {
			manager.NewGame(difficult);
			var width = 640f / ((int)difficult + 2);
			Assert.Equal(difficult.ToString(), announced);
			Assert.Equal(Enumerable.Range(0, (int)difficult + 2).Select(i => i * width), Active("Lane(Clone)").Select(l => l.transform.localPosition.x));
			Assert.All(Active("Hero(Clone)"), (hero) => Assert.Equal(width / 2, hero.transform.localPosition.x));
		}

		// After this reload, NORMAL's three lanes are spaced 240 apart starting at -40, instead of
		// 640/3 apart from 0.
		Program.LoadGameScene(true);
		GameManager.Instance.NewGame(DIFFICULT.NORMAL);
		Assert.Equal(new[] { -40f, 200, 440 }, Active("Lane(Clone)").Select(l => l.transform.localPosition.x));
	}

	[Fact]
	public void KeysAndTapsJumpOnlyWhilePlaying() {
		manager.NewGame(DIFFICULT.EASY);
		// Alpha2 lifts only the second lane's hero, and a tap on a lane's tk2dUIItem does the same
		// for that lane.
		Input.Press(KeyCode.Alpha2);
		Play(0.2f);
		var heroes = Active("Hero(Clone)");
		Assert.Equal(0, heroes[0].transform.localPosition.y);
		Assert.True(heroes[1].transform.localPosition.y > 50);

		Active("Lane(Clone)")[0].GetComponent<tk2dUIItem>().Tap();
		Play(0.2f);
		Assert.True(heroes[0].transform.localPosition.y > 50);

		// Once the game is cancelled, neither taps nor keys move a hero.
		manager.CancleGame();
		var stopped = heroes[0].transform.localPosition;
		Active("Lane(Clone)")[0].GetComponent<tk2dUIItem>().Tap();
		Input.Press(KeyCode.Alpha1);
		Play(0.5f);
		Assert.Equal(stopped, heroes[0].transform.localPosition);
	}

	[Fact]
	public void ClearedObstaclesScoreAndAMissCrashes() {
		PlayerPrefs.SetInt("BEST_SCORE_EASY", 0);
		manager.NewGame(DIFFICULT.EASY);
		for(int i = 0; i < 300; i++) {
			foreach(var obstacle in Active("Obstacle(Clone)")) {
				var x = obstacle.transform.localPosition.x;
				// Jumps in the obstacle's lane while the obstacle is between x 160 and 200. A lane
				// whose parent sits at x 0 maps to Alpha1, and any other lane maps to Alpha2.
				if(x > 160 && x < 200) Input.Press(obstacle.transform.parent.localPosition.x == 0 ? KeyCode.Alpha1 : KeyCode.Alpha2);
			}
			Engine.Frame(1 / 60f);
		}
		Assert.Equal(GAME_STATE.PLAY, manager.GameState);
		Assert.True(manager.Score >= 2);

		// With no more presses the hero crashes. The best score was reset to 0, so the final score
		// is stored as the record.
		PlayUntilCrash();
		Assert.Equal(GAME_STATE.GAMEOVER, manager.GameState);
		Assert.Equal(manager.Score, PlayerPrefs.GetInt("BEST_SCORE_EASY", 0));
	}

	[Fact]
	public void PlayTimeRunsAndSoundsEveryTenSeconds() {
		// Zero obstacle height on the lane template lets the run pass ten seconds with no input.
		// At 594 frames there is no sound yet, and by 606 frames (10.1 s) the blade sound has
		// played once.
		manager.laneMold.GetComponent<Lane>().obstacleHeight = 0;
		manager.NewGame(DIFFICULT.EASY);
		Play(9.9f);
		Assert.DoesNotContain("Sound blade", output.ToString());
		Play(0.2f);
		Assert.Equal(10.1f, manager.PlayTime, 0.01f);
		Assert.Single(output.ToString().Split('\n'), (line) => line.StartsWith("Sound blade"));
	}

	[Fact]
	public void CrashKeepsRecordsThenThePopupRetriesOrGoesToTheMenu() {
		// A zeroed record makes any crash time a new best. It is reported in milliseconds, for
		// example 3.2 s becomes 3200.
		PlayerPrefs.SetFloat("BEST_TIME_HARD", 0);
		manager.NewGame(DIFFICULT.HARD);
		PlayUntilCrash();
		var obstacles = Active("Obstacle(Clone)").Select(o => o.transform.localPosition).ToList();
		Assert.Equal(manager.PlayTime, PlayerPrefs.GetFloat("BEST_TIME_HARD", 0));
		Assert.Contains("ReportScore " + (long)(manager.PlayTime * 1000) + " to best_time_hard", output.ToString());
		Assert.Contains("Sound die", output.ToString());
		// For 0.65 s after the crash the obstacles stay frozen and no popup shows. By 0.75 s the
		// popup is open, carrying the difficulty.
		Play(0.65f);
		Assert.Equal(obstacles, Active("Obstacle(Clone)").Select(o => o.transform.localPosition));
		Assert.Null(UnityEngine.Object.FindObjectOfType<Popup>());
		Play(0.1f);
		Assert.Equal(DIFFICULT.HARD, UnityEngine.Object.FindObjectOfType<Popup>().param);

		UnityEngine.Object.FindObjectOfType<Popup>().Close(POPUP_RESULT.RETRY);
		Assert.Equal(GAME_STATE.PLAY, manager.GameState);
		Assert.Equal(4, Active("Lane(Clone)").Count);
		// A record of 100 s beats this run, so nothing is saved or reported.
		PlayerPrefs.SetFloat("BEST_TIME_HARD", 100);
		output.GetStringBuilder().Clear();
		PlayUntilCrash();
		Play(0.75f);
		Assert.Equal(100, PlayerPrefs.GetFloat("BEST_TIME_HARD", 0));
		Assert.DoesNotContain("ReportScore", output.ToString());

		UnityEngine.Object.FindObjectOfType<Popup>().Close(POPUP_RESULT.MAIN);
		Assert.Contains("LoadLevel MenuScene", output.ToString());
		Assert.Null(UnityEngine.Object.FindObjectOfType<GameManager>());
	}

	[Fact]
	public void TabRestartsAndCancelDropsAWaitingPopup() {
		manager.NewGame(DIFFICULT.NORMAL);
		PlayUntilCrash();
		// Cancelling during the delay before the popup drops the popup.
		manager.CancleGame();
		Play(1);
		Assert.Null(UnityEngine.Object.FindObjectOfType<Popup>());

		Input.Press(KeyCode.Tab);
		Play(0.5f);
		Assert.Equal(GAME_STATE.PLAY, manager.GameState);
		Assert.Equal(DIFFICULT.NORMAL, manager.Difficult);
		// Tab restarts the same difficulty with play time counted from the restart.
		Assert.Equal(0.5f, manager.PlayTime, 0.02f);
	}

	[Fact]
	public void BannerHeightIsInWorldUnits() {
		Play(0.1f);
		Assert.Equal(100, manager.BannerHeight);
	}
}
