/*
 * Tags a particle effect with an id and a custom number; Awake caches the ParticleSystem on this
 * object, which stays null if none is attached.
 */
using UnityEngine;

public class AnimationFXDefinition : MonoBehaviour 
{
	public int CustomID = 0;
	public AnimationFXEventController.FXIds FXId = AnimationFXEventController.FXIds.Footsteps;

	public ParticleSystem FXSystem {get; private set;}

	void Awake()
	{
		FXSystem = GetComponent<ParticleSystem>();
	}
}
