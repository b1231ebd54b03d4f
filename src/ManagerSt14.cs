/*
 * Runs one puzzle stage: each tapped object name goes to GimmicAction, which checks item flag
 * pairs, updates the scene through BM, IM and CM, and shows text. Every line of text goes through
 * StageTextProcessing, and scripted dialogue is stepped by SerifuChange. SerifuCnt is read by
 * SerifuChange, TapBtnAction and BackBtnAction, so the dialogue position decides what the next tap
 * or back press does. Ending plays one of two endings, chosen by ending_flg, using the GoAlpha
 * fades.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt14 : MonoBehaviour {

    public BtnManager BM;
    public UiManager UM;
    public ItemManager IM;
    public AdManager AM;
	public CharacterManager CM;
	public GameObject ClearObj;
    public GameObject UpScreenCloseBtn;
    public GameObject BtnTap;

    public UILabel TextLabel;
    public TextList StageText;
    /// <summary>
    /// Index of the next StageText entry SerifuChange will show; TapBtnAction and BackBtnAction
    /// compare it with fixed positions.
    /// </summary>
    int SerifuCnt;
    /// <summary>
    /// Number of pieces attached to the doll in DollUp; when it reaches 2 the finished doll is
    /// swapped in.
    /// </summary>
    int clear_cnt;

    

    /// <summary>
    /// Set when the second doll is shown to Lil; the next back press then calls BM.StageClear.
    /// </summary>
    bool clear_flg;

    /// <summary>
    /// True while the three-digit input screen is open, so a back press returns to the box view and
    /// restores its text.
    /// </summary>
    bool input_up;
    /// <summary>
    /// Current value of each dial, 0 to 9; every dial starts at 0.
    /// </summary>
    int[] input_num = new int[3];

    public GameObject InputUp;
    public tk2dSprite[] Input_sprt;
    public tk2dSprite btn_ok;

    /// <summary>
    /// Set when Item3 is picked up, so the next back press stops the item sound.
    /// </summary>
    bool item3_flg;
    public GameObject Item3;


    public tk2dSprite Box_sprt;
    public tk2dSprite Doll_Eye;
    public tk2dSprite Doll_Shoes;

    /// <summary>
    /// Set once the code is solved; it switches the box text from entry 5 to entry 9.
    /// </summary>
    bool box_clear_flg;

    /// <summary>
    /// UseItem cycles a pair of flags for each item; a gimmick treats the item as held when either
    /// flag of its pair is set.
    /// </summary>
    bool button_useflg;
    bool button_upflg;

    bool shoes_useflg;
    bool shoes_upflg;

    bool doll_useflg;
    bool doll_upflg;

    bool doll2_useflg;
    bool doll2_upflg;

    /// <summary>
    /// Chooses the branch in Ending: false plays the first ending sequence, true the logo sequence.
    /// </summary>
    bool ending_flg;
    public tk2dSprite EndBase;
    public tk2dSprite EndLogo;
    public tk2dSprite EndBack;

    public GameObject ToolBar;
    public GameObject TextFrame;
    public GameObject ItemFrame;
    public GameObject btn_home;
    public GameObject btn_retry;
    public GameObject Lil_Stage;

	// Use this for initialization
	void Start () {
		StartCoroutine("_Start");
	}

	/// <summary>
	/// Shows entry SerifuCnt, then advances. It looks one entry ahead: if the next entry's
	/// Charactor is End, the tap button is hidden and the close button shown. The script must
	/// therefore hold an entry after the current one. Example: with SerifuCnt 11, entry 11 is shown
	/// and SerifuCnt becomes 12.
	/// </summary>
	public void SerifuChange()
	{
        AudioController.Play("0sys_move_item");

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

    //どのアイテムを持っているか確認
    void UseItem(string SpriteName)
    {
        if (SpriteName == "st14_button")
        {
            if (button_useflg == false && button_upflg == false)
            {
                button_upflg = true;
            }
            else if (button_useflg == false && button_upflg == true)
            {
                button_useflg = true;
            }
            else if (button_useflg == true && button_upflg == true)
            {
                button_useflg = false;
                button_upflg = false;
            }
        }

        if (SpriteName == "st14_red_shoes")
        {
            if (shoes_useflg == false && shoes_upflg == false)
            {
                shoes_upflg = true;
            }
            else if (shoes_useflg == false && shoes_upflg == true)
            {
                shoes_useflg = true;
            }
            else if (shoes_useflg == true && shoes_upflg == true)
            {
                shoes_useflg = false;
                shoes_upflg = false;
            }
        }

        if (SpriteName == "st14_doll")
        {
            if (doll_useflg == false && doll_upflg == false)
            {
                doll_upflg = true;
            }
            else if (doll_useflg == false && doll_upflg == true)
            {
                doll_useflg = true;
            }
            else if (doll_useflg == true && doll_upflg == true)
            {
                doll_useflg = false;
                doll_upflg = false;
            }
        }

        if (SpriteName == "st14_doll_2")
        {
            if (doll2_useflg == false && doll2_upflg == false)
            {
                doll2_upflg = true;
            }
            else if (doll2_useflg == false && doll2_upflg == true)
            {
                doll2_useflg = true;
            }
            else if (doll2_useflg == true && doll2_upflg == true)
            {
                doll2_useflg = false;
                doll2_upflg = false;
            }
        }
    }

    /// <summary>
    /// Clears both flags of the named item, which puts it back in the first UseItem state.
    /// </summary>
    public void ItemUseFlgOff(string SpriteName)
    {
        if (SpriteName == "st14_button")
        {
            button_useflg = false;
            button_upflg = false;
        }

        if (SpriteName == "st14_red_shoes")
        {
            shoes_useflg = false;
            shoes_upflg = false;
        }

        if (SpriteName == "st14_doll")
        {
            doll_useflg = false;
            doll_upflg = false;
        }

        if (SpriteName == "st14_doll_2")
        {
            doll2_useflg = false;
            doll2_upflg = false;
        }
    }

    /// <summary>
    /// Dispatches a tapped object by its name. The if groups are separate, but the names are
    /// distinct, so one call runs at most one branch.
    /// </summary>
    void GimmicAction(string GimmicName)
    {
        //Lotte
        if (GimmicName == "Lotte_Stage")
        {
            BM.TextUp("TextUp");
            CM.CharaUpOn(StageText.Data[0].Charactor);
            StageTextProcessing(0);
            UpScreenCloseBtn.SetActive(true);
        }

        //Peta
        else if (GimmicName == "Peta_Stage")
        {
            BM.TextUp("TextUp");
            CM.CharaUpOn(StageText.Data[1].Charactor);
            StageTextProcessing(1);
            UpScreenCloseBtn.SetActive(true);
        }

        //Granny
        else if (GimmicName == "Granny_Stage")
        {
            BM.TextUp("TextUp");
            CM.CharaUpOn(StageText.Data[2].Charactor);
            StageTextProcessing(2);
            UpScreenCloseBtn.SetActive(true);
        }

        //Lil
        else if (GimmicName == "Lil_Stage")
        {
            // The first doll wins when both dolls are held. The first doll is removed and the
            // dialogue jumps to entry 11 with the tap button on. SerifuChange shows entry 11 and
            // leaves SerifuCnt at 12.
            if (doll_upflg == true || doll_useflg == true)
            {
                IM.UseItemViewDisable("st14_doll");
                doll_upflg = false;
                doll_useflg = false;
                SerifuCnt = 11;
                BM.TextUp("TextUp");
                CM.CharaFaceOn();
                CM.CharaUpOn("Lil_Angry");
                BtnTap.SetActive(true);
                SerifuChange();
            }
            else if (doll2_upflg == true || doll2_useflg == true)
            {
                // Showing the second doll displays entry 10 and sets clear_flg, so the next back
                // press clears the stage.
                BM.TextUp("TextUp");
                CM.CharaUpOn(StageText.Data[10].Charactor);
                StageTextProcessing(10);
                clear_flg = true;
                UpScreenCloseBtn.SetActive(true);
            }
            else
            {
                BM.TextUp("TextUp");
                CM.CharaUpOn(StageText.Data[3].Charactor);
                StageTextProcessing(3);
                UpScreenCloseBtn.SetActive(true);
            }
        }

        //Item
        if (GimmicName == "St14_Picture")
        {
            StageTextProcessing(4);
        }

        //Box
        else if (GimmicName == "St14_Box")
        {
            if (box_clear_flg == true)
            {
                StageTextProcessing(9);
            }
            else
            {
                StageTextProcessing(5);
            }
        }

        //Input
        else if (GimmicName == "St14_Input")
        {
            // The back target is set to the box before the input screen is raised, so backing out
            // lands on St14_Box. input_up tells BackBtnAction to restore the box text.
            StageTextProcessing(6);
            BM.BackBtnOnMouseDown("St14_Box");
            BM.UpScreen("St14_Input");
            input_up = true;
        }

        //Input01
        if (GimmicName == "Input01")
        {
            AudioController.Play("TenKey");
            NumChange(0);
        }
        //Input02
        else if (GimmicName == "Input02")
        {
            AudioController.Play("TenKey");
            NumChange(1);
        }
        //Input03
        else if (GimmicName == "Input03")
        {
            AudioController.Play("TenKey");
            NumChange(2);
        }
        //btn_ok
        if (GimmicName == "btn_ok")
        {
            AudioController.Play("TenKey_Ok");
            NumCheck();
        }

        //アンサンブルドール
        if (GimmicName == "DollUp")
        {
            // One piece is attached per tap, and the button is checked first. Each used piece is
            // hidden from the item view and its flags are cleared.
            if (button_upflg == true || button_useflg == true)
            {
                IM.UseItemViewDisable("st14_button");
                button_upflg = false;
                button_useflg = false;
                clear_cnt++;
                Doll_Eye.renderer.enabled = true;
            }
            else if (shoes_upflg == true || shoes_useflg == true)
            {
                IM.UseItemViewDisable("st14_red_shoes");
                shoes_upflg = false;
                shoes_useflg = false;
                clear_cnt++;
                Doll_Shoes.renderer.enabled = true;
            }

            // Once both the button and the shoes are attached (clear_cnt 2), the doll item is
            // removed. Item 4 is given, and its close-up opens with st14_doll as the back target.
            if (clear_cnt == 2)
            {
                IM.UseItemViewDisable("st14_doll");
                doll_upflg = false;
                doll_useflg = false;
                IM.ItemGet(4);
                BM.BackBtnOnMouseDown("st14_doll");
                BM.ItemUpScreen("st14_doll_2");
            }
        }

        //Item1
        if (GimmicName == "Item1")
        {
            BM.ItemUpScreen("st14_button");
        }

        //Item2
        if (GimmicName == "Item2")
        {
            BM.ItemUpScreen("st14_red_shoes");
        }

        //Item3
        if (GimmicName == "Item3")
        {
            // Sets the back target to the box before opening the doll close-up. item3_flg makes
            // the next back press stop the item sound.
            BM.BackBtnOnMouseDown("St14_Box");
            AudioController.Stop("0sys_move_item");
            BM.ItemUpScreen("st14_doll");
            item3_flg = true;
        }
    }

    //会話で選択を行う場所の処理
    public void TapBtnAction()
    {
        // At 13 the raised portrait switches from entry 11's character to entry 12's, and the Lil
        // object is hidden.
        if (SerifuCnt == 13)
        {
            CM.CharaUpOff(StageText.Data[11].Charactor);
            CM.CharaUpOn(StageText.Data[12].Charactor);
            Lil_Stage.SetActive(false);
        }

        if (SerifuCnt == 18)
        {
            // At 18 the text gets a larger font and EndBase is shown; at 19 the font returns to 26
            // and EndBase is passed to MyException.SetColor with 0.
            TextLabel.fontSize = 40;
            EndBase.renderer.enabled = true;
        }

        if (SerifuCnt == 19)
        {
            TextLabel.fontSize = 26;
            MyException.SetColor(EndBase, 0);
        }
    }

    //Backボタンが押されたとき
    public void BackBtnAction()
    {
        // The checks run in order with no early return, so several of them can fire on one press.
        if (item3_flg == true)
        {
            AudioController.Stop("0sys_move_item");
            item3_flg = false;
        }
        if (input_up == true)
        {
            input_up = false;
            BM.UpScreen("St14_Box");
            StageTextProcessing(5);
        }
        if (box_clear_flg == true)
        {
            // After the box has been opened, every later back press points the back target at
            // St14_Box again.
            BM.BackBtnOnMouseDown("St14_Box");
        }
        //ステージクリア演出
        if (clear_flg == true)
        {
            BM.StageClear();
        }
        //12→13
        if (SerifuCnt == 13)
        {
            // Starts Ending while ending_flg is still false, which runs the first ending and
            // resumes the script at entry 14.
            AM.AdHideBanner();
            AM.AdHideBanner2();
            AM.AdHideIcon();
            StartCoroutine("Ending");
        }
        //22→23
        if (SerifuCnt == 23)
        {
            // ending_flg is set before the coroutine starts, so Ending takes the logo branch.
            ending_flg = true;
            BM.UpScreen("Ending02");
            UpScreenCloseBtn.SetActive(false);
            TextFrame.SetActive(false);
            AudioController.Stop("0sys_move_item");
            StartCoroutine("Ending");
        }
    }

    //ItemUp後にTextを変更する
    void UpScreenSerifu(string Name)
    {

    }

    /// <summary>
    /// Sends one StageText entry's character to CM for the name, face and spotlight, and its text
    /// to TextLabel. num must be a valid index into StageText.Data.
    /// </summary>
    void StageTextProcessing(int num)
    {
        CM.CharaNameChange(StageText.Data[num].Charactor);
        CM.CharacterFaceChange(StageText.Data[num].Charactor);
        CM.CharaSpotOn(StageText.Data[num].Charactor);
        TextLabel.text = StageText.Data[num].Text;
    }

    //ステージクリア演出
    void StageClear()
    {

    }

    //ここから本編

    //Input01
    void NumChange(int num)
    {
        // Wraps past 9: a dial at 9 goes to 0, and any other value counts up by one. The sprite
        // named n_ plus the digit is then shown, for example n_0.
        if (input_num[num] == 9)
        {
            input_num[num] = 0;
        }
        else
        {
            input_num[num]++;
        }

        Input_sprt[num].SetSprite("n_" + input_num[num]);
    }

    //NumCheck
    void NumCheck()
    {
        // Only the dials 4, 0, 2 in that order are accepted. On success the dial, OK and input
        // colliders are disabled so the code cannot be entered again. The box opens, Item3 appears
        // and entry 8 is shown. input_up is cleared so a back press does not show entry 5 again. A
        // wrong code shows entry 7 and keeps the dials as they are.
        if (input_num[0] == 4 && input_num[1] == 0 && input_num[2] == 2)
        {
            for (int a = 0; a < Input_sprt.Length; a++)
            {
                Input_sprt[a].collider.enabled = false;
            }
            btn_ok.collider.enabled = false;
            BM.BackBtnOnMouseDown("St14_Input");
            BM.UpScreen("St14_Box");
            AudioController.Stop("0sys_move_item");
            Item3.SetActive(true);
            InputUp.collider.enabled = false;
            Box_sprt.SetSprite("st14_woodbox_open");
            StageTextProcessing(8);
            box_clear_flg = true;
            input_up = false;
        }
        else
        {
            StageTextProcessing(7);
        }
    }



    //Ending
    IEnumerator Ending()
    {
        if (ending_flg == true)
        {
            // Logo branch: EndBase and EndLogo fade in together while this waits 5 seconds. Then
            // the home and retry buttons appear and entry 24 is shown.
            AudioController.Stop("0sys_close");
            StartCoroutine(GoAlpha255(EndBase, 1.5f));
            StartCoroutine(GoAlpha255(EndLogo, 1.5f));
            yield return new WaitForSeconds(5);
            btn_home.SetActive(true);
            btn_retry.SetActive(true);
            ToolBar.SetActive(true);
            ItemFrame.SetActive(false);
            TextFrame.SetActive(true);
            UpScreenCloseBtn.SetActive(false);
            StageTextProcessing(24);
        }
        else
        {
            // First ending: records ending2 as OK in PlayerPrefs and fades in EndBack. After 4
            // seconds it plays BadEnd and resumes the script at entry 14, which SerifuChange
            // leaves at 15.
            PlayerPrefs.SetString("ending2", "OK");
            CM.CharaUpAllOff();
            ToolBar.SetActive(false);
            BM.BackBtnOnMouseDown("TextUp");
            BM.UpScreen("Ending02");
            UpScreenCloseBtn.SetActive(false);
            AudioController.Stop("0sys_move_item");
            StartCoroutine(GoAlpha255(EndBack,1.5f));
            yield return new WaitForSeconds(4f);
            AudioController.Play("BadEnd");
            ToolBar.SetActive(true);
            ItemFrame.SetActive(false);
            UpScreenCloseBtn.SetActive(false);

            SerifuCnt = 14;
            BtnTap.SetActive(true);
            SerifuChange();
        }
    }

    //Alpha0
    public IEnumerator GoAlpha0(tk2dSprite sprite, float sec)
    {
        // aTime grows by half of each frame's time, so the fade lasts about twice sec; sec 1.5
        // takes about 3 seconds. Alpha is sec minus aTime, so it starts at sec (above 1 when sec
        // exceeds 1) and falls to about 0. One extra frame is yielded after the loop.
        var aTime = 0f;

        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sec - aTime);
            yield return 0;
        }
        yield return 0;
    }

    //Alpha255
    public IEnumerator GoAlpha255(tk2dSprite sprite, float sec)
    {
        // Uses the same doubled timing as GoAlpha0. Alpha is aTime divided by sec and rises from 0
        // to about 1. Example: with sec 1.5 and 0.02 s frames, each frame adds 0.01, so the fade
        // takes about 150 frames.
        var aTime = 0f;

        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
            yield return 0;
        }
        yield return 0;
    }
}
