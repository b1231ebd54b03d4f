/*
 * Runs one puzzle stage. Tap handlers in GimmicAction form a chain: the key unlocks the cabinet
 * door, the cabinet reveals the bag that gives the recipe, and the recipe shown to Lotte sets
 * clear_flg, so the next BackBtnAction calls StageClear. A separate four-tap gingerbread puzzle,
 * sharing state through clear_cnt and tap_cnt, shows Item1 when solved. Every dialogue line goes
 * through StageTextProcessing, which reads an entry of StageText.Data by index and pushes its
 * speaker and text to CharacterManager and TextLabel. Item selection lives in paired up/use flags
 * per item, cleared by ItemUseFlgOff or when a gimmick consumes the item.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt10 : MonoBehaviour {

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
	/// Index of the dialogue entry SerifuChange shows next; it is only ever incremented.
	/// </summary>
	private int SerifuCnt;

	public tk2dSprite[] GingerArm_sprt;
	public tk2dSprite[] GingerFoot_sprt;
	/// <summary>
	/// Captured in Start so that GingerFootToggle and DollCheck can rebuild foot positions that
	/// keep the original x and z and change only y.
	/// </summary>
	private Vector3 LeftFoot_defpos;//足２体の定位置
	private Vector3 RightFoot_defpos;
	public GameObject St10_KeyHole;
	public tk2dSprite Kitchen02_TanaDoor02;
	public tk2dSprite Item2;
	public GameObject Item1;
	
	private bool item2_getflg;
	/// <summary>
	/// Gingerbread order progress: it advances only when the next part in sequence is tapped (left
	/// foot from 0, right foot from 1, right arm from 2, left arm from 3), so 4 means all four were
	/// tapped in that order.
	/// </summary>
	private int clear_cnt;
	
	private bool tray_up;
	
	//立ち絵用
	private bool arm_left;
	private bool arm_right;
	private bool foot_left;
	private bool foot_right;
	
	private bool key_useflg;
	private bool key_upflg;
	
	private bool recipe_useflg;
	private bool recipe_upflg;
	
	private bool clear_flg;
	
	/// <summary>
	/// Counts gingerbread part taps whether in order or not; the fourth tap triggers DollCheck,
	/// which resets it to 0 on a wrong order.
	/// </summary>
	private int tap_cnt;
	
	void Start () {
		StartCoroutine("_Start");
		
		// These run right after the coroutine starts; the coroutine's one-second wait does not
		// delay them.
		LeftFoot_defpos = GingerFoot_sprt[0].transform.localPosition;
		RightFoot_defpos = GingerFoot_sprt[1].transform.localPosition;
	}
	
	IEnumerator _Start () {
		
		yield return new WaitForSeconds(1f);
		
	}
	
	//セリフボタンが押されたときの処理
	public void SerifuChange () {
		
		// Looks one entry ahead: when the next entry's speaker is "End", the current line is the
		// last, so the tap button is hidden and the close button shown. E.g. SerifuCnt 2 with
		// Data[3] "End" shows entry 2 and leaves SerifuCnt at 3.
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
		
		// Taps on the same item step a cycle: no flags → up only, up → up and use, both → none.
		// Gimmicks treat either flag as the item being held.
		if(SpriteName == "st10_key") {
			
			if (!key_useflg && !key_upflg) {
				key_upflg = true;
			}else if (!key_useflg && key_upflg) {
				key_useflg = true;
			}else if (key_useflg && key_upflg) {
				key_useflg = false;
				key_upflg = false;
			}
		}
		
		if(SpriteName == "st10_recipe") {
			
			if (!recipe_useflg && !recipe_upflg) {
				recipe_upflg = true;
			}else if (!recipe_useflg && recipe_upflg) {
				recipe_useflg = true;
			}else if (recipe_useflg && recipe_upflg) {
				recipe_useflg = false;
				recipe_upflg = false;
			}
		}
	}
	
	//使ったアイテムのフラグ消す
	public void ItemUseFlgOff (string SpriteName) {
		
		if(SpriteName == "st10_key") {
			key_useflg = false;
			key_upflg = false;
		}
		
		if(SpriteName == "st10_recipe") {
			recipe_useflg = false;
			recipe_upflg = false;
		}
		
	}
	
	//ギミックに対してのアクション（呼ばれてるのはタップされたときだけ）
	private void GimmicAction(string GimmicName){

		//ロッテを調べた時
		if(GimmicName == "Lotte_Stage"){
			// Holding the recipe consumes it, plays entry 6 and arms clear_flg; BackBtnAction then
			// runs the stage clear. Otherwise Lotte gets entry 0.
			if(recipe_upflg || recipe_useflg){
				IM.UseItemViewDisable("st10_recipe");
				recipe_upflg = false;
				recipe_useflg = false;
				BM.TextUp("TextUp");
				CM.CharaUpOn(StageText.Data[6].Charactor);
				StageTextProcessing(6);
				UpScreenCloseBtn.SetActive(true);
				clear_flg = true;
			}else{
				BM.TextUp("TextUp");
				CM.CharaUpOn(StageText.Data[0].Charactor);
				StageTextProcessing(0);
				UpScreenCloseBtn.SetActive(true);
			}
			
		}
		
		//ペタを調べた時
		if(GimmicName == "Peta_Stage"){
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[1].Charactor);
			StageTextProcessing(1);
			UpScreenCloseBtn.SetActive(true);
			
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
		
		//トレイをタップした時
		if(GimmicName == "St10_Tray"){
			BM.BackBtnOnMouseDown("KamadoUp");
			BM.UpScreen("St10_Tray");
			tray_up = true;
			StageTextProcessing(4);
		}
		
		//プリンのセリフ
		if(GimmicName == "ChildRoom02_Pudding"){
			StageTextProcessing(5);
		}
		
		//お菓子袋を調べた時
		if(GimmicName == "Item2"){
			// Re-enables the cabinet door and records the bag as taken, so reopening the door no
			// longer makes the bag tappable.
			Kitchen02_TanaDoor02.collider.enabled = true;
			item2_getflg = true;
			BM.ItemUpScreen("st10_recipe");
		}

		//プリンを調べた時
		if(GimmicName == "Item1"){
			BM.BackBtnOnMouseDown("ChildRoom02_Pudding");
			BM.ItemUpScreen("st10_key");
		}
		
		//タナを調べた時
		if(GimmicName == "Kitchen02_TanaDoor02"){
			// Opening the door disables its own collider; the bag's collider is switched on only
			// while the bag has not been taken.
			Kitchen02_TanaDoor02.collider.enabled = false;
			if(!item2_getflg){
				Item2.collider.enabled = true;
			}
		}
		
		//キーのところ
		if(GimmicName == "St10_KeyHole"){
			// The key works once: the keyhole collider is disabled and the cabinet door becomes
			// tappable.
			if(key_upflg || key_useflg){
				IM.UseItemViewDisable("st10_key");
				key_upflg = false;
				key_useflg = false;
				Kitchen02_TanaDoor02.collider.enabled = true;
				St10_KeyHole.collider.enabled = false;
			}
		}

		//用意を整える
		//腕を触った時
		if(GimmicName == "GingerArmLeft"){
			GingerArmToggle(0);
			tap_cnt++;
			if(tap_cnt == 4){
					DollCheck();	
			}
		}else if(GimmicName == "GingerArmRight"){
			GingerArmToggle(1);
			tap_cnt++;
			if(tap_cnt == 4){
					DollCheck();	
			}
		}
		
		//足を触った時
		if(GimmicName == "GingerFootLeft"){
			GingerFootToggle(0);
			tap_cnt++;
			if(tap_cnt == 4){
					DollCheck();	
			}
		}else if(GimmicName == "GingerFootRight"){
			GingerFootToggle(1);
			tap_cnt++;
			if(tap_cnt == 4){
					DollCheck();	
			}
		}
		
		
		
		
	}
	
	//決定ボタンのみの処理
	public void TapBtnAction () {
		
	}
	
	//戻るボタンの時の処理
	public void BackBtnAction () {

		// Leaving the tray close-up returns to KamadoUp; entry 4 sets speaker and face, then the
		// label text is replaced with a fixed line.
		if(tray_up){
			tray_up = false;
			BM.UpScreen("KamadoUp");
			AudioController.Stop("0sys_move_item");
			StageTextProcessing(4);
			TextLabel.text="何かあるかな";
		}
		
		// Set only by giving Lotte the recipe, so any back press after that ends the stage.
		if(clear_flg){
			BM.StageClear();
		}
		
	}
	
	private void UpScreenSerifu (string Name) {
		
	}
	
	//ステージの状態を変える時の処理をひとまとめにする関数
	//番号はjson参照
	private void StageTextProcessing(int num){
		// The entry's Charactor drives name, face and spotlight, and its Text replaces the label.
		CM.CharaNameChange(StageText.Data[num].Charactor);
		CM.CharacterFaceChange(StageText.Data[num].Charactor);
		CM.CharaSpotOn(StageText.Data[num].Charactor);
		TextLabel.text = StageText.Data[num].Text;
	}
	
	private void StageClear () {
	}
	
	//腕のボタンタップ処理
	private void GingerArmToggle(int num){
		// Swaps the arm sprite at num for the one at num + 2; index 0 advances clear_cnt only from
		// 3 and index 1 only from 2, so the right arm must come before the left.
		if(num == 0){
			GingerArm_sprt[num].gameObject.SetActive(false);
			GingerArm_sprt[num + 2].gameObject.SetActive(true);
			if(clear_cnt == 3)clear_cnt++;
		}else if(num == 1){
			GingerArm_sprt[num].gameObject.SetActive(false);
			GingerArm_sprt[num + 2].gameObject.SetActive(true);
			arm_right = true;
			if(clear_cnt == 2)clear_cnt++;
		}
	}

	//足のタップ処理
	private void GingerFootToggle(int num){
		// A tapped foot drops to y -45 and is flipped with a y scale of -1; the right foot keeps
		// its x scale of -1. Its collider is disabled so it counts once per round.
		Vector3 lf = new Vector3(LeftFoot_defpos.x, - 45f, LeftFoot_defpos.z);
		Vector3 rf = new Vector3(RightFoot_defpos.x, - 45f, RightFoot_defpos.z);
		if(num == 0){
			GingerFoot_sprt[num].transform.localPosition = lf;
			GingerFoot_sprt[num].transform.localScale = new Vector3(1f,-1f,1f);
			GingerFoot_sprt[num].collider.enabled = false;
			if(clear_cnt == 0) clear_cnt++;
		}else if(num == 1){
			GingerFoot_sprt[num].transform.localPosition = rf;
			GingerFoot_sprt[num].transform.localScale = new Vector3(-1f,-1f,1f);
			GingerFoot_sprt[num].collider.enabled = false;
			if(clear_cnt == 1) clear_cnt++;
		}
	}
	
	//触った個数を調べる
	private void DollCheck () {

		Vector3 lf = new Vector3(LeftFoot_defpos.x, - 114f, LeftFoot_defpos.z);
		Vector3 rf = new Vector3(RightFoot_defpos.x, - 114f, RightFoot_defpos.z);
		
		// Success locks every foot and arm collider, changes arm sprite 2, shows Item1 and plays
		// entry 7.
		if(clear_cnt==4){
				
			for(int i = 0; i < 2; i++){
				GingerFoot_sprt[i].collider.enabled = false;
			}
			for(int i = 0; i < 4; i++){
				GingerArm_sprt[i].collider.enabled = false;
			}
			GingerArm_sprt[2].SetSprite("st10_gingercookie_arm_4");
			Item1.SetActive(true);
			StageTextProcessing(7);
			
		}else{
		
			// Wrong order: both counters reset and all parts return to y -114 with upright scale,
			// feet tappable and the original arm sprites shown, so the player can retry.
			clear_cnt = 0;
			tap_cnt = 0;
			
			GingerFoot_sprt[0].transform.localPosition = lf;
			GingerFoot_sprt[0].transform.localScale = new Vector3(1f,1f,1f);
			
			GingerFoot_sprt[1].transform.localPosition = rf;
			GingerFoot_sprt[1].transform.localScale = new Vector3(-1f,1f,1f);
			
			GingerFoot_sprt[0].collider.enabled = true;
			GingerFoot_sprt[1].collider.enabled = true;
			
			GingerArm_sprt[0].gameObject.SetActive(true);
			GingerArm_sprt[2].gameObject.SetActive(false);
			
			GingerArm_sprt[1].gameObject.SetActive(true);
			GingerArm_sprt[3].gameObject.SetActive(false);
			
		}
	}
	
	/*______________________________________________________________________
	
	~以下汎用性のあるオブジェクト操作の処理
	_______________________________________________________________________*/
	
	//だんだん消していくよ
	public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb) {
		float aTime = 0f;
		while (aTime < sec) {
			// Elapsed time grows at half the frame time, so the fade lasts about 2 × sec seconds;
			// with sec 1 the alpha falls from 1 to about 0 over roughly two seconds.
			aTime += Time.deltaTime / 2f;
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, 1-aTime/sec);
			yield return 0;
		}
		// The callback runs once after the loop, only if one was given.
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

			// Alpha rises as aTime/sec from 0 toward 1, also over about 2 × sec seconds.
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, aTime/sec);
			yield return 0;
		}
		if (cb != null) {
			cb();
		}
		yield return 0;
	}
	
	
	
}
