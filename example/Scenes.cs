// The two scenes, built in code as the scene files hold them: the objects with the names and tags
// the scripts look up and every inspector field they read. Art is blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code. Register maps the scene names to the builders, and both
/// builders start by clearing Held and adding the managers.
/// </summary>
public static class Scenes
{
	// The pointer-down and pointer-up events of held buttons, by object name.
	public static readonly Dictionary<string, KeyValuePair<Action, Action>> Held = new Dictionary<string, KeyValuePair<Action, Action>>();
	/// <summary>
	/// The ground's layer index. The player's WalkableLayer mask is 1 &lt;&lt; 8 = 256, which picks
	/// only this layer.
	/// </summary>
	public const int WalkableLayer = 8;
	/// <summary>
	/// The bleed overlay that Player creates and hands to each enemy. Scene1 builds the player
	/// before the levels, so enemies get this scene's image rather than null or one from an earlier
	/// load.
	/// </summary>
	static Image bleed;

	public static void Register()
	{
		EngineHost.RegisterScene("MainMenu", MainMenu);
		EngineHost.RegisterScene("Scene_1", Scene1);
	}

	static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3))
	{
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.parent = parent;
		g.transform.localPosition = position;
		return g;
	}

	static T Add<T>(string name, Transform parent = null, Vector3 position = default(Vector3)) where T : Component
	{
		return Obj(name, parent, position).AddComponent<T>();
	}

	static Canvas NewCanvas(string name, bool enabled)
	{
		Canvas c = Add<Canvas>(name);
		c.enabled = enabled;
		return c;
	}

	static Button NewButton(string name, Component parent, UnityAction onClick = null, bool interactable = true)
	{
		Button b = Add<Button>(name, parent.transform);
		// Each button gets an Image. onClick is left empty when no action is given, as with most
		// of Scene1's HUD buttons.
		b.gameObject.AddComponent<Image>();
		b.interactable = interactable;
		if (onClick != null)
			b.onClick.AddListener(onClick);
		return b;
	}

	static Text NewText(string name, Component parent)
	{
		return Add<Text>(name, parent.transform);
	}

	static void Box(GameObject g, Vector3 size, Vector3 center = default(Vector3))
	{
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = size;
		b.center = center;
	}

	static AudioClip Clip(string name) { return new AudioClip(name); }

	static GameObject Prefab(GameObject g)
	{
		// Passes g to EngineHost.KeepAsPrefab and returns it, so a template can be made and
		// assigned in one expression.
		EngineHost.KeepAsPrefab(g);
		return g;
	}

	// Sound, rewarded and interstitial ads; each keeps its first copy across scene loads.
	static void Managers()
	{
		// The manager carries its own AudioSource, and background music plays from a looping child
		// named BGMusic.
		SoundManager sound = Add<SoundManager>("SoundManager");
		sound.gameObject.AddComponent<AudioSource>();
		Add<AudioSource>("BGMusic", sound.transform).loop = true;
		sound.buttonClickSFX = Clip("ButtonClick");
		sound.gamewonSFX = Clip("GameWon");
		sound.gameOverSFX = Clip("GameOver");
		sound.gorillaFire1AttackSFX = Clip("EnemyFire");
		sound.gorillaFire2AttackSFX = Clip("Explosion");
		sound.dinoAttackSFX = Clip("DinoAttack");
		sound.lionAttackSFX = Clip("LionAttack");
		Add<UnityAdsManager>("UnityAdsManager");
		Add<GoogleAdsManager>("GoogleAdsManager");
	}

	public static void MainMenu()
	{
		// Clearing Held first stops the previous scene's Fire actions from answering here; the
		// menu registers no held buttons.
		Held.Clear();
		Managers();
		UIManager ui = Add<UIManager>("UIManager");
		GameObject root = Obj("UI");
		root.AddComponent<ToggleController>();

		ui.mainMenuCanvas = NewCanvas("MainMenuCanvas", true);
		// Every menu canvas ends up under the UI root, and only the main menu starts enabled.
		ui.mainMenuCanvas.transform.parent = root.transform;
		Transform bg = Obj("BG", ui.mainMenuCanvas.transform).transform;
		NewButton("Play", bg, ui.Play);
		NewButton("More", bg, ui.More);
		NewButton("Share", bg, ui.Share);
		NewButton("Rate", bg, ui.Rate);
		foreach (string setting in new[] { "Music", "Sound", "Vibration" })
		{
			// Each setting has an On button with an inactive OFF child. Tapping On hands that
			// child to UIManager's MusicOff, SoundOff or VibrationOff.
			Button on = NewButton(setting + "OnButton", bg);
			GameObject off = Obj(setting + "OFFButton", on.transform);
			off.SetActive(false);
			Action<GameObject> toggle = setting == "Music" ? ui.MusicOff : setting == "Sound" ? (Action<GameObject>)ui.SoundOff : ui.VibrationOff;
			// off and toggle are declared inside the loop, so each listener keeps its own
			// setting's pair.
			on.onClick.AddListener(() => toggle(off));
		}
		IACP promotion = Add<IACP>("IACP", bg);
		promotion.btnIAP = NewButton("Promotion", bg, promotion.InAppPromotion);
		// Icons and links are parallel arrays of three, matched by index.
		promotion.gameIcons = new[] { new Sprite { name = "Game1" }, new Sprite { name = "Game2" }, new Sprite { name = "Game3" } };
		promotion.gameLinks = new[] { "https://play.google.com/store/apps/details?id=com.example.game1", "https://play.google.com/store/apps/details?id=com.example.game2", "https://play.google.com/store/apps/details?id=com.example.game3" };

		ui.exitMenuCanvas = NewCanvas("ExitCanvas", false);
		NewButton("Yes", ui.exitMenuCanvas, ui.Yes);
		NewButton("No", ui.exitMenuCanvas, ui.No);

		ui.levelSelectionMenuCanvas = NewCanvas("LevelSelectionCanvas", false);
		ui.cashText = NewText("Cash", ui.levelSelectionMenuCanvas);
		NewButton("AddCash", ui.levelSelectionMenuCanvas, ui.AddCash);
		ui.watchAdImage = Obj("WatchAdPanel", ui.levelSelectionMenuCanvas.transform);
		ui.watchAdButton = NewButton("WatchAd", ui.watchAdImage.transform, ui.watchAd);
		NewButton("Cancel", ui.watchAdImage.transform, ui.Cancel);
		ui.watchAdImage.SetActive(false);
		LevelManager levels = Add<LevelManager>("LevelManager", ui.levelSelectionMenuCanvas.transform);
		for (int i = 0; i < 9; i++)
		{
			// Each listener captures its own copy of the index. Capturing the loop variable would
			// give every listener the value 9.
			int index = i;
			// Only the first level is open in the scene; LevelManager opens the completed ones.
			levels.levelButton[i] = NewButton("Level" + (i + 1), levels, () => levels.SelectLevel(index), i == 0);
			levels.LockedLevelsPanel[i] = Obj("Locked" + (i + 1), levels.levelButton[i].transform);
			// Locked overlays are children of their level buttons and are shown for levels 2 to 9,
			// matching the interactable flag above.
			levels.LockedLevelsPanel[i].SetActive(i > 0);
		}
		NewButton("UnlockAll", ui.levelSelectionMenuCanvas, levels.EnableAllLevels);

		ui.loadingCanvas = NewCanvas("LoadingCanvas", false);
		GeneratingRandomtips tips = ui.loadingCanvas.gameObject.AddComponent<GeneratingRandomtips>();
		tips.info = NewText("Tip", ui.loadingCanvas);
		tips.tips = new[] { "Take cover behind walls.", "Aim before you shoot.", "Spare the civilians.", "Bandages restore half of your health." };
		foreach (Canvas c in new[] { ui.exitMenuCanvas, ui.levelSelectionMenuCanvas, ui.loadingCanvas })
			c.transform.parent = root.transform;
	}

	public static void Scene1()
	{
		Held.Clear();
		Managers();
		GameManager gm = Add<GameManager>("GameManager");
		// A 120 by 120 box, one unit thick and centred 0.5 below the origin, so its top is the y =
		// 0 plane that everything else stands on.
		GameObject ground = Obj("Ground", null, new Vector3(0, -0.5f, 0));
		ground.layer = WalkableLayer;
		Box(ground, new Vector3(120, 1, 120));

		// HUD and panels.
		gm.hudCanvas = NewCanvas("HUD", true);
		gm.remainingEnemyText = NewText("Enemies", gm.hudCanvas);
		gm.currentLevelText = NewText("Level", gm.hudCanvas);
		gm.TimeText = NewText("Time", gm.hudCanvas);
		gm.timeImage = Add<Image>("TimeImage", gm.hudCanvas.transform);
		gm.scopeImage = Add<Image>("ScopeImage", gm.hudCanvas.transform);
		NewButton("Pause", gm.hudCanvas, gm.Pause);
		NewButton("Objectives", gm.hudCanvas, gm.Objectives);
		gm.buyButton = NewButton("Buy", gm.hudCanvas, gm.Buy);
		gm.showOjectives = Obj("ObjectivesPanel", gm.hudCanvas.transform);
		gm.obj1Text = NewText("Objective1", gm.showOjectives.transform);
		gm.obj2Text = NewText("Objective2", gm.showOjectives.transform);
		gm.obj1Done = Add<Image>("Objective1Done", gm.showOjectives.transform);
		gm.obj2Done = Add<Image>("Objective2Done", gm.showOjectives.transform);
		gm.showOjectives.SetActive(false);
		gm.pauseCanvas = NewCanvas("PauseCanvas", false);
		NewButton("Resume", gm.pauseCanvas, gm.Resume);
		gm.gameOverCanvas = NewCanvas("GameOverCanvas", false);
		gm.msg = NewText("Message", gm.gameOverCanvas);
		gm.gameWonCanvas = NewCanvas("GameWonCanvas", false);
		// Pause, game-over and won canvases each get their own Home and Retry. tap Home finds only
		// the ones under an enabled canvas.
		foreach (Canvas c in new[] { gm.pauseCanvas, gm.gameOverCanvas, gm.gameWonCanvas })
		{
			NewButton("Home", c, gm.Home);
			NewButton("Retry", c, gm.Retry);
		}
		gm.buyHealthCanvas = NewCanvas("BuyHealthCanvas", false);
		NewButton("WatchAd", gm.buyHealthCanvas, gm.WatchAd);
		NewButton("Back", gm.buyHealthCanvas, gm.Back);
		gm.loadingCanvas = NewCanvas("LoadingCanvas", false);

		// Inventory must exist before Player runs, because Player finds it with
		// GameObject.Find("Inventory").
		Obj("Inventory").AddComponent<TPSA_PlayerInventory>();
		Obj("AudioEnv").AddComponent<AudioSource>();
		Obj("Covers");
		// Player adds HUD buttons and creates the bleed overlay, so it runs after the HUD canvas
		// and before the enemies.
		Player(gm);

		// Each level: the player's start and its enemies, on one shared layout.
		GameObject levels = Obj("Levels");
		// Nine levels share one layout: a start point tagged playerPos at the level origin, and
		// two enemies at x = -6 and x = 6, z = 55.
		gm.Levels = new GameObject[9];
		for (int i = 0; i < 9; i++)
		{
			GameObject level = gm.Levels[i] = Obj("Level" + (i + 1), levels.transform);
			Obj("PlayerStart", level.transform).tag = "playerPos";
			Enemy("Enemy1", level.transform, new Vector3(-6, 0, 55));
			Enemy("Enemy2", level.transform, new Vector3(6, 0, 55));
		}

		GameObject civilian = Obj("Civilian", null, new Vector3(-8, 0, 20));
		civilian.tag = "Civilian";
		civilian.AddComponent<Animation>();
		Body(civilian);
		// The civilian's waypoints are root objects at z 15 and z 30, on either side of its start
		// at z 20.
		civilian.AddComponent<civiliansmovedie>().spawnPoints = Waypoints(null, new Vector3(-8, 0, 15), new Vector3(-8, 0, 30));

		GameObject car = Obj("Car", null, new Vector3(20, 0, 30));
		car.tag = "car";
		// The car is turned 180 degrees. Its 2 by 1.5 by 4 box is raised 0.75 so it sits on the
		// ground, and its waypoints run from z 20 to z 45 along x = 20.
		car.transform.rotation = Quaternion.Euler(0, 180, 0);
		car.AddComponent<Rigidbody>().mass = 1000;
		Box(car, new Vector3(2, 1.5f, 4), new Vector3(0, 0.75f, 0));
		car.AddComponent<EnemyMovement>().spawnPoints = Waypoints(null, new Vector3(20, 0, 20), new Vector3(20, 0, 45));
		GameObject explosion = Obj("Explosion", car.transform);
		explosion.tag = "Explosion";
		explosion.AddComponent<ParticleSystem>();

		// Pickups at the gun shop, with the arrow over it.
		Pickup("GunShop", new Vector3(4, 0, 6), TPSA_Object.Type.Weapon, 2, "Rifle");
		// Weapon ids are slots in the player's Weapons array as Player fills it: 2 is Rifle, 4
		// Sniper, 8 Grenade and 9 RocketLauncher.
		Pickup("Sniper", new Vector3(7, 0, 6), TPSA_Object.Type.Weapon, 4, "Sniper");
		Pickup("Grenade", new Vector3(10, 0, 6), TPSA_Object.Type.Weapon, 8, "Grenade");
		Pickup("RocketLauncher", new Vector3(13, 0, 6), TPSA_Object.Type.Weapon, 9, "Rocket launcher");
		// Both non-weapon pickups use id 0 and, like every pickup, have Rifle as their bullet
		// type.
		Pickup("BulletBox", new Vector3(-4, 0, 6), TPSA_Object.Type.BulletBox, 0, "Rifle bullets");
		Pickup("Bandage", new Vector3(-7, 0, 6), TPSA_Object.Type.Bandage, 0, "Bandage");
		Add<RotateAorrow>("Arrow", null, new Vector3(4, 3, 6));

		// Cover, obstacles and the crate face the start (their front is toward -z).
		Solid("CoverWall", new Vector3(0, 0, 25), new Vector3(4, 1.2f, 0.5f));
		// Each vault obstacle carries its TPSA_JumpObject type; their heights are 1, 1 and 2.5.
		Solid("JumpOver", new Vector3(-10, 0, 12), new Vector3(2, 1, 0.4f)).AddComponent<TPSA_JumpObject>().JumpType = TPSA_Jump.Type.JumpOver;
		Solid("StepUp", new Vector3(-14, 0, 12), new Vector3(2, 1, 1)).AddComponent<TPSA_JumpObject>().JumpType = TPSA_Jump.Type.StepUp;
		Solid("JumpWall", new Vector3(-18, 0, 12), new Vector3(2, 2.5f, 0.5f)).AddComponent<TPSA_JumpObject>().JumpType = TPSA_Jump.Type.JumpWall;
		GameObject crate = Solid("Crate", new Vector3(10, 0, 14), new Vector3(1.2f, 2.4f, 1.2f));
		TPSA_PushObject push = crate.AddComponent<TPSA_PushObject>();
		push.ParentRigidbody = crate.AddComponent<Rigidbody>();
		push.ParentRigidbody.drag = 3;
		// Handle positions are local to the scaled crate, so (±0.3, 0.6, 0.5) lands ±0.36 across
		// and 1.44 up. They sit on the local +z face, which the 180 degree turn puts on the -z
		// side, facing the start.
		push.LeftHandPosition = Obj("LeftHandle", crate.transform, new Vector3(-0.3f, 0.6f, 0.5f)).transform;
		push.RightHandPosition = Obj("RightHandle", crate.transform, new Vector3(0.3f, 0.6f, 0.5f)).transform;

		// The water sits 65 units behind the start, past the edge of the ground at z = -60.
		GameObject water = Obj("Water", null, new Vector3(0, 0, -65));
		water.AddComponent<WaterBase>();
		water.AddComponent<GerstnerDisplace>();

		TPSA_HitParticle particles = Add<TPSA_HitParticle>("HitParticles");
		particles.Tags = new[] { "Enemy", "Civilian", "car" };
		GameObject blood = Prefab(Obj("BloodParticle")), sparks = Prefab(Obj("SparkParticle"));
		// Enemy and Civilian hits map to blood and car hits to sparks; both particle templates are
		// kept as prefabs.
		particles.Particles = new[] { blood, blood, sparks };
		TPSA_Sounds sounds = Add<TPSA_Sounds>("Sounds");
		sounds.FxAudios = new[] { Clip("Ricochet1"), Clip("Ricochet2") };
		// HitTags and HitAudios are filled in matching order, two each; DefaultHitAudio is set
		// apart from them.
		sounds.HitTags = new[] { "Enemy", "Civilian" };
		sounds.HitAudios = new[] { Clip("HitBody"), Clip("HitBody") };
		sounds.DefaultHitAudio = Clip("HitMetal");
		Add<TPSA_PlayerGUI>("PlayerGUI");
		Add<touchRotation>("TouchRotation");
		Add<virtualJoystick>("Joystick");
	}

	// A scaled unit box standing on the ground; vaults read the height from the scale.
	static GameObject Solid(string name, Vector3 position, Vector3 size)
	{
		GameObject g = Obj(name, null, position);
		// The 180 degree turn points the object's forward at -z, toward the start, and GoTo places
		// the player on that side.
		g.transform.rotation = Quaternion.Euler(0, 180, 0);
		g.transform.localScale = size;
		// A unit box centred at half height spans 0 to 1 locally. After scaling it stands on y = 0
		// and is exactly size.y tall.
		Box(g, Vector3.one, new Vector3(0, 0.5f, 0));
		return g;
	}

	static void Body(GameObject g)
	{
		CapsuleCollider body = g.AddComponent<CapsuleCollider>();
		// A 1.8 tall capsule centred at 0.9 runs from the object's origin, at the feet, to 1.8
		// above it.
		body.center = new Vector3(0, 0.9f, 0);
		body.radius = 0.3f;
		body.height = 1.8f;
	}

	static Transform[] Waypoints(Transform parent, params Vector3[] points)
	{
		// Each point gets an object named Waypoint, at the root or under parent, and the points
		// are positions in that space.
		return Array.ConvertAll(points, p => Obj("Waypoint", parent, p).transform);
	}

	static void Enemy(string name, Transform level, Vector3 position)
	{
		GameObject enemy = Obj(name, level, position);
		enemy.tag = "Enemy";
		enemy.AddComponent<Animation>();
		Body(enemy);
		// The hit sound is the clip of the enemy's own audio source.
		enemy.AddComponent<AudioSource>().clip = Clip("HitBody");
		enemy.AddComponent<DamageManager>();
		EnemyAI ai = enemy.AddComponent<EnemyAI>();
		ai.bleedEffect = bleed;
		ai.damageDone = 10;
		// Waypoints lie 5 units behind and ahead of the start along z, as children of the level.
		enemy.AddComponent<EnemyMovement>().spawnPoints = Waypoints(level, position + new Vector3(0, 0, -5), position + new Vector3(0, 0, 5));
		GameObject detector = Obj("Detector", enemy.transform);
		SphereCollider sight = detector.AddComponent<SphereCollider>();
		sight.isTrigger = true;
		// Sight is a trigger sphere of radius 40 on a child. From the level origin, the enemies at
		// (±6, 0, 55) are about 55.3 units away, outside it.
		sight.radius = 40;
		detector.AddComponent<DetectPlayer>();
	}

	static void Pickup(string name, Vector3 position, TPSA_Object.Type type, int id, string label)
	{
		GameObject g = Obj(name, null, position);
		SphereCollider area = g.AddComponent<SphereCollider>();
		area.isTrigger = true;
		area.radius = 1;
		TPSA_PickObject pick = g.AddComponent<TPSA_PickObject>();
		pick.Type = type;
		pick.Id = id;
		pick.Name = label;
		pick.Description = label;
		pick.Texture = new Texture { name = label };
		pick.BulletType = TPSA_BulletType.Type.Rifle;
		// Weapons are picked from the middle position; bullet boxes and bandages from down low.
		pick.PickPosition = type == TPSA_Object.Type.Weapon ? TPSA_PickPosition.Position.Middle : TPSA_PickPosition.Position.Down;
		pick.ShowPickupMessage = true;
	}

	static void Player(GameManager gm)
	{
		GameObject player = Obj("Player");
		player.tag = "Player";
		Rigidbody body = player.AddComponent<Rigidbody>();
		// The rigidbody is kinematic, and the capsule, 2.2 tall from the feet, is the collider
		// that PCollider refers to.
		body.isKinematic = true;
		CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0, 1.1f, 0);
		capsule.radius = 0.3f;
		capsule.height = 2.2f;
		Animator animator = player.AddComponent<Animator>();
		// The locomotion clips walk the player: 1.5 units a second per unit of speed.
		animator.applyRootMotion = true;
		animator.AddMotion("VerticalSpeed", new Vector3(0, 0, 1.5f));
		animator.AddMotion("HorizontalSpeed", new Vector3(1.5f, 0, 0));
		foreach (string pick in new[] { "PickDown", "PickMiddle", "PickUp" })
			animator.AddState(pick, 0, "PickObject");
		// The vault state names are the TPSA_Jump.Type names.
		foreach (string jump in new[] { "JumpOver", "StepUp", "JumpWall" })
			animator.AddState(jump, 0, "Jump");
		foreach (string state in new[] { "Fall", "Land", "Roll", "Slide", "StartCover", "Attack" })
			animator.AddState(state, 0, state);
		animator.AddState("InCover", 0, "Cover");
		animator.AddState("GetHit", 0, "Hit");
		// Reload and Heal are added with 2 where the other states use 0.
		animator.AddState("Reload", 2, "Reload");
		animator.AddState("Heal", 2, "Heal");
		TPSA_PlayerController pc = player.AddComponent<TPSA_PlayerController>();
		TPSA_AimController aim = player.AddComponent<TPSA_AimController>();
		TPSA_WeaponController wc = player.AddComponent<TPSA_WeaponController>();
		pc.PCollider = capsule;
		pc.AimController = aim;
		pc.PWController = wc;
		pc.PAnimator = animator;
		pc.PInventory = GameObject.Find("Inventory").GetComponent<TPSA_PlayerInventory>();
		pc.WalkableLayer = 1 << WalkableLayer;
		pc.Default = 1;

		// The skeleton: the ragdoll has bones of the same names.
		Transform hips = Obj("Hips", player.transform, new Vector3(0, 1, 0)).transform;
		Transform spine = Obj("Spine", hips, new Vector3(0, 0.3f, 0)).transform;
		spine.localRotation = Quaternion.Euler(0, 0, 10);
		Obj("Head", spine, new Vector3(0, 0.6f, 0));
		Transform rightHand = Obj("RightHand", spine, new Vector3(0.3f, 0.2f, 0.3f)).transform;
		Transform leftHand = Obj("LeftHand", spine, new Vector3(-0.3f, 0.2f, 0.3f)).transform;
		pc.IKArmSolverRight = rightHand.gameObject.AddComponent<TPSA_IKArmSolver>();
		// Each hand's IK solver sits on the hand itself and moves that same transform.
		pc.IKArmSolverRight.Hand = rightHand;
		pc.IKArmSolverLeft = leftHand.gameObject.AddComponent<TPSA_IKArmSolver>();
		pc.IKArmSolverLeft.Hand = leftHand;
		// The ragdoll repeats Hips, Spine, Head, RightHand and LeftHand by name, with the head and
		// hands at the spine's origin, and is kept as a prefab.
		GameObject ragdoll = Obj("Ragdoll");
		Transform ragHips = Obj("Hips", ragdoll.transform, new Vector3(0, 1, 0)).transform;
		Transform ragSpine = Obj("Spine", ragHips, new Vector3(0, 0.3f, 0)).transform;
		foreach (string bone in new[] { "Head", "RightHand", "LeftHand" })
			Obj(bone, ragSpine);
		pc.RagDoll = Prefab(ragdoll);

		GameObject aimTarget = Obj("AimTarget");
		// Tagged MainCamera, so Camera.main returns it, and that is the camera TurnTo steers.
		TPSA_PlayerCamera cam = Add<TPSA_PlayerCamera>("Main Camera");
		cam.tag = "MainCamera";
		cam.CameraObject = cam.gameObject.AddComponent<Camera>();
		cam.MCamera = cam.transform;
		cam.LookAt = Obj("CameraPivot", player.transform, new Vector3(0, 1.6f, 0)).transform;
		cam.AimTarget = aimTarget.transform;
		pc.PCamera = cam;
		aim.PCamera = cam;
		aim.Character = player.transform;
		aim.MiddleSpine = spine;
		aim.RightHand = rightHand;
		aim.AimTarget = aimTarget.transform;
		pc.PredictionLine = Add<LineRenderer>("PredictionLine", player.transform);

		// The HUD buttons the player reads.
		Canvas hud = gm.hudCanvas;
		pc.reloadButton = NewButton("Reload", hud);
		pc.sitButton = NewButton("Sit", hud);
		pc.actionButton = NewButton("Action", hud);
		pc.runButton = NewButton("Run", hud);
		pc.aimButton = NewButton("Aim", hud);
		pc.next = NewButton("Next", hud, pc.NextWeapon).gameObject;
		pc.prev = NewButton("Prev", hud, pc.PreviousWeapon).gameObject;
		// Fire has no click listener. hold Fire calls Shoot and release Fire calls NotToDO through
		// Held, while tap Fire invokes nothing.
		Button fire = gm.shootButton = NewButton("Fire", hud);
		Held["Fire"] = new KeyValuePair<Action, Action>(pc.Shoot, pc.NotToDO);
		pc.fireImage = fire.image;
		gm.zoomButton = pc.aimButton;
		pc.fireDisabled = Obj("FireDisabled", hud.transform);
		pc.fireDisabled.SetActive(false);
		pc.hpBar = Add<Slider>("HealthBar", hud.transform);
		pc.hpBar.maxValue = 100;
		// Created here so it exists before the enemies read it.
		bleed = Add<Image>("BleedOverlay", hud.transform);
		wc.Scope = gm.scopeImage;
		wc.PController = pc;
		wc.WeaponRoot = rightHand;
		wc.ValidLayers = Physics.DefaultRaycastLayers;
		wc.Crosshair = new Texture { name = "Crosshair" };
		wc.ScopeTexture = new Texture { name = "Scope" };
		// Ten slots: slot 0 is a melee weapon with no model, and slots 1 to 9 take the names below
		// in order. The slot number is the id that pickups use.
		wc.Weapons = new TPSA_WeaponConfig[10];
		GameObject flash = Prefab(Obj("MuzzleFlash")), shell = Prefab(Obj("Shell"));
		// Shells land and slide to a stop; shots pass through them.
		shell.AddComponent<Rigidbody>().drag = 3;
		Box(shell, new Vector3(0.02f, 0.02f, 0.05f));
		shell.layer = 2;
		wc.Weapons[0] = new TPSA_WeaponConfig { WeaponId = 0, BulletType = TPSA_BulletType.Type.Melee };
		string[] names = { "Pistol", "Rifle", "Shotgun", "Sniper", "Smg", "MachineGun", "Knife", "Grenade", "RocketLauncher" };
		for (int i = 1; i < 10; i++)
		{
			// The enum has no Knife, so slot 7 parses as Melee, like slot 0.
			TPSA_BulletType.Type type = (TPSA_BulletType.Type)Enum.Parse(typeof(TPSA_BulletType.Type), names[i - 1] == "Knife" ? "Melee" : names[i - 1]);
			GameObject model = Obj(names[i - 1] + "Model", rightHand, new Vector3(0, 0, 0.3f));
			TPSA_WeaponConfig w = wc.Weapons[i] = new TPSA_WeaponConfig();
			w.WeaponId = i;
			w.BulletType = type;
			w.Weapon = model.transform;
			w.WeaponGM = model;
			w.MuzzleFlashPosition = Obj("Muzzle", model.transform, new Vector3(0, 0, 0.6f)).transform;
			w.LeftHandIK = Obj("Grip", model.transform, new Vector3(0, 0, 0.3f)).transform;
			// Magazines hold 5 for Sniper, 8 for Shotgun and 30 for the rest; Grenade and
			// RocketLauncher are set to 3 below.
			w.MaxBullets = w.BulletsLeft = type == TPSA_BulletType.Type.Sniper ? 5 : type == TPSA_BulletType.Type.Shotgun ? 8 : 30;
			// A shotgun shot is 6 bullets with Accuracy 0.02; every other weapon fires one bullet
			// with Accuracy 0.
			w.BulletPerShot = type == TPSA_BulletType.Type.Shotgun ? 6 : 1;
			w.ShootTimeout = type == TPSA_BulletType.Type.Sniper ? 1.0f : 0.15f;
			w.ShootRange = 200;
			w.Accuracy = type == TPSA_BulletType.Type.Shotgun ? 0.02f : 0;
			// Sniper gets 100 damage, a 1 second timeout and the scope; the others get 25 damage
			// and 0.15 seconds.
			w.Damage = type == TPSA_BulletType.Type.Sniper ? 100 : 25;
			w.Power = 100;
			w.UseScope = type == TPSA_BulletType.Type.Sniper;
			w.ShootSound = Clip(names[i - 1] + "Shot");
			w.ReloadSound = Clip("Reload");
			w.NoBulletsSound = Clip("Empty");
			w.MuzzleFlash = flash;
			w.Capsule = shell;
			w.CapsuleForce = 50;
			if (type == TPSA_BulletType.Type.Grenade || type == TPSA_BulletType.Type.RocketLauncher)
			{
				// Grenade uses Trajectory and RocketLauncher uses Physics. Both drop the muzzle
				// flash and shell, have 100 damage and 3 rounds, and fire a projectile prefab from
				// the muzzle point.
				w.FireType = type == TPSA_BulletType.Type.Grenade ? TPSA_FireType.Type.Trajectory : TPSA_FireType.Type.Physics;
				w.MaxBullets = w.BulletsLeft = 3;
				w.Damage = 100;
				w.MuzzleFlash = null;
				w.Capsule = null;
				GameObject projectile = Obj(names[i - 1] + "Projectile");
				TPSA_PhysicsFireObject fired = projectile.AddComponent<TPSA_PhysicsFireObject>();
				fired.SelfRigidBody = projectile.AddComponent<Rigidbody>();
				// The projectile gets a Rigidbody and a 0.1 radius sphere collider so it can
				// collide.
				projectile.AddComponent<SphereCollider>().radius = 0.1f;
				w.PhysicsFireObject = Prefab(projectile);
				w.PhysicsFireObjectPosition = w.MuzzleFlashPosition;
			}
		}
	}
}
