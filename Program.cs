// The start: it does Unity's part. It builds what the game scene and its prefabs hold, then plays
// 60 frames a second and reads a command a line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using PriveLio.SocialAPI;

public static class Program {
	/// <summary>
	/// Each Engine.Frame advances Time by this step; Play turns seconds into a count of these
	/// steps.
	/// </summary>
	const float frameTime = 1 / 60f;
	/// <summary>
	/// Set once from the second command-line argument, so every game started by the new command
	/// keeps the same camera mode.
	/// </summary>
	static bool fitHeight;

	// Loads a fresh level and builds the game scene; molds and prefabs are built inactive, as
	// assets are. FitHeight gives a screen wider than the native 640 x 960.
	public static void LoadGameScene(bool fitHeight = false) {
		// LoadLevel destroys every root object that DontDestroyOnLoad doesn't keep, so everything
		// below is built from nothing on each call.
		Application.LoadLevel("GameScene");

		var cameraObject = Mold("Main Camera");
		// Half the 960-pixel Screen.height, so BMTool.ConvertPixelToWorldLength gives 1 * 480 * 2
		// / 960 = 1 world unit per pixel.
		cameraObject.AddComponent<Camera>().orthographicSize = 480;
		var camera = cameraObject.AddComponent<tk2dCamera>();
		camera.NativeScreenExtents = new Rect { width = 640 };
		camera.ScreenExtents = new Rect { width = fitHeight ? 720 : 640 };
		camera.CurrentResolutionOverride.autoScaleMode = fitHeight ? tk2dCameraResolutionOverride.AutoScaleMode.FitHeight : tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
		cameraObject.SetActive(true);

		// The mold stays inactive: Instantiate copies the public heroMold and obstacleMold fields
		// to each clone, and Lane's Awake, which instantiates heroMold, runs only once a clone is
		// activated.
		var laneMold = Mold("Lane");
		var lane = laneMold.AddComponent<Lane>();
		lane.heroMold = Mold("Hero");
		lane.obstacleMold = Mold("Obstacle");
		var managerObject = Mold("GameManager");
		var manager = managerObject.AddComponent<GameManager>();
		manager.laneMold = laneMold;
		manager.laneParent = new GameObject("Lanes");
		// Activated only after its fields are set, so any Awake or OnEnable it has, sent on
		// activation, sees laneMold and laneParent.
		managerObject.SetActive(true);

		var popup = Mold("GameOverPopup");
		popup.AddComponent<Popup>();
		// Registered under its name, GameOverPopup, which is what Resources.Load looks up; the
		// clips below are found by name the same way.
		Resources.Add(popup.name, popup);
		foreach(var clip in new[] { "blade1", "blade2", "die" }) {
			Resources.Add(clip, new AudioClip { name = clip });
		}

		var menu = Mold("Menu");
		var waterFall = menu.AddComponent<tk2dUIWaterFall>();
		waterFall.side = WATERFALL_SIDE.DOWN;
		// With side DOWN and offset 60, the tests expect item i to end at y -60 * (i + 1).
		waterFall.itemOffset = 60;
		waterFall.items = new GameObject[3];
		for(int i = 0; i < 3; i++) {
			waterFall.items[i] = new GameObject("Item" + i);
			// The tests read each item's collider.enabled, which GameObject.collider finds through
			// this component.
			waterFall.items[i].AddComponent<Collider>();
			var icon = Mold("Icon" + i);
			icon.AddComponent<ChainEffect>();
			icon.SetActive(true);
		}
		menu.SetActive(true);
	}

	/// <summary>
	/// A new GameObject starts active and registered in Engine.objects; deactivating it at once
	/// keeps components added later from getting Awake or OnEnable until SetActive(true).
	/// </summary>
	static GameObject Mold(string name) {
		var mold = new GameObject(name);
		mold.SetActive(false);
		return mold;
	}

	static void StartGame(string difficult) {
		LoadGameScene(fitHeight);
		var manager = GameManager.Instance;
		manager.onChangeScore += (score) => Console.WriteLine("Score " + score);
		manager.onChangeDifficult += (name) => Console.WriteLine("Difficulty " + name);
		// Enum.Parse throws on an unknown name, such as "easy" in lower case; Main's catch prints
		// the message.
		manager.NewGame((DIFFICULT)Enum.Parse(typeof(DIFFICULT), difficult));
	}

	static void Play(float seconds) {
		// Rounds to whole frames: wait 0.5 gives 30 frames, wait 0.01 gives 1 (0.6 rounds up),
		// wait 0.005 gives 0.
		for(int i = 0; i < Math.Round(seconds / frameTime); i++) {
			Engine.Frame(frameTime);
		}
	}

	static void Answer(bool answer) {
		Console.WriteLine("Answer " + answer);
	}

	static void Main(string[] args) {
		fitHeight = args.Length > 1 && args[1] == "FitHeight";
		StartGame(args.Length > 0 ? args[0] : "EASY");
		string line;
		while((line = Console.ReadLine()) != null) {
			// Splits at the first space only, so rest keeps its inner spaces for post and tweet
			// texts; an empty line gives the command "", which reaches default.
			var words = line.Trim().Split(new[] { ' ' }, 2);
			var rest = words.Length > 1 ? words[1] : "";
			try {
				Run(words[0], rest);
			}catch(Exception e) {
				Console.WriteLine("Error: " + e.Message);
			}
		}
	}

	static void Run(string command, string rest) {
		switch(command) {
			case "1": case "2": case "3": case "4": case "5":
				// Alpha1 to Alpha5 are consecutive in KeyCode, so "3" gives Alpha1 + 2 = Alpha3;
				// Input.Press makes the key down only in the next frame, which this one-frame Play
				// runs.
				Input.Press(KeyCode.Alpha1 + (command[0] - '1'));
				Play(frameTime);
			break;
			case "tab":
				Input.Press(KeyCode.Tab);
				Play(frameTime);
			break;
			case "wait":
				Play(float.Parse(rest, CultureInfo.InvariantCulture));
			break;
			case "tap":
				// First throws when no active object has that name, and GetComponent gives null
				// when it has no tk2dUIItem, so the command fails into Main's catch.
				Engine.objects.First(o => o.activeInHierarchy && o.name == rest).GetComponent<tk2dUIItem>().Tap();
			break;
			case "popup":
				// FindObjectOfType gives null when no popup is active, and the call then throws
				// into Main's catch.
				UnityEngine.Object.FindObjectOfType<Popup>().Close((POPUP_RESULT)Enum.Parse(typeof(POPUP_RESULT), rest));
			break;
			case "new":
				StartGame(rest);
			break;
			case "login":
				Boaster.FacebookReadyToPublish(Answer);
			break;
			case "post":
				Boaster.FacebookPost(rest, Answer);
				Play(frameTime);
			break;
			case "feed":
				// Reads key=value pairs joined by ';', as in link=x;name=y; a pair with no '='
				// throws on p[1], and a repeated key throws in ToDictionary.
				Boaster.FacebookPost(rest.Split(';').Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]), new Dictionary<string, string[]>(), Answer);
				Play(frameTime);
			break;
			case "image":
				var words = rest.Split(new[] { ' ' }, 2);
				// The first word names a 64 x 64 texture, or "-" for none; the rest is the
				// message, so "shot.png nice run" sends a texture named shot.png with "nice run".
				Boaster.FacebookPostImage(words[0] == "-" ? null : new Texture2D(64, 64) { name = words[0] }, words.Length > 1 ? words[1] : "", Answer);
				Play(frameTime);
			break;
			case "like":
				Boaster.FacebookLikePage(rest, Answer);
				Play(frameTime);
			break;
			case "tweet":
				Boaster.Twit(rest, Answer);
			break;
			case "show":
				var manager = GameManager.Instance;
				// Prints state, score and play time with two decimals, then each active object's
				// local position and scale as Vector3.ToString gives them.
				Console.WriteLine(manager.GameState + " score " + manager.Score + " time " + manager.PlayTime.ToString("F2", CultureInfo.InvariantCulture));
				foreach(var gameObject in Engine.objects.Where(o => o.activeInHierarchy)) {
					Console.WriteLine("  " + gameObject.name + " " + gameObject.transform.localPosition + " " + gameObject.transform.localScale);
				}
			break;
			default:
				Console.WriteLine("Unknown command: " + command);
			break;
		}
	}
}
