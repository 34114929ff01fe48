/*
 * Each Act call turns two camera rig transforms by the controls panel's current vector. While the
 * panel is inactive and forward movement exceeds 0.1, it eases both rigs back to identity instead.
 */
using UnityEngine;

public class RotateCamAbility : PassiveAbility {

	public Transform camRigX;
	public Transform camRigY;
	
    private MoveAbility moveAbility;
   
    public override void  AbilityStart() 
	{
		base.AbilityStart ();
		
		moveAbility = GetAbility<MoveAbility>();
    }   
    
    public override void Act()
    {
		if(ControlsPanel.Instance == null)
			return;

		float z = moveAbility.moveDirection.z;
		
        if (!ControlsPanel.Instance.active && Mathf.Abs(z) > 0.1f)
        {
			// With deltaTime 1/60 the factor is about 0.13, so each call closes roughly 13% of the
			// remaining rotation.
			camRigX.localRotation = Quaternion.Lerp(camRigX.localRotation, Quaternion.identity, Time.deltaTime * 8);
            camRigY.localRotation = Quaternion.Lerp(camRigY.localRotation, Quaternion.identity, Time.deltaTime * 8);                       
            return;
        }

		Vector3 panelVector = ControlsPanel.Instance.currentVector;

		// Panel y pitches rig Y around its x axis, and negated panel x yaws rig X.
		camRigY.Rotate(panelVector.y, 0, 0);
		camRigX.Rotate(0, -panelVector.x, 0);
  	}    
	
	 
}
