/*
 * Detaches the camera from its parent at startup, leaving a placeholder transform where it was,
 * and follows that placeholder in LateUpdate. Position is always copied; rotation is either copied
 * exactly or rebuilt with the pitch blended halfway toward the camera's starting pitch.
 */
using UnityEngine;

public class CameraRig : MonoBehaviour {

	public bool hardRig;
	private Transform rigReplacer;
	private Transform selfTransform;
	private Vector3 originRotation;

	private void Awake() {
		selfTransform = transform;
		rigReplacer = new GameObject("rigReplacer").transform;
		rigReplacer.Set(selfTransform, false);
		rigReplacer.SetParent(selfTransform.parent);
		originRotation = selfTransform.eulerAngles;
		// Once unparented, the camera no longer inherits the parent's rotation and only moves
		// through LateUpdate.
		selfTransform.SetParent(null);
	}

	private void LateUpdate() {
		selfTransform.position = rigReplacer.position;
		if (hardRig) {
			selfTransform.rotation = rigReplacer.rotation;
		}
		else {
			float x = Mathf.Lerp(rigReplacer.eulerAngles.x, originRotation.x, 0.5f);
			// Euler angles run 0 to 360, so pitch 10 against origin 350 would lerp to 180; adding
			// 360 gives lerp(370, 350) = 360, which is level.
			if (rigReplacer.eulerAngles.x < 180 && originRotation.x > 180) { // меняем y, когда камера поворачивается между 0 и 180
				x = Mathf.Lerp(rigReplacer.eulerAngles.x + 360, originRotation.x, 0.5f);
			}
			Quaternion newRot = Quaternion.Euler(rigReplacer.eulerAngles.Y(x, 0));
			selfTransform.rotation = newRot;
		}
	}
}
