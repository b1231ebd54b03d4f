/*
 * Runs one stage's jewel puzzle: four jewels, each with an up and use flag pair cycled by UseItem,
 * are placed into four slots through GimmicAction and InputCheck. set_cnt counts placements and
 * clear_cnt counts jewels in their matching slot. At four placements ClearCheck either unlocks the
 * hat or calls ItemGet for all four and resets. Tapping the hat starts a dialogue stepped by
 * SerifuChange. BackBtnAction clears the stage after that dialogue, or returns from the purple
 * hint to the barrel.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt18 : MonoBehaviour {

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
	/// Flag pairs per jewel: st is yellow, nd blue, rd green and th red, and they match slots 1 to
	/// 4 in that order.
	/// </summary>
	bool st_useflg;													//1ばんを使ったよを示すフラグ
	bool st_upflg;													//1ばんをアップにしたよを示すフラグ
	bool nd_useflg;													//2ばんを使ったよを示すフラグ
	bool nd_upflg;													
	bool rd_useflg;													//3ばんを使ったよを示すフラグ
	bool rd_upflg;
	bool th_useflg;													//4ばんを使ったよを示すフラグ
	bool th_upflg;

	public UISprite CharaNameFrameLeft_sprt;						//ヘンゼルフレーム
	public UISprite CharaNameFrameRight_sprt;						//魔女フレーム

	/// <summary>
	/// clear_cnt counts jewels in their own slot and set_cnt counts all placed jewels; ClearCheck
	/// resets both to 0 after a wrong set.
	/// </summary>
	int clear_cnt;													//クリアまでのかず
	int set_cnt;													//宝石をはめた数

	public tk2dSprite[] Input_sprt;									//マークが見えるスプライト

	public tk2dSprite Purple_sprt;									//紫色

	public tk2dSprite Futa;											//落ちてるフタ

	public tk2dSprite St18_Hat;										//帽子

	/// <summary>
	/// Set while the purple hint close-up is open, so BackBtnAction knows to return to the barrel.
	/// </summary>
	bool purple_up;													//紫のヒントをアップにしているかどうか
	public tk2dSprite hat_sprt;										//帽子のスプライト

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

		// Each selection steps a jewel's flags from neither, to up, to both, and back to neither;
		// InputCheck accepts either flag.
		if(SpriteName == "st18_jewel_yellow"){
			if(st_useflg==false && st_upflg==false){
				st_upflg=true;
			}else if(st_useflg==false && st_upflg==true){
				st_useflg=true;
			}else if(st_useflg==true && st_upflg==true){
				st_useflg=false;
				st_upflg=false;
			}
		}
		if(SpriteName == "st18_jewel_blue"){
			if(nd_useflg==false && nd_upflg==false){
				nd_upflg=true;
			}else if(nd_useflg==false && nd_upflg==true){
				nd_useflg=true;
			}else if(nd_useflg==true && nd_upflg==true){
				nd_useflg=false;
				nd_upflg=false;
			}
		}
		if(SpriteName == "st18_jewel_green"){
			if(rd_useflg==false && rd_upflg==false){
				rd_upflg=true;
			}else if(rd_useflg==false && rd_upflg==true){
				rd_useflg=true;
			}else if(rd_useflg==true && rd_upflg==true){
				rd_useflg=false;
				rd_upflg=false;
			}
		}
		if(SpriteName == "st18_jewel_red"){
			if(th_useflg==false && th_upflg==false){
				th_upflg=true;
			}else if(th_useflg==false && th_upflg==true){
				th_useflg=true;
			}else if(th_useflg==true && th_upflg==true){
				th_useflg=false;
				th_upflg=false;
			}
		}
	}

	public void ItemUseFlgOff(string SpriteName){

		if(SpriteName == "st18_jewel_yellow"){
			st_useflg=false;
			st_upflg=false;
		}
		if(SpriteName == "st18_jewel_blue"){
			nd_useflg=false;
			nd_upflg=false;
		}
		if(SpriteName == "st18_jewel_green"){
			rd_useflg=false;
			rd_upflg=false;
		}
		if(SpriteName == "st18_jewel_red"){
			th_useflg=false;
			th_upflg=false;
		}
	}

	//タップが押された時の分岐で使ってください　停止したまま始めちゃった方が楽でしたすみません
	//アイテム禁止もここに記述してください
	void GimmicAction(string GimmicName){

		if(GimmicName == "Lil_Stage"){
			
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[0].Charactor);
			StageTextProcessing(0);
			UpScreenCloseBtn.SetActive(true);
		}

		// Each slot tap places the selected jewel, if there is one, and checks the result once the
		// fourth jewel is in.
		if(GimmicName == "1st"){
			InputCheck(1);
			if(set_cnt == 4){
				ClearCheck();
			}
		}else if(GimmicName == "2nd"){
			InputCheck(2);
			if(set_cnt == 4){
				ClearCheck();
			}
		}else if(GimmicName == "3rd"){
			InputCheck(3);
			if(set_cnt == 4){
				ClearCheck();
			}
		}else if(GimmicName == "4th"){
			InputCheck(4);
			if(set_cnt == 4){
				ClearCheck();
			}
		}
		if(GimmicName == "St18_Hat"){
			// Starts the hat dialogue at entry 3; the hat collider goes off so the dialogue cannot
			// restart.
			SerifuCnt = 3;
			CM.CharaFaceOn();
			CM.CharaUpOn("HanselAnother_Trouble");
			CM.CharaUpOn("Gretel_Trouble");
			BtnTap.SetActive(true);
			UpScreenCloseBtn.SetActive(false);
			SerifuChange();
			hat_sprt.collider.enabled=false;
		}
		// Swaps the barrel close-up for the hint and sets purple_up so the back button can reverse
		// the swap.
		if(GimmicName == "St18_PurpleHint"){
			BM.BackBtnOnMouseDown("St18_Barrel");
			BM.UpScreen("St18_PurpleHint");
			purple_up=true;
			StageTextProcessing(8);
		}
		if(GimmicName == "St18_Barrel"){
			StageTextProcessing(1);
		}

		// Item1, Item3 and Item4 first close the named close-ups, two of them for Item4, before
		// showing the jewel close-up.
		if(GimmicName == "Item1"){
			BM.BackBtnOnMouseDown("KamadoUp");
			BM.ItemUpScreen("st18_jewel_yellow");
			AudioController.Stop("0sys_move_item");
		}
		if(GimmicName == "Item2"){
			BM.ItemUpScreen("st18_jewel_blue");
			AudioController.Stop("0sys_move_item");
		}
		if(GimmicName == "Item3"){
			BM.BackBtnOnMouseDown("BookShelfUp");
			BM.ItemUpScreen("st18_jewel_green");
			AudioController.Stop("0sys_move_item");
		}
		if(GimmicName == "Item4"){
			BM.BackBtnOnMouseDown("TanaWhite03Up");
			BM.BackBtnOnMouseDown("ChildRoom02_Shelf");
			BM.ItemUpScreen("st18_jewel_red");
			AudioController.Stop("0sys_move_item");
		}
	}
	
	public void TapBtnAction(){
		
	}
	
	public void BackBtnAction(){

		// The hat dialogue shows entries 3 to 6, leaving SerifuCnt at 7; the hat close-up is
		// closed before the clear.
		if(SerifuCnt == 7){
			BM.BackBtnOnMouseDown("St18_Hat");
			BM.StageClear();
		}
		// Independent of the clear check; restores the barrel close-up with entry 1 and clears the
		// flag so this runs once per hint visit.
		if(purple_up==true){
			purple_up=false;
			BM.BackBtnOnMouseDown("St18_PurpleHint");
			BM.UpScreen("St18_Barrel");
			StageTextProcessing(1);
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
		
		
	}
	
	void StageClear(){
		
	}

	/// <summary>
	/// Checks jewels in the order yellow, blue, green, red, so if several are selected the first
	/// one wins. The jewel fills slot num-1, and that slot stops taking taps. Example: blue in slot
	/// 2 raises both counters, while blue in slot 3 raises only set_cnt. With nothing selected,
	/// only a log line is written.
	/// </summary>
	void InputCheck(int num){
		if(st_upflg == true || st_useflg == true){
			
			set_cnt ++ ;
			IM.UseItemViewDisable("st18_jewel_yellow");
			st_upflg=false;
			st_useflg=false;
			Input_sprt[num-1].renderer.enabled =true;
			Input_sprt[num-1].collider.enabled=false;
			Input_sprt[num-1].SetSprite("st18_jewel_yellow");
			if(num==1){
				clear_cnt ++;
			}
		}else if(nd_upflg == true || nd_useflg == true){

			set_cnt ++ ;
			IM.UseItemViewDisable("st18_jewel_blue");
			nd_upflg=false;
			nd_useflg=false;
			Input_sprt[num-1].renderer.enabled =true;
			Input_sprt[num-1].collider.enabled=false;
			Input_sprt[num-1].SetSprite("st18_jewel_blue");
			if(num==2){
				clear_cnt ++;
			}
		
		}else if(rd_upflg == true || rd_useflg == true){

			set_cnt ++ ;
			IM.UseItemViewDisable("st18_jewel_green");
			rd_upflg=false;
			rd_useflg=false;
			Input_sprt[num-1].renderer.enabled =true;
			Input_sprt[num-1].collider.enabled=false;
			Input_sprt[num-1].SetSprite("st18_jewel_green");
			if(num==3){
				clear_cnt ++;
			}
		
		}else if(th_upflg == true || th_useflg == true){

			set_cnt ++ ;
			IM.UseItemViewDisable("st18_jewel_red");
			th_upflg=false;
			th_useflg=false;
			Input_sprt[num-1].renderer.enabled =true;
			Input_sprt[num-1].collider.enabled=false;
			Input_sprt[num-1].SetSprite("st18_jewel_red");
			if(num==4){
				clear_cnt ++;
			}
		
		}else{

			Debug.Log("aaaaff");
		}
	}
	void ClearCheck(){
		// With all four jewels right, the slots, the purple sprite and Futa are hidden and the hat
		// becomes tappable, with entry 2 shown and the close button hidden.
		if(clear_cnt == 4){
			for(int i = 0;i < 4; i++){

				Input_sprt[i].renderer.enabled =false;
			}
			Purple_sprt.renderer.enabled=false;
			Purple_sprt.collider.enabled=false;
			Futa.renderer.enabled=false;
			St18_Hat.collider.enabled=true;
			StageTextProcessing(2);
			UpScreenCloseBtn.SetActive(false);
			
		}else{
			// If any slot is wrong, all four slots are emptied and take taps again, ItemGet runs
			// for 1 to 4, and both counters return to zero for a fresh try.
			for(int i = 0;i < 4; i++){

				Input_sprt[i].renderer.enabled =false;
				Input_sprt[i].collider.enabled=true;
			}
			IM.ItemGet(1);
			IM.ItemGet(2);
			IM.ItemGet(3);
			IM.ItemGet(4);		
			clear_cnt = 0;
			set_cnt =0;
		}
	}


	//ここからはフェードインアウトのスクリプトです。
	//パラメーター　スプライトと消すのにかかる時間
	public IEnumerator GoAlpha0 (tk2dSprite sprite, float sec)
	{
		float aTime = 0f;
		while (aTime < sec) {
			
			// Half of each frame's time is added, so a fade lasts about twice sec.
			aTime += Time.deltaTime/2;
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
