/*
 * Holds the player's state (health, keys, the collected item and audio sources) and runs the
 * end-of-level flows. Awake caches scene objects and adds a second AudioSource, AS2, for voice and
 * breathing, leaving AS for other sounds. The public coroutines GGPhrases and ConsumeHp loop until
 * Hp runs out or the AI's kill starts. GGPhrases plays voice lines and breathing that pause with
 * the game. ConsumeHp drains Hp and, when it ends without the AI kill, plays a red fade and calls
 * Lose. Win runs a scripted ending that finishes in WinItemScreen, while WinItemScreen and Lose
 * hand off to menu states.
 */
using UnityEngine;
using System.Collections;

public class PlayerScript : MonoBehaviour
{
	[HideInInspector] public int Keys;
	private int _maxKeys;
	/// <summary>
	/// Read-only outside the class; filled once in Awake from the scene ItemManager's key count.
	/// </summary>
	public int MaxKeys
	{
		get { return _maxKeys; }
		private set { _maxKeys = value; }
	}

	/// <summary>
	/// Item the player carries, or null when none. It decides whether the personal-items voice line
	/// can play, whether the win label shows, and what the win and lose screens receive.
	/// </summary>
	[HideInInspector] public CollectItemScript GetCollectItem;
	
	[HideInInspector] public int Hp = 100;
	/// <summary>
	/// Seconds between each 1-point Hp loss in ConsumeHp.
	/// </summary>
	public float HpConsumePeriond = 1.0f;
	
	[Tooltip("'Длина руки' игрока")]
	public float UseRange = 2.0f;
	
	public AudioClip[] LeftStep;
	public AudioClip[] RightStep;
	public UISprite WhiteScreen;
	private AnimatedAlpha WhiteScreenAlpha;
	public Transform Hand;
	
	[HideInInspector] public bool Breathing;
	[HideInInspector] public bool Talking;
	
	[HideInInspector] public AudioSource AS;
	[HideInInspector] public AudioSource AS2;
	
	private Transform _cachedTransform;

	private SlenderAI AI;

	public Camera WinCamera;
	public Animation CameraAnim;
	public Animation DoorAnim; 
	public Animation LightAnim;
	public UIPanel WinComics;
	public GameObject HaveItemLabel;
	public Animation WinComicsBackground;
	
	private PlayerMovementController Controller;
	
	private LvlMainScript MS;

	void Awake()
	{
		WhiteScreenAlpha = WhiteScreen.gameObject.GetComponent<AnimatedAlpha>();
		MS = FindObjectOfType<LvlMainScript>();
		Controller = GetComponent<PlayerMovementController>();
		AS = gameObject.GetComponent<AudioSource>();
		// Added at runtime, so voice playback on AS2 doesn't cut off sounds played on AS.
		AS2 = gameObject.AddComponent<AudioSource>();

		MaxKeys = FindObjectOfType<ItemManager>().KeyCount;
		
		AI = FindObjectOfType<SlenderAI>();

		_cachedTransform = transform;
		
		WhiteScreen.gameObject.SetActive(false);
		WinCamera.gameObject.SetActive(false);
	}
	
	public Transform CachedTransform
	{
		get { return _cachedTransform; }
	}
	
	public IEnumerator GGPhrases()
	{
		// Playback position saved when AS2 is stopped for a pause, the AI kill or death, and
		// restored when it plays again.
		int AudioTime = 0;
		AudioClip breathClip = SoundManager.Load("backgroundBreath");
		AudioClip LowHpbreathClip = SoundManager.Load("breath");

		AS2.clip = breathClip;
		
		yield return new WaitForSeconds(2);
		//Play GG
		while (Hp > 0 && !AI.bKilling)
		{
			// A phrase only starts while movement is enabled, the game is not paused and Breathing
			// is not set; otherwise the loop just waits out whatever clip AS2 holds.
			if (Controller.enabled && !MS.Paused && !Breathing)
			{
				AS2.loop = false;
				if(TranslationManager.Instance.language == SystemLanguage.Russian)
					SoundManager.PlaySFX(AS2, SoundManager.LoadFromGroup("GGRus"), false, 0f, SoundManager.GetVolumeSFX());
				else
					SoundManager.PlaySFX(AS2, SoundManager.LoadFromGroup("GGEng"), false, 0f, SoundManager.GetVolumeSFX());

				
				//Low HP
				if (Hp < 50)
				{
					SoundManager.PlaySFX(AS2, TranslationManager.Instance.language != SystemLanguage.Russian ? SoundManager.LoadFromGroup("GG_LowHP_Eng") : SoundManager.LoadFromGroup("GG_LowHP_Rus"), false, 0f, SoundManager.GetVolumeSFX());
				}
				
				
				//If player doesn't have item, we add special audio
				if (Random.Range(0, 100) < 15 && !GetCollectItem)
				{
					// Random.Range(0, 100) yields 0–99, so this is a 15% chance per phrase and
					// only while no item is held; the portrait coroutine plays the same line again
					// and shows the portrait while it runs.
					SoundManager.PlaySFX(AS2, TranslationManager.Instance.language != SystemLanguage.Russian ? SoundManager.Load("GGEng_PersonalItems") : SoundManager.Load("GGRus_PersonalItems"), false, 0f, SoundManager.GetVolumeSFX());
					StartCoroutine(ShowHideMayaPortrait());
				}
				
				Talking = true;
			}
			// Waits until 0.11 s before the clip's end rather than on isPlaying, because the clip
			// is stopped during pauses; the saved timeSamples resume it where it stopped.
			while (AS2.time < AS2.clip.length - 0.11f)
			{
				if (MS.Paused || AI.bKilling || Hp < 1)
				{
					if (AS2.isPlaying)
					{
						AudioTime = AS2.timeSamples;
						AS2.Stop();
					}
				}
				else
				{
					if (!AS2.isPlaying)
					{
						AS2.Play();
						AS2.timeSamples = AudioTime;
					}
				}
				yield return null;
			}
			Talking = false;
			// Once the voice has finished, AS2 switches to looping breath: the low-HP breath at 25
			// Hp or less, the normal breath otherwise.
			if (AS2.clip != breathClip && !AS2.isPlaying && AS2.clip != LowHpbreathClip)
			{
				SoundManager.PlaySFX(AS2, Hp <= 25 ? LowHpbreathClip : breathClip, true, 0f, SoundManager.GetVolumeSFX());
			}
			float StartTime = Time.time;
			float Rand = 0f;
			// Quiet gap before the next phrase: 25–40 s at 50 Hp or less, 50–65 s above that.
			if (Hp <= 50)
			{
				Rand = Random.Range(25f, 40f);
			}
			else
			{
				Rand = Random.Range(50f, 65f);
			}
			while (Time.time - StartTime < Rand)
			{
				if (MS.Paused || AI.bKilling || Hp < 1)
				{
					if (AS2.isPlaying)
					{
						AS2.Stop();
						AS2.timeSamples = AudioTime;
					}
				}
				else
				{
					// Dropping below 25 Hp during the gap swaps the normal breath for the low-HP
					// one.
					if (AS2.clip == breathClip && Hp < 25)
						SoundManager.PlaySFX(AS2, LowHpbreathClip, true, 0f, SoundManager.GetVolumeSFX());
					if (!AS2.isPlaying)
					{
						AudioTime = AS2.timeSamples;
						
						if (AS2.clip != breathClip && AS2.clip != LowHpbreathClip)
						{
							SoundManager.PlaySFX(AS2, Hp <= 25 ? LowHpbreathClip : breathClip, true, 0f, SoundManager.GetVolumeSFX());
						}
						else
						{
							AS2.Play();
						}
					}
					else
					{
						// Any other clip still playing, the low-HP breath included, is made
						// non-looping and waited out to its last 0.11 s, and for longer while
						// Breathing is set, with the same pause handling.
						if (AS2.clip != breathClip)
						{
							//Reset Audio
							AS2.loop = false;
							
							while (AS2.time < AS2.clip.length - 0.11f || Breathing)
							{
								if (MS.Paused || AI.bKilling || Hp < 1)
								{
									if (AS2.isPlaying)
									{
										AudioTime = AS2.timeSamples;
										AS2.Stop();
									}
								}
								else
								{
									if (!AS2.isPlaying)
									{
										AS2.Play();
										AS2.timeSamples = AudioTime;
									}
								}
								yield return null;
							}
						}
					}
				}
				yield return null;
			}
		}
		
		//Stop Audio
		AS2.Stop();
	}
	
	/// <summary>
	/// Shows the portrait by playing MayaPortraitAnim forward from its start and waits while AS2
	/// plays either personal-items clip, matched by name. It then plays the animation backward from
	/// its end to hide the portrait.
	/// </summary>
	private IEnumerator ShowHideMayaPortrait()
	{
		SoundManager.PlaySFX(AS2, TranslationManager.Instance.language != SystemLanguage.Russian ? SoundManager.Load("GGEng_PersonalItems") : SoundManager.Load("GGRus_PersonalItems"), false, 0f, SoundManager.GetVolumeSFX());
		
		// animation play
		Animation portrait = FindObjectOfType<GameplayHudController>().MayaPortrait;
		portrait["MayaPortraitAnim"].normalizedTime = 0.0f;
		portrait["MayaPortraitAnim"].speed = 1.0f;
		portrait.Play();
		
		while((AS2.clip.name == "GGRus_PersonalItems" && AS2.isPlaying) || (AS2.clip.name == "GGEng_PersonalItems" && AS2.isPlaying))
			yield return null;

		// animation backward play;
		portrait["MayaPortraitAnim"].normalizedTime = 1.0f;
		portrait["MayaPortraitAnim"].speed = -1.0f;
		portrait.Play();
	}

	// FADEOUT
	private IEnumerator OffSound(AudioSource AS, float speed)
    {
		// Lowers the volume by speed each frame; once it is at or below 0.002, the volume is set
		// to zero and the source is stopped both through SoundManager and directly.
		while (AS.volume >= 0f)
		{
			AS.volume -= speed;
			if(AS.volume <= 0.002f)
			{
				AS.volume = 0.0f;
				SoundManager.StopSFXObject(AS);
				AS.Stop();
				yield break;
			}
			yield return null;
		}
    }
	
	public IEnumerator ConsumeHp()
	{
		// Hp drops by one after each HpConsumePeriond wait, and a pause holds the loop before the
		// wait starts. The loop runs until Hp reaches −1, so 100 Hp at a 1 s period lasts about
		// 101 s, or until the AI's kill begins.
		while (Hp >= 0 && !AI.bKilling)
		{
			while (MS.Paused)
				yield return null;
			
			yield return new WaitForSeconds(HpConsumePeriond);
			Hp--;
		}
		
		//Screamer, Lose, Return to MainMenu
		if (!AI.bKilling)
		{
			// Reached only when Hp ran out: the menu state is cleared, and the player and AI are
			// switched off before the red fade.
			MainMenuControl.Instance.State = MainMenuState.None;
			
			//Out Player
			gameObject.GetComponent<PlayerMovementController>().enabled = false;
			
			//Out AI
			AI.NoiseAS.Stop();
			AI.enabled = false;
			
			//Screamer
			WhiteScreen.gameObject.SetActive(true);
			// Starts as a transparent half red. Each frame the alpha grows by 0.007 and the red
			// falls by 0.0045, so the fade ends after about 143 frames (0.007 × 143 ≈ 1.001),
			// followed by the death sound and Lose.
			Color newColor = new Color(0.5f, 0f, 0f, 0f);
			WhiteScreen.color = newColor;
			WhiteScreenAlpha.alpha = 0f;
			SoundManager.PlaySFX(AS, "breath_screamer2");
			
			while (WhiteScreen.color.a < 0.999f)
			{
				//// Set hand pos
				Hand.position = Hand.TransformPoint(0.005f, -0.002f, 0);
				////

				newColor = new Color(WhiteScreen.color.r - .0045f, 0.0f, 0.0f, WhiteScreenAlpha.alpha + 0.007f);
				WhiteScreenAlpha.alpha += 0.007f;
				WhiteScreen.color = newColor;
				yield return null;
			}
			
			SoundManager.PlaySFX(AS, SoundManager.LoadFromGroup("Death"));
			AI.SlenderBreathAS.Stop();
			
			//Lose
			Lose(CauseOfDeath.Insane);
		}
	}

	/// <summary>
	/// Starts the win; the rest happens over many frames in WinSequence.
	/// </summary>
	public void Win()
	{
		StartCoroutine(WinSequence());
	}
	
	private IEnumerator WinSequence()
	{
		//Out AI
		AI._killing = true;
		StopCoroutine(ConsumeHp());
		
		//Screamer
		WhiteScreen.gameObject.SetActive(true);
		WhiteScreen.enabled = true;
		WhiteScreenAlpha.alpha = 0f;
		WhiteScreen.color = new Color(0f, 0f, 0f, 0f);
		
		// One-second fade to black, with t running from 0 to 1 on time since level load; later
		// fades use the same pattern.
		var StartTime = Time.timeSinceLevelLoad;
		while (Time.timeSinceLevelLoad - StartTime < 1f)
		{
			var t = (Time.timeSinceLevelLoad - StartTime)/1f;
			
			WhiteScreenAlpha.alpha = t;
			WhiteScreen.color = new Color(0f, 0f, 0f, t);
			
			yield return null;
		}
		if(TranslationManager.Instance.language == SystemLanguage.Russian)
			SoundManager.PlaySFX(AS, SoundManager.Load("WinSceneRus"));
		else
			SoundManager.PlaySFX(AS, SoundManager.Load("WinSceneEng"));
		
		//Spe anims, Scene
		ParticleSystem lightParticles = LightAnim.GetComponentInChildren<ParticleSystem>();
		
		// Every particle system in the scene is hidden except the LightAnim child, which is
		// re-enabled and played.
		foreach (ParticleSystem ps in FindObjectsOfType<ParticleSystem>())
		{
			ps.gameObject.SetActive(false);
		}
		lightParticles.gameObject.SetActive(true);
		lightParticles.Play();
		
		SoundManager.StopMusic();
		AI.NoiseSprite.enabled = false;
		StartCoroutine(AI.OffSound(AI.NoiseAS, 0f));
		gameObject.GetComponent<PlayerMovementController>().enabled = false;
		Camera.main.gameObject.SetActive(false);
		MainMenuControl.Instance.State = MainMenuState.None;
		//Win camera
		WinCamera.gameObject.SetActive(true);
		WinCamera.enabled = true;
		WhiteScreen.enabled = true;
		
		// Start transforms are saved so the end of the sequence can put back what the animations
		// move.
		var CamStart = CameraAnim.transform.position;
		var DoorStart = DoorAnim.transform.rotation;
		var LightStart = LightAnim.transform.position;
		
		StartTime = Time.timeSinceLevelLoad;
		CameraAnim.Play();
		while (Time.timeSinceLevelLoad - StartTime < 1f)
		{
			var t = (Time.timeSinceLevelLoad - StartTime)/1f;
			
			WhiteScreenAlpha.alpha = 1.0f - t;
			WhiteScreen.color = new Color(0f, 0f, 0f, 1.0f - t);
			
			yield return null;
		}
		
		// After the fade-in, the door and light animations start 2.5 s later. After another second
		// the item label shows if an item is held, and the screen fades to white.
		yield return new WaitForSeconds(2.5f);
		DoorAnim.Play();
		LightAnim.Play();
		yield return new WaitForSeconds(0.5f);

		yield return new WaitForSeconds(0.5f);
		HaveItemLabel.SetActive(GetCollectItem);
		
		StartTime = Time.timeSinceLevelLoad;
		while (Time.timeSinceLevelLoad - StartTime < 1f)
		{

			var t = (Time.timeSinceLevelLoad - StartTime)/1f;
			
			WhiteScreenAlpha.alpha = t;
			WhiteScreen.color = new Color(1f, 1f, 1f, t);
			
			yield return null;
		}
		
		//Empty Screen or Item Screen
		WinCamera.enabled = false;
		
		// With the win camera off, the sequence waits a second, then switches to the WinComics
		// menu state with its voice line.
		yield return new WaitForSeconds(1f);
		MainMenuControl.Instance.State = MainMenuState.WinComics;
		
		if(TranslationManager.Instance.language == SystemLanguage.Russian)
			SoundManager.PlaySFX(AS, SoundManager.Load("WinEmptyRus"));
		else
			SoundManager.PlaySFX(AS, SoundManager.Load("WinEmptyEng"));
		
		yield return null;
		
		StartTime = Time.timeSinceLevelLoad;
		while (Time.timeSinceLevelLoad - StartTime < 1f)
		{
			var t = (Time.timeSinceLevelLoad - StartTime)/1f;
			
			WhiteScreenAlpha.alpha = 1f - t;
			WhiteScreen.color = new Color(1f, 1f, 1f, 1f - t);
			
			yield return null;
		}
		
		//Main theme
		SoundManager.PlayConnection("Main Menu", false);
		
		// Waits for the win voice before the optional item voice, then waits for that voice and
		// the comics background animation before the final fade to black.
		while (AS.isPlaying)
			yield return null;

		//Item voice
		if (GetCollectItem)
		{
			if(TranslationManager.Instance.language == SystemLanguage.Russian)
				SoundManager.PlaySFX(AS, SoundManager.Load("WinItemRus"));
			else
				SoundManager.PlaySFX(AS, SoundManager.Load("WinItemEng"));
		}
		
		while (AS.isPlaying || WinComicsBackground.isPlaying)
			yield return null;
		
		//Return Transforms
		StartTime = Time.timeSinceLevelLoad;
		while (Time.timeSinceLevelLoad - StartTime < 1f)
		{
			var t = (Time.timeSinceLevelLoad - StartTime)/1f;
			
			WhiteScreenAlpha.alpha = t;
			WhiteScreen.color = new Color(0f, 0f, 0f, t);
			
			yield return null;
		}
		
		CameraAnim.transform.position = CamStart;
		DoorAnim.transform.rotation = DoorStart;
		LightAnim.transform.position = LightStart;
		
		WhiteScreen.gameObject.SetActive(false);
		WinItemScreen();
	}

	public void WinItemScreen()
	{
		WhiteScreen.gameObject.SetActive(false);
		WinScreenController.Instance.SetItem(GetCollectItem);
		MainMenuControl.Instance.State = MainMenuState.WinScreen;
		
		// Random.Range(0, 11) yields 0–10, so the rate prompt appears with a 7-in-11 chance while
		// the game is not rated; Lose uses 0–9 for a 7-in-10 chance.
		if (Random.Range(0, 11) < 7 && !SaveManager.Rated)
		{
			MainMenuControl.Instance.RateGo.SetActive(true);
		}
		
		// The carried item is saved after the win screen has been set up.
		SaveManager.AddItem(GetCollectItem);
	}
	
	/// <summary>
	/// Ends the level with no sequence: the AI and movement stop, the overlay is hidden, and the
	/// lose screen gets the item and the cause.
	/// </summary>
	public void Lose(CauseOfDeath cause)
	{
		AI.enabled = false;
		gameObject.GetComponent<PlayerMovementController>().enabled = false;
		WhiteScreen.gameObject.SetActive(false);
		MainMenuControl.Instance.State = MainMenuState.LoseScreen;
		LoseScreenController.Instance.SetParams(GetCollectItem, cause);
		
		if (Random.Range(0, 10) < 7 && !SaveManager.Rated)
		{
			MainMenuControl.Instance.RateGo.SetActive(true);
		}
	}

	/// <summary>
	/// The finished flag is not read; every call unmutes music.
	/// </summary>
	private void _unMuteMusic(bool finished)
	{
		SoundManager.MuteMusic(false);
	}
}
