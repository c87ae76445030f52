/*
 * Keeps a marker over the current formation leader. On each formation switch, and once when the
 * world finishes loading, it looks up the leader's body_01 bone. A hidden marker snaps there and
 * appears; a visible one glides there. LateUpdate then follows the unit, but only while the
 * component is enabled. The component is switched off during the glide and whenever no bone is
 * found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MasterPlayerMarkerController : MonoBehaviour
{
	private const string DefaultBone = "body_01";

	// references
	public Transform Marker;

	// runtime
	private Transform TargetUnit, TargetBone;
	private MasterFormationController formationController;

	private void Awake()
	{
		formationController = GetComponent<MasterFormationController>();
		formationController.OnFinalizeFormationSwitch += OnFormationSwitch;

		StartCoroutine(WaitEndLoading_IE());
	}

	private IEnumerator WaitEndLoading_IE()
	{
		while(!MonoSingleton<WorldLoader>.GetInstance.IsReady)
			yield return 0;

		OnFormationSwitch();
	}

	private Transform TryGetTransform(string boneName)
	{
		// As a side effect this stores the leader's transform in TargetUnit, which TargetPos needs
		// for y and z.
		if(formationController.CurrentFormation.FormationLeader != null)
		{
			UnitController leaderUnit = formationController.CurrentFormation.FormationLeader;
			TargetUnit = leaderUnit.LocalTransform;

			if(leaderUnit.ModelLoader.LoadedModel != null)
			{
				SpineFollowBoneManager followManager = leaderUnit.ModelLoader.LoadedModel.GetComponent<SpineFollowBoneManager>();
				if(followManager != null)
				{
					return followManager.GetTransform(boneName);
				}
			}
		}

		return null;
	}

	private void OnFormationSwitch()
	{
		// Disabled first so LateUpdate cannot move the marker while the new target is resolved or
		// during the glide.
		enabled = false;

		TargetUnit = null;
		TargetBone = null;

		if(formationController.CurrentFormation != null)
		{
			TargetBone = TryGetTransform(DefaultBone);

			if(TargetBone != null)
			{
				if(!Marker.gameObject.activeSelf)
				{
					enabled = true;
					Marker.position = TargetPos();
					Marker.gameObject.SetActive(true);
				}
				else
				{
					StartCoroutine(LerpToDest());
				}
			}
			else
			{
				Marker.gameObject.SetActive(false);
			}
		}
	}

	private Vector3 TargetPos()
	{
		Vector3 newPos = Vector3.zero;

		// Returns the origin when the bone is missing or inactive; otherwise x follows the bone
		// and y and z follow the unit.
		if(TargetBone != null && TargetBone.gameObject.activeInHierarchy)
		{
			// Take Unit Y and Z, Bone X
			newPos = TargetUnit.position;
			newPos.x = TargetBone.position.x;
		}

		return newPos;
	}

	private IEnumerator LerpToDest()
	{
		Vector3 startPos = Marker.position;
		float timer = 0.2f;
		float currTimer = 0.0f;

		while(currTimer < timer)
		{
			currTimer += Time.deltaTime;

			// currTimer / timer can pass 1 on the last frame, but Vector3.Lerp clamps it, so the
			// marker ends on the target; at 60 fps the glide takes about 12 frames.
			Vector3 newPos = Vector3.Lerp(startPos, TargetPos(), currTimer / timer);
			Marker.position = newPos;

			yield return 0;
		}

		enabled = true;
	}

	void LateUpdate()
	{
		if(TargetBone != null)
			Marker.position = TargetPos();
		else
		{
			// A lost bone hides the marker and stops further LateUpdate calls until the next
			// formation switch.
			Marker.gameObject.SetActive(false);
			enabled = false;
		}
	}
}
