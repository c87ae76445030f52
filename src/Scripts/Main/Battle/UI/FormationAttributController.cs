/*
 * Shows the attribute icon of the master's current formation, hiding it on death and showing it on
 * respawn. On a formation switch, if the sprite changes or the icon is hidden, any running switch
 * is stopped and restarted: fade out, wait for the tween factor to reach zero, swap the sprite,
 * fade back in. A formation with no sprite hides the icon, and no current formation leaves it as
 * it is.
 */
using UnityEngine;
using System.Collections;

public class FormationAttributController : MonoBehaviour
{
	public bool IsVisible { get; private set; }

	public MasterController masterController;
	public FormationUIController formationUIController;
	public SpriteRenderer SpriteRenderer;
	public UITweener VisibilityTweener;

	private void Awake()
	{
		VisibilityTweener.ResetToBeginning();
		Hide();
	}

	void Start ()
	{
	}

	private void OnDeath()
	{
		Hide();
	}
	private void OnRespawn()
	{
		Show();
	}

	private void OnFormationSwitch()
	{
		if (masterController.FormationController.CurrentFormation != null)
		{
			Sprite newSprite = formationUIController.GetSpriteForAttribut(masterController.FormationController.CurrentFormation.Attribut);
			if (newSprite != null)
			{
				if (IsVisible == false || newSprite != SpriteRenderer.sprite)
				{
					StopAllCoroutines();
					StartCoroutine(SwitchAttribut_IE(newSprite));
				}
			}
			else
			{
				Hide();
			}
		}
	}

	private IEnumerator SwitchAttribut_IE(Sprite newSprite)
	{
		Hide();
		while (VisibilityTweener.tweenFactor > 0)
		{
			yield return 0;
		}
		SpriteRenderer.sprite = newSprite;
		Show();
	}

	private void Show()
	{
		VisibilityTweener.PlayForward();
		IsVisible = true;
	}
	private void Hide()
	{
		VisibilityTweener.PlayReverse();
		IsVisible = false;
	}
}
