/*
 * Instantiates prop prefabs and parents them to Spine bone followers taken from
 * SpineFollowBoneManager. Awake attaches each configured pair that has both a prefab and a bone
 * name, but only when a SkeletonRenderer is assigned or found on this object. AttachNewProps adds
 * more props at runtime and returns the new instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropsAttacher : MonoBehaviour {

    [System.Serializable]
    public class PropsPair {
        public GameObject PropsPrefab;
        [SpineBone( dataField:"skeletonRenderer" )]
        public string BoneName;

    }

    /// <summary>
    /// Looked up in Awake; the bone follower transforms come from this manager, not from
    /// skeletonRenderer.
    /// </summary>
    private SpineFollowBoneManager spineFollowBoneManager;
    public SkeletonRenderer skeletonRenderer;
    public List<PropsPair> PropsNewPair = new List<PropsPair>();

    private void Awake()
    {
        this.spineFollowBoneManager = this.GetComponent<SpineFollowBoneManager>();
        if (this.skeletonRenderer == null) {
            this.skeletonRenderer = this.GetComponent<SkeletonRenderer>();
        }
        if (this.skeletonRenderer != null) {
            this.AttachProps();
        }
    }

    public GameObject AttachNewProps( string boneName, GameObject propsPrefab ) {
        return this.AttachProps(boneName, propsPrefab);
    }

    /// <summary>
    /// Returns null and instantiates nothing when no follower transform comes back.
    /// </summary>
    private GameObject AttachProps( string boneName, GameObject propsPrefab ) {
        Transform followBoneTr = this.spineFollowBoneManager.GetTransform(boneName);

        GameObject newObject = null;

        if (followBoneTr != null) {
            newObject = GameObject.Instantiate(propsPrefab);
            // worldPositionStays false keeps the prefab's own local position and rotation relative
            // to the bone follower.
            newObject.transform.SetParent(followBoneTr, worldPositionStays:false );
        }
        return newObject;

    }

    private void AttachProps( PropsPair propsPair ) {
        this.AttachProps( propsPair.BoneName, propsPair.PropsPrefab );
    }

    private void AttachProps() {
        for (int iProps = 0; iProps < this.PropsNewPair.Count; iProps++) {
            if ( this.PropsNewPair[iProps].PropsPrefab != null 
                && !string.IsNullOrEmpty( this.PropsNewPair[iProps].BoneName ) ) {
                this.AttachProps(this.PropsNewPair[iProps]);
            }
        }
    }


}
