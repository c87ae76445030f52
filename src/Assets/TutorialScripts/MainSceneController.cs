/*
 * Starts background music when the scene starts and loads BattleScene from OnTap_Battle.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainSceneController : ASceneController 
{
	private void Start()
	{
		SoundManager.PlayBGM("2", true);
	}

	public void OnTap_Battle()
	{
		WorldLoader.LoadLevel("BattleScene");
	}
}
