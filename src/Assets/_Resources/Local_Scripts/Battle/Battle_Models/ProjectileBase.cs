/*
 * Base class for moving projectile attacks. InitAttack attaches visual effects as children.
 * LaunchAttack places the projectile at the origin, aims it at the first target, resets its hit
 * list, timer and child particles, and activates it. Each frame, Update checks lifetime and
 * distance, then calls the subclass's UpdateMove, which adds hit entities to TouchedEntities and
 * calls SoftDeactivate. SoftDeactivate spawns an optional prefab, reports TouchedEntities through
 * OnContact, then deactivates either at once or after SoftDeactivationTime, with movement stopped
 * in between; Deactivate clears the hit list.
 */
using UnityEngine;
using System.Collections;

public abstract class AProjectile : AAttack {

    public float TTL = 1;
    public float SoftDeactivationTime = 1;
    /// <summary>
    /// A MaxDistance of 0 or less turns off the distance limit.
    /// </summary>
    public float MaxDistance;
    public bool EndAfterHit = true;
    public float EstimatedAttackRange;
    public GameObject PrefabAtDeactivation;
    public bool AutoAddFX = true;
    public AudioClip AudioAtContactSuccess;
    public AudioClip AudioAtContactFail;
    protected EntityController CurrentTarget;
    protected Transform LocalTransform;
    public ParticleSystem FXToAttach;
    /// <summary>
    /// Entities collected during the flight, handed to OnContact when the projectile
    /// soft-deactivates.
    /// </summary>
    protected System.Collections.Generic.List<EntityController> TouchedEntities = new System.Collections.Generic.List<EntityController>();

    bool isInSoftDeactive;
    float timer;

    private Vector3 ProjectileOrigin = Vector3.zero;

    public bool UseScaleTime = true;

    protected override void Awake() {
        base.Awake();
        LocalTransform = transform;
    }

    protected float GetDeltaTime() {
        // Subclasses move by this value, so with UseScaleTime false they keep normal speed when
        // Time.timeScale changes.
        return UseScaleTime ? Time.deltaTime : Time.unscaledDeltaTime;
    }

    private void AttachFX(ParticleSystem fxPrefab) {
        if (fxPrefab != null) {
            GameObject fxObj = GameObject.Instantiate(fxPrefab.gameObject) as GameObject;
            fxObj.gameObject.SetLayerRecursively(gameObject.layer);
            fxObj.transform.SetParent(LocalTransform, false);
            // Effects on unscaled projectiles get an UnscaledTimeParticle component unless they
            // already have one.
            if (!UseScaleTime && fxObj.GetComponent<UnscaledTimeParticle>() == null) {
                fxObj.gameObject.AddComponent<UnscaledTimeParticle>();
            }
        }
    }

    private void SpawnFXFromAttribut(Models.PlayerCharacterModel.Attributs attribut, Models.PlayerCharacterModel.AttackSizes attackSize) {
        var prefab = SimpleSingleton<BattleResourceHolder>.GetInstance.GetProjectileFXForAttributAndSize(attribut, attackSize);
        if (null == prefab) {
            return;
        }
        AttachFX(prefab);
    }

    private bool EffectFromCharacter(string startupEffect) {
        // Returns true only when a character effect was actually attached; a true result
        // suppresses the attribute effect in OnInitAttack.
        if (string.IsNullOrEmpty(startupEffect)) {
            return false;
        }
        GameObject prefab = SimpleSingleton<BattleResourceHolder>.GetInstance.GetProjectileEffectForCharacter(startupEffect);
        if (null == prefab) {
            return false;
        }
        GameObject fxObj = GameObject.Instantiate(prefab) as GameObject;
        fxObj.gameObject.SetLayerRecursively(gameObject.layer);
        fxObj.transform.SetParent(LocalTransform, false);
        if (!UseScaleTime && fxObj.GetComponent<UnscaledTimeParticle>() == null) {
            fxObj.gameObject.AddComponent<UnscaledTimeParticle>();
        }
        return true;
    }

    protected override void OnInitAttack(EntityController owner) {
        base.OnInitAttack(owner);

        bool useSut = false;
        var uc = owner as UnitController;
        if (null != uc && uc.UnitData != null) {
            useSut = EffectFromCharacter(uc.UnitData.startup_effect_id);
            // The unit's hit effect is preloaded only when its startup effect was found.
            if (useSut && !string.IsNullOrEmpty(uc.UnitData.active_effect_id)) {
                SimpleSingleton<BattleResourceHolder>.GetInstance.PresetUniqueHitEffect(uc.UnitData.active_effect_id);
            }
        }
        if (AutoAddFX && !useSut) {
            SpawnFXFromAttribut(owner.NaturalAttribut, owner.AttackSize);
        }
        // FXToAttach is added on top of whichever effect was chosen above.
        if (FXToAttach != null) {
            AttachFX(FXToAttach);
        }
    }

    protected override void OnLaunchAttack(System.Collections.Generic.List<EntityController> targets) {
        // Only the first target is used, so the list must hold at least one entry.
        CurrentTarget = targets[0];
        // Starts at the origin, offset by PositionOffset.x along the origin's forward axis and by
        // PositionOffset.y along the main camera's up axis.
        LocalTransform.position = GetOriginTransform().position + (GetOriginTransform().forward * PositionOffset.x) + (Camera.main.transform.up * PositionOffset.y);
        Quaternion rot = LocalTransform.rotation;
        rot.SetLookRotation(GetOriginTransform().forward, GetOriginTransform().up);
        LocalTransform.rotation = rot;
        TouchedEntities.Clear();
        // Recorded for the MaxDistance check in UpdateTTL.
        ProjectileOrigin = LocalTransform.position;
        Activate();
        timer = 0f;
        // Launch FX
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
        // Restarts every child particle system from time 0, including inactive ones, so a reused
        // pooled projectile plays its effects again from the start.
        if (particles != null) {
            foreach (ParticleSystem particle in particles) {
                ParticleAutoDisable pad = particle.GetComponent<ParticleAutoDisable>();
                if (pad) {
                    pad.Reset();
                }
                particle.gameObject.SetActive(true);
                particle.Clear();
                particle.time = 0;
                particle.Play(true);
            }
        }
    }

    protected Transform GetTargetTransform() {
        // Expects CurrentTarget to be set; the target's AttackTarget is preferred over its entity
        // transform.
        if (CurrentTarget != null && CurrentTarget.AttackTarget != null) {
            return CurrentTarget.AttackTarget;
        }
        else {
            return CurrentTarget.LocalTransform;
        }
    }

    public override bool IsInRange(Vector3 position) {
        return (position - Owner.LocalTransform.position).sqrMagnitude <= (EstimatedAttackRange * EstimatedAttackRange);
    }

    public override bool IsInRange(Collider collider) {
        return IsInRange(collider.transform.position);
    }

    private void UpdateTTL() {
        // TTL counts scaled seconds, e.g. TTL 1 ends the flight after one second; MaxDistance
        // compares squared lengths, e.g. 5 is checked against 25.
        timer += Time.deltaTime;
        if (timer >= TTL) {
            SoftDeactivate();
        }
        if (MaxDistance > 0) {
            if ((LocalTransform.position - ProjectileOrigin).sqrMagnitude >= MaxDistance * MaxDistance) {
                SoftDeactivate();
            }
        }
    }

    protected void Update() {
        // Lifetime is checked before movement each frame; nothing here runs during the
        // soft-deactivation wait.
        if (!isInSoftDeactive) {
            UpdateTTL();
            UpdateMove();
        }
    }

    protected virtual void SendTargetsToCallback() {
        OnContact(TouchedEntities);
    }

    protected override void Activate() {
        base.Activate();
        isInSoftDeactive = false;
    }

    protected override void Deactivate() {
        base.Deactivate();
        TouchedEntities.Clear();
    }

    /// <summary>
    /// isInSoftDeactive is set only by the coroutine. With a positive SoftDeactivationTime, the
    /// coroutine sets it before StartCoroutine returns, which blocks further calls and movement
    /// until Activate clears it.
    /// </summary>
    protected virtual void SoftDeactivate() {
        if (!isInSoftDeactive) {
            if (PrefabAtDeactivation != null) {
                GameObject.Instantiate(PrefabAtDeactivation, LocalTransform.position, LocalTransform.rotation);
            }
            // Reported before Deactivate, because Deactivate clears TouchedEntities.
            SendTargetsToCallback();
            if (SoftDeactivationTime > 0) {
                StartCoroutine(SoftDeactivate_IE());
            }
            else {
                Deactivate();
            }
        }
    }

    protected virtual IEnumerator SoftDeactivate_IE() {
        isInSoftDeactive = true;
        // WaitForSeconds runs on scaled time, whatever UseScaleTime is set to.
        yield return new WaitForSeconds(SoftDeactivationTime);
        Deactivate();
    }

    private void playContactSE(bool contactSuccess) {
        if (contactSuccess && AudioAtContactSuccess != null) {
            SoundManager.PlaySE(AudioAtContactSuccess);
        }
        else if (!contactSuccess && AudioAtContactFail != null) {
            SoundManager.PlaySE(AudioAtContactFail);
        }
    }

    protected abstract void UpdateMove();

}
