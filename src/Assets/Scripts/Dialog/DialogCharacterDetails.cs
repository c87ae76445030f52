/*
 * Shows a detail dialog for one player character. Open fills the portrait, name, stats, EXP gauge
 * and the formation and skill panels from a PlayerCharacterModel, and marks the character as seen.
 * Text fields and the two panels are rebuilt only when a different model object is opened. Images,
 * the favorite toggle, the profile tweener and the scroll position are reset on every open.
 * Favorite changes go through a YES/NO dialog and set isFavoriteChanged, so OnTap_Close can
 * refresh the active character list when it is sorted by favorite.
 */
#region Using Directives


using MasterDataTable;

using Models;

using UnityEngine;
using UnityEngine.UI;

#endregion

public class DialogCharacterDetails : ADialog
{
    #region Public Members

    /// <summary>
    /// Set as the portrait texture for non-material characters, right before
    /// SpineCharaTargetRenderer loads that character.
    /// </summary>
    public Texture CharaRenderTarget;
    public RawImage CharacterImage;
    public RawImage CharacterShadowImage;
    public RawImage CharacterPortrait;

    public Image CharacterNameImage;

    public Text CharacterName;
    public Text CharacterRuby;
    public Text CharacterAlias;

    public Text LvlText;
    public Text LvlSeparetor;
    public Text MaxLvlText;
    public Image MaxLvlImage;

    /// <summary>
    /// Filled from 0 to 1 by the EXP progress within the current level; Open computes the value.
    /// </summary>
    public UIGauge ExpGauge;
    public Text NextExpText;
    public Text HPText;
    public Text ATKText;
    public Text SPDText;
    public Text CostText;
    public Text LuckText;
    public Text ExpText;

    public Image AttributSprite;
    public Image TypeParamSprite;
    public Image RarityIcon;
    public Button CloseButton;

    public Transform CharacterInfosObj;
    public ScrollRect ScrollRect;
    public Button FavoriteButton;
    public GameObject FavoriteCheckVisual;

    public GameObject ProfileButton;
    public UITweener ProfileVisibilityTweener;
    public Text CharacterProfileText;

    public FormationInfoController FormationInfoController;
    public SkillInfoController SkillInfoController;

    #endregion

    #region Maijor editions

    protected override void Awake()
    {
        base.Awake();
        // Puts the profile tweener at its start state before the dialog is first used.
        ProfileVisibilityTweener.ResetToBeginning();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        // Drops the texture and model references on destruction; the two info controllers get
        // their own SoftDestroy call instead of plain nulling.
        this.CharaRenderTarget = null;
        this.FormationInfoController.SoftDestroy();
        this.SkillInfoController.SoftDestroy();
        this.CharacterImage = null;
        this.CharacterShadowImage = null;
        this.CharacterPortrait = null;
        this.CharacterNameImage = null;
        this.CharacterModel = null;
    }

    #endregion

    #region Game Data

    /// <summary>
    /// Model passed to the last Open. Open compares it by reference to decide whether to rebuild
    /// text and panels, and the favorite and voice handlers act on it.
    /// </summary>
    private PlayerCharacterModel CharacterModel;

    #endregion

    #region Card info Display

    /// <summary>
    /// Loads the bust texture into both the character image and its shadow, and hides both when no
    /// asset loads. Material characters get a static icon as portrait. Others use the render
    /// target, loaded through the Spine renderer, scaled 1.3x and moved to local y 0 with x and z
    /// kept.
    /// </summary>
    private void LoadImages(PlayerCharacterModel characterModel)
    {
        string bustPath = Constants.GetCharacterBust_Path(characterModel);
        var file = AssetLoader.LoadAsset<Texture>(bustPath);
        CharacterImage.texture = CharacterShadowImage.texture = file;
        ((Component)CharacterImage).gameObject.SetActive(((Object)file != (Object)null));
        ((Component)CharacterShadowImage).gameObject.SetActive(((Object)file != (Object)null));

        if (characterModel.IsMaterial)
        {
            string iconPath = Constants.GetCharacterIcon_Path(characterModel);
            CharacterPortrait.texture = AssetLoader.LoadAsset<Texture>(iconPath);
        }
        else
        {
            CharacterPortrait.texture = CharaRenderTarget;
            SimpleSingleton<SpineCharaTargetRenderer>.GetInstance.LoadCharacter(characterModel);

            ((Component)CharacterPortrait).transform.localScale = new Vector2(1.3f, 1.3f);
            var pos = ((Component)CharacterPortrait).transform.localPosition;
            ((Component)CharacterPortrait).transform.localPosition = new Vector3(pos.x, 0, pos.z);
        }

        AttributSprite.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetSpriteForAttribut(characterModel.Attribut);
        TypeParamSprite.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetSpriteForUnitTypes(characterModel.Type);

        // The name image is hidden when no sprite loads, rather than showing an empty Image.
        var nameSprite = AssetLoader.LoadAsset<Sprite>(Constants.GetCharacterName_Path(characterModel));
        CharacterNameImage.sprite = nameSprite;
        ((Component)CharacterNameImage).gameObject.SetActive(((Object)nameSprite != (Object)null));
    }

    private void LoadFormation(PlayerCharacterModel characterModel)
    {
        FormationInfoController.Init(characterModel);
    }

    private void LoadSkill(PlayerCharacterModel characterModel)
    {
        SkillInfoController.Init(characterModel);
    }

    /// <summary>
    /// Only owned characters can be favorited; for others the button is hidden and the check visual
    /// is left as it was.
    /// </summary>
    private void refreshFavoriteDisplay(PlayerCharacterModel characterModel)
    {
        if (characterModel.IsOwnedByPlayer)
        {
            FavoriteCheckVisual.SetActive(characterModel.IsFavorite);
            ((Component)FavoriteButton).gameObject.SetActive(true);
        }
        else
        {
            ((Component)FavoriteButton).gameObject.SetActive(false);
        }
    }

    private void setCharacterNotNew(PlayerCharacterModel characterModel)
    {
        // The return value is taken as "was new". Only then, and only when the character list
        // container exists, are its new-markers refreshed for this character id.
        bool isNew = PlayerPrefsHelper.SetCharacterNotNew(characterModel);

        if (isNew && ASingleton<CharacterEntryContainer>.HasInstance())
        {
            SimpleSingleton<CharacterEntryContainer>.GetInstance.RefreshNewVolatileElements(characterModel.character_id);
        }
    }

    #endregion

    #region Public

    /// <summary>
    /// Same as the two-argument overload with the open sound on.
    /// </summary>
    public void Open(PlayerCharacterModel characterModel)
    {
        Open(characterModel, true);
    }

    public void Open(PlayerCharacterModel characterModel, bool playSE)
    {
        // A null model leaves the dialog unopened and unchanged.
        if (characterModel == null)
        {
            return;
        }

        if (playSE)
        {
            SoundManager.PlaySE("Sounds/SE/1");
        }

        this.setCharacterNotNew(characterModel);

        // Returns the profile tweener to its start on every open, so a profile left showing is
        // hidden again.
        this.ProfileVisibilityTweener.PlayForward();
        this.ProfileVisibilityTweener.ResetToBeginning();

        // 1 is the top in Unity's normalized vertical scroll position, so each open starts
        // scrolled to the top.
        ScrollRect.verticalNormalizedPosition = 1f;
        this.refreshFavoriteDisplay(characterModel);
        this.LoadImages(characterModel);

        // This is a reference comparison. Reopening the same model object skips this block, so
        // fields changed on that object since the last open are not redrawn here.
        if (CharacterModel != characterModel)
        {
            CharacterModel = characterModel;

            CharacterName.text = characterModel.name;
            CharacterRuby.text = characterModel.ruby;
            CharacterAlias.text = characterModel.alias;
            CharacterProfileText.text = characterModel.description;
            // The profile button only appears when there is a description to show.
            ProfileButton.SetActive(!string.IsNullOrEmpty(characterModel.description));
            LvlText.text = characterModel.level.ToString();
            MaxLvlText.text = characterModel.max_level.ToString();
            HPText.text = characterModel.hp.ToString();
            ATKText.text = characterModel.attack.ToString();
            SPDText.text = characterModel.speed.ToString();
            NextExpText.text = characterModel.next_exp.ToString();

            this.RarityIcon.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetRarityIcon(characterModel.rarity_id);

            LuckText.text = characterModel.luck.ToString();

            int maxExpForThisLevel;
            int curExpForThisLevel;
            // The gauge defaults to full and stays at 1 at max level, or when next_exp is zero or
            // negative.
            float expGaugeValue = 1f;
            if (characterModel.level < characterModel.max_level)
            {
                if (characterModel.next_exp <= 0)
                {
                    ExpText.text = Localization.Get("Generic_EXP_Max");
                    SetMaxLevelImageActive(true);
                }
                else
                {
                    // Progress is measured from the level floor min_exp. For example, min_exp 100,
                    // next_exp 300 and exp 250 give the text "150 / 200" and a gauge of 0.75.
                    maxExpForThisLevel = characterModel.next_exp - characterModel.min_exp;
                    curExpForThisLevel = characterModel.exp - characterModel.min_exp;
                    ExpText.text = string.Format("{0} / {1}", curExpForThisLevel, maxExpForThisLevel);

                    // A zero or negative span, or EXP below min_exp, gives an empty gauge instead
                    // of a division by zero or a negative fill.
                    if (maxExpForThisLevel > 0 && curExpForThisLevel >= 0)
                    {
                        expGaugeValue = (float)curExpForThisLevel / (float)maxExpForThisLevel;
                    }
                    else
                    {
                        expGaugeValue = 0;
                    }

                    SetMaxLevelImageActive(false);
                }

            }
            else
            {
                ExpText.text = Localization.Get("Generic_EXP_Max");
                SetMaxLevelImageActive(true);
            }

            ExpGauge.SetValue(expGaugeValue);

            LoadFormation(characterModel);
            LoadSkill(characterModel);
        }

        isFavoriteChanged = false;
        Open();
    }

    /// <summary>
    /// Switches between the max-level image and the "level / max level" numbers; exactly one of the
    /// two is shown.
    /// </summary>
    private void SetMaxLevelImageActive(bool b)
    {
        MaxLvlImage.enabled = b;
        LvlText.enabled = !b;
        LvlSeparetor.enabled = !b;
        MaxLvlText.enabled = !b;
    }

    #endregion

    #region Button call backs

    /// <summary>
    /// Clears the shared Spine renderer each time the dialog is disabled, but only while that
    /// singleton still exists.
    /// </summary>
    void OnDisable()
    {
        if (ASingleton<SpineCharaTargetRenderer>.HasInstance())
        {
            SimpleSingleton<SpineCharaTargetRenderer>.GetInstance.Clear();
        }
    }

    public void OnTap_Close()
    {
        // Closes first. If favorites were toggled during this opening, it refreshes the character
        // list menu that is both sorted by favorite and the current menu, stopping at the first
        // such refresh.
        DialogManager.CloseDialog_CharacterDetails();

        if (isFavoriteChanged)
        {
            var allCharacterListMenus = Object.FindObjectsOfType<CharacterListMenu>();
            foreach (var eachCharacterMenu in allCharacterListMenus)
            {
                if (eachCharacterMenu.CurrentSortStyle == SortComparer.SortStyles.Favorite)
                {
                    if (eachCharacterMenu == SimpleSingleton<MenuManager>.GetInstance.CurrentMenu)
                    {
                        eachCharacterMenu.Refresh();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Set by the add and remove favorite callbacks and reset to false by Open.
    /// </summary>
    private bool isFavoriteChanged = false;

    /// <summary>
    /// Asks for confirmation with a YES action that matches the current state: add when not a
    /// favorite, remove when already one. NO only closes the confirmation.
    /// </summary>
    public void OnTap_Favorite()
    {
        if (CharacterModel != null)
        {
            if (!CharacterModel.IsFavorite)
            {
                DialogManager.OpenDialog_YESNO(Localization.Get("CharacterDetails_AddToFavorites"), OnTap_AddToFavorite, DialogManager.CloseDialog_YESNO);
            }
            else
            {
                DialogManager.OpenDialog_YESNO(Localization.Get("CharacterDetails_RemoveFromFavorites"), OnTap_RemoveFromFavorite, DialogManager.CloseDialog_YESNO);
            }
        }
    }

    private void OnTap_AddToFavorite()
    {
        // The check visual is read back from the model after the change, not set directly.
        PlayerPrefsHelper.AddCharacterToFavorite(CharacterModel);
        FavoriteCheckVisual.SetActive(CharacterModel.IsFavorite);
        DialogManager.CloseDialog_YESNO();
        isFavoriteChanged = true;
        SimpleSingleton<CharacterEntryContainer>.GetInstance.RefreshFavoriteVolatileElement(CharacterModel);
    }

    private void OnTap_RemoveFromFavorite()
    {
        PlayerPrefsHelper.RemoveCharacterFromFavorite(CharacterModel);
        FavoriteCheckVisual.SetActive(CharacterModel.IsFavorite);
        DialogManager.CloseDialog_YESNO();
        isFavoriteChanged = true;
        SimpleSingleton<CharacterEntryContainer>.GetInstance.RefreshFavoriteVolatileElement(CharacterModel);
    }

    /// <summary>
    /// Hold-to-show: pressing plays the profile tweener forward and releasing plays it in reverse.
    /// </summary>
    public void OnPress_ProfileButton()
    {
        ProfileVisibilityTweener.PlayForward();
    }

    public void OnRelease_ProfileButton()
    {
        ProfileVisibilityTweener.PlayReverse();
    }

    /// <summary>
    /// Tapping the character plays its default home voice; before any model has been opened, the
    /// tap does nothing.
    /// </summary>
    public void OnCharacterTap()
    {
        if ( CharacterModel == null )
        {
            return;
        }

        Helper.VoiceHelper.PlayVoice( Helper.VoiceHelper.VoiceIds.HOME_CHARA_DEFAULT , CharacterModel );
    }
    #endregion
}
