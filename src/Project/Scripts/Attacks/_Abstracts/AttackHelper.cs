/*
 * Static rules for attack targeting. They resolve a collider to its EntityController, reject null
 * or dead entities, and decide from physics layers whether a collider counts as an ally or an
 * enemy of the attacker. Player layers form one team and enemy layers form another.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AttackHelper
{
    public enum AttackTargetFamilies
    {
        Enemies,
        Allies,
        Both,
        None,
    }

    /// <summary>
    /// Filled once in the static constructor. A layer in neither list is allied only with itself.
    /// </summary>
    private static readonly List<int> PlayerLayers;
    private static readonly List<int> EnemyLayers;

    static AttackHelper()
    {
        PlayerLayers = new List<int> { (int)EntityModelInfos.ModelLayers.SecuredModel, (int)EntityModelInfos.ModelLayers.UnsecuredModel };
        EnemyLayers = new List<int> { (int)EntityModelInfos.ModelLayers.EnemySecuredModel, (int)EntityModelInfos.ModelLayers.EnemyUnSecuredModel };
    }

    public static EntityController GetEntityControllerFromCollider(Collider collider)
    {
        EntityController entityController = null;

        GameObject parent = collider.gameObject;

        // A collider under a rigidbody resolves to the rigidbody's GameObject. Otherwise the
        // collider's own GameObject is searched, and the result is null when no EntityController
        // is there.
        if (collider.attachedRigidbody != null)
        {
            parent = collider.attachedRigidbody.gameObject;
        }
        entityController = parent.GetComponent<EntityController>();

        return entityController;
    }

    public static bool CanTargetEntity(EntityController entityController)
    {
        if (entityController == null)
        {
            return false;
        }

        if (entityController.DeathController.IsDead)
        {
            return false;
        }

        return true;
    }

    public static bool AddColliderToTargetList(List<EntityController> targets, Collider collider)
    {
        EntityController EntityController = GetEntityControllerFromCollider(collider);

        // Adds only living entities and returns whether the collider was added.
        if (CanTargetEntity(EntityController))
        {
            targets.Add(EntityController);
            return true;
        }

        return false;
    }

    public static bool CanTargetAllies(AttackTargetFamilies targetFamily)
    {
        return (targetFamily == AttackTargetFamilies.Both || targetFamily == AttackTargetFamilies.Allies);
    }

    public static bool CanTargetEnemies(AttackTargetFamilies targetFamily)
    {
        return (targetFamily == AttackTargetFamilies.Both || targetFamily == AttackTargetFamilies.Enemies);
    }

    public static bool IsAlly(int layerA, int layerB)
    {
        // Example: SecuredModel against UnsecuredModel is allied because both are player layers;
        // SecuredModel against EnemySecuredModel is not.
        if(layerA == layerB)
        {
            return true;
        }

        if (PlayerLayers.Contains(layerA) && PlayerLayers.Contains(layerB))
        {
            return true;
        }

        if (EnemyLayers.Contains(layerA) && EnemyLayers.Contains(layerB))
        {
            return true;
        }

        return false;
    }

    public static bool CanTargetCollider(EntityController attacker, AttackTargetFamilies targetFamily, Collider collider)
    {
        // Ground colliders are never targets. With Both, any other collider passes one of the two
        // checks; with None, nothing passes.
        if (collider.gameObject.layer == (int)EntityModelInfos.ModelLayers.Ground)
        {
            return false;
        }

        if (AttackHelper.CanTargetAllies(targetFamily) && AttackHelper.IsAlly(collider.gameObject.layer, attacker.gameObject.layer))
        {
            return true;
        }

        if (AttackHelper.CanTargetEnemies(targetFamily) && !AttackHelper.IsAlly(collider.gameObject.layer, attacker.gameObject.layer))
        {
            return true;
        }

        return false;
    }
}
