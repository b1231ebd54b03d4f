/*
 * Runs one stage of a tap-and-item puzzle: talking to characters, selecting inventory items and
 * acting on scene objects. Each item has an up/use flag pair. UseItem cycles the pair and
 * ItemUseFlgOff clears it. GimmicAction checks these pairs to decide whether a tap consumes the
 * selected item, as when the lit match burns the candle or the key opens the lock. While the unlit
 * match is selected, Update reads touch swipes every frame and lights the match after a left,
 * right, right sequence. Dialogue lines are read from StageText by index, and SerifuChange steps
 * through them in order.
 */
using UnityEngine;
using System;
using System.Collections;

public class ManagerSt12 : MonoBehaviour {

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
	/// Index of the next line SerifuChange shows; it is advanced after each line.
	/// </summary>
	int SerifuCnt;
	/// <summary>
	/// Set once Granny receives the sewing item, so that the next BackBtnAction clears the stage.
	/// </summary>
	bool clear_flg;

	/// <summary>
	/// Up means the item was selected once and use means it was selected twice. Several
	/// GimmicAction branches accept either flag as a sign that the item is held.
	/// </summary>
	bool MatchBox_useflg;
	bool MatchBox_upflg;
	bool Match_useflg;
	bool Match_upflg;
	bool Match1_useflg;
	bool Match1_upflg;
	bool key_useflg;
	bool key_upflg;
	bool sewing_useflg;
	bool sewing_upflg;

	/// <summary>
	/// Direction_Pos is the offset from Start_Pos at the latest touch move, and it is the only
	/// value SwipeCheck judges.
	/// </summary>
	public Vector2 Start_Pos;
	public Vector2 Direction_Pos;
	public Vector2 End_Pos;
	public Vector2 direction;
	public tk2dSprite Match_Miss;

	/// <summary>
	/// Stops the match box from being opened or taken again; a failed swipe clears it.
	/// </summary>
	bool item1_getflg;

	/// <summary>
	/// Progress through the left, right, right swipe sequence; a value of 3 lights the match.
	/// </summary>
	int swipe_cnt;

	public tk2dSprite Candle;
	public tk2dSprite Candle_Dummy;
	public tk2dSprite Melt;
	public tk2dSprite Melt_Dummy;

	/// <summary>
	/// Set when the candle has been lit, so later taps on it show the melted-candle line.
	/// </summary>
	bool candle_flg;

	public GameObject Item5;

	public tk2dSprite Kitchen02_TanaDoor02;

	public tk2dSprite Item3;

	public GameObject St12_Lock;

	/// <summary>
	/// True while the opened match box screen is shown, so that BackBtnAction returns to the closed
	/// view.
	/// </summary>
	bool match_up;

	// Use this for initialization
	void Start() {
		StartCoroutine ("_Start");
	}
	
	// Update is called once per frame
	void Update () {
		// Swipe detection runs only while the unlit match is selected.
		if (Match1_upflg || Match1_useflg) {
			Swipe();

			// Three correct swipes light the match. The unlit match and the match box are both
			// deselected and removed from view, item 2 is added and the lit match is shown.
			if(swipe_cnt == 3) {
				AudioController.Play("fire");
				IM.UseItemViewDisable("st12_match_1");
				Match1_upflg = false;
				Match1_useflg = false;
				IM.UseItemViewDisable("st12_match");
				MatchBox_upflg = false;
				MatchBox_useflg = false;
				BM.BackBtnOnMouseDown("st12_match");
				IM.ItemGet (2);
				BM.ItemUpScreen("st12_match_fire");
			}
		}
		else{
			return;
		}
	}

	IEnumerator _Start() {
		yield return new WaitForSeconds(1);
	}
	
	// セリフ切り替え処理
	public void SerifuChange() {
		// Looks one entry ahead. If the next entry's character is "End", the current line is the
		// last one, so the tap button is replaced by the close button. The entry after SerifuCnt
		// must exist.
		if (StageText.Data [SerifuCnt + 1].Charactor == "End") {
			StageTextProcessing (SerifuCnt);
			BtnTap.SetActive( false );
			UpScreenCloseBtn.SetActive( true );
		}
		else{
			StageTextProcessing (SerifuCnt);
		}
		SerifuCnt++;
	}

	/// <summary>
	/// For the named item, each call moves its pair from neither set, to up only, to both set, and
	/// back to neither. A name that matches no branch changes nothing.
	/// </summary>
	void UseItem(string SpriteName) {

		if (SpriteName == "st12_match") {
			if(!MatchBox_useflg && !MatchBox_upflg) {
				MatchBox_upflg = true;
			}
			else if(!MatchBox_useflg &&  MatchBox_upflg) {
				MatchBox_useflg = true;
			}
			else if( MatchBox_useflg &&  MatchBox_upflg) {
				MatchBox_useflg = false;
				MatchBox_upflg = false;
			}
		}

		if (SpriteName == "st12_match_fire") {
			if(!Match_useflg && !Match_upflg) {
				Match_upflg = true;
			}
			else if(!Match_useflg &&  Match_upflg) {
				Match_useflg = true;
			}
			else if( Match_useflg &&  Match_upflg) {
				Match_useflg = false;
				Match_upflg = false;
			}
		}

		if (SpriteName == "st10_key") {
			if(!key_useflg && !key_upflg) {
				key_upflg = true;
			}
			else if(!key_useflg &&  key_upflg) {
				key_useflg = true;
			}
			else if( key_useflg &&  key_upflg) {
				key_useflg = false;
				key_upflg = false;
			}
		}

		if (SpriteName == "st12_sewing") {
			if(!sewing_useflg && !sewing_upflg) {
				sewing_upflg = true;
			}
			else if(!sewing_useflg &&  sewing_upflg) {
				sewing_useflg = true;
			}
			else if( sewing_useflg &&  sewing_upflg) {
				sewing_useflg = false;
				sewing_upflg = false;
			}
		}

		if (SpriteName == "st12_match_1") {
			if(!Match1_useflg && !Match1_upflg) {
				Match1_upflg = true;
			}
			else if(!Match1_useflg &&  Match1_upflg) {
				Match1_useflg = true;
			}
			else if( Match1_useflg &&  Match1_upflg) {
				Match1_useflg = false;
				Match1_upflg = false;
			}
		}
	}

	// StageClear降りたときImageのuseflgをfalseに
	public void ItemUseFlgOff(string SpriteName) {
		if (SpriteName == "st12_match") {
			MatchBox_useflg = false;
			MatchBox_upflg = false;
		}
		
		if (SpriteName == "st12_match_fire") {
			Match_useflg = false;
			Match_upflg = false;
		}
		
		if (SpriteName == "st10_key") {
			key_useflg = false;
			key_upflg = false;
		}
		
		if (SpriteName == "st12_sewing") {
			sewing_useflg = false;
			sewing_upflg = false;
		}
		
		if (SpriteName == "st12_match_1") {
			Match1_useflg = false;
			Match1_upflg = false;
		}
	}

	/// <summary>
	/// Handles a tap on a named scene object. The branches are separate ifs, so one name can run
	/// more than one of them, as Item5 does.
	/// </summary>
	void GimmicAction(string GimmicName){

		if (GimmicName == "St12_Candle"){
			StageTextProcessing(5);
		}

		if (GimmicName == "Lotte_Stage"){
			BM.TextUp( "TextUp" );
			CM.CharaUpOn( StageText.Data[ 0 ].Charactor );
			StageTextProcessing(0);
			UpScreenCloseBtn.SetActive( true );
		}
		else if (GimmicName == "Peta_Stage"){
			BM.TextUp( "TextUp" );
			CM.CharaUpOn( StageText.Data[ 1 ].Charactor );
			StageTextProcessing(1);
			UpScreenCloseBtn.SetActive( true );
		}
		else if (GimmicName == "Granny_Stage"){
			if(sewing_upflg || sewing_useflg) {
				IM.UseItemViewDisable(string.Empty);
				sewing_upflg = false;
				sewing_useflg = false;
				BM.TextUp( "TextUp" );
				CM.CharaUpOn( StageText.Data[ 7 ].Charactor );
				StageTextProcessing(7);
				clear_flg = true;
				UpScreenCloseBtn.SetActive( true );
			}
			else{
				BM.TextUp( "TextUp" );
				CM.CharaUpOn( StageText.Data[ 2 ].Charactor );
				StageTextProcessing(2);
				UpScreenCloseBtn.SetActive( true );
			}
		}
		else if (GimmicName == "Lil_Stage"){
			BM.TextUp( "TextUp" );
			CM.CharaUpOn( StageText.Data[ 3 ].Charactor );
			StageTextProcessing(3);
			UpScreenCloseBtn.SetActive( true );
		}

		// Tapping the match box before it is taken opens it, and match_up lets BackBtnAction
		// return to the closed view.
		if (GimmicName == "Match" && !item1_getflg) {
			match_up = true;
			BM.BackBtnOnMouseDown("st12_match");
			BM.UpScreen("st12_matchopen");
			StageTextProcessing(9);
		}

		// Taking the match from the open box gives item 4 once, then returns to the closed box
		// screen.
		if(GimmicName == "MatchBox" && !item1_getflg) {
			item1_getflg = true;
			match_up = false;
			IM.ItemGet (4);
			BM.BackBtnOnMouseDown("st12_matchopen");
			BM.UpScreen("st12_match");
			AudioController.Stop("0sys_move_item");
		}

		if (GimmicName == "St12_Memo"){
			StageTextProcessing(4);
		}

		// With the lit match selected, the candle burns. The match is consumed, the candle sprites
		// and collider are turned off, the melted sprites are shown and Item5 is revealed.
		if (GimmicName == "Candle"){
			if(Match_upflg || Match_useflg) {
				AudioController.Play("fire");
				IM.UseItemViewDisable("st12_match_fire");
				Match_upflg = false;
				Match_useflg = false;
				Candle.renderer.enabled = false;
				Candle.collider.enabled = false;
				Candle_Dummy.renderer.enabled = false;
				Melt.renderer.enabled = true;
				Melt_Dummy.renderer.enabled = true;
				Item5.SetActive( true );
				candle_flg = true;
				StageTextProcessing(8);
			}
			else if(candle_flg) {
				StageTextProcessing(8);
			}
			else{
				StageTextProcessing(5);
			}
		}

		if (GimmicName == "Item1"){
			BM.ItemUpScreen("st12_match");
		}

		// Item5 is handled twice: this block turns off the dummy candle's collider, and the later
		// block leaves the candle screen and shows the key.
		if (GimmicName == "Item5"){
			Candle_Dummy.collider.enabled = false;
		}

		if (GimmicName == "St12_Lock"){
			// The lock opens only with the key selected. The key is consumed, and the cabinet door
			// becomes tappable in place of the lock.
			if(key_upflg || key_useflg) {
				IM.UseItemViewDisable("st10_key");
				key_upflg = false;
				key_useflg = false;
				Kitchen02_TanaDoor02.collider.enabled = true;
				St12_Lock.collider.enabled = false;
			}
		}

		if (GimmicName == "Kitchen02_TanaDoor02"){
			// Opening the door makes Item3 tappable and the door itself untappable.
			Item3.collider.enabled = true;
			Kitchen02_TanaDoor02.collider.enabled = false;
		}

		if (GimmicName == "Item3"){
			BM.ItemUpScreen( "st12_sewing" );
		}

		if (GimmicName == "Item5"){
			BM.BackBtnOnMouseDown("St12_Candle");
			BM.ItemUpScreen("st10_key");
		}

	}
	
	public void TapBtnAction() {
		
	}
	
	public  void BackBtnAction() {
		// match_up is cleared first, so a second back press does not repeat the return to the
		// closed box.
		if(match_up) {
			match_up = false;
			BM.BackBtnOnMouseDown("st12_matchopen");
			BM.UpScreen("st12_match");
			AudioController.Stop("0sys_move_item");
		}

		if(clear_flg){
			BM.StageClear();
		}
	}

	void UpScreenSerifu(string Name) {

	}

	/// <summary>
	/// Sets the speaker's name, face and spotlight from entry num and shows its text, turning each
	/// ¥n marker into a line break.
	/// </summary>
	void StageTextProcessing( int num ){
		CM.CharaNameChange( StageText.Data[ num ].Charactor );
		CM.CharacterFaceChange(StageText.Data[ num ].Charactor);
		CM.CharaSpotOn(StageText.Data[ num ].Charactor);
		TextLabel.text = StageText.Data[ num ].Text.Replace("¥n", "\n");
	}

	void StageClear() {

	}

	void Swipe() {
		// Only single-touch input counts. Each phase is recorded only if the touch ray hits a
		// collider tagged Touch; a phase over anything else is ignored.
		if (Input.touchCount == 1) {
			Touch t = Input.GetTouch (0);
			
			Ray ray = Camera.main.ScreenPointToRay(t.position);
			RaycastHit hit;

			if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {
				if(hit.collider.tag == "Touch") {
					switch (t.phase) {
					case TouchPhase.Began:
					{
						Start_Pos = t.position;
						// Because the offset is reset here, a touch that ends without moving
						// leaves it at zero, and SwipeCheck ignores it.
						Direction_Pos = new Vector2(0, 0);
					} break;
					case TouchPhase.Moved:
					{
						Direction_Pos = t.position - Start_Pos;
					} break;
					case TouchPhase.Ended:
					{
						End_Pos = t.position;
						
						SwipeCheck();
					} break;
					}
				}
			}
		}
	}

	void SwipeCheck() {
		// The larger axis of the offset picks the direction: (80, -20) is a right flick (3) and
		// (10, 60) is an up flick (1). Equal magnitudes, including zero, pick nothing.
		if( Mathf.Abs( Direction_Pos.y) < Mathf.Abs(Direction_Pos.x)){
			if(0 < Direction_Pos.x){
				//右方向へのフリック処理
				Debug.Log("Flick : Right");
				SwipeAction(3);
			}else{
				//左方向へのフリック処理
				
				Debug.Log("Flick : Left");
				SwipeAction(4);
			}
		}else if(Mathf.Abs(Direction_Pos.x) < Mathf.Abs(Direction_Pos.y)){
			if(0 < Direction_Pos.y){
				//上方向へのフリック処理
				
				Debug.Log("Flick : Up");
				SwipeAction(1);
			}else{
				//下方向へのフリック処理
				
				Debug.Log("Flick : Down");
				SwipeAction(2);
			}
		}
	}

	/// <summary>
	/// Accepts only left (4), then right (3), then right (3). Any other direction at any step
	/// resets the count, removes the unlit match from view, lets the box be taken again and fades
	/// Match_Miss. For example, left, right, up fails on the third swipe.
	/// </summary>
	void SwipeAction( int num ){

		if(swipe_cnt == 0 && num == 4) {
			swipe_cnt++;
			AudioController.Play("st12_match");
		}
		else if(swipe_cnt == 1 && num == 3) {
			swipe_cnt++;
			AudioController.Play("st12_match");
		}
		else if(swipe_cnt == 2 && num == 3) {
			swipe_cnt++;
			AudioController.Play("st12_match");
		}
		else{
			swipe_cnt = 0;
			IM.UseItemViewDisable("st12_match_1");
			Match1_upflg = false;
			Match1_useflg = false;
			item1_getflg = false;
			StartCoroutine( GoAlpha0( Match_Miss, 1.0f ) );
		}
	}
	
	/// <summary>
	/// Alpha is sec minus the elapsed time, so with sec 1 it falls from 1 to 0. Because deltaTime
	/// is halved, the fade takes about twice sec in real seconds.
	/// </summary>
	public IEnumerator GoAlpha0( tk2dSprite sprite, float sec ) {
		float aTime = 0;
		while (aTime < sec) {
			aTime += Time.deltaTime / 2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (sec-aTime));
			yield return 0;
		}
		yield return 0;
	}
	
	/// <summary>
	/// Alpha rises as elapsed time divided by sec, from 0 to 1, over about twice sec in real
	/// seconds. cb is called afterwards if it was given.
	/// </summary>
	public IEnumerator GoAlpha255( tk2dSprite sprite, float sec ,Action cb) {
		float aTime = 0;
		while (aTime < sec) {
			aTime += Time.deltaTime / 2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (aTime/sec));
			yield return 0;
		}
		if(cb != null) {
			cb();
		}
		yield return 0;
	}
}
