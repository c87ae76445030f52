/*
 * Sorts a list of guest entries by a chosen stat. A static constructor fills a table that maps
 * each supported SortComparer.SortStyles value to a comparison method. Sort looks up the method
 * and sorts the caller's list in place. Each comparison first sets aside null entries or null
 * data, then passes two stat values and the two user_id values to
 * CharacterSortComparer.CMP_IntSort, which makes the ordering decision.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestGuestSortComparer : MonoBehaviour
{
	/// <summary>
	/// Ten styles are registered. A style with no key here makes Sort leave the list as it is.
	/// </summary>
	public static readonly Dictionary<SortComparer.SortStyles, System.Comparison<ADataEntry<Models.FriendModel>>> Comparers ;

	/// <summary>
	/// Runs once, before the class is first used. Dictionary.Add throws on a repeated key, so each
	/// style may appear only once in this list.
	/// </summary>
	static QuestGuestSortComparer()
	{
		var dict = new Dictionary<SortComparer.SortStyles, System.Comparison<ADataEntry<Models.FriendModel>>>();
		dict.Add(SortComparer.SortStyles.Level,					CMP_Level);
		dict.Add(SortComparer.SortStyles.Attribut,				CMP_Attribut);
		dict.Add(SortComparer.SortStyles.Type,					CMP_Type);
		dict.Add(SortComparer.SortStyles.Rarity,				CMP_Rarity);
		dict.Add(SortComparer.SortStyles.HP,					CMP_HP);
		dict.Add(SortComparer.SortStyles.Attack,				CMP_Attack);
		dict.Add(SortComparer.SortStyles.Speed,					CMP_Speed);
		dict.Add(SortComparer.SortStyles.FormationBonus_HP,		CMP_FormationBonusHP);
		dict.Add(SortComparer.SortStyles.FormationBonus_ATK,	CMP_FormationBonusATK);
		dict.Add(SortComparer.SortStyles.FormationBonus_SPD,	CMP_FormationBonusSPD);
		Comparers = dict;
	}
	
	/// <summary>
	/// Sorts in place with List.Sort, which is not stable. An unregistered style, or a null
	/// comparison stored under a style, leaves the list in its current order.
	/// </summary>
	public static void Sort(List<ADataEntry<Models.FriendModel>> dataEntries, SortComparer.SortStyles sortStyle)
	{
		System.Comparison<ADataEntry<Models.FriendModel>> comparison = null;
		var result = Comparers.TryGetValue(sortStyle, out comparison);
		if(result && comparison != null)
		{
			dataEntries.Sort(comparison);
		}
	}

	/// <summary>
	/// Returns true when either entry or its EntryData is null. The callers then return 0, so such
	/// entries compare as equal to every other entry.
	/// </summary>
	private static bool NullCheck(ADataEntry<Models.FriendModel> entryA, ADataEntry<Models.FriendModel> entryB)
	{
		if(entryA == null
		|| entryB == null
		|| entryA.EntryData == null
		|| entryB.EntryData == null){
			return true;
		}
		return false;
	}

	public static int CMP_Level(ADataEntry<Models.FriendModel> entryA, ADataEntry<Models.FriendModel> entryB)
	{
		if(NullCheck(entryA, entryB)) return 0;

		// Passes the level pair first and the user_id pair second, both in A-then-B order. Every
		// other comparer except CMP_Attribut follows the same pattern with a character stat.
		return CharacterSortComparer.CMP_IntSort( entryA.EntryData.level					, entryB.EntryData.level					, entryA.EntryData.user_id, entryB.EntryData.user_id );
	}

	public static int CMP_Attribut(ADataEntry<Models.FriendModel> entryA, ADataEntry<Models.FriendModel> entryB)
	{
		if(NullCheck(entryA, entryB)) return 0;

		// Unlike the other comparers, this one passes B's values before A's for both the
		// element_id pair and the user_id pair, so CMP_IntSort sees the two entries swapped.
		return CharacterSortComparer.CMP_IntSort( entryB.EntryData.character.element_id	, entryA.EntryData.character.element_id	, entryB.EntryData.user_id, entryA.EntryData.user_id );
	}

	public static int CMP_Type(ADataEntry<Models.FriendModel> entryA, ADataEntry<Models.FriendModel> entryB)
	{
		if(NullCheck(entryA, entryB)) return 0;

		// Every comparer except CMP_Level reads EntryData.character, which NullCheck does not
		// test, so both entries need a non-null character.
		return CharacterSortComparer.CMP_IntSort( entryA.EntryData.character.type_id		, entryB.EntryData.character.type_id		, entryA.EntryData.user_id, entryB.EntryData.user_id );
	}

	public static int CMP_Rarity(ADataEntry<Models.FriendModel> entryA, ADataEntry<Models.FriendModel> entryB)
	{
		if(NullCheck(entryA, entryB)) return 0;

		return CharacterSortComparer.CMP_IntSort( entryA.EntryData.character.rarity_id		, entryB.EntryData.character.rarity_id		, entryA.EntryData.user_id, entryB.EntryData.user_id );
	}

	public static int CMP_HP(ADataEntry<Models.FriendModel> entryA, ADataEntry<Models.FriendModel> entryB)
	{
		if(NullCheck(entryA, entryB)) return 0;

		return CharacterSortComparer.CMP_IntSort( entryA.EntryData.character.hp					, entryB.EntryData.character.hp					, entryA.EntryData.user_id, entryB.EntryData.user_id );
	}

	public static int CMP_Attack(ADataEntry<Models.FriendModel> entryA, ADataEntry<Models.FriendModel> entryB)
	{
		if(NullCheck(entryA, entryB)) return 0;

		return CharacterSortComparer.CMP_IntSort( entryA.EntryData.character.attack				, entryB.EntryData.character.attack				, entryA.EntryData.user_id, entryB.EntryData.user_id );
	}

	public static int CMP_Speed(ADataEntry<Models.FriendModel> entryA, ADataEntry<Models.FriendModel> entryB)
	{
		if(NullCheck(entryA, entryB)) return 0;

		return CharacterSortComparer.CMP_IntSort( entryA.EntryData.character.speed				, entryB.EntryData.character.speed				, entryA.EntryData.user_id, entryB.EntryData.user_id );
	}

	public static int CMP_FormationBonusHP(ADataEntry<Models.FriendModel> entryA, ADataEntry<Models.FriendModel> entryB)
	{
		if(NullCheck(entryA, entryB)) return 0;

		return CharacterSortComparer.CMP_IntSort( entryA.EntryData.character.formation_hp		,entryB.EntryData.character.formation_hp		, entryA.EntryData.user_id, entryB.EntryData.user_id );
	}

	public static int CMP_FormationBonusATK(ADataEntry<Models.FriendModel> entryA, ADataEntry<Models.FriendModel> entryB)
	{
		if(NullCheck(entryA, entryB)) return 0;

		return CharacterSortComparer.CMP_IntSort( entryA.EntryData.character.formation_attack	,entryB.EntryData.character.formation_attack	, entryA.EntryData.user_id, entryB.EntryData.user_id );
	}

	public static int CMP_FormationBonusSPD(ADataEntry<Models.FriendModel> entryA, ADataEntry<Models.FriendModel> entryB)
	{
		if(NullCheck(entryA, entryB)) return 0;

		return CharacterSortComparer.CMP_IntSort( entryA.EntryData.character.formation_speed	,entryB.EntryData.character.formation_speed		, entryA.EntryData.user_id, entryB.EntryData.user_id );
	}
}
