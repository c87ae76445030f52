/*
 * An attack that fires pooled projectiles, one per target. The pool is built once at init, and
 * each pooled projectile is initialized with the owner. Each launch takes a projectile from the
 * pool, copies this attack's target family and origin onto it, and launches it at a single target.
 */
using UnityEngine;

public class ProjectileAttack : AAttack {

    public AProjectile ProjectilePrefab;
    public float EstimatedAttackRange;

    protected override void OnInitAttack(EntityController owner) {
        base.OnInitAttack(owner);

        ProjectilePool.GeneratePoolFromPrefab(ProjectilePrefab.gameObject, 1, transform.parent);
        for (int i = 0; i < ProjectilePool.Pool.Count; ++i) {
            ProjectilePool.Pool[i].GetComponent<AProjectile>().InitAttack(owner);
        }
    }

    protected override void OnLaunchAttack(System.Collections.Generic.List<EntityController> targets) {
        if (targets != null) {
            for (int iTarget = 0; iTarget < targets.Count; ++iTarget) {
                LaunchProjectile(targets[iTarget]);
            }
        }
    }

    protected virtual void LaunchProjectile(EntityController target) {
        GameObject newProjectile = ProjectilePool.Get();
        if (newProjectile) {
            AProjectile projectile = newProjectile.GetComponent<AProjectile>();
            if (projectile) {
                projectile.InitAttack(Owner);
                projectile.TargetFamily = TargetFamily;
                projectile.SetOriginTransform(OriginTransform);
                projectile.LaunchAttack(Owner, target, AttackOriginType);
            }
        }
        // Called after each projectile, so this attack is deactivated as soon as it fires; a null
        // target list skips this call.
        Deactivate();
    }

    public override bool IsInRange(Vector3 position) {
        // Comparing squared distances avoids a square root; e.g. range 4 accepts a sqrMagnitude up
        // to 16.
        return (position - Owner.LocalTransform.position).sqrMagnitude <= (EstimatedAttackRange * EstimatedAttackRange);
    }

    public override bool IsInRange(Collider collider) {
        return IsInRange(collider.transform.position);
    }

    PoolSystem ProjectilePool = new PoolSystem();
}
