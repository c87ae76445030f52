/*
 * Opens the pause menu whenever app focus changes, in or out, unless already paused or mid skill
 * animation.
 */
using UnityEngine;

public class BattleApplicationController : MonoBehaviour {

	public PauseUIController pauseUIController;
    public SkillAnimationController skillAnimController;

	void OnApplicationFocus(bool focusStatus) {
		if ( !SimpleSingleton<PauseManager>.GetInstance.IsPaused && !skillAnimController.IsInAnim ) {
			pauseUIController.OnTap_PauseButton();
		}
	}

}
