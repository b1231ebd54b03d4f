/*
 * Runs one stage's puzzle: GimmicAction handles named taps and UseItem cycles the handkerchief's
 * up and use flags. The first Lotte tap hands out item 1. The handkerchief on the dirt close-up
 * activates six lights that each glow for a while when tapped. The six-dial code unlocks the broom
 * and starts a dialogue, and BackBtnAction clears the stage once it ends. StageTextProcessing
 * shows StageText.Data entries by index, and SerifuChange steps through them with SerifuCnt.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt17 : MonoBehaviour {

	public BtnManager BM;											//エヴェントシステム
	public UiManager UM;											//UIシステム
	public ItemManager IM;											//アイテムシステム
	public CharacterManager CM;										//キャラクタシステム
	public GameObject ClearObj;										//ステージクリア時に出すオブジェクト
	public GameObject UpScreenCloseBtn;								//アップ画面を閉じるボタン何が見えているかわからないときに使ってください
	public GameObject BtnTap;										//アップ画面を下にドラッグすると出てくるボタン
	public UILabel TextLabel;										//表示テキスト
	public TextList StageText;										//アップで出すテキスト 矢印はXMLファイルで設定してあります

	int SerifuCnt;													//ここまではセリフ表示が終わったよを示すもの　増やした個数

	/// <summary>
	/// Makes the first Lotte tap hand out item 1 with entry 0; later taps show entry 3 instead.
	/// </summary>
	bool Item1_getflg;                                              //1を持っているかどうか
	bool Handkerchief_useflg;										//ハンカチを使ったよを示すフラグ
	bool Handkerchief_upflg;										//ハンカチをアップにしたかどうか

	public tk2dSprite Dirt;											//ゴミ
	public tk2dSprite DirtUp;										//ゴミのアップ扉

	public GameObject Light;										//照明の親
	public tk2dSprite[] Light_sprt;									//照明のスプライト

	public tk2dSprite[] Input_sprt;									//数字入力のスプライト
	public tk2dSprite St17_Input;									//数字入力の親
	public tk2dSprite St17_Broom;									//ほうき

	public UISprite CharaNameFrameLeft_sprt;						//ヘンゼルフレーム
	public UISprite CharaNameFrameRight_sprt;						//魔女フレーム

	public int[] input_num = {0,0,0,0,0,0}; 						//数字入力の状態の管理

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

		// When the next entry is End, the current line is the last, so the tap button goes and the
		// close button returns.
		if(StageText.Data[SerifuCnt+1].Charactor=="End"){
			
			StageTextProcessing(SerifuCnt);
			BtnTap.SetActive(false);
			UpScreenCloseBtn.SetActive(true);
		}else{

			StageTextProcessing(SerifuCnt);
		}
		SerifuCnt++;
	}

	//アイテムが使われたときの分岐処理
	void UseItem(string SpriteName){

		if(SpriteName == "st07_handkerchief"){
			// Each selection steps the flags from neither, to up, to both, and back to neither;
			// GimmicAction accepts either flag.
			if(Handkerchief_useflg==false && Handkerchief_upflg==false){
				Handkerchief_upflg=true;
			}else if(Handkerchief_useflg==false && Handkerchief_upflg==true){
				Handkerchief_useflg=true;
			}else if(Handkerchief_useflg==true && Handkerchief_upflg==true){
				Handkerchief_useflg=false;
				Handkerchief_upflg=false;
			}
		}
		
	}
	
	public void ItemUseFlgOff(string SpriteName){
		
		if(SpriteName == "st07_handkerchief"){
			Handkerchief_useflg=false;
			Handkerchief_upflg=false;
		}
		
	}

	//タップが押された時の分岐で使ってください　停止したまま始めちゃった方が楽でしたすみません
	//アイテム禁止もここに記述してください
	void GimmicAction(string GimmicName){

		if(GimmicName == "Lotte_Stage"){

			if(Item1_getflg == false){
				BM.TextUp("TextUp");
				CM.CharaUpOn(StageText.Data[0].Charactor);
				StageTextProcessing(0);
				UpScreenCloseBtn.SetActive(true);
				IM.ItemGet(1);
				AudioController.Stop("0sys_move_item");
				Item1_getflg=true;
			}else{
				
				BM.TextUp("TextUp");
				CM.CharaUpOn(StageText.Data[3].Charactor);
				StageTextProcessing(3);
				UpScreenCloseBtn.SetActive(true);
			}
		}else if(GimmicName == "Lil_Stage"){
			
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[1].Charactor);
			StageTextProcessing(1);
			UpScreenCloseBtn.SetActive(true);
		}
		
		if(GimmicName == "St17_Magic"){
			StageTextProcessing(2);
		}
		
		if(GimmicName == "St17_Input"){
			StageTextProcessing(10);
		}
		
		if(GimmicName == "DirtUp"){
			// Spends the handkerchief and hides the dirt at once while Clean fades its close-up,
			// then activates the light parent. DirtUp's collider goes off so it cannot be wiped
			// twice.
			if(Handkerchief_upflg == true || Handkerchief_useflg == true){
				IM.UseItemViewDisable("st07_handkerchief");
				Handkerchief_upflg=false;
				Handkerchief_useflg=false;
				Dirt.renderer.enabled=false;
				StartCoroutine("Clean");
				DirtUp.collider.enabled=false;
				Light.SetActive(true);
			}
		}

		if(GimmicName == "Light01"){
			StartCoroutine("LightAction",Light_sprt[0]);
		}else if(GimmicName == "Light02"){
			StartCoroutine("LightAction",Light_sprt[1]);
		}else if(GimmicName == "Light03"){
			StartCoroutine("LightAction",Light_sprt[2]);
		}else if(GimmicName == "Light04"){
			StartCoroutine("LightAction",Light_sprt[3]);
		}else if(GimmicName == "Light05"){
			StartCoroutine("LightAction",Light_sprt[4]);
		}else if(GimmicName == "Light06"){
			StartCoroutine("LightAction",Light_sprt[5]);
		}

		// Each press moves one dial and then checks all six, so the code is accepted on the press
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
		}else if(GimmicName == "Input04"){		
			AudioController.Play("TenKey");
			InputChange(3);
			InputCheck();
		}else if(GimmicName == "Input05"){		
			AudioController.Play("TenKey");
			InputChange(4);
			InputCheck();
		}else if(GimmicName == "Input06"){		
			AudioController.Play("TenKey");
			InputChange(5);
			InputCheck();
		}


	}
	
	public void TapBtnAction(){
		
	}
	
	public void BackBtnAction(){

		// BoxOpen sets SerifuCnt to 5 and shows entry 5; taps then show 6, 7 and 8, leaving 9.
		if(SerifuCnt == 9){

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
		
		// Entry 5, the first broom line, also shows the left name frame with the hansel sprite and
		// hides the right one.
		if(num == 5){
			CharaNameFrameLeft_sprt.gameObject.SetActive(true);
			CharaNameFrameRight_sprt.gameObject.SetActive(false);
			CharaNameFrameLeft_sprt.spriteName = "chara_frame_hansel";
		}
	}
	
	void StageClear(){
		
	}

	//数字入力関連の処理
	void InputChange(int num){
		
		// Dials run 0 to 5 and then wrap, and the sprite name is built from the value; for
		// example, 3 gives st17_tenkey_3.
		if(input_num[num] == 5){
			input_num[num] =0;
		}else{
			input_num[num]++;
		}
		Input_sprt[num].SetSprite ("st17_tenkey_" + input_num[num]);
		
		
	}

	void InputCheck(){
		
		
		// Reached from all zeros by 0, 5, 4, 1, 3 and 2 presses. On a match the dials and the
		// input lock, the broom becomes tappable, and the close button hides until BoxOpen moves
		// on.
		if(input_num[0] == 0 && input_num[1] == 5 && input_num[2] == 4 && input_num[3] == 1 && input_num[4] == 3 && input_num[5] == 2){
			for(int i = 0; i < 6; i ++){

				Input_sprt[i].collider.enabled = false;
			}
			St17_Broom.collider.enabled = true;
			St17_Input.collider.enabled=false;
			StartCoroutine("BoxOpen");
			StageTextProcessing(11);
			UpScreenCloseBtn.SetActive(false);
		}
		
	}

	/// <summary>
	/// The fade-in takes about two seconds, because GoAlpha255 runs at half speed, and the
	/// three-second wait holds the light about one more second. The collider stays off until the
	/// fade-out's wait ends, so repeat taps cannot start overlapping runs on one sprite.
	/// </summary>
	IEnumerator LightAction(tk2dSprite sprite){
		StartCoroutine(GoAlpha255(sprite ,1));
		sprite.collider.enabled = false;
		yield return new WaitForSeconds(3f);
		StartCoroutine(GoAlpha0(sprite ,1));
		yield return new WaitForSeconds(3f);
		sprite.collider.enabled = true;

	}

	/// <summary>
	/// After two seconds, closes the input close-up, opens the broom close-up and starts its
	/// dialogue at entry 5 with the tap button.
	/// </summary>
	IEnumerator BoxOpen(){

		yield return new WaitForSeconds(2f);
		BM.BackBtnOnMouseDown("St17_Input");
		BM.UpScreen("St17_Broom");
		SerifuCnt = 5;
		CM.CharaFaceOn();
		CM.CharaUpOn("HanselAnother_Trouble");
		CM.CharaUpOn("Gretel_Trouble");
		BtnTap.SetActive(true);
		UpScreenCloseBtn.SetActive(false);
		SerifuChange();

	}

	/// <summary>
	/// The close button is hidden for the three seconds the two-second fade needs; then entry 4 is
	/// shown and the button returns.
	/// </summary>
	IEnumerator Clean(){

		UpScreenCloseBtn.SetActive(false);
		StartCoroutine(GoAlpha0(DirtUp, 1f));
		yield return new WaitForSeconds(3f);
		StageTextProcessing(4);
		UpScreenCloseBtn.SetActive(true);

	}


	//ここからはフェードインアウトのスクリプトです。
	//パラメーター　スプライトと消すのにかかる時間
	public IEnumerator GoAlpha0 (tk2dSprite sprite, float sec)
	{
		float aTime = 0f;
		while (aTime < sec) {
			
			aTime += Time.deltaTime/2;
			// Alpha is sec minus the elapsed time; every call here passes 1, so it falls from 1 to
			// about 0 over roughly two seconds.
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, sec - aTime);
			
			yield return 0;    
		}  
		yield return 0;     
	}
	
	public IEnumerator GoAlpha255 (tk2dSprite sprite, float sec)
	{
		float aTime = 0f;
		while (aTime < sec) {
			
			aTime += Time.deltaTime/2;
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, aTime/sec);
			
			yield return 0;    
		}  
		yield return 0;     
	}
}
