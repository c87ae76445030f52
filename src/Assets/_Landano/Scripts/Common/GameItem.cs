using UnityEngine;

/// <summary>
/// GameItem item list
/// </summary>
public static class GameItem
{
    /// <summary>
    /// Game item for paid gems
    /// </summary>
    public const string Item_Charge_Currency = "I9000001";

    /// <summary>
    /// Game item for free gems
    /// </summary>
    public const string Item_Free_Currency = "I9000002";

    /// <summary>
    /// Game item for gold
    /// </summary>
    public const string Item_Game_Currency = "I9000003";

    /// <summary>
    /// Gacha point:
    /// </summary>
    public const string Item_GachaPoint = "I9000004";

    /// <summary>
    /// Character max count:
    /// </summary>
    public const string Item_CharacterMaxCount = "I9000005";

    #region Battle items

    /// <summary>
    /// Item_Health_Small
    /// </summary>
    public const string Item_Health_Small = "I9000031";

    /// <summary>
    /// Item_Health_Medium
    /// </summary>
    public const string Item_Health_Medium = "I9000032";

    /// <summary>
    /// Item_Health_Large
    /// </summary>
    public const string Item_Health_Large = "I9000033";

    /// <summary>
    /// Item_SkillTimer_Small
    /// </summary>
    public const string Item_SkillTimer_Small = "I9000041";

    /// <summary>
    /// Item_SkillTimer_Medium
    /// </summary>
    public const string Item_SkillTimer_Medium = "I9000042";

    /// <summary>
    /// Item_SkillTimer_Large
    /// </summary>
    public const string Item_SkillTimer_Large = "I9000043";

    /// <summary>
    /// Unknown reward type
    /// </summary>
    public const string Item_Empty = "I9999999";
    #endregion
}
