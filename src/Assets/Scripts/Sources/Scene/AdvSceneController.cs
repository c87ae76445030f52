/*
 * Plays a scripted adventure scene by running its command list one command per frame through a
 * small stack of per-frame callbacks. setUpStage builds the UI from a prefab, loads the dialogue
 * table and the command list, and puts defaultSeq at the bottom of the stack. Each Update runs
 * whatever callback is on top of the stack. Commands that take time push a sub-sequence
 * (background cross-fade, character fade or move, text paging, wait), and that sub-sequence pops
 * itself when done, so defaultSeq resumes with the next command. When the command list runs out,
 * or Skip is tapped, toTop reports the end and loads the next scene.
 */
using Helper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class AdvSceneController : ASceneController
{
    private const float BG_FADE_TIME = 1f;
    private const float CHAR_TIME = 1f;
    private const string UNKNOWN_NAME = "C99999";
    private const string DALL_NAME = "C99998";
    private const string ISAYA_NAME = "C99997";
    private const string NOEL_NAME = "C99996";
    private const int POSITION_TOP = 1;
    private const int POSITION_LAST = 5;

    public AdvEndAPIController AdvEndController;
    [SerializeField]
    private int AdvId;
    [SerializeField]
    private AdvCmdReader AdvCmd;

    /// <summary>
    /// Full-screen button that sets isTextNext so txtWaitTap can advance to the next page.
    /// </summary>
    Button next;
    GameObject go;
    /// <summary>
    /// Command groups from AdvCmd; nowAdvNum indexes the group and nowCmdNum the command within it.
    /// Stays null until setUpStage finishes, which keeps Update idle until then.
    /// </summary>
    List<List<string>> stageCmd;
    string nowCmd;
    int nowCmdNum;
    int nowAdvNum;
    GameObject primaryBg;
    GameObject secondaryBg;
    float bgFadeTime;
    float charTime;
    /// <summary>
    /// Maps a character ID to the slot (1..POSITION_LAST) it occupies; it decides fade-in, move or
    /// fade-out in charCmd and which slot nameCmd highlights.
    /// </summary>
    Dictionary<string, int> charID2Num;
    /// <summary>
    /// currentCharID, currentCharNum and aimCharNum hold the operands of the character sub-sequence
    /// now running, set by charCmd before seqCall.
    /// </summary>
    string currentCharID;
    int currentCharNum;
    int aimCharNum;
    /// <summary>
    /// Dialogue rows keyed by text ID; txtCmd reads column 1 as the speaker and column 2 as the
    /// '$'-separated pages.
    /// </summary>
    Dictionary<string, List<string>> lines;
    GameObject textArea;
    GameObject nameArea;
    GameObject nextImage;
    GameObject textView;
    string textID;
    float waitTime;
    int seqIndex;
    bool usedSkip;
    bool isExiting;
    int nowline;
    /// <summary>
    /// Pages of the text now shown; nowline indexes into it.
    /// </summary>
    string[] l;
    bool isTextNext;
    /// <summary>
    /// Arguments of the current command, cleared by setUpCmd before each parse, so unused slots
    /// read as empty strings.
    /// </summary>
    string[] cmdArg = new string[4];
    /// <summary>
    /// Local x position for each slot, indexed by slot number minus one.
    /// </summary>
    float[] charPosX = new float[] { -360f, -180f, 0f, 180f, 360f };

    delegate void sequence();
    /// <summary>
    /// Callback stack; seqIndex is the top, and slot 0 holds the main sequence.
    /// </summary>
    sequence[] seqStack = new sequence[8];

    //Cheat to create chain purpose sequence
    void seqChange(sequence seq)
    {
        // Replaces the top entry without changing depth; used to chain steps such as txtView to
        // txtWaitTap.
        seqStack[seqIndex] = seq;
    }
    void seqCall(sequence seq)
    {
        // Refuses to push once the index reaches the array length, logging instead.
        if (seqIndex >= seqStack.Length)
        {
            Debug.LogError("Adv Seq OverFlow!!");
            return;
        }

        seqIndex++;
        seqChange(seq);
    }
    void seqRtn()
    {
        // Never pops below slot 0, so the main sequence (or endSeq) stays in place.
        if (seqIndex > 0)
        {
            seqChange(null);
            seqIndex--;
        }
        else
        {
        }
    }
    void seqExec()
    {
        if (seqStack[seqIndex] != null)
        {
            seqStack[seqIndex]();
        }
        else
        {
        }

    }

    //==============================================================================
    // Start middle end Function

    void Start()
    {
        StartCoroutine(setUpStage(AdvId));
    }
    void Update()
    {
        // Nothing runs until setUpStage has assigned the command list.
        if (stageCmd == null)
        {
            return;
        }

        seqExec();
    }
    void OnDestroy()
    {

        // Destroys the instantiated adventure UI, which this controller owns.
        GameObject.Destroy(go);
        go = null;
        next = null;
        secondaryBg = null;
        primaryBg = null;

        nowCmd = null;
        cmdArg = null;
        seqStack = null;
        charID2Num = null;
        lines = null;
        textArea = null;
        nameArea = null;
        nextImage = null;
        textView = null;

    }
    // End middle end Function
    //==============================================================================
    IEnumerator toTop()
    {
        // Guards against running the exit twice when the end of the script and a Skip tap happen
        // close together.
        if (!isExiting)
        {
            isExiting = true;
            // The end API call is told whether Skip was used; BGM fades only after that call
            // completes.
            yield return AdvEndController.LaunchADVEndAPI(usedSkip);
            SoundManager.FadeOutBGM(0.3f);

            //wait to let the 'matrix', a 3d object that displays the cutscene to render
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            // redirected to the tutorial if needed
            if (SimpleSingleton<TutorialManager>.GetInstance.ShouldLoadTutorialScene)
            {
                yield return SimpleSingleton<TutorialManager>.GetInstance.SetCurrentStepFinished();
                WorldLoader.LoadLevel("TutorialScene", true);
                yield break;
            }

            WorldLoader.LoadLevel("MainScene", true);
        }
    }

    IEnumerator setUpStage(int advId)
    {
        // Loads the adventure prefab asynchronously, then parents it under the scene's root Canvas
        // and stretches it to fill the Canvas by zeroing sizeDelta.
        var asyncOp = AssetLoader.LoadAssetAsync<GameObject>("Adventure/Adventure");
        yield return asyncOp;

        var prefab = AssetLoader.GetAssetFromAsyncOp<GameObject>(asyncOp);
        go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        go.transform.SetParent(GameObject.Find("/Canvas").transform);
        // Not sure if it's needed
        go.SetActive(false);

        prefab = null;

        yield return null;

        go.SetActive(true);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        var rt = go.transform as RectTransform;
        rt.sizeDelta = Vector2.zero;

        go.transform.FindChild ("Skip").GetComponent<Button>().onClick.AddListener(OnSkip);

        primaryBg = go.transform.FindChild("PrimaryBG").gameObject;
        secondaryBg = go.transform.FindChild("SecondaryBG").gameObject;
        primaryBg.SetActive(false); //最初に一瞬黒背景が出るのを防ぐ
        next = go.transform.FindChild("Next").GetComponent<Button>();
        next.onClick.AddListener(this.OnTextNext);
        next.gameObject.SetActive(false);

        charID2Num = new Dictionary<string, int>();

        // load content from API answer
        string textContent = MonoSingleton<UserDataModel>.GetInstance.CurrentADVModel.GetTEXTContent;
        // With no text content, lines stays null, and any later txt command would depend on it.
        if (!string.IsNullOrEmpty(textContent))
        {
            CsvReader csv = new CsvReader(new StringBuilder(textContent));
            lines = csv.ReadToEnd();
            csv = null;
            textContent = null;
        }
        

        textArea = go.transform.FindChild("TextArea").gameObject;
        nameArea = textArea.transform.FindChild("NameArea").gameObject;
        nextImage = textArea.transform.FindChild("NextImage").gameObject;
        textView = textArea.transform.FindChild("Text").gameObject;

        // Skipを使ったフラグを初期化
        usedSkip = false;
        isExiting = false;
        // Assigned last, because Update starts executing the sequence as soon as this is non-null.
        stageCmd = AdvCmd.GetCmd(advId);

        // seqIndex is 0 here, so defaultSeq becomes the base of the stack.
        seqChange(defaultSeq);
    }

    //==============================================================================
    // Skip Function
    void OnSkip()
    {
        // usedSkip is set before the coroutine starts so repeated taps in the same frame are
        // ignored.
        if ( !usedSkip && !isExiting)
        {
			// SkipボタンのタップとToTopの間のtime lagを防ぐ
			usedSkip = true;

            StartCoroutine(toTop());
        }
    }

    /// <summary>
    /// Placeholder left on the stack after the script ends so defaultSeq doesn't run again while
    /// toTop is in progress.
    /// </summary>
    void endSeq()
    {
    }

    //==============================================================================
    // Main Sequence

    void defaultSeq()
    {
        // Handles one step per frame: moving past a finished group takes a frame of its own, then
        // the next frame executes that group's first command.
        if (nowAdvNum >= stageCmd.Count)
        {
            StartCoroutine(toTop());
            seqChange(endSeq);
            return;
        }

        if (nowCmdNum >= stageCmd[nowAdvNum].Count)
        {
            nowAdvNum++;
            nowCmdNum = 0;
            return;
        }

        // Commands that need time push a sub-sequence; the next Update then runs that instead of
        // defaultSeq until it pops.
        nowCmd = setUpCmd();

        switch (nowCmd)
        {
            case "bgm":
                playBGM(Convert.ToInt32(cmdArg[0]));
                break;
            case "bg":
                changeBG(cmdArg[0]);
                break;
            case "cha":
                charCmd(cmdArg[0], Convert.ToInt32(cmdArg[1]), cmdArg[2]);
                break;
            case "se":
                playSE(Convert.ToInt32(cmdArg[0]));
                break;
            case "vo":

			// Voice arguments are parsed inside a try so a malformed vo line is only logged and
			// the script continues.
			try 
			{
                VoiceHelper.PlayVoice(Convert.ToInt32(cmdArg[0]), Convert.ToInt32(cmdArg[1]));
			}
			catch ( Exception e )
			{

				Debug.LogException ( e );
			}
                break;
            // "ef" and unknown commands are consumed with no effect.
            case "ef":

                break;
            case "txt":
                txtCmd(cmdArg[0]);
                break;
            case "wait":
                waitCmd(Convert.ToSingle(cmdArg[0]));
                break;
            case "name":
                nameCmd(cmdArg[0]);
                break;
            default:

                break;

        }

    }

    //==============================================================================
    // CMD Function
    string setUpCmd()
    {

        // Splits on both spaces and commas and drops empty tokens, so "cha X, 3" gives command
        // "cha" and arguments "X" and "3".
        String[] split = stageCmd[nowAdvNum][nowCmdNum].Split(new char[] { ' ', ',' });
        if (split == null || split.Length == 0)
        {
            return null;
        }
        // Advances before parsing, so the command counts as consumed even if its arguments turn
        // out bad.
        nowCmdNum++;

        for (int i = 0; i < cmdArg.Length; i++)
        {
            cmdArg[i] = string.Empty;
        }

        string command = split[0];

        int j = 1, k = 0;
        while (j < split.Length)
        {
            if (!string.IsNullOrEmpty(split[j]))
            {
                cmdArg[k] = split[j];
                k++;
            }
            j++;
        }

        return command;
    }
    //==============================================================================
    // BGM Function
    void playBGM(int bgmID)
    {
        // ID 0 fades the music out; a nonzero ID changes track only if SoundManager knows a path
        // for it.
        if (bgmID == 0)
        {
            SoundManager.FadeOutBGM(0.3f);
        }
        else if (SoundManager.GetBGMPath(bgmID.ToString()) != null)
        {
            SoundManager.FadeOutFadeInBGM(bgmID.ToString(), true, 0.3f);
        }
    }

    //==============================================================================
    // BG Function

    void changeBG(string bgID)
    {
        // Puts the new sprite on the secondary layer at zero alpha; crossFadeBG then blends it
        // over the primary layer across BG_FADE_TIME seconds.
        bgFadeTime = BG_FADE_TIME;
        secondaryBg.GetComponent<Image>().sprite = AssetLoader.LoadAsset<Sprite>("AdvBG/" + bgID);
        secondaryBg.SetActive(true);
        primaryBg.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        secondaryBg.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        seqCall(crossFadeBG);
    }

    void crossFadeBG()
    {
        Color primaryAlpha = primaryBg.GetComponent<Image>().color;
        Color secondaryAlpha = secondaryBg.GetComponent<Image>().color;

        // With BG_FADE_TIME at 1, t equals the remaining time, e.g. halfway bgFadeTime is 0.5 and
        // both layers sit at 0.5 alpha; the primary goes 1 to 0 while the secondary goes 0 to 1.
        float t = Mathf.Lerp(0, BG_FADE_TIME, bgFadeTime / BG_FADE_TIME);
        primaryAlpha.a = t;
        secondaryAlpha.a = 1f - t;

        primaryBg.GetComponent<Image>().color = primaryAlpha;
        secondaryBg.GetComponent<Image>().color = secondaryAlpha;
        bgFadeTime -= Time.deltaTime;

        if (bgFadeTime <= 0)
        {
            // At the end the sprites are swapped so the primary layer holds the new background
            // fully opaque and the secondary is hidden, ready for the next change.
            Sprite tmpSprite = primaryBg.GetComponent<Image>().sprite;
            primaryBg.GetComponent<Image>().sprite = secondaryBg.GetComponent<Image>().sprite;
            secondaryBg.GetComponent<Image>().sprite = tmpSprite;
            primaryBg.GetComponent<Image>().color = Color.white;
            primaryBg.SetActive(true);
            secondaryBg.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            secondaryBg.SetActive(false);

            seqRtn();

        }
    }

    //==============================================================================
    // Character Function

    void charCmd(string chr, int posNum, string effID)
    {
        GameObject aimTarget;

        // Slot 0 fades out a character on stage; slots 1..POSITION_LAST fade in a new character or
        // move one already on stage.
        string chrID = chr2chrID(chr);

        if (posNum == 0)
        {
            if (!charID2Num.ContainsKey(chrID))
            {
                Debug.LogError("Can't Find Char ID : " + chrID);
                return;
            }
            int findPosNum = charID2Num[chrID];
            aimTarget = go.transform.FindChild("Pos" + findPosNum).gameObject;

            if (aimTarget == null)
            {
                Debug.LogError("Can't Find Char Obj");
                return;
            }

            charTime = CHAR_TIME;
            currentCharID = chrID;
            currentCharNum = findPosNum;

            // The mapping is removed before the fade-out finishes, so nameCmd stops treating this
            // character as present right away.
            charID2Num.Remove(chrID);
            seqCall(charFadeOut);
        }
        else if (1 <= posNum && posNum <= POSITION_LAST)
        {
            charTime = CHAR_TIME;

            // A character already on stage is found at its current slot, which is active, so it
            // takes the move branch toward posNum.
            if (charID2Num.ContainsKey(chrID))
            {
                aimTarget = go.transform.FindChild("Pos" + charID2Num[chrID]).gameObject;
            }
            else
            {
                aimTarget = go.transform.FindChild("Pos" + posNum).gameObject;
            }

            if (aimTarget.activeSelf)
            {
                // A new character cannot take an occupied slot; the command is logged and skipped.
                if (!charID2Num.ContainsKey(chrID))
                {
                    Debug.LogError(posNum + " には既にキャラがいるので " + chrID + " を出現させられません");
                }
                else
                {
                    currentCharID = chrID;
                    currentCharNum = charID2Num[chrID];
                    aimCharNum = posNum;
                    seqCall(charMove);
                }
            }
            else
            {
                // Loads the bust texture onto the slot at zero alpha so charFadeIn can raise it.
                Texture tmpTex = AssetLoader.LoadAsset<Texture>(Constants.GetCharacterBust_Path(chrID));
                aimTarget.SetActive(true);
                aimTarget.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 0f);
                aimTarget.GetComponent<RawImage>().texture = tmpTex;
                tmpTex = null;

                currentCharID = chrID;
                currentCharNum = posNum;

                charID2Num.Add(chrID, posNum);
                seqCall(charFadeIn);
            }
        }
        else
        {
            Debug.LogError("Char Position ERROR");
        }
    }

    void charFadeOut()
    {
        // Alpha follows the remaining time, falling from 1 to 0 over CHAR_TIME.
        float t = Mathf.Lerp(0, CHAR_TIME, charTime / CHAR_TIME);

        GameObject targetChar = go.transform.FindChild("Pos" + currentCharNum).gameObject;
        targetChar.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, t);
        charTime = charTime - Time.deltaTime;

        if (charTime <= 0)
        {
            targetChar.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 0f);
            targetChar.SetActive(false);

            seqRtn();

        }
    }

    void charFadeIn()
    {
        // Alpha is the elapsed fraction, rising from 0 to 1 over CHAR_TIME.
        float t = Mathf.Lerp(0, 1, 1f - charTime / CHAR_TIME);

        GameObject targetChar = go.transform.FindChild("Pos" + currentCharNum).gameObject;
        targetChar.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, t);
        charTime = charTime - Time.deltaTime;
        if (charTime <= 0)
        {
            targetChar.GetComponent<RawImage>().color = Color.white;
            seqRtn();
        }
    }

    void charMove()
    {
        // Slides the source slot's object in x; moving from slot 1 to slot 3 goes from -360 to 0
        // over CHAR_TIME.
        float t = Mathf.Lerp(charPosX[currentCharNum - 1], charPosX[aimCharNum - 1], 1f - charTime / CHAR_TIME);

        Transform moveTarget = go.transform.FindChild("Pos" + currentCharNum);
        Vector3 position = moveTarget.localPosition;
        position.x = t;
        moveTarget.localPosition = position;

        charTime = charTime - Time.deltaTime;

        if (charTime <= 0)
        {

            // On completion the texture is handed to the target slot's object, and the source
            // object is put back at its own x and hidden, so each slot object keeps its fixed
            // position.
            GameObject originalChar = go.transform.FindChild("Pos" + currentCharNum).gameObject;
            GameObject aimChar = go.transform.FindChild("Pos" + aimCharNum).gameObject;

            aimChar.GetComponent<RawImage>().texture = originalChar.GetComponent<RawImage>().texture;

            position.x = charPosX[currentCharNum - 1];
            originalChar.transform.localPosition = position;
            originalChar.GetComponent<RawImage>().color = Color.gray;
            originalChar.SetActive(false);

            position.x = charPosX[aimCharNum - 1];
            aimChar.transform.localPosition = position;
            aimChar.GetComponent<RawImage>().color = Color.white;
            aimChar.SetActive(true);

            // Records the new slot so later cha and name commands find the character there.
            charID2Num[currentCharID] = aimCharNum;

            seqRtn();
        }
    }

    //==============================================================================
    // TXT Function

    void txtCmd(string txtID)
    {

        // Shows the speaker from column 1 and pushes txtView to page through column 2.
        if (lines.ContainsKey(txtID))
        {
            textID = txtID;
            nowline = 0;
            l = lines[textID][2].Split(new char[] { '$' });

            nameCmd(lines[textID][1]);

            seqCall(txtView);
        }
        else
        {
            Debug.LogError("ADV txt not found, txtID : " + txtID);
        }
    }

    void txtView()
    {
        // The literal marker "LF" (with or without a real newline after it) becomes a line break,
        // e.g. "Hi LF there" shows as "Hi " and " there" on two lines.
        textView.GetComponent<Text>().text = l[nowline].Replace("LF\n", "\n").Replace("LF", "\n");
        
        next.gameObject.SetActive(true);
        nextImage.SetActive(true);
        isTextNext = false;
        
        // Swaps itself for the tap wait at the same depth, so a page shows once and then waits.
        seqChange(txtWaitTap);
    }

    void txtWaitTap()
    {
        if (isTextNext)
        {

            textView.GetComponent<Text>().text = string.Empty;
            next.gameObject.SetActive(false);
            nextImage.SetActive(false);

            // Further pages go back to txtView; after the last page the text sub-sequence pops and
            // the script continues.
            if (nowline + 1 < l.Length)
            {
                nowline = nowline + 1;
                seqChange(txtView);
            }
            else
            {
                seqRtn();
            }
        }
    }

    void OnTextNext()
    {
        isTextNext = true;
    }

    //==============================================================================
    // SE Function

    void playSE(int seNum)
    {
        SoundManager.PlaySE(string.Format("Sounds/SE/{0}", seNum));
    }

    //==============================================================================
    // WAIT Function

    void waitCmd(float waitTime)
    {
        this.waitTime = waitTime;
        seqCall(waitScene);
    }

    void waitScene()
    {
        waitTime = waitTime - Time.deltaTime;

        if (waitTime <= 0)
        {
            seqRtn();
        }
    }

    //==============================================================================
    // NAME Function

    void nameCmd(string chr)
    {
        string chrID = string.Empty;

        // "0" clears the speaker: the name box is hidden and every slot is shown undimmed.
        if (chr == "0")
        {
            nameArea.SetActive(false);

            for (int i = 1; i <= POSITION_LAST; i++)
            {
                GameObject charObj = go.transform.FindChild("Pos" + i).gameObject;
                charObj.GetComponent<RawImage>().color = Color.white;
            }
            return;
        }

        // Regular characters must be on stage, otherwise the command changes nothing; the special
        // IDs skip that check and leave chrID empty, so no slot is highlighted for them.
        if (chr != UNKNOWN_NAME && chr != DALL_NAME && chr != ISAYA_NAME && chr != NOEL_NAME)
        {
            chrID = chr2chrID(chr);

            if (!charID2Num.ContainsKey(chrID))
            {
                return;
            }
        }

        nameArea.SetActive(true);

        // Special IDs other than UNKNOWN_NAME get their display name through getCharName; if no
        // name is found the box is hidden.
        if (chr == UNKNOWN_NAME)
        {
            nameArea.transform.FindChild("Text").GetComponent<Text>().text = Localization.Get("ADV_Unknown_Name");
        }
        else
        {
            string name = getCharName(chr);
            if (!string.IsNullOrEmpty(name))
            {
                nameArea.transform.FindChild("Text").GetComponent<Text>().text = name;
            }
            else
            {
                nameArea.SetActive(false);
            }
        }

        int spotLightNum;

        if (charID2Num.ContainsKey(chrID))
        {
            spotLightNum = charID2Num[chrID];
        }
        else
        {
            spotLightNum = 0;
        }

        // Highlights the speaker's slot in white and dims every other slot to gray; with
        // spotLightNum 0 all slots are dimmed.
        for (int i = 1; i <= POSITION_LAST; i++)
        {
            GameObject charObj = go.transform.FindChild("Pos" + i).gameObject;

            if (i == spotLightNum)
            {
                charObj.GetComponent<RawImage>().color = Color.white;
            }
            else
            {
                charObj.GetComponent<RawImage>().color = Color.gray;
            }
        }
    }

    String chr2chrID(String chr)
    {
        String chrID;
        chrID = chr;

        return chrID;
    }

    String getCharName(String chrID)
    {
        // Special IDs are mapped to master-data IDs before lookup; any other ID is used as-is.
        String overwritedChrID = OverWriteCharID(chrID);
        var chData = MonoSingleton<UserDataModel>.GetInstance.MasterCharacterListModel.GetCharacterModelFromID(overwritedChrID);
        if(chData == null)
        {
            return string.Empty;
        }

        return MonoSingleton<UserDataModel>.GetInstance.MasterCharacterListModel.GetCharacterModelFromID(overwritedChrID).name;
    }

    String getCharRuby(String chrID)
    {
        var chData = MonoSingleton<UserDataModel>.GetInstance.MasterCharacterListModel.GetCharacterModelFromID(chrID);
        if (chData == null)
        {
            return string.Empty;
        }
        return MonoSingleton<UserDataModel>.GetInstance.MasterCharacterListModel.GetCharacterModelFromID(chrID).ruby;
    }

    String OverWriteCharID(String chrID)
    {
        String overwritedChrID = chrID;
        if (chrID == DALL_NAME)
        {
            overwritedChrID = "C00700";
        }
        else if (chrID == ISAYA_NAME)
        {
            overwritedChrID = "C00710";
        }
        else if (chrID == NOEL_NAME)
        {
            overwritedChrID = "C00720";
        }
        return overwritedChrID;
    }

}
