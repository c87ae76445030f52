/*
 * Describes a formation of units on a three-by-three grid, headed by one leader unit. Build turns
 * the leader's 1-based placement index list into grid positions, IsValid demands at least four of
 * them, and CompleteFormation then adds every missing position so all nine cells appear. The
 * factor properties read the leader's formation values as percentages and divide by 100. They fall
 * back to 1 when a CanUse check refuses; for attack, speed and damage that happens when the leader
 * already carries the matching passive effect. FormationPlacementData maps each position to its
 * row and column.
 */
using System;
using System.Collections.Generic;
using Models;
using UnityEngine;

namespace Assets._Landano.Scripts.Data.Structure
{
    public abstract class BaseData : WebModelBase
    {
    }

    public class FormationData : BaseData
    {
        /// <summary>
        /// Source of every derived property below; when null, Attribut, Condition,
        /// ConditionBitField and AIFlag return their defaults instead.
        /// </summary>
        public UnitController FormationLeader;
        /// <summary>
        /// One entry per grid cell, filled by Build from the leader's index list and topped up to
        /// nine by CompleteFormation.
        /// </summary>
        public List<FormationPlacementData> FormationPlacements = new List<FormationPlacementData>();

        public Models.PlayerCharacterModel.Attributs Attribut
        {
            get
            {
                if (FormationLeader != null)
                    return FormationLeader.NaturalAttribut;
                return Models.PlayerCharacterModel.Attributs.Fire;
            }
        }

        public Models.PlayerCharacterModel.FormationConditions Condition
        {
            get
            {
                if (FormationLeader != null)
                    return FormationLeader.UnitData.FormationCondition;
                return Models.PlayerCharacterModel.FormationConditions.TypeORElement;
            }
        }

        public long ConditionBitField
        {
            get
            {
                if (FormationLeader != null)
                    return FormationLeader.UnitData.formation_condition;
                return 0;
            }
        }

	    public bool AIFlag
	    {
		    get
		    {
			    // Any positive flag value counts as on; zero or a negative value counts as off.
			    if (FormationLeader != null)
				    return FormationLeader.UnitData.formation_ai_flg > 0;
			    return false;
		    }
	    }

        public bool CanUse_AI()
        {
			return true;
        }

        public bool CanUse_MaxHP()
        {
            return true;
        }

        public bool CanUse_Attack()
        {
            if (FormationLeader != null)
                return !FormationLeader.MasterController.PassiveEffectWatcher.HasPassiveEffect(Models.SkillModel.SkillEffects.AttackUp_Percent);
            return true;
        }

        public bool CanUse_Speed()
        {
            if (FormationLeader != null)
                return !FormationLeader.MasterController.PassiveEffectWatcher.HasPassiveEffect(Models.SkillModel.SkillEffects.SpeedUp);
            return true;
        }

        public bool CanUse_DamageRatio()
        {
            if (FormationLeader != null)
                return !FormationLeader.MasterController.PassiveEffectWatcher.HasPassiveEffect(Models.SkillModel.SkillEffects.DamageCut_Percent);
            return true;
        }

        public int AI
        {
            // CanUse_AI returns true, so this reads the leader's ai value directly and never takes
            // the 0 branch.
            get { return (CanUse_AI()) ? FormationLeader.UnitData.ai : 0; }
        }


        public float MaxHPFactorRatio
        {
            // A stored value of 120 becomes a factor of 1.2, and 100 leaves stats unchanged at
            // 1.0.
            get { return (CanUse_MaxHP()) ? FormationLeader.UnitData.formation_hp / 100f : 1f; }
        }

        public float AttackFactorRatio
        {
            get { return (CanUse_Attack()) ? FormationLeader.UnitData.formation_attack / 100f : 1f; }
        }

        public float DefenseFactorRatio
        {
            // Defense has no formation bonus; the factor stays fixed at 1.
            get { return 1f; }
        }

        public float SpeedFactorRatio
        {
            get { return (CanUse_Speed()) ? FormationLeader.UnitData.formation_speed / 100f : 1f; }
        }

        public float DamageRatio
        {
            get { return (CanUse_DamageRatio()) ? FormationLeader.UnitData.formation_damage / 100f : 1f; }
        }

        public bool IsValid()
        {
            // Duplicate positions are counted too, so three entries fail and four entries pass
            // even if two of them repeat a cell.
            if (FormationPlacements.Count < 4)
            {
                return false;
            }

            return true;
        }

        // Fill the missing position in the Added list so we got 9 positions
        public void CompleteFormation()
        {
            // The bound is the number of Positions members, nine, and i doubles as the position
            // value because the members run from 0 to 8.
            for (var i = 0; i < Enum.GetValues(typeof(FormationPlacementData.Positions)).Length; i++)
            {
                // Existing entries are kept as they are, so for placements {0, 4, 8} this adds 1,
                // 2, 3, 5, 6 and 7, giving nine entries.
                if (FormationPlacements.Exists(x => (int) x.Placement == i))
                {
                    continue;
                }

                FormationPlacements.Add(FormationPlacementData.GeneratePlacement((FormationPlacementData.Positions) i));
            }
        }

        public static FormationData Build(UnitController leader)
        {
            var data = new FormationData();
            data.FormationLeader = leader;
            var convertedPlacement = leader.UnitData.FormationPlacementIndexList;
            for (int i = 0; i < convertedPlacement.Count; i++)
            {
                var __data = new FormationPlacementData();
                // The leader's list is 1-based, so index 5 becomes 4, which is CENTER.
                __data.Placement = (FormationPlacementData.Positions) (convertedPlacement[i] - 1);

                data.FormationPlacements.Add(__data); // index = index - 1
            }

            return data;
        }
    }

    public class FormationPlacementData : BaseData
    {
        public enum Columns
        {
            Left,
            Center,
            Right
        }

        public enum Positions
        {
            TOP_LEFT,
            TOP,
            TOP_RIGHT,
            CENTER_LEFT,
            CENTER,
            CENTER_RIGHT,
            BOTTOM_LEFT,
            BOTTOM,
            BOTTOM_RIGHT
        }

        public Positions Placement = Positions.CENTER;

        public bool IsOnLeftColumn
        {
            get { return IsLeftColumn(Placement); }
        }

        public bool IsOnRightColumn
        {
            get { return IsRightColumn(Placement); }
        }

        public Columns Column
        {
            get { return GetColumnFromPlacement(Placement); }
        }

        public static bool IsLeftColumn(Positions placement)
        {
            return placement == Positions.TOP_LEFT || placement == Positions.CENTER_LEFT ||
                   placement == Positions.BOTTOM_LEFT;
        }

        public static bool IsRightColumn(Positions placement)
        {
            return placement == Positions.TOP_RIGHT || placement == Positions.CENTER_RIGHT ||
                   placement == Positions.BOTTOM_RIGHT;
        }

        public static bool IsTopRow(Positions placement)
        {
            return placement == Positions.TOP_LEFT || placement == Positions.TOP || placement == Positions.TOP_RIGHT;
        }

        public static bool IsBottomRow(Positions placement)
        {
            return placement == Positions.BOTTOM_LEFT || placement == Positions.BOTTOM ||
                   placement == Positions.BOTTOM_RIGHT;
        }

        public static Columns GetColumnFromPlacement(Positions placement)
        {
            // TOP, CENTER and BOTTOM match neither side check and keep the Center default.
            Columns column = Columns.Center;
            if (IsLeftColumn(placement))
            {
                column = Columns.Left;
            }
            else if (IsRightColumn(placement))
            {
                column = Columns.Right;
            }
            return column;
        }

        public static FormationPlacementData GeneratePlacement(Positions placement)
        {
            return new FormationPlacementData() {Placement = placement};
        }
    }
}
