/*
 * Shows one team reward slot in one of three states: opened when unlocked and open, unopened when
 * unlocked but not open, and locked otherwise, so an entry that is open but not unlocked still
 * shows as locked.
 */
using UnityEngine;
using Models;

public class TeamRewardEntry : MonoBehaviour
{
	public GameObject LockContainer;
	public GameObject OpenContainer;
	public GameObject UnOpenedContainer;

	public void Init(BattleResultTeamRewardEntryModel entryModel)
	{
		if (entryModel.unlock && entryModel.open)
		{
			LockContainer.gameObject.SetActive(false);
			UnOpenedContainer.gameObject.SetActive(false);
			OpenContainer.gameObject.SetActive(true);
		}
		else if (entryModel.unlock && !entryModel.open)
		{
			LockContainer.gameObject.SetActive(false);
			UnOpenedContainer.gameObject.SetActive(true);
			OpenContainer.gameObject.SetActive(false);
		}
		else
		{
			LockContainer.gameObject.SetActive(true);
			UnOpenedContainer.gameObject.SetActive(false);
			OpenContainer.gameObject.SetActive(false);
		}
	}
}
