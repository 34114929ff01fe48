// Stand-in for Unity's ParticleSystem and its main and shape modules (engine stand-in, see README). No particles: it plays, stops and keeps its settings.
using System;

namespace UnityEngine
{
	public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

	public class ParticleSystem : Component
	{
		[SerializeField] bool m_Playing;
		[SerializeField] MinMaxCurve m_StartSpeed = 5;
		[SerializeField] MinMaxCurve m_StartSize = 1;
		[SerializeField] MinMaxCurve m_StartLifetime = 5;
		[SerializeField] Vector3 m_ShapeBox = Vector3.one;
		[SerializeField] float m_ShapeRadius = 1;

		public bool isPlaying => m_Playing;

		/// <summary>Handles to this system: setting a module's values sets the system's.</summary>
		public MainModule main => new MainModule(this);
		public ShapeModule shape => new ShapeModule(this);

		public void Play(bool withChildren = true) => SetPlaying(true, withChildren);
		public void Stop(bool withChildren = true) => SetPlaying(false, withChildren);

		void SetPlaying(bool playing, bool withChildren)
		{
			if (!withChildren) { m_Playing = playing; return; }
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Playing = playing;
		}

		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) { this.system = system; }

			public MinMaxCurve startSpeed { get => system.m_StartSpeed; set => system.m_StartSpeed = value; }
			public MinMaxCurve startSize { get => system.m_StartSize; set => system.m_StartSize = value; }
			public MinMaxCurve startLifetime { get => system.m_StartLifetime; set => system.m_StartLifetime = value; }
		}

		public struct ShapeModule
		{
			readonly ParticleSystem system;
			internal ShapeModule(ParticleSystem system) { this.system = system; }

			public Vector3 box { get => system.m_ShapeBox; set => system.m_ShapeBox = value; }
			public float radius { get => system.m_ShapeRadius; set => system.m_ShapeRadius = value; }
		}

		/// <summary>A value given as one constant, two constants, or a curve (or two) times a multiplier.</summary>
		[Serializable]
		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode;
			public float constant, constantMin, constantMax, curveMultiplier;

			public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; this.constant = constant; }

			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}
	}
}
