/*
 * Extends entity death handling for actors. After the base respawn or death logic runs, it
 * forwards the change to the actor's animation controller when one exists: animation resumes on
 * respawn and the death animation plays on death.
 */
using UnityEngine;

[RequireComponent(typeof (ActorController))]
public class ActorDeathController : EntityDeathController
{
    protected ActorController actorController;


    protected override void Awake()
    {
        base.Awake();

        actorController = GetComponent<ActorController>();
    }

    public override void Respawn()
    {
        base.Respawn();

        if (actorController.AnimationController != null)
        {
            actorController.AnimationController.ExecuteContinue();
        }
    }

    protected override void OnSetDead()
    {
        base.OnSetDead();

        if (actorController.AnimationController != null)
        {
            actorController.AnimationController.SetDead();
        }
    }
}
