/*
 * Adds player rules to formation handling. The deck is rebuilt before base initialization, and
 * buttons are added only when there is more than one formation. Switching is refused while the
 * player is dead, and the UI highlights the chosen formation.
 */
using UnityEngine;

[RequireComponent(typeof(MasterPlayerController))]
public class MasterPlayerFormationController : MasterFormationController
{
	public FormationUIController FormationUIController;

	private MasterPlayerController playerController;

	protected override void Awake()
	{
		base.Awake();

		playerController = GetComponent<MasterPlayerController>();
	}

	public override void InitializeFormationController()
	{
		RebuildFormationDeck();

		base.InitializeFormationController();

		// if we have some formations, add them to the UI controller
		if(FormationUIController != null && formationDeck.FormationDatas.Count > 1)
		{
			// Button e stands for formation index e, the same index that onSetFormation later
			// passes to the UI.
			for(int e = 0; e < formationDeck.FormationDatas.Count; e++)
				FormationUIController.AddFormationButton(formationDeck.FormationDatas[e], e);
		}
	}

	protected override bool canSwitchFormation(int formationIndex)
	{
		if(playerController.DeathController.IsDead)
			return false;

		return base.canSwitchFormation(formationIndex);
	}
		
	protected override void onSetFormation(int formationIndex)
	{
		base.onSetFormation(formationIndex);

		FormationUIController.SetSelectedButtonIndex(formationIndex);
	}
}
