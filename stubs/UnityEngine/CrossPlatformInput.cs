// Stand-in for the Standard Assets' CrossPlatformInputManager (engine stand-in, see README). The host sets the axes.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>The axis' value, 0 if it was never set.</summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;

		/// <summary>Host side (as a virtual joystick would): sets the axis until set again.</summary>
		public static void SetAxis(string name, float value) => axes[name] = value;

		internal static void ResetState() => axes.Clear();
	}
}
