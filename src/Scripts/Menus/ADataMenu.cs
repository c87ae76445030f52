using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Menu displaying a list of data, one ADataEntry per model.
/// Entries are instantiated from Prefab into EntryHolder and reused on each Refresh.
/// </summary>
public abstract class ADataMenu<T> : MenuEntry where T : class
{
	public Transform EntryHolder;

	private List< ADataEntry<T> > entries = new List< ADataEntry<T> >();

	/// <summary>
	/// The entry prefab
	/// </summary>
	public abstract ADataEntry<T> Prefab
	{
		get; set;
	}

	public virtual List< ADataEntry<T> > Entries
	{
		get { return entries; }
	}

	/// <summary>
	/// Fills the entries with the current data
	/// </summary>
	public abstract void Refresh();

	public override void OnActivate()
	{
		base.OnActivate();
		Refresh();
	}

	/// <summary>
	/// Instantiates a new entry from the prefab under the EntryHolder and adds it to the entries
	/// </summary>
	protected ADataEntry<T> GenerateEntry()
	{
		GameObject entryObj = Instantiate( Prefab.gameObject );
		entryObj.transform.SetParent( EntryHolder != null ? EntryHolder : transform, false );
		ADataEntry<T> entry = entryObj.GetComponent< ADataEntry<T> >();
		Entries.Add( entry );
		return entry;
	}

	protected virtual void OnDestroy()
	{
		for( int i = 0; i < entries.Count; i++ )
		{
			if( entries[i] != null )
				entries[i].ClearEvents();
		}
		entries.Clear();
	}
}
