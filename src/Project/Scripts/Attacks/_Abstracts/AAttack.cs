/*
 * Base class for attacks hosted on their own GameObject, which stays inactive until a subclass
 * activates it. InitAttack sets the owner and builds effect pools once. LaunchAttack plays the
 * launch sound and effect at the owner's transform, then hands the targets to the subclass. When a
 * subclass reports contact through OnContact, each target gets a contact sound and effect, and
 * every AAttackContact component on this object applies its gameplay effect to the whole target
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AAttack : MonoBehaviour
{
    public delegate void AttackAction(List<UnitController> targets);
    
    public AttackHelper.AttackTargetFamilies TargetFamily; 
    public AudioClip LaunchAttackAudioClip;
    public ParticleSystem LaunchAttackFXPrefab;
    public AudioClip TargetContactAudioClip;
    public ParticleSystem TargetContactFXPrefab;

    public Vector3 PositionOffset = Vector3.zero;    //cast origin
    protected EntityController Owner;
    protected Transform OriginTransform;
    private bool IsInitialized;
    protected EntityModelInfos.AttackOriginType AttackOriginType;
    protected PoolSystem LaunchAttackFXPool = new PoolSystem();
    protected PoolSystem TargetContactFXPool = new PoolSystem();
    private AAttackContact[] attackContacts;

    /// <summary>
    /// Reused by the single-target LaunchAttack overload, so the list passed to OnLaunchAttack is
    /// cleared and refilled on the next such call.
    /// </summary>
    private List<EntityController> targetList = new List<EntityController>();

    protected abstract void OnLaunchAttack(List<EntityController> targets);

    public abstract bool IsInRange(Vector3 position);
    public abstract bool IsInRange(Collider collider);

    protected virtual void Awake()
    {
        // Gathers every contact component on this object once; OnContact forwards to each of them.
        attackContacts = GetComponents<AAttackContact>();

        Deactivate();
    }

    protected virtual void OnInitAttack(EntityController owner)
    {
        if (LaunchAttackFXPrefab != null)
        {
            // One launch effect and three contact effects are pre-created under the attack's
            // parent, so deactivating the attack's own GameObject leaves them active.
            LaunchAttackFXPool.GeneratePoolFromPrefab(LaunchAttackFXPrefab.gameObject, 1, transform.parent);
        }

        if (TargetContactFXPrefab != null)
        {
            TargetContactFXPool.GeneratePoolFromPrefab(TargetContactFXPrefab.gameObject, 3, transform.parent);
        }
    }

    public void InitAttack(EntityController owner)
    {
        Owner = owner;

        // Owner is updated on every call, but pools are generated only on the first.
        if (!IsInitialized)
        {
            OnInitAttack(owner);

            IsInitialized = true;
        }
    }

    private void setOwner(EntityController owner)
    {
        Owner = owner;
    }

    public void SetOriginTransform(Transform originTransform)
    {
        OriginTransform = originTransform;
    }

    public Transform GetOriginTransform()
    {
        // Returns the owner's LocalTransform, so Owner must be set first.
        return Owner.LocalTransform;
    }

    public void LaunchAttack(EntityController owner, List<EntityController> targets)
    {
        setOwner(owner);

        bool launchAttackSfxPlayed = false;
        UnitController uc = owner as UnitController;

        // A unit's own startup sound takes precedence; LaunchAttackAudioClip plays only when no
        // startup sound was played.
        if (null != uc && uc.UnitData != null )
        {
            if (!string.IsNullOrEmpty (uc.UnitData.startup_effect_se))
            {
                SoundManager.PlaySE(Constants.GetCharacterBattleSe_Path(uc.UnitData.startup_effect_se));
                launchAttackSfxPlayed = true;
            }
        }

        if (!launchAttackSfxPlayed && LaunchAttackAudioClip != null)
        {
            SoundManager.PlaySE(LaunchAttackAudioClip); //Play a side note -> sfx
        }

        if (LaunchAttackFXPrefab != null)
        {
            GameObject launchAttackFX = LaunchAttackFXPool.Get();
            // PositionOffset.x moves the effect along the origin's forward and PositionOffset.y
            // along the main camera's up; z isn't used. Example: offset (1, 0.5, 0) puts it 1 unit
            // ahead and 0.5 units up on screen.
            launchAttackFX.transform.position = GetOriginTransform().position + GetOriginTransform().forward * PositionOffset.x + Camera.main.transform.up * PositionOffset.y;
            Quaternion rot = launchAttackFX.transform.rotation;
            // The effect faces the origin's negative right axis and keeps the origin's up.
            rot.SetLookRotation(GetOriginTransform().right * -1, GetOriginTransform().up);
            launchAttackFX.transform.rotation = rot;
            launchAttackFX.SetActive(true);
            ParticleSystem launchParticle = launchAttackFX.GetComponent<ParticleSystem>();
            if (launchParticle)
            {
                launchParticle.Play(true);
            }
        }

        OnLaunchAttack(targets);
    }

    public void LaunchAttack(EntityController owner, EntityController target)
    {
        LaunchAttack(owner, target, EntityModelInfos.AttackOriginType.Default);
    }


    public void LaunchAttack(EntityController owner, EntityController target, EntityModelInfos.AttackOriginType attackOriginType)
    {
        // Only this overload stores AttackOriginType; the list overload leaves the previous value
        // in place.
        AttackOriginType = attackOriginType;
        targetList.Clear();
        targetList.Add(target);
        LaunchAttack(owner, targetList);
    }

    protected virtual void Activate()
    {
        gameObject.SetActive(true);
    }

    protected virtual void Deactivate()
    {
        gameObject.SetActive(false);
    }


    protected virtual void OnContact(List<EntityController> targets)
    {
        // A null list skips both the effects and the contact components.
        if (targets == null)
        {
            return;
        }

        for (int i = 0; i < targets.Count; i++)
        {
            EntityController contactedTarget = targets[i];

            // These checks only skip the sound and effect; the full list, nulls included, still
            // reaches the contact components below.
            if (targets == null || contactedTarget == null || contactedTarget.LocalTransform == null)
            {
                continue;
            }

            if (TargetContactAudioClip != null)
            {
                SoundManager.PlaySE(TargetContactAudioClip);
            }

            if (TargetContactFXPrefab != null)
            {
                GameObject targetContactFX = TargetContactFXPool.Get();
                targetContactFX.transform.position = contactedTarget.LocalTransform.position;

                // When the target exposes an AttackTarget, the effect moves there and, if it has a
                // FollowTransform, keeps tracking it.
                if (contactedTarget.AttackTarget != null)
                {
                    targetContactFX.transform.position = contactedTarget.AttackTarget.position;
                    FollowTransform followTransform = targetContactFX.GetComponent<FollowTransform>();
                    if (followTransform != null)
                    {
                        followTransform.SetTarget(contactedTarget.AttackTarget);
                    }
                }

                targetContactFX.gameObject.SetActive(true);
                targetContactFX.GetComponent<ParticleSystem>().Play(true);
            }
        }

        if (attackContacts != null)
        {
            for (int i = 0; i < attackContacts.Length; i++)
            {
                attackContacts[i].OnContact(Owner, targets);
            }
        }
    }
}
