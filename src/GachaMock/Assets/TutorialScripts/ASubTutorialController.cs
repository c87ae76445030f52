/*
 * Makes sure the highlighted button has a ButtonPortalTutorialController before the base tap
 * display runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public abstract class ASubTutorialController : ATutorialController
{
	public virtual void OnTap_Menu()
	{
		SimpleSingleton<TutorialUIController>.GetInstance.ValidTap(1f);
	}

	protected override IEnumerator DisplayTap_IE(Transform targetTransform)
	{
		if (targetTransform != null)
		{
			Button targetButton = targetTransform.GetComponentInChildren<Button>();
			if (targetButton != null)
			{
				ButtonPortalTutorialController buttonTuto = targetButton.GetComponent<ButtonPortalTutorialController>();
				if (buttonTuto == null)
				{
					// Added only when missing, so repeated displays do not stack components.
					targetButton.gameObject.AddComponent<ButtonPortalTutorialController>();
				}
			}
			
			yield return base.DisplayTap_IE(targetTransform);
		}
		else
		{
			// A null target advances the step without showing anything.
			GoToNextStep();
		}
	}
}
