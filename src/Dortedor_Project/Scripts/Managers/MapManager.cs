/*
 * Builds a scrolling ground from five copies of one map element. The element is chosen by the
 * current stage's background_id. Awake loads the map data under a WorldLoader loading lock and
 * places the copies along x. It sets MaxAllowedX to the furthest copy. As the player moves right
 * past the midpoint between the leftmost copy and MaxAllowedX, Update moves the leftmost copy to
 * the next slot beyond the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapManager : SimpleSingleton<MapManager> {

	//Provisional !
	public const float MinAllowedX = -3;

	public bool IsMapDataLoaded{get{return CurrentMapData != null;}}
	private Models.QuestBattleModel StageData;
	private MapData  CurrentMapData;
	public float MaxAllowedX {get;private set;}
	public Light MapLight;

	private int CurrentMaxElementIndex;
	private List<GameObject> MapElements = new List<GameObject>();

	protected override void Awake () {
		base.Awake ();
		// Starts at max(-3, 0) = 0 and stays there if no map data loads.
		MaxAllowedX = Mathf.Max (MinAllowedX, 0);
		GenerateMap ();
	}

	private void LoadMapData(){
		if (IsMapDataLoaded) {
			return;
		}
		StageData = MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData;
		// Without stage data, an error is logged and the reset scene is loaded instead of building
		// a map.
		if (StageData == null) {
			Debug.LogError("No stage data ! exiting...");
			WorldLoader.LoadLevel("ResetScene");
			return;
		}
		//we take background_id for now
		var mapDataId = StageData.stage.background_id;
		if (string.IsNullOrEmpty (mapDataId)) {
			// An empty background_id falls back to a fixed default id.
			mapDataId = "b10";
		}
		var mapDataPath = Constants.GetMapData_Path(mapDataId);
		var mapDataObj = AssetLoader.LoadAsset<GameObject>(mapDataPath);
		if (mapDataObj != null) {
			CurrentMapData = mapDataObj.GetComponent<MapData>();
		}
		if (CurrentMapData == null) {
			Debug.LogError("No mapdata found at path "+mapDataPath);
		}
		if (CurrentMapData != null) {
			if (CurrentMapData.MapElement == null) {
				Debug.LogError("No map element specified for map data at path : "+mapDataPath);
				// Data without a MapElement is discarded, so IsMapDataLoaded stays false and no
				// elements are generated.
				CurrentMapData = null;
			}

			if(MapLight != null && CurrentMapData != null){
				MapLight.color = CurrentMapData.LightColor;
			}
		}
	}

	private void GenerateMap(){
		// The lock brackets the whole load and build. It is released even when nothing was loaded.
		WorldLoader.GetInstance.AddLoadingLock (this);
		LoadMapData ();
		if (IsMapDataLoaded) {
			var desiredElemCount = 5;

			for (int i = 0; i < desiredElemCount; i++) {
				var currInstance = (GameObject)Instantiate(CurrentMapData.MapElement);
				currInstance.transform.SetParent(this.transform,true);

				var pos = GetPosForElementIndex(i);
				currInstance.transform.position = pos;
				MaxAllowedX = pos.x;
				CurrentMaxElementIndex = i;

				MapElements.Add(currInstance);
			}
		}
		WorldLoader.GetInstance.ReleaseLoadingLock (this);
	}

	private Vector3 GetPosForElementIndex(int index){
		var pos = Vector3.zero;
		// For example, OriginOffset 0 and DistanceBetweenElements 10 put index 4 at x = 40.
		pos.x = CurrentMapData.OriginOffset+CurrentMapData.DistanceBetweenElements*index;
		return pos;
	}

	void Update () {
		if (MapElements.Count == 0) {
			return;
		}
		var currPlayerX = MasterManager.GetInstance.MasterPlayer.LocalTransform.position.x;
		// With copies at 0, 10, 20, 30 and 40 and MaxAllowedX 40, a player past x = 20 moves the
		// copy at 0 to 50. The next trigger is x - 10 > (50 - 10) / 2, that is x > 30. At most one
		// copy moves per frame.
		if (currPlayerX - MapElements [0].transform.position.x > (MaxAllowedX - MapElements [0].transform.position.x) / 2) {
			CurrentMaxElementIndex++;
			var pos = GetPosForElementIndex(CurrentMaxElementIndex);
			MaxAllowedX = pos.x;
			var oldElem = MapElements[0];
			// Removing from the front and appending keeps the list ordered left to right, so index
			// 0 is always the leftmost copy.
			MapElements.Remove(oldElem);
			oldElem.transform.position = pos;
			MapElements.Add(oldElem);
		}
	}
}
