/*
 * Plays particle effects on age changes and super attacks. At Start it stops both systems and
 * subscribes to the assigned abilities' events; a missing particle system or ability skips that
 * pairing.
 */
using UnityEngine;

public class PlayerParticlesController : MonoBehaviour
{
    [Header("Age particle: ")]
    public AgeAbility AnimalAge;

    public ParticleSystem AgeParticle;

    [Header("Super attack particle: ")]
    public SuperAttackAbility SuperAttackAbility;

    public ParticleSystem SuperAttackParticle;

    private float currentAgeScale = 1;

    private void Start()
    {
        if (AgeParticle)
        {
            AgeParticle.Stop(true);
            if (AnimalAge)
            {
                // Storing the starting scale means a first age event carrying the same scale does
                // not play.
                currentAgeScale = AnimalAge.currentAge.scale;
                AnimalAge.SetAgeAction += PlayAgeParticle;
            }
        }

        if (SuperAttackParticle)
        {
            SuperAttackParticle.Stop(true);
            if (SuperAttackAbility)
            {
                SuperAttackAbility.SuperAttackEvent += PlaySuperAttackParticle;
            }
        }
    }

    private void PlaySuperAttackParticle()
    {
        SuperAttackParticle.Play(true);
    }

    private void PlayAgeParticle(float scale)
    {
        // Plays only when the scale actually changes, so repeated events for the same age stay
        // silent.
        if (currentAgeScale != scale)
        {
            currentAgeScale = scale;
            AgeParticle.Play(true);
        }
    }
}
