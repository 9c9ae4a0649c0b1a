// Engine stand-in: UnityEngine.Time. The host advances it frame by frame; inside FixedUpdate it reads the fixed step.
namespace UnityEngine
{
	public static class Time
	{
		static float m_DeltaTime, m_Time, m_FixedDeltaTime = 0.02f, m_TimeScale = 1f;
		internal static float m_FixedTime, m_UnscaledDeltaTime, m_UnscaledTime, m_RealtimeSinceStartup, m_SmoothDeltaTime;
		internal static int m_FrameCount;
		internal static bool inFixedStep;

		public static float deltaTime { get { return inFixedStep ? m_FixedDeltaTime : m_DeltaTime; } }
		public static float time { get { return inFixedStep ? m_FixedTime : m_Time; } }
		public static float fixedTime { get { return m_FixedTime; } }
		public static float unscaledDeltaTime { get { return m_UnscaledDeltaTime; } }
		public static float unscaledTime { get { return m_UnscaledTime; } }
		public static float realtimeSinceStartup { get { return m_RealtimeSinceStartup; } }
		public static float smoothDeltaTime { get { return m_SmoothDeltaTime; } }
		public static int frameCount { get { return m_FrameCount; } }
		public static int renderedFrameCount { get { return m_FrameCount; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;

		public static float fixedDeltaTime
		{
			get { return m_FixedDeltaTime; }
			set { m_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
		}

		public static float timeScale
		{
			get { return m_TimeScale; }
			set
			{
				if (value < 0f || value > 100f)
					Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
				else
					m_TimeScale = value;
			}
		}

		internal static void Advance(float frameTime)
		{
			m_FrameCount++;
			m_UnscaledDeltaTime = frameTime;
			m_UnscaledTime += frameTime;
			// realtimeSinceStartup moves only by frameTime when the host advances a frame, unlike
			// Unity, where it reads the real clock and also changes within a frame.
			m_RealtimeSinceStartup += frameTime;
			m_DeltaTime = System.Math.Min(frameTime, maximumDeltaTime) * m_TimeScale;
			m_Time += m_DeltaTime;
			m_SmoothDeltaTime = m_FrameCount == 1 ? m_DeltaTime : m_SmoothDeltaTime + (m_DeltaTime - m_SmoothDeltaTime) * 0.2f;
		}

		internal static void Reset()
		{
			m_DeltaTime = m_Time = m_FixedTime = m_UnscaledDeltaTime = m_UnscaledTime = m_RealtimeSinceStartup = m_SmoothDeltaTime = 0f;
			m_FixedDeltaTime = 0.02f;
			m_TimeScale = 1f;
			m_FrameCount = 0;
			maximumDeltaTime = 0.3333333f;
			inFixedStep = false;
		}
	}
}
