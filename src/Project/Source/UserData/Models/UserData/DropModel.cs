/*
 * Describes one drop: an object id, a count, effects and a rarity. DropType turns the id into a
 * DropManager type and keeps the answer in a private field. It first checks the fixed id table. If
 * the id is not there, it falls back to a character type chosen by Rarity. IsValid checks that the
 * drop has an id and a positive count.
 */
using UnityEngine;
using System.Collections.Generic;
using Models;

namespace Models
{
    public class DropModel : WebModelBase
    {
        /// <summary>
        /// Works as a cache for DropType; the value None means "not computed yet".
        /// </summary>
        private DropManager.DropTypes _dropType = DropManager.DropTypes.None;

        public string object_id { get; set; }
        
        public int num { get; set; }
        
        public List<DropEffectModel> effect { get; set; }
        
        public int rarity_id { get; set; }

        public class DropEffectModel : WebModelBase
        {
            public int effect_type { get; set; }
            
            public int effect_value { get; set; }
        }

        public DropManager.DropTypes DropType
        {
            get
            {
                // A computed None is not kept, so the lookup runs again on each read. This happens
                // for the "I9999999" entry, which maps to None.
                if ( _dropType == DropManager.DropTypes.None )
                {
                    _dropType = DropManager.DropTypes.None;
                    // TryGetValue writes _dropType on a hit. A null object_id makes the Dictionary
                    // throw ArgumentNullException.
                    var exists = DropTypeForItemID.TryGetValue(object_id, out _dropType);
                    if ( !exists )
                    {
                        // Every DropRarities member has a case, so an id missing from the table
                        // always ends up with one of the three Chara types.
                        switch ( Rarity )
                        {
                            case DropRarities.Common:
                                _dropType = DropManager.DropTypes.Chara_Common;
                                break;
                            case DropRarities.Rare:
                                _dropType = DropManager.DropTypes.Chara_Rare;
                                break;
                            case DropRarities.Legendary:
                                _dropType = DropManager.DropTypes.Chara_Legendary;
                                break;
                        }
                    }
                }

                return _dropType;
            }
        }
        
        public enum DropRarities
	    {
	        Common,
            Rare,
            Legendary
	    }
	    
        /// <summary>
        /// Derived from rarity_id by thresholds: 4 or more is Legendary, exactly 3 is Rare, and
        /// anything lower, including 0 or negative values, is Common; for example 5 gives Legendary
        /// and 2 gives Common.
        /// </summary>
        public DropRarities Rarity
        {
            get
            {
                if (rarity_id >= 4)
                {
                    return DropRarities.Legendary;
                }
                else if ( rarity_id >= 3 )
                {
                    return DropRarities.Rare;
                }
                else
                {
                    return DropRarities.Common;
                }
            }
        }
        
        /// <summary>
        /// Fixed item ids with set drop types. Any id not listed here is treated as a character and
        /// typed by rarity.
        /// </summary>
        static readonly Dictionary<string, DropManager.DropTypes> DropTypeForItemID = new Dictionary<string, DropManager.DropTypes>()
        {
            { "I9000003", DropManager.DropTypes.Coin },
            
            {"I9000031", DropManager.DropTypes.Health_Small},
            {"I9000032", DropManager.DropTypes.Health_Medium},
            {"I9000033", DropManager.DropTypes.Health_Large},
            
            {"I9000041", DropManager.DropTypes.SkillTimer_Small},
            {"I9000042", DropManager.DropTypes.SkillTimer_Medium},
            {"I9000043", DropManager.DropTypes.SkillTimer_Large},
            
            {"I9999999", DropManager.DropTypes.None }
           
        };

        /// <summary>
        /// True only when object_id is non-empty and num is at least 1. A drop of 0 or a negative
        /// count, or one with no id, is invalid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if ( !string.IsNullOrEmpty(object_id) &&
                     num > 0 )
                {
                    return true;
                }

                return false;
            }
        }
    }
}
