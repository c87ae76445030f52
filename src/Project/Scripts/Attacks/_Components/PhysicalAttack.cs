/*
 * Trigger-volume attack. Launching moves it to the owner's position and facing, activates it and
 * clears the hit records. While it is active, each eligible entity overlapping the trigger is hit
 * once and becomes hittable again after TimeForContactReset. The object deactivates itself after
 * TTL seconds. Range checks test points against the cached box or sphere shape in the owner's
 * local space.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhysicalAttack : AAttack
{
    /// <summary>
    /// Example: TTL 1 with TimeForContactReset 0.5 hits an entity that stays inside roughly every
    /// 0.5 s until the attack deactivates.
    /// </summary>
    public float TTL = 1f;
    public float TimeForContactReset = 1f;
    public bool ForceEntityTransformAsOrigin = false;

    /// <summary>
    /// Scratch list holding one entity per contact, cleared right after OnContact.
    /// </summary>
    private List<EntityController> TouchedEntities = new List<EntityController>(); 
    private float timer = 0f;

    private Collider AttackCollider;
    private Vector3 Collider_Center = Vector3.zero;
    private Vector3 Collider_Size = Vector3.zero;
    private float Collider_Radius;

    private List<TouchedEntity> AlreadyTouchedEntities = new List<TouchedEntity>();

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnLaunchAttack(List<EntityController> targets)
    {
        transform.position = ForceEntityTransformAsOrigin == true ? Owner.LocalTransform.position : GetOriginTransform().position;
        transform.forward = ForceEntityTransformAsOrigin == true ? Owner.LocalTransform.forward : GetOriginTransform().forward;

        Activate();

        TouchedEntities.Clear();
        AlreadyTouchedEntities.Clear();
        timer = 0f;
    }
    
    private void CacheAttackCollider()
    {
        // Cached on first use. Only box and sphere colliders fill the shape fields, and the fields
        // of the other shape stay at zero.
        if(AttackCollider == null)
        {
            AttackCollider = GetComponent<Collider>();
            if (AttackCollider is BoxCollider)
            {
                Collider_Center = (AttackCollider as BoxCollider).center;
                Collider_Size = (AttackCollider as BoxCollider).size;
            }
            else if (AttackCollider is SphereCollider)
            {
                Collider_Center = (AttackCollider as SphereCollider).center;
                Collider_Radius = (AttackCollider as SphereCollider).radius;
            }
            else
            {
                // should NOT happen...
            }
        }
    }

    public override bool IsInRange(Vector3 position)
    {
        CacheAttackCollider();

        // Measured from the owner's transform and the collider center, not from the attack
        // object's own transform.
        position = Owner.LocalTransform.InverseTransformPoint(position) - Collider_Center;
        // With a box collider the radius stays 0, so this test passes only at the exact center.
        // With a sphere the size stays 0, so the box test below never passes.
        if(position.sqrMagnitude <= (Collider_Radius * Collider_Radius))
        {
            return true;
        }

        float halfSizeX = Collider_Size.x * 0.5f;
        float halfSizeY = Collider_Size.y * 0.5f;
        float halfSizeZ = Collider_Size.z * 0.5f;
        // Example: size (2, 1, 1) and a local offset of (0.5, 0, 0) lie inside, since 0.5 < 1. The
        // bounds are exclusive.
        if (position.x < halfSizeX && position.x > -halfSizeX &&
            position.y < halfSizeY && position.y > -halfSizeY &&
            position.z < halfSizeZ && position.z > -halfSizeZ)
        {
            return true;
        }

        return false;
    }

    public override bool IsInRange(Collider collider)
    {
        // Tests the point on the collider's world bounds nearest the origin transform.
        Vector3 nearestColliderPoint = collider.ClosestPointOnBounds(GetOriginTransform().position);
        if (IsInRange(nearestColliderPoint))
        {
            return true;
        }
        return false;
    }

    // ==========================================================================

    private void SendTargetsToAction()   // send every target
    {
        OnContact(TouchedEntities);
    }

    private void Update()
    {
        timer += Time.deltaTime;

        // Deactivation stops Update and trigger callbacks until the next launch.
        if (timer >= TTL)
        {
            Deactivate();
        }

        for (int i = 0; i < AlreadyTouchedEntities.Count; i++)
        {
            AlreadyTouchedEntities[i].TimeBeforeContactReset -= Time.deltaTime;
        }

        // Expired entries drop out, which lets OnTriggerStay hit that entity again.
        AlreadyTouchedEntities.RemoveAll(x => x.TimeBeforeContactReset <= 0f);
    }


    private class TouchedEntity
    {
        public EntityController Entity;
        public float TimeBeforeContactReset;
    }

    /// <summary>
    /// Called every physics step for each overlapping collider; the AlreadyTouchedEntities check
    /// keeps an entity from being hit on every step.
    /// </summary>
    private void OnTriggerStay(Collider collider)   //  The collider which touch to other
    {

        if(AttackHelper.CanTargetCollider(Owner, TargetFamily, collider))
        {
            EntityController controller = AttackHelper.GetEntityControllerFromCollider(collider);
            if (controller != null && !AlreadyTouchedEntities.Exists(x => x.Entity == controller))
            {
                TouchedEntity touchedEntity = new TouchedEntity();
                touchedEntity.Entity = controller;
                touchedEntity.TimeBeforeContactReset = TimeForContactReset;

                AlreadyTouchedEntities.Add(touchedEntity);

                // Each new contact is sent alone and at once, not batched.
                TouchedEntities.Add(controller);
                SendTargetsToAction();
                TouchedEntities.Clear();
            }
        }
    }
}
