/*
 * Forwards skill taps, formation taps and self-heal events to the assigned
 * BattleTutorialController, which must be set before any call.
 */
using UnityEngine;

public class BattleTutorialManager : SimpleSingleton<BattleTutorialManager> {

	public BattleTutorialController BattleTutorial;

	public void TappedSkill(){
		BattleTutorial.TappedSkill ();
	}

	public void TappedFormation(){
		BattleTutorial.TappedFormation ();
	}

	public void ExecutedSelfHeal(){
		BattleTutorial.ExecutedSelfHeal ();
	}
}
