/*
 * Creates and caches one BoneFollower object per Spine bone name, parented under SkeletonRenderer,
 * so other components can attach objects to bones by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpineFollowBoneManager : MonoBehaviour {

	public const string BONE_root	= "root";
	public const string BONE_Body	= "body_01";
	public const string BONE_Head	= "head";


	public SkeletonRenderer SkeletonRenderer;
	public Vector3 BoneInitPos = Vector3.zero;
	/// <summary>
	/// Keyed by bone name; a destroyed follower compares equal to null and is rebuilt on the next
	/// request.
	/// </summary>
	private Dictionary<string, Transform> BoneFollowerForBones = new Dictionary<string, Transform>();

	public Transform GetTransform(string boneName) {
        return this.GetTransform( boneName, followZOrder: false );
    }
    public Transform GetTransform(string boneName, bool followZOrder ) {
        Transform boneFollower = null;
        bool isDefined = this.BoneFollowerForBones.TryGetValue( boneName, out boneFollower );
     
        // Only the first request for a bone sets followZOrder, and later requests get the cached
        // follower unchanged.
        if (!isDefined || boneFollower == null) {
            GameObject followerObject = new GameObject( string.Format( "Attach_{0}", boneName ) );
            followerObject.transform.SetParent( this.SkeletonRenderer.transform, false );
            
            BoneFollower bf = followerObject.AddComponent<BoneFollower>();
            bf.SkeletonRenderer = this.SkeletonRenderer;
            bf.boneName         = boneName;
            bf.followZOrder     = followZOrder;
             
            bf.initPos          = this.BoneInitPos;

            boneFollower = bf.transform;
            // BoneInitPos is written both to the follower's initPos and, right after creation, as
            // its world position.
            followerObject.transform.position = this.BoneInitPos;
            this.BoneFollowerForBones[boneName] = boneFollower;
        }
        return boneFollower;
    }
}
