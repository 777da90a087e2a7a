// Stand-in for Unity's sound and animation: nothing is heard or drawn, but clips have lengths, sources and
// animations play through them as the frames run, and curves evaluate.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		public int frequency { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency, frequency = frequency };
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, spatialBlend = 1, time;
		public bool loop;
		public bool isPlaying { get; private set; }

		public int timeSamples
		{
			get => clip ? (int)(time * clip.frequency) : 0;
			set => time = clip ? (float)value / clip.frequency : 0;
		}

		public void Play()
		{
			time = 0;
			isPlaying = clip;
		}

		public void Stop()
		{
			time = 0;
			isPlaying = false;
		}

		// Sound runs with the real frame, not the scaled one: a looping clip wraps, another stops at its end.
		internal void Tick()
		{
			if (!isPlaying || (time += EngineLoop.FrameTime) < clip.length)
				return;
			if (loop)
				time %= clip.length;
			else
				Stop();
		}
	}

	public sealed class AnimationClip : Object
	{
		public float length;
	}

	public sealed class AnimationState
	{
		public float normalizedTime, speed = 1;
	}

	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		float _time;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Any name yields a state here, made on first use; Unity gives null for a clip the
		/// Animation lacks.
		/// </summary>
		public AnimationState this[string name] => _states.TryGetValue(name, out var state) ? state : _states[name] = new AnimationState();

		public bool Play()
		{
			_time = 0;
			return isPlaying = clip;
		}

		internal void Tick()
		{
			if (isPlaying && (_time += Time.deltaTime) >= clip.length)
				isPlaying = false;
		}
	}

	public sealed class Animator : Behaviour
	{
		public string state { get; private set; }
		/// <summary>
		/// The state switches at once here; Unity blends over transitionDuration.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration) => state = stateName;
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
	}

	public sealed class SkinnedMeshRenderer : Behaviour
	{
	}

	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	public sealed class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		// Straight between the keys, flat beyond them.
		public float Evaluate(float time)
		{
			for (int i = 1; i < keys.Length; i++)
				if (time < keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys.Length > 0 ? keys[keys.Length - 1].value : 0;
		}
	}
}
