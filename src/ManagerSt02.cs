/*
 * Runs the dialogue and puzzle flow of one stage scene. After a one-second delay it opens the text
 * panel and steps through StageText entries on each tap. Gimmick taps show fixed text entries,
 * open close-ups through BM or check a three-slot color code. Each item has a pair of flags that
 * UseItem cycles and ItemUseFlgOff clears, and the pen pair decides whether the Lil_Stage tap
 * clears the stage. SerifuCnt is shared by SerifuChange, TapBtnAction and BackBtnAction, so
 * character highlighting and the curtain fade fire at fixed dialogue counts.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt02 : MonoBehaviour {
	public BtnManager	BM;
	public UiManager	UM;
	public ItemManager	IM;
    public CharacterManager CM;
	public GameObject	ClearObj;
	public GameObject	UpScreenCloseBtn;
    public GameObject BtnTap;
    public UILabel TextLabel;
	public TextList		StageText;

	/// <summary>
	/// Index of the next StageText entry that SerifuChange shows; it only grows, and TapBtnAction
	/// and BackBtnAction compare it against fixed counts.
	/// </summary>
	private int SerifuCnt = 0;

    public UISprite Hansel;
    public UISprite Gretel;
    public UISprite Granny;
    public tk2dSprite[]  St02_Chara;
    public tk2dSprite[] St02_CharaFace;

	public tk2dSprite btn_Stairs;

    public GameObject TextCharaLeft;
    public GameObject TextCharaRight;
    public GameObject TanaWhite01Up;
    public GameObject St02_Tenkey;
    public tk2dSprite[] Input_sprt;
    public tk2dSprite[] Input_Dummy;
    public tk2dSprite Btn_Ok_sprt;
    public GameObject Toolbar;
    public tk2dSprite St02_Fade;

	/// <summary>
	/// One value per color slot, kept in 0..2 by NumChange; all start at 0, which is also the value
	/// NumCheck requires for the first slot.
	/// </summary>
	private int[] input_num = new int[3];
	/// <summary>
	/// Set while the color-code close-up is open, so BackBtnAction knows to return to the shelf
	/// view and show entry 21.
	/// </summary>
	private bool	tenkey_up = false;
	private bool	sketch_useflg = false;
	private bool	sketch_upflg = false;
	private bool	pen_useflg = false;
	private bool	pen_upflg = false;
	/// <summary>
	/// Set when the pen is used on Lil_Stage; the next BackBtnAction then calls BM.StageClear.
	/// </summary>
	private bool	clear_flg = false;

	Vector3 Gretel_defpos;

    public tk2dSprite St02_Sketch;
	/// <summary>
	/// Guards Makuhiki so the fade runs once even if BackBtnAction is called again at the same
	/// count.
	/// </summary>
	private bool	Makuhiki_flg = false;
	// Use this for initialization
	void Start() {
		// The coroutine is started by name, so this string must match the method name _Start
		// exactly.
		StartCoroutine("_Start");
        Gretel_defpos = Gretel.transform.localPosition;
	}

	IEnumerator _Start(){
        yield return new WaitForSeconds(1);
		BM.TextUp("TextUp");
        AudioController.Stop("0sys_move_item");
        CM.CharaFaceOn();
        CM.CharaUpOn("Hansel_Surprised");
        CM.CharaUpOn("GretelAnother_Normal");
        BtnTap.SetActive(true);
		// Shows entry 0 and advances SerifuCnt to 1, so later taps continue from entry 1.
		SerifuChange();
	}

	/// <summary>
	/// Displays the entry at SerifuCnt and then advances the count. It reads the following entry
	/// first: when that entry's character is "End", the current line is the last, so the tap button
	/// is hidden and the close button shown. Example: with SerifuCnt 4 and Data[5] marked "End",
	/// Data[4] is shown, tapping stops and SerifuCnt becomes 5. The list must always hold an entry
	/// after the one being shown.
	/// </summary>
	public void SerifuChange(){
        AudioController.Play("0sys_move_item");
		if (StageText.Data[SerifuCnt + 1].Charactor == "End") {
			StageTextProcessing (SerifuCnt);
            BtnTap.SetActive(false);
			UpScreenCloseBtn.SetActive (true);
		} else {
			StageTextProcessing (SerifuCnt);
		}
		SerifuCnt++;
	}

	// 使用
	void UseItem(string SpriteName){
		if (SpriteName == "st02_sketchbook") {
			if (sketch_useflg == false && sketch_upflg == false) {
				sketch_upflg = true;
			} else if (sketch_useflg == false && sketch_upflg == true) {
				sketch_useflg = true;
			} else if (sketch_useflg == true && sketch_upflg == true) {
				sketch_useflg = false;
				sketch_upflg = false;
			}
		}

		if (SpriteName == "st02_tenkey_colorpen") {
			if (pen_useflg == false && pen_upflg == false) {
				pen_upflg = true;
			} else if (pen_useflg == false && pen_upflg == true) {
				pen_useflg = true;
			} else if (pen_useflg == true && pen_upflg == true) {
				pen_useflg = false;
				pen_upflg = false;
			}
		}
	}

	// 使用終り
	public void ItemUseFlgOff(string SpriteName){
		if (SpriteName == "st02_sketchbook") {
			sketch_useflg = false;
			sketch_upflg = false;
		}

		if (SpriteName == "st02_tenkey_colorpen") {
			pen_useflg = false;
			pen_upflg = false;
		}
	}

	// ギミックアクション
	void GimmicAction(string GimmicName){

        if (GimmicName == "Item2") {
			BM.BackBtnOnMouseDown ("TanaWhite01Up");
			BM.ItemUpScreen ("st02_tenkey_colorpen");
		}
		
		if (GimmicName == "St02_Sketch") {
			St02_Sketch.renderer.enabled = false;
            St02_Sketch.collider.enabled = false;
            IM.ItemGet(1);
			BM.ItemUpScreen("st02_sketchbook");
		}
        
		if (GimmicName == "St02_Tenkey") {
			BM.BackBtnOnMouseDown ("ChildRoom02_Shelf");
			BM.UpScreen ("St02_Tenkey");
			tenkey_up = true;
			StageTextProcessing (17);
		}

		if (GimmicName == "Lotte_Stage") {
			BM.TextUp ("TextUp");
            CM.CharaUpOn(StageText.Data[13].Charactor);
			StageTextProcessing (13);
			UpScreenCloseBtn.SetActive (true);
		} else if (GimmicName == "Peta_Stage") {
			BM.TextUp ("TextUp");
            CM.CharaUpOn(StageText.Data[14].Charactor);
			StageTextProcessing (14);
			UpScreenCloseBtn.SetActive (true);
		} else if (GimmicName == "Granny_Stage") {
			BM.TextUp ("TextUp");
            CM.CharaUpOn(StageText.Data[15].Charactor);
			StageTextProcessing (15);
			UpScreenCloseBtn.SetActive (true);
		} else if (GimmicName == "Lil_Stage") {
			// Either pen flag counts as holding the pen. The pen is consumed, both flags are
			// cleared and clear_flg is set, so the next back action clears the stage after entry
			// 20.
			if (pen_upflg == true || pen_useflg == true) {
				IM.UseItemViewDisable("");
				pen_upflg = false;
				pen_useflg = false;
				clear_flg = true;
				BM.TextUp ("TextUp");
                CM.CharaUpOn(StageText.Data[20].Charactor);
				StageTextProcessing (20);
				UpScreenCloseBtn.SetActive (true);
			} else {
				BM.TextUp ("TextUp");
                CM.CharaUpOn(StageText.Data[16].Charactor);
				StageTextProcessing (16);
				UpScreenCloseBtn.SetActive (true);
			}
		}

		// Each slot tap plays a click and advances that slot's color; btn_ok checks the whole
		// code.
		if (GimmicName == "Input01") {
            AudioController.Play("TenKey");
			NumChange (0);
		} else if (GimmicName == "Input02") {
            AudioController.Play("TenKey");
			NumChange (1);
		} else if (GimmicName == "Input03") {
            AudioController.Play("TenKey");
			NumChange (2);
		} else if (GimmicName == "btn_ok") {
            AudioController.Play("TenKey_Ok");
			NumCheck ();
		}
	}

	public void TapBtnAction(){
		if (SerifuCnt == 3) {
            CM.CharaUpOn("Granny_Smile");
		} 

        if (SerifuCnt == 5) {
            // At count 5 every stage character is switched on before being lit at full brightness.
            for (int i = 0; i < St02_Chara.Length; i++ ) MyException.SetActive(St02_Chara[i], true);
            St02_CharaUp();
        } else if (SerifuCnt == 6) {
            St02_CharaDown();
        }
        else if (SerifuCnt == 12) {
            St02_CharaUp();
        }
	}

	// 強制戻る時
	public void BackBtnAction(){
        // At count 12 the first back action starts the curtain fade; Makuhiki_flg prevents a
        // second start.
        if (SerifuCnt == 12 && !Makuhiki_flg) {
            StartCoroutine("Makuhiki");
        }
        if (clear_flg) {
			BM.StageClear ();
		}
		if (tenkey_up) {
			tenkey_up = false;
			BM.UpScreen ("ChildRoom02_Shelf");
			StageTextProcessing (21);
		}
	}

	//アップ中の会話
	void UpScreenSerifu(string Name){
	}

	// 会話パターン分岐
	void StageTextProcessing(int num){
        CM.CharaNameChange(StageText.Data[num].Charactor);
        CM.CharacterFaceChange(StageText.Data[num].Charactor);
        CM.CharaSpotOn(StageText.Data[num].Charactor);
        TextLabel.text = StageText.Data[num].Text;
	}

	// クリア時の変化
	void StageClear(){
	}
    
    /// <summary>
    /// Restores full white on each stage sprite and face, and hides the UI portraits and side text
    /// characters so only the stage figures show. St02_CharaFace is indexed by St02_Chara's length,
    /// so it needs at least as many elements.
    /// </summary>
    private void St02_CharaUp() {
        for (int a = 0; a < St02_Chara.Length; a++) {
            St02_Chara[a].color = new Color(1f, 1f, 1f, 1f);
            St02_CharaFace[a].color = new Color(1f, 1f, 1f, 1f);
        }
        Hansel.gameObject.SetActive(false);
        Gretel.gameObject.SetActive(false);
        Granny.gameObject.SetActive(false);
        TextCharaLeft.SetActive(false);
        TextCharaRight.SetActive(false);
        CM.CharaSpotOff();
    }

    private void St02_CharaDown() {
        // 96/255 is about 0.38, so the stage figures are dimmed to dark gray while the UI
        // portraits come back.
        float darkGray = 96.0f / 255.0f;
        for (int a = 0; a < St02_Chara.Length; a++) {
            St02_Chara[a].color = new Color(darkGray, darkGray, darkGray, 1);
            St02_CharaFace[a].color = new Color(darkGray, darkGray, darkGray, 1);
        }
        Hansel.gameObject.SetActive(true);
        Gretel.gameObject.SetActive(true);
        Granny.gameObject.SetActive(true);
    }

	/// <summary>
	/// Steps the slot through 0, 1, 2 and back to 0, then sets the slot sprite and its dummy to the
	/// matching color: 0 pink, 1 blue, 2 yellow. Example: a slot at 2 becomes 0 and shows pink.
	/// </summary>
	private void NumChange(int num){
		if (input_num [num] == 2) {
			input_num [num] = 0;
		} else {
			input_num [num]++;
		}

		if (input_num [num] == 0) {
			Input_sprt [num].SetSprite ("st02_tenkey_pink");
            Input_Dummy[num].SetSprite("st02_tenkey_pink");
		} else if (input_num [num] == 1) {
			Input_sprt [num].SetSprite ("st02_tenkey_blue");
            Input_Dummy[num].SetSprite("st02_tenkey_blue");
		} else if (input_num [num] == 2) {
			Input_sprt [num].SetSprite ("st02_tenkey_yellow");
            Input_Dummy[num].SetSprite("st02_tenkey_yellow");
		}
	}

	private void NumCheck(){
		// The accepted code is pink, blue, yellow in slot order. On success the slots and the OK
		// button stop taking taps, the shelf close-up opens with its collider on, and the code
		// panel's collider is switched off.
		if (input_num [0] == 0 && input_num [1] == 1 && input_num [2] == 2) {
			for (int i = 0; i < Input_sprt.Length; i++) {
				Input_sprt [i].collider.enabled = false;
			}
			Btn_Ok_sprt.collider.enabled = false;
			BM.BackBtnOnMouseDown ("St02_Tenkey");
			BM.UpScreen ("TanaWhite01Up");
            AudioController.Stop("0sys_move_item");
			StageTextProcessing (18);
			TanaWhite01Up.collider.enabled = true;
			St02_Tenkey.collider.enabled = false;
		} else {
			// Any other combination only shows the failure line and leaves the slot values as they
			// are.
			StageTextProcessing (19);
		}
	}

	/// <summary>
	/// Fades the overlay in, hides the stage characters while it is opaque, fades it out, then
	/// brings back the toolbar and shows the stairs button. Each fade takes about two seconds, so
	/// each three-second wait lets its fade finish first.
	/// </summary>
	IEnumerator Makuhiki(){
		Makuhiki_flg = true;
        BM.UpScreen("St02_Fade");
        AudioController.Stop("0sys_move_item");
        Toolbar.SetActive(false);
        StartCoroutine(GoAlpha255(St02_Fade, 1.0f));
		yield return new WaitForSeconds(3.0f);
        for (int i = 0; i < St02_Chara.Length; i++) MyException.SetActive(St02_Chara[i], false);
        StartCoroutine(GoAlpha0(St02_Fade, 1.0f));
		yield return new WaitForSeconds(3.0f);
        Toolbar.SetActive(true);
        MyException.SetActive(btn_Stairs, true);
        BM.BackBtnOnMouseDown("St02_Fade");
	}

	// 透明にしていく
	public IEnumerator GoAlpha0(tk2dSprite sprite, float sec){
		float aTime = 0;
		while (aTime < sec) {
			aTime += Time.deltaTime/2;
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, sec - aTime);
			yield return 0;
		}

		yield return 0;
	}

	// 不透明にしていく
	public IEnumerator GoAlpha255(tk2dSprite sprite, float sec){
		float aTime = 0;
		while (aTime < sec) {
			aTime += Time.deltaTime/2;
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
			yield return 0;
		}

		yield return 0;
	}
}
