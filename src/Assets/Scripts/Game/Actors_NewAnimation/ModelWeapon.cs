/*
 * Indexes the child WeaponInfos by WeaponID in Start, so callers can look up a weapon by its id.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModelWeapon : MonoBehaviour {

    private WeaponInfos[] Weapons;
    private Dictionary<int, WeaponInfos> WeaponInfoForID = new Dictionary<int, WeaponInfos>();

    private void Start() {
        this.Weapons = this.GetComponentsInChildren<WeaponInfos>();

        for (int iWeapon = 0; iWeapon < this.Weapons.Length; iWeapon++) {

            // When ids repeat, the first weapon found in the child search is kept.
            if ( this.WeaponInfoForID.ContainsKey(this.Weapons[iWeapon].WeaponID) ) {
                continue;
            }

            this.WeaponInfoForID.Add(this.Weapons[iWeapon].WeaponID, this.Weapons[iWeapon]);
        }
    }


    /// <summary>
    /// The argument is a WeaponID, not an array position; unknown ids, or calls before Start,
    /// return null.
    /// </summary>
    public WeaponInfos GetWeaponForIndex( int weaponIndex ) {
        WeaponInfos info = null;
        this.WeaponInfoForID.TryGetValue(weaponIndex, out info);
        return info;
    }
}
