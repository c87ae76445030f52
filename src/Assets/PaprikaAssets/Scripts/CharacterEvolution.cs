/*
 * Drives the character evolution screen: the player picks a base in CharacterListMenu, the server
 * is asked for its evolution paths, material slots are auto-filled from the player's characters,
 * and confirming sends the evolution and applies the result to local user data. Requests and
 * replies are decoupled: a coroutine sets IsWaitingForAPI, calls NetApiManager.StartApi and yields
 * each frame until OnApiResult clears the flag and dispatches by URL. Materials stays
 * index-aligned with the current path's material list and with MaterialEntries. List menus are
 * borrowed by subscribing handlers when opened and unsubscribing them in their exit callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Helper;
using Models;

public class CharacterEvolution : MenuEntry
{
	public EvolAnimationController	AnimController;

	public CharacterGetAnimationController	CharaGetAnimController;

	public Button				Validate;
	public Text					PriceText;
	public Color				CanPayPriceColor = Color.black;
	public Color				CanNotPayPriceColor = Color.red;
	public Text					HaveCoins;

	public EvolParameterEntry	BaseParamEntry;
	public EvolParameterEntry	ResultEntry;
	public Transform			ResultEntryHolder;
	public List<CharacterEntry>	MaterialEntries = new List<CharacterEntry>();

	public CharacterListMenu	CharacterListMenu;
	public CharacterListMenu	MaterialListMenu;

	//Data
	private PlayerCharacterModel						Base;
	/// <summary>
	/// Index into EvolPathContainer.EvolPaths; ResetScroll sets it to 0, and an out-of-range value
	/// makes CurrentEvolPathModel null.
	/// </summary>
	private int											CurrentEvolPathIndex;
	/// <summary>
	/// Chosen material per slot, aligned by index with CurrentEvolPathModel.material; a slot may
	/// hold the path's own required model when no usable candidate exists.
	/// </summary>
	private List<PlayerCharacterModel>					Materials = new List<PlayerCharacterModel>();
	private int											EvolPrice;
	private List<EvolParameterEntry>					ResultEntries = new List<EvolParameterEntry>();
	private CharacterEvolPathContainer					EvolPathContainer;

	/// <summary>
	/// Guards OnEnable so its subscriptions and resets run once per enable cycle; OnDisable clears
	/// it again.
	/// </summary>
	private bool										_isEnabled						= false;

	private CharacterEvolPathModel	CurrentEvolPathModel
	{
		get
		{
			if (EvolPathContainer != null && CurrentEvolPathIndex < EvolPathContainer.EvolPaths.Count)
				return EvolPathContainer.EvolPaths[CurrentEvolPathIndex];
			else
				return null;
		}
	}

	//Local Data
	private int											currMaterialIndex;

	/// <summary>
	/// Set by the send coroutines and cleared in OnApiResult; while it is true, GetEvolInfos and
	/// LaunchEvol start no new request.
	/// </summary>
	private bool										IsWaitingForAPI;

	void OnEnable()
	{
		if (_isEnabled == false)
		{
			// Removing before adding keeps the handler from being registered twice on the shared
			// event.
			MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
			MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
			MonoSingleton<DialogManager>.GetInstance.CharacterDetailsController.OnClose += OnClose_DialogManager;

			// Drops path data from a previous visit, so results and price stay empty until a new
			// evol_info reply arrives.
			EvolPathContainer = null;
			DisplaySimulationResults();
			RefreshEvol();

			_isEnabled = true;
		}
	}

	void OnDisable()
	{
		_isEnabled = false;

		// Handlers are detached only when the singleton instance still exists.
		if (ASingleton<NetApiManager>.HasInstance() == true)
		{
			MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
		}

		if (ASingleton<DialogManager>.HasInstance() == true)
		{
			MonoSingleton<DialogManager>.GetInstance.CharacterDetailsController.OnClose -= OnClose_DialogManager;
		}

		Clear();
	}

	public override void  OnTransitionEnterOver ()
	{
		base.OnTransitionEnterOver ();
	}

	public void OpenEvolutionMenu()
	{
		SelectBase();
	}

	void OnClose_DialogManager()
	{
		RefreshMaterialSelection();
		RefreshButtons();
	}

	void OnSwitch_EvoPathIndex(int evoPathIndex)
	{
		// Re-selecting the current path does nothing; a new index recomputes the price and re-runs
		// material auto-selection.
		if (evoPathIndex != CurrentEvolPathIndex)
		{
			CurrentEvolPathIndex = evoPathIndex;
			RefreshEvol();
		}
	}

	public void Clear()
	{
		Base = null;
		BaseParamEntry.Clear();
		for (int resEntryIndex = 0; resEntryIndex < ResultEntries.Count; resEntryIndex++)
		{
			ResultEntries[resEntryIndex].Clear();
		}

		ResetScroll();

		EvolPathContainer = null;
		ClearMaterials();
		DisplaySimulationResults();
	}

	void ResetScroll()
	{
		CurrentEvolPathIndex = 0;
	}

	public void ClearMaterials()
	{
		Materials.Clear();
		for (int materialIndex = 0; materialIndex < MaterialEntries.Count; materialIndex++)
		{
			MaterialEntries[materialIndex].Clear();
		}

		EvolPrice = 0;
		RefreshButtons();
	}

	private void Open_BaseListMenu()
	{
		CharacterListMenu.OnInitEntry += OnInit_BaseEntries;
		CharacterListMenu.OnTappedEntry += OnTapped_BaseEntry;
		CharacterListMenu.OnExitMenu += OnExit_BaseListMenu;
		// When this menu is already open the list replaces it; otherwise the list is opened on top
		// with an alpha transition.
		if (SimpleSingleton<MenuManager>.GetInstance.IsMenuOpen(this))
			SimpleSingleton<MenuManager>.GetInstance.ReplaceMenu(CharacterListMenu, TransitionContainer.Transitions.Dummy);
		else
			SimpleSingleton<MenuManager>.GetInstance.OpenMenu(CharacterListMenu, TransitionContainer.Transitions.Alpha);
	}

	
	void OnExit_BaseListMenu()
	{
		CharacterListMenu.OnInitEntry -= OnInit_BaseEntries;
		CharacterListMenu.OnTappedEntry -= OnTapped_BaseEntry;
		CharacterListMenu.OnExitMenu -= OnExit_BaseListMenu;
	}
	
	void SelectBase()
	{
		Open_BaseListMenu();
	}

	private void OnInit_BaseEntries(CharacterEntry entry)
	{
		if (entry.EntryData != null)
		{
			// Characters that cannot evolve stay in the list but are locked.
			if (entry.EntryData.can_evol == false)
			{
				entry.SetLocked(CharacterEntry.LockStyles.Generic);
			}
		}
	}

	void OnTapped_BaseEntry(ADataEntry<PlayerCharacterModel> baseEntry)
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Dummy);
		if (SimpleSingleton<MenuManager>.GetInstance.IsMenuOpen(this) == false)
			SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this, TransitionContainer.Transitions.Dummy);

		Base = baseEntry.EntryData;
		RefreshBaseParameters();
		// RefreshBaseParameters has already cleared the materials; the evol_info reply rebuilds
		// the paths and re-selects materials.
		GetEvolInfos();
	}
	
	private void RefreshBaseParameters()
	{
		BaseParamEntry.Init(Base);

		ClearMaterials();
		RefreshButtons();
	}

	private bool CanPayEvolution()
	{
		// Checked against the current coin count each time, so a price of 0 is always payable.
		return (EvolPrice <= MonoSingleton<UserDataModel>.GetInstance.userItems.GetCoins());
	}
	
	private bool PlayerOwnsAllMaterials()
	{
		for (int materialIndex = 0; materialIndex < Materials.Count; materialIndex++)
		{
			if (Materials[materialIndex].IsOwnedByPlayer == false)
				return false;
		}
		return true;
	}

	private void RefreshEvol()
	{
		EvolPrice = 0;

		if (CurrentEvolPathModel != null)
		{
			EvolPrice = CurrentEvolPathModel.use_coin;
		}

		AutoSelectMaterial();
		RefreshButtons();
	}

	private void RefreshButtons()
	{
		PriceText.text = EvolPrice.ToString();
		PriceText.color = (CanPayEvolution() == true ? CanPayPriceColor : CanNotPayPriceColor);

		HaveCoins.text = MonoSingleton<UserDataModel>.GetInstance.userItems.GetCoins().ToString();

		// Validate needs a base, every entry in Materials owned by the player, and enough coins.
		Validate.interactable = (Base != null && PlayerOwnsAllMaterials() && CanPayEvolution());

		RefreshMaterialButtons();
	}

	private void DisplaySimulationResults()
	{
		if (EvolPathContainer != null)
		{
			// The single serialized ResultEntry is registered the first time path data exists.
			if (ResultEntries.Count == 0)
			{
				ResultEntries.Add(ResultEntry);
			}

			if (ResultEntries.Count > 0 && EvolPathContainer.EvolPaths.Count > 0)
			{
				// Only the first path's result is shown, with the base's luck text copied over,
				// whatever CurrentEvolPathIndex was; ResetScroll below then sets the index back to
				// 0.
				ResultEntries[0].Init(EvolPathContainer.EvolPaths[0].result);
				ResultEntries[0].LuckText.text = BaseParamEntry.LuckText.text;
				ResultEntries[0].gameObject.SetActive(true);
			}
		}

		ResetScroll();
	}

	private bool IsMaterialValid(PlayerCharacterModel material)
	{
		if (material == null)
			return false;

		if (material.CanBeUsedAsMaterial == false)
			return false;

		// The base can never serve as its own material.
		if (material.id == Base.id)
			return false;

		return true;
	}

	private bool IsMaterialLuckValid(PlayerCharacterModel material, PlayerCharacterModel modelMaterial)
	{
		if (material == null)
			return false;
		if (modelMaterial == null)
			return false;
		// A candidate needs at least the luck of the path's required material: a requirement of 2
		// accepts 2 or 3 but rejects 1.
		if (material.luck < modelMaterial.luck)
			return false;
		return true;
	}

	private bool CanBeUsedAsMaterialForBase(PlayerCharacterModel material, PlayerCharacterModel modelMaterial)
	{
		if (IsMaterialValid(material) == false)
			return false;

		if (IsMaterialLuckValid(material, modelMaterial) == false)
			return false;

		return true;
	}

	private void RefreshMaterialSelection()
	{
		if (CurrentEvolPathModel != null)
		{
			// Each slot keeps its current pick if it is still valid and not used in another slot;
			// otherwise it is refilled from the player's characters with the required
			// character_id.
			for (int materialIndex = 0; materialIndex < CurrentEvolPathModel.material.Count; materialIndex++)
			{
				PlayerCharacterModel model = null;
				if (materialIndex < Materials.Count)
					model = Materials[materialIndex];
				
				if (model != null)
				{
					if (CanBeUsedAsMaterialForBase(model, CurrentEvolPathModel.material[materialIndex]) == false)
					{
						model = null;
					}
					else
					{
						// If slots 0 and 1 both hold X, slot 0 is emptied and refilled with X
						// excluded, and slot 1 later finds X unique and keeps it.
						for (int evolIndex = 0; evolIndex < Materials.Count; evolIndex++)
						{
							if (model == Materials[evolIndex] && materialIndex != evolIndex)
							{
								model = null;
							}
						}
					}
				}

				if (model == null)
				{
					List<PlayerCharacterModel> potentialModels = MonoSingleton<UserDataModel>.GetInstance.userCharacters.GetCharactersForCharacterID(CurrentEvolPathModel.material[materialIndex].character_id);
					// Removes candidates that are invalid, are the base, or have too little luck
					// for this slot.
					potentialModels.RemoveAll( x => CanBeUsedAsMaterialForBase(x, CurrentEvolPathModel.material[materialIndex]) == false);
					
					//Remove other materials
					for (int evolIndex = 0; evolIndex < Materials.Count; evolIndex++)
					{
						if (potentialModels.Contains(Materials[evolIndex]))
						{
							potentialModels.Remove(Materials[evolIndex]);
						}
					}

					if (potentialModels.Count > 0)
					{
						// Sorted by ascending level, so the lowest-level candidate fills the slot.
						potentialModels.Sort((x,y) => x.level.CompareTo(y.level));
						model = potentialModels[0];
					}
					else
					{
						// With no usable candidate, the path's own required model fills the slot;
						// it is not owned, so it is greyed and Validate stays disabled.
						model = CurrentEvolPathModel.material[materialIndex];
					}
				}
				
				// Appends while Materials is shorter than the path's list, as after
				// AutoSelectMaterial cleared it; otherwise overwrites in place.
				if (materialIndex >= Materials.Count)
					Materials.Add(model);
				else
					Materials[materialIndex] = model;
            }
        }
		RefreshMaterialButtons();
	}

	private void AutoSelectMaterial()
	{
		// Clearing first sends every slot through the refill branch instead of keeping earlier
		// picks.
		Materials.Clear();
		RefreshMaterialSelection();
	}

	private void RefreshMaterialButtons()
	{
		for (int materialEntryIndex = 0; materialEntryIndex < MaterialEntries.Count; materialEntryIndex++)
		{
			MaterialEntries[materialEntryIndex].RefreshVolatileElements();
			// Filled slots stay tappable and unowned ones are greyed; slots beyond Materials.Count
			// are cleared and disabled.
			if (materialEntryIndex < Materials.Count)
			{
				MaterialEntries[materialEntryIndex].Init(Materials[materialEntryIndex]);
				MaterialEntries[materialEntryIndex].Button.interactable = true;
				if (Materials[materialEntryIndex].IsOwnedByPlayer == false)
				{
					MaterialEntries[materialEntryIndex].SetGreyColor();
				}
			}
			else
			{
				MaterialEntries[materialEntryIndex].Clear();
				MaterialEntries[materialEntryIndex].Button.interactable = false;
			}
		}
	}

	private void Open_MaterialListMenu()
	{
		// Filters the list to the character_id of the slot being edited; OnExit_MaterialListMenu
		// clears the filter again.
		MaterialListMenu.SetFilter(Materials[currMaterialIndex].character_id);
		MaterialListMenu.OnTappedEntry += OnValidate_Materials;
		MaterialListMenu.OnInitEntry += OnInit_MaterialEntries;
		MaterialListMenu.OnRefreshEntry += OnRefresh_MaterialEntry;
		MaterialListMenu.OnExitMenu += OnExit_MaterialListMenu;
		SimpleSingleton<MenuManager>.GetInstance.OpenMenu(MaterialListMenu, TransitionContainer.Transitions.Alpha);
		
	}
	void OnExit_MaterialListMenu()
	{
		MaterialListMenu.OnTappedEntry -= OnValidate_Materials;
		MaterialListMenu.OnInitEntry -= OnInit_MaterialEntries;
		MaterialListMenu.OnRefreshEntry -= OnRefresh_MaterialEntry;
		MaterialListMenu.OnExitMenu -= OnExit_MaterialListMenu;

		MaterialListMenu.ClearFilter();
		RefreshMaterialSelection();
		RefreshButtons();
	}

	void SelectMaterials(int materialIndex)
	{
		// Out-of-range indices are ignored, so an unfilled slot opens no list.
		if (materialIndex >= 0 && materialIndex < Materials.Count)
		{
			currMaterialIndex = materialIndex;
			Open_MaterialListMenu();
		}
	}

	private void OnInit_MaterialEntries(CharacterEntry entry)
	{
		if (entry.EntryData != null)
		{
			// The base is locked in the material list; other valid candidates below the slot's
			// required luck get the luck lock.
			if (entry.EntryData.id == Base.id)
			{
				entry.SetLocked(CharacterEntry.LockStyles.BaseElement);
			}
			else if (IsMaterialValid(entry.EntryData) && !IsMaterialLuckValid(entry.EntryData, CurrentEvolPathModel.material[currMaterialIndex]))
			{
				entry.SetLocked(CharacterEntry.LockStyles.Luck);
			}
		}
	}

	private void OnRefresh_MaterialEntry(CharacterEntry entry)
	{
		// Unlocks before re-running the lock checks, so a previous lock doesn't outlive the
		// refresh.
		entry.SetUnlock();
		RefreshMaterialSelection();
		OnInit_MaterialEntries(entry);
	}

	void OnValidate_Materials(ADataEntry<PlayerCharacterModel> entry)
	{
		SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
		// An entry that fails the checks leaves the slot's previous material in place.
		if (CanBeUsedAsMaterialForBase(entry.EntryData, CurrentEvolPathModel.material[currMaterialIndex]))
		{
			Materials[currMaterialIndex] = entry.EntryData;
		}
		RefreshMaterialButtons();
	}

	//Buttons
	public void OnTap_Base()
	{
		SelectBase();
	}
	
	public void OnLongPress_Base()
	{
		if (Base != null)
		{
			DialogManager.OpenDialog_CharacterDetails(Base);
		}
	}

	public void OnLongPress_Result()
	{
		if (CurrentEvolPathModel != null)
		{
			// A new drop the player doesn't own opens no details dialog.
			if (CurrentEvolPathModel.result.IsDropNew && !CurrentEvolPathModel.result.IsOwnedByPlayer)
				return;
			DialogManager.OpenDialog_CharacterDetails(CurrentEvolPathModel.result);
		}
	}
	
	/// <summary>
	/// Exit goes back to base selection by reopening the base list.
	/// </summary>
	public void OnTap_Exit()
	{
		OpenEvolutionMenu();
	}

	public void OnTap_Validate()
	{
		// Confirming leads to RareCaution, which may add a second confirmation before LaunchEvol.
		DialogManager.OpenDialog_YESNO(Localization.Get("Evolution_Confirm"), RareCaution, DialogManager.CloseDialog_YESNO);
		VoiceHelper.PlayVoice(VoiceHelper.VoiceIds.SELL_COMFIRM, Base);
	}

	private void RareCaution()
	{
		bool isRare = false;
		foreach(var material in Materials)
		{
			// Any material with rarity_id of 3 or more requires the extra rare-caution dialog,
			// which is given the Materials list.
			if(material.rarity_id >= 3)
			{
				isRare = true;
				break;
			}
		}
		if(isRare)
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
		LaunchEvol();
		// Runs from either confirmation path and closes both dialogs after starting the request.
		DialogManager.CloseDialog_RareCautionWithYESNO();
	}

	public void LaunchEvol()
	{
		if (IsWaitingForAPI == false && Base != null && CurrentEvolPathModel != null)
		{
			int evolPathID = CurrentEvolPathModel.evol_id;
			// Takes the evol_id of the path selected at this moment and passes it to the
			// coroutine.
			StartCoroutine(SendEvolToAPI_IE(evolPathID));
		}
	}

	public void GetEvolInfos()
	{
		if (IsWaitingForAPI == false && Base != null)
		{
			StartCoroutine(SendEvolGetToAPI_IE());
		}
	}

	private IEnumerator SendEvolGetToAPI_IE()
	{
		DialogManager.OpenDialog_Loading();
		IsWaitingForAPI = true;

		Hashtable data = new Hashtable();
		data.Add("id", Base.id);

		MonoSingleton<NetApiManager>.GetInstance.StartApi("character/evol_info", data, true);

		// Polls each frame until OnApiResult clears the flag, then closes the loading dialog
		// opened above.
		while(IsWaitingForAPI == true)
		{
			yield return 0;
		}
		DialogManager.CloseDialog_Loading();
	}

	private IEnumerator SendEvolToAPI_IE(int evolPathID)
	{
		DialogManager.OpenDialog_Loading();
		IsWaitingForAPI = true;

		ArrayList ids = new ArrayList();
		for(int i = 0; i < Materials.Count; ++i)
		{
			// Material ids are sent in slot order under the material key, together with the base
			// id and the chosen path id.
			ids.Add(Materials[i].id);
		}

		Hashtable data = new Hashtable();
		data.Add("id", Base.id);
		data.Add("material", ids);
		data.Add("evol_id", evolPathID);
		
		MonoSingleton<NetApiManager>.GetInstance.StartApi("character/evol", data, true);
		
		while(IsWaitingForAPI == true)
		{
			yield return 0;
		}
		DialogManager.CloseDialog_Loading();
	}

	/// <summary>
	/// Handles the evol_info reply: replaces the path container, shows the first path's result,
	/// then recomputes the price and materials.
	/// </summary>
	private void GetEvolInfos(Hashtable data)
	{
		EvolPathContainer = new CharacterEvolPathContainer();
		EvolPathContainer.LoadAPIData(data);

		DisplaySimulationResults();
		RefreshEvol();
	}

	private void GetEvolResult(Hashtable data)
	{
		Hashtable evol = (Hashtable)data["evol"];
		if (evol != null)
		{
			CharacterEvolResultModel model = new CharacterEvolResultModel();
			model.LoadData(evol);

			List<PlayerCharacterModel> materialModels = new List<PlayerCharacterModel>(model.material.Count);
			for (int materialIndex = 0; materialIndex < model.material.Count; materialIndex++)
			{
				// Ids arrive boxed as long and are narrowed to int; materials not found locally
				// are skipped. They are resolved before RemoveCharactersFromIDs below, so the
				// animation still gets their models.
				PlayerCharacterModel mod = MonoSingleton<UserDataModel>.GetInstance.userCharacters.GetCharacterForID((int)((long)model.material[materialIndex]));
				if (mod != null)
				{
					materialModels.Add(mod);
				}
			}

			// Favorite and support flags are read from the stored base before it is removed, then
			// carried over to the result character.
			PlayerCharacterModel baseCharacter = MonoSingleton<UserDataModel>.GetInstance.userCharacters.GetCharacterForID(Base.id);
			bool wasFavorite = baseCharacter.IsFavorite;
			bool wasSupportChara = baseCharacter.IsSupportCharacter;
			
			MonoSingleton<UserDataModel>.GetInstance.userCharacters.AddCharacter(model.result);
			MonoSingleton<UserDataModel>.GetInstance.userCharacters.RemoveCharacterFromID(Base.id);
			MonoSingleton<UserDataModel>.GetInstance.userCharacters.RemoveCharactersFromIDs(model.material);
			if (wasFavorite == true)
			{
				PlayerPrefsHelper.AddCharacterToFavorite(model.result);
			}

			if (wasSupportChara == true)
			{
				MonoSingleton<UserDataModel>.GetInstance.UserInfo.helper = model.result.id;
			}

			// The coins charged are the reply's use_coin, not EvolPrice.
			MonoSingleton<UserDataModel>.GetInstance.userItems.ConsumeCoins(model.use_coin);
			if (ASingleton<UserInfosUIController>.HasInstance() == true)
			{
				SimpleSingleton<UserInfosUIController>.GetInstance.Refresh();
			}

			// Decks are reloaded only when the reply contains them.
			if (evol.ContainsKey("deck") == true)
			{
				ArrayList deck_data = (ArrayList)evol["deck"];
				if (deck_data != null)
				{
					MonoSingleton<UserDataModel>.GetInstance.userDecks.LoadData(deck_data);
				}
			}

			// Started on MenuManager, so the result sequence doesn't stop if this object is
			// deactivated.
			SimpleSingleton<MenuManager>.GetInstance.StartCoroutine(DisplayResult(baseCharacter, materialModels, model.result));
		}
	}
	
	void OnApiResult(string url, int result, object data, Hashtable table)
	{
		if (url == "character/evol_info")
		{
			// The flag is cleared before the error check, so the waiting coroutine ends and closes
			// the loading dialog on failure too.
			IsWaitingForAPI = false;
			if (result != 0)
			{
				GenericApiErrorHelper.CheckError(result);
			}
			else
			{
				Hashtable evolData = (Hashtable)data;
				GetEvolInfos(evolData);
			}
		}
		else if (url == "character/evol")
		{
			IsWaitingForAPI = false;
			if (result != 0)
			{
				GenericApiErrorHelper.CheckError(result);
			}
			else
			{
				Hashtable evolData = (Hashtable)data;
				GetEvolResult(evolData);
			}
		}
	}
	
	private IEnumerator DisplayResult(PlayerCharacterModel origin, List<PlayerCharacterModel> materials, PlayerCharacterModel result)
	{
		AnimController.LaunchAnimation(materials, origin);
		
		// The character-get animation starts only once the material animation allows the next one.
		while(AnimController.CanPlayNextAnim == false)
		{
			yield return 0;
		}
		
		CharaGetAnimController.LaunchAnimation(result);

		// One frame after it starts, the base list is reopened and the result's details dialog is
		// shown while the animation plays.
		yield return 0;
		OpenEvolutionMenu();

		DialogManager.OpenDialog_CharacterDetails(result, false);
		while (CharaGetAnimController.IsPlayingAnim == true)
		{
			yield return 0;
		}
		
		// The completion voice plays only after the character-get animation ends.
		VoiceHelper.PlayVoice(VoiceHelper.VoiceIds.EVOLUTION_DONE, origin);
	}
}
