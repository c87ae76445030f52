/*
 * Tags a weapon with an id and origin transform; ModelWeapon collects these by WeaponID.
 */
using UnityEngine;

public class WeaponInfos : MonoBehaviour {

    public int WeaponID;
    public Transform WeaponOrigin;

}
