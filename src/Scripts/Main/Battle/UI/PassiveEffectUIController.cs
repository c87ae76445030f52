/*
 * Keeps one UI entry per passive effect type, fed by the watcher's launch and remove events. The
 * first effect of a type instantiates an entry whose icon reflects that effect's bonus flag. Later
 * effects of the same type join that entry, and removals are forwarded to it.
 */
using UnityEngine;
using System.Collections.Generic;
using Models;

public class PassiveEffectUIController : MonoBehaviour 
{
	public MasterPassiveEffectWatcher PassiveEffectWatcher;
	public PassiveEffectUIEntryController EntryPrefab;
	public Transform Holder;

	public class EffectGroup
	{
		public SkillModel.SkillEffects Effect;
		public float currTimer;
	}

	/// <summary>
	/// Entries are never removed from this map; an emptied entry hides itself and is reactivated
	/// when its type is added again.
	/// </summary>
	private Dictionary<SkillModel.SkillEffects, PassiveEffectUIEntryController> Entries = new Dictionary<SkillModel.SkillEffects, PassiveEffectUIEntryController>();

	private void Awake()
	{
		PassiveEffectWatcher.OnLaunchedPassiveEffect += AddEffect;
		PassiveEffectWatcher.OnRemovedPassiveEffect += RemoveEffect;
	}

	public void AddEffect(APassiveEffect passiveEffect)
	{
		if (Entries.ContainsKey(passiveEffect.EffectType))
		{
			Entries[passiveEffect.EffectType].AddPassiveEffect(passiveEffect);
		}
		else
		{
			GameObject newElement = Instantiate(EntryPrefab.gameObject) as GameObject;
			newElement.transform.SetParent(Holder, false);
			PassiveEffectUIEntryController entryController = newElement.GetComponent<PassiveEffectUIEntryController>();
			entryController.Init(passiveEffect, passiveEffect.IsBonusEffect);
			Entries.Add(passiveEffect.EffectType, entryController);
		}
	}

	public void RemoveEffect(APassiveEffect passiveEffect)
	{
		if (Entries.ContainsKey(passiveEffect.EffectType))
		{
			Entries[passiveEffect.EffectType].RemovePassiveEffect(passiveEffect);
		}
		else
		{
		}
	}
}
