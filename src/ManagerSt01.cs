/*
 * Drives a stage's dialogue and a four-step forest path puzzle. _Start raises the text box and
 * characters, then each SerifuChange call shows one StageText line and advances the shared
 * SerifuCnt. GimmicAction steps through forest scenes on left and right presses. A correct
 * sequence runs MoveClear, which jumps SerifuCnt to 9 and resumes dialogue, and the back handler
 * finishes the stage at SerifuCnt 14.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt01 : MonoBehaviour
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
    /// Index of the next StageText line; advanced by SerifuChange and overwritten by MoveClear.
    /// </summary>
    int SerifuCnt;
    public UISprite[] UiBtn;
    /// <summary>
    /// Correct puzzle steps taken so far, 0 to 3.
    /// </summary>
    int move_cnt;
    /// <summary>
    /// Set when right is pressed first, so the next press of either button resets the puzzle.
    /// </summary>
    bool moveFirst_flg;
    public GameObject[] Forest01_Obj;
    public GameObject Forest01_Obj04;
    public tk2dSprite House_WoodTopLeft;
    public tk2dSprite House_WoodTopRight;
    // Use this for initialization
    void Start()
    {
        StartCoroutine("_Start");
    }
    IEnumerator _Start()
    {


        yield return new WaitForSeconds(1.0f);
        BM.TextUp("TextUp");
        AudioController.Stop("0sys_move_item");

        CM.CharaFaceOn();
        CM.CharaUpOn("HanselAnother_Trouble");
        CM.CharaUpOn("Gretel_Trouble");
        BtnTap.SetActive(true);
        SerifuChange();
    }

    public void SerifuChange()
    {
        AudioController.Play("0sys_move_item");
        // Looks one entry ahead. An "End" marker after the current line makes it the last one,
        // which hides the tap button and shows the close button, so StageText.Data needs that
        // marker after its final line.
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

    void UseItem(string SpriteName)
    {
      
    }
    void GimmicAction(string GimmicName)
    {
        
        if (GimmicName == "St01_LeafUp")
        {
            StageTextProcessing(8);
        }

        // The only winning order is left, right, right, left. Left at 0 sets move_cnt to 1, right
        // at 1 and at 2 raise it to 3, and left at 3 clears; any other press resets.
        if (GimmicName == "St01_btnLeft")
        {
            AudioController.Play("0sys_move_item");
            if (moveFirst_flg == true)
            {
                moveFirst_flg = false;
                MoveReset();
            }
            else if (move_cnt == 0)
            {
                Forest01_Obj04.SetActive(false);
                Forest01_Obj[0].SetActive(true);
                move_cnt++;
            }
            else if (move_cnt == 1)
            {
                MoveReset();
            }
            else if (move_cnt == 2)
            {
                MoveReset();
            }
            else if (move_cnt == 3)
            {
                // move_cnt stays at 3; MoveClear hides the UiBtn buttons during its one-second
                // wait.
                BM.CenterMove();
                StartCoroutine("MoveClear");
            }
        }
        else if (GimmicName == "St01_btnRight")
        {
            AudioController.Play("0sys_move_item");
            if (moveFirst_flg == true)
            {
                moveFirst_flg = false;
                MoveReset();
            }
            else if (move_cnt == 0)
            {
                // Shows the same first scene as a correct left press but leaves move_cnt at 0 and
                // arms moveFirst_flg instead.
                Forest01_Obj04.SetActive(false);
                Forest01_Obj[0].SetActive(true);
                moveFirst_flg = true;
            }
            else if (move_cnt == 1)
            {
                Forest01_Obj[0].SetActive(false);
                Forest01_Obj[1].SetActive(true);
                move_cnt++;
            }
            else if (move_cnt == 2)
            {
                Forest01_Obj[1].SetActive(false);
                Forest01_Obj[2].SetActive(true);
                move_cnt++;
            }
            else if (move_cnt == 3)
            {
                MoveReset();
            }
        }
    }
    public void TapBtnAction()
    {
        if (SerifuCnt == 12)
        {
            CM.CharaUpOn("Granny_Smile");
        }
    }

    public void BackBtnAction()
    {
        if (SerifuCnt == 7)
        {
        }
        if (SerifuCnt == 14)
        {
            BM.StageClear();
        }
    }

    void UpScreenSerifu(string Name)
    {
    }

    public void ItemUseFlgOff(string SpriteName)
    {
    }

    void StageTextProcessing(int num)
    {
        // One Charactor value feeds the name plate, the face and the highlight alike.
        CM.CharaNameChange(StageText.Data[num].Charactor);
        CM.CharacterFaceChange(StageText.Data[num].Charactor);
        CM.CharaSpotOn(StageText.Data[num].Charactor);
        TextLabel.text =  StageText.Data[num].Text;
    }

    void StageClear()
    {
    }
    /// <summary>
    /// Returns to the starting scene, with every Forest01_Obj off and Forest01_Obj04 on;
    /// moveFirst_flg is left as it is.
    /// </summary>
    void MoveReset()
    {
        move_cnt = 0;
        for (int i = 0; i < Forest01_Obj.Length; i++)
        {
            Forest01_Obj[i].SetActive(false);
        }
        Forest01_Obj04.SetActive(true);
    
    }

    IEnumerator MoveClear()
    {
        for (int i = 0; i < UiBtn.Length; i++)
        {
            UiBtn[i].gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(1.0f);

        SerifuCnt = 9;
        BM.TextUp("TextUp");
        CM.CharaFaceOn();
        CM.CharaUpOn("Hansel_Trouble");
        CM.CharaUpOn("GretelAnother_Trouble");
        BtnTap.SetActive(true);
        SerifuChange();
    }

  

    public IEnumerator GoAlpha0(tk2dSprite sprite, float sec)
    {
        float aTime = 0;
        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sec - aTime);
            yield return 0;
        }
        yield return 0;

    }

    public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb)
    {
        float aTime = 0;
        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
            yield return 0;
        }
        yield return 0;

    }

}
