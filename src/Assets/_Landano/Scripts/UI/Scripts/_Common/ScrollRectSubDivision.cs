using System;
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectSubDivision : MonoBehaviour, IEndDragHandler
{
    /// <summary>
    /// A horizontal velocity magnitude at or above this steps one extra page during a fling.
    /// </summary>
    private const float XSpeedForSwitchSubDivision = 100f;

    public ScrollRect Target;

	/// <summary>
	/// Amount of page for the scroll view
	/// </summary>
	public int SubDivisions;

    /// <summary>
    /// Use velocity to determine current horizontal ratio and current subdivision
    /// </summary>
    public bool UseVelocity;

    /// <summary>
    /// Set to -1 by ClearCache, so the next computed index always counts as a change and raises
    /// OnChangeSubDivision.
    /// </summary>
    private int currSubDivision;

    public GridLayoutGroup ViewGrid;

    public event Action<int> OnChangeSubDivision;

    private void Awake()
    {
        SetSubDivisions(SubDivisions);
    }

    public void ClearCache()
    {
        currSubDivision = -1;
    }

	public void SetSubDivisions(int subDivisions)
	{
	    // Negative counts clamp to 0, which turns off paging and snapping.
	    SubDivisions = Mathf.Max(0, subDivisions);
	}

    // Compute current subdivision while dragging
	public void OnDrag(PointerEventData data)
	{
	    if (SubDivisions > 0)
	    {
            int divisionIndex = GetSubdivisionIndexForRatio(Target.horizontalNormalizedPosition);
            checkSubDivisionChange(divisionIndex);
	    }
	}

    // On drag ended, if positionn is not a multiple of subdivision, move to the closest position
	public void OnEndDrag(PointerEventData data)
	{
	    if (SubDivisions > 0)
	    {
	        this.MoveToTarget();
	    }
	}

    /// <summary>
    /// Check if the current subdivision has changed, if so, exercise the OnChangeSubDivision action
    /// </summary>
    /// <param name="currentSubDivision"></param>
    private void checkSubDivisionChange(int currentSubDivision)
    {
        if (currSubDivision != currentSubDivision)
        {
            currSubDivision = currentSubDivision;
            if (OnChangeSubDivision != null)
            {
                OnChangeSubDivision(currentSubDivision);
            }
        }
    }

    /// <summary>
    /// Compute the closest index of current ratio in the subdivisions
    /// </summary>
    /// <param name="normalizedRatio"></param>
    /// <returns></returns>
	private int GetSubdivisionIndexForRatio(float normalizedRatio)
	{
		int subDivisionIndex = 0;
		if (SubDivisions > 0)
		{
			// Each page spans 1/SubDivisions of the range. With 4 pages, a position of 0.6 gives
			// 0.6 / 0.25 = 2.4, which rounds to page 2.
			float subdivisionRatio = 1f / SubDivisions;
			subDivisionIndex = Mathf.RoundToInt(normalizedRatio / subdivisionRatio);

			// Correct one off
            if (UseVelocity && subDivisionIndex == currSubDivision)
            {
                // A fast fling that still rounds to the current page moves one page against the
                // velocity. Positive x steps back and negative x steps forward.
                if (Mathf.Abs(Target.velocity.x) >= XSpeedForSwitchSubDivision)
                {
                    subDivisionIndex += Target.velocity.x > 0 ? -1 : 1;
                }
            }
		}

		return subDivisionIndex;
	}

    /// <summary>
    /// Compute the ratio of current subdivision
    /// </summary>
    /// <param name="subDivision"></param>
    /// <returns></returns>
	private float GetRatioForSubdivision(int subDivision)
	{
		float ratio = 0f;
		if (SubDivisions > 0)
		{
			float subdivisionRatio = 1f / SubDivisions;
			ratio = subDivision * subdivisionRatio;
		}

		return ratio;
	}

    /// <summary>
    /// Move to subdivision
    /// </summary>
    /// <param name="targetSubDivision"></param>
	public void GoToSubDivision(int targetSubDivision)
	{
        LaunchMoveProcess(targetSubDivision);
	}

    /// <summary>
    /// Warp to current subvivision.
    /// </summary>
    /// <param name="targetSubDivision"></param>
    public void WarpToSubDivision(int targetSubDivision)
    {
        StopAllCoroutines();
        // Coroutines cannot start on an inactive object, so the warp is skipped while it is
        // inactive.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(MoveToTarget_IE(targetSubDivision, 0f));
        }
    }

    /// <summary>
    /// Move to target subdivision
    /// </summary>
	public void MoveToTarget()
	{
		int targetSubDivision = GetSubdivisionIndexForRatio(Target.horizontalNormalizedPosition);
        LaunchMoveProcess(targetSubDivision);
	}

    /// <summary>
    /// Move to subdivision, launch coroutine
    /// </summary>
    /// <param name="targetSubDivision"></param>
	private void LaunchMoveProcess(int targetSubDivision)
	{
		StopAllCoroutines();
		StartCoroutine(MoveToTarget_IE(targetSubDivision, 0.2f));
	}

    /// <summary>
    /// Coroutine used to move to the target subdivision
    /// </summary>
    /// <param name="targetSubDivision"></param>
    /// <param name="animTime"></param>
    /// <returns></returns>
	private IEnumerator MoveToTarget_IE(int targetSubDivision, float animTime)
	{
		// The ScrollRect stays disabled until the end of the move, so its own updates do not
		// change the position while this coroutine sets it.
		Target.enabled = false;
		checkSubDivisionChange(targetSubDivision);

		float normalizedTarget = GetRatioForSubdivision(targetSubDivision);
		// Clamped because an index below 0 or above SubDivisions maps outside the range 0 to 1.
		normalizedTarget = Mathf.Clamp(normalizedTarget, 0f, 1f);
		float startingPos = Target.horizontalNormalizedPosition;

		float lerpTime = animTime;
		float currTime = 0f;

		// If the view is already at the target, the lerp is skipped. An animTime of 0 also skips
		// the loop and snaps in one step.
		if (Mathf.Abs(startingPos - normalizedTarget) > float.Epsilon)
		{
			while (currTime < lerpTime)
			{
				Target.horizontalNormalizedPosition = Mathf.Lerp(startingPos, normalizedTarget, currTime / lerpTime);
			    adjustTargetPosition(targetSubDivision);
				currTime += Time.deltaTime;
				yield return 0;
			}
		}

		// Sets the exact target, because the loop ends before the lerp factor reaches 1.
		Target.horizontalNormalizedPosition = normalizedTarget;
        adjustTargetPosition(targetSubDivision);

        Target.enabled = true;
	}

    private void adjustTargetPosition(int targetSubDivision)
    {
        // For each subdivision, we need to adjust horizontal position tot he left so that padding left of the grid layout does not impact the ratio computation
        var deltaX = SubDivisions > 0 ? (ViewGrid.padding.left * targetSubDivision) / SubDivisions : 0;
        // Uses integer arithmetic. A padding of 10 at page 1 of 3 gives 10 / 3 = 3.
        ViewGrid.transform.localPosition += new Vector3(deltaX, 0, 0);
    }
}
