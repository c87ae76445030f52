/*
 * Central loading configuration: compile-time defaults, PlayerPrefs key names, bundle file naming
 * and paths, and mutable static flags. AssetLoader reads those flags to choose between Resources
 * and asset bundles. AssetBundleURL builds the download base address on each read from the address
 * for GameConfig.Env, the lower-cased platform folder and, for Production only, a trimmed version
 * folder.
 */
using UnityEngine;
using System;


public static class AssetBundleSettings
{
	public enum AssetBundleURLType {
		Dev,
		Staging,
		Production,
		Custom
	}
	
	// defaults
	public const bool DefaultLoadResourceBundles		= true;	// Load from bundles
	public const bool DefaultLoadFromAssetBundles		= true;		// Load assets/resources from asset bundles instead of unity assets
	public const bool DefaultFallbackOnResources		= true;	// Fallbacks on normal resources if loading from asset bundle fails
	public const bool DefaultLoadFromResourcesFirst		= false;
	
	// Player Prefs Keys
	public const string LoadSceneBundlesPrefKey = "LoadSceneBundles";
	/// <summary>
	/// AssetLoader reads four of these keys as integers, with zero meaning false and the flag's
	/// current value as the default when a key is absent.
	/// </summary>
	public const string LoadResourcesBundlesPrefKey = "LoadResourcesBundle";
	public const string LoadFromAssetBundlesPrefKey = "LoadFromAssetBundles";
	public const string FallbackOnResourcesPrefKey = "FallBackOnResources";
	public const string LoadFromResourcesFirstPrefKey = "LoadFromResourcesFirst";
	
	public const string AssetBundleURLCustomPrefKey = "AssetBundleCustomURL";
	public const string AssetBundleURLTypePrefKey = "AssetBundleURLType";
	
	// Asset Bundle URLs
	public const string AssetBundleURL_Production = "http://assets.game.example/";
	public const string AssetBundleURL_Review = "http://assets-staging.game.example/";
	public const string AssetBundleURL_Staging = "http://assets-staging.game.example/";
	public const string AssetBundleURL_Develop = "https://storage-dev.game.example/assets-develop/";

	// Bundle Creation and Access consts
	public const string bundleManifestName = "AssetBundleManifest";
	public const string AssetBundleFileExtension = ".unity3d";
	public const string CRCFilePostName = "_crc.txt";
	public const string AssetBundleDefaultCreationPath = "/AssetBundle/Bundles/";
	public const string AssetBundleResourcePath = "/AssetBundle/Resources/";
	public const string AssetBundleResourceBakPath = "/AssetBundle/Resources_bak/";
	public const string PostBundleCreationScript = "/AssetBundle/Bundles/syncBundleToServer";
	
	// config
	public static bool LoadResourceBundles = DefaultLoadResourceBundles;
	/// <summary>
	/// These flags start from the Default constants. AssetLoader replaces four of them from
	/// PlayerPrefs once, at the start of its first LoadAsset call. The asset loaders try sources in
	/// this order: Resources first if LoadFromResourcesFirst is set, then bundles if
	/// LoadFromAssetBundles is set, then Resources again if FallbackOnResources is set.
	/// </summary>
	public static bool LoadFromAssetBundles = DefaultLoadFromAssetBundles;
	public static bool FallbackOnResources = DefaultFallbackOnResources;
	public static bool LoadFromResourcesFirst = DefaultLoadFromResourcesFirst;
	
	public static AssetBundleURLType BundleURLType = AssetBundleURLType.Production;
	public static string AssetBundleFullCreationPath = string.Empty;
	
	// state
	public static string AssetBundleURL {
		// Recomputed on every read, so it always follows the current GameConfig.Env.
		get {
			return GetAssetBundleURL();
		}
	}

	private static string GetVersion()
	{
		string version = "1.4.11";
		// Keeps everything before the last dot, so a three-part version such as 1.4.11 becomes
		// 1.4.
		int lastDot = version.LastIndexOf('.');
		version = version.Substring(0, lastDot);
		return version;
	}

	private static string GetAssetBundleURL(GameConfig.EnvTypes envType) {
		switch (envType) {
			// Non-production URLs are base address + lower-cased platform folder + slash.
			case GameConfig.EnvTypes.Develop: 		return string.Format("{0}{1}/", AssetBundleURL_Develop, AssetBundleManager.GetCurrentPlatformFolderName().ToLower());
			case GameConfig.EnvTypes.Staging: 		return string.Format("{0}{1}/", AssetBundleURL_Staging, AssetBundleManager.GetCurrentPlatformFolderName().ToLower());
			case GameConfig.EnvTypes.Review: 		return string.Format("{0}{1}/", AssetBundleURL_Review, AssetBundleManager.GetCurrentPlatformFolderName().ToLower());
			// Production adds one more folder, the major.minor version from GetVersion, after the
			// platform folder.
			case GameConfig.EnvTypes.Production: 	return string.Format("{0}{1}/{2}/", AssetBundleURL_Production, AssetBundleManager.GetCurrentPlatformFolderName().ToLower(), GetVersion());
			// An unhandled env type logs an error and falls back to Develop in debug builds and to
			// Production otherwise. Both are handled cases, so the recursive call returns without
			// recursing again.
			default:
				Debug.LogError("No asset bundle URL for env type");
				return Debug.isDebugBuild ? GetAssetBundleURL(GameConfig.EnvTypes.Develop) : GetAssetBundleURL(GameConfig.EnvTypes.Production);
		}
	}

	public static string GetAssetBundleURL() {
		return GetAssetBundleURL(GameConfig.Env);
	}
}
