/*
 * Runs another puzzle stage through tap handlers in GimmicAction. The steps are: opening drawers,
 * entering a four-digit code on a keypad of tap-to-cycle digits, combining rope and candy stick
 * into a second candy stick, and trading that for the broom. Giving the broom to Peta sets
 * clear_flg, so the next BackBtnAction calls StageClear. Held items are tracked by paired up/use
 * flags per item, and either flag counts as holding the item. Dialogue is shown through
 * StageTextProcessing, which indexes StageText.Data and updates CharacterManager and TextLabel.
 * The keypad digits live in input_num and are checked by NumCheck.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt11 : MonoBehaviour {

	//マネージャとかカメラとかオブジェクトとか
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
	/// Index of the next dialogue entry for SerifuChange; never reset.
	/// </summary>
	private int SerifuCnt;
	
	/// <summary>
	/// True while the drawer number close-up is open, so BackBtnAction knows to return to the shelf
	/// view.
	/// </summary>
	private bool tana_up;
	public tk2dSprite St11_Input;
	public GameObject BookShelfUp;
	public tk2dSprite[] Input_sprt;
	public tk2dSprite btn_ok;
	
	/// <summary>
	/// Four keypad digits, each 0 to 9, all 0 at start; slot i is drawn by Input_sprt[i].
	/// </summary>
	private int[] input_num = new int[4];
	
	private bool candy_useflg;
	private bool candy_upflg;
	
	private bool rope_useflg;
	private bool rope_upflg;
	
	private bool candy2_useflg;
	private bool candy2_upflg;
	
	private bool broom_useflg;
	private bool broom_upflg;
	
	private bool clear_flg;
	
	public tk2dSprite[] Tana;
	public tk2dSprite[] TanaDummy;
	public tk2dSprite TanaUe;
	public tk2dSprite St11_Broom;
	
	void Start () {
		StartCoroutine("_Start");
	}
	
	IEnumerator _Start () {
		
		yield return new WaitForSeconds(1f);
		
	}
	
	//セリフボタンが押されたときの処理
	public void SerifuChange () {
		
		// Peeks at the next entry: a next speaker of "End" makes this the final line, hiding the
		// tap button and showing the close button. For SerifuCnt 4 with Data[5] "End", entry 4 is
		// shown and SerifuCnt becomes 5.
		if(StageText.Data[SerifuCnt+1].Charactor == "End"){
			StageTextProcessing(SerifuCnt);
			BtnTap.SetActive(false);
			UpScreenCloseBtn.SetActive(true);
		}else{
			StageTextProcessing(SerifuCnt);
		}
			SerifuCnt++;
		
	}
	
	//アイテムの処理
	private void UseItem (string SpriteName) {
		// Repeated taps on an item cycle its flags: none → up, up → up and use, both → none.
		if(SpriteName == "st11_candystick_1") {
			
			if (!candy_useflg && !candy_upflg) {
				candy_upflg = true;
			}else if (!candy_useflg && candy_upflg) {
				candy_useflg = true;
			}else if (candy_useflg && candy_upflg) {
				candy_useflg = false;
				candy_upflg = false;
			}
		}
		
		if(SpriteName == "st11_rope") {
			
			if (!rope_useflg && !rope_upflg) {
				rope_upflg = true;
			}else if (!rope_useflg && rope_upflg) {
				rope_useflg = true;
			}else if (rope_useflg && rope_upflg) {
				rope_useflg = false;
				rope_upflg = false;
			}
		}
		
		if(SpriteName == "st11_candystick_2") {
			
			if (!candy2_useflg && !candy2_upflg) {
				candy2_upflg = true;
			}else if (!candy2_useflg && candy2_upflg) {
				candy2_useflg = true;
			}else if (candy2_useflg && candy2_upflg) {
				candy2_useflg = false;
				candy2_upflg = false;
			}
		}
		
		if(SpriteName == "st11_broom") {
			
			if (!broom_useflg && !broom_upflg) {
				broom_upflg = true;
			}else if (!broom_useflg && broom_upflg) {
				broom_useflg = true;
			}else if (broom_useflg && broom_upflg) {
				broom_useflg = false;
				broom_upflg = false;
			}
		}
	}
	
	//使ったアイテムのフラグ消す
	public void ItemUseFlgOff (string SpriteName) {
		
		if(SpriteName == "st11_candystick_1") {
			candy_useflg = false;
			candy_upflg = false;
		}
		
		if(SpriteName == "st11_rope") {
			rope_useflg = false;
			rope_upflg = false;
		}
		
		if(SpriteName == "st11_candystick_2") {
			candy2_useflg = false;
			candy2_upflg = false;
		}
		
		if(SpriteName == "st11_broom") {
			broom_useflg = false;
			broom_upflg = false;
		}
	}
	
	//ギミックに対してのアクション（呼ばれてるのはタップされたときだけ）
	private void GimmicAction(string GimmicName){

		//ロッテを調べた時
		if(GimmicName == "Lotte_Stage"){
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[0].Charactor);
			StageTextProcessing(0);
			UpScreenCloseBtn.SetActive(true);
		}
		
		//ペタを調べた時
		if(GimmicName == "Peta_Stage"){
			// Holding the broom consumes it, plays entry 9 and arms clear_flg for the next back
			// press; otherwise Peta gets entry 1.
			if(broom_upflg || broom_useflg){
				IM.UseItemViewDisable("st11_broom");
				broom_upflg = false;
				broom_useflg = false;
				BM.TextUp("TextUp");
				CM.CharaUpOn(StageText.Data[9].Charactor);
				StageTextProcessing(9);
				UpScreenCloseBtn.SetActive(true);
				clear_flg = true;
			}else{
				BM.TextUp("TextUp");
				CM.CharaUpOn(StageText.Data[1].Charactor);
				StageTextProcessing(1);
				UpScreenCloseBtn.SetActive(true);
			}
			
		}
		
		//グラニーを調べた時
		if(GimmicName == "Granny_Stage"){
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[2].Charactor);
			StageTextProcessing(2);
			UpScreenCloseBtn.SetActive(true);
			
		}
		
		//リルを調べた時
		if(GimmicName == "Lil_Stage"){
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[3].Charactor);
			StageTextProcessing(3);
			UpScreenCloseBtn.SetActive(true);
			
		}
		
		//タンスを触ったとき
		if(GimmicName == "St11_Tana01"){
			AudioController.Play("open");
			// Opening a drawer shows its open sprite and dummy, disables that drawer's collider,
			// and makes the top surface tappable the first time any drawer opens.
			Tana[0].renderer.enabled = true;
			Tana[0].collider.enabled = false;
			TanaDummy[0].renderer.enabled = true;
			if(!TanaUe.collider.enabled){
				TanaUe.collider.enabled = true;
			}
		}else if(GimmicName == "St11_Tana02"){
			AudioController.Play("open");
			Tana[1].renderer.enabled = true;
			Tana[1].collider.enabled = false;
			TanaDummy[1].renderer.enabled = true;
			if(!TanaUe.collider.enabled){
				TanaUe.collider.enabled = true;
			}
		}
		
		if(GimmicName == "St11_Tana03"){
			AudioController.Play("open");
			Tana[2].renderer.enabled = true;
			Tana[2].collider.enabled = false;
			TanaDummy[2].renderer.enabled = true;
			if(!TanaUe.collider.enabled){
				TanaUe.collider.enabled = true;
			}
		}
		
		//鍵穴タップ時
		if(GimmicName == "St11_Input"){
			StageTextProcessing(4);
		}
		
		//青のタンスかを調べた時
		if(GimmicName == "St11_TanaNumber"){
			// Clears the button manager's drawer flag before switching to the number close-up and
			// setting tana_up.
			BM.tana02_opflg = false;
			BM.BackBtnOnMouseDown("ChildRoom02_Shelf");
			BM.UpScreen("St11_TanaNumber");
			tana_up = true;
			StageTextProcessing(5);
		}
		
		//という訳でいんぷっと
		if(GimmicName == "Input01"){
			AudioController.Play("TenKey");
			// Each slot is a tap-to-cycle digit; the OK button checks all four at once.
			NumChange(0);
		}else if(GimmicName == "Input02"){
			AudioController.Play("TenKey");
			NumChange(1);
		}else if(GimmicName == "Input03"){
			AudioController.Play("TenKey");
			NumChange(2);
		}else if(GimmicName == "Input04"){
			AudioController.Play("TenKey");
			NumChange(3);
		}else if(GimmicName == "btn_ok"){
			AudioController.Play("TenKey_Ok");
			NumCheck();
		}
		
		//cleanを調べた時とかHOUKIを調べた時
		if(GimmicName == "St11_Broom"){
			// Needs the second candy stick: it is consumed, the broom is hidden and its collider
			// disabled, item 4 is granted and the broom shown; without it entry 8 is shown
			// instead.
			if(candy2_upflg || candy2_useflg){
				IM.UseItemViewDisable("st11_candystick_2");
				candy2_upflg = false;
				candy2_useflg = false;
				St11_Broom.renderer.enabled = false;
				St11_Broom.collider.enabled = false;
				IM.ItemGet(4);
				BM.ItemUpScreen("st11_broom");
			}else{
				BM.TextUp("TextUp");
				StageTextProcessing(8);
				UpScreenCloseBtn.SetActive(true);
			}
		}
		
		//アイテムを調べるときに使わないこと
		if(GimmicName == "Rope"){
			// Rope and candy stick combine in either order: tapping one while holding the other
			// consumes both, grants item 3 and shows the second candy stick. The back target is
			// the item that was tapped.
			if(candy_upflg || candy_useflg){
				IM.UseItemViewDisable("st11_candystick_1");
				IM.UseItemViewDisable("st11_rope");
				candy_upflg = false;
				candy_useflg = false;
				rope_upflg = false;
				rope_useflg = false;
				IM.ItemGet(3);
				BM.BackBtnOnMouseDown("st11_rope");
				BM.ItemUpScreen("st11_candystick_2");
			}
		}else if(GimmicName == "CandyStick"){
			if(rope_upflg || rope_useflg){
				IM.UseItemViewDisable("st11_candystick_1");
				IM.UseItemViewDisable("st11_rope");
				candy_upflg = false;
				candy_useflg = false;
				rope_upflg = false;
				rope_useflg = false;
				IM.ItemGet(3);
				BM.BackBtnOnMouseDown("st11_candystick_1");
				BM.ItemUpScreen("st11_candystick_2");
			}
		}
		
		//メモを調べた時
		if(GimmicName == "St11_Memo"){
			StageTextProcessing(10);
		}
		//アイテムをタップした時
		if(GimmicName == "Item1"){
			BM.ItemUpScreen("st11_candystick_1");
		}
		//アイテムページに飛ばすや
		if(GimmicName == "Item2"){
			// Sets the back target to the bookshelf close-up before showing the rope.
			BM.BackBtnOnMouseDown("BookShelfUp");
			BM.ItemUpScreen("st11_rope");
		}
		
	}
	
	//決定ボタンのみの処理
	public void TapBtnAction () {
		
	}
	
	//戻るボタンの時の処理
	public void BackBtnAction () {

		// Back from the drawer close-up returns to the shelf; entry 5 sets the speaker, then the
		// label is overwritten with a fixed line.
		if(tana_up){
			tana_up = false;
			BM.UpScreen("ChildRoom02_Shelf");
			AudioController.Stop("0sys_move_item");
			StageTextProcessing(5);
			TextLabel.text="マシュマロ色のタンスだわ";
		}
		
		// Only the broom handover sets this, so the next back press clears the stage.
		if(clear_flg){
			BM.StageClear();
		}
		
	}
	
	private void UpScreenSerifu (string Name) {
		
	}
	
	//ステージの状態を変える時の処理をひとまとめにする関数
	//番号はjson参照
	private void StageTextProcessing(int num){
		// The entry's Charactor drives name, face and spotlight; its Text replaces the label.
		CM.CharaNameChange(StageText.Data[num].Charactor);
		CM.CharacterFaceChange(StageText.Data[num].Charactor);
		CM.CharaSpotOn(StageText.Data[num].Charactor);
		TextLabel.text = StageText.Data[num].Text;
	}
	
	private void StageClear () {
	}
	
	private void NumChange (int num) {
		// Wraps 9 back to 0, so each slot cycles 0–9; e.g. eight taps on slot 0 from the start
		// give 8, drawn with sprite "n_8".
		if(input_num[num] == 9){
			input_num[num] = 0;
		}else{
			input_num[num]++;
		}
			Input_sprt[num].SetSprite("n_" + input_num[num]);
	}
	
	private void NumCheck () {
		
		// Only the exact digits 7, 2, 8, 9 open the lock; a wrong entry shows entry 6 and leaves
		// the digits as they are for further adjusting.
		if(input_num[0] == 7 && input_num[1] == 2 && input_num[2] == 8 && input_num[3] == 9){
			// On success the keypad, OK button and lock colliders are all disabled so the code
			// cannot be entered again, and the bookshelf close-up becomes tappable and is shown.
			for (int i = 0; i < Input_sprt.Length; i++){
				Input_sprt[i].collider.enabled = false;
			}
			
			btn_ok.collider.enabled = false;
			St11_Input.collider.enabled = false;
			BookShelfUp.collider.enabled = true;
			
			BM.BackBtnOnMouseDown("St11_Input");
			BM.UpScreen("BookShelfUp");
			AudioController.Stop("0sys_move_item");
			StageTextProcessing(7);
		}else{
			StageTextProcessing(6);
		}
	}
	
	/*______________________________________________________________________
	
	~以下汎用性のあるオブジェクト操作の処理
	_______________________________________________________________________*/
	
	//だんだん消していくよ
	public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb) {
		float aTime = 0f;
		while (aTime < sec) {
			// Elapsed time grows at half the frame time, so the loop lasts about 2 × sec seconds.
			aTime += Time.deltaTime / 2f;
			// Alpha here is sec minus elapsed time, so it starts at sec rather than 1; with sec 1
			// it falls from 1 toward 0.
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, sec-aTime);
			yield return 0;
		}
		// The callback runs once after the fade, only if one was given.
		if (cb != null) {
			cb();
		}
		yield return 0;
	}
	
	////だんだん表示していくよ
	public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb) {
		float aTime = 0f;
		while (aTime < sec) {
			aTime += Time.deltaTime / 2f;

			// Alpha rises as aTime/sec from 0 toward 1 over about 2 × sec seconds.
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, aTime/sec);
			yield return 0;
		}
		if (cb != null) {
			cb();
		}
		yield return 0;
	}
	
	
	
}
