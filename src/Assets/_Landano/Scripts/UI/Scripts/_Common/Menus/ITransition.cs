/// <summary>
/// Interface for transition from one AMenu to another
/// </summary>
public interface ITransition
{
    /// <summary>
    /// Return true if animation is over
    /// </summary>
    bool IsAnimationOver { get; }

    /// <summary>
    /// The menu that is opening
    /// </summary>
    AMenu OpeningMenu { get; }

    /// <summary>
    /// The menu that is closing
    /// </summary>
    AMenu ClosingMenu { get; }

    /// <summary>
    /// Method launching the screen transition for replacing one menu by another menu
    /// 
    /// </summary>
    /// <param name="leavingMenu"></param>
    /// <param name="enteringMenu"></param>
    void LaunchTransitionReplace(AMenu leavingMenu, AMenu enteringMenu);

    /// <summary>
    /// Method launching the screen transition for opening a menu fom scratch
    /// </summary>
    /// <param name="openingMenu"></param>
    void LaunchOpenMenu(AMenu openingMenu);

    /// <summary>
    /// Method launching the screen transition for completely closing a menu.
    /// </summary>
    /// <param name="closingMenu"></param>
    void LaunchCloseMenu(AMenu closingMenu);
}
