/*
 * Drives the character strengthening screen. The player picks a base character from
 * CharacterListMenu, then materials from MaterialListMenu, and the "character/combine" endpoint is
 * called first with simulate true to get the price and a stat preview, then with simulate false to
 * apply the combine. List-menu handlers are attached when a list opens and detached in its exit
 * callback, while the API and details-dialog handlers live for the component's enabled period.
 * IsWaitingForAPI is shared by the sending coroutine and OnApiResult, so only one combine request
 * is pending at a time. A real combine updates local user data, charges coins, plays the combine
 * and result animations and reopens base selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;

public class CharacterStrengthen : MenuEntry
{
    public Button Validate = null;
    public Button MaterialButton = null;
    public Text PriceText = null;
    public Text HaveCoins = null;

    public CombineAnimationController AnimController = null;
    public CombineResultAnimationController ResultAnimController = null;
    public CharacterGetAnimationController CharaGetAnimController = null;

    public Color CanPayPriceColor = Color.black;
    public Color CanNotPayPriceColor = Color.red;

    public GameObject NextParameterFrame = null;

    public BaseMemberEntry BaseEntry = null;
    public CombineParameterEntry BaseParamEntry = null;
    public CombineParameterEntry ResultEntry = null;
    public BaseMemberEntry ResultBase = null;

    public CharacterListMenu CharacterListMenu = null;
    public MaterialListMenu MaterialListMenu = null;

    /// <summary>
    /// Fixed display slots for the chosen materials; slot i shows Materials[i], and Materials may
    /// hold fewer entries than there are slots.
    /// </summary>
    public List<CharacterEntry> MaterialEntries = new List<CharacterEntry>();
    /// <summary>
    /// Materials selected for the current Base; filled when MaterialListMenu is validated and
    /// pruned when the details dialog closes.
    /// </summary>
    private List<Models.PlayerCharacterModel> Materials = new List<Models.PlayerCharacterModel>();

    private Models.PlayerCharacterModel Base = null;

    /// <summary>
    /// Coin cost from the last simulation response; reset to 0 whenever the materials are cleared.
    /// </summary>
    private int CombinePrice = 0;

    /// <summary>
    /// Guards OnEnable so its subscriptions run once per enable cycle; OnDisable resets it.
    /// </summary>
    private bool _isEnabled = false;

    /// <summary>
    /// Set by SendToAPI_IE and cleared in OnApiResult; while it is true, LaunchCombine ignores new
    /// requests and the loading dialog stays open.
    /// </summary>
    private bool IsWaitingForAPI = false;


    private void OnEnable()
    {
        if (!_isEnabled)
        {
            _isEnabled = true;

            // Removing before adding leaves exactly one subscription even if the handler was
            // already attached.
            MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
            MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;

            MonoSingleton<DialogManager>.GetInstance.CharacterDetailsController.OnClose -= OnClose_DetailsDialog;
            MonoSingleton<DialogManager>.GetInstance.CharacterDetailsController.OnClose += OnClose_DetailsDialog;


            // Tapping any material slot opens the material list; the same remove-then-add pattern
            // keeps one handler per slot.
            for (int i = 0; i < MaterialEntries.Count; i++)
            {
                MaterialEntries[i].OnTapped -= OnTap_MaterialButton;
                MaterialEntries[i].OnTapped += OnTap_MaterialButton;
            }
        }
    }

    private void OnDisable()
    {
        _isEnabled = false;

        // Checks that each manager still exists before unsubscribing, so disabling does not touch
        // a missing singleton.
        if (ASingleton<NetApiManager>.HasInstance())
        {
            MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
        }

        if (ASingleton<DialogManager>.HasInstance())
        {
            MonoSingleton<DialogManager>.GetInstance.CharacterDetailsController.OnClose -= OnClose_DetailsDialog;
        }

        // Disabling drops the base and every material selection.
        Clear();
    }

    public override void OnActivate()
    {
        base.OnActivate();

        // Each activation starts with no base and no materials.
        Clear();
    }

    /// <summary>
    /// Open the base selection
    /// </summary>
    public void OpenCombineMenu()
    {
        SelectBase();
    }

    private void OnClose_DetailsDialog()
    {
        // Once the details dialog closes, any material whose CanBeUsedAsMaterial is now false is
        // dropped and the slots are redrawn. Example: 3 materials, one no longer usable, gives
        // removedCount 1 and a new simulation with the remaining 2.
        int removedCount = Materials.RemoveAll(x => !x.CanBeUsedAsMaterial);

        RefreshMaterialEntries();


        if (removedCount > 0)
        {
            // LaunchCombine does nothing if no materials are left, so the old price and preview
            // stay until something else clears them.
            LaunchCombine(true);
        }
    }

    public void Clear()
    {
        // With Base null, the RefreshButtons call at the end of ClearMaterials disables Validate,
        // the material button and every material slot.
        Base = null;
        BaseEntry.Clear();
        BaseParamEntry.Clear();
        ResultBase.Clear();

        ClearMaterials();
    }

    public void ClearMaterials()
    {
        // Also clears the list menu's own selection, so the next opening of MaterialListMenu
        // starts empty.
        MaterialListMenu.ClearSelection();
        Materials.Clear();

        for (int i = 0; i < MaterialEntries.Count; i++)
        {
            // Empty slots show their background Image; RefreshMaterialEntries turns it off on
            // filled slots.
            MaterialEntries[i].GetComponent<Image>().enabled = true;
            MaterialEntries[i].Clear();
        }

        NextParameterFrame.SetActive(false);

        CombinePrice = 0;

        RefreshButtons();
    }

    private void SelectBase()
    {
        Open_BaseListMenu();
    }



    private void Open_BaseListMenu()
    {
        // Each open adds these three handlers and OnExit_BaseListMenu removes them, so opens and
        // exits must pair up for each handler to fire once per event.
        CharacterListMenu.OnInitEntry += OnInit_BaseEntries;
        CharacterListMenu.OnTappedEntry += OnTapped_BaseEntry;
        CharacterListMenu.OnExitMenu += OnExit_BaseListMenu;

        // If this screen is showing, the list replaces it with the Dummy transition; otherwise the
        // list opens over the current menu with the Alpha transition.
        if (SimpleSingleton<MenuManager>.GetInstance.IsMenuOpen(this))
        {
            SimpleSingleton<MenuManager>.GetInstance.ReplaceMenu(CharacterListMenu, TransitionContainer.Transitions.Dummy);
        }
        else
        {
            SimpleSingleton<MenuManager>.GetInstance.OpenMenu(CharacterListMenu, TransitionContainer.Transitions.Alpha);
        }
    }

    private void OnExit_BaseListMenu()
    {
        CharacterListMenu.OnInitEntry -= OnInit_BaseEntries;
        CharacterListMenu.OnTappedEntry -= OnTapped_BaseEntry;
        CharacterListMenu.OnExitMenu -= OnExit_BaseListMenu;
    }

    private void OnInit_BaseEntries(CharacterEntry entry)
    {
        // Locks a character only when level (IsMaxLevel), skill_level and luck are all at their
        // maximum; if any one is below its max the entry stays selectable. Entries with null data
        // are skipped.
        if (entry.EntryData != null && entry.EntryData.IsMaxLevel && entry.EntryData.skill_level == entry.EntryData.skill_max_level && entry.EntryData.luck == entry.EntryData.max_luck)
        {
            entry.SetLocked(CharacterEntry.LockStyles.Generic);
        }
    }

    private System.Collections.IEnumerator OpenMenu(ADataEntry<Models.PlayerCharacterModel> baseEntry)
    {
        // While the tutorial is unfinished it waits exactly one frame before closing the list.
        if (!TutorialManager.GetInstance.IsFinished)
        {
            yield return 0;
        }

        SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Dummy);


        // Reopens this screen only if it is not already open, e.g. after the list replaced it.
        if (!SimpleSingleton<MenuManager>.GetInstance.IsMenuOpen(this))
        {
            SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this, TransitionContainer.Transitions.Dummy);
        }

        Base = baseEntry.EntryData;

        RefreshBaseParameters();
    }


    private void OnTapped_BaseEntry(ADataEntry<Models.PlayerCharacterModel> baseEntry)
    {
        // Runs on MenuManager's coroutine host, so it does not depend on this component being
        // active when the base list has replaced the screen.
        SimpleSingleton<MenuManager>.GetInstance.StartCoroutine(OpenMenu(baseEntry));
    }

    private void RefreshBaseParameters()
    {
        BaseEntry.Init(Base);
        BaseParamEntry.Init(Base);
        ResultBase.Init(Base);
        ResultEntry.Init(Base);

        // Drops materials picked for an earlier base and hides the preview frame, since any price
        // or preview they produced belonged to that base.
        ClearMaterials();

        RefreshButtons();
    }

    private bool CanPayCombination()
    {
        return CombinePrice <= MonoSingleton<UserDataModel>.GetInstance.userItems.GetCoins();
    }

    private void RefreshButtons()
    {
        // Validate needs a base, at least one material and enough coins, while the material slots
        // only need a base. Example: base set, 2 materials, price 500, 300 coins gives the price
        // in CanNotPayPriceColor and Validate disabled.
        PriceText.text = CombinePrice.ToString();
        PriceText.color = CanPayCombination() ? CanPayPriceColor : CanNotPayPriceColor;

        HaveCoins.text = MonoSingleton<UserDataModel>.GetInstance.userItems.GetCoins().ToString();

        Validate.interactable = (Base != null && Materials.Count > 0 && CanPayCombination());
        MaterialButton.interactable = (Base != null);

        for (int i = 0; i < MaterialEntries.Count; i++)
        {
            MaterialEntries[i].Button.interactable = MaterialButton.interactable;
        }

        // The preview frame shows only with a base and materials; DisplaySimulationResult also
        // shows it when a simulation result arrives.
        NextParameterFrame.gameObject.SetActive(Base != null && Materials.Count > 0);
    }

    private void DisplaySimulationResult(Models.PlayerCharacterModel newModel)
    {
        // Colours each previewed stat against the current Base.
        ResultEntry.InitAndCompareTo(newModel, Base);

        NextParameterFrame.gameObject.SetActive(true);
    }

    /// <summary>
    /// Materials
    /// </summary>
    private void Open_MaterialListMenu()
    {
        MaterialListMenu.OnTapped_Validate += OnValidate_Materials;
        MaterialListMenu.OnExitMenu += OnExit_MaterialListMenu;

        SimpleSingleton<MenuManager>.GetInstance.OpenMenu(MaterialListMenu, TransitionContainer.Transitions.Alpha);
    }

    private void OnExit_MaterialListMenu()
    {
        MaterialListMenu.OnTapped_Validate -= OnValidate_Materials;
        MaterialListMenu.OnExitMenu -= OnExit_MaterialListMenu;
    }

    private void SelectMaterials()
    {
        // Passing Base lets the list lock the base character so it cannot be picked as its own
        // material.
        MaterialListMenu.SetCurrentBase(Base);

        Open_MaterialListMenu();
    }

    private void OnValidate_Materials(List<ADataEntry<Models.PlayerCharacterModel>> entries)
    {
        SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);

        // Compares the new selection with Materials by count, then by reference membership; only a
        // difference starts a new simulation. Example: old [A,B] and new [B,A] have the same count
        // and both are found, so no API call is made and the slots are only redrawn.
        bool updateMaterials = (entries.Count != Materials.Count);

        if (!updateMaterials)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                if (!Materials.Exists(x => x == entries[i].EntryData))
                {
                    updateMaterials = true;
                    break;
                }
            }
        }

        if (updateMaterials)
        {
            Materials.Clear();

            for (int i = 0; i < entries.Count; i++)
            {
                // Null or unusable entries are skipped, so Materials can end up shorter than the
                // selection.
                if (entries[i].EntryData != null && entries[i].EntryData.CanBeUsedAsMaterial)
                {
                    Materials.Add(entries[i].EntryData);
                }
            }

            LaunchCombine(true);
        }

        RefreshMaterialEntries();
    }

    private void RefreshMaterialEntries()
    {
        for (int i = 0; i < MaterialEntries.Count; i++)
        {
            // A filled slot hides the favorite and new badges and turns off its background Image;
            // slots past the end of Materials, or holding an unusable model, are cleared and get
            // their Image back.
            if (i < Materials.Count && Materials[i] != null && Materials[i].CanBeUsedAsMaterial)
            {
                MaterialEntries[i].Init(Materials[i]);
                MaterialEntries[i].FavoriteVisual.SetActive(false);
                MaterialEntries[i].NewVisual.SetActive(false);
                MaterialEntries[i].GetComponent<Image>().enabled = false;
            }
            else
            {
                MaterialEntries[i].GetComponent<Image>().enabled = true;
                MaterialEntries[i].Clear();
            }
        }
    }

    private void OnTap_MaterialButton(ADataEntry<Models.PlayerCharacterModel> entry)
    {
        SelectMaterials();
    }

    public void OnTap_Base()
    {
        SelectBase();
    }

    public void OnLongPress_Base()
    {
        // Long press opens the details dialog for the base; closing it runs OnClose_DetailsDialog.
        if (Base != null)
        {
            DialogManager.OpenDialog_CharacterDetails(Base);
        }
    }

    public void OnTap_Materials()
    {
        SelectMaterials();
    }

    /// <summary>
    /// Validation Actions
    /// </summary>
    public void OnTap_Exit()
    {
        // Exit goes back to base selection instead of leaving the screen.
        OpenCombineMenu();
    }


    public void OnTap_Validate()
    {
        // A yes on the confirmation leads to RareCaution; the voice plays as soon as the dialog
        // opens.
        DialogManager.OpenDialog_YESNO(Localization.Get("Strengthen_Confirm"), RareCaution, DialogManager.CloseDialog_YESNO);

        Helper.VoiceHelper.VoiceIds voiceId = Helper.VoiceHelper.VoiceIds.SELL_COMFIRM;
        Helper.VoiceHelper.PlayVoice(voiceId, Base);
    }

    private void RareCaution()
    {
        bool showRareCaution = false;
        // If any material has rarity_id 3 or higher, a second warning listing the materials
        // appears before combining; otherwise the combine starts at once. Example: rarities [1,3]
        // show the warning.
        foreach (Models.PlayerCharacterModel model in Materials)
        {
            if (model.rarity_id >= 3)
            {
                showRareCaution = true;
                break;
            }
        }

        if (showRareCaution)
        {
            DialogManager.OpenDialog_RareCaution(Localization.Get("Rare_Caution_Text"), ReallyValidate, DialogManager.CloseDialog_RareCautionWithYESNO, Materials);
        }
        else
        {
            ReallyValidate();
        }
    }

    private void ReallyValidate()
    {
        // Clears the base held by MaterialListMenu before the real combine request is sent.
        MaterialListMenu.SetCurrentBase(null);

        LaunchCombine(false);

        DialogManager.CloseDialog_RareCautionWithYESNO();
    }

    private void LaunchCombine(bool simulate)
    {
        // simulate true asks only for the price and a preview; false applies the combine. A
        // request is dropped while another is pending or when the base or materials are missing.
        if (!IsWaitingForAPI)
        {
            if (Base != null && Materials.Count > 0)
            {
                StartCoroutine(SendToAPI_IE(simulate));
            }
        }
    }

    private System.Collections.IEnumerator SendToAPI_IE(bool simulate)
    {
        DialogManager.OpenDialog_Loading();

        IsWaitingForAPI = true;


        // The payload carries the base id, the material ids and the simulate flag. OnApiResult
        // reads simulate and material back from the response data, not from local state.
        ArrayList ids = new ArrayList();
        for (int i = 0; i < Materials.Count; i++)
        {
            ids.Add(Materials[i].id);
        }

        Hashtable data = new Hashtable();
        data.Add("id", Base.id);
        data.Add("material", ids);
        data.Add("simulate", simulate);

        MonoSingleton<NetApiManager>.GetInstance.StartApi("character/combine", data, true);

        // Polls each frame until OnApiResult clears the flag; the loading dialog closes after any
        // combine response, success or error.
        while (IsWaitingForAPI)
        {
            yield return 0;
        }

        DialogManager.CloseDialog_Loading();
    }

    private void OnApiResult(string url, int result, object data, Hashtable table)
    {
        // Reacts only to "character/combine"; result 0 means success, and any other code goes to
        // GenericApiErrorHelper.
        if (url == "character/combine")
        {
            IsWaitingForAPI = false;

            if (result == 0)
            {
                Hashtable castedData = (Hashtable)data;

                bool simulation = (bool)castedData["simulate"];

                Hashtable resultData = (Hashtable)castedData["result"];

                Hashtable characterTable = (Hashtable)resultData["character"];

                // Numbers in the response table are boxed longs, so they are unboxed as long and
                // then narrowed; casting a boxed long straight to int would throw.
                CombineResultAnimationController.CombineResultTypes combineResultType = (CombineResultAnimationController.CombineResultTypes)(int)(long)resultData["success"];
                long useCoins = (long)resultData["use_coin"];

                ArrayList materialIds = (ArrayList)castedData["material"];

                Models.PlayerCharacterModel resultMember = new Models.PlayerCharacterModel();
                resultMember.LoadData(characterTable);

                if (simulation)
                {
                    // A simulation only updates the price, buttons and preview; user data is left
                    // unchanged.
                    CombinePrice = (int)useCoins;
                    RefreshButtons();
                    DisplaySimulationResult(resultMember);
                }
                else
                {
                    // Material models are looked up before RemoveCharactersFromIDs deletes them,
                    // so the animation still has them; ids that are not found are skipped.
                    List<Models.PlayerCharacterModel> materials = new List<Models.PlayerCharacterModel>(materialIds.Count);
                    for (int i = 0; i < materialIds.Count; i++)
                    {
                        Models.PlayerCharacterModel matModel = MonoSingleton<UserDataModel>.GetInstance.userCharacters.GetCharacterForID((int)(long)materialIds[i]);
                        if (matModel != null)
                        {
                            materials.Add(matModel);
                        }
                    }

                    // The previous model is captured before UpdateCharacter so the skill gain can
                    // be measured. Example: skill_level 2 before and 4 after gives levelUpCount 2,
                    // and a drop clamps to 0.
                    Models.PlayerCharacterModel oldCharacterModel = MonoSingleton<UserDataModel>.GetInstance.userCharacters.GetCharacterForID(resultMember.id);

                    MonoSingleton<UserDataModel>.GetInstance.userCharacters.UpdateCharacter(resultMember);
                    MonoSingleton<UserDataModel>.GetInstance.userCharacters.RemoveCharactersFromIDs(materialIds);


                    MonoSingleton<UserDataModel>.GetInstance.userItems.ConsumeCoins((int)useCoins);

                    if (UserInfosUIController.HasInstance())
                    {
                        UserInfosUIController.GetInstance.Refresh();
                    }


                    int levelUpCount = Mathf.Max(0, resultMember.skill_level - oldCharacterModel.skill_level);

                    // Started on MenuManager so the sequence does not depend on this component
                    // staying active while SelectBase swaps menus.
                    SimpleSingleton<MenuManager>.GetInstance.StartCoroutine(DisplayResult(materials, resultMember, levelUpCount, combineResultType));
                }
            }
            else
            {
                GenericApiErrorHelper.CheckError(result);
            }
        }
    }

    private IEnumerator DisplayResult(List<Models.PlayerCharacterModel> materials, Models.PlayerCharacterModel result, int levelUpCount, CombineResultAnimationController.CombineResultTypes resultType)
    {
        // After one frame, base selection reopens with the result's details dialog over it while
        // the combine animation plays. The result animation waits for CanPlayNextAnim, and the
        // completion voice plays after it finishes.
        AnimController.LaunchAnimation(materials, result, levelUpCount);

        yield return 0;

        SelectBase();
        DialogManager.OpenDialog_CharacterDetails(result, false);

        while (!AnimController.CanPlayNextAnim) { yield return 0; }

        yield return ResultAnimController.LaunchAnimation(resultType);


        Helper.VoiceHelper.VoiceIds voiceId = Helper.VoiceHelper.VoiceIds.STRENGTH_DONE;
        Helper.VoiceHelper.PlayVoice(voiceId, Base);
    }
}
