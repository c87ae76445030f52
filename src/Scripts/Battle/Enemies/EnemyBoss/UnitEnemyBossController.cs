/*
 * Adds boss visuals to an enemy unit. Once the model loads, it attaches particle effects at both
 * eye helper bones, tinted to the unit's attribute color, and a marker that follows the body bone.
 * The eye effects stop on death and play again on reset. When the unit data has a boss flag of 0,
 * the component disables itself in Start.
 */
using UnityEngine;

[RequireComponent(typeof(UnitEnemyController))]
public class UnitEnemyBossController : MonoBehaviour {
	const string BONE_Eye_Left = "HELPER_Eye_L";
	const string BONE_Eye_Right= "HELPER_Eye_R";
	const string BONE_Body= "body_01";
	const string BONE_Root= "root";

	private const float defaultScale = 1.0f;
	public ParticleSystem BossEyeFXPrefab;
	public GameObject BossMarkerPrefab;

	UnitEnemyController enemyController;
	GameObject leftFxObj;
	GameObject rightFxObj;

	void Awake() {
		enemyController = GetComponent<UnitEnemyController>();
	}

	void Start() {
		// Missing unit data does not disable the component; only a boss flag of 0 does.
		if(enemyController.UnitData != null)
		if(enemyController.UnitData.boss_flg == 0) {
			enabled = false;
			return;
		}

		if(enemyController.ModelLoader != null){
			// Subscribing plus the IsModelLoaded check handles a model that loaded before Start.
			enemyController.ModelLoader.OnModelLoaded += OnModelWasLoaded;
			if(enemyController.ModelLoader.IsModelLoaded)
				OnModelWasLoaded(enemyController.ModelLoader.ModelInfos);
		}
		
		enemyController.DeathController.OnDeath += OnUnitDeath;
		enemyController.DeathController.OnReset += OnUnitReset;
	}
	
	void OnUnitDeath ()
	{
		if (leftFxObj != null)
			leftFxObj.GetComponent<ParticleSystem>().Stop(true);
		if (rightFxObj != null)
			rightFxObj.GetComponent<ParticleSystem>().Stop(true);
	}
	
	void OnUnitReset ()
	{
		if (leftFxObj != null)
			leftFxObj.GetComponent<ParticleSystem>().Play(true);
		if (rightFxObj != null)
			rightFxObj.GetComponent<ParticleSystem>().Play(true);
	}

	void OnEnable()
	{
		updateShader();
	}

	void OnModelWasLoaded( EntityModelInfos modelInfo ) {
		updateShader();

		// The model is reset to a uniform scale of 1 before props are attached.
		modelInfo.transform.localScale = Vector3.one * defaultScale;
		var spinAttacher = modelInfo.GetComponent<PropsAttacher> ();
		if (spinAttacher != null)
		{
			leftFxObj = spinAttacher.AttachNewProps (BONE_Eye_Left, BossEyeFXPrefab.gameObject);
			rightFxObj = spinAttacher.AttachNewProps (BONE_Eye_Right, BossEyeFXPrefab.gameObject);

			Color col = Models.PlayerCharacterModel.GetColorForAttribut (enemyController.UnitData.Attribut);
			if (leftFxObj != null)
				leftFxObj.GetComponent<ParticleSystem>().startColor = col;
			if (rightFxObj != null)
				rightFxObj.GetComponent<ParticleSystem>().startColor = col;
			
			// The marker is attached only when the model has a PropsAttacher.
			AttachMarker (modelInfo);
		}
	}
	
	void AttachMarker (EntityModelInfos modelInfo)
	{
		if (BossMarkerPrefab != null)
		{
			var marker = Instantiate (BossMarkerPrefab) as GameObject;
			// Passing true keeps the marker's spawn world position when it is reparented to the
			// model.
			marker.transform.SetParent (modelInfo.transform, true);
			SpineFollowBoneManager boneMngr = modelInfo.GetComponent<SpineFollowBoneManager> ();
			
			Transform targetBone = boneMngr.GetTransform (BONE_Body);
			// If body_01 is missing the marker follows root; with neither bone it is hidden.
			if(targetBone == null)
				targetBone = boneMngr.GetTransform (BONE_Root);
			
			if (targetBone != null)
			{
				FollowTransform follower = marker.GetComponent<FollowTransform>();
				if (follower != null)
					follower.SetTarget(targetBone);
			} else {
				marker.SetActive(false);
			}
		}
	}
	
	void updateShader ()
	{
	}
}
