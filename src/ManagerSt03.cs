/*
 * Runs one stage scene's dialogue and cookie puzzle. Taps step through StageText entries, and
 * gimmick taps show fixed entries, open close-ups through BM or hand out items. Four items each
 * have a flag pair that UseItem cycles and ItemUseFlgOff clears. A held cookie placed on its
 * matching slot is consumed and marks that slot filled, and once all three slots are filled the OK
 * button opens the shelf. Holding the bandage while tapping Peta_Stage sets clear_flg, so the next
 * back action clears the stage.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt03 : MonoBehaviour {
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
	/// Index of the next StageText entry for SerifuChange; it only grows.
	/// </summary>
	private int SerifuCnt = 0;

    public GameObject St03_GingerUp;
    public GameObject St03_Tana;
    public GameObject St03_Input;
     public tk2dSprite[] Input;
    public tk2dSprite btn_ok;
    public tk2dSprite[] InputCookie;
    public tk2dSprite[] InputCookieDummy;

	/// <summary>
	/// Set while the ginger cookie close-up is open; taking the cookie or a back action clears it.
	/// </summary>
	private bool ginger_up = false;
	private bool ginger_useflg = false;
	private bool ginger_upflg = false;
	private bool check_useflg = false;
	private bool check_upflg = false;
	private bool pretzel_useflg = false;
	private bool pretzel_upflg = false;
    private bool Bansouko_useflg = false;
    private bool Bansouko_upflg = false;
    
	private bool clear_flg = false;
    /// <summary>
    /// One flag per cookie slot. No code here clears a flag once set, so placed cookies stay
    /// through failed OK checks.
    /// </summary>
    private bool[] Input_flg = new bool[3];

	// Use this for initialization
	void Start () {
		StartCoroutine("_Start");
	}

	/// <summary>
	/// Only waits one second and starts no dialogue itself.
	/// </summary>
	IEnumerator _Start(){
        yield return new WaitForSeconds(1);
	}

	/// <summary>
	/// Shows the entry at SerifuCnt, then advances the count. When the following entry's character
	/// is "End", the current line is the last, so tapping is switched off and the close button
	/// shown. An entry must exist after the one being shown.
	/// </summary>
	public void SerifuChange(){
		if (StageText.Data[SerifuCnt+1].Charactor == "End") {
			StageTextProcessing(SerifuCnt);
			BtnTap.SetActive(false);
			UpScreenCloseBtn.SetActive(true);
		} else {
			StageTextProcessing(SerifuCnt);
		}
		SerifuCnt++;
	}

	// 使用
	void UseItem(string SpriteName){
		if (SpriteName == "st03_gingercookie_face") {
			if (ginger_useflg == false && ginger_upflg == false) {
				ginger_upflg = true;
			} else if (ginger_useflg == false && ginger_upflg == true) {
				ginger_useflg = true;
			} else if (ginger_useflg == true && ginger_upflg == true) {
				ginger_useflg = false;
				ginger_upflg = false;
			}
		}

		if (SpriteName == "st03_checkcookie") {
			if (check_useflg == false && check_upflg == false) {
				check_upflg = true;
			} else if (check_useflg == false && check_upflg == true) {
				check_useflg = true;
			} else if (check_useflg == true && check_upflg == true) {
				check_useflg = false;
				check_upflg = false;
			}
		}

		if (SpriteName == "st03_pretzelscookie") {
			if (pretzel_useflg == false && pretzel_upflg == false) {
				pretzel_upflg = true;
			} else if (pretzel_useflg == false && pretzel_upflg == true) {
				pretzel_useflg = true;
			} else if (pretzel_useflg == true && pretzel_upflg == true) {
				pretzel_useflg = false;
				pretzel_upflg = false;
			}
		}

        if (SpriteName == "st03_bansouko") {
            if (Bansouko_useflg == false && Bansouko_upflg == false) {
                Bansouko_upflg = true;
            } else if (Bansouko_useflg == false && Bansouko_upflg == true) {
                Bansouko_useflg = true;
            } else if (Bansouko_useflg == true && Bansouko_upflg == true) {
                Bansouko_useflg = false;
                Bansouko_upflg = false;
            }
        }
	}

	// 使用終り
	public void ItemUseFlgOff(string SpriteName){
		if (SpriteName == "st03_gingercookie_face") {
			ginger_useflg = false;
			ginger_upflg = false;
		}

		if (SpriteName == "st03_checkcookie") {
			check_useflg = false;
			check_upflg = false;
		}

		if (SpriteName == "st03_pretzelscookie") {
			pretzel_useflg = false;
			pretzel_upflg = false;
		}

        if (SpriteName == "st03_bansouko") {
            Bansouko_useflg = false;
            Bansouko_upflg = false;
        }
	}

	// ギミックアクション
	void GimmicAction(string GimmicName){
        // Opening the ginger close-up clears BM.tana02_opflg, sets the back target to the white
        // shelf close-up and shows entry 4.
        if (GimmicName == "St03_GingerUp") {
			BM.tana02_opflg = false;
			BM.BackBtnOnMouseDown ("TanaWhite02Up");
			BM.UpScreen ("St03_GingerUp");
			ginger_up = true;
			StageTextProcessing (4);
		}

		if (GimmicName == "Item1") {
			BM.ItemUpScreen ("st03_pretzelscookie");
		}

		if (GimmicName == "Item3") {
			BM.BackBtnOnMouseDown("TanaBlack03Up");
			BM.BackBtnOnMouseDown ("ChildRoom01_Shelf");
			BM.ItemUpScreen ("st03_checkcookie");
		}

        if (GimmicName == "Item4") {
            BM.BackBtnOnMouseDown("St03_Tana");
            BM.ItemUpScreen("st03_bansouko");
        }

        // Taking the ginger cookie closes its close-up and clears ginger_up, so a later back
        // action does not jump to the shelf view again. The item-get sound is stopped so the
        // cookie sound plays instead.
        if (GimmicName == "Item2") {
            ginger_up = false;
			St03_GingerUp.SetActive (false);
			BM.BackBtnOnMouseDown ("St03_GingerUp");
			BM.ItemUpScreen ("st03_gingercookie_face");
			AudioController.Stop ("0sys_itemget");
			AudioController.Play ("st03_cookie");
			StageTextProcessing (10);
		}

		if (GimmicName == "Lotte_Stage") {
			BM.TextUp ("TextUp");
            CM.CharaUpOn(StageText.Data[0].Charactor);
			StageTextProcessing (0);
			UpScreenCloseBtn.SetActive (true);
		} else if (GimmicName == "Peta_Stage") {
			// Either bandage flag counts as holding the bandage: it is consumed and clear_flg is
			// set after entry 6; otherwise Peta shows entry 1.
			if (Bansouko_upflg == true || Bansouko_useflg == true) {
				IM.UseItemViewDisable("st03_bansouko");
				Bansouko_upflg = false;
				Bansouko_useflg = false;
				BM.TextUp ("TextUp");
                CM.CharaUpOn(StageText.Data[6].Charactor);
				StageTextProcessing (6);
				UpScreenCloseBtn.SetActive (true);
				clear_flg = true;
			} 
			else {
				BM.TextUp ("TextUp");
                CM.CharaUpOn(StageText.Data[1].Charactor);
				StageTextProcessing (1);
				UpScreenCloseBtn.SetActive (true);
			}
		} else if (GimmicName == "Granny_Stage") {
			BM.TextUp ("TextUp");
            CM.CharaUpOn(StageText.Data[2].Charactor);
			StageTextProcessing (2);
			UpScreenCloseBtn.SetActive (true);
		} else if (GimmicName == "Lil_Stage") {
			BM.TextUp ("TextUp");
            CM.CharaUpOn(StageText.Data[3].Charactor);
			StageTextProcessing (3);
			UpScreenCloseBtn.SetActive (true);
		}

		// Both panels show the same entry 9 when tapped.
		if (GimmicName == "St03_Input") {
				StageTextProcessing (9);
		} else if (GimmicName == "St03_Tana") {
			StageTextProcessing (9);
		}

		// Each slot accepts only one cookie: slot 1 the pretzel, slot 2 the ginger cookie, slot 3
		// the check cookie. Tapping without that cookie does nothing. With it, the cookie is
		// consumed, the slot is marked and its collider is turned off so it cannot be filled
		// twice.
		if (GimmicName == "Input01") {
			if (pretzel_upflg == true || pretzel_useflg == true) {
				IM.UseItemViewDisable("st03_pretzelscookie");
				pretzel_upflg = false;
				pretzel_useflg = false;
                Input_flg[0] = true;
                Input[0].collider.enabled = false;
                InputCookie[0].renderer.enabled = true;
                InputCookieDummy[0].renderer.enabled = true;
            }
		} else if (GimmicName == "Input02") {
			if (ginger_upflg == true || ginger_useflg == true) {
				IM.UseItemViewDisable("st03_gingercookie_face");
				ginger_upflg = false;
				ginger_useflg = false;
                Input_flg[1] = true;
                Input[1].collider.enabled = false;
                InputCookie[1].renderer.enabled = true;
                InputCookieDummy[1].renderer.enabled=  true;
            }
		} else if (GimmicName == "Input03") {
			if (check_upflg == true || check_useflg == true) {
				IM.UseItemViewDisable("st03_checkcookie");
				check_upflg = false;
				check_useflg = false;
                Input_flg[2] = true;
                Input[2].collider.enabled = false;
                InputCookie[2].renderer.enabled = true;
                InputCookieDummy[2].renderer.enabled=  true;
            }
		} else if (GimmicName == "btn_ok"){
			AudioController.Play("TenKey_Ok");
			// With all three slots filled, the shelf panel becomes tappable, the input panel stops
			// taking taps and the view moves to the shelf with entry 8; otherwise entry 7 is
			// shown.
			if (Input_flg[0] && Input_flg[1] && Input_flg[2]) {
				St03_Tana.collider.enabled = true;
				St03_Input.collider.enabled = false;
                BM.BackBtnOnMouseDown("St03_Input");
                BM.UpScreen("St03_Tana");
                AudioController.Stop("0sys_move_item");
				StageTextProcessing (8);
			}else{
				StageTextProcessing (7);
			}
		}
	}

	public void TapBtnAction(){

	}

	// 強制戻る時
	public void BackBtnAction(){
		// Leaving the ginger close-up without taking the cookie returns to the shelf view and
		// shows entry 5. If clear_flg is also set, the stage clear follows in the same call.
		if (ginger_up) {
			ginger_up = false;
			BM.UpScreen ("ChildRoom02_Shelf");
			StageTextProcessing (5);
		}
		if (clear_flg) {
			BM.StageClear ();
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

	// 透明にしていく
	public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb = null){
		float aTime = 0;
		while (aTime < sec) {
			aTime += Time.deltaTime/2;
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, sec - aTime);
			yield return 0;
		}
		
		if (cb != null) cb ();
		yield return 0;
	}

	// 不透明にしていく
	public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb = null){
		float aTime = 0;
		while (aTime < sec) {
			aTime += Time.deltaTime/2;
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
			yield return 0;
		}
		
		if (cb != null) cb ();
		yield return 0;
	}
}
