using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Interface for menus
/// </summary>
public interface IMenu
{
    /// <summary>
    /// What should be done when focus is lost
    /// </summary>
    void OnLoseFocus();

    /// <summary>
    /// What should be done when focus is reobtained
    /// </summary>
    void OnGainFocus();

    /// <summary>
    /// What should be done when activating the menu (after transition)
    /// </summary>
    void OnActivate();

    /// <summary>
    /// Set the depth of the menu
    /// </summary>
    /// <param name="depth"></param>
    void SetDepth(int depth);

    /// <summary>
    /// Callback when transition enter starts
    /// </summary>
    void OnTransitionEnterStart();

    /// <summary>
    /// Callback when transition enter has started
    /// </summary>
    void OnTransitionEnterStarted();

    /// <summary>
    /// Callback when transition enter is over
    /// </summary>
    void OnTransitionEnterOver();

    /// <summary>
    /// Callback called when transition leave starts
    /// </summary>
    void OnTransitionLeaveStart();

    /// <summary>
    /// Callback called when transition leave has started
    /// </summary>
    void OnTransitionLeaveStarted();

    /// <summary>
    /// Callback called when transition leave is over
    /// </summary>
    void OnTransitionLeaveOver();

    /// <summary>
    /// Callback called when the menu is deactivated
    /// </summary>
    void OnDeactivate();

    /// <summary>
    /// Handle here on update
    /// </summary>
    void OnUpdate();
}
