// The start: the host's part of the engine. It registers the scenes, loads MainMenu, runs frames of
// 1/60 s and turns typed commands into a player's taps, keys, stick pushes and swipes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Loads the menu scene first, then reads commands from the file named by the first argument,
	/// or from standard input. Reading stops at end of input or at a line that trims to quit.
	/// Replies are written as they are, since each non-empty reply already ends with a newline.
	/// </summary>
	public static void Main(string[] args)
	{
		Game.Start();
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null && line.Trim() != "quit")
			Console.Write(Game.Run(line));
		// PlayerPrefs are saved on quit, as the engine does.
		PlayerPrefs.Save();
	}
}

public static class Game
{
	/// <summary>
	/// stickCentre is where the joystick finger (id 0) rests, and dragStart is where every swipe of
	/// finger 1 begins.
	/// </summary>
	static readonly Vector2 stickCentre = new Vector2(200, 200), dragStart = new Vector2(1000, 324);
	static Vector2 stick;
	/// <summary>
	/// The phase finger 0 reports in the next frame; null means no stick finger is down.
	/// </summary>
	static TouchPhase? stickPhase;

	public static void Start(string scene = "MainMenu")
	{
		// Clears the engine and the stick state, including the joystick's static axes, so a
		// restart begins with the stick let go. Scenes are registered before LoadScene looks them
		// up by name.
		EngineHost.Reset();
		stickPhase = null;
		virtualJoystick.horizontal = virtualJoystick.vertical = 0;
		Scenes.Register();
		SceneManager.LoadScene(scene);
		Frame();
	}

	// One frame with these keys down, the held stick and any other touches.
	public static void Frame(KeyCode[] keys = null, params Touch[] touches)
	{
		List<Touch> all = touches.ToList();
		if (stickPhase != null)
		{
			// A new push first touches down at the centre; later frames report the finger at the
			// centre plus the offset.
			all.Add(new Touch { fingerId = 0, position = stickPhase == TouchPhase.Began ? stickCentre : stickCentre + stick, phase = stickPhase.Value });
			// Began and Moved both become Moved, so the finger stays held. Ended is sent once, and
			// then the finger is dropped.
			stickPhase = stickPhase == TouchPhase.Ended ? (TouchPhase?)null : TouchPhase.Moved;
		}
		Input.Set(keys ?? new KeyCode[0], all.ToArray());
		EngineHost.Frame();
	}

	public static void Wait(float seconds)
	{
		// Rounds to whole frames at 60 a second: 0.5 s gives 30 frames and 1.25 s gives 75.
		// Anything under 1/120 s, or negative, gives none.
		for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
			Frame();
	}

	public static string Run(string line)
	{
		// A null separator splits on any whitespace and empty entries are dropped, so runs of
		// spaces or tabs act as one.
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#"))
			return "";
		string arg = w.Length > 1 ? w[1] : "";
		float x, y;
		// Matches on the verb and the number of arguments, so "tap Play" becomes tap/1 and "stick
		// 1 0" becomes stick/2. A wrong count, or a number that does not parse, falls through to
		// the Unknown command reply.
		switch (w[0] + "/" + (w.Length - 1))
		{
			case "tap/1":
				// Looks only at shown objects of that name and takes the first one with a Button,
				// so same-named buttons on disabled canvases are skipped.
				Button b = Shown(arg).Select(g => g.GetComponent<Button>()).FirstOrDefault(c => c != null);
				if (b == null)
					return "No button " + arg + " is shown.\n";
				if (!b.interactable)
					return arg + " takes no tap.\n";
				b.onClick.Invoke();
				Frame();
				return "";
			case "hold/1":
			case "release/1":
				// Only names listed in Scenes.Held answer hold and release: hold calls the
				// pointer-down action and release calls the pointer-up one.
				if (!Scenes.Held.ContainsKey(arg) || !Shown(arg).Any())
					return "No held button " + arg + " is shown.\n";
				(w[0] == "hold" ? Scenes.Held[arg].Key : Scenes.Held[arg].Value)();
				Frame();
				return "";
			case "key/1":
				KeyCode key;
				if (!Enum.TryParse(arg, out key))
					return "No key " + arg + ".\n";
				Frame(new[] { key });
				return "";
			case "stick/2":
				if (!Number(w[1], out x) || !Number(w[2], out y))
					break;
				// Each axis is clamped to -2..2 and scaled by 50. "stick 1 -0.5" gives an offset
				// of (50, -25), and "stick 5 0" gives (100, 0).
				stick = new Vector2(Mathf.Clamp(x, -2, 2) * 50, Mathf.Clamp(y, -2, 2) * 50);
				// Zero means let go: a finger that is down is sent Ended, and with no finger down
				// nothing happens. Any other value keeps a held finger moving or starts a new one
				// with Began.
				stickPhase = x == 0 && y == 0 ? (stickPhase == null ? (TouchPhase?)null : TouchPhase.Ended) : stickPhase ?? TouchPhase.Began;
				Frame();
				// A new push sends Began at the centre in the first frame, and the second frame
				// moves the finger out to the offset. A stick already held also gets two frames; a
				// let-go gets one.
				if (stickPhase == TouchPhase.Moved)
					Frame();
				return "";
			case "drag/2":
				if (!Number(w[1], out x) || !Number(w[2], out y))
					break;
				Drag(x, y);
				return "";
			case "goto/1":
				return GoTo(arg);
			case "look/1":
				GameObject seen = GameObject.Find(arg);
				if (seen == null)
					return "No " + arg + " to look at.\n";
				Collider body = seen.GetComponent<Collider>();
				TurnTo(body != null && !body.isTrigger ? body.bounds.center : seen.transform.position);
				return "";
			case "wait/1":
				if (!Number(arg, out x))
					break;
				Wait(x);
				return "";
			case "show/0":
				return Show();
		}
		return "Unknown command: " + line.Trim() + "\n";
	}

	public static void Drag(float x, float y)
	{
		Vector2 end = dragStart + new Vector2(x, y);
		// Finger 1 keeps swipes apart from the stick's finger 0. The swipe takes three frames:
		// down at dragStart, moved by (x, y), then lifted at the end point.
		Frame(null, new Touch { fingerId = 1, position = dragStart, phase = TouchPhase.Began });
		Frame(null, new Touch { fingerId = 1, position = end, phase = TouchPhase.Moved });
		Frame(null, new Touch { fingerId = 1, position = end, phase = TouchPhase.Ended });
	}

	// Swipes until the camera's centre ray points at the spot, as a player steers and aims.
	public static void TurnTo(Vector3 point)
	{
		for (int i = 0; i < 12; i++)
		{
			Transform cam = Camera.main.transform;
			Vector3 to = point - cam.position;
			float yaw = (Mathf.Atan2(to.x, to.z) - Mathf.Atan2(cam.forward.x, cam.forward.z)) * Mathf.Rad2Deg;
			float pitch = (Mathf.Atan2(to.y, new Vector3(to.x, 0, to.z).magnitude) - Mathf.Atan2(cam.forward.y, new Vector3(cam.forward.x, 0, cam.forward.z).magnitude)) * Mathf.Rad2Deg;
			// Wraps the yaw into -180..180 so the shorter turn is taken: a raw 350 becomes (350 +
			// 540) % 360 - 180 = -10.
			yaw = (yaw + 540) % 360 - 180;
			if (Mathf.Abs(yaw) < 0.05f && Mathf.Abs(pitch) < 0.05f)
				return;
			// Pixels per degree of touchRotation's turn and of the camera's AimY, aiming or not.
			bool aim = TPSA_PlayerController.aim;
			// When not aiming, a 30 degree yaw gives a 60 pixel swipe, and a 10 degree pitch gives
			// 667, which is cut to 300. Large turns therefore take several of the 12 rounds.
			Drag(Mathf.Clamp(yaw * (aim ? 40 : 2), -500, 500), Mathf.Clamp(pitch * (aim ? 40 : 66.7f), -300, 300));
		}
	}

	static bool Number(string s, out float v) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v); }

	// An active object is on screen under no canvas or an enabled one.
	static bool OnScreen(GameObject g)
	{
		Canvas c = g.transform.GetComponentInParent<Canvas>();
		return c == null || c.enabled;
	}

	static IEnumerable<GameObject> Shown(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name && OnScreen(g));
	}

	// Stands for walking there: in front of a solid object (on its forward side) facing it, or
	// onto the place itself.
	static string GoTo(string name)
	{
		GameObject target = GameObject.Find(name);
		TPSA_PlayerController pc = UnityEngine.Object.FindObjectOfType<TPSA_PlayerController>();
		if (target == null || pc == null)
			return "No " + name + " to go to.\n";
		GameObject player = pc.gameObject;
		// Only a non-trigger collider on the target object itself counts; trigger areas and
		// colliders on its children are passed over.
		Collider solid = target.GetComponentsInChildren<Collider>().FirstOrDefault(c => !c.isTrigger && c.gameObject == target);
		if (solid != null)
		{
			Bounds b = solid.bounds;
			Vector3 f = target.transform.forward;
			f.y = 0;
			f.Normalize();
			// Half the bounds' width along the flattened forward, plus a 0.4 gap. CoverWall, sized
			// (4, 1.2, 0.5) and facing -z, gives 0.25 + 0.4 = 0.65, so the player stands at (0, 0,
			// 24.35).
			float reach = Mathf.Abs(f.x) * b.extents.x + Mathf.Abs(f.z) * b.extents.z + 0.4f;
			player.transform.position = new Vector3(b.center.x, b.min.y, b.center.z) + f * reach;
			player.transform.forward = -f;
			Frame();
			TurnTo(b.center);
			return "";
		}
		else
		{
			Vector3 d = target.transform.position - player.transform.position;
			d.y = 0;
			if (d != Vector3.zero)
				player.transform.forward = d;
			player.transform.position = target.transform.position;
		}
		Frame();
		return "";
	}

	public static string Show()
	{
		StringBuilder s = new StringBuilder();
		s.AppendLine("Scene: " + SceneManager.GetActiveScene().name);
		s.AppendLine("Canvases: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.enabled).Select(c => c.name)));
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			if (t.enabled && OnScreen(t.gameObject))
				s.AppendLine("  " + t.name + ": " + t.text);
		TPSA_PlayerController pc = UnityEngine.Object.FindObjectOfType<TPSA_PlayerController>();
		if (pc != null)
		{
			TPSA_WeaponConfig w = pc.PWController.CurrentSelectedWeapon;
			s.AppendLine("Player: health " + pc.Health + (w == null ? ", no weapon" : ", weapon " + w.BulletType + " (id " + w.WeaponId + "), bullets " + w.BulletsLeft + "/" + w.MaxBullets + ", boxes " + w.BulletBoxCount)
				+ (pc.IsAimed ? ", aiming" : "") + (pc.IsCrouched ? ", crouched" : "") + (pc.IsInCover ? ", in cover" : "") + (pc.IsDead ? ", dead" : "")
				+ " at " + pc.transform.position);
			s.AppendLine("Inventory: " + string.Join(", ", pc.PInventory.Items.Select(i => (i.Name == string.Empty ? i.Description : i.Name) + " x" + i.Qtd)));
		}
		if (GameManager.Instance != null)
			s.AppendLine("Enemies left: " + GameManager.Instance.enemyCount);
		foreach (DamageManager e in UnityEngine.Object.FindObjectsOfType<DamageManager>())
			s.AppendLine("  " + e.name + ": hp " + e.hp + " at " + e.transform.position + " " + Clip(e.GetComponent<Animation>()));
		foreach (civiliansmovedie c in UnityEngine.Object.FindObjectsOfType<civiliansmovedie>())
			s.AppendLine("  " + c.name + ": hp " + c.civHp + " at " + c.transform.position + " " + Clip(c.GetComponent<Animation>()));
		// A non-zero int reading is printed as the int; otherwise the float reading is printed, so
		// float values and zeros both show.
		s.AppendLine("PlayerPrefs: " + string.Join(", ", PlayerPrefs.keys.Select(k => k + "=" + (PlayerPrefs.GetInt(k) != 0 ? PlayerPrefs.GetInt(k) : PlayerPrefs.GetFloat(k)))));
		s.AppendLine("Opened: " + (Application.openedURL ?? "nothing") + "; shared: " + (SocialNetworks.lastShared ?? "nothing") + "; interstitials: " + (GoogleAdsManager.Instance == null ? 0 : GoogleAdsManager.Instance.interstitialsShown));
		return s.ToString();
	}

	// The legacy clip an enemy or civilian plays.
	public static string Clip(Animation a)
	{
		foreach (string clip in new[] { "Walking", "Run", "Fire_squat", "IDLE", "Daying_on_belt", "maleWalk", "maleIdle", "maleDeath03" })
			if (a.IsPlaying(clip))
				return clip;
		return "";
	}
}
