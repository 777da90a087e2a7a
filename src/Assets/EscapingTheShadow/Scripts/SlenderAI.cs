/*
 * Drives a pursuing enemy. Each unpaused frame, Update steps three hand-held enumerators.
 * RebuildPath finds waypoints near the player with a clear ray to them and asks the Seeker for a
 * path to the nearest one. Move hops along that path at timed intervals, but only to spots the
 * player camera cannot see. NoiseController turns path length, eye contact and hidden closeness
 * into a noise level that drives audio, a noise sprite, tentacle scale and the player's running.
 * When that level or a visible close approach crosses its limit, Death sets _killing, which stops
 * the loops at their next check and runs the death-camera sequence ending in the player's Lose
 * call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using System;

public sealed class SlenderAI : MonoBehaviour
{
	/// <summary>
	/// Becomes true when Death starts; no code here ever resets it.
	/// </summary>
	public bool bKilling
	{
		get { return _killing; }
	}

	/// <summary>
	/// RebuildPath yields whenever the loop index is a multiple of this, so it must be nonzero, and
	/// index 0 always costs a frame.
	/// </summary>
	public int CheckDistancesPerFrame = 10;
	public int RaycastPointsPerFrame = 1;
	public Camera PlayerCamera;
	
	public float EyeContactDistance = 6f;
	/// <summary>
	/// Scales the combined noise before smoothing, so with 0.75 the smoothed level settles at most
	/// near 0.75.
	/// </summary>
	public float DeadlyNoiseValue = 0.75f;
	/// <summary>
	/// Seconds of level time the death camera waits before its track starts; SlowMo begins 0.15
	/// seconds earlier.
	/// </summary>
	public float TimeCorrection = 1f;
	
	public AudioSource NoiseAS;
	public AudioSource SlenderBreathAS;
	public AudioSource TrapAS;
	private AudioSource breathAS;
	
	public Transform Tentacles;
	private LvlMainScript MS;
	
	public UISprite WhiteScreen;
	private AnimatedAlpha WhiteScreenAlpha;

	public Camera DeathCamera;
	public Animator[] DeathSlender;
	public Animator[] DeathTentacles;
	public SkinnedMeshRenderer[] DeathMeshes;
	public Transform LeftFinger2;
	public Transform RightFinger2;
	public Transform DeathHead;

	public GameObject Avatar;
	public GameObject[] Avatars;
	private float LastBreathTime;
	private float LastAvatarTime;
	private float SoundPeriod;
	private float LastTrapTime;
	private bool LastIsInPCamera;
	/// <summary>
	/// Waypoints farther than this from the player (4 when squared) are ignored, and it also bounds
	/// the waypoint raycasts.
	/// </summary>
	const float WpMaxDistance = 2f;

	#region Privates

	private PlayerScript _player;
	private PlayerMovementController _playerController;
	private Seeker _pathSeeker;
	private Transform _cachedTransform;

	/// <summary>
	/// Stepped by Update's MoveNext rather than StartCoroutine, so MS.Paused freezes all three
	/// together.
	/// </summary>
	private IEnumerator _moveEnumerator;
	private IEnumerator _rebuildPathEnumerator;
	private IEnumerator _noiseControllerEnumerator;

	private List<WayPoint> _tmpClosestPoints;
	private WayPoint[] _points;
	/// <summary>
	/// Kept across rebuild passes and pruned each pass, unlike _tmpClosestPoints, which is rebuilt
	/// from scratch.
	/// </summary>
	private List<WayPoint> _closestPoints;

	public LayerMask pLayerMask;
	
	private float _lastRebuildTime;
	/// <summary>
	/// Null until the first path arrives; Move waits on it, and NoiseController skips its
	/// path-based terms until then.
	/// </summary>
	private Path _readyPath;

	public float MovementDeltaTime;

	/// <summary>
	/// Smoothed noise level that feeds volume, sprite alpha, tentacle scale and the running and
	/// breathing thresholds.
	/// </summary>
	private float _lerpNoiseValue;
	public bool _killing;
	private WayPoint _lastClosest;

	public UISprite NoiseSprite;
	public float NoiseFarDistance;
	public float EyeContactNoiseSpeed;
	public float PathEndNoiseSpeed;

	public AnimationCurve UpCorrection;
	public AnimationCurve BackCorrection;
	public AnimationCurve TangashCorrection;

	public float KillDistance;

	#endregion

	#region Life cycle

	/// <summary>
	/// The enumerators are created here, so Update depends on Awake having run.
	/// </summary>
	void Awake()
	{
		WhiteScreenAlpha = WhiteScreen.gameObject.GetComponent<AnimatedAlpha>();
		
		_playerController = FindObjectOfType<PlayerMovementController>();

		_cachedTransform = transform;
		_player = FindObjectOfType<PlayerScript>();
		_pathSeeker = GetComponent<Seeker>();

		_rebuildPathEnumerator = RebuildPath();
		_noiseControllerEnumerator = NoiseController();
		_moveEnumerator = Move();
	}

	void Start()
	{	
		breathAS = _player.AS2;
		MS = FindObjectOfType<LvlMainScript>();
		
		for (int i = 0; i < Avatars.Length; i++)
		{
			Avatars[i].SetActive(false);
		}		

		// Untagged and disabled so that it neither counts as the main camera nor listens until
		// Death switches to it.
		DeathCamera.tag = "Untagged";
		DeathCamera.enabled = false;
		DeathCamera.gameObject.SetActive(false);
		DeathCamera.GetComponent<AudioListener>().enabled = false;
		// Assumes at least four death meshes; DeathSlenderWrap toggles pairs 0/2 against 1/3.
		DeathMeshes[1].enabled = false;
		DeathMeshes[3].enabled = false;
		
		_points = FindObjectsOfType<WayPoint>();
		_closestPoints = new List<WayPoint>();
	}
	private bool IsAvatarAppearing;

	void Update()
	{
		// While paused the breath is muted and no enumerator advances.
		if (MS.Paused)
		{
			SlenderBreathAS.volume = 0;
			return;
		}

		_rebuildPathEnumerator.MoveNext();
		if (!_killing)
			_noiseControllerEnumerator.MoveNext();
		if (!IsInPlayerCamera() || !_killing)
			_moveEnumerator.MoveNext();

		// Only yaw is kept, so the body turns toward the player without tilting.
		var plSlenderDir = (_player.CachedTransform.position - _cachedTransform.position).normalized;
		Quaternion rotation = Quaternion.LookRotation(plSlenderDir, new Vector3(0, 1, 0));
		_cachedTransform.rotation = Quaternion.Euler(0f, rotation.eulerAngles.y, 0f);
	}
	#endregion

	/// <summary>
	/// Waits MovementDeltaTime seconds between hops; with 0.5 it makes at most two hops a second.
	/// Each hop jumps straight to vectorPath[1], the first node after the path's start.
	/// </summary>
	private IEnumerator Move()
	{
		float lastMoveTime = Time.time;
		while (!_killing)
		{
			while ((Time.time - lastMoveTime) < MovementDeltaTime)
			{
				yield return null;
			}
			lastMoveTime = Time.time;
			while (_readyPath == null)
				yield return null;
			if (_readyPath.vectorPath.Count < 2)
			{
				continue;
			}
			Vector3 cachedpos = _cachedTransform.position;

			_cachedTransform.position = _readyPath.vectorPath[1];
			// A hop that would leave it visible is undone, so it only relocates to spots the
			// player cannot see.
			if (IsInPlayerCamera())
			{
				_cachedTransform.position = cachedpos;
			}

			for (int i = 0; i < _readyPath.vectorPath.Count - 1; i++)
			{
				Debug.DrawLine(_readyPath.vectorPath[i], _readyPath.vectorPath[i + 1], Color.red, 0.2f);
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Visible means the point 0.5 above the pivot lies inside every frustum plane and a masked ray
	/// toward the player first hits a collider tagged "Player"; both tests must pass.
	/// </summary>
	private bool IsInPlayerCamera()
	{
		Vector3 eyePosition = _cachedTransform.position + new Vector3(0, 0.5f, 0);

		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(PlayerCamera);

		for (int i = 0; i < planes.Length; i++)
		{
			if (!planes[i].GetSide(eyePosition))
			{
				return false;
			}
		}

		var target = _player.CachedTransform.position;
		var dir = (target - eyePosition).normalized;
		Ray ray = new Ray(eyePosition, dir);
		RaycastHit hit;
		Physics.Raycast(ray, out hit, PlayerCamera.farClipPlane, pLayerMask);
		Debug.DrawLine(eyePosition, hit.point, Color.blue);
		// A missed ray leaves hit.collider null, which counts as not visible.
		if (hit.collider == null) return false;
		return hit.collider.tag == "Player";
	}

	/// <summary>
	/// Each pass has four stages: collect waypoints within range, prune kept ones that went out of
	/// range or lost their ray, add new in-range ones whose ray reaches the player, then path to
	/// the nearest survivor.
	/// </summary>
	private IEnumerator RebuildPath()
	{
		while (!_killing)
		{
			_tmpClosestPoints = new List<WayPoint>();
			for (int i = 0; i < _points.Length; i++)
			{
				float distance = _points[i].CachedTransform.position.SqrDistanceTo(_player.CachedTransform.position);
				if (distance <= WpMaxDistance * WpMaxDistance)
				{
					_tmpClosestPoints.Add(_points[i]);
				}
				if (i%CheckDistancesPerFrame == 0)
				{
					yield return null;
				}
			}

			// Checking
			for (int i = 0; i < _closestPoints.Count; i++)	
			{			
				if (_closestPoints[i].CachedTransform.position.SqrDistanceTo(_player.CachedTransform.position) > WpMaxDistance*WpMaxDistance)
				{					
					_closestPoints.RemoveAt(i);
				}
				else
				{
					var dir = (_player.CachedTransform.position - _closestPoints[i].CachedTransform.position).normalized;
					RaycastHit hit;
					if (Physics.Raycast(_closestPoints[i].CachedTransform.position, dir, out hit, WpMaxDistance, pLayerMask))
					{
						if (hit.collider.tag != "Player")
						{				
							_closestPoints.RemoveAt(i);
						}
					}
				}
				if (i%RaycastPointsPerFrame == 0)
				{
					yield return null;
				}
			}

			for (int i = 0; i < _tmpClosestPoints.Count; i++)
			{
				var dir = (_player.CachedTransform.position - _tmpClosestPoints[i].CachedTransform.position).normalized;
				RaycastHit hit;
				// The range is 0.1 longer than the distance filter, so a waypoint right at the
				// edge can still reach the player's collider.
				if (Physics.Raycast(_tmpClosestPoints[i].CachedTransform.position, dir, out hit, WpMaxDistance + 0.1f, pLayerMask))
				{
					if (hit.collider != null)
					{						
						if (hit.collider.tag == "Player")
						{
							// Kept points carry over between passes, so Contains prevents
							// duplicates.
							if (_closestPoints.Contains((_tmpClosestPoints[i])) == false)
								_closestPoints.Add(_tmpClosestPoints[i]);							
						}
					}
				}
				if (i % RaycastPointsPerFrame == 0)
				{
					yield return null;
				}
			}

			// Picks the nearest point by squared distance; with points at 1.2 and 0.8 units, the
			// one at 0.8 wins.
			WayPoint closest = null;
			foreach (var point in _closestPoints)
			{
				if (closest == null)
				{
					closest = point;
					continue;
				}

				if (point.CachedTransform.position.SqrDistanceTo(_player.CachedTransform.position) < closest.CachedTransform.position.SqrDistanceTo(_player.CachedTransform.position))
				{
					closest = point;
				}
			}

			// If no waypoint qualifies, the previous _readyPath stays in use.
			if (closest != null)
			{
                _lastClosest = closest;

                var path = _pathSeeker.StartPath(_cachedTransform.position, closest.CachedTransform.position);
				yield return path.WaitForPath();

				_readyPath = path;
			}
		}
	}

	private IEnumerator NoiseController()
	{
		float eyecontactvalue = 0;
		float endpathnoisevalue = 0;

		// The looping noise starts at volume 0 and is made 2D, so only volume, not position,
		// changes how it sounds.
		SoundManager.PlaySFX(NoiseAS, SoundManager.LoadFromGroup("Noise"), true, 0, 0);
		SoundManagerTools.make2D(ref NoiseAS);

		while (!_killing)
		{
			bool RCast = false;
			var target = _player.CachedTransform.position;
			var dir = (target - (_cachedTransform.position + new Vector3(0, 0.5f, 0))).normalized;
			Ray ray = new Ray(_cachedTransform.position + new Vector3(0, 0.5f, 0), dir);
			RaycastHit hit;
			Physics.Raycast(ray, out hit, PlayerCamera.farClipPlane, pLayerMask);
			Debug.DrawLine(_cachedTransform.position + new Vector3(0, 0.5f, 0), hit.point, Color.blue);
			if (hit.collider != null)
				RCast = (hit.collider.tag == "Player");
			if (_readyPath != null)
				if (_readyPath.path.Count > 5)
				{
					SlenderBreathAS.volume = 0f;
				}
				else
				{
					SlenderBreathAS.volume = SoundManager.GetVolumeSFX();
				}
			// Rises at EyeContactNoiseSpeed per second while visible within EyeContactDistance,
			// otherwise falls, and is clamped to 0..1. At speed 0.5, two seconds of contact take
			// it from 0 to 1.
			eyecontactvalue += IsInPlayerCamera() && (_player.CachedTransform.position.SqrDistanceTo(_cachedTransform.position) < EyeContactDistance * EyeContactDistance) ? EyeContactNoiseSpeed * Time.smoothDeltaTime : -EyeContactNoiseSpeed * Time.smoothDeltaTime;
			// Rises when the enemy is out of view yet has a clear ray to the player within
			// KillDistance.
			endpathnoisevalue += (!IsInPlayerCamera() && RCast && (_cachedTransform.position.SqrDistanceTo(_player.CachedTransform.position) < KillDistance*KillDistance)) ? PathEndNoiseSpeed * Time.smoothDeltaTime : -PathEndNoiseSpeed * Time.smoothDeltaTime;
			eyecontactvalue = Mathf.Clamp(eyecontactvalue, 0, 1);
			endpathnoisevalue = Mathf.Clamp(endpathnoisevalue, 0, 1);

			float distancevalue = 0f;
			if (_readyPath != null)
			{
				// With NoiseFarDistance 20 and a path length of 5 to the player, this is 1 − 5/20
				// = 0.75. Any length of 20 or more gives 0, and NoiseFarDistance must be nonzero.
				distancevalue = 1 - (Mathf.Min(_readyPath.Length(_player.CachedTransform), NoiseFarDistance) / NoiseFarDistance);
			}

			float value;
			// Fills the gap left by distance: with distance 0.75 and contact 0.5, the value is
			// 0.75 + 0.25 × 0.5 = 0.875. It reaches 1 only when one term is saturated.
			if (IsInPlayerCamera())
			{
				value = distancevalue + (1 - distancevalue) * eyecontactvalue;
			}
			else
			{
				value = distancevalue + (1 - distancevalue) * endpathnoisevalue;
			}

			// Moves 20% of the way each frame; starting from 0 toward a target of 0.6, it reads
			// 0.12 after one frame.
			_lerpNoiseValue = Mathf.Lerp(_lerpNoiseValue, value * DeadlyNoiseValue, 0.2f);
			SoundManager.SetVolumeSFX(_lerpNoiseValue > 0.02f ? _lerpNoiseValue : 0f, false, NoiseAS);
			if (_lerpNoiseValue < 0.001f)
			{
				if (NoiseSprite.enabled)
				{
					NoiseSprite.enabled = false;
				}

				// Running and breathing stop only after the noise fades and the run has lasted
				// over 5 seconds.
				if ((Time.time - _playerController.RunStartTime) > 5f)
				{
					_playerController.Run(false);
					_player.Breathing = false;
				}
			}

			if (_lerpNoiseValue > 0.001f && !NoiseSprite.enabled)
			{
				NoiseSprite.enabled = true;
			}

			if (_lerpNoiseValue > 0.15f && !bKilling)
			{
				// Restarts the breath loop only if another clip is loaded, so it isn't restarted
				// every frame.
				if (breathAS.clip != SoundManager.Load("breath"))
					SoundManager.PlaySFX(breathAS, SoundManager.Load("breath"), true, 0f, SoundManager.GetVolumeSFX());
				_player.Breathing = true;
				_playerController.Run(true);
			}

			NoiseSprite.alpha = _lerpNoiseValue;

			// AvatarAppear resets LastAvatarTime only when the enemy is visible; otherwise its
			// coroutine exits at once and is tried again next frame.
			if (Time.timeSinceLevelLoad - LastAvatarTime > 2f)
			{
				StartCoroutine(AvatarAppear());
			}
			Tentacles.localScale = new Vector3(_lerpNoiseValue, _lerpNoiseValue, _lerpNoiseValue);
			// Death sets _killing on its first step, so later starts in the same or following
			// frames exit immediately.
			if (value > 0.99f || (_cachedTransform.position.SqrDistanceTo(_player.CachedTransform.position) < KillDistance*KillDistance && IsInPlayerCamera()))
			{
				StartCoroutine(Death());
			}
			yield return null;

			if (!LastIsInPCamera && IsInPlayerCamera() && _killing)
				SoundManager.PlaySFX(TrapAS, SoundManager.LoadFromGroup("Trap"), false);
			LastIsInPCamera = IsInPlayerCamera();
		}
	}
	/// <summary>
	/// Swaps the main avatar for a random alternative facing the player for three frames and raises
	/// the noise volume by 0.1 during that time. Avatars must be non-empty, since the index range
	/// excludes Length.
	/// </summary>
	private IEnumerator AvatarAppear()
	{
		if (!IsInPlayerCamera())
			yield break;
		IsAvatarAppearing = true;
		int AvatarIndex = UnityEngine.Random.Range(0, Avatars.Length);
		LastAvatarTime = Time.timeSinceLevelLoad;
		var plAvDir = _player.CachedTransform.position - Avatars[AvatarIndex].transform.position;
		plAvDir = plAvDir.normalized;
		Quaternion rotation = Quaternion.LookRotation(plAvDir, new Vector3(0, 1, 0));
		Avatars[AvatarIndex].transform.rotation = Quaternion.Euler(0f, rotation.eulerAngles.y, 0f);
		Avatar.SetActive(false);
		Avatars[AvatarIndex].SetActive(true);
		SoundManager.SetVolumeSFX(NoiseAS.volume + 0.1f, false, NoiseAS);
		yield return null;
		yield return null;
		yield return null;		
		SoundManager.SetVolumeSFX(NoiseAS.volume - 0.1f, false, NoiseAS);
		Avatars[AvatarIndex].SetActive(false);
		Avatar.SetActive(true);
		IsAvatarAppearing = false;
	}

	/// <summary>
	/// Over one second it raises the noise sprite to opaque and scales player speed each frame by 1
	/// − elapsed/0.8, which is 0.5 at 0.4 seconds. It then disables movement, switches to the death
	/// camera and fades the sprite by 0.03 per frame.
	/// </summary>
	private IEnumerator Death()
	{
		if (_killing)
		{
			yield break;
		}
		_killing = true;

		_player.Breathing = false;
		breathAS.Stop();
		DeathCamera.transform.LookAt(DeathHead);

		float StartTime = Time.time;
		while (Time.time - StartTime < 1f)
		{
			// Lerp clamps its t, so the alpha reaches 1 by 0.8 seconds.
			float alpha = Mathf.Lerp(NoiseSprite.color.a, 1f, (Time.time - StartTime) / 0.8f);
			NoiseSprite.color = new Color(1f, 1f, 1f, alpha);
			_playerController.Speed = _playerController.Speed * (1f - (Time.time - StartTime) / 0.8f);
			yield return null;
		}

		breathAS.Stop();
		FindObjectOfType<PlayerMovementController>().enabled = false;
		MainMenuControl.Instance.State = MainMenuState.None;		
		StartCoroutine(OffSound(NoiseAS, 0f));
		StartCoroutine(CameraPosRot());

		SoundManager.StopMusicImmediately();
		PlayerCamera.gameObject.SetActive(false);
		DeathCamera.enabled = true;
		DeathCamera.GetComponent<AudioListener>().enabled = true;
		// Retagging makes DeathCamera what Camera.main returns from now on.
		DeathCamera.tag = "MainCamera";
		DeathCamera.gameObject.SetActive(true);
		while (NoiseSprite.color.a > 0.01f)
		{
			float alpha = NoiseSprite.color.a - 0.03f;
			NoiseSprite.color = new Color(1f, 1f, 1f, alpha);
			yield return null;
		}
	}
	
	private IEnumerator DeathSlenderWrap()
	{
		float StartTime = Time.timeSinceLevelLoad;
		SoundManager.SetVolumeSFX(0.5f, false, NoiseAS);		
		// The time is checked only at the top, so the last flicker cycle can run past 3.067
		// seconds.
		while (Time.timeSinceLevelLoad - StartTime < 3.067f)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 0.7f));
			DeathMeshes[0].enabled = true;
			DeathMeshes[1].enabled = false;
			DeathMeshes[2].enabled = true;
			DeathMeshes[3].enabled = false;
			yield return null;
			DeathMeshes[0].enabled = false;
			DeathMeshes[1].enabled = true;
			DeathMeshes[2].enabled = false;
			DeathMeshes[3].enabled = true;
			Color newC = new Color(1f, 1f, 1f, 0.3f);
			NoiseSprite.color = newC;
			NoiseAS.Play();
			yield return null;
			yield return null;
			yield return null;
			yield return null;
			newC = new Color(1f, 1f, 1f, 0f);
			NoiseSprite.color = newC;
			NoiseAS.Stop();
		}
	}

	/// <summary>
	/// Moves the death camera along a track normalised over 3.067 seconds of level time, so t is
	/// about 0.49 at 1.5 seconds. The position is 40% of the way from the left finger to the right,
	/// lifted by UpCorrection, pulled back by BackCorrection, with x pinned to the head. It ends by
	/// calling the player's Lose.
	/// </summary>
	private IEnumerator CameraPosRot()
	{
		Transform CameraTr = DeathCamera.transform;
		Vector3 StartPos = DeathCamera.transform.position;

		Quaternion StartRot = DeathCamera.transform.rotation;
		SoundManager.PlaySFX(TrapAS, SoundManager.LoadFromGroup("Trap"));
		SoundManager.PlaySFX(SlenderBreathAS, SoundManager.Load("DeathScene"));
		WhiteScreen.gameObject.SetActive(true);
		Color newColor = new Color(0.5f, 0, 0, 0);
		WhiteScreen.color = newColor;
		WhiteScreenAlpha.alpha = 0f;
		CameraTr.position = StartPos;
		CameraTr.rotation = StartRot;
		for (int i = 0; i < 2; i++)
		{
			DeathSlender[i].CrossFade("Death", 0);
			DeathTentacles[i].CrossFade("TentacleDeath", 0);
		}
		StartCoroutine(DeathSlenderWrap());
		StartCoroutine(SlowMo());

		float StartTime = Time.timeSinceLevelLoad;
		// This wait and the track both use scaled time, so SlowMo stretches them in real time.
		yield return new WaitForSeconds(TimeCorrection);
		float t = (Time.timeSinceLevelLoad - StartTime)/3.067f;
		StartCoroutine(BlackScreen());
		while (t < 1f)
		{
			t = (Time.timeSinceLevelLoad - StartTime) / 3.067f;
			Vector3 NewPos = Vector3.Lerp(LeftFinger2.position, RightFinger2.position, 0.4f) + Vector3.up * UpCorrection.Evaluate(t) - CameraTr.forward * BackCorrection.Evaluate(t);
			NewPos = new Vector3(DeathHead.position.x, NewPos.y, NewPos.z);
			// After this point the camera jitters by up to ±0.002 on x and y each frame.
			if (t > 0.5868927f)
			{
				NewPos += new Vector3(UnityEngine.Random.Range(-0.002f, 0.002f), UnityEngine.Random.Range(-0.002f, 0.002f), 0f);
			}
			if (t > 0.7825237f && t < 0.88033915f)
			{
				// Inside this t window, the frame blocks for a burst of white flashes while the
				// camera holds still.
				for (int i = 0; i < UnityEngine.Random.Range(5, 8); i++)
				{
					NoiseSprite.color = new Color(1f, 1f, 1f, 1f);
					yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.03f));
					NoiseSprite.color = new Color(1f, 1f, 1f, 0f);
					yield return new WaitForSeconds(UnityEngine.Random.Range(0.03f, 0.05f));
				}
			}
			Vector3 dir = (DeathHead.transform.position + Vector3.up * TangashCorrection.Evaluate(t) - CameraTr.position).normalized;
			Quaternion newRot = Quaternion.LookRotation(dir);
			// Yaw is forced to 180 while pitch and roll follow the direction to the head.
			Quaternion rot = Quaternion.Euler(newRot.eulerAngles.x, 180, newRot.eulerAngles.z);
			CameraTr.rotation = rot;
			CameraTr.position = NewPos;
			yield return null;
		}
		WhiteScreen.gameObject.SetActive(false);
		_player.Lose(CauseOfDeath.Slender);
	}

	/// <summary>
	/// After 0.2 seconds, each frame lowers red by 0.0065 and raises alpha by 0.013. Starting from
	/// red 0.5 and alpha 0, it reaches opaque near-black in about 77 frames.
	/// </summary>
	private IEnumerator BlackScreen()
	{
		WhiteScreen.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		Color newColor = new Color(0.5f, 0, 0, 0);
		while (WhiteScreen.color.a < 0.999f)
		{
			newColor = new Color(WhiteScreen.color.r - 0.0065f, 0, 0, WhiteScreen.color.a + 0.013f);
			WhiteScreenAlpha.alpha = WhiteScreen.color.a + 0.013f;
			WhiteScreen.color = newColor;
			yield return null;
		}
	}

	/// <summary>
	/// Uses realtimeSinceStartup because timeScale changes scaled time. The first ramp stops at t
	/// 0.93, so the scale bottoms out near 1 − 0.85 × 0.93 ≈ 0.21, and it ends by restoring a scale
	/// of 1.
	/// </summary>
	private IEnumerator SlowMo()
	{
		yield return new WaitForSeconds(TimeCorrection - 0.15f);
		float StartTime = Time.realtimeSinceStartup;
		float t = 0f;
		while (t < 0.93f)
		{
			t = (Time.realtimeSinceStartup - StartTime) / 0.15f;
			Time.timeScale = Mathf.Lerp(1f, 0.15f, t);
			yield return null;
		}
		StartTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(0.25f);
		t = 0f;
		while (t < 0.93f)
		{
			t = (Time.realtimeSinceStartup - StartTime) / 0.15f;
			Time.timeScale = Mathf.Lerp(0.15f, 1f, t);
			yield return null;
		}
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Lowers volume by 0.005 per frame, so a source at 0.5 takes about 100 frames. At 0.002 or
	/// below, volume is set to 0. NoiseAS is only muted; other sources are stopped, and fading
	/// breathAS or SlenderBreathAS records a real-time stamp.
	/// </summary>
	public IEnumerator OffSound(AudioSource AS, float delay = 0f)
	{
		yield return new WaitForSeconds(delay);

		while (AS.volume >= 0f)
		{
			AS.volume -= 0.005f;
			if (AS.volume <= 0.002f)
			{
				AS.volume = 0f;
				if (AS == NoiseAS)
					yield break;
				SoundManager.StopSFXObject(AS);
				if (AS == breathAS)
				{
					LastBreathTime = Time.realtimeSinceStartup;
				}
				if (AS == SlenderBreathAS)
				{
					LastTrapTime = Time.realtimeSinceStartup;
				}
				AS.Stop();
				yield break;
			}
			yield return null;
		}
	}

}
