/*
 * Displays one character tile with portrait, attribute frame, level, rarity and a two-digit luck
 * badge, plus overlays for lock, selection, new and favorite. Init skips the full rebuild when
 * handed the same model object again, but always re-reads the new and favorite flags from player
 * prefs. OnInit resets all masks so a reused tile carries no lock or selection from its last use.
 * Lock and selection are set separately through SetLocked and SetSelected.
 */
using UnityEngine;
using UnityEngine.UI;
using Models;

public class CharacterEntry : ADataEntry<PlayerCharacterModel>
{
    public enum LockStyles
    {
        Generic,
        InParty,
        BaseElement,
        MaterialElement,
		Luck,
    }

	public GameObject InfosHolder;
    public Image CharacterImage;
    public Image BG;
    public Image Frame;
    public Text LvlText;
    public Image Rarity;
    public Image Luck10;
    public Image Luck1;
    public Image LuckMax;

	public GameObject NewVisual;
	public GameObject FavoriteVisual;

    public Button Button;
	public GameObject LockedVisual;
	public CanvasGroup LockedVisualGroup;
	public GameObject SelectedVisual;

	public Text SelectedIndexText;
	public Text LockText;

	public Transform LocalTransform { get; private set; } 
	public CanvasGroup CanvasGroup { get; private set; }

	void Awake ()
	{
		// Both are cached once and stay null until Awake has run.
		LocalTransform = this.transform;
		CanvasGroup = GetComponent<CanvasGroup>();
	}

	/// <summary>
	/// Events are dropped whenever the tile is disabled, so owners must subscribe again after
	/// re-enabling it.
	/// </summary>
	private void OnDisable()
	{
		ClearEvents ();
	}

	private void LoadImages(PlayerCharacterModel characterModel)
	{
		string imgPath = Constants.GetCharacterIcon_Path (characterModel);
		CharacterImage.sprite = AssetLoader.LoadAsset<Sprite> (imgPath);
		BG.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetFrameBGSpriteForAttribut (characterModel.Attribut);
    }

    protected override void OnInit(PlayerCharacterModel characterModel)
    {
        if (characterModel != null)
        {
			InfosHolder.gameObject.SetActive (true);
            LoadImages(characterModel);
			ClearMasks ();
            LvlText.text = characterModel.level.ToString();
            Frame.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetFrameSpriteForAttribut(characterModel.Attribut);
			Rarity.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetRarityIcon(characterModel.rarity_id);           

			// Luck is shown as tens and ones icons: 37 shows 3 and 7, and 5 hides the tens icon
			// and shows 5. A tens value of 10, meaning luck 100 to 109, shows only the max icon.
			int luck = characterModel.luck / 10;

			if (luck == 10)
			{
				Luck10.gameObject.SetActive (false);
				Luck1.gameObject.SetActive (false);
				LuckMax.gameObject.SetActive (true);
			}
			else
			{
				if (luck == 0)
				{
					Luck10.gameObject.SetActive (false);
				}
				else
				{
					Luck10.gameObject.SetActive (true);
					Luck10.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetLuckIcon (luck);
				}

				luck = characterModel.luck % 10;

				Luck1.gameObject.SetActive (true);
				Luck1.sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetLuckIcon (luck);
				LuckMax.gameObject.SetActive (false);
			}
        }
        else
        {
            Clear();
        }
    }

    public void Clear()
    {
		InfosHolder.gameObject.SetActive (false);
        // Nulling EntryData lets the next Init with any non-null model pass the reference check
        // and rebuild.
        EntryData = null;
    }

	public void SetUnlock()
	{
		LockedVisualGroup.alpha = 0f;
		Button.interactable = true;
	}

	/// <summary>
	/// Every style maps to a localization key. The lock overlay shows that text, and the button
	/// stops taking taps until SetUnlock.
	/// </summary>
	public void SetLocked(LockStyles lockStyle)
	{
		string lockText = string.Empty;

		switch (lockStyle)
		{
			case LockStyles.Generic:
				lockText = "CharacterEntry_Lock_Generic";
				break;
			case LockStyles.InParty:
				lockText = "CharacterEntry_Lock_Party";
				break;
			case LockStyles.BaseElement:
				lockText = "CharacterEntry_Lock_Base";
				break;
			case LockStyles.MaterialElement:
				lockText = "CharacterEntry_Lock_Material";
				break;
			case LockStyles.Luck:
				lockText = "CharacterEntry_Lock_Luck";
                    break;
		}

		if (!string.IsNullOrEmpty (lockText))
		{
			lockText = Localization.Get (lockText);
		}

		LockText.text = lockText;
		Button.interactable = false;
		LockedVisualGroup.alpha = 1f;
	}

	public void SetSelected(int index)
	{
		SelectedVisual.gameObject.SetActive (true);

		SelectedIndexText.text = index.ToString();
	}

	/// <summary>
	/// Greying reuses the lock overlay's alpha but, unlike SetLocked, leaves the button
	/// interactable.
	/// </summary>
	public void SetGreyColor()
	{
		LockedVisualGroup.alpha = 1f;
	}

	public void SetDefaultColor()
	{
		LockedVisualGroup.alpha = 0f;
	}

	public void SetUnselected()
	{
		SelectedVisual.gameObject.SetActive (false);
	}

	public void ClearMasks ()
	{
		this.SetUnselected ();
		this.SetUnlock ();
		this.SetDefaultColor ();
	}

	public void RefreshVolatileElements()
	{
		bool isFavorite = false;
		bool isNew = false;

		// Characters not owned by the player, or a tile with no data, show neither marker.
		if (EntryData != null && EntryData.IsOwnedByPlayer)
		{
			isNew = PlayerPrefsHelper.IsCharacterNew (this.EntryData);
			isFavorite = PlayerPrefsHelper.IsCharacterInFavorite (this.EntryData);
		}

		if (FavoriteVisual != null)
		{
			FavoriteVisual.gameObject.SetActive (isFavorite);
		}

		if (NewVisual != null)
		{
			NewVisual.gameObject.SetActive (isNew);
		}
	}

	public override void Init(PlayerCharacterModel entryData)
	{
		// References are compared, not contents, so an updated copy of the same character is
		// rebuilt while the same object is not.
		if (!object.ReferenceEquals (entryData, EntryData))
		{
			base.Init (entryData);
		}
		RefreshVolatileElements ();
	}

    public void OnLongPress()
    {
        // A long press does nothing on an empty tile.
        if (EntryData != null)
        {
            DialogManager.OpenDialog_CharacterDetails(EntryData);
        }
    }
}
