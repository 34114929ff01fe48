/*
 * Calls Act repeatedly while the ability is active: every frame, every physics step, or every
 * refreshTime seconds, depending on type; None starts no loop. Activation stops any earlier loop
 * before starting a new one, deactivation stops it, and each loop also exits on its own once
 * active is false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PassiveAbility : Ability {

    private Coroutine mainCoroutine;

    [Header("Passive")]
    public RefreshType type;
    public float refreshTime;

    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public float delay;

    public enum RefreshType{
		Update,
		FixedUpdate,
		TimedDelay,
		None
	}

	protected override void OnActivate ()
	{
		base.OnActivate ();

		StopMainCoroutine ();

		switch(type){
        case RefreshType.Update:
				mainCoroutine = StartCoroutine (UpdateCoroutine ());
				break;
        case RefreshType.FixedUpdate:
				mainCoroutine = StartCoroutine (FixedUpdateCoroutine ());
				break;
        case RefreshType.TimedDelay:
				mainCoroutine = StartCoroutine (TimedCoroutine ());
				break;
			}
	}

	protected override void OnDeactivate ()
	{
		base.OnDeactivate ();
		
		StopMainCoroutine ();
	}

	void StopMainCoroutine(){
		if (mainCoroutine != null) {
			StopCoroutine (mainCoroutine);
			mainCoroutine = null;
		}
	}

	IEnumerator UpdateCoroutine(){
		while(active){
			yield return 0;
            if (delay != 0)
            {
                yield return Delay();
            }
            // In the per-frame and per-step modes, refreshTime is overwritten with the step
            // length, so Act can scale per-step effects by it.
            refreshTime = Time.deltaTime;
			Act ();
		}
	}
	IEnumerator FixedUpdateCoroutine(){
        while (active)
        {
            yield return new WaitForFixedUpdate();
            if (delay != 0)
            {
                yield return Delay();
            }
            refreshTime = Time.fixedDeltaTime;
            Act();
		}
	}
	IEnumerator TimedCoroutine(){
        while(active){
			// The first Act comes only after a full refreshTime wait, not at activation.
			yield return new WaitForSeconds(refreshTime);
            if (delay != 0)
            {
                yield return Delay();
            }
            Act ();
		}
	}

    IEnumerator Delay()
    {
        // The delay is used up once. A positive delay of 1.5 waits 1.5 seconds and subtracts
        // exactly that, so a delay added during the wait still remains. A negative delay resets to
        // zero without waiting.
        if (delay > 0)
        {
            float tempDelay = delay;
            yield return new WaitForSeconds(tempDelay);
            delay -= tempDelay;
        }
        else if (delay < 0)
        {
            delay = 0;
        }
    }
}
