/*
 * Shows the area reward popup after a battle. Open resets the holder, plays the visibility tween
 * in and starts DisplayRewards, which has BattleResultUIController add character rewards and then
 * item rewards into ItemRewardHolder. The OK button is enabled only once both finish. Tapping OK
 * plays the tween in reverse and deactivates the popup after the tween's duration.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BattleResultAreaRewardController : MonoBehaviour
{
	public UITweener VisibilityTweener = null;
	public BattleResultUIController BattleResultUIController = null;

	public Button BackColliderButton = null;

	public Text TitleWindow = null;
	public Button OKButton = null;

    public CharacterEntry CharacterEntryPrefab = null;
    public ItemEntry ItemEntryPrefab = null;

	public Transform ItemRewardHolder = null;

	public bool IsOpen { get; private set; }

	private bool isClosing = false;

	List<CharacterEntry> CharacterList = new List<CharacterEntry>();

	// Use this for initialization
	void Awake()
	{
		VisibilityTweener.ResetToBeginning();
	}

	protected virtual void OnEnable()
	{
		// Re-subscribes on each enable so closing the character details dialog refreshes the
		// entries in CharacterList; OnDisable removes the handler only if the dialog manager still
		// exists.
		MonoSingleton<DialogManager>.GetInstance.CharacterDetailsController.OnClose += RefreshAllVolatileElements;
	}
	protected virtual void OnDisable()
	{
		if (DialogManager.HasInstance())
			MonoSingleton<DialogManager>.GetInstance.CharacterDetailsController.OnClose -= RefreshAllVolatileElements;
	}

	void RefreshAllVolatileElements()
	{
		for(int i = 0; i < CharacterList.Count; i++)
		{
			CharacterList[i].RefreshVolatileElements();
		}
	}

	/// <summary>
	/// Assumed:
	///		Character reward
	///		Items rewards
	/// </summary>
	/// <param name="areaRewardModel"></param>
	public void Open(Models.BattleResultRewardModel areaRewardModel, string titleWindow)
	{
		// Hides entries left from a previous opening before new ones are added.
		for (int i = 0; i < ItemRewardHolder.childCount; i++)
		{
			ItemRewardHolder.GetChild(i).gameObject.SetActive(false);
		}

		TitleWindow.text = titleWindow;

		OKButton.interactable = false;

		gameObject.SetActive(true);
		VisibilityTweener.PlayForward();

		IsOpen = true;

		// Cancels a display or close still in progress, so reopening during the closing tween
		// keeps the popup open.
		this.StopAllCoroutines();
		isClosing = false;

		StartCoroutine(	DisplayRewards(areaRewardModel) );
	}

	private IEnumerator DisplayRewards(Models.BattleResultRewardModel areaRewardModel)
	{
		// Skip is shown only while rewards are being added, and the back collider is interactable
		// only during that time.
		this.BattleResultUIController.TappedNext = false;
		this.BattleResultUIController.SkipButton.gameObject.SetActive(true);

		BackColliderButton.interactable = true;

		if (areaRewardModel != null)
		{
			// ----- GET CHARACTERS REWARD ------
			yield return StartCoroutine( BattleResultUIController.AddCharactersReward_IE(areaRewardModel, ItemRewardHolder) );

			// ----- GET ITEMS REWARD -----
			yield return StartCoroutine(BattleResultUIController.AddItemsReward_IE(areaRewardModel, ItemRewardHolder));
		}

		this.BattleResultUIController.SkipButton.gameObject.SetActive(false);

		BackColliderButton.interactable = false;
		OKButton.interactable = true;
	}

	public void OnTap_OK()
	{
		// isClosing blocks repeated OK taps while the reverse tween plays.
		if (IsOpen && isClosing == false)
		{
			isClosing = true;
			StartCoroutine( this.AutoDisable_IE() );
		}
	}
	private IEnumerator AutoDisable_IE()
	{
		isClosing = true;

		VisibilityTweener.PlayReverse();
		yield return new WaitForSeconds(VisibilityTweener.duration);

		IsOpen = false;

		isClosing = false;

		gameObject.SetActive(false);
	}
}
