/*
 * Plays all battle cut-ins. Phase cut-ins are picked by CutInTypes from controllers assigned in
 * the inspector. Skill cut-ins are instantiated once per unit from a prefab and kept in a
 * dictionary. Every play goes through PlayCutIn_IE, which keeps counters so other systems can poll
 * IsPlayingCutIn and IsPlayingSkillCutIn. A unit's skill cut-in must be loaded with LoadSkillCutIn
 * before PlaySkillCutIn can show it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CutInManager : SimpleSingleton<CutInManager>
{
    public enum CutInTypes
    {
        Start,
        SetStart,
        WaveInit,
        WaveStart,
        WaveWin,
        WaveBoss,
        Win,
        Lose,
        FormationSwitch
    }

    /// <summary>
    /// Counts cut-ins currently inside PlayCutIn_IE. Skill cut-ins are counted here and in the next
    /// field, so IsPlayingCutIn is also true during a skill cut-in.
    /// </summary>
    private int _currentlyPlayingCutIns = 0;
    private int _currentlyPlayingSkillCurIns = 0;

    public bool IsPlayingCutIn
    {
        get
        {
            return _currentlyPlayingCutIns > 0;
        }
    }

    public bool IsPlayingSkillCutIn
    {
        get
        {
            return _currentlyPlayingSkillCurIns > 0;
        }
    }

    public AGenericCutInController StartCutIn;
    public AGenericCutInController WaveInitCutIn;
    public AGenericCutInController WaveStartCutIn;
    public AGenericCutInController SetStartCutIn;
    public AGenericCutInController WaveBossCutIn;
    public AGenericCutInController WaveWinCutIn;
    public AGenericCutInController WinCutIn;
    public AGenericCutInController LoseCutIn;
    public AGenericCutInController FormationSwitchCutIn;
    public SkillAnimationController SkillAnimController;

    public SkillCutInController SkillCutInPrefab;
    public Transform SkillCutInHolder;

    private Dictionary<UnitController, SkillCutInController> SkillCutIns = new Dictionary<UnitController, SkillCutInController>();

    public void LoadSkillCutIn(UnitController unit)
    {
        // A null placeholder is added before the coroutine starts, so a second call for the same
        // unit creates no second instance.
        if(!SkillCutIns.ContainsKey(unit))
        {
            SkillCutIns.Add(unit, null);
            StartCoroutine(LoadSkillCutIn_IE(unit));
        }
    }

    private IEnumerator LoadSkillCutIn_IE(UnitController unit)
    {
        // The instance is stored before the first yield, so the dictionary entry is filled in the
        // same frame LoadSkillCutIn is called.
        GameObject newCutInObj = GameObject.Instantiate(SkillCutInPrefab.gameObject);
        newCutInObj.transform.SetParent(SkillCutInHolder, false);

        SkillCutInController newCutIn = newCutInObj.GetComponent<SkillCutInController>();

        // The placeholder from LoadSkillCutIn is normally present; the else branch adds the entry
        // if it is missing.
        if (SkillCutIns.ContainsKey(unit))
        {
            SkillCutIns[unit] = newCutIn;
        }
        else
        {
            SkillCutIns.Add(unit, newCutIn);
        }

        yield return newCutIn.LoadCutIn(unit);

        // The cut-in stays hidden after loading; LaunchAnimation reactivates it when it is played.
        newCutIn.gameObject.SetActive(false);
        
        yield break;
    }

    #region Base CutIn
    /// <summary>
    /// Returns null for any value without a case and for an unassigned field; PlayCutIn then plays
    /// nothing.
    /// </summary>
    private AGenericCutInController GetCutInForType(CutInTypes type)
    {
        switch(type)
        {
            case CutInTypes.Start:
                return StartCutIn;
            case CutInTypes.SetStart:
                return SetStartCutIn;
            case CutInTypes.WaveInit:
                return WaveInitCutIn;
            case CutInTypes.WaveStart:
                return WaveStartCutIn;
            case CutInTypes.WaveWin:
                return WaveWinCutIn;
            case CutInTypes.Win:
                return WinCutIn;
            case CutInTypes.Lose:
                return LoseCutIn;
            case CutInTypes.WaveBoss:
                return WaveBossCutIn;
            case CutInTypes.FormationSwitch:
                return FormationSwitchCutIn;
            default:
                return null;
        }
    }
    /// <summary>
    /// Callers can yield on the returned Coroutine to wait for the cut-in to end. It returns null
    /// when no controller is assigned for the type.
    /// </summary>
    public Coroutine PlayCutIn(CutInTypes cutInType)
    {
        AGenericCutInController cutIn = GetCutInForType(cutInType);
        if(cutIn != null)
        {
            return StartCoroutine(PlayCutIn_IE(cutIn, false));
        }
        return null;
    }

    /// <summary>
    /// Plays nothing and returns null if the unit was never loaded or its entry is still the null
    /// placeholder.
    /// </summary>
    public Coroutine PlaySkillCutIn(UnitController unit)
    {
        SkillCutInController cutIn = null;
        bool result = SkillCutIns.TryGetValue(unit, out cutIn);
        if (result && cutIn != null)
        {
            return StartCoroutine(PlayCutIn_IE(cutIn, true));
        }
        return null;
    }

    /// <summary>
    /// Counters rise before and fall after the launched animation. If LaunchAnimation returns null
    /// because the controller is already playing, yielding null waits one frame, so the counters
    /// drop right after.
    /// </summary>
    private IEnumerator PlayCutIn_IE(AGenericCutInController cutIn, bool isSkillCutIn)
    {
        _currentlyPlayingCutIns++;
        if(isSkillCutIn)
        {
            _currentlyPlayingSkillCurIns++;
        }

        yield return cutIn.LaunchAnimation();

        if (isSkillCutIn)
        {
            _currentlyPlayingSkillCurIns--;
        }
        _currentlyPlayingCutIns--;
    }
    #endregion
}
