/*
 * Floating damage label that draws above its siblings and is shifted by a random offset chosen
 * once per Init.
 */
using UnityEngine;

public class BattleTextUIDamageController : BattleTextUIElementController
{
    public float RandomOffsetXRange = 25f;
    public float RandomOffsetYRange = 25f;

    private Vector3 Offset = Vector3.zero;

    public override void Init(Vector3 pos3D, string text)
    {
        base.Init(pos3D, text);
        localTransform.SetAsLastSibling();
        Offset = new Vector3(Random.Range(-RandomOffsetXRange, RandomOffsetXRange), Random.Range(-RandomOffsetYRange, RandomOffsetYRange), 0f);
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        // Added after the base LateUpdate has placed the label, so the offset stays fixed relative
        // to the followed point. Ranges of 25 give up to ±25 on each axis.
        localTransform.localPosition += Offset;
    }
}
