/*
 * Labels its child named "Text" with the display text of its sort style at Start, and invokes
 * Callback with that style only when its value turns true, so being deselected raises nothing.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SortButton : MonoBehaviour
{
	[Serializable]
	public class SortEvent : UnityEvent<SortComparer.SortStyles>
	{
	}

	public SortComparer.SortStyles SortStyle = SortComparer.SortStyles.AddedTime;

	public SortButton.SortEvent Callback = new SortButton.SortEvent();

	private void Start()
	{
		base.transform.FindChild("Text").GetComponent<Text>().text = CharacterSortComparer.GetSortTextForStyle(this.SortStyle);
	}

	public void OnValueChanged(bool valueChanged)
	{
		if (valueChanged && this.Callback != null)
		{
			this.Callback.Invoke(this.SortStyle);
		}
	}
}
