/*
 * Singleton giving shared access to the battle's main and UI cameras.
 */
using UnityEngine;

public class BattleCameraManager : SimpleSingleton<BattleCameraManager>{
	public Camera MainCamera;
	public Camera UICamera;
}
