/*
 * Adds speed and per-hit attack scaling to the shared entity characteristics, and answers damage
 * with animation and colour feedback. SPD combines natural speed, a non-negative factor and a flat
 * bonus, and the attack controller turns it into its rest time between combos.
 */
using UnityEngine;
using Models;

[RequireComponent(typeof(ActorController))]
public class ActorCharacteristicsController : EntityCharacteristicsController
{
	protected ActorController actorController;

	public int natural_SPD { get; protected set; }

	private float _SPD_Factor = 1f;
	public virtual float SPD_Factor
	{
		get
		{
			return _SPD_Factor;
		}
		set
		{
			// Negative factors are clamped to 0, which leaves SPD equal to Bonus_SPD alone.
			_SPD_Factor = Mathf.Max(0, value);
		}
	}

	public int Bonus_SPD { get;	set; }

	public override float ATK_Factor
	{
		get
		{
			if (actorController != null && actorController.ModelLoader.IsModelLoaded && actorController.ModelLoader.ModelInfos.AttackCountPerAnim > 0)
			{
				// The factor is split across the hits of one animation, so a factor of 1 with 2
				// attacks per animation gives 0.5 per hit; before the model loads, the full factor
				// is returned.
				return base.ATK_Factor / actorController.ModelLoader.ModelInfos.AttackCountPerAnim;
			}

			return base.ATK_Factor;
		}
		set
		{
			base.ATK_Factor = value;
		}
	}

    protected override void Awake()
    {
        base.Awake();

        actorController = GetComponent<ActorController>();
    }

    public int SPD
    {
        get
        {
            // Rounded up before the bonus is added: natural 101 with factor 1.25 gives 126.25, so
            // 127 plus Bonus_SPD.
            return Mathf.CeilToInt(natural_SPD * SPD_Factor) + Bonus_SPD;
        }
    }

	public override void SubHP(int hp, DamageOrigins origin)
	{
		base.SubHP(hp, origin);

		if (actorController.AnimationController != null)
		{
			actorController.AnimationController.SetDamage();
		}	

		if (actorController.ColorController !=null)
		{
			actorController.ColorController.DoDamageColor();
		}
	}


    public override void Initialize()
    {
        base.Initialize();

        natural_DEF = 0;

        // Defaults used when there is no character data: no defence and a speed of 100.
        natural_SPD = 100;
    }

    public void Initialize(PlayerCharacterModel data)
    {
        base.Initialize();

		SetMaxHP(data.hp);
        natural_ATK = data.attack;
        natural_DEF = data.defense;
        natural_SPD = data.speed;
    }
}
