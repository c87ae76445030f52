/*
 * Watches for the end of a battle wave. It stays disabled until BattlePhaseManager announces the
 * Battle phase. Then, each frame, it reports success once the enemy is dead or failure once the
 * player is dead. After reporting, it disables itself, so one result is sent per entry into
 * Battle.
 */
using UnityEngine;

public class EndGameWatcher : SimpleSingleton<EndGameWatcher> {

    private bool CheckEndGame; 

    public MasterPlayerController PlayerController;
    public MasterEnemyController EnemyController;

    void Start ()
    {
        CheckEndGame = false;
        // Disabled so Update does not run before the first Battle phase change.
        enabled = false;
        BattlePhaseManager.GetInstance.OnChangePhase += OnPhaseChange;
    }

    void onEnterBattle()
    {
        CheckEndGame = true;
        enabled = true;
    }

    bool checkWin()
    {
        if (EnemyController.DeathController.IsDead)
        {
            return true;
        }
        return false;
    }

    bool checkLose()
    {
        if (PlayerController.DeathController.IsDead)
        {
            return true;
        }
        return false;
    }

    void endGame()
    {
        // Turning off both the component and the flag stops further checks. The outcome is
        // therefore reported only once until the next Battle phase.
        enabled = false;
        CheckEndGame = false;
    }

    void setWin()
    {
        endGame();
        BattlePhaseManager.GetInstance.SetWaveSucess();
    }

    void setLose()
    {
        endGame();
        BattlePhaseManager.GetInstance.SetWaveFailure();
    }

    void OnPhaseChange(BattlePhaseManager.States newPhase){
        if(newPhase == BattlePhaseManager.States.Battle){
            onEnterBattle();
        }
    }

    void Update()
    {
        if (BattlePhaseManager.GetInstance.IsInBattle && CheckEndGame)
        {
            // Win is tested first, so if both sides are dead in the same frame the wave counts as
            // a success.
            if (checkWin()) setWin();
            else if (checkLose()) setLose();
        }
    }
}
