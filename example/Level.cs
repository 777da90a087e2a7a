// The host's part: the level scene that Unity would load from its scene file, built in code with the game's own
// scripts and their inspector settings, and the touches of a frame handed to the engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using Pathfinding;
using UnityEngine;

public class Level
{
	public const int ItemLayer = 8;
	public PlayerScript Player;
	public PlayerMovementController Controller;
	public SlenderAI Slender;
	public LvlMainScript Main;
	public HealScript Heal;
	public KeyScript Key;
	public CollectItemScript Item;
	public MecanimUIPanelAlpha Comics;
	public TintAnimation Hud;
	/// <summary>
	/// Finger id to position as of the last Frame; Frame compares each new line against it to
	/// choose every touch's phase, then replaces it.
	/// </summary>
	Dictionary<int, Vector2> _touches = new Dictionary<int, Vector2>();

	// A 30 x 30 flat level: the player (his eyes) near the middle, facing north to the items on a table; Slender on
	// the far side, behind him.
	public static Level Load(string adConfig = null)
	{
		var level = new Level();
		// EngineLoop.Load clears the previous scene and resets time, then holds every Awake until
		// Build returns, so each script wakes with all the fields below already set.
		EngineLoop.Load(() => level.Build(adConfig));
		return level;
	}

	void Build(string adConfig)
	{
		Screen.width = 1280;
		Screen.height = 720;

		// Awake, where these singletons set their Instance fields, runs only after Build returns,
		// so while Build runs those fields do not yet point at this scene's objects.
		var managers = new GameObject("Managers");
		Main = managers.AddComponent<LvlMainScript>();
		managers.AddComponent<MainMenuControl>().RateGo = Hidden("RateUs");
		managers.AddComponent<TranslationManager>();
		managers.AddComponent<ItemManager>();
		managers.AddComponent<GameplayHudController>().MayaPortrait = Animated("MayaPortrait", 1);
		managers.AddComponent<LoseScreenController>();
		managers.AddComponent<WinScreenController>();
		var ads = managers.AddComponent<VideoPriority>();
		// A null adConfig keeps the URL the component starts with.
		ads.json_url = adConfig ?? ads.json_url;

		var whiteScreen = Node("WhiteScreen").gameObject.AddComponent<UISprite>();
		whiteScreen.gameObject.AddComponent<AnimatedAlpha>();
		var noise = Node("Noise").gameObject.AddComponent<UISprite>();
		Hud = Node("HudSprite").gameObject.AddComponent<UISprite>().gameObject.AddComponent<TintAnimation>();
		Hud.tint = Color.red;

		var comics = Node("WinComics").gameObject.AddComponent<UIPanel>();
		comics.gameObject.AddComponent<AudioSource>().clip = SoundManager.Load("ComicsPage");
		Comics = comics.gameObject.AddComponent<MecanimUIPanelAlpha>();
		var light = Animated("Light", 1);
		Node("LightParticles", light.transform).gameObject.AddComponent<ParticleSystem>();

		// At height 1.5, 5 north of the origin, inside the -15 to 15 square that the waypoints
		// cover.
		var player = new GameObject("Player") { tag = "Player" };
		player.transform.position = new Vector3(0, 1.5f, 5);
		player.AddComponent<CharacterController>();
		player.AddComponent<AudioSource>();
		// A child of the player, so it follows him; Hand hangs off it, and SlenderAI gets it as
		// PlayerCamera.
		var camera = Node("PlayerCamera", player.transform).gameObject.AddComponent<Camera>();
		camera.tag = "MainCamera";
		camera.gameObject.AddComponent<AudioListener>();
		Player = player.AddComponent<PlayerScript>();
		Player.LeftStep = new[] { SoundManager.Load("StepLeft") };
		Player.RightStep = new[] { SoundManager.Load("StepRight") };
		Player.WhiteScreen = whiteScreen;
		Player.Hand = Node("Hand", camera.transform, new Vector3(0.3f, -0.3f, 0.5f));
		Player.WinCamera = Node("WinCamera").gameObject.AddComponent<Camera>();
		Player.CameraAnim = Animated("WinCameraAnim", 3);
		Player.DoorAnim = Animated("Door", 1);
		Player.LightAnim = light;
		Player.WinComics = comics;
		Player.HaveItemLabel = Hidden("HaveItemLabel");
		Player.WinComicsBackground = Animated("WinComicsBackground", 4);
		Controller = player.AddComponent<PlayerMovementController>();
		Controller.PlayerCam = camera.transform;
		Controller.StartSpeed = 2;
		Controller.RunSpeed = 4;
		Controller.TouchAreaRadius = 0.5f;
		Controller.ViewAngle = 60;
		Controller.Sensitivity = 0.5f;
		Controller.YSensitivity = 1;

		var slender = new GameObject("Slender");
		// 18 units south of the player (z -13 against 5), so behind him while he faces north.
		slender.transform.position = new Vector3(0, 0, -13);
		slender.AddComponent<Seeker>();
		Slender = slender.AddComponent<SlenderAI>();
		Slender.PlayerCamera = camera;
		Slender.NoiseAS = slender.AddComponent<AudioSource>();
		Slender.SlenderBreathAS = slender.AddComponent<AudioSource>();
		Slender.TrapAS = slender.AddComponent<AudioSource>();
		Slender.Tentacles = Node("Tentacles", slender.transform);
		Slender.WhiteScreen = whiteScreen;
		Slender.NoiseSprite = noise;
		Slender.Avatar = Node("Model", slender.transform).gameObject;
		Slender.Avatars = new[] { Node("Avatar1", slender.transform).gameObject, Node("Avatar2", slender.transform).gameObject };
		// The death scene stands at z -30, outside the 30 x 30 square that the waypoints cover.
		var rig = Node("DeathScene", null, new Vector3(0, 0, -30));
		Slender.DeathCamera = Node("DeathCamera", rig, new Vector3(0, 1.5f, 1.5f)).gameObject.AddComponent<Camera>();
		Slender.DeathCamera.gameObject.AddComponent<AudioListener>();
		Slender.DeathSlender = new[] { Node("DeathSlender", rig).gameObject.AddComponent<Animator>(), Node("DeathSlenderShadow", rig).gameObject.AddComponent<Animator>() };
		Slender.DeathTentacles = new[] { Node("DeathTentacles", rig).gameObject.AddComponent<Animator>(), Node("DeathTentaclesShadow", rig).gameObject.AddComponent<Animator>() };
		Slender.DeathMeshes = new SkinnedMeshRenderer[4];
		for (int i = 0; i < 4; i++)
			Slender.DeathMeshes[i] = Node("DeathMesh" + i, rig).gameObject.AddComponent<SkinnedMeshRenderer>();
		Slender.LeftFinger2 = Node("LeftFinger2", rig, new Vector3(-0.3f, 1.4f, 0.4f));
		Slender.RightFinger2 = Node("RightFinger2", rig, new Vector3(0.3f, 1.4f, 0.4f));
		Slender.DeathHead = Node("DeathHead", rig, new Vector3(0, 1.8f, 0));
		// AnimationCurve.Evaluate interpolates in straight lines here, so UpCorrection at 0.5
		// gives 0.1, BackCorrection gives 0.35, and TangashCorrection stays 0.
		Slender.UpCorrection = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0.2f));
		Slender.BackCorrection = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1, 0.2f));
		Slender.TangashCorrection = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
		// Mask 1 holds only bit 0, the Default layer; pickables on ItemLayer 8 would need bit 256.
		Slender.pLayerMask = 1;
		Slender.CheckDistancesPerFrame = 50;
		Slender.MovementDeltaTime = 1;
		Slender.NoiseFarDistance = 10;
		Slender.EyeContactNoiseSpeed = 0.5f;
		Slender.PathEndNoiseSpeed = 0.5f;
		Slender.KillDistance = 2;

		// -15 to 15 in exact 1.5 steps is 21 values per axis, so 441 waypoints in all.
		for (float x = -15; x <= 15; x += 1.5f)
			for (float z = -15; z <= 15; z += 1.5f)
				Node("WayPoint", null, new Vector3(x, 0, z)).gameObject.AddComponent<WayPoint>();

		// All three lie at z 6.5 and height 1, 1.5 ahead of the player: the key is about 1.58 from
		// his position, and the heal and the photo about 1.87.
		Heal = Pickable<HealScript>("Heal", -1);
		Key = Pickable<KeyScript>("Key", 0);
		Item = Pickable<CollectItemScript>("MayaPhoto", 1);
	}

	static Transform Node(string name, Transform parent = null, Vector3 localPosition = default)
	{
		var node = new GameObject(name).transform;
		node.parent = parent;
		node.localPosition = localPosition;
		return node;
	}

	/// <summary>
	/// The clip takes the node's name and lasts length seconds of scaled game time, after which the
	/// Animation stops playing.
	/// </summary>
	static Animation Animated(string name, float length)
	{
		var animation = Node(name).gameObject.AddComponent<Animation>();
		animation.clip = new AnimationClip { name = name, length = length };
		return animation;
	}

	static GameObject Hidden(string name)
	{
		var node = new GameObject(name);
		node.SetActive(false);
		return node;
	}

	// On a table in front of the player's start, within his reach.
	static T Pickable<T>(string name, float x) where T : PickableItem
	{
		var item = Node(name, null, new Vector3(x, 1, 6.5f)).gameObject;
		item.layer = ItemLayer;
		item.AddComponent<SphereCollider>().radius = 0.25f;
		return item.AddComponent<T>();
	}

	/// <summary>
	/// Reads MainMenuControl.Instance, which is set in its Awake, so this is valid only after Load
	/// returns; it is true once the lose or win screen is up.
	/// </summary>
	public bool Over => MainMenuControl.Instance.State == MainMenuState.LoseScreen || MainMenuControl.Instance.State == MainMenuState.WinScreen;

	// One frame with the touches of a line: "id:x,y" in pixels from the bottom left, apart by spaces. An id new on the
	// line begins, a kept one moves, a gone one ends where it was.
	public void Frame(string line)
	{
		var touches = new List<Touch>();
		var now = new Dictionary<int, Vector2>();
		// RemoveEmptyEntries lets runs of spaces pass; an empty line holds no touches, so every
		// finger still held ends.
		foreach (var entry in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			// "3:640,360" splits into 3, 640 and 360; a malformed entry throws from int.Parse,
			// float.Parse or the index.
			var parts = entry.Split(':', ',');
			int id = int.Parse(parts[0]);
			var position = new Vector2(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
			// Began for an id not held last frame, Moved for any change of position, Stationary
			// otherwise; "1:10,10" on two lines in a row gives Began, then Stationary.
			var phase = !_touches.TryGetValue(id, out var was) ? TouchPhase.Began : (was - position).magnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
			touches.Add(new Touch { fingerId = id, phase = phase, position = position });
			// If an id appears twice on a line, two touches are added and the later position is
			// the one kept.
			now[id] = position;
		}
		// A finger missing from the line is reported Ended once, at its last position, and is then
		// forgotten when _touches is replaced.
		foreach (var gone in _touches)
			if (!now.ContainsKey(gone.Key))
				touches.Add(new Touch { fingerId = gone.Key, phase = TouchPhase.Ended, position = gone.Value });
		_touches = now;
		// The touches must be in place before EngineLoop.Frame, which runs Start, Update and the
		// coroutines with them.
		Input.touches = touches.ToArray();
		EngineLoop.Frame();
	}

	public string Status()
	{
		var position = Player.CachedTransform.position;
		// A null or destroyed item counts as false, which gives "-".
		var item = Player.GetCollectItem ? Player.GetCollectItem.name : "-";
		// The invariant culture keeps decimal points whatever the machine's culture; heading is
		// the yaw in degrees from 0 to 360, and slender is the straight-line distance from the
		// player.
		return string.Create(CultureInfo.InvariantCulture, $"t={Time.time:F0}s hp={Player.Hp} keys={Player.Keys} item={item} pos=({position.x:F1}, {position.z:F1}) heading={Player.CachedTransform.rotation.eulerAngles.y:F0} slender={(Slender.transform.position - position).magnitude:F1} noise={Slender.NoiseSprite.alpha:F2} state={MainMenuControl.Instance.State}");
	}
}
