/*
 * Exposes an EntityController reference through a public, serialized field.
 */
using UnityEngine;

public class EntityContainer : MonoBehaviour {

	public EntityController Entity;

}
