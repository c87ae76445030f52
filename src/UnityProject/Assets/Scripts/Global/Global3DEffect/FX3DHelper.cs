/*
 * Each LateUpdate, sets this object's rotation to the one that turns the main camera's forward
 * toward the camera-to-object direction, then adds rotationOffset as Euler angles.
 */
using UnityEngine;

public class FX3DHelper:MonoBehaviour{
	public Vector3 rotationOffset = Vector3.zero;
	
	private Transform LocalTransform;
	
	private void Awake(){
		LocalTransform=transform;
	}
	
	private void updateRotation(){
		Vector3 cameraFwd = Camera.main.transform.forward;
		Vector3 toPosDirection = (LocalTransform.position - Camera.main.transform.position).normalized;
		
		Quaternion newRot = Quaternion.FromToRotation(cameraFwd,toPosDirection);
		LocalTransform.rotation = newRot;
		LocalTransform.Rotate(rotationOffset);
	}
	
	private void LateUpdate(){
		updateRotation();
	}
	
}
