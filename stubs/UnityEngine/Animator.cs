// Stand-in for the Unity engine: Animator (one state whose time advances), AnimatorStateInfo and ParticleSystem.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		// Length in seconds of the state's clip; normalizedTime passes 1 when it has played once.
		public float clipLength = 1f;
		float stateTime;
		bool initialized;

		public bool isInitialized { get { return initialized; } }

		public float playbackTime { get { return stateTime; } set { stateTime = value; } }

		public void Rebind()
		{
			initialized = true;
			stateTime = 0f;
		}

		// Starts the state again unless it is still playing.
		public void Play(int stateNameHash)
		{
			if (stateTime >= clipLength)
				stateTime = 0f;
		}

		public void Update(float deltaTime) { stateTime += deltaTime; }

		public bool IsInTransition(int layerIndex) { return false; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(clipLength > 0f ? stateTime / clipLength : 1f); }

		// The engine steps an enabled animator each frame.
		void Update() { Update(Time.deltaTime); }

		void OnEnable() { initialized = true; }
	}

	public struct AnimatorStateInfo
	{
		readonly float time;

		internal AnimatorStateInfo(float normalizedTime) { time = normalizedTime; }

		public float normalizedTime { get { return time; } }
	}

	public sealed class ParticleSystem : Component
	{
		float lifetime = 5f;
		bool playing = true;

		public bool isPlaying { get { return playing; } }

		public MainModule main { get { return new MainModule(this); } }

		public void Stop() { playing = false; }

		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) { this.system = system; }

			public MinMaxCurve startLifetime
			{
				get { return new MinMaxCurve(system.lifetime); }
				set { system.lifetime = value.constantMax; }
			}
		}

		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant) { constantMax = constant; }

			public float constantMax { get; set; }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
	}
}
