/*
 * Single-button message dialog. The OpenDialog overloads set the texts, store the tap callback and
 * open the dialog. OnTap_Button only runs that callback, so the callback must close the dialog
 * itself, and Close drops the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DialogOKController : ADialog
{
	public Text Title;
	public Text Content;
	public Text ButtonText;

	private Action OnTapButton;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		OnTapButton = null;
	}

	public void OpenDialog(string content, Action onTapButton)
	{
		OpenDialog(content, "OK", onTapButton);
	}

	/// <summary>
	/// This overload leaves Title as it was.
	/// </summary>
	public void OpenDialog(string content, string buttonText, Action onTapButton)
	{
		Content.text = content;
		ButtonText.text = buttonText;

		OnTapButton = onTapButton;

		Open();
	}

	public void OpenDialog(string title, string content, string buttonText, Action onTapButton)
	{
		Title.text = title;
		OpenDialog(content, buttonText, onTapButton);
	}

	public override void Close()
	{
		base.Close ();
		OnTapButton = null;
	}

	public void OnTap_Button()
	{
		if (OnTapButton != null)
		{
			OnTapButton();
		}
	}

}
