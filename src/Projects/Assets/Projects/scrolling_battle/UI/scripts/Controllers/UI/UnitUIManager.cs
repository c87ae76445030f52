/*
 * Creates one UnitUIController per unit under UnitUIHolder and keeps each created button's
 * interactability in step with the input controller's UI action lock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitUIManager : SimpleSingleton<UnitUIManager>
{
    public MasterPlayerInputController InputController;
    public UnitUIController UnitUIPrefab;
    public Transform UnitUIHolder;
    
    private bool isActionLocked = false;

    private Dictionary<UnitController, UnitUIController> UnitUIForUnits = new Dictionary<UnitController, UnitUIController>();
    private List<UnitUIController> UnitUIControllers = new List<UnitUIController>();

    void Start()
    {
        InputController.OnChangeUIActionLock += this.OnSwitchLockUIAction;
        // Applies the current lock at once, so the state is correct before any lock change fires.
        OnSwitchLockUIAction(InputController.IsUIActionLocked);
    }

    public void CreateUnitUI(UnitController unit)
    {
        if(unit == null)
        {
            return;
        }

        // Registering the unit before starting the coroutine means repeated calls for the same
        // unit create no second UI.
        if(!UnitUIForUnits.ContainsKey(unit))
        {
            UnitUIForUnits.Add(unit, null);
            // The coroutine runs synchronously up to its first yield, so the dictionary already
            // holds the new controller when this returns; the portrait loads afterwards.
            StartCoroutine(CreateUnitUI_IE(unit));
        }
    }

    public UnitUIController GetUnitUIController(UnitController unit)
    {
        UnitUIController controller = null;
        UnitUIForUnits.TryGetValue(unit, out controller);
        return controller;
    }
    
    private bool ShouldBuildUnitUI(UnitController unit)
    {
        return unit.UnitData.skill_id > 0;
    }

    private IEnumerator CreateUnitUI_IE(UnitController unit)
    {
        GameObject newUIObj = GameObject.Instantiate(UnitUIPrefab.gameObject);
        newUIObj.transform.SetParent(UnitUIHolder, false);
        UnitUIController newUI = newUIObj.GetComponent<UnitUIController>();    
        // A new button takes the current lock state, because OnSwitchLockUIAction only updates
        // controllers already in the list.
        newUI.SetActive(!isActionLocked);
        UnitUIControllers.Add(newUI);
        if(UnitUIForUnits.ContainsKey(unit))
        {
            UnitUIForUnits[unit] = newUI;
        }
        else
        {
            UnitUIForUnits.Add(unit, newUI);
        }
        yield return newUI.LoadUnitUI(unit);
        yield break;
    }

    private void OnSwitchLockUIAction(bool lockAction)
    {
        this.isActionLocked = lockAction;
        for(int i=0; i<UnitUIControllers.Count; i++)
        {
            UnitUIControllers[i].SetActive(!isActionLocked);
        }
    }
}
