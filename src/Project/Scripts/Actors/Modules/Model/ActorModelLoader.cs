/*
 * Loads an actor's model asynchronously from a path built from ModelName and parents the clone
 * under ModelParent. It then sizes the capsule collider, attaches the shadow to a bone and adds
 * animation helper components. The world loader holds a loading lock for the whole load. Listeners
 * learn of completion through OnModelLoaded, which fires only when the clone carries an
 * EntityModelInfos. Subclasses can hook PreLoad and PostLoad around the load.
 */
using System;
using System.Collections;
using UnityEngine;

public class ActorModelLoader : MonoBehaviour
{
    public Transform ModelParent;  // where the model is managed : actor or physicalattack, ennemy ect

    public CapsuleCollider Collider; // attach a capsule collider to actor

    public FollowTransform Shadow;  // shadow

    public event Action<EntityModelInfos> OnModelLoaded; //models ready (spine)


    public EntityModelInfos ModelInfos { get; protected set; }

    public GameObject LoadedModel { get; protected set; }

    public SpineFollowBoneManager BoneManager { get; protected set; }

    public ModelWeapon ModelWeapon { get; private set; }

    /// <summary>
    /// True as soon as a clone exists, even if it lacked EntityModelInfos and the loaded event
    /// never fired.
    /// </summary>
    public bool IsModelLoaded
    {
        get
        {
            return LoadedModel != null;
        }
    }

    public virtual string ModelName { get; set; }

    protected virtual void Awake()
    {

    }


    public void LaunchLoadModelProcess()
    {
        string characterModelPath = Constants.GetCharacterData_Path(ModelName); //param  content to load
        StartCoroutine(LoadModel_IE(characterModelPath));
    }

    protected virtual void InitializeCollider()
    {
        if (ModelInfos != null && Collider != null)
        {
            // Centering at half the height puts the capsule's base at the actor's origin: height 2
            // gives center (0, 1, 0), spanning 0 to 2.
            Collider.height = ModelInfos.ModelHeight;
            Collider.center = Vector3.up * (ModelInfos.ModelHeight / 2f);
            Collider.radius = ModelInfos.ModelRadius;
        }
    }

    protected virtual void InitializeShadow()
    {
        if (Shadow != null)
        {
            // Runs only after ModelInfos is known to be non-null. The shadow keeps its previous
            // target when the bone name is empty or the bone isn't found.
            if (!string.IsNullOrEmpty(ModelInfos.ShadowBone))
            {
                BoneManager = LoadedModel.GetComponent<SpineFollowBoneManager>();
                if (BoneManager != null)
                {
                    Transform shadowBone = BoneManager.GetTransform(ModelInfos.ShadowBone);

                    if (shadowBone != null)
                    {
                        Shadow.SetTarget(shadowBone);
                    }
                }
            }
        }
    }

    protected virtual void PreLoad()
    {
    }

    protected virtual void PostLoad()
    {
    }

    protected virtual IEnumerator LoadModel_IE(string modelPath)  // load the skelton
    {
        // The lock is released at the end whether or not the load succeeded.
        MonoSingleton<WorldLoader>.GetInstance.AddLoadingLock(this);

        PreLoad();

        AsyncOperation loadOperation = AssetLoader.LoadAssetAsync<GameObject>(modelPath);

        yield return loadOperation;

        LoadedModel = AssetLoader.CloneAssetFromAsyncOp<GameObject>(loadOperation);

        if (LoadedModel != null)
        {
            // Zeroing the local transform places the model exactly at ModelParent's origin, with
            // its orientation and unit scale.
            LoadedModel.transform.parent = ModelParent;  //get the parent to set the model to -> this
            LoadedModel.transform.localPosition = Vector3.zero;
            LoadedModel.transform.localRotation = Quaternion.identity;
            LoadedModel.transform.localScale = Vector3.one;

            ModelInfos = LoadedModel.GetComponent<EntityModelInfos>();

            if (ModelInfos != null)
            {
                // These helpers go on the Animator's GameObject, while ModelWeapon goes on the
                // EntityModelInfos object.
                ModelInfos.Animator.gameObject.AddComponent<AnimationEventDispatcher>();
                ModelInfos.Animator.gameObject.AddComponent<AnimationFXEventController>();
                ModelInfos.Animator.gameObject.AddComponent<AnimatorRootMove>();
                ModelWeapon = ModelInfos.gameObject.AddComponent<ModelWeapon>();  //Added ModelInfo to add the weapon here

                InitializeCollider();
                InitializeShadow();

                // PostLoad runs after collider and shadow setup but before listeners are notified.
                PostLoad();

                fireModelLoadedEvent(ModelInfos);
            }

            if (ModelInfos == null)
            {
                Debug.LogError("Couldn't find a ModelInfos script on player object : " + LoadedModel.gameObject + " from : " + modelPath);
            }
        }
        else
        {
            Debug.LogError("Couldn't load character at : " + modelPath);
        }

        MonoSingleton<WorldLoader>.GetInstance.ReleaseLoadingLock(this);
    }

    protected void fireModelLoadedEvent(EntityModelInfos modelInfos)
    {
        // An event with no subscribers is null, hence the check.
        if (OnModelLoaded != null)
        {
            OnModelLoaded(modelInfos);
        }
    }
}
