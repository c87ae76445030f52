using UnityEngine;
using System.Collections.Generic;

public static class AssetLoader {
	private static Dictionary<string, UnityEngine.Object> CachedObjects = new Dictionary<string, UnityEngine.Object>();
	private static bool PrefsLoaded = false;

	/*
	 * to get the string to be passed to the asset bundle manager's GetAssetFromBundle method, get the directory part for the
	 * first parameter and the asset name for the second
	 * so with "Set_Labyrinth_CenterTower/Prefab/Labyrinth_CenterTower" you would pass "set_labyrinth_centertower", "Labyrinth_CenterTower" to the asset bundle manager
	 * also, be sure to lower case the directory
	 */
	private static string GetAssetBundleName(string assetPath, out string assetName) {
		string retName = string.Empty;
		assetName = string.Empty;

		// split the path and get the name
		retName = assetPath.Substring(0, assetPath.LastIndexOf('/'));
		assetName = assetPath.Substring(assetPath.LastIndexOf('/') + 1);
		
		retName = retName.ToLower();
		
		return retName;
	}

	private static void InitValuesFromPreferences() {
		if (!PrefsLoaded) {
			PrefsLoaded = true;
			
			// load "from resources first" preference
			int value = AssetBundleSettings.LoadFromResourcesFirst ? 1 : 0;
			AssetBundleSettings.LoadFromResourcesFirst = PlayerPrefs.GetInt(AssetBundleSettings.LoadFromResourcesFirstPrefKey, value) == 0 ? false : true;
			
			// load "from asset bundles" preference
			value = AssetBundleSettings.LoadFromAssetBundles ? 1 : 0;
			AssetBundleSettings.LoadFromAssetBundles = PlayerPrefs.GetInt(AssetBundleSettings.LoadFromAssetBundlesPrefKey, value) == 0 ? false : true;
			
			// load "load from resource bundles" preference
			value = AssetBundleSettings.LoadResourceBundles ? 1 : 0;
			AssetBundleSettings.LoadResourceBundles = PlayerPrefs.GetInt(AssetBundleSettings.LoadResourcesBundlesPrefKey, value) == 0 ? false : true;
			
			// load "fall back on resources" preference
			value = AssetBundleSettings.FallbackOnResources ? 1 : 0;
			AssetBundleSettings.FallbackOnResources = PlayerPrefs.GetInt(AssetBundleSettings.FallbackOnResourcesPrefKey, value) == 0 ? false : true;
		}
	}

	private static T[] TryLoadAllFromAssetBundle<T>(string assetBundle) where T : UnityEngine.Object {
		T[] retObjects = null;

		UnityEngine.Object[] objs = AssetBundleManager.GetAllAssetsFromBundle<T>(assetBundle);
		
		if (objs != null && objs.Length > 0) {
			retObjects = System.Array.ConvertAll(objs, x => (T)x);
		}
		
		return retObjects;
	}

	private static T[] TryLoadAllFromResources<T>(string assetBundle) where T : UnityEngine.Object {
		T[] loadedObjects = null;
		
		// try loading as unity resource
		loadedObjects = Resources.LoadAll<T>(assetBundle);
		
		return loadedObjects;
	}

	/*
	 * load all of one type of asset from an asset bundle - asset bundle name is the path to the folder in unity resources or asset bundles
	 */
	public static T[] LoadAllAssets<T>(string assetBundle) where T : UnityEngine.Object {
		T[] loadedAssets = null;

		if (string.IsNullOrEmpty(assetBundle)) {
			return null;
		}
		
		/*
		 * try load the objects from the asset bundles/resources based on current settings
		 */
		if (AssetBundleSettings.LoadFromResourcesFirst) {
			loadedAssets = TryLoadAllFromResources<T>(assetBundle);
		}

		// try loading from asset bundles
		if ((loadedAssets == null || loadedAssets.Length == 0) && AssetBundleSettings.LoadFromAssetBundles) {
			loadedAssets = TryLoadAllFromAssetBundle<T>(assetBundle);
		}

		// if loading from bundle fails, fallback on loaded from unity resources
		if (loadedAssets == null && AssetBundleSettings.FallbackOnResources) {
			loadedAssets = TryLoadAllFromResources<T>(assetBundle);
		}
		
		return loadedAssets;
	}

	private static T TryLoadFromAssetBundle<T>(string assetPath) where T : UnityEngine.Object {
		T loadedObject = null;
			
		if (Application.isPlaying) {
			// load from asset bundle - get asset bundle name and seperate it's path from the name, since bundle names are all lower
			string assetName = string.Empty;
			string assetBundle = GetAssetBundleName(assetPath, out assetName);
			loadedObject = AssetBundleManager.GetAssetFromBundle<T>(assetBundle, assetName);
		}
			
		return loadedObject;
	}

	private static T TryLoadFromResources<T>(string assetPath) where T : UnityEngine.Object {
		
		T loadedObject;

		// try loading as unity resource
		loadedObject = Resources.Load<T>(assetPath);

		return loadedObject;
	}

	/*
	 * asset path - everythign inside of it is assumed to be in a folder that is the same name as the asset bundle that it is in
	 * AssetBundleSettings determines whether we load from asset bundle or resources with fallback
	 */
	public static T LoadAsset<T>(string assetPath) where T : UnityEngine.Object {
		
		InitValuesFromPreferences();
		
		T loadedObject = null;

		if (string.IsNullOrEmpty(assetPath)) {
			return null;
		}
		
		/*
		 * if the object is cached - return it
		 */
		if (CachedObjects.ContainsKey(assetPath)) {
			T cachedT = CachedObjects[assetPath] as T;
			if (cachedT != null) {
				return cachedT;
			}
		}

		/*
		 * try load the objects from the asset bundles/resources based on current settings
		 */
		if (AssetBundleSettings.LoadFromResourcesFirst) {
			// load from resources
			loadedObject = TryLoadFromResources<T>(assetPath);
		}
		
		// try loading from asset bundles
		if (loadedObject == null && AssetBundleSettings.LoadFromAssetBundles) {
			loadedObject = TryLoadFromAssetBundle<T>(assetPath);
		}

		// if loading from bundle fails, fallback on loaded from unity resources
		if (loadedObject == null && AssetBundleSettings.FallbackOnResources) {
			loadedObject = TryLoadFromResources<T>(assetPath);
		}

		// if the object was loaded successfuly, we chache the object - NOTE: for some reason the loaded object can be alive and still unlodable
		if (loadedObject != null && !CachedObjects.ContainsKey(assetPath)) {
			CachedObjects.Add(assetPath, loadedObject);
		}
		
		return loadedObject;
	}
	
	private static ResourceRequest TryLoadFromResourcesAsync<T>(string assetPath) where T : UnityEngine.Object {
		
		ResourceRequest asyncOp = null;
		
		// try loading as unity resource
		asyncOp = Resources.LoadAsync(assetPath, typeof(T));
		
		return asyncOp;
	}

	private static AssetBundleRequest TryLoadFromAssetBundleAsync<T>(string assetPath) where T : UnityEngine.Object {

		AssetBundleRequest asyncOp = null;	

		if (Application.isPlaying) {
			// load from asset bundle - get asset bundle name and seperate it's path from the name, since bundle names are all lower
			string assetName = string.Empty;
			string assetBundle = GetAssetBundleName(assetPath, out assetName);
			asyncOp = AssetBundleManager.GetAssetFromBundleAsync<T>(assetBundle, assetName);
		}
		
		return asyncOp;
	}

	public static AsyncOperation LoadAssetAsync<T>(string assetPath) where T : UnityEngine.Object {

		AsyncOperation asyncOp = null;

		if (AssetBundleSettings.LoadFromResourcesFirst) {
			// load from resources
			asyncOp = TryLoadFromResourcesAsync<T>(assetPath);
		}
		
		// try loading from asset bundles
		if ((asyncOp == null || GetAssetFromAsyncOp<T>(asyncOp) == null) && AssetBundleSettings.LoadFromAssetBundles) {
			asyncOp = TryLoadFromAssetBundleAsync<T>(assetPath);
		}
		
		// if loading from bundle fails, fallback on loaded from unity resources
		if (asyncOp == null && AssetBundleSettings.FallbackOnResources) {
			asyncOp = TryLoadFromResourcesAsync<T>(assetPath);
		}
		
		return asyncOp;
	}

	public static T GetAssetFromAsyncOp<T>(AsyncOperation asyncOperation) where T : UnityEngine.Object {

		T op = null;
		
		if (asyncOperation == null) {
			return null;
		} else if (asyncOperation is AssetBundleRequest) {
			op = (asyncOperation as AssetBundleRequest).asset as T;
		} else {
			op = (asyncOperation as ResourceRequest).asset as T;
		}

		return op;
	}
	
	public static T CloneAssetFromAsyncOp<T>(AsyncOperation asyncOperation) where T : UnityEngine.Object {
		
		T loadedObject = null;
		T clonedObject = null;

		loadedObject = GetAssetFromAsyncOp<T>(asyncOperation);

		if (loadedObject != null) {
			clonedObject = (T)MonoBehaviour.Instantiate(loadedObject);
		}
		
		return clonedObject;
	}

	/*
	 * loads the object thorugh the above method and clones it
	 */
	public static T LoadAndCloneAsset<T>(string assetPath) where T : UnityEngine.Object {
		
		T clonedObject = null;
		T loadedObject = LoadAsset<T>(assetPath);
		
		if (loadedObject != null) {
			clonedObject = (T)MonoBehaviour.Instantiate(loadedObject);
		}

		if (loadedObject == null || clonedObject == null) {
			Debug.LogError("Coudln't load and clone prefab from : " + assetPath);
		}
		
		return clonedObject;
	}
	
	public static void ClearCache() {
		CachedObjects.Clear();
		Resources.UnloadUnusedAssets();
	}
	
	public static int GetCachedObjectsCount() {
		return CachedObjects.Count;
	}
	
	  
}
