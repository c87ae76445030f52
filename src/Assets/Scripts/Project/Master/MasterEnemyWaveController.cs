/*
 * Builds every enemy of a battle up front and then brings them in wave by wave. GenerateEnemies
 * reads the current battle data and records its sets. While holding the world loading lock, it
 * creates one container per enemy of each wave, then hides all of them once the world is ready. A
 * caller then advances with InitNextSet and InitNextWave, checks HasNextSet and HasNextWave, and
 * calls ActivateWave to place the current wave's enemies, link them to formation slots and enable
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Models;

[RequireComponent(typeof(MasterController), typeof(MasterEnemyFormationController))]
public class MasterEnemyWaveController : MonoBehaviour
{
	public class Set
	{
		public QuestSetModel SetData;
	}

	/// <summary>
	/// Actors and ActorDatas get one entry each for every non-null enemy, so the same index refers
	/// to the same enemy in both lists.
	/// </summary>
	public class Wave
	{
		public WaveModel WaveData;
		public List<UnitContainer> Actors = new List<UnitContainer>();
		public List<PlayerCharacterModel> ActorDatas = new List<PlayerCharacterModel>();
		public bool IsBossWave;
	}

	/// <summary>
	/// Half-width of the random depth spread, so spawned enemies land between -2 and 2 on z.
	/// </summary>
	private const float ZSpawnPosRange = 2.0f;

	private MasterController masterController;
	private MasterEnemyFormationController formationController;

	// Prefabs
	public UnitContainer	ActorContainerPrefab;

	// Hierarchy Variables
	public Transform	ActorHolder;
	public Transform	SpawnPos;

	// Data

	private List<Set> Sets = new List<Set>();
	private List<Wave> Waves = new List<Wave>();

	private QuestBattleModel StageData;

	// State
	private bool IsWaveStarted = false;

	public int CurrentSetIndex {get; private set;}
	public int TotalSet	{	get { return Sets.Count; } }
	public Set CurrentSet
	{
		get 
		{ 
			if(CurrentSetIndex >= 0 && CurrentSetIndex < Sets.Count)
				return Sets[CurrentSetIndex];
			
			return null;
		}
	}

	public int CurrentWaveIndex {get; private set;}
	public int TotalWave	{	get { return Waves.Count; } }
	public Wave CurrentWave
	{
		get 
		{ 
			if(CurrentWaveIndex >= 0 && CurrentWaveIndex < Waves.Count)
				return Waves[CurrentWaveIndex];
			
			return null;
		}
	}
	public List<UnitContainer> CurrentEnemies
	{
		get	{ return CurrentWave != null ? CurrentWave.Actors : null;		}
	}

	public bool IsInitialized { get; private set; }

	private void Awake()
	{
		// Both indices start at -1, meaning no set or wave is current; CurrentSet and CurrentWave
		// return null until InitNextSet and InitNextWave move them to 0.
		CurrentWaveIndex = -1;
		CurrentSetIndex = -1;

		masterController = GetComponent<MasterController>();
		formationController = GetComponent<MasterEnemyFormationController>();
	}

	private void Start()
	{
		GenerateEnemies();
		formationController.InitializeFormationController();
	}

	public Coroutine GenerateEnemies()
	{
		StageData = MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData;

		return StartCoroutine(GenerateEnemies_IE());
	}

	private IEnumerator GenerateEnemies_IE()
	{
		if(!IsInitialized)
		{
			// The lock is held while instances are created and is released only after every set
			// and wave has been built.
			MonoSingleton<WorldLoader>.GetInstance.AddLoadingLock(this);

			Sets.Clear();

			for(int setIdx = 0; setIdx < StageData.set.Count; setIdx ++)
				yield return StartCoroutine(GenerateSets_IE(StageData.set[setIdx]));

			for(int waveIdx = 0; waveIdx < StageData.wave.Count; waveIdx ++)
				yield return StartCoroutine(GenerateWaves_IE(StageData.wave[waveIdx], Waves));

			MonoSingleton<WorldLoader>.GetInstance.ReleaseLoadingLock(this);
		}

		IsInitialized = true;

		// Enemies are hidden only after the world reports ready, and they stay hidden until
		// ActivateWave enables their wave.
		while(!MonoSingleton<WorldLoader>.GetInstance.IsReady)
			yield return 0;

		// deactivate all enemies
		for(int w = 0; w < Waves.Count; w ++)
		{
			var tmpWave = Waves[w];

			for(int a = 0; a < tmpWave.Actors.Count; a ++)
				tmpWave.Actors[a].gameObject.SetActive(false);
		}

	}

	private IEnumerator GenerateSets_IE(QuestSetModel setData)
	{
		Set newSet = new Set();
		newSet.SetData = setData;
		Sets.Add(newSet);


		yield break;
	}

	private IEnumerator GenerateWaves_IE(WaveModel waveData, List<Wave> waveList)
	{
		var newWave = new Wave();
		newWave.WaveData = waveData;
		// Any boss_flg above zero marks a boss wave, which later makes ActivateWave choose the
		// boss formation.
		newWave.IsBossWave = waveData.boss_flg > 0;

		for(int e = 0; e < waveData.enemy.Count; e ++)
		{
			PlayerCharacterModel stageActorData = waveData.enemy[e];
			// Null entries are skipped, so a wave can hold fewer actors than its enemy list has
			// slots.
			if(stageActorData == null)
				continue;
			
			yield return StartCoroutine(GenerateEnemy(stageActorData, newWave.Actors));
			newWave.ActorDatas.Add(stageActorData);
		}

		waveList.Add(newWave);
	}

	private IEnumerator GenerateEnemy(PlayerCharacterModel stageActorData, List<UnitContainer> targetList)
	{
		var newEnemyContainerObj = Instantiate(ActorContainerPrefab.gameObject) as GameObject;
		// Passing false to SetParent keeps the prefab's local position instead of preserving its
		// world position.
		newEnemyContainerObj.transform.SetParent(ActorHolder, false);

		var newEnemyContainer = newEnemyContainerObj.GetComponent<UnitContainer>();

		// init controller data
		newEnemyContainer.UnitController.Initialize(masterController, stageActorData);

		targetList.Add(newEnemyContainer);

		yield break;
	}
	private void SetEnemyToSpawnPos(ActorContainer actorContainer)
	{
		// The spawn x comes from SpawnPos's x, or 0 without a spawn point, and z is random in [-2,
		// 2]. For example, a SpawnPos x of 8 gives a position such as (8, 0, -1.3).
		float zValue = SpawnPos != null ? SpawnPos.position.x : 0;
		Vector3 pos = Vector3.right * zValue + Vector3.forward * UnityEngine.Random.Range(-ZSpawnPosRange, ZSpawnPosRange);

		// A move controller, when present, warps the actor; otherwise the actor's transform is set
		// directly.
		if(actorContainer.ActorController.MoveController != null)
			actorContainer.ActorController.MoveController.WarpToPosition(pos);
		else
			actorContainer.ActorController.LocalTransform.position = pos;
	}

	public void SetEnemyDead(UnitContainer actorContainer)
	{
		// Only the unit's ActorController object is disabled; the container stays active, and
		// ActivateWave re-enables both.
		actorContainer.ActorController.gameObject.SetActive(false);
	}

	public void SetEnemyDead(UnitController actor)
	{
		// Searches only the current wave for the container whose controller is this actor.
		UnitContainer containerToSetToDead = CurrentEnemies.Find(x => x.ActorController == actor);
		if(containerToSetToDead != null)
			SetEnemyDead(containerToSetToDead);
	}

	public void InitNextSet()
	{
		CurrentSetIndex ++;
		// Wave counting restarts, so InitNextWave must run before CurrentWave is non-null again.
		CurrentWaveIndex = -1;

		IsWaveStarted = false;
	}

	public void InitNextWave()
	{
		++CurrentWaveIndex;

		IsWaveStarted = false;
	}

	public void ActivateWave()
	{
		// Old placement links are cleared first so that no slot keeps pointing at an actor from
		// the previous wave.
		formationController.ClearUnitLinks();

		for(int e = 0; e < CurrentWave.Actors.Count; e ++)
		{
			// Each actor is moved to the spawn area before it is linked to placement slot e and
			// enabled.
			SetEnemyToSpawnPos(CurrentWave.Actors[e]);

			// set to placement
			formationController.LinkUnitToPlacement(e, CurrentWave.Actors[e]);

			// Activate
			CurrentWave.Actors[e].gameObject.SetActive(true);
			CurrentWave.Actors[e].ActorController.gameObject.SetActive(true);
			CurrentWave.Actors[e].ActorController.DeathController.Reset();
		}

		// The deck is rebuilt only after all actors are linked, and the master's max HP is
		// refreshed after the actors are active.
		formationController.RebuildFormationDeck();

		masterController.CharacteristicsController.RefreshMaxHP(true);
		masterController.DeathController.Reset();

		// Listeners are told the units exist before the initial formation is applied.
		masterController.FireUnitGeneratedEvent();

		if(CurrentWave.IsBossWave)
			formationController.SetInitialBossFormation();
		else
			formationController.SetInitialFormation();

		IsWaveStarted = true;
	}

	public bool HasNextWave()
	{
		// With 3 waves, indices -1, 0 and 1 have a next wave, and index 2 does not.
		if(CurrentWaveIndex >= Waves.Count - 1)
			return false;

		return true;
	}

	public bool HasNextSet(bool exSet, int EXSetCount)
	{
		// Unless exSet is true, the last EXSetCount sets are left out. With 5 sets and EXSetCount
		// 2, this is true only while CurrentSetIndex is below 2; with exSet true it stays true
		// below 4.
		if(CurrentSetIndex >= Sets.Count - (exSet ? 0 : EXSetCount) - 1)
			return false;

		return true;
	}
}
