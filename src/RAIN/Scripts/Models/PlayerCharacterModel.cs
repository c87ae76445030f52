/*
 * A character record holding server stats, skill fields and formation data. Descriptive text such
 * as name, alias, ruby, skill name and formation text is not stored: it is read from master data.
 * MasterCharacterModel caches its lookup and fetches again only when character_id changes, and
 * MasterSkillModel does the same keyed on skill_id and skill_level. Status flags come from
 * PlayerPrefsHelper and the user data singleton, and formation_data packs slot positions as
 * decimal digits that FormationPlacementIndexList decodes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Models
{
    public class PlayerCharacterModel : WebModelBase
    {
        #region Enums
        /// <summary>
        /// Dont change the order of the values to the same as in the server (server is 1-5)
        /// </summary>
        public enum Attributs
        {
            /// <summary>
            /// Zero-based while element_id is one-based; Attribut subtracts one, so element_id 3
            /// gives Wind.
            /// </summary>
            Fire = 0,
            Water,
            Wind,
            Light,
            Dark
        }

        public enum AttackSizes
        {
            /// <summary>
            /// Starts at 1 so that attack_size casts directly with no offset.
            /// </summary>
            Small = 1,
            Medium,
            Large
        }

        public enum Rarities
        {
            /// <summary>
            /// Starts at 1 to match rarity_id directly; for example, rarity_id 5 is SuperRare.
            /// </summary>
            Normal = 1,
            NormalPlus,
            Rare,
            RarePlus,
            SuperRare,
            SuperRarePlus,
            UltraRare,
            UltraRarePlus,
            Legendary
        }

        public enum UnitTypes
        {
            /// <summary>
            /// Zero-based; Type subtracts one from type_id, so type_id 1 is Attacker and 7 is
            /// EvolutionMaterial.
            /// </summary>
            Attacker = 0,
            Defender,
            Healer,
            Jammer,
            Special,
            StrengthMaterial,
            EvolutionMaterial
        }

        public enum FormationConditions
        {
            /// <summary>
            /// formation_condition is cast to this enum directly, so the codes 1-4 must stay as
            /// they are.
            /// </summary>
            TypeORElement = 1,
            TypeOnly = 2,
            ElementOnly = 3,
            TypeANDElement = 4
        }

        public enum FormationTargetTypes
        {
            /// <summary>
            /// Read straight from formation_icon_id: 0 means All, 1-5 follow element_id order, and
            /// 6-9 are type_id plus five for the first four unit types.
            /// </summary>
            All = 0,
            Fire = 1,
            Water = 2,
            Wind = 3,
            Light = 4,
            Dark = 5,
            Attacker = 6,
            Defender = 7,
            Healer = 8,
            Jammer = 9
        }

        #endregion

        #region Constants

        public const int INVALID_FORMATION_ID = 999;

        /// <summary>
        /// Default arrangement of formation data
        /// Position 0:Front Left, 1:Mid Left, 2:Back Left, 3:Front Right, 4:Mid Right, 5:Back Right
        ///  0 | 1 |   |   |
        /// ---|---|---|---|---
        ///  3 | 4 |   |   |
        /// ---|---|---|---|---
        ///    |   | 2 | 5 |
        /// </summary>
        public const int DEFAULT_FORMATION_DATA = 1379;   
        /// <summary>
        /// Must stay in step with DEFAULT_FORMATION_DATA, whose decoded digits it lists, if either
        /// one changes.
        /// </summary>
        public static readonly List<int> DEFAULT_FORMAITON_INDEXES = new List<int>() { 1, 3, 7, 9 };   //indexes of 1379

        #endregion

        #region API properties

        public int id { get; set; }

        /// <summary>
        /// Like the other text getters below, this reads through the cached MasterCharacterModel
        /// rather than a stored value.
        /// </summary>
        public int group_id
        {
            get
            {
                return MasterCharacterModel.group_id;
            }
        }

        /// <summary>
        /// Key for both the master character lookup and CharacterPackageName.
        /// </summary>
        public string character_id { get; set; }

        public string name
        {
            get
            {
                return MasterCharacterModel.name;
            }
        }

        public string name_tex_id
        {
            get
            {
                return MasterCharacterModel.name_tex_id;
            }
        }

        public string description
        {
            get
            {
                return MasterCharacterModel.description;
            }
        }

        public int exp { get; set; }

        public int min_exp { get; set; }

        public int next_exp { get; set; }

        public int level { get; set; }

        public int max_level { get; set; }

        public int hp { get; set; }

        public int attack { get; set; }

        public int speed { get; set; }

        public int luck { get; set; }

        public int max_luck { get; set; }

        public int defense { get; set; }

        public int cost { get; set; }

        public int price { get; set; }

        /// <summary>
        /// what it is worth as food
        /// </summary>
        public int material_exp { get; set; }

        public int ai { get; set; }

        public int element_id { get; set; }

        public string element_name { get; set; }

        public int attack_size { get; set; }

        public int attack_num { get; set; }

        private int _formation_id;
        public int formation_id
        {
            get { return _formation_id; }
            set
            {
                _formation_id = value;
            }
        }

        /// <summary>
        /// The empty setter discards whatever value is assigned, so this text always comes from
        /// master data; the same applies to formation_desc, skill_name, skill_desc, alias and ruby.
        /// </summary>
        public string formation_name
        {
            get
            {
                return MasterCharacterModel.formation_name;
            }
            set
            {

            }
        }

        public string formation_desc
        {
            get
            {
                return MasterCharacterModel.formation_description;
            }
            set
            {

            }
        }

        private int _formationData;
        /// <summary>
        /// Arrangement data of character placement: 
        ///  0 | 1 |   |   |
        /// ---|---|---|---|---
        ///  3 | 4 |   |   |
        /// ---|---|---|---|---
        ///    |   | 2 | 5 |
        /// </summary>
        public int formation_data
        {
            // A stored value of zero or less falls back to the default, so an unset layout reads
            // as 1379 and never as empty.
            get { return _formationData > 0 ? _formationData : DEFAULT_FORMATION_DATA ; }
            set { _formationData = value; }
        }

        /// <summary>
        /// Stored as long but cast to the int-based FormationConditions enum by FormationCondition.
        /// </summary>
        public long formation_condition { get; set; }

        public int formation_hp { get; set; }

        public int formation_attack { get; set; }

        public int formation_speed { get; set; }

        public int formation_damage { get; set; }

        public int formation_ai_flg { get; set; }

        public int formation_icon_id { get; set; }

        public int type_id { get; set; }

        public string type_name { get; set; }

        public int skill_id { get; set; }

        public string skill_name {
            get {
                return MasterCharacterModel.skill_name;
            }
            set {

            }
        }

        public string skill_desc
        {
            get
            {
                // Taken from the skill master entry that matches both skill_id and skill_level,
                // not from character master data.
                return MasterSkillModel.description;
            }
            set
            {

            }
        }

        public int skill_level { get; set; }

        public int skill_max_level { get; set; }

        public int skill_cool_down_time { get; set; }

        public int skill_atk_num { get; set; }

        /// <summary>
        /// Per-effect skill data as the server sends it; nothing in this class reads it.
        /// </summary>
        public List<SkillModel> skill_effect { get; set; }

        public string alias {
            get {
                return MasterCharacterModel.alias;
            }
            set {
                
            }
        }

        public string ruby {
            get {
                return MasterCharacterModel.ruby;
            }
            set {
                
            }
        }

        public int rarity_id { get; set; }

        public string rarity_name { get; set; }

        public string rarity_abbr { get; set; }

        public bool can_evol { get; set; }

        public string created_at { get; set; }

        public int boss_flg { get; set; }

        public List<DropModel> drop_item { get; set; }
        #endregion

        #region Accessors

        public bool IsNew
        {
            get
            {
                // Read from PlayerPrefsHelper on every access, so the answer tracks the stored
                // flag, not any field in this object.
                return PlayerPrefsHelper.IsCharacterNew(this);
            }
        }

        public bool IsDropNew
        {
            get
            {
                // Material types are never reported as a new drop, whatever the stored flag says.
                return PlayerPrefsHelper.IsCharacterDropNew(this) && 
                    Type != UnitTypes.EvolutionMaterial && Type != UnitTypes.StrengthMaterial;
            }
        }

        public bool IsFavorite
        {
            get
            {
                return PlayerPrefsHelper.IsCharacterInFavorite(this);
            }
        }

        public bool IsSupportCharacter
        {
            get
            {
                // True only when the user's chosen helper id equals this character's id.
                return MonoSingleton<UserDataModel>.GetInstance.UserInfo.helper == id;
            }
        }

        public bool IsInAnyParty
        {
            get
            {
                // Scans every deck's id list on each call; the cost grows with the number of decks
                // and slots.
                for (int i = 0; i < MonoSingleton<UserDataModel>.GetInstance.userDecks.Decks.Count; ++i)
                {
                    if (MonoSingleton<UserDataModel>.GetInstance.userDecks.Decks[i].character.Contains(id))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsMaterial
        {
            get
            {
                return Type == UnitTypes.StrengthMaterial || Type == UnitTypes.EvolutionMaterial;
            }
        }

        public bool CanBeUsedAsMaterial
        {
            get
            {
                // Only membership in a party and favourite status are checked here; neither the
                // support character nor Type is considered.
                return !IsInAnyParty && !IsFavorite;
            }
        }

        public bool IsMaxLevel
        {
            get
            {
                // Uses >=, so a level above max_level still counts as maxed.
                return level >= max_level;
            }
        }

        public bool CanEvolve
        {
            get
            {
                // Needs both the maxed level and the server's can_evol flag.
                return IsMaxLevel && can_evol;
            }
        }

        public bool IsOwnedByPlayer
        {
            get
            {
                return MonoSingleton<UserDataModel>.GetInstance.userCharacters.ContainsCharacter(this);
            }
        }


        public Attributs Attribut
        {
            get
            {
                // element_id 1 gives Fire and 5 gives Dark; 0 would cast to -1, which has no named
                // value.
                return (Attributs)(element_id-1);
            }
        }

        public AttackSizes AttackSize
        {
            get
            {
                return (AttackSizes)attack_size;
            }
        }

        public UnitTypes Type
        {
            get
            {
                // Same offset as Attribut: type_id 1 gives Attacker, while type_id 0 would give an
                // unnamed -1.
                return (UnitTypes)(type_id-1);
            }
        }

        public Rarities Rarity
        {
            get
            {
                return (Rarities)rarity_id;
            }
        }

        private string _characterPackageName = string.Empty;
        public string CharacterPackageName
        {
            get
            {
                // Computed once from character_id and then kept; a later change to character_id
                // does not refresh it, unlike the master lookups.
                if (string.IsNullOrEmpty(_characterPackageName))
                {
                    _characterPackageName = Constants.GetCharacterPackageName(character_id);
                }
                return _characterPackageName;
            }
        }


        public FormationConditions FormationCondition
        {
            get
            {
                return (FormationConditions)formation_condition;
            }
        }

        private List<int> _placementIndex = new List<int>();
        public List<int> FormationPlacementIndexList
        {
            get
            {
                // The list is built only while it is empty, so a later change to formation_data
                // does not show. Digits are taken from the right with % 10 and inserted at the
                // front to keep written order: 1379 yields 9, 7, 3, 1 in turn and ends as 1, 3, 7,
                // 9. Inner zeros are kept, as in 1305 giving 1, 3, 0, 5.
                if (_placementIndex.Count == 0)
                {
                    int calc = formation_data;
                    while (calc > 0)
                    {
                        int check = calc % 10;
                        calc /= 10;
                        _placementIndex.Insert(0, check);
                    }
                }

                // Returns the cached list itself, so a caller that edits it changes the layout
                // that every later read sees.
                return _placementIndex;
            }
        }

        public FormationTargetTypes FormationTargetType
        {
            get
            {
                return (FormationTargetTypes)formation_icon_id;
            }
        }

        #endregion

        #region Static functions

        public static Color GetColorForAttribut(PlayerCharacterModel.Attributs attribut)
        {
            // Any value outside the five named elements, such as the -1 from element_id 0, falls
            // to white.
            switch (attribut)
            {
                case PlayerCharacterModel.Attributs.Light:
                    return Color.yellow;
                case PlayerCharacterModel.Attributs.Dark:
                    return Color.magenta;
                case PlayerCharacterModel.Attributs.Fire:
                    return Color.red;
                case PlayerCharacterModel.Attributs.Water:
                    return Color.blue;
                case PlayerCharacterModel.Attributs.Wind:
                    return Color.green;
                default: return Color.white;
            }
        }

        #endregion

        #region Master Data Helpers

        private MasterCharacterModel _master_character_model;
        public MasterCharacterModel MasterCharacterModel
        {
            get
            {
                // Fetches again when nothing is cached or when character_id differs from the
                // cached entry's id; otherwise the entry is reused.
                if (_master_character_model == null || _master_character_model.character_id != character_id)
                {
                    _master_character_model = MonoSingleton<UserDataModel>.GetInstance.MasterCharacterListModel.GetCharacterModelFromID(character_id);
                }
                return _master_character_model; 
            }
        }

        private MasterSkillModel _master_skill_model;
        public MasterSkillModel MasterSkillModel
        {
            get
            {
                // The cache key is skill id plus level, so a change of skill_level triggers a
                // fresh lookup.
                if (_master_skill_model == null || _master_skill_model.skill_id != skill_id || _master_skill_model.level != skill_level)
                {
                    _master_skill_model = MonoSingleton<UserDataModel>.GetInstance.MasterSkillListModel.GeSkillModelFromID(skill_id, skill_level);
                }
                return _master_skill_model;
            }
        }

        /// <summary>
        /// These helpers check for a missing master entry and then give false, an empty string or
        /// null instead of reading through it.
        /// </summary>
        public bool has_voice { get { return 0 != (MasterCharacterModel == null ? 0 : MasterCharacterModel.has_voice); } }
        public string voice_actor { get { return MasterCharacterModel == null ? string.Empty : MasterCharacterModel.voice_actor; } }
        public string startup_effect_id { get { return MasterCharacterModel == null ? null : MasterCharacterModel.startup_effect_id; } }
        public string startup_effect_se { get { return MasterCharacterModel == null ? null : MasterCharacterModel.startup_effect_se; } }
        public string active_effect_id { get { return MasterCharacterModel == null ? null : MasterCharacterModel.active_effect_id; } }
        public string active_effect_se { get { return MasterCharacterModel == null ? null : MasterCharacterModel.active_effect_se; } }
        #endregion
    }
}
