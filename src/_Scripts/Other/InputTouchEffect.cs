using UnityEngine;
using System.Collections;

public class InputTouchEffect : SimpleSingleton<InputTouchEffect> {
	public bool IsActive { get; private set; }
	
	// Effects
	public GameObject ClickPrefabFX;
	private PoolSystem ClickFXPool = new PoolSystem();
	
	// Use this for initialization
	void Start () {
		// Generate the FX
		if(ClickPrefabFX != null) {
			IsActive = true;
			// Creates five effect instances, parented under this object.
			ClickFXPool.GeneratePoolFromPrefab(ClickPrefabFX, 5, transform);
		}
		
		// Disable this when there is no FX
		enabled = IsActive;
	}
	
	void OnLevelWasLoaded (int level)
	{
	}
	
	void OnClick() {
		// Show the FX
		if(!IsActive)
			return;
		
		// No effect is shown when the scene has no main camera.
		if(Camera.main != null) {
			GameObject fxObj = ClickFXPool.Get();
			StartCoroutine(FX_IE(fxObj));
		}
	}
	
	IEnumerator FX_IE(GameObject fxObj) {
		// Move the FX to the touch position
		fxObj.transform.position = Input.mousePosition;
		fxObj.SetActive(true);
		
		Animator anim = fxObj.GetComponent<Animator>();
		
		// Wait a while to reset the scale
		yield return 0;
		fxObj.transform.localScale = Vector3.one;
		anim.Play("Tap");
		
		// Waits until layer 0 is 95% through its current state, then hides the object.
		while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.95f) {
			yield return 0;
		}
		
		fxObj.SetActive(false);
	}
	
	void LateUpdate()
	{
		// An effect triggers only on the frame the left button goes down.
		if (Input.GetMouseButtonDown (0))
		{
			OnClick ();
		}
	}
}
