using RAIN.Action;
using RAIN.Core;
using RAIN.Perception.Sensors;
using RAIN.Representation;
using UnityEngine;

public abstract class ACustomRainAction : RAINAction
{
    // A reference to the character controller
    public EntityController EntityController;

    // Flag to check if the action is initialized
    protected bool IsInitialized
    {
        get;
        private set;
    }

    // This method is overridden by child classes to do base initialization.
    public virtual void OnInitialize(AI ai)
    {
    }

    /// <summary>
    /// Gets the character controller reference.
    /// </summary>
    private void Initialize(AI ai)
    {
        // This is fetched before OnInitialize so subclasses can already use it there. It may still
        // be null if the body lacks the component.
        EntityController = ai.Body.GetComponent<EntityController>();
        if (EntityController == null)
        { }

        OnInitialize(ai);

        IsInitialized = true;
    }

    // Initializes the action and action chain
    public sealed override void Start(AI ai)
    {
        // Initialization runs once per action instance, on the first Start. Later starts only call
        // OnStartAction.
        if (!IsInitialized)
        {
            Initialize(ai);
        }

        OnStartAction(ai);
    }

    // This method is overridden by child classes to do logic when the action is started.
    public abstract void OnStartAction(AI ai);

    // This method is overridden by child classes to do logic when the action is executed.
    public abstract ActionResult OnExecuteAction(AI ai);

    // Executes the action
    public sealed override ActionResult Execute(AI ai)
    {
        return OnExecuteAction(ai);
    }
}
