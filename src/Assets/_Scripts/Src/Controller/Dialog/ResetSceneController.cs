/*
 * Clears caches, then destroys every active GameObject found except itself, those in NotResetList
 * and those carrying Soomla core or store event components. It then clears memory again and loads
 * the scene at build index 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResetSceneController : MonoBehaviour
{
    public List<GameObject> NotResetList;

    private void ClearMemory()
    {
        AssetLoader.ClearCache();
        ResourceLoader.ClearAssets();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    private void Start()
    {
        ClearMemory();
		StartCoroutine(executeResetGameObject());
    }

	private IEnumerator executeResetGameObject()
	{
		var objects=	GameObject.FindObjectsOfType<GameObject>();
		for ( var i = 0; i < objects.Length; i++)
		{
			if ( objects[i] == gameObject || (NotResetList != null && NotResetList.Contains(objects[i])) )
			{
				continue;
			}
			var isSoomlaCoreEvent = objects[i].GetComponent<Soomla.CoreEvents>() != null;
			if ( isSoomlaCoreEvent )
			{
				continue;
			}
			var isSoomlaStoreEvent = objects[i].GetComponent<Soomla.Store.StoreEvents>() != null;
			if ( isSoomlaStoreEvent )
			{
				continue;
			}

			GameObject.Destroy(objects[i]);
		}

		ClearMemory();
		// Destroy takes effect at the end of the frame, so waiting one frame lets the second clear
		// run after the objects are gone.
		yield return 0;
		ClearMemory();

		SceneManager.LoadScene(0);


	}
}
