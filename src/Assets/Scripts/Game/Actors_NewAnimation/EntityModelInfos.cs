/*
 * Exposes a Spine model's attack target and attack origin bones (default, left and right), its
 * shadow bone name, its size and its Animator. Bone names become follower transforms through
 * SpineFollowBoneManager, which must be on the same object whenever a bone name is set. Awake
 * fills those caches, and the AttackTarget and AttackOrigin getters retry the lookup while their
 * cache is still null.
 */
using System;
using UnityEngine;

public class EntityModelInfos : MonoBehaviour {
    /// <summary>
    /// Layer numbers for model objects; all but Ground take their values from Constants.
    /// </summary>
    public enum ModelLayers { Ground = 8, SecuredModel = Constants.Layer_Player, EnemySecuredModel = Constants.Layer_Enemy, UnsecuredModel = Constants.Layer_PlayerUnit, EnemyUnSecuredModel = Constants.Layer_EnemyUnit }

    public Animator Animator;

    [SpineBone( dataField:"skeletonRenderer" )]
    public string AttackTargetBone;
    private Transform _cachedAttackTarget = null;
    /// <summary>
    /// Returns null while AttackTargetBone is empty, retrying the lookup on each access.
    /// </summary>
    public Transform AttackTarget {
        get {
            if (this._cachedAttackTarget == null) {
                this.CacheAttackTarget();
            }
            return this._cachedAttackTarget;
        }
    }


    [SpineBone( dataField:"skeletonRenderer" )]
    public string AttackOriginBone;
    private Transform _cachedAttackOrigin = null;
    public Transform AttackOrigin {
        get {
            if (this._cachedAttackOrigin == null) {
                this.CacheAttackOrigin();
            }
            return this._cachedAttackOrigin;
        }
    }


    [SpineBone(dataField:"skeletonRenderer")]
    public string AttackOriginBone_L;
    /// <summary>
    /// Filled only by CacheAttackOrigin, so it stays null when AttackOriginBone_L is empty.
    /// </summary>
    private Transform _cachedAttackOrigin_L = null;


    [SpineBone(dataField: "skeletonRenderer")]
    public string AttackOriginBone_R;
    private Transform _cachedAttackOrigin_R = null;


    [SpineBone( dataField: "skeletonRenderer" )]
    public string ShadowBone;

    public int AttackCountPerAnim = 1;
    public enum AttackOriginType
    {
        Default,
        Right,
        Left
    }
    [Range( 0.5f, 100f )]
    public float ModelHeight = 1.5f;
    [Range( 0.1f, 5f )]
    public float ModelRadius = 0.3f;

    public SkeletonRenderer skeletonRenderer = null;

    /// <summary>
    /// Falls back to an Animator on this object when none is assigned in the inspector.
    /// </summary>
    private void Awake() {
        if ( this.Animator == null ) {
            this.Animator = this.GetComponent<Animator>();
        }


        this.CacheAttackTarget();
        this.CacheAttackOrigin();
    }
    /// <summary>
    /// Left and Right read their caches directly and can return null; Default goes through
    /// AttackOrigin, which retries its lookup.
    /// </summary>
    public Transform GetAttackOrigin(AttackOriginType type)
    {
        if (type == AttackOriginType.Left)
        {
            return this._cachedAttackOrigin_L;
        }
        else if( type == AttackOriginType.Right )
        {
            return this._cachedAttackOrigin_R;
        }
        else
        {
            return this.AttackOrigin;
        }
    }
    /// <summary>
    /// The null check keeps a transform already found; GetTransform would hand back the same
    /// follower anyway, since it caches one per bone name.
    /// </summary>
    private void CacheAttackTarget() {
        if (this._cachedAttackTarget == null) {
            if (!string.IsNullOrEmpty(this.AttackTargetBone)) {

                SpineFollowBoneManager boneManager = this.GetComponent<SpineFollowBoneManager>();
                this._cachedAttackTarget = boneManager.GetTransform(this.AttackTargetBone);
            }
        }
    }
    /// <summary>
    /// Each of the three origins is resolved on its own, so one with an empty bone name stays null
    /// without affecting the others.
    /// </summary>
    private void CacheAttackOrigin() {
        if (this._cachedAttackOrigin == null) {
            if (!string.IsNullOrEmpty(this.AttackOriginBone)) {
                
                SpineFollowBoneManager boneManager = this.GetComponent<SpineFollowBoneManager>();
                this._cachedAttackOrigin = boneManager.GetTransform(this.AttackOriginBone);
            }
        }

        if (this._cachedAttackOrigin_L == null)
        {
            if (!string.IsNullOrEmpty(this.AttackOriginBone_L))
            {

                SpineFollowBoneManager boneManager = this.GetComponent<SpineFollowBoneManager>();
                this._cachedAttackOrigin_L = boneManager.GetTransform(this.AttackOriginBone_L);
            }
        }
        if (this._cachedAttackOrigin_R == null)
        {
            if (!string.IsNullOrEmpty(this.AttackOriginBone_R))
            {

                SpineFollowBoneManager boneManager = this.GetComponent<SpineFollowBoneManager>();
                this._cachedAttackOrigin_R = boneManager.GetTransform(this.AttackOriginBone_R);
            }
        }
    }
}
