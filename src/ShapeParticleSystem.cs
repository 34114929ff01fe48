/*
 * Scales a particle system along with an AgeAbility's age multiplier. Awake caches the shape and
 * main modules and swaps MinValue and MaxValue if they are out of order. Enabling subscribes
 * ChangeScale to SetAgeAction, and disabling unsubscribes. ChangeScale clamps the multiplier and
 * applies only its ratio to the last applied value, so repeated calls do not compound. The mode
 * field decides whether the shape size, the main start values, or both are scaled.
 */
using UnityEngine;

public class ShapeParticleSystem : MonoBehaviour
{
    public AgeAbility ageAbility;
    private ParticleSystem particle;
    /// <summary>
    /// ShapeModule and MainModule are handles into the live system, so writes through these cached
    /// copies change the particle system.
    /// </summary>
    private ParticleSystem.ShapeModule particleShape;
    private ParticleSystem.MainModule particleMain;

    public ChangeParticleEnum mode = ChangeParticleEnum.All;

    /// <summary>
    /// The multiplier last applied. It starts at 1, which treats the authored settings as scale 1.
    /// </summary>
    private float currentMultiplier = 1.0f;

    [Header("Min and max value for multiplier:")]
    [Range(0.1f, 2)]
    public float MinValue = 0.1f;

    [Range(0.1f, 2)]
    public float MaxValue = 1f;

    private void Awake()
    {
        particle = GetComponent<ParticleSystem>();
        if (particle != null)
        {
            particleShape = particle.shape;
            particleMain = particle.main;
        }
        // A swap keeps the Clamp range valid; for example, Min 1.5 and Max 0.5 become 0.5 and 1.5.
        if (MinValue > MaxValue)
        {
            float c = MinValue;
            MinValue = MaxValue;
            MaxValue = c;
        }
    }

    private void OnEnable()
    {
        if (ageAbility != null && particle != null)
        {
            // Subscribes only when both exist. OnDisable removes the handler whenever ageAbility
            // is set, and removing a handler that was never added does nothing.
            ageAbility.SetAgeAction += ChangeScale;
        }
    }

    private void OnDisable()
    {
        if (ageAbility != null)
        {
            ageAbility.SetAgeAction -= ChangeScale;
        }
    }

    private void ChangeScale(float multiplier)
    {
        // With the range 0.1 to 1, an age multiplier of 1.5 is applied as 1.
        multiplier = Mathf.Clamp(multiplier, MinValue, MaxValue);
        if (particle != null)
        {
            // k is relative: going from 0.5 to 1 gives k = 2, which doubles box, radius, start
            // speed, size and lifetime.
            float k = multiplier / currentMultiplier;

            if (mode == ChangeParticleEnum.All || mode == ChangeParticleEnum.Shape)
            {
                particleShape.box *= k;
                particleShape.radius *= k;
            }

            if (mode == ChangeParticleEnum.All || mode == ChangeParticleEnum.Main)
            {
                // MinMaxCurve is a struct, so the copy is changed and then assigned back. In curve
                // modes only curveMultiplier is scaled; other modes are left unchanged.
                ParticleSystem.MinMaxCurve c = particleMain.startSpeed;
                switch (c.mode)
                {
                    case ParticleSystemCurveMode.Constant:
                        c.constant *= k;
                        break;
                    case ParticleSystemCurveMode.TwoConstants:
                        c.constantMin *= k;
                        c.constantMax *= k;
                        break;
                    case ParticleSystemCurveMode.Curve:
                    case ParticleSystemCurveMode.TwoCurves:
                        c.curveMultiplier *= k;
                        break;
                }
                particleMain.startSpeed = c;

                ParticleSystem.MinMaxCurve d = particleMain.startSize;
                switch (d.mode)
                {
                    case ParticleSystemCurveMode.Constant:
                        d.constant *= k;
                        break;
                    case ParticleSystemCurveMode.TwoConstants:
                        d.constantMin *= k;
                        d.constantMax *= k;
                        break;
                    case ParticleSystemCurveMode.Curve:
                    case ParticleSystemCurveMode.TwoCurves:
                        d.curveMultiplier *= k;
                        break;
                }
                particleMain.startSize = d;

                ParticleSystem.MinMaxCurve q = particleMain.startLifetime;
                switch (q.mode)
                {
                    case ParticleSystemCurveMode.Constant:
                        q.constant *= k;
                        break;
                    case ParticleSystemCurveMode.TwoConstants:
                        q.constantMin *= k;
                        q.constantMax *= k;
                        break;
                    case ParticleSystemCurveMode.Curve:
                    case ParticleSystemCurveMode.TwoCurves:
                        q.curveMultiplier *= k;
                        break;
                }
                particleMain.startLifetime = q;
            }

            // Stored only when a system exists, so the next ratio is measured from what was
            // actually applied.
            currentMultiplier = multiplier;
        }
    }
}
