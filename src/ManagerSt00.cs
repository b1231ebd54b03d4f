/*
 * A stage manager whose dialogue, item, gimmick, button and clear hooks are all empty. Start only
 * launches a one-second wait, so the two sprite fade coroutines do all the work. They change only
 * alpha, halve Time.deltaTime so a fade lasts twice sec, and call cb once at the end.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt00 : MonoBehaviour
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
    int SerifuCnt;

    // Use this for initialization
    void Start()
    {
        StartCoroutine("_Start");
    }
    IEnumerator _Start()
    {
        yield return new WaitForSeconds(1.0f);
    }

    public void SerifuChange()
    {
    }

    void UseItem(string SpriteName)
    {
      
    }
    void GimmicAction(string GimmicName)
    {
    }
    public void TapBtnAction()
    {
    }

    public void BackBtnAction()
    {
    }

    void UpScreenSerifu(string Name)
    {
    }

    public void ItemUseFlgOff(string SpriteName)
    {
    }
    void StageClear()
    {
    }
    public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb)
    {
        float aTime = 0;
        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2;
            // Alpha is sec minus elapsed, so it runs from 1 to 0 only when sec is 1; with sec 0.5
            // it runs from 0.5 to 0.
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sec - aTime);
            yield return 0;
        }
        if (cb != null) cb();
        yield return 0;

    }

    public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb)
    {
        float aTime = 0;
        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2;
            // Alpha is elapsed over sec, so with sec 0.5 it reaches 1 after about one real second.
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
            yield return 0;
        }
        if (cb != null) cb();
        yield return 0;

    }

}
