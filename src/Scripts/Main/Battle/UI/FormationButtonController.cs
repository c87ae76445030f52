/*
 * Controls one formation button built on FormationIconController. InitButton stores the formation
 * data and holding unit index, builds the icon display and starts unselected. Selecting recolors
 * the image, plays the active tween and enables the component so Update refreshes the bonus icons
 * every frame; deselecting turns that refresh off. Taps are raised through OnTapButton, and a lock
 * counter governs whether the button is interactable.
 */
using UnityEngine;
using UnityEngine.UI;

using Assets._Landano.Scripts.Data.Structure;
using Assets._Landano.Scripts.Data;
using Models;

public class FormationButtonController : FormationIconController
{
	public event System.Action<FormationButtonController> OnTapButton;

	public FormationData FormationData { get; private set; }

	public Image MainImage;
	public UITweener ActiveTweener;
	public Button MainButton;
	private bool IsSelected;

	private Color DefaultColor = Color.white;
	public Color SelectedColor = Color.red;

	public int UnitIndexHoldingFormation = -1;

	/// <summary>
	/// Number of outstanding deactivation requests; the button is interactable only while this is
	/// zero.
	/// </summary>
	private int _inactiveLock = 0;

	private void Awake()
	{
		DefaultColor = MainImage.color;
		ActiveTweener.ResetToBeginning();
	}
	
	
	public void InitButton(FormationData data, int unitIndex, FormationUIController formationUIController)
	{
		FormationData = data;
		UnitIndexHoldingFormation = unitIndex;
		BuildDisplay(data, unitIndex);
		SetButtonSelected(false);
	}

	public void SetButtonSelected(bool isSelected)
	{
		MainImage.color = isSelected ? SelectedColor : DefaultColor;
		IsSelected = isSelected;
		// Disabling the component when unselected stops Update from refreshing the icons every
		// frame.
		enabled = isSelected;
		
		if (IsSelected)
		{
			ActiveTweener.PlayForward();
		}
		else
		{
			ActiveTweener.PlayReverse();
		}
		refreshActiveBonusesDisplay();
	}

	public void SetButtonActive(bool isActive)
	{
		// Locks stack: two SetButtonActive(false) calls need two SetButtonActive(true) calls
		// before the button works again, and surplus true calls stop at zero instead of building
		// up.
		if (isActive == false)
		{
			_inactiveLock++;
		}
		else
		{
			_inactiveLock = Mathf.Max(_inactiveLock - 1, 0);
		}
		MainButton.interactable = _inactiveLock > 0 ? false : true;
	}

	public void OnTap_Button()
	{
		if (OnTapButton != null)
		{
			OnTapButton(this);
		}
	}

	private bool isEffectActive(FormationBonusTypes bonusType)
	{
		switch (bonusType)
		{
		// The Up and Down variants of a stat share a single usability check; unknown types count
		// as inactive.
		case FormationBonusTypes.AI:
			return FormationData.CanUse_AI();
		case FormationBonusTypes.Attack_Down: case FormationBonusTypes.Attack_Up:
			return FormationData.CanUse_Attack();
		case FormationBonusTypes.DamageRatio_Down: case FormationBonusTypes.DamageRatio_Up:
			return FormationData.CanUse_DamageRatio();
		case FormationBonusTypes.HP_Down: case FormationBonusTypes.HP_Up:
			return FormationData.CanUse_MaxHP();
		case FormationBonusTypes.Speed_Down: case FormationBonusTypes.Speed_Up:
			return FormationData.CanUse_Speed();
		default:
			return false;
		}
	}

	/// <summary>
	/// Returns the sprite pair for a bonus type, or null for unknown types, in which case SetSprite
	/// leaves the icon untouched.
	/// </summary>
	private CommonResourceHolder.FormationBonusSprites getSpriteGroup(FormationBonusTypes bonusType)
	{
		switch (bonusType)
		{
		case FormationBonusTypes.AI:
			return BattleResourceHolder.GetInstance.FormationBonusActive_Up_AI;
		case FormationBonusTypes.Attack_Up:
			return BattleResourceHolder.GetInstance.FormationBonusActive_Up_Attack;
		case FormationBonusTypes.Attack_Down:
			return BattleResourceHolder.GetInstance.FormationBonusActive_Down_Attack;
		case FormationBonusTypes.DamageRatio_Up:
			return BattleResourceHolder.GetInstance.FormationBonusActive_Up_Defense;
		case FormationBonusTypes.DamageRatio_Down:
			return BattleResourceHolder.GetInstance.FormationBonusActive_Down_Defense;
		case FormationBonusTypes.HP_Up:
			return BattleResourceHolder.GetInstance.FormationBonusActive_Up_Health;
		case FormationBonusTypes.HP_Down:
			return BattleResourceHolder.GetInstance.FormationBonusActive_Down_Health;
		case FormationBonusTypes.Speed_Up:
			return BattleResourceHolder.GetInstance.FormationBonusActive_Up_Speed;
		case FormationBonusTypes.Speed_Down:
			return BattleResourceHolder.GetInstance.FormationBonusActive_Down_Speed;
		default:
			return null;
		}
	}

	private void SetSprite(Image targetImage, bool isEffectActive, CommonResourceHolder.FormationBonusSprites spriteGroup)
	{
		if (spriteGroup != null && targetImage != null)
		{
			// Each group holds two sprites: FormationBonus_Up when the effect is usable,
			// FormationBonus_Down otherwise.
			if (isEffectActive)
			{
				targetImage.sprite = spriteGroup.FormationBonus_Up;
			}
			else
			{
				targetImage.sprite = spriteGroup.FormationBonus_Down;
			}
		}
	}
	
	#region Display update
	private void refreshActiveBonusesDisplay()
	{
		for (int i = 0; i < ActiveBonuses.Count; i++)
		{
			// While the button is unselected, every bonus icon shows its FormationBonus_Down
			// sprite. The icon is found by using the bonus type's enum value as an index.
			bool isActive = IsSelected ? isEffectActive(ActiveBonuses[i]) : false;
			SetSprite(BonusIconForTypes[(int)ActiveBonuses[i]], isActive, getSpriteGroup(ActiveBonuses[i]));
		}
	}

	void Update()
	{
		refreshActiveBonusesDisplay();
	}
	#endregion
}
