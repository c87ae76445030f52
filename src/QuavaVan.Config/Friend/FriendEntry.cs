/*
 * Fills one friend list row from a FriendModel: name, levels, character icon, attribute frame,
 * rarity, luck digits, a last-login range, support code and a favorite mark. The fields are
 * rebuilt only when a different non-null model arrives. The favorite mark is read on every Init,
 * because favorites are kept apart in PlayerPrefsHelper and can change while the model stays the
 * same. A long press opens the character details dialog.
 */
using System;
using Models;
using UnityEngine;
using UnityEngine.UI;

public class FriendEntry : ADataEntry<FriendModel>
{
	public Text Name;

	public Text Level;

	public Image CharacterImage;

	public Image Frame;

	public Image FrameBG;

	public Image Rarity;

	public Text FrameLevel;

	public Text RewardFriendPoint;

	public Image Luck10;

	public Image Luck1;

	public Image LuckMax;

	public Text ID;

	public Text LastPlayTime;

	public Image Favorite;

	private FriendModel friendModel;

	/// <summary>
	/// Drops the sprite and model references when the row is destroyed.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.CharacterImage.sprite = null;
		this.Frame.sprite = null;
		this.FrameBG.sprite = null;
		this.Rarity.sprite = null;
		this.friendModel = null;
	}

	private void LoadImages(PlayerCharacterModel characterModel)
	{
		string characterIcon_Path = Constants.GetCharacterIcon_Path(characterModel);
		this.CharacterImage.sprite = AssetLoader.LoadAsset<Sprite>(characterIcon_Path);
	}

	protected override void OnInit(FriendModel entryData)
	{
		// The same model passed again skips the rebuild, which keeps reused rows cheap.
		if (this.friendModel != entryData && entryData != null)
		{
			this.friendModel = entryData;
			this.Name.text = entryData.nickname;
			this.Level.text = entryData.level.ToString();
			this.LoadImages(entryData.character);
			this.Frame.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetFrameSpriteForAttribut(entryData.character.Attribut);
			this.FrameBG.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetFrameBGSpriteForAttribut(entryData.character.Attribut);
			this.FrameLevel.text = entryData.character.level.ToString();
			this.Rarity.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetRarityIcon(entryData.character.rarity_id);
			// Shows the friend reward minus the helper reward from system data; with 20 and 10 the
			// row shows 10.
			this.RewardFriendPoint.text = (MonoSingleton<UserDataModel>.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.QUEST_FRIEND_REWARD_POINT) - MonoSingleton<UserDataModel>.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.QUEST_HELPER_REWARD_POINT)).ToString();
			PlayerCharacterModel character = entryData.character;
			// Luck is shown as a tens icon and a ones icon. 37 shows tens 3 and ones 7; 5 hides
			// the tens icon and shows 5; 100 gives tens 10, which shows only the max icon.
			int num = character.luck / 10;
			if (num == 10)
			{
				this.Luck10.gameObject.SetActive(false);
				this.Luck1.gameObject.SetActive(false);
				this.LuckMax.gameObject.SetActive(true);
			}
			else
			{
				if (num == 0)
				{
					this.Luck10.gameObject.SetActive(false);
				}
				else
				{
					this.Luck10.gameObject.SetActive(true);
					this.Luck10.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetLuckIcon(num);
				}
				num = character.luck % 10;
				this.Luck1.gameObject.SetActive(true);
				this.Luck1.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetLuckIcon(num);
				this.LuckMax.gameObject.SetActive(false);
			}
			// A null last_login leaves the previous text in place.
			if (entryData.last_login != null)
			{
				DateTime dateTime = DateTime.Parse(entryData.last_login);
				TimeSpan timeSpan = NetApiManager.GetCurrentServerTime().Subtract(dateTime);
				// Ranges are tested from longest to shortest, and Days counts whole days. 2 days 5
				// hours gives Days 2, which is In_3Days. 1 day 3 hours gives TotalHours 27, which
				// is In_24Hours. 20 minutes is In_1Hour and 10 minutes is the 15-minute text.
				if (timeSpan.Days > 30)
				{
					this.LastPlayTime.text = Localization.Get("Friend_Last_Play_Over_Month");
				}
				else if (timeSpan.Days > 7)
				{
					this.LastPlayTime.text = Localization.Get("Friend_Last_Play_In_Month");
				}
				else if (timeSpan.Days > 3)
				{
					this.LastPlayTime.text = Localization.Get("Friend_Last_Play_In_Week");
				}
				else if (timeSpan.Days > 1)
				{
					this.LastPlayTime.text = Localization.Get("Friend_Last_Play_In_3Days");
				}
				else if (timeSpan.TotalHours > 6)
				{
					this.LastPlayTime.text = Localization.Get("Friend_Last_Play_In_24Hours");
				}
				else if (timeSpan.TotalHours > 1)
				{
					this.LastPlayTime.text = Localization.Get("Friend_Last_Play_In_6Hours");
				}
				else if (timeSpan.TotalMinutes > 15)
				{
					this.LastPlayTime.text = Localization.Get("Friend_Last_Play_In_1Hour");
				}
				else
				{
					this.LastPlayTime.text = Localization.Get("Friend_Last_Play_In_15Minuites");
				}
			}
			this.ID.text = this.friendModel.support_code;
		}
		this.Favorite.enabled = PlayerPrefsHelper.IsPlayerInFavorite(this.friendModel.user_id);
	}

	/// <summary>
	/// Nothing opens until a model with a character has been set.
	/// </summary>
	public void OnLongPress()
	{
		if (this.friendModel != null && this.friendModel.character != null)
		{
			DialogManager.OpenDialog_CharacterDetails(this.friendModel.character);
		}
	}
}
