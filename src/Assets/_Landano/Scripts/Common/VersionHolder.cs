using UnityEngine;
/// <summary>
/// The version holder contains static versions that you can access to know what is the current version.
/// It also contains the build type and the build number for debugging.
/// </summary>
public static class VersionHolder
{
    /// <summary>
    /// Current build version
    /// </summary>
    public const string Version = "1.4.11";

    /// <summary>
    /// Current interal build number
    /// </summary>
    public const int BuildNo = 0;

    /// <summary>
    /// Current build type
    /// </summary>
    public const VersionWriter.BuildTypes BuildType = VersionWriter.BuildTypes.Release;
}
