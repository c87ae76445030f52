/*
 * Plays the gacha reveal. A Spine prefab driven by an Animator is loaded once into AnimHolder, and
 * capsules for the drawn characters are taken from three pools by rarity and parented to two
 * alternating bones. LaunchAnimation_IE owns the sequence. Animation events call
 * OnReceivedCapsule, which counts revealed capsules and attaches the next one, and OnPlaySE, which
 * plays sounds and caps repeats. Both handlers share CharacterItems and counters that are reset at
 * the start of each run. Input is disabled and BGM paused for the whole run and restored at its
 * end, and IsPlayingAnim prevents a second concurrent launch.
 */
using System.Collections;
using System.Collections.Generic;
using Models;
using UnityEngine;

    public class GachaAnimationController : MonoBehaviour
    {
        /// <summary>
        /// Instance of the loaded prefab together with the components read from it.
        /// </summary>
        public class GachaAnimContainer
        {
            public GameObject GachaAnimObj;
            public Animator GachaAnimator;
            public SkeletonRenderer GachaSkeletonRenderer;
            public SpineFollowBoneManager BoneManager;
            public SpineUIAnimEventDispatcher AnimEventDispatcher;
        }

        private const string GachaPath = "SpineAnims/Gacha/Gacha";

        /// <summary>
        /// Filled with GetNameSuffix, so a Rare gacha gives "Start_Rare".
        /// </summary>
        private const string Anim_Start = "Start{0}";
        private const string Anim_Idle  = "Idle{0}";

        private const string Trigger_Tap10 = "Tapped";
        private const string Trigger_End = "End";

        private const int GachaSE_Capsule = 204;

        public bool IsPlayingAnim
        {
            get;
            private set;
        }

        /// <summary>
        /// False from the start of a run until the player taps; it is also set true at the end of
        /// every run, including one where nothing could be played.
        /// </summary>
        public bool TappedGem
        { 
            get; 
            private set; 
        }

        public Transform AnimHolder;
        public PoolSystem CapsulePool = new PoolSystem();
        public PoolSystem RareCapsulePool = new PoolSystem();
        public PoolSystem LegendaryCapsulePool = new PoolSystem();
        public GameObject CapsulePrefab;
        public GameObject RareCapsulePrefab;
        public GameObject LegendaryCapsulePrefab;

        /// <summary>
        /// Capsules shown this run, in character order; index k belongs to CharacterItems[k] as
        /// long as each AddCapsule call succeeds.
        /// </summary>
        List<GameObject> CurrCapsules = new List<GameObject>();

        private string GetNameSuffix(GachaInfoModel gachaModel)
        {
            switch (gachaModel.GachaType)
            {
                case GachaInfoModel.GachaTypes.Free:
                        return "_Free";
                case GachaInfoModel.GachaTypes.Rare:
                    return "_Rare";
                case GachaInfoModel.GachaTypes.Event:
                    return "_Event";
                // Unknown types fall back to the Free animations.
                default:
                    return "_Free";
            }
        }

        GachaAnimationController.GachaAnimContainer CurrGachaAnimContainer;

        AudioClip SE_Loop;

        void Awake()
        {
            var uri = string.Format("Sounds/SE/{0}", "202");
            SE_Loop = AssetLoader.LoadAsset<AudioClip>(uri);

            // Each pool is built from its prefab with a count of 0.
            CapsulePool.GeneratePoolFromPrefab(CapsulePrefab, 0);
            RareCapsulePool.GeneratePoolFromPrefab(RareCapsulePrefab, 0);
            LegendaryCapsulePool.GeneratePoolFromPrefab(LegendaryCapsulePrefab, 0);
        }

        void OnDestroy()
        {
            // Destroys the instance created by LoadGachaContainer_IE; the pools and prefabs are
            // only dereferenced.
            if (CurrGachaAnimContainer != null)
            {
                Destroy(CurrGachaAnimContainer.GachaAnimObj);
                CurrGachaAnimContainer = null;
            }
            CapsulePool = null;
            RareCapsulePool = null;
            LegendaryCapsulePool = null;
            CapsulePrefab = null;
            RareCapsulePrefab = null;
            LegendaryCapsulePrefab = null;
        }

        IEnumerator LoadGachaContainer_IE(GachaInfoModel gachaModel)
        {
            GachaAnimContainer container = null;
            var path = GachaPath;

            if (!string.IsNullOrEmpty(path))
            {
                container = new GachaAnimationController.GachaAnimContainer();
                var asyncOP = AssetLoader.LoadAssetAsync<GameObject>(path);
                yield return asyncOP;
                container.GachaAnimObj = AssetLoader.CloneAssetFromAsyncOp<GameObject>(asyncOP);
                asyncOP = null;

                // If cloning yields nothing, the container is still stored, with an empty object
                // and null components, and LaunchAnimation_IE then skips playback.
                if (container.GachaAnimObj != null)
                {
                    // false keeps the prefab's local position, rotation and scale under
                    // AnimHolder.
                    container.GachaAnimObj.transform.SetParent(AnimHolder, false);

                    container.GachaSkeletonRenderer = container.GachaAnimObj.GetComponent<SkeletonRenderer>();
                    container.GachaAnimator = container.GachaAnimObj.GetComponent<Animator>();
                    container.BoneManager = container.GachaAnimObj.GetComponent<SpineFollowBoneManager>();
                    container.AnimEventDispatcher = container.GachaAnimObj.GetComponent<SpineUIAnimEventDispatcher>();
                }
            }

            CurrGachaAnimContainer = container;
            yield break;
        }

        IEnumerator LoadGachaAnim_IE(GachaInfoModel gachaModel)
        {
            // The container is loaded on the first launch only and reused afterwards;
            // GetNameSuffix picks the state names per gacha type.
            if (CurrGachaAnimContainer == null)
            {
                yield return StartCoroutine(LoadGachaContainer_IE(gachaModel));
            }

            yield break;
        }

        public Coroutine LaunchAnimation(List<PlayerCharacterModel> characterItems, GachaInfoModel gachaModel)
        {
            // While a run is active, this returns null and starts nothing.
            if (!IsPlayingAnim)
            {
                return StartCoroutine(LaunchAnimation_IE(characterItems, gachaModel));
            }
            return null;
        }

        List<PlayerCharacterModel> CharacterItems;

        private string GetBoneName(int index)
        {
            // Only two bones are used, so capsules alternate: index 0 goes to "pod_01", 1 to
            // "pod_02", and 2 back to "pod_01".
            index %= 2;
            var path = string.Format("pod_{0:D2}", index+1);
            return path;
        }

        private GameObject GetCapsule(PlayerCharacterModel model)
        {
            // Relies on enum order: rarities up to RARE use the normal pool, those above RARE up
            // to LEGEND use the rare pool, and anything higher uses the legendary pool.
            if (model.Rarity <= CharacterDefine.CharacterRarity.RARE)
            {
                return CapsulePool.Get();
            }

            if (model.Rarity <= CharacterDefine.CharacterRarity.LEGEND)
            {
                return RareCapsulePool.Get();
            }

            //choice or chapter
            return LegendaryCapsulePool.Get();
        }

        /// <summary>
        /// receivedCapsule counts OnReceivedCapsule events; receivedCapsuleSECount counts events
        /// with parameter GachaSE_Capsule+1 in OnPlaySE.
        /// </summary>
        int receivedCapsule = 0;
        int receivedCapsuleSECount = 0;

        private void AddCapsule(int index)
        {
            // Indices past the last character are ignored, which is how OnReceivedCapsule stops
            // adding capsules.
            if (CharacterItems.Count > index)
            {
                var path = GetBoneName(index);
                var bone = CurrGachaAnimContainer.BoneManager.GetTransform(path, true);

                var capsule = GetCapsule(CharacterItems[index]);
                capsule.gameObject.SetActive(true);
                CurrCapsules.Add(capsule);
                capsule.transform.SetParent(bone, false);
            }
        }

        /// <summary>
        /// Makes event 201 play its sound only once per run.
        /// </summary>
        bool played201 = false;

        IEnumerator LaunchAnimation_IE(List<PlayerCharacterModel> characterItems, GachaInfoModel gachaModel)
        {
            IsPlayingAnim = true;
            TappedGem = false;
            played201 = false;
            SimpleSingleton<InputEventDisabler>.GetInstance.DisableInput();
            SoundManager.PauseBGM();

            CharacterItems = characterItems;

            var skip = false;

            yield return StartCoroutine(LoadGachaAnim_IE(gachaModel));

            if (CurrGachaAnimContainer != null)
            {
                if (CurrGachaAnimContainer.GachaAnimator != null)
                {
                    if (CurrGachaAnimContainer.GachaSkeletonRenderer != null)
                        CurrGachaAnimContainer.GachaSkeletonRenderer.Reset();

                    receivedCapsule = 0;
                    receivedCapsuleSECount = 0;
                    CurrGachaAnimContainer.GachaAnimObj.SetActive(true);
                    SoundManager.PlaySE(SE_Loop, true);
                    CurrCapsules.Clear();

                    // At most two capsules are placed up front, one per bone.
                    for (int i = 0; i < characterItems.Count && i < 2; i++)
                    {
                        AddCapsule(i);
                    }

                    var startAnimName = string.Format(Anim_Start, GetNameSuffix(gachaModel));
                    CurrGachaAnimContainer.GachaAnimator.Play(startAnimName);
                    // Both handlers are removed again near the end of the run, so each run
                    // subscribes them exactly once.
                    CurrGachaAnimContainer.AnimEventDispatcher.OnCapsuleReceived += OnReceivedCapsule;
                    CurrGachaAnimContainer.AnimEventDispatcher.OnPlaySE += OnPlaySE;

                    var idleAnimName = string.Format(Anim_Idle, GetNameSuffix(gachaModel));
                    // Waits until layer 0 has reached the Idle state for this gacha type before
                    // accepting the tap.
                    while (!CurrGachaAnimContainer.GachaAnimator.GetCurrentAnimatorStateInfo(0).IsName(idleAnimName))
                    {
                        yield return 0;
                    }

                    // Raw mouse state is polled each frame, and the first press starts the reveal.
                    while (!Input.GetMouseButtonDown(0))
                    {
                        yield return 0;
                    }
                    TappedGem = true;
                    SoundManager.StopSE(SE_Loop);
                    CurrGachaAnimContainer.GachaAnimator.SetTrigger(Trigger_Tap10);

                    // Waits until every character's capsule has been received. The yield comes
                    // first because GetMouseButtonDown is true for the frame of the press, so
                    // checking before yielding would treat the starting tap as a skip. A later tap
                    // skips the rest, including the End animation.
                    while (receivedCapsule < characterItems.Count)
                    {
                        yield return 0;
                        if (Input.GetMouseButtonDown(0))
                        {
                            skip = true;
                            break;
                        }
                    }

                    if (!skip)
                    {
                        CurrGachaAnimContainer.GachaAnimator.SetTrigger(Trigger_End);
                        // Triggers take effect on the animator's next update, so the delay lets
                        // the state info below describe the state after End rather than the one it
                        // left.
                        yield return new WaitForSeconds(0.2f);

                        // Waits until the current state on layer 0 is 99% through.
                        while (CurrGachaAnimContainer.GachaAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99f)
                        {
                            yield return 0;
                        }
                    }
                    CurrGachaAnimContainer.AnimEventDispatcher.OnCapsuleReceived -= OnReceivedCapsule;
                    CurrGachaAnimContainer.AnimEventDispatcher.OnPlaySE -= OnPlaySE;
                    CurrGachaAnimContainer.GachaAnimObj.SetActive(false);

                    // Deactivates every capsule used this run, including any that a skip left
                    // showing.
                    for (int i = 0; i < CurrCapsules.Count; i++)
                    {
                        CurrCapsules[i].SetActive(false);
                    }

                    CurrCapsules.Clear();
                }
            }

            // Set on every path, so code watching TappedGem sees true even when no animation was
            // loaded.
            TappedGem = true;

            SoundManager.ResumeBGM();
            SimpleSingleton<InputEventDisabler>.GetInstance.EnableInput();
            IsPlayingAnim = false;
        }

        void OnReceivedCapsule(AnimationEvent animEvent)
        {
            // With 3 characters, the first event sets 1, hides capsule 0 and adds index 2 on
            // pod_01, the bone just freed. The second hides capsule 1 and asks for index 3, which
            // AddCapsule ignores. The third hides capsule 2.
            receivedCapsule++;

            // Guards the index when more events arrive than capsules were added.
            if (CurrCapsules.Count >= receivedCapsule)
            {
                CurrCapsules[receivedCapsule - 1].SetActive(false);
            }

            AddCapsule(receivedCapsule + 1);
        }

        void OnPlaySE(AnimationEvent animEvent)
        {
            if (animEvent.intParameter == 201)
            {
                if(played201)
                {
                    return;
                }
                played201 = true;
            }

            // Parameters of 204 and up are muted once the GachaSE_Capsule+1 count passes the
            // number of characters; with 3 characters, the fourth such event and every later event
            // of 204 or above are silent.
            if(animEvent.intParameter >= GachaSE_Capsule)
            {
                if (animEvent.intParameter == GachaSE_Capsule+1)
                {
                    receivedCapsuleSECount++;
                }

                if (receivedCapsuleSECount > CharacterItems.Count)
                {
                    return;
                }
            }
            // The event's parameter is used as the clip name under Sounds/SE.
            var uri = string.Format("Sounds/SE/{0}", animEvent.intParameter);
            SoundManager.PlaySE(uri);
        }
    }
