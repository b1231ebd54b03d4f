/*
 * Runs one puzzle room. After a one-second delay it plays an opening dialogue, then handles object
 * names passed to GimmicAction by checking items, showing dialogue lines or working a five-slot
 * symbol lock. Dialogue comes from StageText entries indexed by SerifuCnt, which SerifuChange
 * shows and advances until the entry after it is marked "End". Selected items are tracked by
 * paired up/use flags that UseItem cycles and ItemUseFlgOff clears. Solving the lock makes the
 * chest tappable; tapping it restarts dialogue at entry 0, and BackBtnAction clears the stage once
 * that dialogue has reached SerifuCnt 4.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt19 : MonoBehaviour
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
    /// <summary>
    /// Index of the next StageText entry to show. SerifuChange shows entry SerifuCnt and then
    /// increments it, while GimmicAction resets it and BackBtnAction tests it.
    /// </summary>
    private int SerifuCnt;

    /// <summary>
    /// Each item has two flags. UseItem moves it from neither set to up, then to up-and-use, and a
    /// third call returns it to neither. GimmicAction treats either flag as the item being held.
    /// </summary>
    private bool knife_useflg;
    private bool knife_upflg;
    private bool memo_useflg;
    private bool memo_upflg;

    public tk2dSprite St19_Plant;
    public tk2dSprite St19_Box;
    public tk2dSprite St19_Bone;

    public tk2dSprite St19_BoxDummy;

    public tk2dSprite[] Input_sprt;
    public tk2dSprite btn_ok;

    /// <summary>
    /// Current symbol index per lock slot, from 0 to 4, parallel to Input_sprt. Entries start at 0
    /// and are not reset by a wrong guess, so the symbols stay as entered.
    /// </summary>
    int[] input_num = new int[5];
    public GameObject St19_Input;
    public tk2dSprite St19_Chest;


	void Start () {
		StartCoroutine("_Start");
	}

	/// <summary>
	/// Waits one second, then shows the opening dialogue from entry 10 with both characters raised
	/// and the tap button enabled.
	/// </summary>
	IEnumerator _Start () {
		yield return new WaitForSeconds(1.0f);

        SerifuCnt = 10;
        BM.TextUp("TextUp");
        AudioController.Stop("0sys_move_item");
        CM.CharaFaceOn();
        CM.CharaUpOn("HanselAnother_Surprised");
        CM.CharaUpOn("Gretel_Trouble");

        BtnTap.SetActive(true);

        SerifuChange();

	}

    public void SerifuChange()
    {
        AudioController.Play("0sys_move_item");
        // Looks one entry ahead: when entry SerifuCnt+1 is the "End" marker, the current line is
        // the last, so the tap button is hidden and the close button shown. Data must hold an
        // entry past SerifuCnt. Example: starting at 0 with "End" at entry 4, taps show entries 0,
        // 1, 2 and 3 and leave SerifuCnt at 4.
        if (StageText.Data[SerifuCnt+1].Charactor == "End")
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
    private void UseItem (string SpriteName)
    {
        if(SpriteName == "st19_knife")
        {
            if (!knife_useflg && !knife_upflg)
            {
                knife_upflg = true;
            }
            else if (!knife_useflg && knife_upflg)
            {
                knife_useflg = true;              
            }
            else if (knife_useflg && knife_upflg)
            {
                knife_useflg = false;
                knife_upflg = false;
            }
        }
        if (SpriteName == "st19_memo")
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
    }
    /// <summary>
    /// Clears both flags for the named item at once, whatever cycle state it was in.
    /// </summary>
    public void ItemUseFlgOff(string SpriteName)
    {
        if (SpriteName == "st19_knife")
        {
            knife_useflg = false;
            knife_upflg = false;
        }
        if (SpriteName == "st19_memo")
        {
            memo_useflg = false;
            memo_upflg = false;
        }
    }

#endregion


#region ギミック関連の動作


    private void GimmicAction(string GimmicName)
    {
        if (GimmicName == "St19_Plant")
        {
            // With the knife held, cutting the plant spends the knife's use view, hides the plant
            // and makes the box tappable. Otherwise entry 5 is shown with the close button.
            if (knife_upflg || knife_useflg)
            {
                IM.UseItemViewDisable("st19_knife");
                knife_upflg = false;
                knife_useflg = false;
                St19_Box.collider.enabled = true;
                St19_Plant.renderer.enabled = false;
                St19_Plant.collider.enabled = false;
            }
            else
            {
                BM.TextUp("TextUp");
                UpScreenCloseBtn.SetActive(true);
                StageTextProcessing(5);
            }
        }
        if(GimmicName == "Item1")
        {
            BM.ItemUpScreen("st19_knife");
            AudioController.Stop("0sys_move_item");
        }
        if (GimmicName == "Item2")
        {
            // Hides the bone, leaves the box close-up and shows the memo item view.
            St19_Bone.renderer.enabled = false;
            BM.BackBtnOnMouseDown("St19_Box");
            BM.ItemUpScreen("st19_memo");
            AudioController.Stop("0sys_move_item");
        }
        if (GimmicName == "St19_Input")
        {
            StageTextProcessing(6);
        }
        if (GimmicName == "St19_Box")
        {
            StageTextProcessing(9);
        }
        if (GimmicName == "St19_Barrel")
        {
            StageTextProcessing(15);
        }
        // Each slot key plays the key sound and advances its own slot. The names Input01 to
        // Input05 map to indices 0 to 4 in order.
        if (GimmicName == "Input01")
        {
            AudioController.Play("TenKey");
            NumChange(0);
        }
        else if (GimmicName == "Input02")
        {
            AudioController.Play("TenKey");
            NumChange(1);
        }
        else if (GimmicName == "Input03")
        {
            AudioController.Play("TenKey");
            NumChange(2);
        }
        else if (GimmicName == "Input04")
        {
            AudioController.Play("TenKey");
            NumChange(3);
        }
        else if (GimmicName == "Input05")
        {
            AudioController.Play("TenKey");
            NumChange(4);
        }
        else if (GimmicName == "btn_ok")
        {
            AudioController.Play("TenKey_Ok");
            NumCheck();
        }

        // Opening the chest switches to the ring close-up and starts a dialogue at entry 0. The
        // close button stays hidden until SerifuChange reaches the entry before "End".
        if(GimmicName == "Chest")
        {
            BM.BackBtnOnMouseDown("St19_Chest");
            BM.UpScreen("St19_Ring");

            BM.TextUp("TextUp");
            CM.CharaFaceOn();
            CM.CharaUpOn("HanselAnother_Trouble");
            CM.CharaUpOn("Gretel_Trouble");

            BtnTap.SetActive(true);
            UpScreenCloseBtn.SetActive(false);
            SerifuCnt = 0;

            SerifuChange();
        }

    }
#endregion


#region ★シーン特有
    public void TapBtnAction()
    {
    }
    public void BackBtnAction()
    {
        // Clears the stage once the chest dialogue has advanced SerifuCnt to 4, that is, after
        // entries 0 to 3 have been shown.
        if (SerifuCnt == 4)
        {
            BM.StageClear();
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
    /// Shows one StageText entry: its Charactor value sets the displayed name, face and spotlight,
    /// and its Text fills the label.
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


    #region テンキーの合成
    /// <summary>
    /// Advances a slot through 0, 1, 2, 3 and 4, wrapping 4 back to 0, then shows the matching
    /// sprite. Example: a slot at 4 becomes 0 and shows "a_c"; from 0, one press gives 1 and "a_h".
    /// </summary>
    private void NumChange(int num)
    {
        if(input_num[num] == 4)
        {
            input_num[num] = 0;
        }
        else
        {
            input_num[num] ++;
        }  

        if(input_num[num] == 0)
        {
            Input_sprt[num].SetSprite("a_c");
        }
        else if(input_num[num] == 1)
        {
            Input_sprt[num].SetSprite("a_h");
        }
        else if (input_num[num] == 2)
        {
            Input_sprt[num].SetSprite("a_i");
        }
        else if (input_num[num] == 3)
        {
            Input_sprt[num].SetSprite("a_t");
        }
        else if (input_num[num] == 4)
        {
            Input_sprt[num].SetSprite("a_w");
        }
    }

    private void NumCheck()
    {
        // Only the combination 4, 2, 3, 0, 1 opens the lock. From the starting zeros that means
        // four presses on slot 0, two on slot 1, three on slot 2, none on slot 3 and one on slot
        // 4, or any of these plus multiples of five.
        if(input_num[0] == 4 &&
           input_num[1] == 2 &&
           input_num[2] == 3 &&
           input_num[3] == 0 &&
           input_num[4] == 1)
        {
            // On success every key, the OK button and the lock itself stop taking taps, so the
            // solved lock cannot be changed, and the chest becomes tappable.
            for (int i = 0; i < Input_sprt.Length; i++)
            {
                Input_sprt[i].collider.enabled = false;
            }
            btn_ok.collider.enabled = false;
            St19_Input.collider.enabled = false;
            St19_Chest.collider.enabled = true;

            St19_BoxDummy.SetSprite("st19_chest_open");
            StageTextProcessing(8);

        }
        else
        {
            StageTextProcessing(7);
        }

    }

    #endregion

#region アルファ値を制御
    /// <summary>
    /// Fades alpha down by writing sec - aTime each frame. Because aTime grows by half of
    /// deltaTime, the loop lasts about 2 * sec seconds. With sec = 1, alpha goes from 1 to about 0
    /// over roughly two seconds, then cb runs if it is given.
    /// </summary>
    public IEnumerator GoAlpha0(tk2dSprite sprite, float sec ,System.Action cb)
    {
        float aTime = 0.0f;
        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2.0f;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sec - aTime);
            yield return 0;
        }
        if (cb != null) cb();
        yield return 0;

    }
    /// <summary>
    /// Fades alpha up as aTime / sec, reaching 1 after about 2 * sec seconds with the same halved
    /// step. cb runs after the loop when it is non-null.
    /// </summary>
    public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb)
    {
        float aTime = 0.0f;
        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2.0f;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
            yield return 0;
        }
        if (cb != null) cb();
        yield return 0;
    }
#endregion
}
