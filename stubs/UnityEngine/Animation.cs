// Stand-in for the Unity engine: legacy Animation, AnimationClip/AnimationState timed on Time.time, Animator, AnimationCurve, ParticleSystem modules (no rendering).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
	}

	public sealed class AnimationState
	{
		float baseTime;
		float baseClock;
		float speedValue = 1f;
		bool playing;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; private set; }
		public bool enabled { get; set; }
		public float weight { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }

		public float length
		{
			get { return clip.length; }
		}

		public float speed
		{
			get { return speedValue; }
			set { baseTime = time; baseClock = Time.time; speedValue = value; }
		}

		public float time
		{
			get { return playing ? baseTime + (Time.time - baseClock) * speedValue : baseTime; }
			set { baseTime = value; baseClock = Time.time; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal void Begin()
		{
			playing = true;
			enabled = true;
			baseClock = Time.time;
			if (speedValue >= 0f ? baseTime >= length : baseTime <= 0f) baseTime = speedValue >= 0f ? 0f : length;
		}

		internal void End()
		{
			playing = false;
			enabled = false;
			baseTime = 0f;
		}

		internal bool IsPlaying
		{
			get
			{
				if (!playing) return false;
				WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
				float t = time;
				if (speedValue >= 0f ? t >= length : t <= 0f) End();
				return playing;
			}
		}
	}

	public sealed class Animation : Behaviour
	{
		[SerializeField] AnimationClip m_Clip;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public WrapMode wrapMode { get; set; }

		// An unknown name gets a blank clip of length 0 (the prefab's clips are not there).
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!states.TryGetValue(name, out state))
				{
					// Only the assigned clip is found by name. Unity's indexer returns null for a
					// state the Animation does not have.
					AnimationClip c = m_Clip != null && m_Clip.name == name ? m_Clip : new AnimationClip { name = name };
					states[name] = state = new AnimationState(c, name);
				}
				return state;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states.Values)
					if (s.IsPlaying) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s;
			return states.TryGetValue(name, out s) && s.IsPlaying;
		}

		public bool Play()
		{
			return m_Clip != null && Play(m_Clip.name);
		}

		public bool Play(string animation)
		{
			if (!enabled || !gameObject.activeInHierarchy) return false;
			// Any name plays here; an unknown one plays as a length-0 clip that counts as ended at
			// once. Unity's Play returns false when there is no clip of that name.
			AnimationState target = this[animation];
			foreach (AnimationState s in states.Values)
				if (s != target) s.End();
			target.Begin();
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states.Values) s.End();
		}

		public void Stop(string name)
		{
			AnimationState s;
			if (states.TryGetValue(name, out s)) s.End();
		}

		/// <summary>
		/// Empty here. Unity writes the pose at the current animation state onto the object.
		/// </summary>
		public void Sample()
		{
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState(clip, newName);
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s;
			return states.TryGetValue(name, out s) ? s.clip : null;
		}
	}

	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;

		// The state last asked for by Play (0 when stopped).
		public int playingHash { get; private set; }

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return h;
			}
		}

		public void Play(string stateName)
		{
			Play(StringToHash(stateName));
		}

		public void Play(int stateNameHash)
		{
			playingHash = stateNameHash;
		}

		public void Stop()
		{
			playingHash = 0;
		}
	}

	public class AnimationCurve
	{
		readonly List<Vector2> keys = new List<Vector2>();

		public int length
		{
			get { return keys.Count; }
		}

		public int AddKey(float time, float value)
		{
			int i = 0;
			while (i < keys.Count && keys[i].x < time) i++;
			// A second key at an existing time is inserted too. Unity's AddKey leaves the curve
			// unchanged and returns -1 in that case.
			keys.Insert(i, new Vector2(time, value));
			return i;
		}

		public float Evaluate(float time)
		{
			if (keys.Count == 0) return 0f;
			if (time <= keys[0].x) return keys[0].y;
			// Keys are joined by straight lines. Unity's curves use each key's tangents, so values
			// between keys differ.
			for (int i = 1; i < keys.Count; i++)
				if (time <= keys[i].x)
					return Mathf.Lerp(keys[i - 1].y, keys[i].y, (time - keys[i - 1].x) / (keys[i].x - keys[i - 1].x));
			return keys[keys.Count - 1].y;
		}
	}

	public enum ParticleSystemSimulationSpace
	{
		Local = 0,
		World = 1,
		Custom = 2
	}

	public sealed class ParticleSystem : Component
	{
		bool velocityEnabled;
		ParticleSystemSimulationSpace velocitySpace;
		MinMaxCurve velocityX, velocityY, velocityZ;

		public VelocityOverLifetimeModule velocityOverLifetime
		{
			get { return new VelocityOverLifetimeModule(this); }
		}

		public struct VelocityOverLifetimeModule
		{
			readonly ParticleSystem system;

			internal VelocityOverLifetimeModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool enabled { get { return system.velocityEnabled; } set { system.velocityEnabled = value; } }
			public ParticleSystemSimulationSpace space { get { return system.velocitySpace; } set { system.velocitySpace = value; } }
			public MinMaxCurve x { get { return system.velocityX; } set { system.velocityX = value; } }
			public MinMaxCurve y { get { return system.velocityY; } set { system.velocityY = value; } }
			public MinMaxCurve z { get { return system.velocityZ; } set { system.velocityZ = value; } }
		}

		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant)
			{
				constantMin = constantMax = constant;
				curveMultiplier = 0f;
				curve = null;
			}

			public MinMaxCurve(float min, float max)
			{
				constantMin = min;
				constantMax = max;
				curveMultiplier = 0f;
				curve = null;
			}

			public MinMaxCurve(float multiplier, AnimationCurve curve)
			{
				constantMin = constantMax = 0f;
				curveMultiplier = multiplier;
				this.curve = curve;
			}

			public float constantMin { get; set; }
			public float constantMax { get; set; }
			public float curveMultiplier { get; set; }
			public AnimationCurve curve { get; set; }
		}
	}
}
