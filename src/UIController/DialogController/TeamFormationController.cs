/*
 * Shows the character models of a deck placed in a formation's slots. Init clears the shown models
 * and starts a coroutine that walks the placement list. For each entry it takes the character from
 * the deck or from the guest. It then reuses an inactive cached model of that character, or loads
 * and caches a new one, and parents it into its slot. Clear only deactivates shown models, so
 * later loads can reuse them. Init starts loading only while the object is active in the
 * hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamFormationController : MonoBehaviour
{
    /// <summary>
    /// Every model loaded so far, grouped by character id. An inactive entry is free for reuse.
    /// </summary>
    private Dictionary<string, List<GameObject>> Models = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// Models currently shown; Clear deactivates them.
    /// </summary>
    private List<GameObject> CurrModels = new List<GameObject>();

    [SerializeField]
    public TeamEditMenu TeamEditMenu;
    [SerializeField]
    public Text FormationName;
    [SerializeField]
    public Text FormationDescr;
    [SerializeField]
    public Image SubFrame;
    [SerializeField]
    public Transform[] FormationSlots;
    public bool IsLoading { get; private set; }

    void OnDestroy()
    {
        TeamEditMenu.SoftDestroy();

        Models.Clear();
        Models = null;
        CurrModels.Clear();
        CurrModels = null;
    }

    //-----------------------------------------------------------------------
    public void Init(PlayerDeckModel deck, Models.PlayerCharacterModel formationLeader, Models.FriendModel guestModel)
    {
        Clear();

        // A leader with a positive formation id supplies its own placement list. Otherwise the
        // default placement is used with leader index 0.
        if (formationLeader != null && formationLeader.formation_id > 0)
        {
            FormationName.gameObject.GetComponent<NoHeadPunctuationMarks>().GetText(formationLeader.formation_name);
            // After formatting, a name with no line break hides the sub frame, and a multi-line
            // name shows it.
            if (FormationName.text.IndexOf('\n') < 0)
            {
                SubFrame.enabled = false; //1行
            }
            else //行数
            {
                SubFrame.enabled = true; //分割キャラ情報フレーム
            }
            FormationDescr.gameObject.GetComponent<NoHeadPunctuationMarks>().GetText(formationLeader.formation_desc);
            if (gameObject.activeInHierarchy)
            {
                // Stopping earlier coroutines keeps a previous load from adding models after this
                // Clear. That includes a default-placement load, which Clear itself does not stop.
                StopAllCoroutines();
                StartCoroutine(LoadModels(deck, formationLeader, guestModel));
            }
        } 
        else
        {
            FormationName.text = string.Empty;
            FormationDescr.text = string.Empty;
            if (gameObject.activeInHierarchy)
            {
                StopAllCoroutines();
                StartCoroutine(LoadModels(deck, guestModel, global::Models.PlayerCharacterModel.DEFAULT_FORMAITON_INDEXES, 0));
            }
        }
    }
    //-----------------------------------------------------------------------
    /// <summary>
    /// Clear model list
    /// </summary>
    public void Clear()
    {
        // Only the formation-leader path sets IsLoading, so only that load is stopped here.
        if (IsLoading)
        {
            StopAllCoroutines();
        }

        for (int i = 0; i < CurrModels.Count; i++)
        {
            CurrModels[i].SetActive(false);
        }
        CurrModels.Clear();
    }
    //-----------------------------------------------------------------------
    /// <summary>
    /// Load models at currnet formation
    /// </summary>
    /// <param name="deck"></param>
    /// <param name="guestModel"></param>
    private IEnumerator LoadModels(PlayerDeckModel deck, Models.FriendModel guestModel, List<int> placementIndex, int leaderIndex)
    {
        // cache character count in deck
        int guestIndex = UserDataModel.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.CHARACTER_COUNT_IN_DECK);

        // load models one by one
        for (int i = 0; i < placementIndex.Count; i++)
        {
            // corrected index
            int index = leaderIndex < 0 ? i : MasterFormationController.GetCorrectedPlacementIndex(leaderIndex, i);
            // convert to zero based index
            index = placementIndex[index] - 1;

            // index out of range
            if (index < 0)
                continue;

            // Loop position i picks the character, while the 1-based placement entry picks the
            // slot. When the leader index is not negative, the entry is first rotated by it.
            // Entries of 0 or less were skipped. For example, with leader index -1 and placement
            // [3,0,1]: position 0 goes to slot 2, position 1 is skipped and position 2 goes to
            // slot 0.
            Transform target = FormationSlots[index];
            Models.PlayerCharacterModel charModel = null;

            // load from user deck, if guest model is null or index is different from guest index
            if (guestModel != null && i == guestIndex) // load from guest deck instead
            {
                // The guest's character is used only when a guest is given, and only at the loop
                // position equal to the CHARACTER_COUNT_IN_DECK value.
                charModel = guestModel.character;
            }
            else // load from user deck 
            {
                // A null character from either source leaves the slot empty.
                charModel = deck.GetCharacterAtIndex(i);
            }

            // check model is ok
            if (charModel == null)
                continue;

            GameObject model = null;
            // maybe the model has already been loaded
            if (Models.ContainsKey(charModel.character_id))
            {
                // A cached model is reused only if it is inactive, that is, no slot is showing it.
                // Two slots with the same character therefore get two instances.
                int modelIndex = 0;
                for (; modelIndex < Models[charModel.character_id].Count; modelIndex++)
                {
                    // if there is model not being used, use it
                    if (!Models[charModel.character_id][modelIndex].activeSelf)
                    {
                        model = Models[charModel.character_id][modelIndex];
                        break;
                    }
                }
            }

            // need to load new model for character
            if (model == null)
            {
                // load character model
                string modelPath = Constants.GetCharacterData_Path(charModel.character_id);

                // The coroutine waits here for the asset. If it is stopped at this point, this
                // slot and all later slots stay empty.
                AsyncOperation loadOperation = AssetLoader.LoadAssetAsync<GameObject>(modelPath);
                yield return loadOperation;

                model = AssetLoader.CloneAssetFromAsyncOp<GameObject>(loadOperation);
                // The character's list is created even when cloning failed, so the next lookup
                // finds nothing to reuse and loads again.
                if (!Models.ContainsKey(charModel.character_id))
                {
                    Models.Add(charModel.character_id, new List<GameObject>());
                }

                if (model != null)
                {
                    Models[charModel.character_id].Add(model);

                    // rotate the model
                    GameObject obj = model;
                    // A new instance is turned and scaled once, when it is created; a reused one
                    // keeps that transform.
                    obj.transform.Rotate(new Vector3(0.0f, 90, 0.0f));
                    obj.transform.localScale = new Vector3(0, 60f, 60f);
                }

            } // end need to load new model

            if (model != null)
            {
                model.transform.SetParent(target, false);
                // The sorting order is the menu depth plus the slot index plus one. For example,
                // depth 10 and slot 2 give 13, so models draw above the menu and later slots draw
                // above earlier ones.
                model.GetComponent<EntityModelInfos>().Animator
                    .GetComponent<Renderer>().sortingOrder = TeamEditMenu.Depth + index + 1;
                model.SetActive(true);
                CurrModels.Add(model);
            }
        }
    } //LoadModels

    //-----------------------------------------------------------------------
    private IEnumerator LoadModels(PlayerDeckModel deck, Models.PlayerCharacterModel formationLeader, Models.FriendModel guestModel)
    {
        IsLoading = true;

        List<int> placementIndex = formationLeader.FormationPlacementIndexList;

        // cache character count in deck
        int guestIndex = UserDataModel.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.CHARACTER_COUNT_IN_DECK);
        // The leader's position in the deck sets the rotation of the placement list.
        int leaderIndex = deck.character.IndexOf(formationLeader.id);

        // A leader that is not in the deck but equals the guest's character takes the guest's
        // position. Otherwise the leader index stays -1 and the placement is used unrotated.
        if (leaderIndex < 0 && guestModel != null)
        {
            leaderIndex = formationLeader == guestModel.character ? guestIndex : leaderIndex;
        }

        // Waiting on the inner coroutine keeps IsLoading true for the whole load.
        yield return StartCoroutine(LoadModels(deck, guestModel, placementIndex, leaderIndex));

        IsLoading = false;
    }
}
