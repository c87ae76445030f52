/*
 * Plays the battle result screen after the server reply. It counts up dropped coins, fills the
 * experience gauge across level-ups and shows the level-up popup. It then spawns and reveals
 * character capsules and item rewards, opens the stage and area reward popups, and shows the team
 * result panel. Init must run before LaunchAnim, because it stores the pre-battle user info as
 * Origin, which the exp and level math compares with the reply. Each frame the animation writes
 * coins, exp and level straight into the global user data so the header UI follows along.
 * TappedNext, set by OnTap_Next, lets each step jump to its end value and is reset at each step's
 * start.
 */
using UnityEngine;
using System.Collections;
using Models;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class BattleResultUIController : MonoBehaviour
{
	/// <summary>
	/// Gauge fill speed in exp points per second of animation.
	/// </summary>
	public const float GaugeSpeed = 200f;

	public BattleResultLevelUpController LevelUpController = null;

	public BattleResultAreaRewardController StageRewardController = null;

	public BattleResultAreaRewardController AreaRewardController = null;

	public BattleTeamResultController TeamResultController = null;

	public CharacterGetAnimationController CharaGetAnimController = null;

	public UITweener VisibilityTweener = null;

	public UITweener StageResultVisibilityTweener = null;

	public Text CoinText = null;

	public Text ExpText = null;

	public GameObject SkipButton = null;

	public DropCapsuleController CapsuleEntry;

	public CharacterEntry CharacterEntryPrefab = null;

	public ItemEntry ItemEntryPrefab = null;

	public Transform ItemRewardHolder;

	private UserInfoModel Origin = null;

	private BattleResultModel ResultModel = null;

	public bool TappedNext;

	/// <summary>
	/// Capsules spawned for the current result; cleared by Init, refreshed when the character
	/// details dialog closes, and revealed in list order.
	/// </summary>
	private List<DropCapsuleController> CharacterList = new List<DropCapsuleController>();

	private List<PlayerCharacterModel> CharacterGotList = new List<PlayerCharacterModel>();

	public bool IsInAnim
	{
		get;
		private set;
	}

	protected virtual void OnEnable()
	{
		MonoSingleton<DialogManager>.GetInstance.CharacterDetailsController.OnClose += RefreshAllVolatileElements;
	}

	protected virtual void OnDisable()
	{
		if (ASingleton<DialogManager>.HasInstance())
		{
			MonoSingleton<DialogManager>.GetInstance.CharacterDetailsController.OnClose -= RefreshAllVolatileElements;
		}
	}

	private void Awake()
	{
		VisibilityTweener.ResetToBeginning();
		VisibilityTweener.gameObject.SetActive(false);
	}

	public void Init(UserInfoModel origin, BattleResultModel resultModel)
	{
		// Origin is the baseline that the exp gain and level-up checks compare against.
		Origin = origin.Clone();
		ResultModel = resultModel;
		CharacterList.Clear();
		RefreshOriginalTexts();
	}

	private void RefreshAllVolatileElements()
	{
		for (int i = 0; i < CharacterList.Count; i++)
		{
			CharacterList[i].Entry.RefreshVolatileElements();
		}
	}

	public void SetDefaultValues(UserInfoModel origin)
	{
		Origin = origin.Clone();
		RefreshOriginalTexts();
	}

	private void RefreshOriginalTexts()
	{
		CoinText.text = "0";
		ExpText.text = "0";
	}

	public void LaunchAnim()
	{
		// Ignored while an animation is running, so a second call cannot start a parallel
		// sequence.
		if (!IsInAnim)
		{
			VisibilityTweener.gameObject.SetActive(true);
			gameObject.SetActive(true);
			StartCoroutine(Anim_IE());
		}
	}

	private void RefreshUserFreeCurrency(int currency)
	{
		MonoSingleton<UserDataModel>.GetInstance.userItems.SetFreeCurrency(currency);
		SimpleSingleton<UserInfosUIController>.GetInstance.Refresh();
	}

	private void RefreshUserCoins(int coin)
	{
		MonoSingleton<UserDataModel>.GetInstance.userItems.SetCoins(coin);
		SimpleSingleton<UserInfosUIController>.GetInstance.Refresh();
	}

	private void RefreshUserExpGauge()
	{
		// Converts the gauge's fraction within the current level back into an exp number between
		// min_exp and max_exp; e.g. min 100, max 200 and a gauge at 0.25 give exp 125.
		MonoSingleton<UserDataModel>.GetInstance.UserInfo.exp = Mathf.RoundToInt(Mathf.Lerp(MonoSingleton<UserDataModel>.GetInstance.UserInfo.min_exp, MonoSingleton<UserDataModel>.GetInstance.UserInfo.max_exp, SimpleSingleton<UserInfosUIController>.GetInstance.UserExpUI.Gauge.GetTargetValue()));
		SimpleSingleton<UserInfosUIController>.GetInstance.Refresh();
	}

	/// <summary>
	/// Counts the free currency up by one per frame from its current value; a skip tap breaks out,
	/// and the final line always writes the full total.
	/// </summary>
	private IEnumerator AddFreeCurrency_IE(int currency)
	{
		int defaultCoin = MonoSingleton<UserDataModel>.GetInstance.userItems.GetFreeCurrency();
		int currCoin = 0;
		while (currCoin < currency)
		{
			RefreshUserFreeCurrency(defaultCoin + currCoin);
			if (TappedNext)
			{
				break;
			}
			yield return 0;
			currCoin++;
		}
		RefreshUserFreeCurrency(defaultCoin + currency);
		yield break;
	}

	/// <summary>
	/// Same one-per-frame count-up as AddFreeCurrency_IE, for coins; with 0 coins the loop is
	/// skipped and only the unchanged value is written.
	/// </summary>
	private IEnumerator AddCoins_IE(int coins)
	{
		int defaultCoin = MonoSingleton<UserDataModel>.GetInstance.userItems.GetCoins();
		int currCoin = 0;
		while (currCoin < coins)
		{
			RefreshUserCoins(defaultCoin + currCoin);
			if (TappedNext)
			{
				break;
			}
			yield return 0;
			currCoin++;
		}
		RefreshUserCoins(defaultCoin + coins);
		yield break;
	}

	private IEnumerator DoCoinAnim_IE()
	{
		TappedNext = false;
		int coins = 0;
		if (ResultModel.drop_item != null && ResultModel.drop_item.item != null)
		{
			// Only drop items with this id are summed as coins here, and the loop below adds that
			// sum to the user's coins.
			List<PlayerItemModel> gameCurrencyDrops = ResultModel.drop_item.item.FindAll((PlayerItemModel x) => x.item_id == "I9000003");
			for (int j = 0; j < gameCurrencyDrops.Count; j++)
			{
				coins += gameCurrencyDrops[j].num;
			}
		}
		int defaultCoin = MonoSingleton<UserDataModel>.GetInstance.userItems.GetCoins();
		int currCoin = 0;
		while (currCoin < coins)
		{
			CoinText.text = currCoin.ToString();
			RefreshUserCoins(defaultCoin + currCoin);
			if (TappedNext)
			{
				break;
			}
			yield return 0;
			currCoin++;
		}
		CoinText.text = coins.ToString();
		RefreshUserCoins(defaultCoin + coins);
		yield break;
	}

	private IEnumerator DoExpGaugeAnim_IE()
	{
		float currExp = 0f;
		// Exp gained is the reply's exp minus the baseline exp.
		int obtainedExp = ResultModel.user_info.exp - Origin.exp;
		TappedNext = false;
		UIGauge UserExpGauge = SimpleSingleton<UserInfosUIController>.GetInstance.UserExpUI.Gauge;
		float from = UserExpGauge.GetTargetValue();
		// The target is an absolute gauge position: the fraction within the new level plus one per
		// level gained, e.g. going from level 3 to 5 and ending at 40% of level 5 gives 2.4.
		float to = UserExpUIController.GetCurrLevelExpRatio(ResultModel.user_info.exp, ResultModel.user_info.min_exp, ResultModel.user_info.max_exp);
		to += (float)(ResultModel.user_info.level - Origin.level);
		float absGaugeValue = from;
		int currLEvel = Origin.level;
		// With no exp gained the loop is skipped and only the final values are set.
		while (currExp < (float)obtainedExp)
		{
			currExp += Time.deltaTime * GaugeSpeed;
			ExpText.text = Mathf.FloorToInt(currExp).ToString();
			// Interpolates across the whole span; only the fractional part is shown on the gauge.
			float newAbsGaugeValue = Mathf.Lerp(from, to, currExp / (float)obtainedExp);
			UserExpGauge.SetValue(newAbsGaugeValue % 1f);
			RefreshUserExpGauge();
			// A rise in the integer part means a level boundary was crossed this frame, so the
			// shown level goes up by one, and the reply's exp bounds are taken once its level is
			// reached.
			if (Mathf.FloorToInt(newAbsGaugeValue) - Mathf.FloorToInt(absGaugeValue) > 0)
			{
				currLEvel++;
				MonoSingleton<UserDataModel>.GetInstance.UserInfo.level = currLEvel;
				if (ResultModel.user_info.level == currLEvel)
				{
					MonoSingleton<UserDataModel>.GetInstance.UserInfo.min_exp = ResultModel.user_info.min_exp;
					MonoSingleton<UserDataModel>.GetInstance.UserInfo.max_exp = ResultModel.user_info.max_exp;
				}
				yield return new WaitForSeconds(0.2f);
			}
			absGaugeValue = newAbsGaugeValue;
			if (TappedNext)
			{
				break;
			}
			yield return 0;
		}
		// After the loop ends or is skipped, text, gauge and level are forced to the reply's final
		// values.
		ExpText.text = obtainedExp.ToString();
		UserExpGauge.SetValue(to % 1f);
		MonoSingleton<UserDataModel>.GetInstance.UserInfo.level = ResultModel.user_info.level;
		RefreshUserExpGauge();
		yield break;
	}

	private IEnumerator AddCharacterReward(PlayerCharacterModel model, Transform holder)
	{
		// Each capsule is a copy of the CapsuleEntry template placed under the holder; its Init
		// gets true unless a skip tap has happened.
		GameObject newCharObj = UnityEngine.Object.Instantiate(CapsuleEntry.gameObject);
		newCharObj.transform.SetParent(holder, false);
		DropCapsuleController dropCapsule = newCharObj.GetComponent<DropCapsuleController>();
		CharacterList.Add(dropCapsule);
		yield return dropCapsule.Init(model, !TappedNext);
		yield break;
	}

	private IEnumerator AddItemReward(PlayerItemModel model, Transform holder)
	{
		GameObject newItemObj = UnityEngine.Object.Instantiate(ItemEntryPrefab.gameObject);
		newItemObj.transform.SetParent(holder, false);
		newItemObj.GetComponent<ItemEntry>().Init(model);
		// The item entry's appear animation is waited on before the next reward is handled.
		yield return newItemObj.GetComponent<ItemEntry>().PlayAppearAnim(TappedNext);
	}

	private IEnumerator DisplayCapsules_IE(List<PlayerCharacterModel> characterItems, Transform holder)
	{
		TappedNext = false;
		for (int i = 0; i < characterItems.Count; i++)
		{
			yield return StartCoroutine(AddCharacterReward(characterItems[i], holder));
			if (!TappedNext)
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
	}

	private IEnumerator RevealCapsules_IE()
	{
		TappedNext = false;
		List<PlayerCharacterModel> rewardHolder = new List<PlayerCharacterModel>();
		for (int i = 0; i < CharacterList.Count; i++)
		{
			if (CharacterList[i].gameObject.activeSelf)
			{
				yield return CharacterList[i].Execute_Discover(TappedNext);
				// A character counts as newly dropped only the first time its id appears in this
				// reveal, so duplicates of one new character trigger the get animation at most
				// once.
				bool isDropNew = CharacterList[i].Entry.EntryData.IsDropNew && !rewardHolder.Exists((PlayerCharacterModel x) => x.character_id == CharacterList[i].Entry.EntryData.character_id);
				if (isDropNew && !TappedNext)
				{
					yield return CharaGetAnimController.LaunchAnimation(CharacterList[i].Entry.EntryData);
				}
				// Stored for every revealed character, including those whose get animation was
				// skipped.
				PlayerPrefsHelper.SetCharacterNotDropNew(CharacterList[i].Entry.EntryData);
				rewardHolder.Add(CharacterList[i].Entry.EntryData);
				if (!TappedNext)
				{
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
	}

	public IEnumerator AddCharactersReward_IE(BattleResultRewardModel rewardModel, Transform holder)
	{
		if (rewardModel.character != null)
		{
			yield return StartCoroutine(DisplayCapsules_IE(rewardModel.character, holder));
			yield return StartCoroutine(RevealCapsules_IE());
		}
	}

	public IEnumerator AddItemsReward_IE(BattleResultRewardModel rewardModel, Transform holder)
	{
		if (rewardModel.item != null)
		{
			for (int i = 0; i < rewardModel.item.Count; i++)
			{
				yield return StartCoroutine(AddItemReward(rewardModel.item[i], holder));
				// These item ids are routed into the coin and free-currency counters; other items
				// only get an entry.
				if (rewardModel.item[i].item_id == "I9000003")
				{
					yield return StartCoroutine(AddCoins_IE(rewardModel.item[i].num));
				}
				if (rewardModel.item[i].item_id == "I9000002")
				{
					yield return StartCoroutine(AddFreeCurrency_IE(rewardModel.item[i].num));
				}
				if (!TappedNext)
				{
					yield return new WaitForSeconds(0.2f);
				}
			}
		}
	}

	private IEnumerator DisplayRewards()
	{
		TappedNext = false;
		if (ResultModel.drop_item != null)
		{
			yield return StartCoroutine(AddCharactersReward_IE(ResultModel.drop_item, ItemRewardHolder));
		}
		if (ResultModel.reward != null)
		{
			yield return StartCoroutine(AddCharactersReward_IE(ResultModel.reward, ItemRewardHolder));
		}
		if (ResultModel.reward != null)
		{
			yield return StartCoroutine(AddItemsReward_IE(ResultModel.reward, ItemRewardHolder));
		}
	}

	private void ClosePopUp()
	{
		DialogManager.CloseDialog_OK();
	}

	private IEnumerator Anim_IE()
	{
		IsInAnim = true;
		SkipButton.gameObject.SetActive(true);
		CharacterGotList.Clear();
		VisibilityTweener.PlayForward();
		StageResultVisibilityTweener.PlayForward();
		yield return StartCoroutine(DoCoinAnim_IE());
		yield return StartCoroutine(DoExpGaugeAnim_IE());
		SkipButton.gameObject.SetActive(false);
		// The level-up popup appears only when the reply's level differs from the baseline, and
		// the sequence waits until it is dismissed.
		if (Origin.level != ResultModel.user_info.level)
		{
			LevelUpController.Open(Origin, ResultModel.user_info);
			while (LevelUpController.IsOpen)
			{
				yield return 0;
			}
		}
		SkipButton.gameObject.SetActive(true);
		yield return StartCoroutine(DisplayRewards());
		SkipButton.gameObject.SetActive(false);
		// Stage and area reward popups only appear when the reply has them, and each blocks until
		// closed.
		if (ResultModel.stage_reward != null)
		{
			StageRewardController.Open(ResultModel.stage_reward, Localization.Get("BattleResult_StageReward_Title"));
			while (StageRewardController.IsOpen)
			{
				yield return 0;
			}
		}
		if (ResultModel.area_reward != null)
		{
			AreaRewardController.Open(ResultModel.area_reward, Localization.Get("BattleResult_AreaReward_Title"));
			while (AreaRewardController.IsOpen)
			{
				yield return 0;
			}
		}
		SkipButton.gameObject.SetActive(false);
		StageResultVisibilityTweener.PlayReverse();
		yield return new WaitForSeconds(StageResultVisibilityTweener.duration);
		// LaunchProcess returns null when there are no team rewards, in which case this yields
		// just one frame.
		yield return TeamResultController.LaunchProcess(ResultModel);
		// A fresh tap is needed to finish, so taps from earlier steps cannot end the screen.
		TappedNext = false;
		while (!TappedNext)
		{
			yield return 0;
		}
		// Clearing IsInAnim ends BattleResultController's wait loop.
		IsInAnim = false;
		CharacterGotList.Clear();
		yield break;
	}

	public void OnTap_Next()
	{
		TappedNext = true;
	}
}
