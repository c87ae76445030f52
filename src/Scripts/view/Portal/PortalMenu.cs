/*
 * A menu entry that calls an empty Init at Start and on each enable.
 */
using UnityEngine;
using UnityEngine.UI;
using Models;

public class PortalMenu : MenuEntry
{
	protected override void Start()
	{
		base.Start();

		this.Init();
	}

	void OnEnable()
	{
		this.Init();
	}

	private void Init()
	{
	}
}
