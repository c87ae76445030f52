/*
 * Runs a battle as a state machine. One coroutine loop copies NextState into CurrentState, raises
 * OnChangePhase, and runs that state's coroutine to completion before it loops again. Each state
 * coroutine picks what follows by calling SetNextState, and a state that leaves NextState
 * unchanged runs again. Control goes from the intro through each set's waves (init, start, battle,
 * exit), then to an EX offer, a win, or a loss with continue offers, then to the result display
 * and a scene load. Outside code ends a wave or the battle through SetWaveSucess, SetWaveFailure
 * and SetBattleCancel, and results are written to the user data model.
 */
using Models;
using System;
using System.Collections;
using System.Collections.Generic;

public class BattlePhaseManager : SimpleSingleton<BattlePhaseManager>
{
    #region States

    /// <summary>
    /// Order matters: IsAfterBattle compares with &gt;= Outro, so every state declared after Outro
    /// counts as after battle. That includes AskForContinue and Continue, even though Continue
    /// leads back to Battle.
    /// </summary>
    public enum States
    {
        Init,

        Intro,

        SetStart,
        WaveInit,
        WaveStart,

        Battle,

        WaveExit,

        WaveTransition,
        WaveSuccess,
        WaveFailure,

        SetEnd,
        SetTransition,

        Outro,
        Win,
        AskForEx,
        AskForContinue,
        Continue,
        Lose,
        CancelBattle,

        DisplayResult,

        End
    }

    /// <summary>
    /// Unknown is the value until a win, loss or cancel is recorded; Outro treats Unknown the same
    /// as Lose.
    /// </summary>
    public enum Results
    {
        Unknown,
        Win,
        Lose,
        CancelBattle,
    }

    /// <summary>
    /// Only BattlePhases changes this, at the start of each phase. NextState is whatever the
    /// running coroutine or an outside call has chosen to run after it.
    /// </summary>
    public BattlePhaseManager.States CurrentState { get; private set; }
    public BattlePhaseManager.States NextState { get; private set; }
    /// <summary>
    /// True only while the Battle phase runs and nothing has scheduled a move away. A SetWave or
    /// cancel call makes it false at once by changing NextState, before the Battle coroutine sees
    /// its flag cleared.
    /// </summary>
    public bool IsInBattle
    {
        get
        {
            return CurrentState == BattlePhaseManager.States.Battle && NextState == BattlePhaseManager.States.Battle;
        }
    }
    public bool IsAfterBattle
    {
        get
        {
            return CurrentState >= BattlePhaseManager.States.Outro;
        }
    }
    public bool IsInEX { get; private set; }
    /// <summary>
    /// Stays at -1 until the player accepts EX. AskForEX then raises it, so the first EX set is 0.
    /// </summary>
    public int CurrentEXSet { get; private set; }
    /// <summary>
    /// Reads the EX set count from the PvP stage model. It is 0 when the PvP container or its stage
    /// model is null, which also stops SetEnd from offering EX.
    /// </summary>
    public int EXSetCount
    {
        get
        {
            if (MonoSingleton<UserDataModel>.GetInstance.PvpContainer != null && MonoSingleton<UserDataModel>.GetInstance.PvpContainer.stageModel != null)
            {
                return MonoSingleton<UserDataModel>.GetInstance.PvpContainer.stageModel.ex_cnt;
            }
            return 0;
        }
    }

    /// <summary>
    /// Turns the wave controller's zero-based index into a one-based one, so internal 0 reads as 1;
    /// CurrentSetIndex does the same for sets.
    /// </summary>
    public int CurrentWaveIndex
    {
        get
        {
            return SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.EnemyWaveController.CurrentWaveIndex + 1;
        }
    }

    public int CurrentSetIndex
    {
        get
        {
            return SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.EnemyWaveController.CurrentSetIndex + 1;
        }
    }

    public QuestSetModel CurrentSet
    {
        get
        {
            return SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.EnemyWaveController.CurrentSet.SetData;
        }
    }

    /// <summary>
    /// WaveResult decides WaveExit's branch. Result decides Outro's branch and the scene that End
    /// loads.
    /// </summary>
    public BattlePhaseManager.Results WaveResult { get; private set; }
    public BattlePhaseManager.Results Result { get; private set; }

    #endregion

    #region Coroutines

    private delegate IEnumerator Coroutine();

    /// <summary>
    /// Maps each state, cast to int, to the coroutine that runs it. Awake fills it and BattlePhases
    /// looks states up in it; a state with no entry would throw there.
    /// </summary>
    private Dictionary<int, Coroutine> StateCoroutines = new Dictionary<int, Coroutine>();

    #endregion

    #region References

    public MasterPlayerController PlayerController;
    public MasterPlayerMoveController PlayerMoveController;
    public BattleBGMController BGMController;
    public BattleResultController BattleResultController;
    public ExDialogController ExDialogController;

    #endregion

    #region Events

    /// <summary>
    /// BattlePhases raises this with the new state just before that state's coroutine starts,
    /// including the first Init.
    /// </summary>
    public event Action<States> OnChangePhase;

    #endregion

    #region Varibales

    /// <summary>
    /// Counts the continues used so far in this battle; Outro compares it with the stage's
    /// continue_cnt.
    /// </summary>
    private int CurrContinueCount;
    /// <summary>
    /// A private flag that the Battle coroutine polls, separate from IsInBattle. Only
    /// SetWaveSucess, SetWaveFailure and SetBattleCancel clear it.
    /// </summary>
    private bool isInBattle;
    /// <summary>
    /// Set by the gem-consume event and by the EX dialog callback. Each ask state clears its flag
    /// before opening the dialog, so an old answer is never reused.
    /// </summary>
    private bool askedForContinue;
    private bool askedForEX;

    #endregion

    #region UnityFuncions

    /// <summary>
    /// All coroutines must be registered before StartCoroutine, because the first loop pass looks
    /// up Init at once. Every state in States is added here, and adding one twice would throw.
    /// NextState is set to Init so the first pass runs Init.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        
        Result = Results.Unknown;

        StateCoroutines.Add((int)States.Init, Init);
        StateCoroutines.Add((int)States.Intro, Intro);
        StateCoroutines.Add((int)States.SetStart, SetStart);
        StateCoroutines.Add((int)States.WaveInit, WaveInit);
        StateCoroutines.Add((int)States.WaveStart, WaveStart);
        StateCoroutines.Add((int)States.Battle, Battle);
        StateCoroutines.Add((int)States.WaveExit, WaveExit);
        StateCoroutines.Add((int)States.WaveTransition, WaveTransition);
        StateCoroutines.Add((int)States.WaveSuccess, WaveSuccess);
        StateCoroutines.Add((int)States.WaveFailure, WaveFailure);
        StateCoroutines.Add((int)States.SetTransition, SetTransition);
        StateCoroutines.Add((int)States.SetEnd, SetEnd);
        StateCoroutines.Add((int)States.Outro, Outro);
        StateCoroutines.Add((int)States.Win, Win);
        StateCoroutines.Add((int)States.AskForContinue, AskForContinue);
        StateCoroutines.Add((int)States.AskForEx, AskForEX);
        StateCoroutines.Add((int)States.Continue, Continue);
        StateCoroutines.Add((int)States.Lose, Lose);
        StateCoroutines.Add((int)States.CancelBattle, CancelBattle);
        StateCoroutines.Add((int)States.DisplayResult, DisplayResult);
        StateCoroutines.Add((int)States.End, End);

        CurrentState = States.Init;

        SetNextState(States.Init);

        StartCoroutine(BattlePhases());
    }

    /// <summary>
    /// The continue handler is attached only while the component is enabled.
    /// </summary>
    private void OnEnable()
    {
        DialogGemConsumeController.OnAskedToContinue += OnAskedForContinue;
    }

    private void OnDisable()
    {
        DialogGemConsumeController.OnAskedToContinue -= OnAskedForContinue;
    }

    #endregion

    #region PrivateMethods

    private void SetNextState(States state)
    {
        NextState = state;
    }
    /// <summary>
    /// Resets EX tracking and locks input, then polls each frame until the world loader is ready
    /// before moving to Intro.
    /// </summary>
    private IEnumerator Init()
    {
        IsInEX = false;
        CurrentEXSet = -1;

        PlayerController.InputController.LockAll();

        while (!MonoSingleton<WorldLoader>.GetInstance.IsReady)
        {
            yield return 0;
        }

        SetNextState(States.Intro);

        yield break;
    }

    private IEnumerator Intro()
    {
        BGMController.PlayNormalBGM();

        SimpleSingleton<CutInManager>.GetInstance.PlayCutIn(CutInManager.CutInTypes.Start);

        while (SimpleSingleton<CutInManager>.GetInstance.IsPlayingCutIn)
        {
            yield return 0;
        }

        SetNextState(States.SetStart);

        // The leader voice plays only when the controller, formation, leader and its UnitData all
        // exist; otherwise it is silently skipped. The same guard is repeated at every voice call
        // below.
        if (null != PlayerController && null != PlayerController.FormationController
            && PlayerController.FormationController.CurrentFormation != null)
        {
            var target_unit = PlayerController.FormationController.CurrentFormation.FormationLeader;
            if (null != target_unit && target_unit.UnitData != null)
            {
                Helper.VoiceHelper.PlayVoice(Helper.VoiceHelper.VoiceIds.BATTLE_START, target_unit.UnitData);
            }
        }

        yield break;
    }

    /// <summary>
    /// Loads the next set first. The set cut-in plays only when there is more than one set, so a
    /// single-set stage goes straight to WaveInit.
    /// </summary>
    private IEnumerator SetStart()
    {
        SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.EnemyWaveController.InitNextSet();

        if (SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.EnemyWaveController.TotalSet > 1)
        {
            SimpleSingleton<CutInManager>.GetInstance.PlayCutIn(CutInManager.CutInTypes.SetStart);

            while (SimpleSingleton<CutInManager>.GetInstance.IsPlayingCutIn)
            {
                yield return 0;
            }
        }

        SetNextState(States.WaveInit);

        yield break;
    }

    /// <summary>
    /// Auto-move stays on while the wave is introduced. A boss wave switches to boss BGM and plays
    /// the boss cut-in with no fixed delay, while other waves wait 1.5 seconds. The wait loop after
    /// that covers any cut-in, including the boss one.
    /// </summary>
    private IEnumerator WaveInit()
    {
        SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.EnemyWaveController.InitNextWave();

        PlayerMoveController.SetAutoMove(true);

        if (SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.EnemyWaveController.CurrentWave.IsBossWave)
        {
            BGMController.PlayBossBGM();

            SimpleSingleton<CutInManager>.GetInstance.PlayCutIn(CutInManager.CutInTypes.WaveBoss);
        }
        else
        {
            yield return new UnityEngine.WaitForSeconds(1.5f);
        }

        while (SimpleSingleton<CutInManager>.GetInstance.IsPlayingCutIn)
        {
            yield return 0;
        }

        PlayerMoveController.SetAutoMove(false);

        SetNextState(States.WaveStart);

        yield break;
    }

    /// <summary>
    /// Activates the wave before its cut-in. A non-boss wave shows the WaveStart cut-in here; a
    /// boss wave, whose cut-in already played in WaveInit, waits 1 second instead.
    /// </summary>
    private IEnumerator WaveStart()
    {
        SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.EnemyWaveController.ActivateWave();

        if (!SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.EnemyWaveController.CurrentWave.IsBossWave)
        {
            SimpleSingleton<CutInManager>.GetInstance.PlayCutIn(CutInManager.CutInTypes.WaveStart);

            while (SimpleSingleton<CutInManager>.GetInstance.IsPlayingCutIn)
            {
                yield return 0;
            }
        }
        else
        {
            yield return new UnityEngine.WaitForSeconds(1.0f);
        }

        SetNextState(States.Battle);

        yield break;
    }

    /// <summary>
    /// Unlocks input and polls until an outside call clears isInBattle. That call also sets
    /// NextState, so this coroutine never sets one. Afterwards input is locked again and the time
    /// scale is returned to TimeManager.DefaultScale.
    /// </summary>
    private IEnumerator Battle()
    {
        isInBattle = true;

        SimpleSingleton<MasterManager>.GetInstance.FastForwardToNextAttack();

        PlayerController.InputController.UnlockAll();

        while (isInBattle)
        {
            yield return 0;
        }

        PlayerController.InputController.LockAll();

        SimpleSingleton<TimeManager>.GetInstance.SetTimeScale(TimeManager.DefaultScale, 0.2f);

        yield break;
    }

    /// <summary>
    /// Runs right after Battle. Only a Win WaveResult counts as success; anything else goes to
    /// WaveFailure and so to a loss.
    /// </summary>
    private IEnumerator WaveExit()
    {
        if (WaveResult == Results.Win)
        {
            SetNextState(States.WaveSuccess);
        }
        else
        {
            SetNextState(States.WaveFailure);
        }
        yield break;
    }

    /// <summary>
    /// Waits 3 seconds before the wave-win cut-in, then asks the wave controller whether the
    /// current set has another wave. If it does, the next state is WaveTransition with the
    /// wave-clear voice; if not, the set ends.
    /// </summary>
    private IEnumerator WaveSuccess()
    {
        yield return new UnityEngine.WaitForSeconds(3.0f);

        SimpleSingleton<CutInManager>.GetInstance.PlayCutIn(CutInManager.CutInTypes.WaveWin);

        while (SimpleSingleton<CutInManager>.GetInstance.IsPlayingCutIn)
        {
            yield return 0;
        }

        var hasNextWave = SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.EnemyWaveController.HasNextWave();

        if (hasNextWave)
        {
            SetNextState(States.WaveTransition);

            if (null != PlayerController && null != PlayerController.FormationController
            && PlayerController.FormationController.CurrentFormation != null)
            {
                var target_unit = PlayerController.FormationController.CurrentFormation.FormationLeader;
                if (null != target_unit && target_unit.UnitData != null)
                {
                    Helper.VoiceHelper.PlayVoice(Helper.VoiceHelper.VoiceIds.BATTLE_WAVE_CLEAR, target_unit.UnitData);
                }
            }
        }
        else
        {
            SetNextState(States.SetEnd);
        }

        yield break;
    }

    /// <summary>
    /// Between waves outside EX, the player self-heals. If the tutorial is not finished, the battle
    /// tutorial is told about it and there is an extra 0.5 second wait. Inside EX there is no heal.
    /// Both paths return to WaveInit, not SetStart, so the set stays the same.
    /// </summary>
    private IEnumerator WaveTransition()
    {
        if (!IsInEX)
        {
            PlayerController.CharacteristicsController.DoSelfHeal();

            yield return new UnityEngine.WaitForSeconds(0.2f);

            if (!SimpleSingleton<TutorialManager>.GetInstance.IsFinished)
            {
                SimpleSingleton<BattleTutorialManager>.GetInstance.ExecutedSelfHeal();

                yield return new UnityEngine.WaitForSeconds(0.5f);
            }
        }

        SetNextState(States.WaveInit);

        yield break;
    }

    /// <summary>
    /// A failed wave loses the battle outright; continues are offered later, in Outro.
    /// </summary>
    private IEnumerator WaveFailure()
    {
        SetLose();

        yield break;
    }

    /// <summary>
    /// HasNextSet gets the EX state and count so the controller can judge whether regular or EX
    /// sets remain. When none remain, EX is offered only outside EX and only with at least one EX
    /// set; otherwise the battle is won. Example: regular sets are done, EXSetCount is 2 and IsInEX
    /// is false, so the next state is AskForEx.
    /// </summary>
    private IEnumerator SetEnd()
    {
        var hasNextSet = SimpleSingleton<MasterManager>.GetInstance.MasterEnemy.EnemyWaveController.HasNextSet(IsInEX, EXSetCount);

        if (hasNextSet)
        {
            SetNextState(States.SetTransition);
        }
        else
        {
            var hasEX = EXSetCount > 0;
            if (!IsInEX && hasEX)
            {
                SetNextState(States.AskForEx);
            }
            else
            {
                SetWin();
            }
        }

        yield break;
    }

    /// <summary>
    /// Fully heals the player between sets and after EX is accepted, then returns to SetStart,
    /// which loads the next set.
    /// </summary>
    private IEnumerator SetTransition()
    {
        PlayerController.CharacteristicsController.DoSelfFullHeal();

        yield return new UnityEngine.WaitForSeconds(0.2f);

        SetNextState(States.SetStart);

        yield break;
    }

    /// <summary>
    /// Win and cancel go straight to their own states. Any other Result, Lose or Unknown, offers a
    /// continue while CurrContinueCount is below continue_cnt. With continue_cnt 2, counts 0 and 1
    /// lead to AskForContinue and a count of 2 leads to Lose.
    /// </summary>
    private IEnumerator Outro()
    {
        if (Result == Results.Win)
        {
            SetNextState(States.Win);
        }
        else if (Result == Results.CancelBattle)
        {
            SetNextState(States.CancelBattle);
        }
        else
        {
            var canUseContinue = CurrContinueCount < MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.stage.continue_cnt;
            if (canUseContinue)
            {
                SetNextState(States.AskForContinue);
            }
            else
            {
                SetNextState(States.Lose);
            }
        }

        yield break;
    }

    private IEnumerator Win()
    {
        BGMController.StopBGM();

        if (null != PlayerController && null != PlayerController.FormationController
            && PlayerController.FormationController.CurrentFormation != null)
        {
            var target_unit = PlayerController.FormationController.CurrentFormation.FormationLeader;
            if (null != target_unit && target_unit.UnitData != null)
            {
                Helper.VoiceHelper.PlayVoice(Helper.VoiceHelper.VoiceIds.BATTLE_WIN, target_unit.UnitData);
            }
        }

        // EXSuccess records whether the win came inside EX, so declining EX wins with it set to
        // false.
        MonoSingleton<UserDataModel>.GetInstance.CurrentBattleResult.Result = CurrentBattleResult.BattleResultTypes.Win;
        MonoSingleton<UserDataModel>.GetInstance.CurrentBattleResult.EXSuccess = IsInEX;

        SimpleSingleton<CutInManager>.GetInstance.PlayCutIn(CutInManager.CutInTypes.Win);

        while (SimpleSingleton<CutInManager>.GetInstance.IsPlayingCutIn)
        {
            yield return 0;
        }

        SetNextState(States.DisplayResult);

        yield break;
    }

    /// <summary>
    /// askedForEX is cleared first and is set only by OnAskedForEX, the dialog's accept callback.
    /// Once the dialog closes, accepting enters EX, raises CurrentEXSet and runs SetTransition.
    /// Closing without accepting wins the battle.
    /// </summary>
    private IEnumerator AskForEX()
    {
        askedForEX = false;

        ExDialogController.Show(MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.ex_reward, OnAskedForEX, null);

        while (ExDialogController.IsOpen)
        {
            yield return 0;
        }

        if (askedForEX)
        {
            IsInEX = true;
            CurrentEXSet++;
            SetNextState(States.SetTransition);
        }
        else
        {
            SetWin();
        }

        yield break;
    }

    /// <summary>
    /// Follows the same pattern with the gem-consume dialog: the static OnAskedToContinue event
    /// sets askedForContinue, which is checked once the dialog closes.
    /// </summary>
    private IEnumerator AskForContinue()
    {
        askedForContinue = false;
        DialogManager.OpenDialog_GemConsume(DialogGemConsumeController.ConsumeGemModes.Continue);

        while (MonoSingleton<DialogManager>.GetInstance.GemConsumeController.IsOpen)
        {
            yield return 0;
        }

        if (askedForContinue)
        {
            SetNextState(States.Continue);
        }
        else
        {
            SetNextState(States.Lose);
        }

        yield break;
    }

    /// <summary>
    /// Respawns the player and goes straight back to Battle, skipping wave setup, so the same wave
    /// resumes. Result keeps its loss value until a later SetWin, SetLose or cancel replaces it.
    /// </summary>
    private IEnumerator Continue()
    {
        CurrContinueCount++;

        PlayerController.DeathController.Respawn();

        SetNextState(States.Battle);

        yield break;
    }

    private IEnumerator Lose()
    {
        BGMController.StopBGM();

        if (null != PlayerController && null != PlayerController.FormationController
            && PlayerController.FormationController.CurrentFormation != null)
        {
            var target_unit = PlayerController.FormationController.CurrentFormation.FormationLeader;
            if (null != target_unit && target_unit.UnitData != null)
            {
                Helper.VoiceHelper.PlayVoice(Helper.VoiceHelper.VoiceIds.BATTLE_LOSE, target_unit.UnitData);
            }
        }

        // Records the loss with EXSuccess false, then waits for the lose cut-in before the results
        // are shown.
        MonoSingleton<UserDataModel>.GetInstance.CurrentBattleResult.Result = CurrentBattleResult.BattleResultTypes.Lose;
        MonoSingleton<UserDataModel>.GetInstance.CurrentBattleResult.EXSuccess = false;
        
        SimpleSingleton<CutInManager>.GetInstance.PlayCutIn(CutInManager.CutInTypes.Lose);

        while (SimpleSingleton<CutInManager>.GetInstance.IsPlayingCutIn)
        {
            yield return 0;
        }

        SetNextState(States.DisplayResult);

        yield break;
    }

    private IEnumerator CancelBattle()
    {
        BGMController.StopBGM();
        
        // Records a Cancel result but reuses the lose cut-in, and plays no leader voice.
        MonoSingleton<UserDataModel>.GetInstance.CurrentBattleResult.Result = CurrentBattleResult.BattleResultTypes.Cancel;
        MonoSingleton<UserDataModel>.GetInstance.CurrentBattleResult.EXSuccess = false;

        SimpleSingleton<CutInManager>.GetInstance.PlayCutIn(CutInManager.CutInTypes.Lose);

        while (SimpleSingleton<CutInManager>.GetInstance.IsPlayingCutIn)
        {
            yield return 0;
        }

        SetNextState(States.DisplayResult);

        yield break;
    }

    private IEnumerator DisplayResult()
    {
        // Polls each frame until mouse button 0 is pressed, then plays the result voice and yields
        // the result controller's process. The phase moves to End only after that process
        // finishes.
        while (!UnityEngine.Input.GetMouseButtonDown(0))
        {
            yield return 0;
        }

        if (null != PlayerController && null != PlayerController.FormationController
            && PlayerController.FormationController.CurrentFormation != null)
        {
            var target_unit = PlayerController.FormationController.CurrentFormation.FormationLeader;
            if (null != target_unit && target_unit.UnitData != null)
            {
                Helper.VoiceHelper.PlayVoice(Helper.VoiceHelper.VoiceIds.BATTLE_RESULT, target_unit.UnitData);
            }
        }

        yield return BattleResultController.LaunchProcess();

        SetNextState(States.End);

        yield break;
    }

    private IEnumerator End()
    {
        BGMController.StopBGM();

        // If the tutorial is unfinished and the battle was not won, BattleScene reloads.
        // Otherwise, if the tutorial manager wants its scene, the current step is marked finished
        // before TutorialScene loads. Every other case loads LoadApiScene.
        if (!SimpleSingleton<TutorialManager>.GetInstance.IsFinished
            && Result != Results.Win)
        {
            WorldLoader.LoadLevel("BattleScene");
        }
        else if (SimpleSingleton<TutorialManager>.GetInstance.ShouldLoadTutorialScene)
        {
            yield return SimpleSingleton<TutorialManager>.GetInstance.SetCurrentStepFinished();

            WorldLoader.LoadLevel("TutorialScene");
        }
        else
        {
            WorldLoader.LoadLevel("LoadApiScene", true);
        }

        yield break;
    }

    #endregion

    #region Coroutines

    private IEnumerator BattlePhases()
    {
        // CurrentState is tested before NextState is copied into it, so End's coroutine still runs
        // once and the loop exits after it. Waiting on each state coroutine means only one phase
        // runs at a time.
        while (CurrentState != States.End)
        {
            CurrentState = NextState;
            if (null != OnChangePhase) OnChangePhase(CurrentState);
            yield return StartCoroutine(StateCoroutines[(int)CurrentState]());
        }
        yield break;
    }

    #endregion

    #region PublicMethods

    /// <summary>
    /// SetEnd and AskForEX call this, and WaveFailure calls SetLose. Both go through Outro, which
    /// turns Result into the final state.
    /// </summary>
    private void SetWin()
    {
        Result = Results.Win;
        SetNextState(States.Outro);
    }

    private void SetLose()
    {
        Result = Results.Lose;
        SetNextState(States.Outro);
    }

    /// <summary>
    /// Can be called in any phase. It clears the battle flag, marks both results as cancel and
    /// schedules Outro, which runs once the current phase coroutine returns.
    /// </summary>
    public void SetBattleCancel()
    {
        isInBattle = false;
        WaveResult = Results.CancelBattle;
        Result = Results.CancelBattle;
        SetNextState(States.Outro);
    }

    /// <summary>
    /// Ends the running Battle phase from outside; WaveResult then decides WaveExit's branch, as it
    /// does in SetWaveFailure.
    /// </summary>
    public void SetWaveSucess()
    {
        isInBattle = false;
        WaveResult = Results.Win;
        SetNextState(States.WaveExit);
    }

    public void SetWaveFailure()
    {
        isInBattle = false;
        WaveResult = Results.Lose;
        SetNextState(States.WaveExit);
    }

    #endregion

    #region EventListener

    private void OnAskedForContinue()
    {
        askedForContinue = true; 
    }

    private void OnAskedForEX()
    {
        // This is the accept callback passed to ExDialogController.Show. It closes the yes/no
        // dialog and records the acceptance that AskForEX reads once the EX dialog is no longer
        // open.
        DialogManager.CloseDialog_YESNO();
        askedForEX = true;
    }

    #endregion
}
