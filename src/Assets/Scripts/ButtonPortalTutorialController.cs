/*
 * Forwards a pointer click to the portal tutorial's menu-tap handler, but only while the tutorial
 * is unfinished.
 */
using UnityEngine.EventSystems;

public class ButtonPortalTutorialController : UnityEngine.MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	public void OnPointerClick(PointerEventData eventData)
	{
		if (!SimpleSingleton<TutorialManager>.GetInstance.IsFinished)
		{
			SimpleSingleton<PortalTutorialManager>.GetInstance.OnTap_Menu();
		}
	}
}
