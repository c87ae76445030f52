/*
 * Keeps an assigned HPGauge in step with the entity's HP. It refreshes the gauge with the ratio,
 * current HP and max HP whenever HP or max HP changes, and once straight away when a gauge is
 * assigned.
 */
using UnityEngine;

[RequireComponent(typeof(EntityController))]
[RequireComponent(typeof(EntityCharacteristicsController))]
public class EntityHPGaugeController : MonoBehaviour {

	protected EntityController entityController;

	protected HPGauge HPGauge;


	//----------------------------------------
	// Initialize
	protected virtual void Awake() {
		entityController = GetComponent<EntityController>();
	}

	protected virtual void Start() {
		entityController.CharacteristicsController.OnHPChanged += onHPChanged;
		// OnMaxHPChanged fires before CurrHP is adjusted, so one change to max HP can refresh the
		// gauge twice.
		entityController.CharacteristicsController.OnMaxHPChanged += onHPChanged;
	}


	//----------------------------------------
	// Public API
	public void SetHPGauge(HPGauge gauge) {
		HPGauge = gauge;

		refreshValue();
	}

	private void refreshValue() {
		if (HPGauge != null) {
			HPGauge.SetValue(entityController.CharacteristicsController.CurrHPRatio,
			                 entityController.CharacteristicsController.CurrHP,
			                 entityController.CharacteristicsController.MaxHP);
		}
	}

	private void onHPChanged() {
		refreshValue();
	}
}
