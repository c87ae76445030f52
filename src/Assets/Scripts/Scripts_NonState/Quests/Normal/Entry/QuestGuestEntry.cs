/*
 * Fills a guest card from a FriendModel: name, levels, character icon, attribute frame, rarity,
 * support code, reward points and a luck display made of digit icons. OnInit skips all work when
 * the same model object is passed again. A long press opens the character details for the stored
 * model.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestGuestEntry : ADataEntry<Models.FriendModel>
{
	public Text Name;
	public Text Level;
	public Image CharacterImage;
	public Image Frame;
	public Image FrameBG;
	public Image Rarity;
	public Text FrameLevel;
	public Text SupportCode;
	public Text SupportPoints;
	public Text FriendPoints;
	public Image Luck10;
	public Image Luck1;
	public Image LuckMax;

	/// <summary>
	/// The model last drawn. OnInit compares against it to skip redundant redraws, and OnLongPress
	/// reads it.
	/// </summary>
	private Models.FriendModel guestModel	= null;

	protected override void OnDestroy()
	{
		base.OnDestroy();

		this.CharacterImage.sprite			= null;
		this.Frame.sprite					= null;
		this.FrameBG.sprite					= null;
		this.Rarity.sprite					= null;
		this.guestModel						= null;
	}

	void LoadImages(Models.PlayerCharacterModel characterModel){
		string iconUrl			= Constants.GetCharacterIcon_Path(characterModel);
		this.CharacterImage.sprite = AssetLoader.LoadAsset<Sprite>(iconUrl);
	}

	protected override void OnInit(Models.FriendModel entryData)
	{
		if(this.guestModel != entryData)
		{
			this.guestModel = entryData;

			this.Name.text		= entryData.nickname;
			this.Level.text		= entryData.level.ToString();

			this.LoadImages( entryData.character );
			this.Frame.sprite	= SimpleSingleton<CommonResourceHolder>.GetInstance.GetFrameSpriteForAttribut( entryData.character.Attribut );
			this.FrameBG.sprite	= SimpleSingleton<CommonResourceHolder>.GetInstance.GetFrameBGSpriteForAttribut( entryData.character.Attribut );
			this.FrameLevel.text = entryData.character.level.ToString();
			this.Rarity.sprite	= SimpleSingleton<CommonResourceHolder>.GetInstance.GetRarityIcon( entryData.character.rarity_id );

			this.SupportCode.text = entryData.support_code;
			this.SupportPoints.text = UserDataModel.GetInstance.SystemInfo.GetIntValue( SystemDataModel.SystemDataType.QUEST_HELPER_REWARD_POINT ).ToString();

			if(UserDataModel.GetInstance.FriendContainer.IsFriend(entryData.user_id)){
				// Friends show the friend reward minus the helper reward shown beside it, so the
				// two labels add up to the friend reward. Other guests show 0.
				this.FriendPoints.text = ((UserDataModel.GetInstance.SystemInfo.GetIntValue( SystemDataModel.SystemDataType.QUEST_FRIEND_REWARD_POINT )) - UserDataModel.GetInstance.SystemInfo.GetIntValue( SystemDataModel.SystemDataType.QUEST_HELPER_REWARD_POINT )).ToString();
			}else{
				this.FriendPoints.text = 0.ToString();
			}

			Models.PlayerCharacterModel model = entryData.character;
			// Luck is drawn as a tens icon and a ones icon. Luck 37 gives 3 and 7. Luck 5 hides
			// the tens icon and shows 5. Any luck from 100 to 109 gives a tens value of 10, which
			// shows only the max icon.
			int luck = model.luck / 10;
			if(luck == 10){
				this.Luck10.gameObject.SetActive(false);
				this.Luck1.gameObject.SetActive(false);
				this.LuckMax.gameObject.SetActive(true);
			}else{
				if(luck == 0){
					this.Luck10.gameObject.SetActive(false);
				}else{
					this.Luck10.gameObject.SetActive(true);
					this.Luck10.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetLuckIcon( luck );
				}
				luck = model.luck % 10;

				this.Luck1.gameObject.SetActive(true);
				this.Luck1.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetLuckIcon( luck );

				this.LuckMax.gameObject.SetActive(false);
			}
		}
	}

	public void OnLongPress(){
		if(this.guestModel != null && this.guestModel.character != null){
			DialogManager.OpenDialog_CharacterDetails(this.guestModel.character);
		}
	}
}
