/// <summary>
/// UnitDeathController Class.
/// </summary>
public class UnitDeathController : ActorDeathController
{
}
