using UnityEngine;
using System;

/// <summary>
/// Base class for an entry of a list menu (ADataMenu), bound to one data model.
/// The prefab's button calls OnTap, which raises OnTapped.
/// </summary>
public abstract class ADataEntry<T> : MonoBehaviour where T : class
{
	public T EntryData
	{
		get; protected set;
	}

	public event Action<ADataEntry<T>> OnTapped;

	/// <summary>
	/// Binds the entry to its data and refreshes its display
	/// </summary>
	public virtual void Init( T entryData )
	{
		EntryData = entryData;
		OnInit( entryData );
	}

	protected virtual void OnInit( T entryData )
	{
	}

	/// <summary>
	/// Removes every listener of the entry's events (entries are reused by the menus)
	/// </summary>
	public virtual void ClearEvents()
	{
		OnTapped = null;
	}

	/// <summary>
	/// Button callback
	/// </summary>
	public void OnTap()
	{
		if( OnTapped != null )
			OnTapped( this );
	}

	protected virtual void OnDestroy()
	{
		ClearEvents();
		EntryData = null;
	}
}
