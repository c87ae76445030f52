/*
 * Shows one character inside a capsule sprite chosen by rarity. Init spawns a CharacterEntry from
 * the prefab under EntryHolder, fills it from the model and can play the "Appear" animation.
 * Execute_Discover then plays "Reveal" or jumps straight to the revealed layout. Both return a
 * Coroutine the caller can yield on, or null when nothing animates.
 */
using Models;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DropCapsuleController : MonoBehaviour
{
    public CharacterEntry EntryPrefab;
    public Transform EntryHolder;
    public Animator Animator;
	public Image CapsuleImage;

    public CharacterEntry Entry { get; private set; }

	private void SetCapsule(PlayerCharacterModel.Rarities rarity)
	{
		CapsuleImage.sprite = CommonResourceHolder.GetInstance.GetCapsuleSpriteForRarity(rarity);
	}

	public Coroutine Init(PlayerCharacterModel playerModel, bool playAnim)
	{
        // Create entry from prefab
        GameObject inst = Instantiate(EntryPrefab.gameObject);
        inst.transform.SetParent(EntryHolder, false);
        Entry = inst.GetComponent<CharacterEntry>();

	    SetCapsule(playerModel.Rarity);

        Entry.ClearEvents();
        Entry.Init(playerModel);
        Entry.gameObject.SetActive(true);
		
		if (playAnim)
		{
			return StartCoroutine(Appear_IE());
		}

		return null;
	}

	public Coroutine Execute_Discover(bool skip)
	{
		if (!skip)
		{
			return StartCoroutine(Discover_IE());
		}
		else
		{
			// The Animator is disabled first so that it cannot overwrite these scales on a later
			// update.
			Animator.enabled = false;
			CapsuleImage.transform.localScale = Vector3.zero;
			EntryHolder.transform.localScale = Vector3.one;
			return null;
		}
	}

	#region Anim Routines

	private IEnumerator Appear_IE()
	{
		Animator.enabled = true;
		Animator.Play("Appear");
		// Polling starts one frame after Play, because the state info may still describe the
		// previous state in the frame Play is called.
		yield return 0;

		while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99f)
		{
			yield return 0;
		}
	}

	private IEnumerator Discover_IE()
	{
		Animator.enabled = true;
		Animator.Play("Reveal");
		yield return 0;

		while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99f)
		{
			yield return 0;
		}
	}

	#endregion
}
