/*
 * Holds an entity's hit points, combat stats and stun state. Each stat is a natural value scaled
 * by an overridable factor plus a flat bonus. Every HP write goes through SetCurrHP, which clamps
 * the value and raises OnHPChanged; the death and HP gauge components listen to that event. A stun
 * must get past death, invincibility and POISE, passes knockback on to the move controller, and
 * runs a per-frame countdown whose end raises OnEndStun, which input locking listens for.
 */
using System;
using System.Collections;

using UnityEngine;

[RequireComponent(typeof(EntityController))]
[RequireComponent(typeof(EntityDeathController))]
public class EntityCharacteristicsController : MonoBehaviour {

	//----------------------------------------
	// Public enums
	public enum DamageOrigins {
		None,
		Effective,
		NonEffective,
	}


	//----------------------------------------
	// Event
	public event Action OnMaxHPChanged;
	public event Action OnHPChanged;
	public event Action OnReceiveStun;
	public event Action OnEndStun;


	//----------------------------------------
	// Public properties
	public virtual int CurrHP { get; private set; }
	/// <summary>
	/// For example, CurrHP 5 of MaxHP 20 gives 0.25; EntityDeathController treats a ratio at or
	/// below float.Epsilon as dead.
	/// </summary>
	public float CurrHPRatio { get { return (MaxHP > 0 ? (float)CurrHP / (float)MaxHP : 0); } }

	public virtual int natural_MaxHP { get; protected set; }
	public virtual int natural_ATK { get; protected set; }
	public virtual int natural_POISE { get; protected set; }
	public virtual int natural_DEF { get; protected set; }

	public virtual float MaxHP_Factor { get { return 1.0f; } }
	public virtual float ATK_Factor { get { return _ATK_Factor; } set { _ATK_Factor = Mathf.Max(0.0f, value); } }
	public virtual float DEF_Factor { get { return 1.0f; } }
	public virtual float POISE_Factor { get { return 1.0f; } }
	public int Bonus_ATK { get; set; }
	public int Bonus_POISE { get; set; }
	public int Bonus_DEF { get; set; }

	public virtual float DMG_Ratio { get { return _dmg_ratio; } set { _dmg_ratio = Mathf.Max(value, 0.0f); } }

	/// <summary>
	/// Each stat is the rounded natural value times its factor, plus its bonus; e.g. natural_ATK
	/// 10, ATK_Factor 1.3 and Bonus_ATK 2 give 13 + 2 = 15. MaxHP has no bonus and a floor of 1.
	/// </summary>
	public int MaxHP { get { return Mathf.Max(1, Mathf.RoundToInt(natural_MaxHP * MaxHP_Factor)); } }
	public int ATK { get { return Mathf.RoundToInt(natural_ATK * ATK_Factor) + Bonus_ATK; } }
	public int DEF { get { return Mathf.RoundToInt(natural_DEF * DEF_Factor) + Bonus_DEF; } }
	public int POISE { get { return Mathf.RoundToInt(natural_POISE * POISE_Factor) + Bonus_POISE; } }
	public int Weight { get; private set; }

	/// <summary>
	/// A counter rather than a flag, so separate sources can hold overlapping locks; the entity
	/// stays invincible while any lock remains.
	/// </summary>
	public virtual bool IsInvincible { get { return _invincibleLock > 0; } }
	public bool IsStunned { get; private set; }
	public float StunTimer { get; private set; }

	public UnitController LastAttackedUnit { get; set; }

	//----------------------------------------
	// Private members
	private int _invincibleLock = 0;
	protected EntityController entityController;
	private float _ATK_Factor = 1.0f;
	float _dmg_ratio = 1.0f;



	//----------------------------------------
	// Initialize
	protected virtual void Awake() {
		entityController = GetComponent<EntityController>();
	}


	//----------------------------------------
	// Public API

	public virtual void Initialize() {
		natural_MaxHP = 10;
		natural_ATK = 1;
		natural_POISE = 0;
	}

	//----------
	// HP

	public virtual int GetSelfHealValue() {
		int healValue = 0;
        // Heals heal_factor percent of the missing HP, but only when battle data exists and the
        // factor is positive; e.g. MaxHP 100, CurrHP 40 and factor 25 give round(60 * 0.25) = 15.
        if( MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData != null ) {
            int healFactor = SimpleSingleton<BattlePhaseManager>.GetInstance.CurrentSet.heal_factor;
            if( healFactor > 0 ) {
                int missingHp = MaxHP - CurrHP;
                healValue = Mathf.RoundToInt(missingHp * ((float)healFactor / 100f));
            }
        }
		return healValue;
	}

	public virtual void DoSelfHeal() {
		int heal = GetSelfHealValue();
		SimpleSingleton<DamageManager>.GetInstance.DoHeal(entityController, entityController, heal);
	}

	public virtual void DoSelfFullHeal() {
		int heal = MaxHP;
		SimpleSingleton<DamageManager>.GetInstance.DoHeal(entityController, entityController, heal);
	}

	public virtual void SetMaxHP(int newMaxHP, float currHPRatio, bool fullHeal) {
		natural_MaxHP = newMaxHP;

		// Raised before CurrHP is adjusted, so listeners first see the new MaxHP together with the
		// old CurrHP.
		if (OnMaxHPChanged != null) {
			OnMaxHPChanged();
		}

		if (fullHeal) {
			SetCurrHP(MaxHP);

		} else {
			// Keeps the given ratio, rounding up so that any positive ratio leaves at least 1 HP;
			// e.g. MaxHP 15 at ratio 0.5 gives ceil(7.5) = 8.
			int newHp = Mathf.CeilToInt(MaxHP * currHPRatio);
			newHp = Mathf.Clamp(newHp, 0, MaxHP);
			if (newHp != CurrHP) {
				SetCurrHP(newHp);
			}
		}
	}

	public virtual void SetMaxHP(int newMaxHP) {
		SetMaxHP(newMaxHP, CurrHPRatio, true);
	}

	public virtual void RefreshMaxHP(float currHPRatio) {
		SetMaxHP(natural_MaxHP, currHPRatio, false);
	}

	public virtual void RefreshMaxHP(bool fullHeal) {
		SetMaxHP(natural_MaxHP, CurrHPRatio, fullHeal);
	}

	public virtual void RefreshMaxHP() {
		RefreshMaxHP(false);
	}

	public void SetCurrHP(int newHP) {
		// Clamps to 0..MaxHP and raises OnHPChanged only on an actual change, so repeated writes
		// at zero HP do not notify again.
		newHP = Mathf.Clamp(newHP, 0, MaxHP);
		if (newHP != CurrHP) {
			CurrHP = newHP;
			if (OnHPChanged != null) {
				OnHPChanged();
			}
		}
	}

	public virtual void AddHP(int hp) {
		SetCurrHP(CurrHP + hp);
	}

	public virtual void SubHP(int hp, DamageOrigins origin) {
		if (!IsInvincible) {
			SetCurrHP(CurrHP - hp);
		}
	}

	public virtual void SubHP(int hp, DamageOrigins origin, UnitController unitTarget) {
		LastAttackedUnit = unitTarget;
		SubHP(hp, origin);
	}

	public void AddInvincibleLock() {
		++_invincibleLock;
	}

	public void RemoveInvincibleLock() {
		--_invincibleLock;
	}

	/// <summary>
	/// The stun is refused when the entity is dead, invincible, or stunForce is below POISE; e.g.
	/// POISE 7 ignores a force of 6 but accepts 7.
	/// </summary>
	public void Stun(Vector3 direction, float stunForce, float knockBackForce, float duration, float knockBackDuration) {
		if (entityController.DeathController.IsDead) {
			return;
		}
		if (IsInvincible) {
			return;
		}
		if (stunForce < POISE) {
			return;
		}

		// Weight absorbs knockback, with a floor of 0; e.g. a force of 10 against Weight 3 leaves
		// 7.
		knockBackForce = Mathf.Max(0, knockBackForce - Weight);

		// Overlapping stuns keep the longer remaining time rather than adding the two; a zero
		// duration with no stun running stops here.
		StunTimer = Mathf.Max(StunTimer, duration);
		if (StunTimer <= float.Epsilon) {
			return;
		}
		if (OnReceiveStun != null) {
			OnReceiveStun();
		}
		// Only one countdown runs at a time; StartCoroutine executes up to the first yield, so
		// IsStunned is already true when this call returns.
		if (!IsStunned) {
			StartCoroutine(DoKnockback_IE());
		}

		if (knockBackForce > float.Epsilon && knockBackDuration > float.Epsilon && entityController.MoveController != null) {
			entityController.MoveController.KnockBack(direction, knockBackForce, knockBackDuration);
		}
	}

	/// <summary>
	/// Counts StunTimer down in scaled time once per frame. If CancelStun has already cleared
	/// IsStunned, it exits without calling CancelStun again, so OnEndStun is raised once.
	/// </summary>
	IEnumerator DoKnockback_IE() {
		IsStunned = true;
		while (StunTimer > 0) {
			yield return 0;
			if (!IsStunned) {
				yield break;
			}
			StunTimer -= Time.deltaTime;
		}
		IsStunned = false;
		CancelStun();
	}

	public void CancelStun() {
		StunTimer = 0;
		IsStunned = false;
		if (OnEndStun != null) {
			OnEndStun();
		}
	}
}
