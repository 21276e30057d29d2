// Stand-in for the Unity engine: Time, the clocks of the player loop (advanced by Engine.Step).
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeValue;
		internal static double fixedTimeValue;
		internal static double unscaledTimeValue;
		internal static double levelLoadTimeValue;
		internal static bool inFixedStep;
		static float frameDeltaTime;
		static float scale = 1f;

		public static float time
		{
			get { return (float)(inFixedStep ? fixedTimeValue : timeValue); }
		}

		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTime : frameDeltaTime; }
		}

		public static float unscaledDeltaTime { get; private set; }

		public static float unscaledTime
		{
			get { return (float)unscaledTimeValue; }
		}

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void BeginFrame(float _dt)
		{
			frameCount++;
			unscaledDeltaTime = _dt;
			// Unity caps deltaTime at Time.maximumDeltaTime, but this stub applies no cap, so a
			// large step passes straight into deltaTime and time.
			frameDeltaTime = _dt * scale;
			timeValue += frameDeltaTime;
			unscaledTimeValue += _dt;
		}

		internal static void Reset()
		{
			timeValue = 0;
			fixedTimeValue = 0;
			unscaledTimeValue = 0;
			levelLoadTimeValue = 0;
			inFixedStep = false;
			frameDeltaTime = 0f;
			unscaledDeltaTime = 0f;
			scale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
