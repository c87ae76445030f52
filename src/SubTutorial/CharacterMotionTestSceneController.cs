/*
 * Spawns character models from the master character list at paired player and enemy spawn points
 * so their Animator states can be previewed. The prev/next model buttons move currMasterIndex,
 * which RefreshIDDisplay shows next to the current animation type. OnTap_Refresh clears earlier
 * models and loads one character per player spawn point, starting at that index, each with an
 * enemy counterpart at the same slot. LoadChara files each model into EnemyObjs or PlayerObjs
 * depending on whether its holder is an enemy spawn point. The anim buttons cycle CurrAnimType and
 * push matching parameters to every loaded model, while Clear resets the type to Idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterMotionTestSceneController : ASceneController 
{
    /// <summary>
    /// The declaration order is the cycle order: OnTap_NextAnim wraps after value 4 (Damage) and
    /// OnTap_PrevAnim wraps to Damage below 0, so adding a member means updating both bounds.
    /// </summary>
    public enum AnimTypes
    {
        Idle,
        Idle_LowHP,
        Run,
        Attack,
        Damage,
    }

    public UnityEngine.UI.Text CurrCharIDText;
    public UnityEngine.UI.Text CurrAnimDisplay;

    private int currMasterIndex = 0;    // キャラクターマスターデータのインデックス
    private AnimTypes CurrAnimType = AnimTypes.Idle;

    public List<Transform> PlayerSpawnPoints = new List<Transform>();
    public List<Transform> EnemySpawnPoints = new List<Transform>();

    private List<ModelObject> PlayerObjs = new List<ModelObject>();
    private List<ModelObject> EnemyObjs = new List<ModelObject>();

    /// <summary>
    /// Pairs a spawned clone with its EntityModelInfos component, whose Animator refreshAnim drives
    /// and whose GameObject Clear destroys.
    /// </summary>
    class ModelObject
    {
        public GameObject ModelObj;
        public EntityModelInfos ModelInfos;
    }

    void Start()
    {
        RefreshIDDisplay();
    }

    public void OnTap_PrevModel()
    {
        // Clamps at the first entry, so tapping at index 0 leaves it at 0.
        currMasterIndex = Mathf.Max(0, currMasterIndex - 1);

        RefreshIDDisplay();
    }

    public void OnTap_NextModel()
    {
        // Clamps at the last entry: with 10 characters, index 9 stays 9.
        currMasterIndex = Mathf.Min(MonoSingleton<UserDataModel>.GetInstance.MasterCharacterListModel.character.Count - 1, currMasterIndex + 1);

        RefreshIDDisplay();
    }

    private void RefreshIDDisplay()
    {
        CurrCharIDText.text = MonoSingleton<UserDataModel>.GetInstance.MasterCharacterListModel.character[currMasterIndex].character_id;
        CurrAnimDisplay.text = CurrAnimType.ToString();

    }

    public void OnTap_Refresh()
    {
        Clear();

        // i counts spawn slots and stops at either the end of the list or the last player spawn
        // point. With 10 characters, index 7 and 5 spawn points, i runs 0..2 and loads characters
        // 7, 8 and 9.
        for (int i = 0; i + currMasterIndex < MonoSingleton<UserDataModel>.GetInstance.MasterCharacterListModel.character.Count; i++)
        {
            if (i >= PlayerSpawnPoints.Count)
            {
                break;
            }

            string CharID = MonoSingleton<UserDataModel>.GetInstance.MasterCharacterListModel.character[i + currMasterIndex].character_id;
            LoadChara(CharID, PlayerSpawnPoints[i]);

            // Every 'C' in the ID becomes 'E', so an ID like "C01" loads "E01" at the enemy spawn
            // point with the same index i.
            string enemyID = CharID.Replace('C', 'E');
            LoadChara(enemyID, EnemySpawnPoints[i]);
        }
    }

    /// <summary>
    /// Each type sets all three parameters, so switching types leaves no value behind from the
    /// previous one; Damage also fires the IdleDamage trigger.
    /// </summary>
    private void refreshAnim(List<ModelObject> objs)
    {         
        for (int i = 0; i < objs.Count; i++)
        {
            if (CurrAnimType == AnimTypes.Idle)
            {
                objs[i].ModelInfos.Animator.SetFloat("MoveSpeed", 0);
                objs[i].ModelInfos.Animator.SetFloat("LowHPBlend", 0 );
                objs[i].ModelInfos.Animator.SetInteger("AttackCombo", -1);
            }
            else if (CurrAnimType == AnimTypes.Idle_LowHP)
            {
                objs[i].ModelInfos.Animator.SetFloat("MoveSpeed", 0);
                objs[i].ModelInfos.Animator.SetFloat("LowHPBlend", 1);
                objs[i].ModelInfos.Animator.SetInteger("AttackCombo", -1);
            }
            else if (CurrAnimType == AnimTypes.Run)
            {
                objs[i].ModelInfos.Animator.SetFloat("MoveSpeed", 4f);
                objs[i].ModelInfos.Animator.SetFloat("LowHPBlend", 0);
                objs[i].ModelInfos.Animator.SetInteger("AttackCombo", -1);
            }
            else if(CurrAnimType == AnimTypes.Attack)
            {
                objs[i].ModelInfos.Animator.SetFloat("MoveSpeed", 0);
                objs[i].ModelInfos.Animator.SetFloat("LowHPBlend", 0);
                objs[i].ModelInfos.Animator.SetInteger("AttackCombo", 0);
            }
            else if (CurrAnimType == AnimTypes.Damage)
            {
                objs[i].ModelInfos.Animator.SetFloat("MoveSpeed", 0);
                objs[i].ModelInfos.Animator.SetFloat("LowHPBlend", 0);
                objs[i].ModelInfos.Animator.SetInteger("AttackCombo", -1);
                objs[i].ModelInfos.Animator.SetTrigger("IdleDamage");
            }
        }
    }

    public void OnTap_NextAnim()
    {
        // Stepping the enum as an integer; the check below wraps the value past Damage back to
        // Idle.
        CurrAnimType += 1;

        if ((int)CurrAnimType > 4)
        {
            CurrAnimType = AnimTypes.Idle;
        }

        refreshAnim(PlayerObjs);
        refreshAnim(EnemyObjs);

        RefreshIDDisplay();
    }

    public void OnTap_PrevAnim()
    {
        CurrAnimType -= 1;

        if ((int)CurrAnimType < 0)
        {
            CurrAnimType = AnimTypes.Damage;
        }

        refreshAnim(PlayerObjs);
        refreshAnim(EnemyObjs);

        RefreshIDDisplay();
    }

    private void LoadChara(string charID, Transform holder)
    {
        string charaResource = Constants.GetCharacterData_Path(charID);
        GameObject charObj = AssetLoader.LoadAndCloneAsset<GameObject>(charaResource);

        // A failed load adds nothing, so that slot simply stays empty and the lists hold only real
        // models.
        if (charObj != null)
        {
            ModelObject mObj = new ModelObject();
            mObj.ModelInfos = charObj.GetComponent<EntityModelInfos>();
            mObj.ModelObj = charObj;

            (EnemySpawnPoints.Contains(holder) ? EnemyObjs : PlayerObjs).Add(mObj);

            // Parenting to the spawn point and resetting the local transform places the model
            // exactly on the holder with unit scale.
            charObj.transform.parent = holder;
            charObj.transform.localPosition = Vector3.zero;
            charObj.transform.localRotation = Quaternion.identity;
            charObj.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Repeatedly destroys and removes index 0 until both lists are empty; also resets the
    /// animation type, so a refresh starts models from Idle.
    /// </summary>
    public void Clear()
    {
        CurrAnimType = AnimTypes.Idle;

        while (PlayerObjs.Count>0)
        {
            Destroy(PlayerObjs[0].ModelObj);
            PlayerObjs.RemoveAt(0);
        }

        while (EnemyObjs.Count > 0)
        {
            Destroy(EnemyObjs[0].ModelObj);
            EnemyObjs.RemoveAt(0);
        }
    }
}
