using UnityEngine;
using Models;

/// <summary>
/// Helper class to sort any kind of things
/// </summary>
public static class SortComparer
{
    public enum SortStyles
    {
        /// <summary>
        /// None is -1, outside the range of real styles from 0 to 13.
        /// </summary>
        None = -1,
        Attribut = 0,
        AddedTime = 1,
        Type = 2,
        HP = 3,
        Attack = 4,
        Speed = 5,
        Level = 6,
        Rarity = 7,
        Favorite = 8,
        Cost = 9,
        New = 10,
        FormationBonus_HP = 11,
        FormationBonus_ATK = 12,
        FormationBonus_SPD = 13,
    }
}
