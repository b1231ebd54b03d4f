/*
 * Runs another puzzle stage on the same pattern. Tapped object names reach GimmicAction, which
 * checks item flag pairs set by UseItem, changes the scenery and text, and starts dialogue that
 * SerifuChange steps through StageTextProcessing. The main puzzle is a loop of three forest scenes
 * stepped by the left and right arrows. Placing the pan at the wood in the right scenes and
 * directions counts towards a hidden path. Many flags set in GimmicAction are acted on only by
 * BackBtnAction, so the close or back press after a text decides the next step.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt15 : MonoBehaviour {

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
    /// Index of the next StageText entry. BackBtnAction reacts when it is 8, 16 or 22.
    /// </summary>
    int SerifuCnt;

    bool pan_useflg;
    bool pan_upflg;

    bool schop_useflg;
    bool schop_upflg;

    bool pic_useflg;
    bool pic_upflg;

    /// <summary>
    /// Which of the three Forest01_Obj scenes is active: 0, 1 or 2, wrapping back to 0 after 2.
    /// </summary>
    int move_cnt;
    /// <summary>
    /// Counts pan placements made in the right scene and direction. A value of 2 opens the hidden
    /// path, and it also picks entry 29 instead of 23 on the return to scene 0.
    /// </summary>
    int clear_cnt;
    public GameObject[] Forest01_Obj;
    public GameObject Forest01_Obj04;

    public tk2dSprite St15_Wood;
    public tk2dSprite St15_Pan;

    /// <summary>
    /// Set when the pan is placed at the wood in the current scene; the arrow moves test it, and
    /// most of them clear it.
    /// </summary>
    bool pan_flg;
    /// <summary>
    /// Set when the walk returns to scene 0; from then on each back press raises Ending03.
    /// </summary>
    bool end_flg;

    /// <summary>
    /// Counts the Item1 and Item2 events; the arrows move only when it equals 2.
    /// </summary>
    int item_cnt;

    /// <summary>
    /// False selects the first ending in Ending and true selects the logo ending. BackBtnAction
    /// also uses it to avoid starting Ending twice.
    /// </summary>
    bool ending_flg;
    public tk2dSprite EndBase;
    public tk2dSprite EndLogo;
    public tk2dSprite EndBack;

    public GameObject ToolBar;
    public GameObject TextFrame;
    public GameObject ItemFrame;
    public GameObject St15_btn;
    public GameObject btn_home;
    public GameObject btn_retry;

    public UISprite btn2;

    public GameObject[] btn;
    public GameObject[] btn_Forest;

    /// <summary>
    /// back_flg is set when an arrow is refused, and the next back press shows btn2 again. find_flg
    /// is set after digging, and the next back press opens the sketchbook. change_cnt tracks the
    /// sketchbook: 0 closed, 1 opened, 2 after its dialogue.
    /// </summary>
    bool back_flg;
    bool find_flg;
    int change_cnt;

    public tk2dSprite St15_Hole;
    public tk2dSprite Sketchbook;
    public tk2dSprite Kitchen02_Poster;
    public tk2dSprite Kitchen02_Tubo01;
    public GameObject Kitchen02_UnderGround;

    /// <summary>
    /// Set on the warp to Bg07; the poster responds only after that.
    /// </summary>
    bool tika_flg;

	// Use this for initialization
	void Start () {
		StartCoroutine("_Start");
	}
	
	//読み込みを待たせる
	IEnumerator _Start()
	{
		// Waits one second and does nothing else.
		yield return new WaitForSeconds(1);
	}

	
	/// <summary>
	/// Shows entry SerifuCnt and advances by one. If the following entry's Charactor is End, the
	/// tap button gives way to the close button. Example: btn_under sets 9, so entry 9 is shown and
	/// SerifuCnt becomes 10.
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
        // Cycles the named item's flag pair: none, then up, then up and use, then back to none. An
        // unknown name changes nothing.
        if (SpriteName == "st15_pan")
        {
            if (pan_useflg == false && pan_upflg == false)
            {
                pan_upflg = true;
            }
            else if (pan_useflg == false && pan_upflg == true)
            {
                pan_useflg = true;
            }
            else if (pan_useflg == true && pan_upflg == true)
            {
                pan_useflg = false;
                pan_upflg = false;
            }
        }

        if (SpriteName == "st15_schop")
        {
            if (schop_useflg == false && schop_upflg == false)
            {
                schop_upflg = true;
            }
            else if (schop_useflg == false && schop_upflg == true)
            {
                schop_useflg = true;
            }
            else if (schop_useflg == true && schop_upflg == true)
            {
                schop_useflg = false;
                schop_upflg = false;
            }
        }

        if (SpriteName == "st15_sketchbook")
        {
            if (pic_useflg == false && pic_upflg == false)
            {
                pic_upflg = true;
            }
            else if (pic_useflg == false && pic_upflg == true)
            {
                pic_useflg = true;
            }
            else if (pic_useflg == true && pic_upflg == true)
            {
                pic_useflg = false;
                pic_upflg = false;
            }
        }
    }

    /// <summary>
    /// Resets both flags of the named item to the first UseItem state.
    /// </summary>
    public void ItemUseFlgOff(string SpriteName)
    {
        if (SpriteName == "st15_pan")
        {
            pan_useflg = false;
            pan_upflg = false;
        }

        if (SpriteName == "st15_schop")
        {
            schop_useflg = false;
            schop_upflg = false;
        }

        if (SpriteName == "st15_sketchbook")
        {
            pic_useflg = false;
            pic_upflg = false;
        }
    }
    void GimmicAction(string GimmicName)
    {
        // Left arrow. Every move re-enables the wood collider and hides the pan, so the pan has to
        // be placed again in each scene. If the pan was placed in scene 0, the move shows no text
        // and clear_cnt goes up by one; otherwise entry 17 is shown.
        if (GimmicName == "St01_btnLeft")
        {
            AudioController.Play("0sys_move_item");
            if(item_cnt == 2)
            {
                if (move_cnt == 0)
                {
                    St15_Wood.collider.enabled = true;
                    St15_Pan.renderer.enabled = false;
                    btn2.gameObject.SetActive(false);
						
                    Forest01_Obj[0].SetActive(false);
                    Forest01_Obj[1].SetActive(true);
                    move_cnt++;

                    if(pan_flg == true)
                    {
                        clear_cnt++;
                        pan_flg = false;
                    }
                    else
                    {
                        BM.TextUp("TextUp");
                        CM.CharaUpOn(StageText.Data[17].Charactor);
                        StageTextProcessing(17);
                        UpScreenCloseBtn.SetActive(true);

                    }
                }
                else if (move_cnt == 1)
                {
                    // Left from scene 1 discards any placed pan without counting it and shows
                    // entry 18.
                    btn2.gameObject.SetActive(false);
                    St15_Wood.collider.enabled = true;
                    St15_Pan.renderer.enabled = false;
                    pan_flg = false;
                    Forest01_Obj[1].SetActive(false);
                    Forest01_Obj[2].SetActive(true);
                    move_cnt++;

                    BM.TextUp("TextUp");
                    CM.CharaUpOn(StageText.Data[18].Charactor);
                    StageTextProcessing(18);
                    UpScreenCloseBtn.SetActive(true);
                }
                else if (move_cnt == 2)
                {
                    // Left from scene 2 returns to scene 0 without resetting clear_cnt. It shows
                    // entry 29 if clear_cnt is 2 and entry 23 otherwise, and it sets end_flg.
                    btn2.gameObject.SetActive(false);
                    St15_Wood.collider.enabled = true;
                    St15_Pan.renderer.enabled = false;
                    pan_flg = false;
                    Forest01_Obj[2].SetActive(false);
                    Forest01_Obj[0].SetActive(true);
                    move_cnt = 0;
                    BM.TextUp("TextUp");

                    if (clear_cnt == 2)
                    {
                        CM.CharaUpOn(StageText.Data[29].Charactor);
                        StageTextProcessing(29);                        
                    }
                    else
                    {
                        CM.CharaUpOn(StageText.Data[23].Charactor);
                        StageTextProcessing(23);
                    }
					end_flg = true;

                    UpScreenCloseBtn.SetActive(true);
                }
            }
            else
            {
                // Without both items, an arrow shows only entry 24. back_flg makes the next back
                // press bring btn2 back.
                BM.TextUp("TextUp");
                CM.CharaUpOn(StageText.Data[24].Charactor);
                StageTextProcessing(24);
                UpScreenCloseBtn.SetActive(true);
                back_flg = true;
            }

        }
        else if (GimmicName == "St01_btnRight")
        {
            AudioController.Play("0sys_move_item");
            if(item_cnt == 2)
            {
                if (move_cnt == 0)
                {
                    // Right from scene 0 discards any placed pan without counting it and shows
                    // entry 17.
                    St15_Wood.collider.enabled = true;
                    St15_Pan.renderer.enabled = false;
                    btn2.gameObject.SetActive(false);
                    pan_flg = false;
                    Forest01_Obj[0].SetActive(false);
                    Forest01_Obj[1].SetActive(true);
                    move_cnt++;
                    BM.TextUp("TextUp");
                    CM.CharaUpOn(StageText.Data[17].Charactor);
                    StageTextProcessing(17);
                    UpScreenCloseBtn.SetActive(true);
                }
                else if (move_cnt == 1)
                {
                    St15_Wood.collider.enabled = true;
                    St15_Pan.renderer.enabled = false;
                    btn2.gameObject.SetActive(false);
                    Forest01_Obj[1].SetActive(false);
                    Forest01_Obj[2].SetActive(true);
                    move_cnt++;
                    // Counts only if the first placement was already counted: clear_cnt goes from
                    // 1 to 2 and no text is shown.
                    if (pan_flg == true && clear_cnt == 1)
                    {
                        clear_cnt++;
                        pan_flg = false;
                    }
                    else
                    {
                        BM.TextUp("TextUp");
                        CM.CharaUpOn(StageText.Data[18].Charactor);
                        StageTextProcessing(18);
                        UpScreenCloseBtn.SetActive(true);
                    }
                }
                else if (move_cnt == 2)
                {
                    St15_Wood.collider.enabled = true;
                    St15_Pan.renderer.enabled = false;
                    btn2.gameObject.SetActive(false);

                    // Hidden path: the pan placed in scene 2 with clear_cnt 2 hides scene 2, both
                    // forest arrows and the wood, shows Forest01_Obj04 and raises clear_cnt to 3.
                    // Full trace: pan in scene 0 then Left (1); pan in scene 1 then Right (2); pan
                    // in scene 2 then Right.
                    if (pan_flg == true && clear_cnt == 2)//隠しエンディング→おさんぽへ
                    {
                        Forest01_Obj[2].SetActive(false);
                        Forest01_Obj04.SetActive(true);
                        btn_Forest[0].SetActive(false);
                        btn_Forest[1].SetActive(false);

                        //消すオブジェクト
                        St15_Wood.gameObject.SetActive(false);

                        clear_cnt++;
                        pan_flg = false;
                    }
                    else
                    {
                        Forest01_Obj[2].SetActive(false);
                        Forest01_Obj[0].SetActive(true);
                        BM.TextUp("TextUp");

                        if (clear_cnt == 2)
                        {
                            CM.CharaUpOn(StageText.Data[29].Charactor);
                            StageTextProcessing(29);                            
                        }
                        else
                        {
                            CM.CharaUpOn(StageText.Data[23].Charactor);
                            StageTextProcessing(23);
                        }
                        // Unlike the left route, this return resets clear_cnt to 0, so the
                        // placement sequence starts over.
                        clear_cnt = 0;

						end_flg = true;


                        UpScreenCloseBtn.SetActive(true);
                    }
                }
            }
            else
            {
                BM.TextUp("TextUp");
                CM.CharaUpOn(StageText.Data[24].Charactor);
                StageTextProcessing(24);
                UpScreenCloseBtn.SetActive(true);
                back_flg = true;
            }
        }

        //Item
        if (GimmicName == "Item1")
        {
            // Counted once per event, not once per distinct item.
            item_cnt++;
            BM.ItemUpScreen("st15_pan");
        }

        if (GimmicName == "Item2")
        {
            item_cnt++;
            BM.ItemUpScreen("st15_schop");
        }

        if (GimmicName == "St15_Wood")
        {
            // The pan flags are not cleared here, so the same check passes in the next scene.
            // Without the pan, entry 4 is shown.
            if (pan_upflg == true || pan_useflg == true)
            {
                St15_Wood.collider.enabled = false;
                St15_Pan.renderer.enabled = true;
                pan_flg = true;
            }
            else
            {
                StageTextProcessing(4);
            }
        }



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
            BM.TextUp("TextUp");
            CM.CharaUpOn(StageText.Data[3].Charactor);
            StageTextProcessing(3);
            UpScreenCloseBtn.SetActive(true);
        }

        //Item
        if (GimmicName == "St15_Hole")
        {
            // The shovel is used up: the hole sprite changes, entry 25 is shown, and find_flg
            // passes the next step to BackBtnAction.
            if(schop_upflg == true || schop_useflg == true)
            {
                IM.UseItemViewDisable("st15_schop");
                schop_upflg = false;
                schop_useflg = false;
                St15_Hole.SetSprite("st15_hall");
                BM.TextUp("TextUp");
                StageTextProcessing(25);
                find_flg = true;
                UpScreenCloseBtn.SetActive(true);
            }
            else
            {
                BM.TextUp("TextUp");
                StageTextProcessing(5);
                UpScreenCloseBtn.SetActive(true);
            }
        }

        if(GimmicName == "Sketchbook")
        {
            // The first tap opens the box and sets change_cnt to 1. The second tap shows the
            // sketchbook and entry 26, and the letter dialogue then waits for the back press.
            if (change_cnt == 0)
            {
                Sketchbook.SetSprite("st15_box_open");
                change_cnt++;
            }
            else if (change_cnt == 1)
            {
                Sketchbook.SetSprite("st15_sketchbook");
                StageTextProcessing(26);
                UpScreenCloseBtn.SetActive(true);
            }
        }

        if(GimmicName == "Kitchen02_Poster")
        {
            // Ignored until the warp to Bg07 sets tika_flg. After that, the poster is hidden and
            // can no longer be tapped, the jar moves to x 284, and the underground object appears
            // with entry 28.
            if (tika_flg == true)
            {
                BM.TextUp("TextUp");
                StageTextProcessing(28);
                UpScreenCloseBtn.SetActive(true);
                Kitchen02_Poster.renderer.enabled = false;
                Kitchen02_Poster.collider.enabled = false;
                Kitchen02_Tubo01.transform.localPosition = new Vector3(284, Kitchen02_Tubo01.transform.localPosition.y, Kitchen02_Tubo01.transform.localPosition.z);
                Kitchen02_UnderGround.SetActive(true);
            }
        }


        //追加
        if(GimmicName == "btn_under")
        {
            // Starts the dialogue at entry 9 with both Trouble portraits raised. The close button
            // stays off while the tap button steps through the script.
            BM.TextUp("TextUp");
            SerifuCnt = 9;
            CM.CharaFaceOn();
            CM.CharaUpOn("HanselAnother_Trouble");
            CM.CharaUpOn("Gretel_Trouble");
            BtnTap.SetActive(true);

            UpScreenCloseBtn.SetActive(false);

            SerifuChange();
        }
    }

    //会話で選択を行う場所の処理
    public void TapBtnAction()
    {
    }

    //Backボタンが押されたとき
    public void BackBtnAction()
    {
        // The checks run in order with no early return, so several of them can fire on one press.
        if(find_flg == true)
        {
            BM.BackBtnOnMouseDown("TextUp");
            BM.UpScreen("st15_sketchbook");
            AudioController.Stop("0sys_move_item");
            StageTextProcessing(27);
            UpScreenCloseBtn.SetActive(false);
            find_flg = false;
        }
        // This block runs before the end_flg block and sets ending_flg, so the same press cannot
        // start Ending a second time there.
        if (SerifuCnt == 22 && ending_flg == false)
        {
            AM.AdHideBanner();
            AM.AdHideBanner2();
            AM.AdHideIcon();
            ending_flg = true;
            StartCoroutine("Ending");
        }
        // end_flg is never cleared here, so each later close brings Ending03 back up. Ending's bad
        // branch starts at the first close; the logo branch is started by the block above. No
        // close is offered while the ending plays.
        if (end_flg == true)
        {
            BM.UpScreen("Ending03");
            UpScreenCloseBtn.SetActive(false);
            TextFrame.SetActive(false);
            ToolBar.SetActive(false);
            ItemFrame.SetActive(false);
            if (ending_flg == false)
            {
                StartCoroutine("Ending");
            }
        }

        if(back_flg == true)
        {
            back_flg = false;
            btn2.gameObject.SetActive(true);
        }
        if(change_cnt == 1)//お手紙押したとき
        {
            // Moving change_cnt to 2 makes the letter dialogue start only once. It runs from entry
            // 6, and SerifuChange leaves SerifuCnt at 7.
            change_cnt++;
            SerifuCnt = 6;
            CM.CharaFaceOn();
            CM.CharaUpOn("HanselAnother_Trouble");
            CM.CharaUpOn("Gretel_Trouble");
            AudioController.Stop("0sys_move_item");
            BtnTap.SetActive(true);

            UpScreenCloseBtn.SetActive(false);

            SerifuChange();
        }
        // SerifuCnt is 7 after the block above, so this fires on a later press once the script
        // reaches 8. It warps to Bg07, hides btn 0 and 1, and enables the poster through tika_flg.
        if(SerifuCnt == 8)//パターン9へ
        {
			BM.BackBtnOnMouseDown("st15_sketchbook");
            BM.StageWarp("Bg07");
            btn[0].SetActive(false);
            btn[1].SetActive(false);
            tika_flg = true;
        }
        // Reaching entry 16 through the dialogue ends the stage through BM.StageClear.
        if(SerifuCnt == 16)
        {
            BM.StageClear();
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

    //エンディング
    IEnumerator Ending()
    {
        if (ending_flg == true)
        {
            // Logo ending: EndLogo fades in over about 3 seconds while this waits 5. Then the home
            // and retry buttons appear and entry 30 is shown.
            StartCoroutine(GoAlpha255(EndLogo, 1.5f));
            AudioController.Stop("0sys_move_item");
			AudioController.Stop("0sys_close");

            yield return new WaitForSeconds(5);
            btn_home.SetActive(true);
            btn_retry.SetActive(true);
            ToolBar.SetActive(true);
            ItemFrame.SetActive(false);
            TextFrame.SetActive(true);
            UpScreenCloseBtn.SetActive(false);
            StageTextProcessing(30);
        }
        else
        {
            // First ending: records ending3 as OK in PlayerPrefs and fades in EndBack. After 4
            // seconds it fades in EndBase and plays BadEnd. After 3 more seconds it restores the
            // frames and resumes the script at entry 19. From there, a back press at SerifuCnt 22
            // starts the logo ending.
            PlayerPrefs.SetString("ending3", "OK");
            StartCoroutine(GoAlpha255(EndBack,1.5f));
            CM.CharaUpAllOff();
            AudioController.Stop("0sys_move_item");

            yield return new WaitForSeconds(4f);
            StartCoroutine(GoAlpha255(EndBase,1f));
            AudioController.Play("BadEnd");
            yield return new WaitForSeconds(3f);
            ToolBar.SetActive(true);
            ItemFrame.SetActive(false);
            TextFrame.SetActive(true);
            UpScreenCloseBtn.SetActive(false);

            SerifuCnt = 19;
            BtnTap.SetActive(true);
            SerifuChange();
        }
    }

    //Alpha0
    public IEnumerator GoAlpha0(tk2dSprite sprite, float sec)
    {
        // Each frame adds half of deltaTime, so the fade lasts about twice sec. Alpha is sec minus
        // aTime and falls from sec to about 0.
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
        // to about 1; for example, sec 1 takes about 2 seconds.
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
