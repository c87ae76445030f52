using UnityEngine;

/// <summary>
/// For menu that displays a list of data that can be sorted.
/// </summary>
public interface ISortableDataMenu
{
    SortComparer.SortStyles CurrentSortStyle { get; }
    /// <summary>
    /// CurrentSortStyle has no setter here, so any change of style goes through Sort.
    /// </summary>
    void Sort(SortComparer.SortStyles sortStyle);
}
