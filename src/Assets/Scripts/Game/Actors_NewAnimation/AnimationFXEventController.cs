/*
 * Plays and stops particle effects on child AnimationFXDefinition components, addressed by an
 * integer FX id. Every lookup goes through GetFXDefForID, which scans the children once, keeps
 * that array, and remembers the result for each id in a dictionary. OnEnable stops every effect in
 * the kept array, so nothing keeps playing when the object is enabled again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationFXEventController : MonoBehaviour {

    [Serializable]
    public class FXDefinition {
        public FXIds FXType;
        public int CustomID;
    }

    public enum FXIds {
        CustomID = 0,
        
        Footsteps = 10,
        Dodge = 11,

        AttackFX = 50,
    }

    /// <summary>
    /// Filled on the first id lookup, so it stays null, and OnEnable stops nothing, until PlayFX or
    /// StopFX has run once.
    /// </summary>
    private AnimationFXDefinition[] CachedFXDefinitions = null;
    private Dictionary<FXIds, AnimationFXDefinition> FXDefinitions = new Dictionary<FXIds, AnimationFXDefinition>();

    private void OnEnable() {
        if ( this.CachedFXDefinitions != null ) {
            for ( int iDef = 0; iDef < this.CachedFXDefinitions.Length; iDef++ ) {
                this.StopFXFromDef( this.CachedFXDefinitions[iDef] );
            }
        }
    }

    private AnimationFXDefinition GetFXDefForID( int fxID ) {
        AnimationFXDefinition fxDef = null;
        // The cast to FXIds only builds the key, so ids that are not named in the enum still work.
        bool alreadyDefined = this.FXDefinitions.TryGetValue( (FXIds)fxID, out fxDef );
        if ( !alreadyDefined ) {

            if ( this.CachedFXDefinitions == null ) {
                this.CachedFXDefinitions = this.gameObject.GetComponentsInChildren<AnimationFXDefinition>();
            }

            if ( this.CachedFXDefinitions != null ) {
                for ( int iDef = 0; iDef < this.CachedFXDefinitions.Length; iDef++ ) {
                    // There is no break, so when several definitions share an id, the last one in
                    // the array wins.
                    if ( (int)this.CachedFXDefinitions[iDef].FXId == fxID ) {
                        fxDef = this.CachedFXDefinitions[iDef];
                    }
                }

                // A miss is stored as null too, so later calls for that id return null without
                // scanning for children added afterwards.
                this.FXDefinitions.Add( (FXIds)fxID, fxDef );
            }
        }
        return fxDef;
    }

    public void PlayFX( int fxID ) {
        AnimationFXDefinition fxDef = this.GetFXDefForID( fxID );
        if ( fxDef != null && fxDef.FXSystem != null ) {
            fxDef.FXSystem.Play( withChildren: true );
        }
    }

    private void StopFXFromDef( AnimationFXDefinition fxDef ) {
        if ( fxDef != null && fxDef.FXSystem != null ) {
            fxDef.FXSystem.Stop( withChildren: true );
        }
    }

    public void StopFX( int fxID ) {
        AnimationFXDefinition fxDef = this.GetFXDefForID( fxID );
        if ( fxDef != null ) {
            this.StopFXFromDef( fxDef );
        }
    }


}
