/*
 * Hands out the shared UI sprites of one scene. Each getter first uses the inspector array slot
 * for its index. When the array is missing or too short, or the slot is empty, it loads the sprite
 * by name from Resources under UI/Common/ and caches it in loadedSprites. Awake does the same in
 * advance for the skill icons and for the up/down pair of each formation bonus group.
 */
using UnityEngine;
using System.Collections.Generic;
using Models;

/// <summary>
/// Holds the sprites shared by the menus and the battle UI : rarity, luck, attributs, unit types, capsules, items, skills and formation bonuses.
/// A sprite not set in the inspector is loaded from Resources/UI/Common/ (named after what it shows).
/// </summary>
public class CommonResourceHolder : SimpleSingleton<CommonResourceHolder>
{
	[System.Serializable]
	public class FormationBonusSprites
	{
		public Sprite FormationBonus_Up;
		public Sprite FormationBonus_Down;
	}

	private const string SpritePath = "UI/Common/";

	//Indexed by rarity id
	public Sprite[] RarityIcons;
	//Indexed by luck digit (0-9)
	public Sprite[] LuckIcons;
	//Indexed by PlayerCharacterModel.Attributs
	public Sprite[] AttributSprites;
	public Sprite[] FrameSprites;
	public Sprite[] FrameBGSprites;
	//Indexed by PlayerCharacterModel.UnitTypes
	public Sprite[] UnitTypeSprites;
	//Indexed by PlayerCharacterModel.FormationTargetTypes
	public Sprite[] FormationTargetTypeSprites;
	//Indexed by PlayerCharacterModel.Rarities
	public Sprite[] CapsuleSprites;

	//Skill icons
	public Sprite SkillIcon_Atk;
	public Sprite SkillIcon_AtkUp;
	public Sprite SkillIcon_Def;
	public Sprite SkillIcon_Heal;

	//Formation bonus icons
	public FormationBonusSprites FormationBonus_AI = new FormationBonusSprites();
	public FormationBonusSprites FormationBonus_Attack = new FormationBonusSprites();
	public FormationBonusSprites FormationBonus_Defense = new FormationBonusSprites();
	public FormationBonusSprites FormationBonus_Health = new FormationBonusSprites();
	public FormationBonusSprites FormationBonus_Speed = new FormationBonusSprites();

	/// <summary>
	/// Sprites are cached by name without the UI/Common/ prefix, and the cache is cleared in
	/// OnDestroy.
	/// </summary>
	private readonly Dictionary<string, Sprite> loadedSprites = new Dictionary<string, Sprite>();

	protected override void Awake ()
	{
		base.Awake ();

		// Only fields left empty in the inspector are loaded; for example, an unset SkillIcon_Def
		// becomes UI/Common/SkillIcon_Def.
		if (SkillIcon_Atk == null) SkillIcon_Atk = loadSprite ("SkillIcon_Atk");
		if (SkillIcon_AtkUp == null) SkillIcon_AtkUp = loadSprite ("SkillIcon_AtkUp");
		if (SkillIcon_Def == null) SkillIcon_Def = loadSprite ("SkillIcon_Def");
		if (SkillIcon_Heal == null) SkillIcon_Heal = loadSprite ("SkillIcon_Heal");

		fillBonusSprites (ref FormationBonus_AI, "AI");
		fillBonusSprites (ref FormationBonus_Attack, "Attack");
		fillBonusSprites (ref FormationBonus_Defense, "Defense");
		fillBonusSprites (ref FormationBonus_Health, "Health");
		fillBonusSprites (ref FormationBonus_Speed, "Speed");
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		loadedSprites.Clear ();
	}

	/// <summary>
	/// The group is taken by ref so that a null group can be replaced by a new one. Each missing
	/// sprite loads as FormationBonus_&lt;name&gt;_Up or _Down, e.g. FormationBonus_Speed_Down.
	/// </summary>
	private void fillBonusSprites (ref FormationBonusSprites sprites, string name)
	{
		if (sprites == null)
			sprites = new FormationBonusSprites ();
		if (sprites.FormationBonus_Up == null)
			sprites.FormationBonus_Up = loadSprite ("FormationBonus_" + name + "_Up");
		if (sprites.FormationBonus_Down == null)
			sprites.FormationBonus_Down = loadSprite ("FormationBonus_" + name + "_Down");
	}

	private Sprite loadSprite (string name)
	{
		Sprite sprite = null;
		// A cached null counts as missing, so a sprite that Resources could not find is looked up
		// again on every call rather than remembered as absent.
		if (!loadedSprites.TryGetValue (name, out sprite) || sprite == null) {
			sprite = Resources.Load<Sprite> (SpritePath + name);
			loadedSprites [name] = sprite;
		}
		return sprite;
	}

	private Sprite getSprite (Sprite[] sprites, int index, string name)
	{
		// Example: GetRarityIcon(5) with three RarityIcons is past the end, so it loads
		// UI/Common/Rarity_5. A negative index also always goes to Resources.
		if (sprites != null && index >= 0 && index < sprites.Length && sprites [index] != null) {
			return sprites [index];
		}
		return loadSprite (name);
	}

	public Sprite GetRarityIcon (int rarityID)
	{
		return getSprite (RarityIcons, rarityID, "Rarity_" + rarityID);
	}

	public Sprite GetLuckIcon (int luck)
	{
		return getSprite (LuckIcons, luck, "Luck_" + luck);
	}

	public Sprite GetSpriteForAttribut (PlayerCharacterModel.Attributs attribut)
	{
		// The enum member name goes into the file name (or the number, if the value has no
		// member). Renaming an Attributs member therefore means renaming the matching sprite.
		return getSprite (AttributSprites, (int)attribut, "Attribut_" + attribut);
	}

	public Sprite GetFrameSpriteForAttribut (PlayerCharacterModel.Attributs attribut)
	{
		return getSprite (FrameSprites, (int)attribut, "Frame_" + attribut);
	}

	public Sprite GetFrameBGSpriteForAttribut (PlayerCharacterModel.Attributs attribut)
	{
		return getSprite (FrameBGSprites, (int)attribut, "FrameBG_" + attribut);
	}

	public Sprite GetSpriteForUnitTypes (PlayerCharacterModel.UnitTypes unitType)
	{
		return getSprite (UnitTypeSprites, (int)unitType, "UnitType_" + unitType);
	}

	public Sprite GetSpriteForFormationTargetType (PlayerCharacterModel.FormationTargetTypes targetType)
	{
		return getSprite (FormationTargetTypeSprites, (int)targetType, "FormationTarget_" + targetType);
	}

	public Sprite GetCapsuleSpriteForRarity (PlayerCharacterModel.Rarities rarity)
	{
		return getSprite (CapsuleSprites, (int)rarity, "Capsule_" + rarity);
	}

	public Sprite GetSpriteForItemID (string itemID)
	{
		// A null or empty id returns null without touching Resources or the cache.
		if (string.IsNullOrEmpty (itemID)) {
			return null;
		}
		return loadSprite ("Item_" + itemID);
	}
}
