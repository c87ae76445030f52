using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the tutorial step controllers.
/// StartProcess() runs the steps: if ShouldInit(), OnInit(), then OnTryDoStep() each frame while no dialog or tap is displayed, until IsFinished().
/// A displayed dialog or tap goes to the next step once the player is done with it (TutorialUIController reports it).
/// </summary>
public abstract class ATutorialController : MonoBehaviour
{
	protected bool IsDisplayingTutorial = false;

	private bool IsProcessing = false;

	protected abstract bool ShouldInit();
	protected abstract void OnInit();
	protected abstract void OnTryDoStep();
	protected abstract void GoToNextStep();
	public abstract bool IsFinished();

	protected virtual void Start()
	{
		// The battle tutorial starts by itself; the portal's sub-tutorials are started by the PortalTutorialManager when their step comes.
		StartProcess();
	}

	public void StartProcess()
	{
		if (IsProcessing)
		{
			return;
		}

		if (!ShouldInit())
		{
			enabled = false;
			return;
		}

		enabled = true;
		IsProcessing = true;
		OnInit();
		StartCoroutine(Process_IE());
	}

	private IEnumerator Process_IE()
	{
		while (!IsFinished())
		{
			if (!IsDisplayingTutorial)
			{
				OnTryDoStep();
			}
			yield return 0;
		}

		IsProcessing = false;
	}

	protected virtual IEnumerator DisplayDialog_IE(List<BattleTutorialDialog> dialogs)
	{
		IsDisplayingTutorial = true;

		yield return SimpleSingleton<TutorialUIController>.GetInstance.DoExplanation(dialogs);

		GoToNextStep();
		IsDisplayingTutorial = false;
	}

	protected virtual IEnumerator DisplayTap_IE(Transform targetTransform)
	{
		IsDisplayingTutorial = true;

		// ends when the target reports its tap with TutorialUIController.ValidTap()
		yield return SimpleSingleton<TutorialUIController>.GetInstance.DoWaitForTap(targetTransform);

		GoToNextStep();
		IsDisplayingTutorial = false;
	}
}
