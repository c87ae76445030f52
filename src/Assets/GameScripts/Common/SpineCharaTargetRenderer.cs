/*
 * Shows one character model under SpawnPoint for RenderCamera, which is enabled only after a model
 * has been placed. LoadCharacter loads the model prefab asynchronously and clones it. Clear runs
 * on Awake, on disable and before each load; it destroys the current model and shuts the camera
 * off.
 */
using UnityEngine;
using System.Collections;

public class SpineCharaTargetRenderer : SimpleSingleton<SpineCharaTargetRenderer>
{
    public Camera RenderCamera;
    public Transform SpawnPoint;

    private GameObject CharacterObj;

    protected override void Awake()
    {
        base.Awake();

        Clear();
    }

    void OnDisable()
    {
        Clear();
    }

    public void LoadCharacter(Models.PlayerCharacterModel model)
    {
        // Stopping earlier loads keeps a slower, older request from spawning its model after a
        // newer one.
        StopAllCoroutines();
        StartCoroutine(LoadChara_IE(model));
    }

    IEnumerator LoadChara_IE(Models.PlayerCharacterModel charModel)
    {
        Clear();

        GameObject model = null;

        string modelPath = Constants.GetCharacterData_Path(charModel.character_id);
        AsyncOperation loadOperation = AssetLoader.LoadAssetAsync<GameObject>(modelPath);
        yield return loadOperation;
        model = AssetLoader.CloneAssetFromAsyncOp<GameObject>(loadOperation);

        if(model != null)
        {
            // Puts the whole clone hierarchy on this object's layer and parents it without keeping
            // its world transform, so its local values apply relative to SpawnPoint.
            model.gameObject.SetLayerRecursively(gameObject.layer);
            model.transform.SetParent(SpawnPoint, false);

            RenderCamera.enabled = true;

            CharacterObj = model;
        }
    }

    public void Clear()
    {
        if(CharacterObj != null)
        {
            GameObject.Destroy(CharacterObj);
            CharacterObj = null;
        }

        // Renders one more frame manually, then disables the camera so it no longer renders every
        // frame.
        RenderCamera.Render();
        RenderCamera.enabled = false;
    }
}
