/*
 * Base class for UI Spine animations. Subclasses give a prefab path; LoadAnim clones that prefab
 * once under this object and caches its Animator, attacher holder and event dispatcher. Helper
 * methods load sprites into attachers. IsPlayingAnim updates a static lock shared by every
 * instance, so input stays disabled while any animation plays. Clearing IsPlayingAnim also
 * detaches the sound-effect handler that LoadAnim attaches.
 */
using System.Collections;
using Models;
using UnityEngine;

public abstract class ASpineAnimationController : MonoBehaviour
{
	private bool _isPlayingAnim;

	private const string FrameName = "SpineAnims/Combine/combine_flame_element_{0:D2}";
	
	protected GameObject AnimObj;
	protected Animator SpineAnimator;
	protected SpineUIAnimInfos SpineAnimInfos;
	protected SpineUIAnimEventDispatcher SpineEventDispatcher;
	
	protected abstract string SpineAnimPath{get;}

	/// <summary>
	/// Counts true assignments minus false ones, floored at 0; with two controllers playing at once
	/// the count is 2, and input returns only after both finish.
	/// </summary>
	static int inputLockCount = 0;
	public bool IsPlayingAnim
	{
		get
		{ 
			return _isPlayingAnim;
		}
		
		protected set
		{
			_isPlayingAnim = value;
			if(IsPlayingAnim) 
			{ 
				inputLockCount += 1;
			}
			else 
			{
				inputLockCount = Mathf.Max(inputLockCount - 1, 0);
			}
			SimpleSingleton<InputEventDisabler>.GetInstance.SetInputEnabled(inputLockCount == 0);
			
			if(!_isPlayingAnim && SpineEventDispatcher != null)
			{
				SpineEventDispatcher.OnPlaySE -= OnPlaySE;
			}
		}
	}
	
	public bool CanPlayNextAnim
	{
		get;
		protected set;
	}
	
	
	protected virtual void OnLoadAnim(){}

	/// <summary>
	/// Call after setting IsPlayingAnim to true. The handler added at the end is removed when the
	/// flag goes back to false, and each call adds it again even when the clone is reused.
	/// </summary>
	protected void LoadAnim()
	{
		if(AnimObj == null)
		{
			string spinePath = SpineAnimPath;

			if(!string.IsNullOrEmpty(spinePath))
			{
				AnimObj = AssetLoader.LoadAndCloneAsset<GameObject>(SpineAnimPath);
				if(AnimObj != null)
				{
					AnimObj.transform.SetParent(this.transform, false);
					AnimObj.gameObject.layer = gameObject.layer;
					SpineAnimator = AnimObj.GetComponent<Animator>();
					SpineAnimInfos = AnimObj.GetComponent<SpineUIAnimInfos>();
					SpineEventDispatcher = AnimObj.GetComponent<SpineUIAnimEventDispatcher>();
					OnLoadAnim();
				}
			}
		}
		if(SpineEventDispatcher != null)
		{
			SpineEventDispatcher.OnPlaySE += OnPlaySE;
		}
	}
	
	protected void AttachSprite(SpriteAttacher attacher, Sprite sprite)
	{
		if(attacher != null && sprite != null)
		{
			attacher.sprite = sprite;
			if(sprite != null)
			{
				attacher.Attach();
			}
		}
	}

	protected void AttachCharacter(SpriteAttacher attacher, PlayerCharacterModel character, bool useIcon)
	{
		string id = string.Empty;
		if(useIcon)
		{
			id = Constants.GetCharacterIcon_Path(character);
		}
		else
		{
			id = Constants.GetCharacterBust_Path(character);
		}
		Sprite sprite = AssetLoader.LoadAsset<Sprite>(id);
		AttachSprite(attacher, sprite);
	}
	
	protected void AttachFrameCharacter(SpriteAttacher attacher, PlayerCharacterModel character)
	{
		// D2 pads the element ID, so element_id 3 gives the suffix _03.
		string id = string.Format(FrameName, character.element_id);
		Sprite sprite = AssetLoader.LoadAsset<Sprite>(id);
		AttachSprite(attacher, sprite);
	}
	
	protected void AttachBGCharacter(SpriteAttacher attacher, PlayerCharacterModel character)
	{
		Sprite sprite = SimpleSingleton<CommonResourceHolder>.GetInstance.GetFrameBGSpriteForAttribut(character.Attribut);
		AttachSprite(attacher, sprite);
	}
	
	private IEnumerator WaitForTAP_IE()
	{
		// Waits until the left mouse button goes down in some frame.
		while(!Input.GetMouseButtonDown(0))
		{
			yield return 0;
		}
		yield break;
	}
	protected Coroutine WaitForTap()
	{
		return StartCoroutine(WaitForTAP_IE());
	}
	
	
	private void OnPlaySE(AnimationEvent animEvent)
	{
		// The event's integer parameter picks the clip; for example, 12 plays "Sounds/SE/12".
		string soundID = string.Format("Sounds/SE/{0}", animEvent.intParameter);
		SoundManager.PlaySE(soundID);
	}
}
