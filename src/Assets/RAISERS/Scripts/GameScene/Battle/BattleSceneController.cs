/*
 * Scene controller for battle; ResetScene restarts the battle by reloading the BattleScene level.
 */
using UnityEngine;

public class BattleSceneController : ASceneController
{
	protected override void Awake()
	{
		base.Awake();
	}

	public void ResetScene()
	{
		WorldLoader.LoadLevel("BattleScene");
	}
}
