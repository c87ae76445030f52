/*
 * Once the model has loaded, creates this unit's UI through the UI manager.
 */
using UnityEngine;

public class UnitPlayerModelLoader : UnitModelLoader
{
	protected override void PostLoad ()
	{
		base.PostLoad ();

		UnitUIManager.GetInstance.CreateUnitUI(this.unitController);
	}
}
