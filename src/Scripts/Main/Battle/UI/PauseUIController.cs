/*
 * Manages the pause button and the pause panel. The button is interactable only while the battle
 * phase is active. Tapping it outside a skill animation pauses the game and shows the panel.
 * Resume hides the panel and resumes the game, and exit asks for confirmation before cancelling
 * the battle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PauseUIController : MonoBehaviour 
{
	public SkillAnimationController skillAnimController;
	public UITweener VisibilityTweener;
	public Button PauseButton;
	public UITweener PauseButtonTweener;
	public Button QuitGameButton;

	private void Awake()
	{
		VisibilityTweener.ResetToBeginning();
		VisibilityTweener.gameObject.SetActive(false);

		BattlePhaseManager.GetInstance.OnChangePhase += OnBattlePhseChanged;

		PauseButtonTweener.ResetToBeginning();
	}

	public void Show()
	{
		// Stopping coroutines cancels a pending Hide_IE so it cannot deactivate the panel that was
		// just reopened.
		StopAllCoroutines();
		VisibilityTweener.gameObject.SetActive(true);
		VisibilityTweener.PlayForward();

		// The quit button is interactable only once the tutorial manager reports that it has
		// finished.
		QuitGameButton.interactable = SimpleSingleton<TutorialManager>.GetInstance.IsFinished;
	}

	public void Hide()
	{
		StartCoroutine(Hide_IE());
	}
	private IEnumerator Hide_IE()
	{
		VisibilityTweener.PlayReverse();
		// The panel is deactivated only after its fade-out has had time to play.
		yield return new WaitForSeconds(VisibilityTweener.duration);
		VisibilityTweener.gameObject.SetActive(false);
	}

	public void OnBattlePhseChanged(BattlePhaseManager.States newPhase)
	{
		PauseButton.interactable = BattlePhaseManager.GetInstance.IsInBattle;
		if (PauseButton.interactable)
		{
			PauseButtonTweener.PlayForward();
		}
		else
		{
			PauseButtonTweener.PlayReverse();
		}
	}

	#region GUI events
	public void OnTap_PauseButton()
	{
		if (skillAnimController.IsInAnim == true)
		{
			return;
		}

		if (BattlePhaseManager.GetInstance.IsInBattle == false)
		{
			return;
		}
		PauseManager.GetInstance.PauseGame();
		Show();
	}

	public void OnTap_Resume()
	{
		Hide();
		PauseManager.GetInstance.ResumeGame();
	}

	public void OnTap_Option()
	{
		DialogManager.OpenDialog_Setting();
	}

	public void OnTap_Exit()
	{
		// Choosing no only closes the dialog.
		DialogManager.OpenDialog_YESNO(
				Localization.Get("Battle_Pause_ExitConfirm"),
				OnConfirm_Exit,
				DialogManager.CloseDialog_YESNO);
	}

	private void OnConfirm_Exit()
	{
		DialogManager.CloseDialog_YESNO();
		Hide();

		BattlePhaseManager.GetInstance.SetBattleCancel();
	}
	#endregion
}
