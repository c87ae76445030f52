/*
 * Binds an actor's sibling components and starts loading its model. Awake caches the optional
 * modules. Initialize(unitData) stores the character data, points the model loader at that
 * character's model name, starts the asynchronous load, then initializes characteristics. Attack
 * points are read from the loaded model's infos, so they stay null until loading has completed.
 */
using UnityEngine;

[RequireComponent(typeof (ActorModelLoader))]
public class ActorController : EntityController
{
    public ActorModelLoader ModelLoader { get; private set; }
    public ActorAnimationController AnimationController { get; private set; }
    public ActorAttackController AttackController { get; private set; }
    public ActorAIController AIController { get; private set; }
    public ActorCharacteristicsController ActorCharacteristicsController { get; private set; }
    public ActorColorController ColorController { get; private set; }

    public Models.PlayerCharacterModel ActorData { get; protected set; }

    /// <summary>
    /// Null until the model loader has finished and found an EntityModelInfos on the clone.
    /// </summary>
    public override Transform AttackTarget
    {
        get
        {
            if (ModelLoader != null && ModelLoader.ModelInfos != null)
            {
                return ModelLoader.ModelInfos.AttackTarget;
            }
            else
            {
                return null;
            }
        }
    }

    public override Transform GetAttackOrigin(EntityModelInfos.AttackOriginType type)
    {
        if (ModelLoader != null && ModelLoader.ModelInfos != null)
        {
            return ModelLoader.ModelInfos.GetAttackOrigin(type);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Each lookup yields null when that module is absent on this GameObject, which is why most
    /// uses below are null-checked.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ActorCharacteristicsController = GetComponent<ActorCharacteristicsController>();

        ModelLoader = GetComponent<ActorModelLoader>();
        AnimationController = GetComponent<ActorAnimationController>();
        AttackController = GetComponent<ActorAttackController>();
        AIController = GetComponent<ActorAIController>();
        ColorController = GetComponent<ActorColorController>();
    }

    public override void Initialize()
    {
        base.Initialize();

        if (ModelLoader != null)
        {
            ModelLoader.LaunchLoadModelProcess();
        }
    }

    public virtual void Initialize(Models.PlayerCharacterModel unitData)
    {
        ActorData = unitData;

        // ModelName must be set before Initialize(), because that call builds the load path from
        // it right away.
        if (ModelLoader != null)
        {
            ModelLoader.ModelName = unitData.character_id;
        }

        Initialize();

        ActorCharacteristicsController.Initialize(unitData);
    }
}
