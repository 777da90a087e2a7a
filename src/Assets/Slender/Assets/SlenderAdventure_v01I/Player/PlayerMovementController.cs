/*
 * Turns touch input into first-person movement and looking for the player. Each frame Update
 * assigns fingers to two sides: fingers that start in the left 40% of the screen steer movement
 * like a virtual stick, and the rest turn the body in yaw and the camera in pitch. Taps on
 * pickable items are also passed on to their scripts. MovePlayer drives the CharacterController
 * and, while the player moves, advances the bobbing enumerators, which also play alternating
 * footsteps from PlayerScript's clip arrays. Run switches speed and bobbing between running and
 * walking values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class PlayerMovementController : MonoBehaviour
{

	public float BobbingDelta;
	public float BobbingPeriod;

	public Transform PlayerCam;
	private PlayerScript Player;

	private Transform _myTransform;
	private CharacterController _controller;

	public float StartSpeed;
	public float RunSpeed;

	[HideInInspector] public float Speed;

	private IEnumerator _movementBobbingEnum;

	/// <summary>
	/// Finger ids of the touches now steering movement (left) and looking (right); null means that
	/// side is free.
	/// </summary>
	private int? _leftId, _rightId;
	private Vector2 _leftTouchStartPos, _rightTouchPrevPosition;

	public float TouchAreaRadius;
	private float _radius;
	
	public float ViewAngle;

	[HideInInspector] public bool bRun;
	[HideInInspector] public float RunStartTime;
	
	[Range(0, 1)] public float Sensitivity;
	[Range(0, 2)] public float YSensitivity;

	void Start()
	{
		// Touch radius in pixels: TouchAreaRadius is scaled by dpi, and 216 dpi is assumed when
		// Screen.dpi is reported as 0. For example TouchAreaRadius 0.5 gives 108 pixels.
		_radius = (Screen.dpi >= 0.1f ? Screen.dpi : 216) * TouchAreaRadius;
		// Created once, so the bobbing phase carries over when the player stops and starts again.
		_movementBobbingEnum = MovementBobbing();
		Player = GetComponent<PlayerScript>();
		_myTransform = transform;
		_controller = GetComponent<CharacterController>();
	}
	
	/// <summary>
	/// Each frame first frees any side whose finger is gone from Input.touches, so a finger lost
	/// without an Ended or Canceled phase doesn't keep the side claimed. It then claims new
	/// fingers, moves the player and rotates the view.
	/// </summary>
	void Update()
	{
		//Pre-Touches Checking
		if (!AnyTouch(Input.touches, touch => touch.fingerId == _leftId))
			_leftId = null;

		if (!AnyTouch(Input.touches, touch => touch.fingerId == _rightId))
			_rightId = null;
		
		//Touches Manage
		foreach (var touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				// Touches that begin right of 40% of the screen width drive looking and the rest
				// drive movement; a side already claimed ignores further fingers.
				if (touch.position.x > Screen.width*0.4f)
				{
					if (_rightId == null)
					{
						_rightId = touch.fingerId;
						_rightTouchPrevPosition = touch.position;
					}
				}
				else
				{
					if (_leftId == null)
					{
						_leftId = touch.fingerId;
						_leftTouchStartPos = touch.position;
					}
				}
				
				RaycastHit hit = new RaycastHit();
				
				// Every new touch, on either side, is also a tap: it is cast into the scene, and a
				// hit on an object with a PickableItem component is passed to whichever heal, key
				// or collect script it has.
				Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit);
				
				if (hit.collider != null && hit.collider.gameObject.GetComponent("PickableItem") != null)
				{
					HealScript hs = hit.collider.gameObject.GetComponent<HealScript>();
					if (hs != null)
						hs.OnMouseUpAsButton();
					
					KeyScript ks = hit.collider.gameObject.GetComponent<KeyScript>();
					if (ks != null)
						ks.OnMouseUpAsButton();
					
					CollectItemScript cis = hit.collider.gameObject.GetComponent<CollectItemScript>();
					if (cis != null)
						cis.OnMouseUpAsButton();
				}
			}

			if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
			{
				if (touch.fingerId == _leftId)
					_leftId = null;
				if (touch.fingerId == _rightId)
					_rightId = null;
			}
		}
		
		MovePlayer();

		RotateView();
	}

	void RotateView()
	{
		if (_rightId != null)
		{
			var temp = FirstTouch(Input.touches, touch1 => touch1.fingerId == _rightId);
		
			if(temp == null)
				return;
		
			var touch = temp.Value;

			var delta = touch.position - _rightTouchPrevPosition;
			// Pitch and yaw change by the drag in pixels times dpi × 0.0025 and Sensitivity, and
			// pitch is also scaled by YSensitivity. For example a 10-pixel drag at 216 dpi with
			// Sensitivity 1 turns 5.4 degrees.
			float newX = PlayerCam.localRotation.eulerAngles.x - delta.y * (Screen.dpi >= 0.1f ? Screen.dpi : 216) * 0.0025f * Mathf.Clamp(Sensitivity, 0, 1) * YSensitivity;
			float newY = _myTransform.localRotation.eulerAngles.y + delta.x * (Screen.dpi >= 0.1f ? Screen.dpi : 216) * 0.0025f * Mathf.Clamp(Sensitivity, 0, 1);
			// eulerAngles.x lies in 0–360, so looking down past ViewAngle lands in (ViewAngle,
			// 180) and looking up past it lands in [180, 360 − ViewAngle); these are snapped to 60
			// and 300 degrees.
			if (newX > ViewAngle && newX < 180)
			{
				newX = 60;
			}
			if (newX >= 180 && newX < 360-ViewAngle)
			{
				newX = 300;
			}
			// Pitch goes on the camera and yaw on the body, so MovePlayer's TransformDirection
			// follows yaw only.
			PlayerCam.localRotation = Quaternion.Euler(newX, 0, 0);
			_myTransform.localRotation = Quaternion.Euler(0, newY, 0);
			// Storing the last position makes rotation follow each frame's drag rather than the
			// distance from where the finger went down.
			_rightTouchPrevPosition = touch.position;
    	}
	}

	//Check whether any touch meets the condition
	private static bool AnyTouch(IEnumerable<Touch> touches, Func<Touch, bool> condition)
	{
		foreach (var touch in touches)
		{
			if (condition(touch))
			{
				return true;
			}
		}
		
		return false;
	}

	private static IEnumerable<Touch> WhereTouch(IEnumerable<Touch> touches, Func<Touch, bool> condition)
	{
		List<Touch> elements = new List<Touch>();
		
		foreach (var touch in touches)
		{
			if (condition(touch))
			{
				elements.Add(touch);
			}
		}
		
		return elements;
	}

	/// <summary>
	/// Nullable so callers can tell "no match" apart from a default Touch.
	/// </summary>
	private static Touch? FirstTouch(IEnumerable<Touch> touches, Func<Touch, bool> condition)
	{
		
		foreach (var touch in touches)
		{
			if (condition(touch))
			{
				return touch;
			}
		}

		return null;
	}

	void MovePlayer()
	{
		//Direction for moving
		var direction = Vector3.zero;
		
		//Do for left touch
		if (_leftId != null)
		{
			var temp = FirstTouch(Input.touches, touch => touch.fingerId == _leftId);
			
			if(temp != null)
			{
				var touch = temp.Value;
				
				// Offset from where the finger went down, capped at _radius and scaled to a length
				// of at most 1. With a 108-pixel radius, a 216-pixel drag to the right gives (1,
				// 0), which is full speed sideways.
				var delta = Vector2.ClampMagnitude(touch.position - _leftTouchStartPos, _radius) / _radius;
				direction = _myTransform.TransformDirection(new Vector3(delta.x, 0, delta.y));
			}
			
			//Apply speed
			direction *= Speed;
		}

		
		
		//Move character
		_controller.SimpleMove(direction);

		//If character moving not on the place - do bubbling
		if (Math.Abs(direction.x) > 0.01f || Math.Abs(direction.z) > 0.01f)
		{
			// Bobbing only advances on frames with horizontal motion above 0.01 on x or z;
			// otherwise the camera eases 20% per frame back toward local height 0.
			_movementBobbingEnum.MoveNext();
		}
		else
		{
			PlayerCam.localPosition = Vector3.Lerp(PlayerCam.localPosition, new Vector3(PlayerCam.localPosition.x, 0,  PlayerCam.localPosition.z), 0.2f);
		}
	}

	private IEnumerator MovementBobbing()
	{
		// Bob offsets are added to the camera's local position as it was on the first bobbing
		// frame.
		var startposition = PlayerCam.localPosition;
		var clampposenum = ClampCamPos();

		//Do infinity
		while (true)
		{
			clampposenum.MoveNext();
			
			// A halfway blend each frame smooths the triangle wave coming from ClampCamPos.
			PlayerCam.localPosition = Vector3.Lerp(PlayerCam.localPosition, startposition + new Vector3(0, clampposenum.Current, 0), 0.5f);

			yield return null;
		}

	}

	/// <summary>
	/// Endless triangle wave between −BobbingDelta and +BobbingDelta, moving at
	/// BobbingDelta/BobbingPeriod units per second, so crossing the full range takes about 2 ×
	/// BobbingPeriod seconds. The walking preset from Run (0.015 over 0.17 s) moves about 0.088
	/// units per second. Each time the wave reaches the bottom, a footstep plays.
	/// </summary>
	private IEnumerator<float> ClampCamPos()
	{
		bool left = false;
		var position = 0f;

		var direction = false;
		
		while (true)
		{
			if (direction == false)
			{
				// With BobbingPeriod 0 or less the position never moves and no steps play.
				if (BobbingPeriod > 0)
					position -= BobbingDelta/BobbingPeriod*Time.smoothDeltaTime;

				yield return position;
				
				// Reaching the bottom plays a footstep, alternating between the left and right
				// clip arrays, and turns the wave upward.
				if (position <= -BobbingDelta)
				{
					AudioClip stepClip;
					
					if (left)
					{
						int n = UnityEngine.Random.Range(0, Player.LeftStep.Length - 1);
						stepClip = Player.LeftStep[n];
					}
					else
					{
						int n = UnityEngine.Random.Range(0, Player.RightStep.Length - 1);
						stepClip = Player.RightStep[n];
					}
					
					left = !left;
				
					StartCoroutine(PlayStep(stepClip));
					direction = true;
				}
				
			}
			else
			{
				if (BobbingPeriod > 0)
					position += BobbingDelta/BobbingPeriod*Time.smoothDeltaTime;

				yield return position;

				if (position >= BobbingDelta)
					direction = false;
			}
		}
	}

	/// <summary>
	/// Switches between the run and walk presets; RunStartTime is only stamped when running starts.
	/// </summary>
	public void Run(bool parRun)
	{
		if (parRun)
		{
			BobbingDelta = 0.010f;
			BobbingPeriod = 0.08f;
			Speed = RunSpeed;
			RunStartTime = Time.time;
		}
		else
		{
			BobbingDelta = 0.015f;
			Speed = StartSpeed;
			BobbingPeriod = 0.17f;
		}
		bRun = parRun;
	}
	
	private IEnumerator PlayStep(AudioClip AC)
	{
		// A random delay of up to 0.08 s and a volume between 15% and 50% of the SFX volume vary
		// each step.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.08f));
		float volume = UnityEngine.Random.Range(SoundManager.GetVolumeSFX() * 0.15f, SoundManager.GetVolumeSFX() * 0.5f);
		SoundManager.PlaySFX(Player.AS, AC, false, 0f, volume);
	}
}
