using UnityEngine;

/// <summary>
/// UnitInputController Class.
/// </summary>
public class UnitInputController : EntityInputController
{
}
