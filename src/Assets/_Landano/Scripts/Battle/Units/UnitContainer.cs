using UnityEngine;

/// <summary>
/// UnitContainer Class.
/// </summary>
public class UnitContainer : ActorContainer
{
	/// <summary>
	/// The unit controller.
	/// </summary>
	public UnitController UnitController;
}
