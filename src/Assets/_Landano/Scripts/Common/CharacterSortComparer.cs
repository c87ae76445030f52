/*
 * Sorts lists of character entries in place by one of the SortComparer.SortStyles. Comparers maps
 * each style to a Comparison, and Sort looks the style up and hands it to List.Sort. Every
 * comparison first sends entries without data to the end through NullCheck. It then compares one
 * field through CMP_IntSort, which puts higher values first and breaks ties with a second value.
 * Most styles go highest first with ties by the highest id, while Attribut and Type swap their
 * arguments so that their field goes lowest first.
 */
using UnityEngine;
using System.Collections.Generic;
using Models;

/// <summary>
/// Sorts the character entries of the character lists for each SortComparer.SortStyles.
/// Values are sorted from the highest to the lowest; ties are broken by the tie values (the character id).
/// </summary>
public static class CharacterSortComparer
{
	/// <summary>
	/// If a style has no entry here, or its comparison is null, Sort leaves the list as it is.
	/// </summary>
	public static readonly Dictionary<SortComparer.SortStyles, System.Comparison<ADataEntry<PlayerCharacterModel>>> Comparers;

	static CharacterSortComparer()
	{
		// Add throws on a repeated key, so each style may appear only once here or the type fails
		// to initialise.
		var dict = new Dictionary<SortComparer.SortStyles, System.Comparison<ADataEntry<PlayerCharacterModel>>>();
		dict.Add(SortComparer.SortStyles.Attribut,				CMP_Attribut);
		dict.Add(SortComparer.SortStyles.AddedTime,				CMP_AddedTime);
		dict.Add(SortComparer.SortStyles.Type,					CMP_Type);
		dict.Add(SortComparer.SortStyles.HP,					CMP_HP);
		dict.Add(SortComparer.SortStyles.Attack,				CMP_Attack);
		dict.Add(SortComparer.SortStyles.Speed,					CMP_Speed);
		dict.Add(SortComparer.SortStyles.Level,					CMP_Level);
		dict.Add(SortComparer.SortStyles.Rarity,				CMP_Rarity);
		dict.Add(SortComparer.SortStyles.Favorite,				CMP_Favorite);
		dict.Add(SortComparer.SortStyles.Cost,					CMP_Cost);
		dict.Add(SortComparer.SortStyles.New,					CMP_New);
		dict.Add(SortComparer.SortStyles.FormationBonus_HP,		CMP_FormationBonusHP);
		dict.Add(SortComparer.SortStyles.FormationBonus_ATK,	CMP_FormationBonusATK);
		dict.Add(SortComparer.SortStyles.FormationBonus_SPD,	CMP_FormationBonusSPD);
		Comparers = dict;
	}

	/// <summary>
	/// List.Sort is not stable, so the id tie-break is what keeps entries with equal stats in the
	/// same order from one sort to the next.
	/// </summary>
	public static void Sort(List<ADataEntry<PlayerCharacterModel>> dataEntries, SortComparer.SortStyles sortStyle)
	{
		System.Comparison<ADataEntry<PlayerCharacterModel>> comparison = null;
		var result = Comparers.TryGetValue(sortStyle, out comparison);
		if(result && comparison != null)
		{
			dataEntries.Sort(comparison);
		}
	}

	/// <summary>
	/// Label of the sort button for the style
	/// </summary>
	public static string GetSortTextForStyle(SortComparer.SortStyles sortStyle)
	{
		// The key is the enum member name after "Sort_", so SortStyles.HP looks up "Sort_HP", and
		// renaming a member changes the key.
		return Localization.Get("Sort_" + sortStyle.ToString());
	}

	/// <summary>
	/// Highest value first; on equal values, highest tie value first
	/// </summary>
	public static int CMP_IntSort(int valueA, int valueB, int tieA, int tieB)
	{
		// CompareTo is used instead of subtraction, so extreme ints cannot overflow. Example:
		// values 5 and 9 give 9.CompareTo(5) = 1, so A goes after B. With equal values, ties 12
		// and 7 give 7.CompareTo(12) = -1, so A, holding 12, goes first.
		if(valueA != valueB)
			return valueB.CompareTo(valueA);
		return tieB.CompareTo(tieA);
	}

	/// <summary>
	/// Entries without data go last
	/// </summary>
	private static bool NullCheck(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB, out int result)
	{
		bool nullA = (entryA == null || entryA.EntryData == null);
		bool nullB = (entryB == null || entryB.EntryData == null);
		// Example: if A has no data and B does, 1 - 0 = 1, so A sorts after B. If both lack data,
		// the result is 0 and they count as equal.
		result = (nullA ? 1 : 0) - (nullB ? 1 : 0);
		return nullA || nullB;
	}

	private static int BoolToInt(bool value)
	{
		return value ? 1 : 0;
	}

	public static int CMP_Attribut(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB)
	{
		int result;
		if(NullCheck(entryA, entryB, out result)) return result;

		// The arguments are passed B then A, which reverses CMP_IntSort. Element ids 1 against 3
		// give 1.CompareTo(3) = -1, so the lower element id comes first, and ties also go to the
		// lower id.
		return CMP_IntSort( entryB.EntryData.element_id		, entryA.EntryData.element_id		, entryB.EntryData.id, entryA.EntryData.id );
	}

	public static int CMP_AddedTime(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB)
	{
		int result;
		if(NullCheck(entryA, entryB, out result)) return result;

		// The id is both the value and the tie, so this orders by id alone, highest first.
		return CMP_IntSort( entryA.EntryData.id				, entryB.EntryData.id				, entryA.EntryData.id, entryB.EntryData.id );
	}

	public static int CMP_Type(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB)
	{
		int result;
		if(NullCheck(entryA, entryB, out result)) return result;

		// type_id is reversed as in CMP_Attribut, so lower types come first. The tie keeps A then
		// B, so within a type the highest id comes first.
		return CMP_IntSort( entryB.EntryData.type_id			, entryA.EntryData.type_id			, entryA.EntryData.id, entryB.EntryData.id );
	}

	public static int CMP_HP(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB)
	{
		int result;
		if(NullCheck(entryA, entryB, out result)) return result;

		return CMP_IntSort( entryA.EntryData.hp				, entryB.EntryData.hp				, entryA.EntryData.id, entryB.EntryData.id );
	}

	public static int CMP_Attack(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB)
	{
		int result;
		if(NullCheck(entryA, entryB, out result)) return result;

		return CMP_IntSort( entryA.EntryData.attack			, entryB.EntryData.attack			, entryA.EntryData.id, entryB.EntryData.id );
	}

	public static int CMP_Speed(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB)
	{
		int result;
		if(NullCheck(entryA, entryB, out result)) return result;

		return CMP_IntSort( entryA.EntryData.speed				, entryB.EntryData.speed			, entryA.EntryData.id, entryB.EntryData.id );
	}

	public static int CMP_Level(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB)
	{
		int result;
		if(NullCheck(entryA, entryB, out result)) return result;

		return CMP_IntSort( entryA.EntryData.level				, entryB.EntryData.level			, entryA.EntryData.id, entryB.EntryData.id );
	}

	public static int CMP_Rarity(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB)
	{
		int result;
		if(NullCheck(entryA, entryB, out result)) return result;

		return CMP_IntSort( entryA.EntryData.rarity_id			, entryB.EntryData.rarity_id		, entryA.EntryData.id, entryB.EntryData.id );
	}

	public static int CMP_Favorite(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB)
	{
		int result;
		if(NullCheck(entryA, entryB, out result)) return result;

		// Favorites map to 1 and others to 0, so favorites come first. PlayerPrefsHelper is
		// queried on every comparison, several times per entry in one sort.
		return CMP_IntSort( BoolToInt(PlayerPrefsHelper.IsCharacterInFavorite(entryA.EntryData)), BoolToInt(PlayerPrefsHelper.IsCharacterInFavorite(entryB.EntryData)), entryA.EntryData.id, entryB.EntryData.id );
	}

	public static int CMP_Cost(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB)
	{
		int result;
		if(NullCheck(entryA, entryB, out result)) return result;

		return CMP_IntSort( entryA.EntryData.cost				, entryB.EntryData.cost				, entryA.EntryData.id, entryB.EntryData.id );
	}

	public static int CMP_New(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB)
	{
		int result;
		if(NullCheck(entryA, entryB, out result)) return result;

		// As with favorites, entries reported as new come first.
		return CMP_IntSort( BoolToInt(PlayerPrefsHelper.IsCharacterNew(entryA.EntryData)), BoolToInt(PlayerPrefsHelper.IsCharacterNew(entryB.EntryData)), entryA.EntryData.id, entryB.EntryData.id );
	}

	public static int CMP_FormationBonusHP(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB)
	{
		int result;
		if(NullCheck(entryA, entryB, out result)) return result;

		return CMP_IntSort( entryA.EntryData.formation_hp		, entryB.EntryData.formation_hp		, entryA.EntryData.id, entryB.EntryData.id );
	}

	public static int CMP_FormationBonusATK(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB)
	{
		int result;
		if(NullCheck(entryA, entryB, out result)) return result;

		return CMP_IntSort( entryA.EntryData.formation_attack	, entryB.EntryData.formation_attack	, entryA.EntryData.id, entryB.EntryData.id );
	}

	public static int CMP_FormationBonusSPD(ADataEntry<PlayerCharacterModel> entryA, ADataEntry<PlayerCharacterModel> entryB)
	{
		int result;
		if(NullCheck(entryA, entryB, out result)) return result;

		return CMP_IntSort( entryA.EntryData.formation_speed	, entryB.EntryData.formation_speed	, entryA.EntryData.id, entryB.EntryData.id );
	}
}
