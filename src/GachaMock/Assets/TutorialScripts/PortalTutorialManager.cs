/*
 * A singleton that runs the portal sub-tutorials one after another while the current
 * TutorialManager step lies in its range. Awake maps four steps to their controllers and starts
 * DoTutorialList. DoTutorialList runs the controller for the current step until it finishes, then
 * yields SetCurrentStepFinished and repeats. Menu taps are passed on to the running sub-tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PortalTutorialManager : SimpleSingleton<PortalTutorialManager>
{
	protected override void Awake()
	{
		base.Awake();

		if (ShouldInit())
		{
			SubTutorials.Add(TutorialManager.TutorialSteps.Combine, CombineSubTutorial);
			SubTutorials.Add(TutorialManager.TutorialSteps.BattleSelect, BattleSelectTutorial);
			SubTutorials.Add(TutorialManager.TutorialSteps.Gacha, GachaTutorial);
			SubTutorials.Add(TutorialManager.TutorialSteps.Conclusion, ConclusionTutorial);

			StartCoroutine(DoTutorialList());
		}
		else
		{
			this.enabled = false;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		CombineSubTutorial.SoftDestroy();
		BattleSelectTutorial.SoftDestroy();
		GachaTutorial.SoftDestroy();
		ConclusionTutorial.SoftDestroy();
		SubTutorials.Clear();

		CurrTutorial = null;
	}

	public ASubTutorialController CombineSubTutorial;
	public ASubTutorialController BattleSelectTutorial;
	public ASubTutorialController GachaTutorial;
	public ASubTutorialController ConclusionTutorial;

	private ASubTutorialController CurrTutorial;
	private Dictionary<TutorialManager.TutorialSteps, ASubTutorialController> SubTutorials = new Dictionary<TutorialManager.TutorialSteps, ASubTutorialController>();

	protected bool ShouldInit()
	{
		// Battle is rejected before the range test, so it never starts here, whatever its value.
		if (SimpleSingleton<TutorialManager>.GetInstance.CurrentStep == TutorialManager.TutorialSteps.Battle)
		{
			return false;
		}
		// Accepts step values 4 through 8. For example, 5 passes and 9 fails.
		if (((int)SimpleSingleton<TutorialManager>.GetInstance.CurrentStep > 3)
			&& ((int)SimpleSingleton<TutorialManager>.GetInstance.CurrentStep < 9))
		{
			return true;
		}
		return false;
	}

	public bool IsFinished()
	{
		if ((int)SimpleSingleton<TutorialManager>.GetInstance.CurrentStep >= 9)
		{
			return true;
		}
		return false;
	}

	private IEnumerator DoTutorialList()
	{
		while (!SimpleSingleton<TutorialManager>.GetInstance.IsFinished)
		{
			if (!ShouldInit())
			{
				yield break;
			}

			ASubTutorialController subTutorial = null;
			bool result = SubTutorials.TryGetValue(SimpleSingleton<TutorialManager>.GetInstance.CurrentStep, out subTutorial);
			// A step in range that has no mapped controller is marked finished without running
			// anything.
			if (result && subTutorial != null)
			{
				yield return StartCoroutine(DoTutorial(subTutorial));
			}

			yield return SimpleSingleton<TutorialManager>.GetInstance.SetCurrentStepFinished();
		}
	}

	private IEnumerator DoTutorial(ASubTutorialController tutorial)
	{
		CurrTutorial = tutorial;
		// setup
		CurrTutorial.StartProcess();
		// Polled once per frame. CurrTutorial stays set meanwhile, so OnTap_Menu reaches it.
		while (!tutorial.IsFinished())
		{
			yield return 0;
		}
		// clean up
		CurrTutorial = null;
	}

	public void OnTap_Menu()
	{
		if (CurrTutorial != null)
		{
			CurrTutorial.OnTap_Menu();
		}
	}
}
