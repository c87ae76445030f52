/*
 * A menu drawn on its own canvas that turns its stack depth into a canvas sorting order and blocks
 * raycasts only while it has focus. It can also be switched on briefly to run a subclass loading
 * coroutine while holding WorldLoader's loading lock.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent( typeof(CanvasGroup), typeof(Canvas), typeof(GraphicRaycaster) )]
public class MenuEntry : AMenu
{
	protected Canvas Canvas;
	protected CanvasGroup CanvasGroup;

	public bool IsOverPortalMenu = false;

	protected override void Awake ()
	{
		base.Awake();
		
		Canvas = GetComponent<Canvas>();
		CanvasGroup = GetComponent<CanvasGroup>();
		// Overriding sorting lets the sortingOrder set in SetDepth apply even when this canvas is
		// nested.
		Canvas.overrideSorting = true;

		// Menus begin hidden unless WorldLoader is already ready.
		if( !WorldLoader.GetInstance.IsReady )
			OnDeactivate();
	}

	protected virtual void Start()
	{
		Canvas.overrideSorting = true;
	}

	public Coroutine LaunchLoading()
	{
		// The coroutine runs on MenuManager, so it keeps going even though Load_IE deactivates
		// this object.
		return MenuManager.GetInstance.StartCoroutine( Load_IE() );
	}
	
	protected virtual IEnumerator ExecuteLoad_IE()
	{
		yield break;
	}

	private IEnumerator Load_IE()
	{
		WorldLoader.GetInstance.AddLoadingLock(this);
		
		// The object stays active only while ExecuteLoad_IE runs, and the lock is released only
		// after that.
		gameObject.SetActive(true);
		
		yield return MenuManager.GetInstance.StartCoroutine( ExecuteLoad_IE() );
		
		gameObject.SetActive(false);
		
		WorldLoader.GetInstance.ReleaseLoadingLock(this);
	}
	
	public override void OnGainFocus()
	{
		base.OnGainFocus();
		CanvasGroup.blocksRaycasts = true;
	}
	
	public override void OnLoseFocus()
	{
		base.OnLoseFocus();
		CanvasGroup.blocksRaycasts = false;
	}
	
	public override void SetDepth(int depth)
	{
		// For example, depth 2 gives sortingOrder 20, or 270 when IsOverPortalMenu is set.
		depth = IsOverPortalMenu ? 250 + depth*10 : depth * 10;
		base.SetDepth(depth);
		// Canvas can still be unset if SetDepth is called before Awake.
		if( Canvas == null )
		{
			Canvas = GetComponent<Canvas>();
		}
		Canvas.sortingOrder = depth;
	}
	
	public override void OnTransitionEnterStart()
	{
		base.OnTransitionEnterStart();

		if( CanvasGroup == null ) CanvasGroup = GetComponent<CanvasGroup>();

		// Each entering transition starts from full opacity.
		CanvasGroup.alpha = 1;
	}
}
