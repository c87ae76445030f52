/*
 * Holds the battle scene's inspector-assigned icons, sprites and particle prefabs, and hands them
 * out by attribute, skill effect, attack size or string key. Awake builds pools of 10 instances
 * each for the buff FX and the four hit FX, all parented under this object. It also fills a table
 * from skill effects to icons. Per-character hit effects are pooled on demand:
 * PresetUniqueHitEffect must be called with a key before GetUniqueHitFX returns anything for it.
 * The switch-based lookups return null for attributes or effects they do not list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleResourceHolder : SimpleSingleton<BattleResourceHolder> {

	/// <summary>
	/// Serializable so the three size variants can be assigned per attribute in the inspector.
	/// </summary>
	[System.Serializable]
	public class FX_Projectile_Holder{
		public ParticleSystem FX_Small;
		public ParticleSystem FX_Medium;
		public ParticleSystem FX_Large;
	}

	//Skill icons
	public Sprite Skill_Attribut_Fire;
	public Sprite Skill_Attribut_Water;
	public Sprite Skill_Attribut_Wind;
	public Sprite Skill_Attribut_Light;
	public Sprite Skill_Attribut_Dark;

	public Sprite SkillIcon_Attack;
	public Sprite SkillIcon_AttackUp;
	public Sprite SkillIcon_DefenseUp;
	public Sprite SkillIcon_Speed;
	public Sprite SkillIcon_Health;

	//Formation bonus icons
	public CommonResourceHolder.FormationBonusSprites FormationFireBonus_Attack;
	public CommonResourceHolder.FormationBonusSprites FormationFireBonus_Defense;
	public CommonResourceHolder.FormationBonusSprites FormationFireBonus_Health;
	public CommonResourceHolder.FormationBonusSprites FormationFireBonus_Speed;

	//Buff icons
	public CommonResourceHolder.FormationBonusSprites Buff_Attack;
	public CommonResourceHolder.FormationBonusSprites Buff_Defense;
	public CommonResourceHolder.FormationBonusSprites Buff_Health;
	public CommonResourceHolder.FormationBonusSprites Buff_Speed;

	//Formation Sprites
	public CommonResourceHolder.FormationBonusSprites FormationBonusActive_Up_AI;
	public CommonResourceHolder.FormationBonusSprites FormationBonusActive_Up_Attack;
	public CommonResourceHolder.FormationBonusSprites FormationBonusActive_Up_Health;
	public CommonResourceHolder.FormationBonusSprites FormationBonusActive_Up_Defense;
	public CommonResourceHolder.FormationBonusSprites FormationBonusActive_Up_Speed;

	public CommonResourceHolder.FormationBonusSprites FormationBonusActive_Down_AI;
	public CommonResourceHolder.FormationBonusSprites FormationBonusActive_Down_Attack;
	public CommonResourceHolder.FormationBonusSprites FormationBonusActive_Down_Health;
	public CommonResourceHolder.FormationBonusSprites FormationBonusActive_Down_Defense;
	public CommonResourceHolder.FormationBonusSprites FormationBonusActive_Down_Speed;

	//FX : hit effect upon damage taken
	public ParticleSystem FX_HitEffect_Normal;
	public ParticleSystem FX_HitEffect_Critical;
	public ParticleSystem FX_HitEffect_DamageCut;
	public ParticleSystem FX_HitEffect_DamageCut_Left;

	//Attribut projectiles
	public FX_Projectile_Holder FX_ProjectilHolder_Fire = new FX_Projectile_Holder();
	public FX_Projectile_Holder FX_ProjectilHolder_Water = new FX_Projectile_Holder();
	public FX_Projectile_Holder FX_ProjectilHolder_Wind = new FX_Projectile_Holder();
	public FX_Projectile_Holder FX_ProjectilHolder_Light = new FX_Projectile_Holder();
	public FX_Projectile_Holder FX_ProjectilHolder_Dark = new FX_Projectile_Holder();

	//Skillset stuff
	public Sprite ElementDisplay_Fire;
	public Sprite ElementDisplay_Water;
	public Sprite ElementDisplay_Wind;
	public Sprite ElementDisplay_Light;
	public Sprite ElementDisplay_Dark;

	//Buff fx
	public ParticleSystem FX_Buff;

	/// <summary>
	/// Pairs a string key with a prefab. StartupEffectList is searched by
	/// GetProjectileEffectForCharacter, and ActiveEffectList by PresetUniqueHitEffect.
	/// </summary>
	[System.Serializable]
	public class EffectSetting{
		public string key;
		public GameObject prefab;
	}

	public List<EffectSetting> StartupEffectList = new List<EffectSetting>();
	public List<EffectSetting> ActiveEffectList = new List<EffectSetting> ();

	/// <summary>
	/// Holds one pool per key, created only by PresetUniqueHitEffect.
	/// </summary>
	private Dictionary<string,PoolSystem> ActiveEffect_PoolSystems = new Dictionary<string, PoolSystem>();
	private PoolSystem FX_Buff_PoolSystem = new PoolSystem();
	private PoolSystem FX_HitEffect_Normal_PoolSystem = new PoolSystem();
	private PoolSystem FX_HitEffect_Critical_PoolSystem = new PoolSystem();
	private PoolSystem FX_HitEffect_DamageCut_Right_PoolSystem = new PoolSystem();
	private PoolSystem FX_HitEffect_DamageCut_Left_PoolSystem = new PoolSystem();

	/// <summary>
	/// The reference is readonly but the contents are not. The table is filled in Awake and emptied
	/// in OnDestroy.
	/// </summary>
	public readonly Dictionary<Models.SkillModel.SkillEffects,Sprite> SkillIconTbl = new Dictionary<Models.SkillModel.SkillEffects,Sprite>();


	protected override void Awake () {
		base.Awake ();
		//Buff FX
		FX_Buff_PoolSystem.GeneratePoolFromPrefab (FX_Buff.gameObject, 10,this.transform);

		//Hit FX
		FX_HitEffect_Normal_PoolSystem.GeneratePoolFromPrefab (FX_HitEffect_Normal.gameObject, 10,this.transform);
		// Every pool prefab must be assigned, since .gameObject is read from each field. The
		// damage-cut hit has separate pools for its right-facing and left-facing prefabs.
		FX_HitEffect_Critical_PoolSystem.GeneratePoolFromPrefab(FX_HitEffect_Critical.gameObject,10,this.transform);
		FX_HitEffect_DamageCut_Right_PoolSystem.GeneratePoolFromPrefab (FX_HitEffect_DamageCut.gameObject, 10, this.transform);
		FX_HitEffect_DamageCut_Left_PoolSystem.GeneratePoolFromPrefab(FX_HitEffect_DamageCut_Left.gameObject,10,this.transform);

		// Clearing first matters because Dictionary.Add throws on a key already present. The three
		// damage effects share the attack icon, and the two heal effects share the health icon.
		SkillIconTbl.Clear ();
		SkillIconTbl.Add (Models.SkillModel.SkillEffects.Damage_Percent, SkillIcon_Attack);
		SkillIconTbl.Add (Models.SkillModel.SkillEffects.Damage_EnemyHPPercent, SkillIcon_Attack);
		SkillIconTbl.Add (Models.SkillModel.SkillEffects.Damage_Value, SkillIcon_Attack);
		SkillIconTbl.Add (Models.SkillModel.SkillEffects.Heal_Percent, SkillIcon_Health);
		SkillIconTbl.Add (Models.SkillModel.SkillEffects.Heal_Value, SkillIcon_Health);
		SkillIconTbl.Add (Models.SkillModel.SkillEffects.AttackUp_Percent, SkillIcon_AttackUp);
		SkillIconTbl.Add (Models.SkillModel.SkillEffects.DamageCut_Percent, SkillIcon_DefenseUp);
		SkillIconTbl.Add (Models.SkillModel.SkillEffects.SpeedUp, SkillIcon_Speed);
	}

	protected override void OnDestroy () {
		base.OnDestroy ();
		SkillIconTbl.Clear ();
	}

	public Sprite GetSpriteForSkillAttribut(Models.PlayerCharacterModel.Attributs attribut){
		// Any attribute outside the five listed returns null, so callers must handle a missing
		// sprite.
		switch (attribut) {
		case Models.PlayerCharacterModel.Attributs.Fire: return Skill_Attribut_Fire;
		case Models.PlayerCharacterModel.Attributs.Water: return Skill_Attribut_Water;
		case Models.PlayerCharacterModel.Attributs.Wind: return Skill_Attribut_Wind;
		case Models.PlayerCharacterModel.Attributs.Light: return Skill_Attribut_Light;
		case Models.PlayerCharacterModel.Attributs.Dark: return Skill_Attribut_Dark;
		default: return null;
		}
	}

	public Sprite GetElementDisplaySpriteForAttribut(Models.PlayerCharacterModel.Attributs attribut){
		switch (attribut) {
		case Models.PlayerCharacterModel.Attributs.Fire: return ElementDisplay_Fire;
		case Models.PlayerCharacterModel.Attributs.Water: return ElementDisplay_Water;
		case Models.PlayerCharacterModel.Attributs.Wind: return ElementDisplay_Wind;
		case Models.PlayerCharacterModel.Attributs.Light: return ElementDisplay_Light;
		case Models.PlayerCharacterModel.Attributs.Dark: return ElementDisplay_Dark;
		default: return null;
		}
	}

	/// <summary>
	/// Only effects added in Awake have an icon. Any other effect, or any effect after OnDestroy
	/// has cleared the table, returns null.
	/// </summary>
	public Sprite GetSpriteForSkillEffect(Models.SkillModel.SkillEffects skillEffect){
		if (SkillIconTbl.ContainsKey (skillEffect)) {
			return SkillIconTbl [skillEffect];
		}
		return null;
	}

	public ParticleSystem GetProjectileFXForSize(FX_Projectile_Holder holder, Models.PlayerCharacterModel.AttackSizes attackSize){
		// An unlisted size falls back to the medium effect. The holder itself must not be null.
		switch (attackSize) {
		case Models.PlayerCharacterModel.AttackSizes.Small : return holder.FX_Small;
		case Models.PlayerCharacterModel.AttackSizes.Medium : return holder.FX_Medium;
		case Models.PlayerCharacterModel.AttackSizes.Large : return holder.FX_Large;
		default: return holder.FX_Medium;
		}
	}

	public ParticleSystem GetProjectileFXForAttributAndSize(Models.PlayerCharacterModel.Attributs attribut,Models.PlayerCharacterModel.AttackSizes attackSize){
		// Picks the attribute's holder, then the size within it. Unlisted attributes give null.
		switch (attribut) {
		case Models.PlayerCharacterModel.Attributs.Fire: return GetProjectileFXForSize (FX_ProjectilHolder_Fire, attackSize);
		case Models.PlayerCharacterModel.Attributs.Water: return GetProjectileFXForSize (FX_ProjectilHolder_Water, attackSize);
		case Models.PlayerCharacterModel.Attributs.Wind: return GetProjectileFXForSize (FX_ProjectilHolder_Wind, attackSize);
		case Models.PlayerCharacterModel.Attributs.Light: return GetProjectileFXForSize (FX_ProjectilHolder_Light, attackSize);
		case Models.PlayerCharacterModel.Attributs.Dark: return GetProjectileFXForSize (FX_ProjectilHolder_Dark, attackSize);
		default: return null;
		}
	}

	public GameObject GetProjectileEffectForCharacter(string key){
		// Returns the prefab of the first StartupEffectList entry with an exactly matching key. A
		// null or empty key, or no match, gives null.
		if (string.IsNullOrEmpty (key)) {
			return null;		
		}
		var result = StartupEffectList.Find (a => a.key == key);
		if (result != null) {
			return result.prefab;
		}
		return null;
	}

	public CommonResourceHolder.FormationBonusSprites GetSpritesForSkillEffect(Models.SkillModel.SkillEffects skillEffect){
		// Only the attack, damage-cut and speed buffs have sprites. Every other effect returns
		// null.
		switch (skillEffect) {
		case Models.SkillModel.SkillEffects.AttackUp_Percent: return Buff_Attack;
		case Models.SkillModel.SkillEffects.DamageCut_Percent: return Buff_Defense;
		case Models.SkillModel.SkillEffects.SpeedUp: return Buff_Speed;
		default:return null;
		}
	}

	public GameObject GetBuffFX(){
		return FX_Buff_PoolSystem.Get ();
	}

	public GameObject GetHitFX_Normal(){
		return FX_HitEffect_Normal_PoolSystem.Get ();
	}

	public GameObject GetHitFX_DamageCut(bool right){
		// true draws from the pool built from FX_HitEffect_DamageCut, and false from the pool
		// built from FX_HitEffect_DamageCut_Left.
		if (right) {
			return FX_HitEffect_DamageCut_Right_PoolSystem.Get ();
		}
		return FX_HitEffect_DamageCut_Left_PoolSystem.Get ();
	}

	public GameObject GetHitFX_Critical(){
		return FX_HitEffect_Critical_PoolSystem.Get ();
	}

	public GameObject GetUniqueHitFX(string key){
		// Returns null for a key that was never preset, or whose preset found no usable prefab.
		if (ActiveEffect_PoolSystems.ContainsKey (key) && ActiveEffect_PoolSystems [key] != null) {
			return ActiveEffect_PoolSystems [key].Get ();
		}
		return null;
	}

	public void PresetUniqueHitEffect(string key){
		if (string.IsNullOrEmpty (key)) {
			return;			
		}
		// A key that already has a pool is skipped, so repeated presets do not build extra
		// instances. When no entry or prefab is found, nothing is stored, and a later call with
		// the same key searches again.
		if (!ActiveEffect_PoolSystems.ContainsKey (key)) {
			var result = ActiveEffectList.Find (a => a.key == key);
			if (result != null && result.prefab) {
				ActiveEffect_PoolSystems[key] = new PoolSystem();
				ActiveEffect_PoolSystems[key].GeneratePoolFromPrefab(result.prefab,10,this.transform);
			}
		}
	}
}
