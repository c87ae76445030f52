/*
 * Declares the callback type used by ISkeletonAnimation's bone-update events; each handler
 * receives the SkeletonRenderer being updated.
 */
using UnityEngine;

public delegate void UpdateBonesDelegate (SkeletonRenderer skeletonRenderer);
