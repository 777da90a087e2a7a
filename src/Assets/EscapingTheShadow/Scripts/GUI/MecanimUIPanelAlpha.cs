/*
 * Copies the public Alpha, which an Animator can drive, onto the sibling UIPanel every frame. The
 * first time Alpha passes 0.99, it plays the attached AudioSource's clip once.
 */
using UnityEngine;

public class MecanimUIPanelAlpha : MonoBehaviour
{
	private UIPanel _panel;
	private AudioSource AS;
	[Range(0f, 1f)]
	public float Alpha;
	/// <summary>
	/// Once set, this stays true, so the sound never plays again for this component.
	/// </summary>
	private bool Played = false;
	void Awake()
	{
		AS = GetComponent<AudioSource>();
		_panel = GetComponent<UIPanel>();
	}


	void Update()
	{
		_panel.alpha = Alpha;
		if (Alpha > 0.99f && !AS.isPlaying && !Played)
		{
			SoundManager.PlaySFX(AS, AS.clip, false, 0, SoundManager.GetVolumeSFX());
			Played = true;
		}
	}
}
