// Stands in for UnityEngine.Time: simulated time at 60 frames a second, fixed steps of 0.02 s.
namespace UnityEngine
{
	public static class Time
	{
		public const float FrameLength = 1f / 60f;
		static float scale = 1f;
		static bool inFixed;
		static float frameDelta, levelLoadTime;

		/// <summary>
		/// Keeps the frame's time during fixed steps, unlike Unity, where time read in FixedUpdate
		/// gives fixedTime.
		/// </summary>
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		/// <summary>
		/// Steps only with simulated frames, unlike Unity's real clock.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static float timeSinceLevelLoad => time - levelLoadTime;
		public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }

		internal static void Reset()
		{
			time = unscaledTime = unscaledDeltaTime = fixedTime = frameDelta = levelLoadTime = 0f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
			scale = 1f;
		}

		internal static void BeginFrame()
		{
			unscaledDeltaTime = FrameLength;
			frameDelta = FrameLength * scale;
			if (frameCount > 0)
			{
				unscaledTime += FrameLength;
				time += frameDelta;
			}
			frameCount++;
		}

		internal static void BeginFixed() { inFixed = true; fixedTime += fixedDeltaTime; }
		internal static void EndFixed() { inFixed = false; }
		internal static void LevelLoaded() { levelLoadTime = time; }
	}
}
