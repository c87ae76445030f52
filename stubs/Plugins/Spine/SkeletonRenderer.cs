// Stand-in for the spine-unity runtime's components (SkeletonRenderer, SkeletonAnimation, BoneFollower, [SpineBone]): nothing is drawn, they keep the state the game sets.
using System;
using Spine;
using UnityEngine;

public class SkeletonRenderer : MonoBehaviour
{
	public Skeleton skeleton;

	public bool valid;

	public Skeleton Skeleton
	{
		get
		{
			if (skeleton == null) Reset();
			return skeleton;
		}
	}

	protected virtual void Awake()
	{
		Reset();
	}

	// rebuilds the skeleton in its setup pose
	public virtual void Reset()
	{
		// Always builds an empty skeleton and sets valid, where spine-unity builds it from its
		// SkeletonDataAsset and leaves it invalid when that asset is missing.
		skeleton = new Skeleton();
		valid = true;
	}
}

public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation
{
	public bool loop;

	public float timeScale = 1f;

	public string AnimationName;

	public event UpdateBonesDelegate UpdateLocal;

	public event UpdateBonesDelegate UpdateWorld;

	public event UpdateBonesDelegate UpdateComplete;

	public virtual void LateUpdate()
	{
		if (UpdateLocal != null) UpdateLocal(this);
		if (UpdateWorld != null) UpdateWorld(this);
		if (UpdateComplete != null) UpdateComplete(this);
	}
}

public class BoneFollower : MonoBehaviour
{
	public SkeletonRenderer SkeletonRenderer;

	public string boneName;

	public bool followZOrder;

	public Vector3 initPos;
}

[AttributeUsage(AttributeTargets.Field)]
public class SpineBoneAttribute : Attribute
{
	public string startsWith;

	public string dataField;

	public SpineBoneAttribute(string startsWith = "", string dataField = "")
	{
		this.startsWith = startsWith;
		this.dataField = dataField;
	}
}
