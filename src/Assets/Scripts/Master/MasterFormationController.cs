/*
 * Moves a master's units between formations. It creates one placement transform per position
 * value; each unit is linked to a placement and follows it. Switching formation moves each
 * placement to the grid position its new formation assigns and tells the linked unit that
 * position. Placements must exist before links take effect, and the deck must be built before a
 * formation can be set. A switch raises OnStartFormationSwitch before anything moves and
 * OnFinalizeFormationSwitch once placements are final. An optional timed lerp blocks further
 * switches while it runs.
 */
using Helper;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Assets._Landano.Scripts.Data.Structure;
using Assets._Landano.Scripts.Data.UserData;

[RequireComponent(typeof(MasterController))]
public abstract class MasterFormationController : MonoBehaviour
{
    /// <summary>
    /// Start and end local positions of one placement during a lerped switch.
    /// </summary>
    private class FormationMoveElement
    {
        public Vector3 From = Vector3.zero;
        public Vector3 To = Vector3.zero;
    }

    #region const variables
    /// <summary>
    /// Scales the unit grid offsets, so neighbouring positions end up 1.5 apart, for example
    /// TOP_RIGHT at (1.5, 0, 1.5).
    /// </summary>
    protected const float PositionFactor = 1.5f;
    /// <summary>
    /// Duration of a lerped switch, in seconds of scaled time.
    /// </summary>
    protected const float SwitchTime = 0.2f;
    #endregion

    #region public variables
    public GameObject PlacementObjectPrefab;
    public Transform PlacementObjectHolder;
    public AudioClip FormationChangeSE;
    #endregion
    
    #region protected variables
    protected MasterController masterController;
    #endregion
    
    #region private variables
    /// <summary>
    /// Placement transforms indexed by formation slot, created once by generatePlacements.
    /// </summary>
    protected List<Transform> Placements = new List<Transform>();
    protected UserFormationDeckData _formationDeck = new UserFormationDeckData();
    /// <summary>
    /// -1 means no formation is set yet, and CurrentFormation then returns null.
    /// </summary>
    protected int CurrentFormationIndex = -1;
    /// <summary>
    /// Which unit follows each placement; filled by LinkUnitToPlacement and emptied by
    /// ClearUnitLinks.
    /// </summary>
    protected Dictionary<Transform, UnitContainer> UnitForPlacement = new Dictionary<Transform, UnitContainer>();

    /// <summary>
    /// Reused across switches and grown only when more slots are needed.
    /// </summary>
    private List<FormationMoveElement> MoveElements = new List<FormationMoveElement>();
    #endregion

    public event Action OnStartFormationSwitch;
    public event Action OnFinalizeFormationSwitch;

    /// <summary>
    /// Unit grid with x running left to right and z running bottom to top; y is always 0 and CENTER
    /// is the origin.
    /// </summary>
    public static readonly Dictionary<FormationPlacementData.Positions, Vector3> PositionForPlacements = new Dictionary<FormationPlacementData.Positions, Vector3>()
    {
        { FormationPlacementData.Positions.TOP_LEFT, new Vector3(-1, 0, 1) },
        { FormationPlacementData.Positions.TOP, new Vector3(0, 0, 1) },
        { FormationPlacementData.Positions.TOP_RIGHT, new Vector3(1, 0, 1) },
        { FormationPlacementData.Positions.CENTER_LEFT, new Vector3(-1, 0, 0) },
        { FormationPlacementData.Positions.CENTER, new Vector3(0, 0, 0) },
        { FormationPlacementData.Positions.CENTER_RIGHT, new Vector3(1, 0, 0) },
        { FormationPlacementData.Positions.BOTTOM_LEFT, new Vector3(-1, 0, -1) },
        { FormationPlacementData.Positions.BOTTOM, new Vector3(0, 0, -1) },
        { FormationPlacementData.Positions.BOTTOM_RIGHT, new Vector3(1, 0, -1) },
    };

    /// <summary>
    /// True only while the lerp coroutine runs; canSwitchFormation refuses switches during that
    /// time.
    /// </summary>
    public bool IsSwitching { get; private set; }
    
    protected UserFormationDeckData formationDeck  // 操作可能
    {
        get
        {
            return _formationDeck;
        }
    }

    public FormationData CurrentFormation
    {
        get
        {
            // Out-of-range indexes, including the unset value -1, yield null rather than throwing.
            if (CurrentFormationIndex >= 0 && CurrentFormationIndex < formationDeck.FormationDatas.Count)
            {
                return formationDeck.FormationDatas[CurrentFormationIndex];
            }

            return null;
        }
    }

    protected virtual void Awake()
    {
        masterController = GetComponent<MasterController>();
    }

    public virtual void InitializeFormationController()
    {
        generatePlacements();
    }

    public virtual void RebuildFormationDeck()
    {
        _formationDeck.Build(masterController.Units);
        // Resetting to -1 means the next SetFormation for any valid index counts as a change.
        CurrentFormationIndex = -1;
    }

    void generatePlacements()
    {
        Placements.Clear();

        // One placement per enum value, each named with the instance name plus its index.
        for (int i = 0; i < Enum.GetValues(typeof(FormationPlacementData.Positions)).Length; i++)
        {
            GameObject gojb = GameObject.Instantiate(PlacementObjectPrefab);
            gojb.name = string.Format("{0}_{1}", gojb.name, i);
            gojb.transform.SetParent(PlacementObjectHolder, false);
            // Placements stay inactive until a unit is linked to them.
            gojb.gameObject.SetActive(false);
            Placements.Add(gojb.transform);
        }
    }

    public void ClearUnitLinks()
    {
        UnitForPlacement.Clear();

        // Placements are kept and only deactivated, so they can be relinked without being
        // recreated.
        for (int i = 0; i < Placements.Count; i++)
        {
            Placements[i].gameObject.SetActive(false);
        }
    }

    public void LinkUnitToPlacement(int placementIndex, UnitContainer unitContainer)
    {
        // Indexes past the created placements are ignored.
        if (placementIndex >= Placements.Count)
        {
            return;
        }

        Placements[placementIndex].gameObject.SetActive(true);
        // The unit is pointed at the placement transform; linking again to the same placement
        // replaces the previous unit.
        unitContainer.UnitController.SetPlacementTarget(Placements[placementIndex]);
        if (UnitForPlacement.ContainsKey(Placements[placementIndex]))
        {
            UnitForPlacement[Placements[placementIndex]] = unitContainer;
        }
        else
        {
            UnitForPlacement.Add(Placements[placementIndex], unitContainer);
        }
    }

    public void SetInitialFormation(int formationIdx)  // 操作可能
    {
        SetFormation(formationIdx, false, true);
    }

    public void SetInitialFormation()  // 操作可能
    {
        // FindIndex returns -1 when no leader has a positive formation_id, and Max turns that into
        // 0.
        int initIdx = formationDeck.FormationDatas.FindIndex(x => { return x.FormationLeader.UnitData.formation_id > 0; });
        initIdx = Mathf.Max(initIdx, 0);

        SetInitialFormation(initIdx);
    }

    public void SetRandomFormation() // 操作可能
    {
        // The integer Range excludes its upper bound. A pick equal to the current index steps to
        // the next one and wraps to 0, so with two or more formations a different one is chosen.
        // With a single formation the pick stays the same and is rejected.
        int nextIndex = UnityEngine.Random.Range(0, formationDeck.FormationDatas.Count);
        if (nextIndex == CurrentFormationIndex)
        {
            nextIndex += 1;
            if (nextIndex >= formationDeck.FormationDatas.Count)
            {
                nextIndex = 0;
            }
        }
        SetFormation(nextIndex, false,false);
    }

    public void SetNextFormation() // 操作可能
    {
        // Steps down one index, wrapping from 0, or from the unset -1, to the last formation.
        int nextIndex = CurrentFormationIndex - 1;
        if (nextIndex < 0)
        {
            nextIndex = formationDeck.FormationDatas.Count - 1;
        }
        SetFormation(nextIndex, false, false);
    }

    public void SetPreviousFormation() // 操作可能
    {
        // Steps up one index, wrapping past the end to 0; from the unset -1 it goes to 0.
        int nextIndex = CurrentFormationIndex + 1;
        if (nextIndex >= formationDeck.FormationDatas.Count)
        {
            nextIndex = 0;
        }
        SetFormation(nextIndex, false, false);
    }

    public void SetFormation(int formationIndex)  // 操作可能
    {
        SetFormation(formationIndex, false,false);
    }

    protected virtual bool canSwitchFormation(int formationIndex)
    {
        // Rejects the current formation, a switch already in progress, and any index outside the
        // deck.
        if (formationIndex == CurrentFormationIndex)
        {
            return false;
        }
        if(IsSwitching)
        {
            return false;
        }
        if(formationDeck == null)
        {
            return false;
        }
        if(formationIndex < 0 || formationIndex >= formationDeck.FormationDatas.Count)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Hook for subclasses, called after the checks pass but before any state changes, so
    /// CurrentFormationIndex still holds the old index here.
    /// </summary>
    protected virtual void onSetFormation(int formationIndex)
    {
        
    }

    public void SetFormation(int formationIndex, bool useLerp, bool isInitFormation)
    {
        if (!canSwitchFormation(formationIndex))
        {
            return;
        }

        //初期配置時はSEを鳴らさない
        if (!isInitFormation && FormationChangeSE != null)
        {
            SoundManager.PlaySE(FormationChangeSE);
        }

        // Runs before OnStartFormationSwitch, so subclass state is updated before listeners such
        // as the HP-ratio saver react.
        onSetFormation(formationIndex);

        if (OnStartFormationSwitch != null)
        {
            OnStartFormationSwitch.Invoke();
        }

        if (useLerp)
        {
            StartCoroutine(FormationSwitch_IE(formationIndex));
        }
        else
        {
            FormationSwitch(formationIndex);
        }
    }

    /// <summary>
    /// Moves the slot whose number equals the formation index to 0 and shifts the lower slots up by
    /// one; higher slots stay where they are. Example with formation 2: slot 2 becomes 0, 0 becomes
    /// 1, 1 becomes 2, and 3 stays 3. With formation 0 nothing changes.
    /// </summary>
    public static int GetCorrectedPlacementIndex(int formationIndex, int placementIndex)
    {
        if (placementIndex == formationIndex)
        {
            placementIndex = 0;
        }
        else if (formationIndex > 0 && placementIndex < formationIndex)
        {
            placementIndex++;
        }

        return placementIndex;
    }

    FormationPlacementData.Positions GetPlacementForIndex(int formationIndex, int placementIndex)
    {
        FormationPlacementData.Positions ret = FormationPlacementData.Positions.CENTER;

        FormationData formationData = formationDeck.FormationDatas[formationIndex];
        // A null formation entry falls back to CENTER.
        if (formationData != null)
        {
            placementIndex = GetCorrectedPlacementIndex(formationIndex, placementIndex);

            ret = formationData.FormationPlacements[placementIndex].Placement;
        }

        return ret;
    }

    Vector3 GetPositionForIndex(int formationIndex, int placementIndex)
    {
        FormationPlacementData.Positions placement = GetPlacementForIndex(formationIndex, placementIndex);


        return GetPositionForPlacement(placement);
    }

    Vector3 GetPositionForPlacement(FormationPlacementData.Positions placement)
    {
        Vector3 ret = Vector3.zero;
        // An unknown position leaves the zero vector, so it stays at the origin after scaling.
        PositionForPlacements.TryGetValue(placement, out ret);
 
        ret *= PositionFactor;

        return ret;
    }

    void FormationSwitch(int targetFormation)
    {
        // The index is set first so that CurrentFormation below refers to the target formation.
        CurrentFormationIndex = targetFormation;

        // Only as many slots as both the placements and the formation provide are updated.
        for (int i = 0; i < Placements.Count && i < CurrentFormation.FormationPlacements.Count; i++)
        {
            FormationPlacementData.Positions placement = GetPlacementForIndex(targetFormation, i);
            Placements[i].localPosition = GetPositionForPlacement(placement);

            UnitContainer unit = null;
            bool hadUnitAtPlacement = UnitForPlacement.TryGetValue(Placements[i], out unit);
            // Each linked unit learns its new position; placements without a unit are still moved.
            if(hadUnitAtPlacement && unit != null)
            {
                unit.UnitController.SetPlacement(placement);
            }
        }

        if(OnFinalizeFormationSwitch != null)
        {
            OnFinalizeFormationSwitch.Invoke();
        }

        //フォーメーションがセットされたらリーダーが発話
        if (CurrentFormation != null)
        {
            UnitController leader = CurrentFormation.FormationLeader; 
            if (null != leader && null != leader.UnitData)
            {
                //フォーメーション変更ボイス
                VoiceHelper.PlayVoice(VoiceHelper.VoiceIds.BATTLE_CHANGE_FORMATION, leader.UnitData);
            }
        }
    }

    IEnumerator FormationSwitch_IE(int targetFormation)
    {
        IsSwitching = true;

        // CurrentFormation is still the old formation at this point, so From uses the old layout
        // and To uses the target layout.
        for(int i = 0; i < Placements.Count && i < CurrentFormation.FormationPlacements.Count; i++)
        {
            while(i >= MoveElements.Count)
            {
                MoveElements.Add(new FormationMoveElement());
            }
            MoveElements[i].From = GetPositionForIndex(CurrentFormationIndex, i);
            MoveElements[i].To = GetPositionForIndex(targetFormation, i);
        }

        float timer = 0;
        // On the last frame the ratio can exceed 1, but Vector3.Lerp clamps it, so placements do
        // not overshoot.
        while(timer < SwitchTime)
        {
            timer += Time.deltaTime;
            
            for (int i = 0; i < Placements.Count && i < CurrentFormation.FormationPlacements.Count; i++)
            {
                Placements[i].localPosition = Vector3.Lerp(MoveElements[i].From, MoveElements[i].To, timer/SwitchTime);
            }

            // Yielding 0 waits one frame before the next step.
            yield return 0;
        }

        // Snaps to the exact layout, informs the units and raises the finalize event; IsSwitching
        // is still true while that event runs.
        FormationSwitch(targetFormation);

        CurrentFormationIndex = targetFormation;

        IsSwitching = false;
    }
}
