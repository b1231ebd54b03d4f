/*
 * Runs the final stage. Characters react to a sweet item, a window event reveals three spices and
 * a pot, and the order in which the spices are added decides between two endings. Item selection
 * uses the up/use flag pairs, cycled by UseItem and cleared by ItemUseFlgOff. SerifuCnt drives the
 * scripted dialogue: GimmicAction jumps it to the start of an ending sequence, and SerifuChange
 * steps it forward. BackBtnAction and TapBtnAction act on particular SerifuCnt values, and
 * BackBtnAction starts the Ending coroutine. The window fade and the endings are timed coroutines
 * that share ending_flg.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt13 : MonoBehaviour {
	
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
	/// Holds the index of the next line SerifuChange shows, so after a line is shown it is one past
	/// that line. BackBtnAction and TapBtnAction test these values.
	/// </summary>
	int SerifuCnt;
	bool clear_flg;

	/// <summary>
	/// happy_flg and end_flg record which soup was made and choose Granny2's dialogue sequence.
	/// ending_flg selects the first branch of Ending and skips the follow-up in GoAlpha0.
	/// </summary>
	bool happy_flg;
	bool end_flg;
	bool ending_flg;

	bool sweet_useflg;
	bool sweet_upflg;
	/// <summary>
	/// Set once Peta takes the sweet; it changes Peta's and Lil's lines.
	/// </summary>
	bool sweet_flg;

	bool spices1_useflg;
	bool spices1_upflg;
	bool spices2_useflg;
	bool spices2_upflg;
	bool spices3_useflg;
	bool spices3_upflg;

	/// <summary>
	/// only_getflg makes the item 1 grant in BackBtnAction happen just once after sweet_getflg is
	/// set.
	/// </summary>
	bool sweet_getflg;
	bool only_getflg;

	/// <summary>
	/// window_up marks that the window event has started, only_up that its follow-up has run, and
	/// pincushion_up that the pincushion close-up is shown.
	/// </summary>
	bool window_up;
	bool only_up;
	bool pincushion_up;

	public tk2dSprite Soup_sprt;
	public tk2dSprite SoupDummy_sprt;

	public UISprite[] UIBtn;

	public tk2dSprite Kitchen02_TanaDoor02;
	public tk2dSprite St13_Sewing;
	public tk2dSprite BathRoom_WindowLeft;
	public GameObject Granny_Before;
	public GameObject Granny_After;
	public tk2dSprite Granny_Nazo;
	public tk2dSprite Item2;
	public tk2dSprite Item3;
	public tk2dSprite Item4;
	public tk2dSprite Pot;
	/// <summary>
	/// soup_cnt counts the spices added in the correct order; spice_cnt counts every spice added.
	/// </summary>
	int soup_cnt;
	int spice_cnt;

	public tk2dSprite EndBase;
	public tk2dSprite EndLogo;

	public GameObject ToolBar;
	public GameObject ItemFrame;
	public GameObject TextFrame;
	public GameObject btn_retry;
	public GameObject btn_home;

	// Use this for initialization
	void Start() {
		StartCoroutine ("_Start");
	}

	IEnumerator _Start() {
		yield return new WaitForSeconds(1);
	}
	
	// セリフ切り替え処理
	public void SerifuChange() {
		AudioController.Play ("0sys_move_item");
		// The entry after SerifuCnt must exist. An "End" marker there makes the current line the
		// last one, so the tap button is replaced by the close button.
		if (StageText.Data [SerifuCnt + 1].Charactor == "End") {
			StageTextProcessing (SerifuCnt);
			BtnTap.SetActive (false);
			UpScreenCloseBtn.SetActive (true);
		} else {
			StageTextProcessing (SerifuCnt);
		}
		SerifuCnt++;
	}
	
	/// <summary>
	/// Cycles each spice's or the sweet's flag pair from unselected, to up, to both set, and back
	/// to unselected.
	/// </summary>
	void UseItem(string SpriteName) {
		
		if (SpriteName == "st13_spices_blue") {
			if(!spices1_useflg && !spices1_upflg) {
				spices1_upflg = true;
			}
			else if(!spices1_useflg &&  spices1_upflg) {
				spices1_useflg = true;
			}
			else if( spices1_useflg &&  spices1_upflg) {
				spices1_useflg = false;
				spices1_upflg = false;
			}
		}
		
		if (SpriteName == "st13_spices_green") {
			if(!spices2_useflg && !spices2_upflg) {
				spices2_upflg = true;
			}
			else if(!spices2_useflg &&  spices2_upflg) {
				spices2_useflg = true;
			}
			else if( spices2_useflg &&  spices2_upflg) {
				spices2_useflg = false;
				spices2_upflg = false;
			}
		}
		
		if (SpriteName == "st13_spices_red") {
			if(!spices3_useflg && !spices3_upflg) {
				spices3_upflg = true;
			}
			else if(!spices3_useflg &&  spices3_upflg) {
				spices3_useflg = true;
			}
			else if( spices3_useflg &&  spices3_upflg) {
				spices3_useflg = false;
				spices3_upflg = false;
			}
		}

		if (SpriteName == "st13_sweet") {
			if(!sweet_useflg && !sweet_upflg) {
				sweet_upflg = true;
			}
			else if(!sweet_useflg &&  sweet_upflg) {
				sweet_useflg = true;
			}
			else if( sweet_useflg &&  sweet_upflg) {
				sweet_useflg = false;
				sweet_upflg = false;
			}
		}
	}
	
	// StageClear降りたときImageのuseflgをfalseに
	public void ItemUseFlgOff(string SpriteName) {
		if (SpriteName == "st13_spices_blue") {
			spices1_useflg = false;
			spices1_upflg = false;
		}
		
		if (SpriteName == "st13_spices_green") {
			spices2_useflg = false;
			spices2_upflg = false;
		}
		
		if (SpriteName == "st13_spices_red") {
			spices3_useflg = false;
			spices3_upflg = false;
		}
		
		if (SpriteName == "st13_sweet") {
			sweet_useflg = false;
			sweet_upflg = false;
		}
	}

	/// <summary>
	/// Handles a tap on a named scene object. The groups are separate ifs, so branches exclude each
	/// other only within one chain.
	/// </summary>
	void GimmicAction(string GimmicName){
		if (GimmicName == "Item2"){
			BM.ItemUpScreen("st13_spices_blue");
		}

		if (GimmicName == "Item3"){
			BM.ItemUpScreen("st13_spices_green");
		}
		
		if (GimmicName == "Item4"){
			BM.ItemUpScreen("st13_spices_red");
		}

		if (GimmicName == "Lotte_Stage"){
			BM.TextUp( "TextUp" );
			CM.CharaUpOn( StageText.Data[ 0 ].Charactor );
			StageTextProcessing(0);
			UpScreenCloseBtn.SetActive( true );
		}
		else if (GimmicName == "Peta_Stage"){
			if(sweet_upflg || sweet_useflg) {
				IM.UseItemViewDisable("st13_sweet");
				sweet_upflg = false;
				sweet_useflg = false;
				sweet_flg = true;
				Granny_Before.SetActive( false );
				BathRoom_WindowLeft.collider.enabled = true;
				BM.TextUp( "TextUp" );
				CM.CharaUpOn( StageText.Data[ 4 ].Charactor );
				StageTextProcessing(4);
				UpScreenCloseBtn.SetActive( true );
			}
			else if(!sweet_flg){
				BM.TextUp( "TextUp" );
				CM.CharaUpOn( StageText.Data[ 1 ].Charactor );
				StageTextProcessing(1);
				UpScreenCloseBtn.SetActive( true );
			}
			else if(sweet_flg) {
				BM.TextUp( "TextUp" );
				CM.CharaUpOn( StageText.Data[ 4 ].Charactor );
				StageTextProcessing(4);
				UpScreenCloseBtn.SetActive( true );
			}
		}
		else if (GimmicName == "Granny_Stage"){
			if(!sweet_getflg) {
				BM.TextUp( "TextUp" );
				CM.CharaUpOn( StageText.Data[ 2 ].Charactor );
				StageTextProcessing(2);
				sweet_getflg = true;
				UpScreenCloseBtn.SetActive( true );
			}
			else if(sweet_getflg) {
				BM.TextUp( "TextUp" );
				CM.CharaUpOn( StageText.Data[ 8 ].Charactor );
				StageTextProcessing(8);
				sweet_getflg = true;
				UpScreenCloseBtn.SetActive( true );
			}
		}
		else if (GimmicName == "Granny2_Stage"){
			if( happy_flg ) {
				SerifuCnt = 15;
				BM.TextUp( "TextUp" );
				CM.CharaFaceOn();
				CM.CharaUpOn( "Granny_Smile" );
				BtnTap.SetActive( true );
				SerifuChange();
			}
			else if( end_flg ) {
				SerifuCnt = 21;
				BM.TextUp( "TextUp" );
				CM.CharaFaceOn();
				CM.CharaUpOn( "Granny_Smile" );
				BtnTap.SetActive( true );
				SerifuChange();
			}
			else{
				BM.TextUp( "TextUp" );
				CM.CharaUpOn( StageText.Data[ 7 ].Charactor );
				StageTextProcessing(7);
				UpScreenCloseBtn.SetActive( true );
			}
		}
		else if (GimmicName == "Lil_Stage"){
			if(sweet_flg) {
				BM.TextUp( "TextUp" );
				CM.CharaUpOn( StageText.Data[ 5 ].Charactor );
				StageTextProcessing(5);
				UpScreenCloseBtn.SetActive( true );
			}
			else if(!sweet_flg) {
				BM.TextUp( "TextUp" );
				CM.CharaUpOn( StageText.Data[ 3 ].Charactor );
				StageTextProcessing(3);
				UpScreenCloseBtn.SetActive( true );
			}
		}

		if (GimmicName == "St13_Sewing"){
			StageTextProcessing(10);
		}
		else if (GimmicName == "St13_Pincushion"){
			StageTextProcessing(11);
			BM.BackBtnOnMouseDown("St13_Sewing");
			BM.UpScreen("St13_Pincushion");
			pincushion_up = true;
		}

		if (GimmicName == "St13_Pot"){
			StageTextProcessing(12);
		}

		if (GimmicName == "Kitchen02_TanaDoor02"){
			Kitchen02_TanaDoor02.collider.enabled = false;
			St13_Sewing.collider.enabled = true;
		}

		if (GimmicName == "BathRoom_WindowLeft"){
			StageTextProcessing(9);
			// Only the first tap starts the event. Every UIBtn button and the close button are
			// hidden while Granny_Nazo fades out, and GoAlpha0 brings the close button back
			// afterwards.
			if(!window_up) {
				window_up = true;
				for(int i=0; i<UIBtn.Length; i++) {
					UIBtn[i].gameObject.SetActive(false);
				}
				UpScreenCloseBtn.SetActive(false);
				StartCoroutine( GoAlpha0( Granny_Nazo, 2.0f ) );
			}
		}

		if (GimmicName == "Pot"){
			// One spice is used per tap, checked in the order blue, green, red. Each is consumed
			// and passed to Soup, and the third spice added triggers Soup_Check.
			if(spices1_upflg || spices1_useflg) {
				IM.UseItemViewDisable("st13_spices_blue");
				spices1_upflg = false;
				spices1_useflg = false;
				Soup(1);
				if(spice_cnt == 3) {
					Soup_Check();
				}
			}
			else if(spices2_upflg || spices2_useflg) {
				IM.UseItemViewDisable("st13_spices_green");
				spices2_upflg = false;
				spices2_useflg = false;
				Soup(3);
				if(spice_cnt == 3) {
					Soup_Check();
				}
			}
			else if(spices3_upflg || spices3_useflg) {
				IM.UseItemViewDisable("st13_spices_red");
				spices3_upflg = false;
				spices3_useflg = false;
				Soup(2);
				if(spice_cnt == 3) {
					Soup_Check();
				}
			}
		}
	}

	public void TapBtnAction() {
		if(SerifuCnt == 17 || SerifuCnt == 23) {
			Debug.Log ("aaaaaaaaaaa");
			CM.CharaUpOn( "Gretel_Normal" );
		}
	}

	public  void BackBtnAction() {
		// Item 1 is granted on the first back press after sweet_getflg is set.
		if(!only_getflg && sweet_getflg) {
			IM.ItemGet( 1 );
			only_getflg = true;
			AudioController.Stop("0sys_move_item");
			AudioController.Stop("0sys_close");
		}
		
		if(pincushion_up) {
			pincushion_up = false;
			BM.UpScreen("St13_Sewing");
			StageTextProcessing(10);
			AudioController.Stop("0sys_move_item");
		}
		
		if( !only_up && window_up) {
			BM.TextUp( "TextUp" );
			AudioController.Stop("0sys_move_item");
			CM.CharaUpOn( StageText.Data[ 6 ].Charactor );
			StageTextProcessing(6);
			BathRoom_WindowLeft.collider.enabled = false;
			sweet_getflg = true;
			Granny_After.SetActive( true );
			UpScreenCloseBtn.SetActive( true );
			MyException.SetActive(Item2,true);
			MyException.SetActive(Item3,true);
			MyException.SetActive(Item4,true);
			MyException.SetActive(Pot,true);
			only_up = true;
		}

		// The counter is one past the last line shown. A value of 20 clears the stage. A value of
		// 25 hides the ads and starts the second branch of Ending, because ending_flg is still
		// false. A value of 29 sets ending_flg and starts the first branch.
		if(SerifuCnt == 20) {
			BM.StageClear();
		}

		if(SerifuCnt == 25) {
			AM.AdHideBanner();
			AM.AdHideBanner2();
			AM.AdHideIcon();
			StartCoroutine("Ending");
		}

		if(SerifuCnt == 29) {
			ending_flg = true;
			BM.UpScreen("Ending01");
			UpScreenCloseBtn.SetActive(false);
			TextFrame.SetActive(false);
			AudioController.Stop("0sys_move_item");
			StartCoroutine("Ending");
		}
	}
	
	void UpScreenSerifu(string Name) {
		
	}
	
	/// <summary>
	/// The text is shown as stored, with no marker replacement.
	/// </summary>
	void StageTextProcessing( int num ){
		CM.CharaNameChange( StageText.Data[ num ].Charactor );
		CM.CharacterFaceChange(StageText.Data[ num ].Charactor);
		CM.CharaSpotOn(StageText.Data[ num ].Charactor);
		TextLabel.text = StageText.Data[ num ].Text;
	}
	
	void StageClear() {
		
	}

	/// <summary>
	/// spice_cnt counts every call, but soup_cnt advances only when num arrives in the order 1, 2,
	/// 3, which the Pot branch maps to blue, red, green. Blue, green, red gives soup_cnt 2: green
	/// (3) is skipped while the count is 1, and red (2) then advances it.
	/// </summary>
	void Soup(int num) {
		spice_cnt++;
		if(num == 1 && soup_cnt == 0) {
			soup_cnt++;
		}
		if(num == 2 && soup_cnt == 1) {
			soup_cnt++;
		}
		if(num == 3 && soup_cnt == 2) {
			soup_cnt++;
		}
	}

	void Soup_Check() {
		if(soup_cnt == 3) {
			happy_flg = true;
			Soup_sprt.SetSprite("st13_pot_pink");
			SoupDummy_sprt.SetSprite("st13_pot_pink");
			StageTextProcessing( 14 );
		}
		else {
			end_flg = true;
			Soup_sprt.SetSprite("st13_pot_green");
			SoupDummy_sprt.SetSprite("st13_pot_green");
			StageTextProcessing( 13 );
		}
	}

	IEnumerator Ending() {
		if(ending_flg) {
			StartCoroutine( GoAlpha255( EndLogo, 1.5f ) );
			yield return new WaitForSeconds (5);
			ToolBar.SetActive( true );
			ItemFrame.SetActive( false );
			btn_home.SetActive( true );
			btn_retry.SetActive( true );
			TextFrame.SetActive( true );
			UpScreenCloseBtn.SetActive( false );
			StageTextProcessing( 30 );
		}
		else{
			PlayerPrefs.SetString("ending1", "OK");
			CM.CharaUpAllOff();
			ToolBar.SetActive( false );
			BM.BackBtnOnMouseDown("TextUp");
			BM.UpScreen( "Ending01" );
			UpScreenCloseBtn.SetActive( false );
			AudioController.Stop("0sys_move_item");
			yield return new WaitForSeconds (4);
			AudioController.Play( "BadEnd" );
			StartCoroutine( GoAlpha255( EndBase, 1.0f ) );
			yield return new WaitForSeconds (3);
			ToolBar.SetActive( true );
			ItemFrame.SetActive( false );
			UpScreenCloseBtn.SetActive( false );
			SerifuCnt = 26;
			BtnTap.SetActive( true );
			SerifuChange();
		}
	}

	public IEnumerator GoAlpha0( tk2dSprite sprite, float sec ) {
		float aTime = 0;
		while (aTime < sec) {
			// Halving deltaTime doubles the duration. With sec 2, alpha goes from 1 down to 0 over
			// about 4 seconds. A further wait of sec follows.
			aTime += Time.deltaTime / 2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (1-aTime/sec));
			yield return 0;
		}
		// Outside an ending, window_up is set again and the close button returns once that wait is
		// over.
		if(!ending_flg) {
			yield return new WaitForSeconds (sec);
			window_up = true;
			UpScreenCloseBtn.SetActive(true);
		}
	}
	
	/// <summary>
	/// Alpha rises as elapsed time divided by sec, from 0 to 1. Because deltaTime is halved, sec
	/// 1.5 takes about 3 real seconds.
	/// </summary>
	public IEnumerator GoAlpha255( tk2dSprite sprite, float sec ) {
		float aTime = 0;
		while (aTime < sec) {
			aTime += Time.deltaTime / 2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (aTime/sec));
			yield return 0;
		}
		yield return 0;
	}
}
