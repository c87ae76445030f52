/*
 * Singleton that supplies pooled floating battle texts and formation bonus icons. Start fills one
 * pool for each text type and one for bonus icons, each with ten instances under TextHolder.
 * SpawnText takes an instance from the matching pool and initialises it at a transform or a world
 * position. WorldToCanvasPosition turns world points into positions relative to the canvas pivot.
 */
using UnityEngine;

public class BattleTextUIController : SimpleSingleton<BattleTextUIController>
{
    /// <summary>
    /// Number of instances created in each pool during Start.
    /// </summary>
    private const int PoolElementCount = 10;
    /// <summary>
    /// Each text type has its own prefab and pool, and GetElementForType maps a type to its pool.
    /// </summary>
    public enum TextTypes
    {
        EnemyDamage,
        EnemyDamageEffective,
        EnemyDamageNonEffective,

        PlayerDamage,
        PlayerDamageEffective,
        PlayerDamageNonEffective,
        PlayerHeal
    }
    public enum FormationBonusTypes
    {
        AttackUp,
        AttackDown,
        DefenseUp,
        DefenseDown,
        HealthUp,
        HealthDown,
        SpeedUp,
        SpeedDown
    }

    public Transform TextHolder;

    public GameObject EnemyDamageTextPrefab;
    public GameObject EnemyDamageEffectiveTextPrefab;
    public GameObject EnemyDamageNonEffectiveTextPrefab;

    public GameObject PlayerDamageTextPrefab;
    public GameObject PlayerDamageEffectiveTextPrefab;
    public GameObject PlayerDamageNonEffectiveTextPrefab;

    public GameObject PlayerHealTextPrefab;

    public GameObject FormationBonusPrefab;
    public RectTransform Canvas;


    private PoolSystem EnemyDamageTextPool = new PoolSystem();
    private PoolSystem EnemyDamageEffectiveTextPool = new PoolSystem();
    private PoolSystem EnemyDamageNonEffectiveTextPool = new PoolSystem();
    private PoolSystem PlayerDamageTextPool = new PoolSystem();
    private PoolSystem PlayerDamageEffectiveTextPool = new PoolSystem();
    private PoolSystem PlayerDamageNonEffectiveTextPool = new PoolSystem();
    private PoolSystem PlayerHealTextPool = new PoolSystem();
    private PoolSystem FormationBonusPool = new PoolSystem();


    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// The pools are filled here rather than in Awake, so SpawnText depends on Start having run;
    /// SpawnFormationBonus checks IsInitialized instead.
    /// </summary>
    private void Start()
    {
        this.EnemyDamageTextPool.GeneratePoolFromPrefab(this.EnemyDamageTextPrefab, PoolElementCount, this.TextHolder);
        this.EnemyDamageEffectiveTextPool.GeneratePoolFromPrefab(this.EnemyDamageEffectiveTextPrefab, PoolElementCount, this.TextHolder);
        this.EnemyDamageNonEffectiveTextPool.GeneratePoolFromPrefab(this.EnemyDamageNonEffectiveTextPrefab, PoolElementCount, this.TextHolder);
        this.PlayerDamageTextPool.GeneratePoolFromPrefab(this.PlayerDamageTextPrefab, PoolElementCount, this.TextHolder);
        this.PlayerDamageEffectiveTextPool.GeneratePoolFromPrefab(this.PlayerDamageEffectiveTextPrefab, PoolElementCount, this.TextHolder);
        this.PlayerDamageNonEffectiveTextPool.GeneratePoolFromPrefab(this.PlayerDamageNonEffectiveTextPrefab, PoolElementCount, this.TextHolder);
        this.PlayerHealTextPool.GeneratePoolFromPrefab(this.PlayerHealTextPrefab, PoolElementCount, this.TextHolder);
        this.FormationBonusPool.GeneratePoolFromPrefab(this.FormationBonusPrefab, PoolElementCount, this.TextHolder);
    }

    /// <summary>
    /// Scales the UI camera's viewport point, which runs from 0 to 1, up to the canvas size, then
    /// shifts it by the pivot. Viewport (0.5, 0.5) on a 1920 by 1080 canvas with a centred pivot
    /// gives (960, 540) minus (960, 540), which is (0, 0).
    /// </summary>
    public Vector2 WorldToCanvasPosition(Vector3 position)
    {
        Vector2 viewportPosition = SimpleSingleton<BattleCameraManager>.GetInstance.UICamera.WorldToViewportPoint(position);

        viewportPosition.x *= this.Canvas.sizeDelta.x;
        viewportPosition.y *= this.Canvas.sizeDelta.y;


        viewportPosition.x -= this.Canvas.sizeDelta.x * this.Canvas.pivot.x;
        viewportPosition.y -= this.Canvas.sizeDelta.y * this.Canvas.pivot.y;

        return viewportPosition;
    }

    /// <summary>
    /// Returns null for any type without a case. Formation bonus icons come from their own pool
    /// through SpawnFormationBonus.
    /// </summary>
    public GameObject GetElementForType(BattleTextUIController.TextTypes textType)
    {
        GameObject result = null;
        switch (textType)
        {
            case TextTypes.EnemyDamage:
                result = this.EnemyDamageTextPool.Get();
                break;

            case TextTypes.EnemyDamageEffective:
                result = this.EnemyDamageEffectiveTextPool.Get();
                break;

            case TextTypes.EnemyDamageNonEffective:
                result = this.EnemyDamageNonEffectiveTextPool.Get();
                break;

            case TextTypes.PlayerDamage:
                result = this.PlayerDamageTextPool.Get();
                break;

            case TextTypes.PlayerDamageEffective:
                result = this.PlayerDamageEffectiveTextPool.Get();
                break;

            case TextTypes.PlayerDamageNonEffective:
                result = this.PlayerDamageNonEffectiveTextPool.Get();
                break;

            case TextTypes.PlayerHeal:
                result = this.PlayerHealTextPool.Get();
                break;
        }

        return result;

    }

    public void SpawnText(TextTypes textType, string text, Transform target)
    {
        GameObject go = this.GetElementForType(textType);
        BattleTextUIElementController element = go.GetComponent<BattleTextUIElementController>();

        element.Init(target, text);
    }

    public void SpawnText(TextTypes textType, string text, Vector3 worldPosition)
    {
        GameObject go = this.GetElementForType(textType);
        BattleTextUIElementController element = go.GetComponent<BattleTextUIElementController>();

        element.Init(worldPosition, text);
    }

    public void SpawnFormationBonus(BattleTextUIController.FormationBonusTypes formationBonus, Transform target)
    {
        // A call made before the pool is built, or when Get returns null, is ignored without
        // spawning anything.
        if (this.FormationBonusPool.IsInitialized == true)
        {
            GameObject go = this.FormationBonusPool.Get();
            if (go != null)
            {
                BattleFormationBonusController element = go.GetComponent<BattleFormationBonusController>();
                element.Init(target, formationBonus);
            }
        }
    }
}
