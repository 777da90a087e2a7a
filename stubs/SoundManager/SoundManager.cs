// Stand-in for SoundManagerPro (an audio asset of the Unity asset store; sound is a device): every clip is a blank,
// two-second placeholder named after what was asked for; the SFX calls set and play the sources, the music calls
// keep the music's state.
using System.Collections.Generic;
using UnityEngine;

public static class SoundManager
{
	static readonly Dictionary<string, AudioClip> Clips = new Dictionary<string, AudioClip>();
	static float _volumeSFX = 1;
	public static string Connection;
	public static bool MusicPlaying, MusicMuted;

	public static AudioClip Load(string name) => Clips.TryGetValue(name, out var clip) ? clip : Clips[name] = AudioClip.Create(name, 88200, 1, 44100, false);

	public static AudioClip LoadFromGroup(string group) => Load(group);

	public static void PlaySFX(AudioSource source, AudioClip clip, bool loop = false, float delay = 0, float volume = -1)
	{
		source.clip = clip;
		source.loop = loop;
		source.volume = volume < 0 ? _volumeSFX : volume;
		source.Play();
	}

	public static void PlaySFX(AudioSource source, string clipName) => PlaySFX(source, Load(clipName));

	public static float GetVolumeSFX() => _volumeSFX;

	public static void SetVolumeSFX(float volume, bool all, AudioSource source) => source.volume = volume;

	public static void StopSFXObject(AudioSource source) => source.Stop();

	public static void PlayConnection(string name, bool immediately)
	{
		Connection = name;
		MusicPlaying = true;
	}

	public static void StopMusic() => MusicPlaying = false;

	public static void StopMusicImmediately() => MusicPlaying = false;

	public static void MuteMusic(bool mute) => MusicMuted = mute;
}

public static class SoundManagerTools
{
	public static void make2D(ref AudioSource source) => source.spatialBlend = 0;
}
