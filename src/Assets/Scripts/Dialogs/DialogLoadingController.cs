/*
 * Keeps the loading overlay up while any caller still holds it. Each Open adds one to LockCount
 * and Close removes one, hiding only at zero, so two opens need two closes.
 */
using UnityEngine;

public class DialogLoadingController : ADialog
{
	public int LockCount { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		LockCount = 0;
	}

	public void OpenDialog()
	{
		Open();
	}

	public override void Open()
	{
		base.Open();
		LockCount++;
	}

	public void Open(int lockCount)
	{
		base.Open();
		LockCount = lockCount;
	}

	public override void Close()
	{
		LockCount = Mathf.Max(0, LockCount - 1);
		if (LockCount <= 0)
		{
			base.Close ();
		}
	}

	public void ForceClose()
	{
		LockCount = 0;
		Close();
	}
}
