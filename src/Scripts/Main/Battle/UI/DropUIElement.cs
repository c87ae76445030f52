/*
 * Animates a collected drop across the UI and then applies its reward. LaunchElement stores the
 * model, destination and count, restarts the fade-in and starts one coroutine chain: a one-second
 * bob in place, a half-second curved flight to the target, the drop's effect, then deactivation so
 * the object can be reused. DropEffects picks the effect by drop type: the drop is counted in
 * DropManager, heals the master player, or shortens unit skill charge.
 */
using UnityEngine;
using System.Collections;
using Models;
using System.Collections.Generic;
using System;


public class DropUIElement : MonoBehaviour 
{
	protected DropModel DropModel { get; set; }

	public UnityEngine.UI.Image DropImage;
	public UITweener VisibilityTweener;

	private Transform Target = null;
	private Transform LocalTransform;

	private const float FloatDist = 5f;
	private const float FloatSpeed = 10f;
	private const float ScreenYLimit = 290f;

	private int Num = 1;

	/// <summary>
	/// Maps each drop type to the handler DoDropEffect calls on arrival; a type with no entry here
	/// gets no effect.
	/// </summary>
	private readonly Dictionary<DropManager.DropTypes, Action<DropModel, int>> DropEffects;
	public DropUIElement()
	{
		DropEffects = new Dictionary<DropManager.DropTypes, Action<DropModel, int>>
		{
			{ DropManager.DropTypes.Coin, DropEffect_Generic },
			{ DropManager.DropTypes.Chara_Common, DropEffect_Generic },
			{ DropManager.DropTypes.Chara_Rare, DropEffect_Generic },
			{ DropManager.DropTypes.Chara_Legendary, DropEffect_Generic },

			{ DropManager.DropTypes.Health_Small, DropEffect_Heal },
			{ DropManager.DropTypes.Health_Medium, DropEffect_Heal },
			{ DropManager.DropTypes.Health_Large, DropEffect_Heal },

			{ DropManager.DropTypes.SkillTimer_Small, DropEffect_Skill },
			{ DropManager.DropTypes.SkillTimer_Medium, DropEffect_Skill },
			{ DropManager.DropTypes.SkillTimer_Large, DropEffect_Skill },
		};
	}

	private void Awake()
	{
		LocalTransform = transform;
	}

	public void SetSprite(Sprite sprite)
	{
		DropImage.sprite = sprite;
	}

	public void LaunchElement(DropModel model, Transform target, int num)
	{
		gameObject.SetActive(true);

		DropModel = model;
		Target = target;
		Num = num;

		VisibilityTweener.PlayForward();
		// Rewinding and then playing forward restarts the fade-in from its start, even for a
		// reused element.
		VisibilityTweener.ResetToBeginning();
		VisibilityTweener.PlayForward();

		StartCoroutine(DoAnim_IE());
	}

	private IEnumerator FloatAround_IE()
	{
		float currTime = 0;
		float totalTimer = 1;

		Vector3 startPos = LocalTransform.localPosition;

		while (currTime < totalTimer)
		{
			// Unscaled time keeps the bob running when the time scale is slowed or zero; sin(t*10)
			// at amplitude 5 makes about 1.6 full oscillations in the one second.
			currTime += Time.unscaledDeltaTime;
			float sin = Mathf.Sin(currTime * FloatSpeed);

			LocalTransform.localPosition = startPos + Vector3.up * sin * FloatDist;

			yield return 0;
		}
		yield break;
	}

	private IEnumerator GoToDest()
	{
		// With no target the flight is skipped, and the effect applies right after the bob.
		if (Target == null)
		{
			yield break;
		}

		float currTime = 0;
		float totalTimer = 0.5f;

		Vector3 startPos = SimpleSingleton<BattleTextUIController>.GetInstance.WorldToCanvasPosition(LocalTransform.position);
		Vector3 target = SimpleSingleton<BattleTextUIController>.GetInstance.WorldToCanvasPosition(Target.position);

		Vector3 middlePoint = startPos + (target - startPos) / 2;
		// The control point sits halfway and is pushed up or down by up to 30 units, so each drop
		// arcs differently.
		middlePoint += UnityEngine.Random.Range(-30f,30f) * Vector3.up;

		bool isPlayingTween = false;

		while (currTime < totalTimer)
		{
			currTime += Time.unscaledDeltaTime;
			// Clamping makes the last step land on t = 1, exactly at the target.
			currTime = Mathf.Clamp(currTime, 0f, totalTimer);
			Vector3 newPos = MathHelper.MTH_QuadracticBezierCurve_PosGet(startPos, middlePoint, target, currTime / totalTimer);

			LocalTransform.localPosition = newPos;

			// Fade-out starts once, at 75% of the flight (0.375 s), so the icon fades as it
			// arrives.
			if (currTime >= totalTimer * 0.75f && isPlayingTween == false)
			{
				isPlayingTween = true;
				VisibilityTweener.PlayReverse();
			}
			yield return 0;
		}
		yield break;
	}

	private IEnumerator DoAnim_IE()
	{
		yield return StartCoroutine(FloatAround_IE());
		yield return StartCoroutine(GoToDest());

		// The reward applies only after arrival; deactivating the object then ends the chain.
		DoDropEffect();

		gameObject.SetActive(false);
	}

	private void DoDropEffect()
	{
		if (DropModel != null)
		{
			Action<DropModel, int> action;
			bool hasEntry = DropEffects.TryGetValue(DropModel.DropType, out action);
			if (hasEntry && action != null)
			{
				action(DropModel, Num);
			}
		}
	}

	private static void DropEffect_Generic(DropModel model, int num)
	{
		if (model != null)
		{
			DropManager.GetInstance.AddDrop(model.DropType, num);
		}
	}

	private static void DropEffect_Heal(DropModel model, int num)
	{
		if (model.effect != null
			&& model.effect.Count > 0)
		{
			// effect_value is a percentage of max HP: 25 with MaxHP 800 heals 200. A result that
			// rounds to 0 is raised to 1, so a heal drop restores at least one point.
			int healValue = Mathf.RoundToInt(model.effect[0].effect_value / 100f * SimpleSingleton<MasterManager>.GetInstance.MasterPlayer.CharacteristicsController.MaxHP);
			healValue = Mathf.Max(healValue, 1);
			SimpleSingleton<MasterManager>.GetInstance.MasterPlayer.MasterCharacteristicsController.DoHeal(healValue);
		}
	}

	private static void DropEffect_Skill(DropModel model, int num)
	{
		if (model.effect != null
			&& model.effect.Count > 0)
		{
			// effect_value is divided by 1000 and rounded to a whole number before use, e.g. 3400
			// gives 3.
			float reductionValue = Mathf.RoundToInt(model.effect[0].effect_value / 1000f);
			for (int i = 0; i < SimpleSingleton<MasterManager>.GetInstance.MasterPlayer.Units.Count; i++)
			{
				if (SimpleSingleton<MasterManager>.GetInstance.MasterPlayer.Units[i].UnitController.SkillController != null)
				{
					SimpleSingleton<MasterManager>.GetInstance.MasterPlayer.Units[i].UnitController.SkillController.DecreaseChargeTimer(reductionValue);
				}
			}
		}
	}
}
