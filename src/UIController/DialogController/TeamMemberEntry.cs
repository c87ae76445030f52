/*
 * Fills one team slot from a character model. Init shows the icon, attribute, type, rarity,
 * element frame, skill icon, luck digits, formation info and stats, or empties the slot when given
 * null. Taps on the member and on the formation button are passed to subscribers through events. A
 * long press opens the character details dialog. The skill icon lookup uses the table built in
 * Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamMemberEntry : MonoBehaviour
{
    /// <summary>
    /// Maps a skill effect to its icon. Effects mapped to null, such as None or Poison, leave the
    /// skill image empty while its container is shown.
    /// </summary>
    private Dictionary<Models.SkillModel.SkillEffects, Sprite> SkillIconTbl = new Dictionary<Models.SkillModel.SkillEffects, Sprite>();

    [SerializeField]
    public GameObject MemberElementContainer;
    [SerializeField]
    public Image CharacterImage;
    [SerializeField]
    public Image Frame;
    [SerializeField]
    public Image FrameBG;
    [SerializeField]
    public Image AttributSprite;
    [SerializeField]
    public Image TypeSprite;
    [SerializeField]
    public Text CharacterName;
    [SerializeField]
    public Text LvlText;
    [SerializeField]
    public Text HPText;
    [SerializeField]
    public Text ATKText;
    [SerializeField]
    public Text HealText;
    [SerializeField]
    public Text CostText;
    [SerializeField]
    public FormationInfoController FormationInfoController;
    [SerializeField]
    public Image RarityNum;
    [SerializeField]
    public Image SkillImage;
    [SerializeField]
    public Image Luck10;
    [SerializeField]
    public Image Luck1;
    [SerializeField]
    public Image LuckMax;
    [SerializeField]
    public GameObject SkillContainer;

    /// <summary>
    /// The slot position set by SetIndex and passed to the formation info controller.
    /// </summary>
    private int EntryIndex;

    /// <summary>
    /// The character now shown, or null when the slot is empty. Init compares against it to decide
    /// whether to redraw.
    /// </summary>
    public Models.PlayerCharacterModel CharacterModel { get; private set; }

    public event Action<TeamMemberEntry> OnTapped;
    public event Action<TeamMemberEntry> OnTapped_FormationButton;

    //-----------------------------------------------------------------------
    private void Awake()
    {
        // Only the effects listed here get an icon entry; an effect id not listed leaves the skill
        // image as it was.
        SkillIconTbl.Add(Models.SkillModel.SkillEffects.None, null);
        SkillIconTbl.Add(Models.SkillModel.SkillEffects.Damage_Percent, CommonResourceHolder.GetInstance.SkillIcon_Atk);
        SkillIconTbl.Add(Models.SkillModel.SkillEffects.Damage_EnemyHPPercent, CommonResourceHolder.GetInstance.SkillIcon_Atk);
        SkillIconTbl.Add(Models.SkillModel.SkillEffects.Damage_Value, CommonResourceHolder.GetInstance.SkillIcon_Atk);
        SkillIconTbl.Add(Models.SkillModel.SkillEffects.Heal_Percent, CommonResourceHolder.GetInstance.SkillIcon_Heal);
        SkillIconTbl.Add(Models.SkillModel.SkillEffects.Heal_Value, CommonResourceHolder.GetInstance.SkillIcon_Heal);

        SkillIconTbl.Add(Models.SkillModel.SkillEffects.PASSIVE_BEGIN, null);
        SkillIconTbl.Add(Models.SkillModel.SkillEffects.AttackUp_Percent, CommonResourceHolder.GetInstance.SkillIcon_AtkUp);
        SkillIconTbl.Add(Models.SkillModel.SkillEffects.DamageCut_Percent, CommonResourceHolder.GetInstance.SkillIcon_Def);
        SkillIconTbl.Add(Models.SkillModel.SkillEffects.Poison, null);
        SkillIconTbl.Add(Models.SkillModel.SkillEffects.Regen, null);
        SkillIconTbl.Add(Models.SkillModel.SkillEffects.SpeedUp, null);
        SkillIconTbl.Add(Models.SkillModel.SkillEffects.Stun, null);
        SkillIconTbl.Add(Models.SkillModel.SkillEffects.PASSIVE_END, null);
    }

    //-----------------------------------------------------------------------
    void OnDestroy()
    {
        // Drops the model, the event subscribers, the sprite references and the icon table, so
        // none of them stay referenced after destruction.
        CharacterModel = null;

        MemberElementContainer.SoftDestroy();

        FormationInfoController.SoftDestroy();

        SkillContainer.SoftDestroy();

        OnTapped = null;
        OnTapped_FormationButton = null;

        TypeSprite.sprite = null;
        AttributSprite.sprite = null;
        Frame.sprite = null;
        FrameBG.sprite = null;
        RarityNum.sprite = null;
        CharacterImage.sprite = null;
        SkillImage.sprite = null;
        Luck1.sprite = null;
        Luck10.sprite = null;
        SkillIconTbl.Clear();
    }

    //-----------------------------------------------------------------------
    private void LoadImages(Models.PlayerCharacterModel characterModel)
    {
        string icon_path = Constants.GetCharacterIcon_Path(characterModel);
        CharacterImage.sprite = AssetLoader.LoadAsset<Sprite>(icon_path);

        CharacterImage.gameObject.SetActive(true);

        // Attribute, type and rarity sprites come from the shared resource holder rather than
        // being loaded per entry.
        AttributSprite.sprite = CommonResourceHolder.GetInstance.GetSpriteForAttribut(characterModel.Attribut);
        TypeSprite.sprite = CommonResourceHolder.GetInstance.GetSpriteForUnitTypes(characterModel.Type);

        AttributSprite.gameObject.SetActive(true);
        TypeSprite.gameObject.SetActive(true);

        RarityNum.sprite = CommonResourceHolder.GetInstance.GetRarityIcon(characterModel.rarity_id);

        // The element frames come from the PortalController, found by its scene path on each call.
        // element_id is 1-based, so element 1 uses index 0.
        PortalController dataHolder = GameObject.Find("/Canvas/PortalController").GetComponent<PortalController>();

        Frame.sprite = dataHolder.CharacterFrame[characterModel.element_id - 1];
        FrameBG.sprite = dataHolder.CharacterFrameBG[characterModel.element_id - 1];

        // Only the first skill effect chooses the icon; its effect_id is cast to the effect enum.
        if (characterModel.skill_effect != null 
            && characterModel.skill_effect.Count > 0
            )
        {
            Models.SkillModel.SkillEffects effect = (Models.SkillModel.SkillEffects)characterModel.skill_effect[0].effect_id;
            if (SkillIconTbl.ContainsKey(effect) == true)
            {
                SkillImage.sprite = SkillIconTbl[effect];
                SkillContainer.SetActive(true);
            }
        }
        else
        {
            SkillContainer.SetActive(false);
        }

        // Luck is shown as two digit icons: tens from luck / 10 and ones from luck % 10, with the
        // tens hidden when it is zero. A tens value of exactly 10 (luck 100 to 109) shows the max
        // icon instead. For example, luck 47 shows 4 and 7, and luck 5 shows only 5.
        int luck = characterModel.luck / 10;
        if (luck == 10)
        {
            Luck10.gameObject.SetActive(false);
            Luck1.gameObject.SetActive(false);
            LuckMax.gameObject.SetActive(true);
        }
        else
        {
            if (luck == 0)
            {
                Luck10.gameObject.SetActive(false);
            }
            else
            {
                Luck10.gameObject.SetActive(true);
                Luck10.sprite = CommonResourceHolder.GetInstance.GetLuckIcon(luck);
            }

            luck = characterModel.luck % 10;
            Luck1.gameObject.SetActive(true);
            Luck1.sprite = CommonResourceHolder.GetInstance.GetLuckIcon(luck);

            LuckMax.gameObject.SetActive(false);
        }
    }

    private void LoadFormation(Models.PlayerCharacterModel characterModel)
    {
        if(FormationInfoController != null)
        {
            // Formation info is shown only for characters with a positive formation id. The
            // controller field may also be unassigned, and then this step is skipped.
            if (characterModel.formation_id > 0)
            {
                FormationInfoController.Init(characterModel, EntryIndex);
                
                FormationInfoController.gameObject.SetActive(true);
            }
            else
            {
                FormationInfoController.gameObject.SetActive(false);
            }
        }
    }
    //-----------------------------------------------------------------------
    /// <summary>
    /// empty entry
    /// </summary>
    public void Clear()
    {
        CharacterModel = null;

        // Clear hides the images and the element container but keeps the old texts and sprites.
        // Since CharacterModel is now null, the next Init redraws them all.
        CharacterImage.gameObject.SetActive(false);
        AttributSprite.gameObject.SetActive(false);
        TypeSprite.gameObject.SetActive(false);

        if(FormationInfoController != null)
        {
            FormationInfoController.gameObject.SetActive(false);
        }

        MemberElementContainer.gameObject.SetActive(false); ;
    }

    public void SetIndex(int index)
    {
        EntryIndex = index;
    }

    //-----------------------------------------------------------------------
    public void Init(Models.PlayerCharacterModel characterModel)
    {
        if (characterModel == null)
        {
            Clear();
            return;
        }

        // Redrawing is skipped when the same model object is passed again, and the container is
        // just shown again. Changes made to that object in place are therefore not shown.
        if (CharacterModel != characterModel)
        {
            CharacterModel = characterModel;

            // images
            LoadImages(characterModel);
            // LoadFormation passes EntryIndex, so SetIndex needs to run before Init for the
            // formation info to get the right slot.
            LoadFormation(characterModel); //陣形表示

            CharacterName.text = characterModel.name;

            LvlText.text = characterModel.level.ToString();
            HPText.text = characterModel.hp.ToString();
            ATKText.text = characterModel.attack.ToString();
            HealText.text = characterModel.speed.ToString();
            CostText.text = characterModel.cost.ToString();
        }

        MemberElementContainer.gameObject.SetActive(true);
    }
    //-----------------------------------------------------------------------
    public void OnTap_Member()
    {
        // The event is raised with this entry, so one handler can serve every slot; with no
        // subscriber the tap does nothing.
        if (OnTapped != null)
        {
            OnTapped(this);
        }
    }
    //-----
    public void OnTap_FormationInfoButton()
    {
        if (OnTapped_FormationButton != null)
        {
            OnTapped_FormationButton(this);
        }
    }
    //-----
    public void OnLongPress_Member()
    {
        // A long press on an empty slot does nothing.
        if (CharacterModel != null)
        {
			DialogManager.OpenDialog_CharacterDetails(CharacterModel);
        }
    }
}
