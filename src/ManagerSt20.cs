/*
 * Runs the final room. Object names passed to GimmicAction drive a typed-word lock, a timed sprite
 * sequence after which the bottle can be collected, a dialogue started by using the opened bottle
 * on the granny, and a front door that loads the ending scene. Dialogue lines come from StageText
 * by index: SerifuChange shows entry SerifuCnt and advances it, while TapBtnAction and
 * BackBtnAction react to particular SerifuCnt values. Flags link steps across calls: text_flg lets
 * back close the input frame, Item_getflg grants the bottle after BBAEvent, and clear_flg, set at
 * SerifuCnt 11, lets the door start Ending.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt20 : MonoBehaviour
{
	public BtnManager BM;
	public UiManager UM;
	public ItemManager IM;
	public CharacterManager CM;
    public GameObject ClearObj;

    public GameObject UpScreenCloseBtn;


    public GameObject BtnTap;
    public UILabel TextLabel;
    public TextList StageText;
    private int SerifuCnt;

    public string WordsInputText;//ユーザの単語の入力文字を格納
    public UILabel AnswerText;//ユーザの入力した答えを表示するテキスト

    public GameObject St20_Input;
    public tk2dSprite St20_Bottle;
    /// <summary>
    /// Set at the end of BBAEvent. The next BackBtnAction consumes it to hide the bottle and grant
    /// item 2 once.
    /// </summary>
    private bool Item_getflg;

    public GameObject TextFrame;
    /// <summary>
    /// True while the word input frame is open, so BackBtnAction knows to close it.
    /// </summary>
    private bool text_flg;


    public tk2dSprite GruGru;
    public tk2dSprite Crazy_BBA;

    private bool memo_useflg;
    private bool memo_upflg;

    private bool choco_useflg;
    private bool choco_upflg;

    private bool Handkerchief_upflg;
    /// <summary>
    /// Becomes true when back is pressed with SerifuCnt at 11. It switches the front door from
    /// showing a dialogue line to starting the Ending coroutine.
    /// </summary>
    private bool clear_flg;

    public GameObject ToolBar;
    public tk2dSprite St20_Ending;
    public tk2dSprite FrontDoor_Door;
    public GameObject BBA_Obj;
    public tk2dSprite St20_Fade;
    public GameObject KamadoUp;


	void Start () {
		StartCoroutine("_Start");
	}

	/// <summary>
	/// Only waits a second; no opening dialogue runs in this room.
	/// </summary>
	IEnumerator _Start ()
    {
		yield return new WaitForSeconds(1.0f);
	}

    public void SerifuChange()
    {
        AudioController.Play("0sys_move_item");
        // When the entry at SerifuCnt+1 is the "End" marker, the dialogue ends by swapping the tap
        // button for the close button.
        if (StageText.Data[SerifuCnt + 1].Charactor == "End")
        {
            StageTextProcessing(SerifuCnt);
            BtnTap.SetActive(false);
            UpScreenCloseBtn.SetActive(true);
        }
        else
        {
            StageTextProcessing(SerifuCnt);
        }
        SerifuCnt++;
    }


#region アイテム選択時の動作・使用時の動作
    /// <summary>
    /// For the memo and the opened bottle, each call steps through neither flag, up, then
    /// up-and-use, and a third call clears both.
    /// </summary>
    private void UseItem (string SpriteName)
    {

        if (SpriteName == "st20_memo")
        {
            if (!memo_useflg && !memo_upflg)
            {
                memo_upflg = true;
            }
            else if (!memo_useflg && memo_upflg)
            {
                memo_useflg = true;
            }
            else if (memo_useflg && memo_upflg)
            {
                memo_useflg = false;
                memo_upflg = false;
            }
        }

        if (SpriteName == "st20_open_bottle")
        {
            if (!choco_useflg && !choco_upflg)
            {
                choco_upflg = true;
            }
            else if (!choco_useflg && choco_upflg)
            {
                choco_useflg = true;
            }
            else if (choco_useflg && choco_upflg)
            {
                choco_useflg = false;
                choco_upflg = false;
            }
        }

    }
    public void ItemUseFlgOff(string SpriteName)
    {
        if (SpriteName == "st20_memo")
        {
            memo_useflg = false;
            memo_upflg = false;
        }

        if (SpriteName == "st20_open_bottle")
        {
            choco_useflg = false;
            choco_upflg = false;
        }
    }

#endregion

#region ギミック関連の動作


    private void GimmicAction(string GimmicName)
    {
        if (GimmicName == "Item1")
        {
            BM.BackBtnOnMouseDown("BookShelfUp");
            BM.ItemUpScreen("st20_memo");
            AudioController.Stop("0sys_move_item");
        }

        if (GimmicName == "Granny_Stage")
        {
            // Using the opened bottle on the granny spends it and starts dialogue at entry 5, so
            // SerifuCnt becomes 6 after the first line. TapBtnAction then reacts at counts 7, 8
            // and 9.
            if (choco_upflg || choco_useflg)
            {
                AudioController.Play("st20_Water");
                IM.UseItemViewDisable("st20_open_bottle");
                choco_upflg = false;
                choco_useflg = false;

                SerifuCnt = 5;
                BM.TextUp("TextUp");
                CM.CharaFaceOn();
                CM.CharaUpOn("Gretel_Angry");
                UpScreenCloseBtn.SetActive(false);
                BtnTap.SetActive(true);
                SerifuChange();

                AudioController.Stop("0sys_move_item");
                
            }
            else
            {
                // Without the bottle, only entry 0 is shown, with that entry's character raised
                // first.
                BM.TextUp("TextUp");
                CM.CharaUpOn(StageText.Data[0].Charactor);
                StageTextProcessing(0);
                UpScreenCloseBtn.SetActive(true);
            }
        }
        // Opening the word lock shows its prompt and the typing frame, and text_flg lets back
        // close the frame.
        if (GimmicName == "St20_Input")
        {
            StageTextProcessing(1);
            TextFrame.SetActive(true);
            text_flg = true;
        }
        if (GimmicName == "btn_ok")
        {
            InputCheck();
        }
        if (GimmicName == "FrontDoor_Door")
        {

            // Before clear_flg is set, the door only shows entry 12.
            if (clear_flg)
            {
                StartCoroutine("Ending");
            }
            else
            {
            BM.TextUp("TextUp");
            CM.CharaUpOn(StageText.Data[12].Charactor);
            StageTextProcessing(12);
            UpScreenCloseBtn.SetActive(true);
            }
        }
    }
#endregion

    #region シーン特有

    public void TapBtnAction()
    {
        // The checks run in the order 9, 7, 8, and each compares against a different count, so
        // only one branch can match per call. At 8 the text view gives way to the KamadoUp
        // close-up, with Hansel_Surprised and GretelAnother_Angry raised and the spotlight on all.
        // At 9 the three portraits are lowered and LastEvent starts.
        if(SerifuCnt == 9)
        {
            StartCoroutine("LastEvent");
            CM.CharaUpOff("Granny_Surprise");
            CM.CharaUpOff("Hansel_Surprised");
            CM.CharaUpOff("GretelAnother_Angry");
        }
        if(SerifuCnt == 7)
        {
            CM.CharaUpOn("Granny_Surprise");
        }
        if(SerifuCnt == 8)
        {

            BM.BackBtnOnMouseDown("TextUp");
            BM.UpScreen("KamadoUp");
            UpScreenCloseBtn.SetActive(false);
            BtnTap.SetActive(true);
            CM.CharaUpOn("Hansel_Surprised");
            CM.CharaUpOn("GretelAnother_Angry");
            CM.CharaSpotOn("All");        
        }
        if(SerifuCnt == 10)
        {
        }
    }
    public void BackBtnAction()
    {
        // Back closes an open input frame first. Then, if BBAEvent has finished, it removes the
        // bottle from the scene, grants item 2 and stops the move and close sounds.
        if (text_flg)
        {
            TextFrame.SetActive(false);
            text_flg = false;
        }
        if (Item_getflg)
        {
            Item_getflg = false;
            St20_Bottle.collider.enabled = false;
            St20_Bottle.renderer.enabled = false;
            IM.ItemGet(2);
            AudioController.Stop("0sys_move_item");
            AudioController.Stop("0sys_close");
        }

        // LastEvent restarts dialogue at entry 8, so SerifuCnt reaches 11 only after entries 8 to
        // 10 have been shown. Only then does the door open the ending.
        if (SerifuCnt == 11)
        {
            clear_flg = true;
        }

    }
    #endregion

    #region 共通部分

    private void UpScreenSerifu(string Name)
    {
    }
#endregion

#region 共通部分

    /// <summary>
    /// Applies one StageText entry's Charactor to the name, face and spotlight, and its Text to the
    /// label.
    /// </summary>
    private void StageTextProcessing(int num)
    {
        CM.CharaNameChange(StageText.Data[num].Charactor);
        CM.CharacterFaceChange(StageText.Data[num].Charactor);
        CM.CharaSpotOn(StageText.Data[num].Charactor);
        TextLabel.text = StageText.Data[num].Text;
    }

    private void StageClear()
    {
    }
#endregion


    #region InputのActionメソッド

    //入力フィールドの値が更新される度に呼ばれます
    public void OnChange(string text)
    {
        // Also strips trailing half-width and full-width spaces, so an answer typed with a
        // trailing space still matches in InputCheck. Leading spaces are kept.
        WordsInputText = text.TrimEnd('\n', ' ', '　'); //改行を削除    
    }

    /// <summary>
    /// 入力された答えの判定をする
    /// </summary>
    private void InputCheck()
    {
            // Only the all-lower, capitalised and all-upper spellings match, so mixed case such as
            // "cHocolate" fails. Either way the stored text and the displayed answer are cleared.
            if (WordsInputText == "chocolate" ||
                WordsInputText == "Chocolate"||
                WordsInputText == "CHOCOLATE")
            {
                WordsInputText = string.Empty;
                AudioController.Play("Answer");
                AnswerText.text = WordsInputText; //入力フィールドのテキストをセット
                StageTextProcessing(3);
                // On success the lock stops taking taps, the bottle becomes tappable, the view
                // moves to the bottle close-up and BBAEvent runs. Item_getflg is set only at the
                // end of BBAEvent, so backing out early grants nothing.
                St20_Input.collider.enabled = false;
                St20_Bottle.collider.enabled = true;
                BM.BackBtnOnMouseDown("St20_Input");
                BM.UpScreen("St20_Bottle");
                TextFrame.SetActive(false);
                text_flg = false;
                StartCoroutine("BBAEvent");
                AudioController.Play("TenKey_Ok");
                AudioController.Stop("0sys_move_item");

            }
            else
            {
                WordsInputText = string.Empty;
                AnswerText.text = WordsInputText; //入力フィールドのテキストをセット
                StageTextProcessing(2);
            }
        

    }
    #endregion

    /// <summary>
    /// Hides the toolbar and granny and enables the fade sprite's collider, then waits 3 s. It
    /// fades in within the next 3 s wait (about 2 s for sec 1), leaves St20_Aaa, and fades out
    /// within a final 3 s wait, about 9 s in all. Afterwards it disables the KamadoUp and fade
    /// colliders, restores the toolbar and restarts dialogue at entry 8.
    /// </summary>
    IEnumerator LastEvent()
    {
        CM.CharaUpOff("Granny_Surprise");
        BM.BackBtnOnMouseDown("KamadoUp");
        BM.UpScreen("St20_Aaa");
        ToolBar.SetActive(false);
        BBA_Obj.SetActive(false);
        St20_Fade.collider.enabled = true;

        yield return new WaitForSeconds(3.0f);
        StartCoroutine(GoAlpha255(St20_Fade, 1.0f));
        yield return new WaitForSeconds(3.0f);
        BM.BackBtnOnMouseDown("St20_Aaa");
        StartCoroutine(GoAlpha0(St20_Fade, 1.0f));
        yield return new WaitForSeconds(3.0f);

        KamadoUp.collider.enabled = false;
        St20_Fade.collider.enabled = false;

        BM.UpScreen("TextUp");
        ToolBar.SetActive(true);
        SerifuCnt = 8;
        BM.TextUp("TextUp");
        CM.CharaFaceOn();
        CM.CharaUpOn("HanselAnother_Smile");
        CM.CharaUpOn("Gretel_Smile");

        UpScreenCloseBtn.SetActive(false);
        BtnTap.SetActive(true);

        SerifuChange();
    }

    /// <summary>
    /// After 1 s GruGru fades in. After 3 s Crazy_BBA's sprite swaps while GruGru fades out, and 3
    /// s later Crazy_BBA fades out. Each fade takes about 2 s inside its 3 s wait, so about 10 s
    /// pass before entry 4 shows and the bottle can be taken.
    /// </summary>
    IEnumerator BBAEvent()
    {
        // The close button stays hidden until entry 4 appears at the end of the sequence.
        UpScreenCloseBtn.SetActive(false);
        StageTextProcessing(13);
        yield return new WaitForSeconds(1.0f);
        StartCoroutine(GoAlpha255(GruGru, 1f));
        yield return new WaitForSeconds(3.0f);
        Crazy_BBA.SetSprite("st20_bottle_grandmother_witch");
        StartCoroutine(GoAlpha0(GruGru, 1f));
        yield return new WaitForSeconds(3.0f);
        StartCoroutine(GoAlpha0(Crazy_BBA, 1f));
        yield return new WaitForSeconds(3.0f);

        StageTextProcessing(4);
        UpScreenCloseBtn.SetActive(true);
        Item_getflg = true;
    }

    /// <summary>
    /// Fades in the ending image over about 3 s (sec 1.5 with the halved step) within a 5 s wait.
    /// Then it stores 20 under "StageNo20" before loading the HappyEnd scene.
    /// </summary>
    IEnumerator Ending()
    {
        BM.UpScreen("St20_Ending");
        FrontDoor_Door.SetSprite("entrance_door_open");
        ToolBar.SetActive(false);
        StartCoroutine(GoAlpha255(St20_Ending, 1.5f));
        yield return new WaitForSeconds(5.0f);

        PlayerPrefs.SetInt("StageNo20", 20);
        Application.LoadLevel("HappyEnd");
    }


    #region アルファ値を制御
    /// <summary>
    /// Alpha is sec - aTime, so with sec = 1 it runs from 1 to about 0 over roughly two seconds,
    /// since aTime grows by half of deltaTime.
    /// </summary>
    public IEnumerator GoAlpha0(tk2dSprite sprite, float sec)
    {
        float aTime = 0.0f;
        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2.0f;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sec - aTime);
            yield return 0;
        }
        yield return 0;

    }
    /// <summary>
    /// Alpha is aTime / sec, reaching 1 after about 2 * sec seconds, so the sec of 1.5 used by
    /// Ending takes about three.
    /// </summary>
    public IEnumerator GoAlpha255(tk2dSprite sprite, float sec)
    {
        float aTime = 0.0f;
        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2.0f;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
            yield return 0;
        }
        yield return 0;
    }
    #endregion
}
