/// <summary>
/// Spawns the debug menu singleton from the "Base/DebugMenuPrefab" resource path.
/// </summary>
public class InvokableDebugMenu : MonoSingletonInvokable<InvokableDebugMenu> {

	public InvokableDebugMenu () {}

	public static void Invoke()
	{
		InvokableDebugMenu.Invoke("Base/DebugMenuPrefab");
	}
}
