/*
 * Runs one stage's puzzle: named taps arrive at GimmicAction and item selections at UseItem, and
 * together they change per-item flag pairs, three keypad dials and which colliders accept taps.
 * StageTextProcessing shows one StageText.Data entry by index, and SerifuChange steps through the
 * entries using SerifuCnt. The steps go in order: the match on the stick, the lit stick on the
 * snake to unlock the keypad and cage, the dial code to open the box, then the cane dialogue.
 * After that dialogue BackBtnAction clears the stage.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt16 : MonoBehaviour {

	public BtnManager BM;											//エヴェントシステム
	public UiManager UM;											//UIシステム
	public ItemManager IM;											//アイテムシステム
	public CharacterManager CM;										//キャラクタシステム
	public GameObject ClearObj;										//ステージクリア時に出すオブジェクト
	public GameObject UpScreenCloseBtn;								//アップ画面を閉じるボタン何が見えているかわからないときに使ってください
	public GameObject BtnTap;										//アップ画面を下にドラッグすると出てくるボタン
	public UILabel TextLabel;										//表示テキスト
    public TextList StageText;										//アップで出すテキスト 矢印はXMLファイルで設定してあります

	/// <summary>
	/// Index of the next entry SerifuChange shows; the cane tap sets it to 9.
	/// </summary>
	int SerifuCnt;													//ここまではセリフ表示が終わったよを示すもの　増やした個数

	bool match_useflg;												//マッチを使ったよを示すフラグ　増やしました
	bool match_upflg;												//マッチをアップにしたかどうか

	bool stick_useflg;												//棒を使ったよを示すフラグ
	bool stick_upflg;

	bool fire_useflg;												//ファイアを使ったよを示すフラグ
	bool fire_upflg;

	public tk2dSprite St16_Snake;									//魔女の娘
	public tk2dSprite St16_Input;									//テンキー
	public tk2dSprite UnderGround_Box;								//BOX
	public tk2dSprite UnderGround_Cage;								//Cage

	public GameObject St16_SnakeCage;								//魔女の娘おりのオブジェクト

	public UISprite CharaNameFrameLeft_sprt;						//魔女フレーム
	public UISprite CharaNameFrameRight_sprt;						//ヘンゼルフレーム


	public tk2dSprite[] Input_sprt;									//テンキーの内側のスプライト

	/// <summary>
	/// Dial values run 0 to 3, and each one is an index into input_pos, so input_pos needs four
	/// entries; values set in the Inspector replace both initializers.
	/// </summary>
	public int[] input_num = {0,0,0}; 								//テンキーの状態を管理しています
	public float[] input_pos = {-83,-30,27,81}; 					//テンキーの位置

	public tk2dSprite rod_sprt;										//魔法の杖

	// Use this for initialization
	void Start () {

		StartCoroutine("_Start");

	}
	
	IEnumerator _Start() {
		
		yield return new WaitForSeconds (1);
		
	}
	
	//ルートのスプライト（フラッシュのタップ処理）
	public void SerifuChange(){
		
		AudioController.Play("0sys_move_item");
		
		// Looks one entry ahead: when the next entry is marked End, the current line is the last,
		// so the tap button goes and the close button returns. SerifuCnt+1 must stay within Data.
		if(StageText.Data[SerifuCnt+1].Charactor=="End"){
			
			StageTextProcessing(SerifuCnt);
			BtnTap.SetActive(false);
			UpScreenCloseBtn.SetActive(true);
		}else{
			
			StageTextProcessing(SerifuCnt);
		}
		// Example: the cane sets SerifuCnt to 9 and calls this at once, which shows entry 9; the
		// next tap shows 10 and leaves 11, the value BackBtnAction waits for.
		SerifuCnt++;
	}

	//アイテムが使われたときの分岐処理
	void UseItem(string SpriteName){

		// Repeated selection of one item steps its up and use flags from neither, to up, to both,
		// and back to neither; GimmicAction treats either flag as selected.
		if(SpriteName == "st04_match"){
			if(match_useflg==false && match_upflg==false){
				match_upflg=true;
			}else if(match_useflg==false && match_upflg==true){
				match_useflg=true;
			}else if(match_useflg==true && match_upflg==true){
				match_useflg=false;
				match_upflg=false;
			}
		}
		if(SpriteName == "st16_wood"){
			if(stick_useflg==false && stick_upflg==false){
				stick_upflg=true;
			}else if(stick_useflg==false && stick_upflg==true){
				stick_useflg=true;
			}else if(stick_useflg==true && stick_upflg==true){
				stick_useflg=false;
				stick_upflg=false;
			}
		}
		if(SpriteName == "st16_wood_light"){
			if(fire_useflg==false && fire_upflg==false){
				fire_upflg=true;
			}else if(fire_useflg==false && fire_upflg==true){
				fire_useflg=true;
			}else if(fire_useflg==true && fire_upflg==true){
				fire_useflg=false;
				fire_upflg=false;
			}
		}
		
	}
	
	public void ItemUseFlgOff(string SpriteName){
		
		if(SpriteName == "st04_match"){
			match_useflg=false;
			match_upflg=false;
		}
		if(SpriteName == "st16_wood"){
			stick_useflg=false;
			stick_upflg=false;
		}
		if(SpriteName == "st16_wood_light"){
			fire_useflg=false;
			fire_upflg=false;
		}
		
	}

	//タップが押された時の分岐で使ってください　停止したまま始めちゃった方が楽でしたすみません
	//アイテム禁止もここに記述してください
	void GimmicAction(string GimmicName){

		if(GimmicName == "Lotte_Stage"){
			
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[0].Charactor);
			StageTextProcessing(0);
			UpScreenCloseBtn.SetActive(true);
		}else if(GimmicName == "Peta_Stage"){
			
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[1].Charactor);
			StageTextProcessing(1);
			UpScreenCloseBtn.SetActive(true);
		}else if(GimmicName == "Lil_Stage"){
			
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[2].Charactor);
			StageTextProcessing(2);
			UpScreenCloseBtn.SetActive(true);
		}

		// Spends the match and the plain stick, closes the stick close-up, hands out item 3 and
		// shows the lit stick in close-up.
		if(GimmicName == "StickUp"){
			// Either match flag counts, so the match only has to be selected.
			if(match_upflg == true || match_useflg == true){
				AudioController.Play("fire");
				IM.UseItemViewDisable("st04_match");
				match_upflg=false;
				match_useflg=false;
				IM.UseItemViewDisable("st16_wood");
				stick_upflg=false;
				stick_useflg=false;
				BM.BackBtnOnMouseDown("st16_wood");
				IM.ItemGet(3);
				BM.ItemUpScreen("st16_wood_light");
				AudioController.Stop("0sys_itemget");
				AudioController.Stop("0sys_move_item");
			}
		}

		if(GimmicName == "St16_Snake"){
			// With the lit stick selected, the snake is hidden and stops taking taps, and the
			// keypad and cage open up; otherwise entry 7 is shown and nothing unlocks.
			if(fire_upflg == true || fire_useflg == true){
				IM.UseItemViewDisable("st16_wood_light");
				fire_upflg=false;
				fire_useflg=false;
				St16_Snake.renderer.enabled=false;
				St16_Snake.collider.enabled=false;
				St16_Input.collider.enabled=true;
				UnderGround_Cage.collider.enabled=true;
				St16_SnakeCage.SetActive(true);
			}else{
				BM.TextUp("TextUp");
				StageTextProcessing(7);
				UpScreenCloseBtn.SetActive(true);
			}
		}

		if(GimmicName == "UnderGround_Cage"){
			StageTextProcessing(3);
		}

		if(GimmicName == "UnderGround_Box"){
			StageTextProcessing(8);
		}

		if(GimmicName == "St16_Input"){
			StageTextProcessing(4);
		}

		// Each press moves one dial and then checks the whole code, so the box opens on the press
		// that completes it.
		if(GimmicName == "Input01"){		
			AudioController.Play("TenKey");
			InputChange(0);
			InputCheck();
		}else if(GimmicName == "Input02"){		
			AudioController.Play("TenKey");
			InputChange(1);
			InputCheck();
		}else if(GimmicName == "Input03"){		
			AudioController.Play("TenKey");
			InputChange(2);
			InputCheck();
		}

		// Starts the closing dialogue at entry 9. The cane collider goes off so the dialogue
		// cannot restart, and the close button stays hidden until SerifuChange meets End.
		if(GimmicName == "St16_MagicCane"){
			SerifuCnt = 9;
			CM.CharaFaceOn();
			CM.CharaUpOn("HanselAnother_Surprised");
			CM.CharaUpOn("Gretel_Trouble");
			BtnTap.SetActive(true);
			UpScreenCloseBtn.SetActive(false);
			SerifuChange();
			rod_sprt.collider.enabled=false;
		}

		if(GimmicName == "Item1"){
			BM.ItemUpScreen("st04_match");
		}
		if(GimmicName == "Item2"){
			BM.ItemUpScreen("st16_wood");
		}
	}
	
	public void TapBtnAction(){
		
	}
	
	public void BackBtnAction(){
		
		// Reached only after cane entries 9 and 10 have been shown.
		if(SerifuCnt == 11){
			
			BM.StageClear();
		}
	}

	//アップ画面だった時のセリフ表示
	void UpScreenSerifu(string Name){
		
	}
	
	void StageTextProcessing(int num){
		
		CM.CharaNameChange(StageText.Data[num].Charactor);
		CM.CharacterFaceChange(StageText.Data[num].Charactor);
		CM.CharaSpotOn(StageText.Data[num].Charactor);
		TextLabel.text = StageText.Data[num].Text;

		// Entry 9, the first cane line, also shows the left name frame with the hansel sprite and
		// hides the right one.
		if(num == 9){
			CharaNameFrameLeft_sprt.gameObject.SetActive(true);
			CharaNameFrameRight_sprt.gameObject.SetActive(false);
			CharaNameFrameLeft_sprt.spriteName = "chara_frame_hansel";
		}
	}
	
	void StageClear(){
		
	}
	
	//テンキー関連の処理
	void InputChange(int num){

			// Dials run 0, 1, 2, 3 and then back to 0, and the sprite's y is set from input_pos;
			// for example, value 2 gives 27. x and z stay.
			if(input_num[num] == 3){
				input_num[num] =0;
			}else{
				input_num[num]++;
			}
			float x = Input_sprt[num].transform.localPosition.x;
			float z = Input_sprt[num].transform.localPosition.z;
			Input_sprt[num].transform.localPosition = new Vector3(x, input_pos[input_num[num]], z);

	}

	void InputCheck(){

	
		// From all zeros this takes 3, 1 and 2 presses. The close button is hidden until BoxOpen,
		// two seconds later, swaps the keypad close-up for the box.
		if(input_num[0] == 3 && input_num[1] == 1 && input_num[2] == 2){
			for(int i = 0; i < 3; i ++){
				Input_sprt[i].SetSprite("st16_tenkey_btn_clear");
				Input_sprt[i].collider.enabled = false;
			}
			St16_Input.collider.enabled = false;
			UnderGround_Box.collider.enabled = true;
			StartCoroutine("BoxOpen");
			StageTextProcessing(6);
			UpScreenCloseBtn.SetActive(false);
		}
		
	}

	IEnumerator BoxOpen(){

		yield return new WaitForSeconds(2f);
		BM.BackBtnOnMouseDown("St16_Input");
		BM.UpScreen("UnderGround_Box");
		StageTextProcessing(8);
		UpScreenCloseBtn.SetActive(true);
	}

	//ここからはフェードインアウトのスクリプトです。
	//パラメーター　スプライトと消すのにかかる時間
	//コールバックは変えなくてけっこうです
	public IEnumerator GoAlpha0 (tk2dSprite sprite, float sec, System.Action cb = null)
	{
		// aTime grows by half of each frame's time, so a fade lasts about twice sec: sec 1 at 60
		// fps takes about 120 frames. The callback runs once, after the loop ends.
		float aTime = 0f;
		while (aTime < sec) {

			aTime += Time.deltaTime/2;
			// Alpha goes from 1 down toward 0. The last frame can go slightly below 0.
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, 1 - aTime / sec);

			yield return 0;    
		}
		if (cb != null) {
			cb();
		}    
		yield return 0;     
	}
	
	public IEnumerator GoAlpha255 (tk2dSprite sprite, float sec, System.Action cb = null)
	{
		float aTime = 0f;
		while (aTime < sec) {

			aTime += Time.deltaTime/2;
			// Works like GoAlpha0, with the same doubled duration, but alpha rises as aTime/sec.
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, aTime/sec);

			yield return 0;    
		}
		if (cb != null) {
			cb();
		}    
		yield return 0;     
	}
}
