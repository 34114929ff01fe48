// Stand-in for Unity's Time: simulated clocks the host steps, so runs repeat exactly (engine stand-in, see README).
using System;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, unscaledD, realtime, fixedD, deltaD, unscaledDeltaD;
		internal static bool inFixed;  // inside the fixed step, time and deltaTime are the fixed ones
		static float m_TimeScale = 1f, m_FixedDeltaTime = 0.02f;

		public static float time => (float)(inFixed ? fixedD : timeD);
		public static float deltaTime => inFixed ? m_FixedDeltaTime : (float)deltaD;
		public static float unscaledTime => (float)unscaledD;
		public static float unscaledDeltaTime => (float)unscaledDeltaD;
		public static float realtimeSinceStartup => (float)realtime;
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get => m_FixedDeltaTime; set => m_FixedDeltaTime = Math.Max(value, 0.0001f); }
		public static float timeScale { get => m_TimeScale; set => m_TimeScale = Math.Max(value, 0f); }

		internal static void Reset()
		{
			timeD = unscaledD = realtime = fixedD = deltaD = unscaledDeltaD = 0;
			inFixed = false;
			frameCount = 0;
			m_TimeScale = 1f;
			m_FixedDeltaTime = 0.02f;
		}

		// Floats such as 0.02f are taken at their decimal value, so 50 steps make exactly one second.
		internal static double Exact(float f) => (double)(decimal)f;

		// The moment a wait of that many seconds from now ends, allowing for the rounding of summed steps.
		internal static double Until(double now, float seconds) => now + Exact(seconds) - 1e-9;

		internal static void BeginFrame(float step)
		{
			frameCount++;
			unscaledDeltaD = Exact(step);
			unscaledD += unscaledDeltaD;
			realtime += unscaledDeltaD;
			deltaD = unscaledDeltaD * m_TimeScale;
			timeD += deltaD;
		}

		// True (and inside the step) while a fixed step is due: fixed time follows scaled time, step by step.
		internal static bool NextFixedStep()
		{
			double step = Exact(m_FixedDeltaTime);
			inFixed = fixedD + step <= timeD + 1e-9;
			if (inFixed) fixedD += step;
			return inFixed;
		}
	}
}
