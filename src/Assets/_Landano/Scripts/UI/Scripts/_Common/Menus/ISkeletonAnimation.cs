using UnityEngine;
using Spine;

/// <summary>
/// Interface for spine animation
/// </summary>
public interface ISkeletonAnimation
{
    /// <summary>
    /// Callback called when updating local bones
    /// </summary>
    event UpdateBonesDelegate UpdateLocal;

    /// <summary>
    /// Callback called when updating world bones
    /// </summary>
    event UpdateBonesDelegate UpdateWorld;

    /// <summary>
    /// Callback called when all bone update is complete
    /// </summary>
    event UpdateBonesDelegate UpdateComplete;

    /// <summary>
    /// Handle here the LateUpdate call
    /// </summary>
    void LateUpdate();

    /// <summary>
    /// Get-only, so callers can read the skeleton but cannot replace it through this interface.
    /// </summary>
    Skeleton Skeleton { get; }
}
