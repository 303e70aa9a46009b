/*
 * Drives the game from typed text: Run reads lines, and Execute turns each into input for the game
 * (mouse position and button, a key, a tilt, a pause, network reachability or keyboard text), then
 * steps the host by fixed frames, so game time moves only when a command asks. A touch is a press
 * frame, evenly spaced move frames and a release frame. Show and Press share one view of the
 * screen: Shown lists the screens, Texts and Buttons walk their text meshes and colliders, and
 * ScreenPoint projects world points through the UI or main camera. Errors the host collected and
 * the subscribed game events are printed to the same output between commands.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The device around the game: reads typed commands, turns them into touches, keys and frames
	/// (1/30 s each, only as commands ask) and prints what it did and what the game did.
	/// </summary>
	public class CommandLoop : System.IDisposable
	{
		/// <summary>
		/// Printed after any line Execute cannot match, including a known command with the wrong
		/// arguments, since each such case breaks out to the shared fallback.
		/// </summary>
		const string Help = "commands: frames N | tap | swipe left|right|up|down | drag X1 Y1 X2 Y2 | press <object> <Action> | type <text> | back | pause | resume | tilt X | offline | online | show | quit";

		readonly Scene scene;
		readonly TextWriter output;
		/// <summary>
		/// Index into Host.errors of the first error not yet printed; it only grows, so each error
		/// is printed once even over several Run calls on the same loop.
		/// </summary>
		int errorsReported;

		/// <summary>
		/// Runs typed commands on a built scene until quit or the end of input.
		/// </summary>
		public static void Run(Scene scene, TextReader input, TextWriter output)
		{
			// The using block runs Dispose even when a command throws, so the handlers leave the
			// static events.
			using (CommandLoop loop = new CommandLoop(scene, output))
			{
				loop.Run(input);
			}
		}

		/// <summary>
		/// Game events are printed from here on until Dispose.
		/// </summary>
		public CommandLoop(Scene scene, TextWriter output)
		{
			this.scene = scene;
			this.output = output;
			// The handlers are attached to static events, so they stay attached until Dispose
			// runs.
			Subscribe(true);
		}

		public void Dispose()
		{
			Subscribe(false);
		}

		/// <summary>
		/// Runs commands, one a line, until quit, the game quitting or the end of input.
		/// </summary>
		public void Run(TextReader input)
		{
			// Prints errors recorded before the first command, such as those from building and
			// starting the scene.
			ReportErrors();
			string line;
			while ((line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0)
				{
					continue;
				}
				bool go = Execute(line);
				// Errors thrown during this command's frames are printed right after its own
				// output and before the quit checks.
				ReportErrors();
				if (!go)
				{
					break;
				}
				// Checked after each command because a pressed button can make the game quit; the
				// loop then stops even if input remains.
				if (Application.quitRequested)
				{
					output.WriteLine("the game has quit");
					break;
				}
			}
			// Unity writes the prefs when the app quits.
			PlayerPrefs.Save();
		}

		/// <summary>
		/// One command; false for quit.
		/// </summary>
		public bool Execute(string line)
		{
			// A null separator splits on any whitespace and drops empty entries, so "frames   5"
			// gives two words; the trimmed line is not empty, so words[0] exists.
			string[] words = line.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
			switch (words[0])
			{
			case "frames":
				int count;
				// "frames 0" runs no frame but still prints the clock and counters.
				if (words.Length == 2 && int.TryParse(words[1], out count) && count >= 0)
				{
					Frames(count);
					output.WriteLine("frames " + count + ": " + Clock() + ", run coins " + scene.control.CoinsCollected + ", distance " + scene.control.DistanceTravelled);
					return true;
				}
				break;
			case "tap":
				if (words.Length == 1)
				{
					Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
					output.WriteLine("tap at " + Pixel(centre));
					// With no move frames a tap is two frames: down and up at the same pixel.
					Touch(centre, centre, 0);
					return true;
				}
				break;
			case "swipe":
				Vector3 way;
				if (words.Length == 2 && Way(words[1], out way))
				{
					Vector3 from = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
					// The swipe covers a quarter of the screen height from the centre; on an
					// 800-pixel-high screen, "swipe up" goes from y = 400 to y = 600 over four
					// move frames, six frames in all.
					Vector3 to = from + way * (Screen.height / 4f);
					output.WriteLine("swipe " + words[1] + " from " + Pixel(from) + " to " + Pixel(to));
					Touch(from, to, 4);
					return true;
				}
				break;
			case "drag":
				float[] p = new float[4];
				// TryParse writes straight into p[i]; All stops at the first failure, and the case
				// then falls through to the help line.
				if (words.Length == 5 && Enumerable.Range(0, 4).All(i => float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out p[i])))
				{
					output.WriteLine("drag from " + Pixel(new Vector3(p[0], p[1], 0f)) + " to " + Pixel(new Vector3(p[2], p[3], 0f)));
					Touch(new Vector3(p[0], p[1], 0f), new Vector3(p[2], p[3], 0f), 8);
					return true;
				}
				break;
			case "press":
				if (words.Length == 3)
				{
					Press(words[1], words[2]);
					return true;
				}
				break;
			case "type":
				if (words.Length >= 2)
				{
					// Takes everything after the first space, keeping inner spaces: "type hello
					// world" gives "hello world". The text is typed even when no keyboard is open;
					// only the message differs.
					string text = line.Substring(line.IndexOf(' ') + 1).Trim();
					output.WriteLine(TouchScreenKeyboard.visible ? "typed \"" + text + "\" on the keyboard" : "type: no keyboard is open");
					TouchScreenKeyboard.Type(text);
					Frames(1);
					return true;
				}
				break;
			case "back":
				output.WriteLine("back (Escape)");
				Input.PressKey(KeyCode.Escape);
				Frames(1);
				return true;
			case "pause":
			case "resume":
				output.WriteLine(words[0] == "pause" ? "the app goes to the background" : "the app comes back");
				// Both words share one case; the word chosen sets the pause flag.
				Host.Pause(words[0] == "pause");
				Frames(1);
				return true;
			case "tilt":
				float tilt;
				// Only tilts from -1 to 1 are accepted; no frame runs, so the tilt takes effect in
				// the next frames another command runs.
				if (words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out tilt) && Mathf.Abs(tilt) <= 1f)
				{
					output.WriteLine("the device tilts sideways by " + tilt.ToString(CultureInfo.InvariantCulture));
					Input.Tilt(tilt);
					return true;
				}
				break;
			case "offline":
			case "online":
				output.WriteLine(words[0] == "offline" ? "the device goes off the network" : "the device is back on the network");
				// Only reachability changes; no frame runs here.
				Application.internetReachability = words[0] == "offline" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				return true;
			case "show":
				Show();
				return true;
			case "quit":
				output.WriteLine("quit");
				return false;
			}
			// Returns true so a bad line never ends the loop.
			output.WriteLine("? " + line + " -- " + Help);
			return true;
		}

		void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				// Each step advances the game by SceneBuilder.FrameTime, the same for every
				// command.
				Host.Frame(SceneBuilder.FrameTime);
			}
		}

		/// <summary>
		/// A finger down at from, moved to to over moveFrames frames, then lifted.
		/// </summary>
		void Touch(Vector3 from, Vector3 to, int moveFrames)
		{
			// The position is set before the button goes down, so the press frame already sees the
			// finger at from.
			Input.mousePosition = from;
			Input.SetMouseButton(true);
			Frames(1);
			for (int i = 1; i <= moveFrames; i++)
			{
				// i / moveFrames reaches 1 on the last move frame (four frames give 0.25, 0.5,
				// 0.75, 1); with zero move frames the loop never runs, so there is no division by
				// zero.
				Input.mousePosition = Vector3.Lerp(from, to, (float)i / moveFrames);
				Frames(1);
			}
			Input.mousePosition = to;
			Input.SetMouseButton(false);
			Frames(1);
		}

		/// <summary>
		/// Directions in pixel space, y up; an unknown name returns false and zero.
		/// </summary>
		static bool Way(string name, out Vector3 way)
		{
			switch (name)
			{
			case "left":
				way = new Vector3(-1f, 0f, 0f);
				return true;
			case "right":
				way = new Vector3(1f, 0f, 0f);
				return true;
			case "up":
				way = new Vector3(0f, 1f, 0f);
				return true;
			case "down":
				way = new Vector3(0f, -1f, 0f);
				return true;
			}
			way = Vector3.zero;
			return false;
		}

		/// <summary>
		/// What a scene button does: SendMessage of its action to the object, only for a button that
		/// show lists now, as a finger reaches only those.
		/// </summary>
		void Press(string name, string action)
		{
			List<GameObject> shown = Shown();
			// Only active shown screens are searched, and the first match wins, so a receiver and
			// action found on two screens go to the one earlier in scene.screens; the popup comes
			// last.
			GameObject target = shown.Where(s => s != null && s.activeInHierarchy).SelectMany(s => Buttons(s, shown)).Where(b => b.receiver.name == name && b.action == action).Select(b => b.receiver).FirstOrDefault();
			if (target == null)
			{
				output.WriteLine("press: no " + name + " " + action + " on screen");
			}
			else
			{
				output.WriteLine("press " + name + " " + action);
				// SendMessage calls the method named by the action on the receiver's components,
				// then one frame lets the game react.
				target.SendMessage(action);
				Frames(1);
			}
		}

		/// <summary>
		/// The screens that are up, with their texts and what can be pressed on them, then the
		/// counters.
		/// </summary>
		void Show()
		{
			output.WriteLine("screen at " + Clock() + ":");
			List<GameObject> shown = Shown();
			foreach (GameObject screen in shown)
			{
				if (screen != null && screen.activeInHierarchy)
				{
					output.WriteLine("  " + screen.name + Texts(screen, shown));
					// Distinct drops repeated receiver, action and pixel triples, such as two
					// colliders of one touchable with the same centre.
					string buttons = string.Join(", ", Buttons(screen, shown).Select(b => b.receiver.name + " " + b.action + " @" + b.at).Distinct());
					if (buttons.Length > 0)
					{
						output.WriteLine("    press: " + buttons);
					}
					if (screen == scene.control.orderMinigame.wordGroup.gameObject)
					{
						OrderMinigameWordGroup group = scene.control.orderMinigame.wordGroup;
						// Only slots whose unordered word is still active are listed, pairing word
						// i with slot i for a drag.
						IEnumerable<int> shownWords = Enumerable.Range(0, group.slots.Length).Where(i => group.unorderedWords[i].gameObject.activeSelf);
						output.WriteLine("    drop word i on slot i: " + string.Join(", ", shownWords.Select(i => "Slot" + i + " @" + Pixel(ScreenPoint(group.slots[i].position)))));
					}
				}
			}
			// The road is described only while the game UI is up.
			if (scene.ui.gameUI.activeInHierarchy)
			{
				output.WriteLine("  road ahead:" + Ahead());
			}
			output.WriteLine("  coins " + PlayerInfo.Coins + " | run coins " + scene.control.CoinsCollected + " | distance " + scene.control.DistanceTravelled + " | level " + PlayerInfo.Level + " | lives " + Powerups.ExtraLives);
		}

		/// <summary>
		/// The listed screens and the open popup.
		/// </summary>
		List<GameObject> Shown()
		{
			// A copy, so adding the popup leaves scene.screens unchanged.
			List<GameObject> shown = new List<GameObject>(scene.screens);
			if (Popup.instance != null)
			{
				shown.Add(Popup.instance.gameObject);
			}
			return shown;
		}

		/// <summary>
		/// What the main camera shows in front of the runner (the road ahead is always +z): runner's
		/// lane, obstacles, holes, turns and power-up coins with their lane and distance.
		/// </summary>
		string Ahead()
		{
			float x = scene.control.cap.anchor.position.x;
			List<KeyValuePair<float, string>> seen = new List<KeyValuePair<float, string>>();
			foreach (Obstacle obstacle in Object.FindObjectsOfType<Obstacle>())
			{
				// "(Clone)" is stripped from the names of pooled copies; obstacles get a lane,
				// while road triggers and turns span the road.
				Sight(seen, obstacle.transform.position, obstacle.name.Replace("(Clone)", ""), true);
			}
			foreach (RoadObstacleTrigger trigger in Object.FindObjectsOfType<RoadObstacleTrigger>())
			{
				Sight(seen, trigger.transform.position, trigger.name.Replace("(Clone)", "") + " (all lanes)", false);
			}
			foreach (TurnRoadSegment turn in Object.FindObjectsOfType<TurnRoadSegment>())
			{
				Sight(seen, turn.turningPoint.position, "turn" + (turn.CanTurnLeft() ? " left" : "") + (turn.CanTurnRight() ? " right" : "") + (turn.IsFinal() ? "" : " straight"), false);
			}
			foreach (MinigameTextSet set in Object.FindObjectsOfType<MinigameTextSet>())
			{
				foreach (TextMesh word in set.wordDisplays)
				{
					if (word.gameObject.activeInHierarchy)
					{
						Sight(seen, word.transform.position, "word \"" + word.text + "\"", true);
					}
				}
			}
			foreach (Coin coin in Object.FindObjectsOfType<Coin>())
			{
				// Normal coins are left out, and a special coin whose collider is disabled does
				// not count as seen.
				if (coin.type != Coin.Type.Normal && coin.collider.enabled)
				{
					Sight(seen, coin.transform.position, coin.type + " coin", true);
				}
			}
			// Sorted by z, nearest first.
			seen.Sort((a, b) => a.Key.CompareTo(b.Key));
			return " runner in lane " + Lane(x) + ";" + string.Join(",", seen.Select(s => " " + s.Value));
		}

		static void Sight(List<KeyValuePair<float, string>> seen, Vector3 p, string what, bool lane)
		{
			// Only points ahead of the runner, within 150 units, and within 25 units of the road's
			// middle are listed.
			if (p.z > 0f && p.z < 150f && Mathf.Abs(p.x) < 25f)
			{
				seen.Add(new KeyValuePair<float, string>(p.z, what + (lane ? " in lane " + Lane(p.x) : "") + " at " + p.z.ToString("0", CultureInfo.InvariantCulture)));
			}
		}

		static string Lane(float x)
		{
			// The limits lie halfway between the lanes at -10, 0 and 10; for example x = 7 counts
			// as right.
			return x < -5f ? "left" : x > 5f ? "right" : "middle";
		}

		/// <summary>
		/// The nearest listed screen above t (t itself included).
		/// </summary>
		static GameObject ScreenOf(Transform t, List<GameObject> screens)
		{
			// Walks from t up to the root and returns the first listed screen, so a screen nested
			// in another claims its own children and they are not listed twice.
			for (; t != null; t = t.parent)
			{
				if (screens.Contains(t.gameObject))
				{
					return t.gameObject;
				}
			}
			return null;
		}

		string Texts(GameObject screen, List<GameObject> screens)
		{
			string texts = "";
			foreach (TextMesh mesh in screen.GetComponentsInChildren<TextMesh>(false))
			{
				ShadowedTextMesh shadowed = mesh.transform.parent == null ? null : mesh.transform.parent.GetComponent<ShadowedTextMesh>();
				// Meshes named "Shadow", empty texts, texts of nested screens and texts projected
				// off screen are skipped; a mesh under a ShadowedTextMesh is shown by its parent's
				// name.
				if (mesh.name != "Shadow" && mesh.text.Length > 0 && ScreenOf(mesh.transform, screens) == screen && OnScreen(mesh.transform.position))
				{
					texts += " " + (shadowed != null ? shadowed.name : mesh.name) + "=\"" + mesh.text.Replace("\n", " ") + "\"";
				}
			}
			return texts.Length > 0 ? ":" + texts : "";
		}

		/// <summary>
		/// Each active button as the object that receives its action (found upwards as the touch
		/// control does) and the action, each touch area as its object and OnTouchUp, with the pixel
		/// where a finger meets it.
		/// </summary>
		List<(GameObject receiver, string action, string at)> Buttons(GameObject screen, List<GameObject> screens)
		{
			List<(GameObject receiver, string action, string at)> found = new List<(GameObject receiver, string action, string at)>();
			foreach (Collider collider in screen.GetComponentsInChildren<Collider>(false))
			{
				// Skips disabled colliders, colliders of a nested screen and those whose centre
				// projects off screen.
				if (!collider.enabled || ScreenOf(collider.transform, screens) != screen || !OnScreen(collider.bounds.center))
				{
					continue;
				}
				string at = Pixel(ScreenPoint(collider.bounds.center));
				// A Touchable found upwards takes precedence over named actions.
				Touchable touchable = TouchableOf(collider.transform);
				if (touchable != null)
				{
					found.Add((touchable.gameObject, "OnTouchUp", at));
					continue;
				}
				for (Transform t = collider.transform; t != null; t = t.parent)
				{
					// Otherwise the collider's name is the action, sent to the nearest object
					// upwards with a behaviour for which HasAction is true; if there is none, the
					// collider is not listed.
					if (t.GetComponents<MonoBehaviour>().Any(behaviour => STouchSCamController.HasAction(behaviour.GetType(), collider.name)))
					{
						found.Add((t.gameObject, collider.name, at));
						break;
					}
				}
			}
			return found;
		}

		static Touchable TouchableOf(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				Touchable touchable = t.GetComponent<Touchable>();
				if (touchable != null)
				{
					return touchable;
				}
			}
			return null;
		}

		/// <summary>
		/// The pixel where a world point is seen: through the UI camera for what is under it, else
		/// through the main camera.
		/// </summary>
		Vector3 ScreenPoint(Vector3 world)
		{
			Vector3 ui = ScreenPoint(world, scene.uiCamera);
			// The UI camera is used when the point lies in front of it, inside its far clip plane
			// and within 10 units of its height; otherwise the main camera.
			return ui.z > 0f && ui.z < scene.uiCamera.farClipPlane && Mathf.Abs(world.y - scene.uiCamera.transform.position.y) < 10f ? ui : ScreenPoint(world, scene.mainCamera);
		}

		bool OnScreen(Vector3 world)
		{
			Vector3 p = ScreenPoint(world);
			// z > 0 means in front of the camera; the screen edges count as on screen.
			return p.z > 0f && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
		}

		/// <summary>
		/// The pixel a camera shows a world point at (the inverse of Camera.ScreenToWorldPoint).
		/// </summary>
		static Vector3 ScreenPoint(Vector3 world, Camera cam)
		{
			Vector3 v = Quaternion.Inverse(cam.transform.rotation) * (world - cam.transform.position);
			// The half height of the view at depth v.z: for a 60 degree field of view at depth 20,
			// it is 20 * tan 30° ≈ 11.55, so a point 11.55 above the axis maps to the top edge.
			float halfHeight = cam.orthographic ? cam.orthographicSize : v.z * (float)System.Math.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
			// Maps -1..1 on each axis to 0..Screen.width and 0..Screen.height; z carries the depth
			// for the front checks.
			return new Vector3((v.x / (halfHeight * cam.aspect) + 1f) / 2f * Screen.width, (v.y / halfHeight + 1f) / 2f * Screen.height, v.z);
		}

		static string Clock()
		{
			return "t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s";
		}

		static string Pixel(Vector3 p)
		{
			// Rounds to whole pixels without decimals.
			return p.x.ToString("0", CultureInfo.InvariantCulture) + "," + p.y.ToString("0", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Exceptions the game threw in its callbacks (the stand-in logs and swallows them, as Unity).
		/// </summary>
		void ReportErrors()
		{
			// Advances errorsReported past each error printed, so the next call starts after it.
			for (; errorsReported < Host.errors.Count; errorsReported++)
			{
				System.Exception e = Host.errors[errorsReported];
				output.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
			}
		}

		// ---- game events worth seeing

		void Subscribe(bool on)
		{
			// Both lists name the same handlers, so switching off undoes switching on.
			if (on)
			{
				NickRegistration.SuccessEvent += Registered;
				NickRegistration.FailEvent += RegistrationFailed;
				LogoutRequestor.LogoutSuccessfulEvent += LoggedOut;
				TurnRoadSegment.EnteredEvent += TurnAhead;
				Coin.CoinPickedEvent += CoinPicked;
				Obstacle.HitEvent += ObstacleHit;
				RoadObstacleTrigger.HitEvent += RoadObstacleHit;
				Achievement.UnlockedEvent += AchievementUnlocked;
				PlayerInfo.LevelUpEvent += LevelUp;
				MinigameTextSet.WordHitEvent += WordHit;
			}
			else
			{
				NickRegistration.SuccessEvent -= Registered;
				NickRegistration.FailEvent -= RegistrationFailed;
				LogoutRequestor.LogoutSuccessfulEvent -= LoggedOut;
				TurnRoadSegment.EnteredEvent -= TurnAhead;
				Coin.CoinPickedEvent -= CoinPicked;
				Obstacle.HitEvent -= ObstacleHit;
				RoadObstacleTrigger.HitEvent -= RoadObstacleHit;
				Achievement.UnlockedEvent -= AchievementUnlocked;
				PlayerInfo.LevelUpEvent -= LevelUp;
				MinigameTextSet.WordHitEvent -= WordHit;
			}
		}

		void Registered()
		{
			output.WriteLine("event: registered as user " + User.ID);
		}

		void RegistrationFailed(string reason)
		{
			output.WriteLine("event: registration failed: " + reason);
		}

		void LoggedOut()
		{
			output.WriteLine("event: logged out");
		}

		void TurnAhead(TurnRoadSegment turn)
		{
			output.WriteLine("event: turn ahead (" + (turn.CanTurnLeft() ? "left " : "") + (turn.CanTurnRight() ? "right " : "") + (turn.IsFinal() ? "no way on" : "straight on") + ")");
		}

		void CoinPicked(Coin coin)
		{
			// Normal coins are not printed, as they come too often.
			if (coin.type != Coin.Type.Normal)
			{
				output.WriteLine("event: picked up a " + coin.type + " coin");
			}
		}

		void ObstacleHit(Obstacle obstacle, bool front)
		{
			output.WriteLine("event: ran into " + obstacle.name);
		}

		void RoadObstacleHit(Transform point, bool front)
		{
			// The front flag picks the wording: running into the trigger or falling at it.
			output.WriteLine("event: " + (front ? "ran into " : "fell at ") + point.name);
		}

		void AchievementUnlocked(int id, string name)
		{
			output.WriteLine("event: achievement " + name);
		}

		void WordHit(MinigameTextSet set)
		{
			output.WriteLine("event: ran through the word \"" + set.GetHitWord() + "\"");
		}

		void LevelUp()
		{
			output.WriteLine("event: level " + PlayerInfo.Level);
		}
	}
}
