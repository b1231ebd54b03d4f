/*
 * Runs the navigation, close-up views, item slots, menu and small puzzles of one stage scene. Each
 * frame, Update raycasts the first touch, or a mouse click when there are no touches, and runs
 * handlers chosen by the hit object's name. Room moves write a state index into StageStat.Stage,
 * read it back into StagetState, and call StageMove, which swaps the old and new backgrounds
 * around the center point taken from BgDummy. FloorNum and StagetState together decide which moves
 * are allowed and which of the three arrow buttons are shown. Close-ups record one name in
 * UpScreenNameString, so only one can be open at a time, and the back handlers clear it. Awake
 * must run before Start, because StageSetUp and ActiveFalse use the references and positions it
 * caches.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BtnManager : MonoBehaviour {

	private GameObject Manager;								// Mangerゲームオブジェクトを入れておく変数
	private GameObject ItemManager;							//ItemManagerオブジェクトを所得するゲームオブジェクト
	private GameObject Door;								// Doorゲームオブジェクトを入れておく変数
	private UICamera UiCamera;								// UiCameraコンポーネントを入れておく変数
	/// <summary>
	/// Slots 0–11 hold Bg01–Bg12 and slot 12 holds BgDummy. StagetState and PrevStageState are used
	/// directly as indices here, so every state value set through StageStat must stay within 0–12.
	/// </summary>
	private GameObject[] StageSet = new GameObject[13];		// ステージ背景オブジェクトの格納

	public string subject;									// 理科か算数かを格納する
	public string email = "None";							// Twitterを呼び出すための載せメールアドレス格納
	private string StorURL;									// twitterのURLを格納
	public GameObject ReviewPopUpObj;						// レビュー下さい的なものを呼び出す変数

	private int ReviewDispNum;								// レビュー呼び出すかどうかのフラグ変数

	/// <summary>
	/// Local copy of the StageStat state. It is re-read after every SetStageState call so that
	/// StageMove sees the new index.
	/// </summary>
	public int StagetState;									// Stageの状態を入れる変数
	/// <summary>
	/// State captured before a move and passed to StageMove, so that background can be moved out of
	/// the center.
	/// </summary>
	public int PrevStageState;								// 前のStateを取得するため

	/// <summary>
	/// Values 1–4 all route to SingleItemSelect in UseItemFrame. Any other value routes to
	/// MultipleItemSelect. Awake sets it to 1.
	/// </summary>
	private int ItemSelectMode;								// アイテムの使用モードを切り替える（一つだすか複数だすか）
	/// <summary>
	/// Local position of BgDummy. It is the spot where the current background, close-up objects,
	/// the menu and the clear button are placed.
	/// </summary>
	private Vector3 TempCenterPos;							// 画面の中央位置を記録しておく変数

	/// <summary>
	/// Name of the object currently shown close-up. UpScreen, TextUp and ItemUpScreen only act
	/// while it equals string.Empty. It is reset only when the back handlers find a Gimmic child
	/// with the same name.
	/// </summary>
	public string UpScreenNameString;						// Upscreenの処理のStringを受け渡しする
	/// <summary>
	/// Frame sprites of the four item slots, indexed 0–3. Callers pass 1-based slot numbers 1–4, so
	/// code reads index ItemFrame - 1.
	/// </summary>
	private tk2dSprite[] ItemUseFocus = new tk2dSprite[4];	// 土台のスプライトを記録しておく変数
	private tk2dSprite[] UseItemSprite = new tk2dSprite[4];	// itemの安紫を変更するために記録しておく変数

	private tk2dSprite BgNameSprite;						//画面の右下に使われているスプライトの名称が入っているスプライトのこと
	/// <summary>
	/// While true, the room-move methods skip their state change. Nothing in this class assigns it.
	/// </summary>
	private bool ScaleUp;									//upScreen状態になると相対的にアイテムのスケールを最初まで戻す
	private bool NumberInput;								//itemを一気に4つ使用されないためのフラグ変数
	/// <summary>
	/// Per-slot selection state used by SingleItemSelect. Push means the slot is selected; Push
	/// plus ItemUp means its item close-up is open.
	/// </summary>
	private bool[] ItemPush = new bool[4];					//チェックを外しても扱ったオブジェクトが別でも同じ処理をしているのを回避するためのブール型。
	private bool[] ItemUp = new bool[4];					//Push同様
	private bool GoBtnPush;									//Push同様

	private bool slide_on_flag = false;						// スライド可能か制御するフラグ

	/// <summary>
	/// MenuOff checks this and the next two flags, and keeps all arrows hidden while any of them is
	/// true. BackBtnOnMouseDown clears all three.
	/// </summary>
	private bool UpscreenOn_flg = false;				//Upscreenがオープンしているかしていないか。メニューで制御する。
	private bool ItemscreenOn_flg = false;				//ItemUpScreenがオープンしているかしていないか。メニューで制御する。
	private bool TextscreenOn_flg = false;				//TextUpScreenがオープンしているかしていないか。メニューで制御する。

	/// <summary>
	/// Index 0 is BtnLeft, 1 is BtnRight and 2 is BtnIn, as found in Awake. Every show and hide
	/// rule below relies on this order.
	/// </summary>
	private UISprite[] UiBtn = new UISprite[3];			//合計３つあるパネルボタン、anchor配置のままするべきだったorz
	private ItemManager IM;									//itemの取得処理や、itemscreenの処理などを行うスクリプト
	private GameObject UpscreenCloseBtn;					//Upscreenのクローズを行うオブジェクト
	/// <summary>
	/// Name handed to BackBtnOnMouseDown when UpscreenCloseBtn is hit. It is set by UpScreen,
	/// TextUp and ItemUpScreen.
	/// </summary>
	private string BackBtnStr;								//どのオブジェクトが押されたかを受け渡しするためのstring
	private CharacterManager CM;							//Characterの管理を行う
	private GameObject ClearObj;
	private GameObject[] KitchenTanaObj = new GameObject[2];				//Kitchen2の三段目の扉

	private GameObject stage_gimmic;						//Stage上に設置されたオブジェクトの数を取得するためのオブジェクト取得
	private GameObject[] stage_gimmic_obj;					//Stageに設置されたオブジェクトを取得する配列
	private Vector3[] StagePos;								//Stage背景の位置を取得する
	/// <summary>
	/// Starting world positions of the Gimmic children, with the same index as stage_gimmic_obj.
	/// The back handlers use them to return a close-up object to its place.
	/// </summary>
	private Vector3[] gimmic_pos;							//オブジェクトの位置を取得する
	private int child_num;									//オブジェクトの数を表示する、foreachを使うのを極力避けたい




	/// <summary>
	/// Number parsed from the loaded scene name in Awake. It picks the start room in StageSetUp and
	/// decides whether BtnIn is hidden in ActiveFalse.
	/// </summary>
	private int StageNum;									//何面にいるか表示
	/// <summary>
	/// Area code that selects which branch each move method takes. Values 0–5 appear in the
	/// branches and are set by the move methods themselves.
	/// </summary>
	private int FloorNum;									//何階にいるか表示

	private AdManager AM;
	private GameObject Menu;								// メニュー画面を抜くために必要
	private tk2dSprite MenuBtn;								// メニューのON/OFFを使用する
	private GameObject MenuCloseBtn;						// メニューを閉じるのに必要

	private GameObject BtnClose;
	private tk2dSprite StageNumSprite;						//何面にいるか取得するやつ
	private tk2dSprite StageNameSprite;						//何階にいるのか取得するやつ
	private UILabel TextLabel;								//文字を変えることが出来る
	public GameObject BtnTapObj;							//画面をＵＰしたときに背景が反応するとまずいので入れた
	public GameObject TextCloseBtn;							//最初に見せるUIオブジェクト

	/// <summary>
	/// Its Data entries are read by fixed index in UpScreenGimmic, up to index 14, so the asset
	/// needs at least 15 entries.
	/// </summary>
	[SerializeField]private TextList GimmicText;			//ギミックについて文章を格納したSOよ


	//四面ギミック用

	private GameObject BottomToolBar;	
		
	//五面ギミック用

	private GameObject TikaShelfDoorObj;
	/// <summary>
	/// True once the shelf door has finished sliding open. It flips only in the tween's completion
	/// callback.
	/// </summary>
	private bool TikaShelfDoorFlg;

	private GameObject PillowObj;
	private bool PillowFlg;



	//八面ギミック
	private GameObject BarrelFutaUpObj;
	private GameObject SyokoBookUpObj;
	private GameObject SyokoBookPageObj;
	private GameObject Clear_BtnObj;

	//15面ギミック
	private GameObject Forest01_Obj01;
	private GameObject Forest01_Obj02;
	private GameObject Forest01_Obj03;
	private GameObject Forest02_Obj01;
	private GameObject Forest02_Obj02;
	private GameObject Forest02_Obj03;

	//17面ギミック
	private tk2dSprite TanaDoor01;
	private tk2dSprite TanaDoor02;
	private tk2dSprite TanaDoor03;
	/// <summary>
	/// Open state of each Kitchen02 shelf door. The Tana door actions flip it and pick the matching
	/// sprite.
	/// </summary>
	private bool TanaDoor01_openflg = false;
	private bool TanaDoor02_openflg = false;
	private bool TanaDoor03_openflg = false;
	
	/// <summary>
	/// Set when a black-shelf close-up opens. The next BackBtnOnMouseDown clears it and reopens the
	/// ChildRoom01_Shelf view instead of returning to the room.
	/// </summary>
	public bool tana01_opflg = false;
	public bool tana02_opflg = false;


	/// <summary>
	/// Which of the three Forest01 objects is visible (0, 1 or 2). Forest02_Area works the same way
	/// for the Forest02 objects.
	/// </summary>
	private int Forest01_Area;
	private int Forest02_Area;


	// Use this for initialization
	void Awake () {
		// Every reference is looked up by name. GameObject.Find returns null for a missing or
		// inactive object, and the chained GetComponent or later use then throws, so each of these
		// names must be present and active in every scene that uses this script.
		AM = GameObject.Find("Ad").GetComponent<AdManager>();						//Admanager呼び出し
		// Drops the first two characters of the scene name and parses the rest. For example, a
		// name "xx12" gives 12. A tail that is not a number throws FormatException.
		StageNum = int.Parse (Application.loadedLevelName.Substring (2));			//ステージ番号の取得
		Manager = GameObject.Find ("Manager");										// マネージャーオブジェクトを所得する
		ItemManager = GameObject.Find ("ItemManager");								//ItemManagerオブジェクトを所得する
		IM =  GameObject.Find("ItemManager").GetComponent<ItemManager>();			//ItemManagerコンポーネントを取得する
		Door = GameObject.Find ("Door");											// ドアオブジェクトを所得する
		CM = GameObject.Find("CharacterManager").GetComponent<CharacterManager>();	//CharacterManagerコンポーネントを呼び出す
		StageSet[0] = GameObject.Find("Bg01");										//Bg01を所得する
		StageSet[1] = GameObject.Find("Bg02");										//Bg02を所得する
		StageSet[2] = GameObject.Find("Bg03");										//Bg03を所得する
		StageSet[3] = GameObject.Find("Bg04");										//Bg04を所得する
		StageSet[4] = GameObject.Find("Bg05");										//Bg05を所得する
		StageSet[5] = GameObject.Find("Bg06");										//Bg06を所得する
		StageSet[6] = GameObject.Find("Bg07");										//Bg07を所得する
		StageSet[7] = GameObject.Find("Bg08");										//Bg08を所得する
		StageSet[8] = GameObject.Find("Bg09");										//Bg09を所得する
		StageSet[9] = GameObject.Find("Bg10");										//Bg10を所得する
		StageSet[10] = GameObject.Find("Bg11");										//Bg11を所得する
		StageSet[11] = GameObject.Find("Bg12");										//Bg12を所得する
		StageSet[12] = GameObject.Find("BgDummy");									//BgDummyを所得する
		UiCamera = GameObject.Find ("UI Camera").GetComponent<UICamera>();			// UI Cameraコンポーネントを所得する
		stage_gimmic = GameObject.Find ("Gimmic");									// Stageギミックオブジェクトを所得する
		UpscreenCloseBtn = GameObject.Find ("UpscreenCloseBtn");					// アップしたときの戻るボタンオブジェクトを所得する
		MenuCloseBtn = GameObject.Find ("btn_close");								// メニュー画面の閉じボタン
		UiBtn [0] = GameObject.Find ("BtnLeft").GetComponent<UISprite> ();
		UiBtn [1] = GameObject.Find ("BtnRight").GetComponent<UISprite> ();
		UiBtn [2] = GameObject.Find ("BtnIn").GetComponent<UISprite> ();

		// Caches each child of Gimmic with its start position. Update compares hit names against
		// these children, and the back handlers restore them.
		child_num = stage_gimmic.transform.childCount;
		stage_gimmic_obj = new GameObject[child_num];
		gimmic_pos = new Vector3[child_num];
		for (int i = 0; i < child_num; i++) {
			stage_gimmic_obj [i] = stage_gimmic.transform.GetChild (i).gameObject;
			gimmic_pos [i] = stage_gimmic_obj [i].transform.position;
		}
		StagePos = new Vector3[StageSet.Length];									// ステージの配列座標を所得する
		for (int j = 0; j < StageSet.Length; j++) {
			StagePos [j] = StageSet [j].transform.localPosition;
		}
		// The dummy background's position becomes the center slot. StageSetUp later hides BgDummy
		// itself.
		TempCenterPos = StageSet [12].transform.localPosition;


		ItemSelectMode = 1;																// アイテムの複数選択処理を１つだけ選択できるように設定する
		// Resets the shared state to 0 at scene load, so the scene starts at Bg01 whatever a
		// previous scene left.
		StageStat.Stage.SetStageState(0);												// 今自分がいる床の位置情報を調べる
		StagetState = StageStat.Stage.GetStageState();

		// Slot objects are named UseItemBox1–4 and UseItem1–4, so array index i matches name
		// number i + 1.
		for (int i = 0; i < ItemUseFocus.Length; i++) {									// tk2dSprite型配列にItemUseFocusを格納する
			ItemUseFocus [i] = GameObject.Find ("UseItemBox" + (i + 1)).GetComponent<tk2dSprite> ();
			UseItemSprite[i] = GameObject.Find("UseItem" + (i + 1)).GetComponent<tk2dSprite>();
		}

		Menu =  GameObject.Find("Menu");
		MenuBtn =  GameObject.Find("BtnMenu").GetComponent<tk2dSprite>();
		BtnClose =  GameObject.Find("btn_close");
		StageNameSprite = GameObject.Find ("StageName").GetComponent<tk2dSprite> ();
		StageNumSprite = GameObject.Find ("MenuStNum").GetComponent<tk2dSprite> ();

		// Selects the sprite named from the stage number. For example, StageNum 3 gives "n_3".
		StageNumSprite.SetSprite("n_"+StageNum);
		TextLabel = GameObject.Find ("Text").GetComponent<UILabel> ();

		//以下はステージギミック毎の定義

		BtnTapObj = GameObject.Find("BtnTap");
		TextCloseBtn = GameObject.Find ("TextCloseBtn");
		ClearObj = GameObject.Find ("ClearObj");

		KitchenTanaObj[0] = GameObject.Find ("DoorLeftClose");
		KitchenTanaObj[1] = GameObject.Find ("DoorLeftOpen");

		TikaShelfDoorObj = GameObject.Find ("TikaShelfDoor");
		PillowObj = GameObject.Find ("Pillow");
		BarrelFutaUpObj = GameObject.Find ("BarrelFutaUp");
		SyokoBookUpObj = GameObject.Find ("SyokoBookUp");
		SyokoBookPageObj = GameObject.Find ("SyokoBookPage");
		Clear_BtnObj = GameObject.Find ("Clear_Btn");

		// Transform.Find also finds inactive children, unlike GameObject.Find, so these forest
		// objects are found even when hidden.
		Forest01_Obj01 = StageSet[0].transform.Find("Forest01_Obj01").gameObject;
		Forest01_Obj02 = StageSet[0].transform.Find("Forest01_Obj02").gameObject;
		Forest01_Obj03 = StageSet[0].transform.Find("Forest01_Obj03").gameObject;
		Forest02_Obj01 = StageSet[2].transform.Find("Forest02_Obj01").gameObject;
		Forest02_Obj02 = StageSet[2].transform.Find("Forest02_Obj02").gameObject;
		Forest02_Obj03 = StageSet[2].transform.Find("Forest02_Obj03").gameObject;

		TanaDoor01 = GameObject.Find("Kitchen02_TanaDoor01").GetComponent<tk2dSprite>();
		TanaDoor02 = GameObject.Find("Kitchen02_TanaDoor02").GetComponent<tk2dSprite>();
		TanaDoor03 = GameObject.Find("Kitchen02_TanaDoor03").GetComponent<tk2dSprite>();

		// The tool bar reference is the UI Root object, so MenuOn deactivates that whole object.
		BottomToolBar = GameObject.Find("UI Root");

	}


	/// <summary>
	/// Places the starting background first. The Invoke then defers ActiveFalse to a later frame,
	/// so the objects it deactivates are still active for the rest of this frame.
	/// </summary>
	void Start(){

		StageSetUp ();
		Invoke ("ActiveFalse", 0.001f);
	}


	/// <summary>
	/// Each check below is a separate if and none returns early, so one hit can fire several
	/// handlers. UpScreenGimmic always runs last for the hit name.
	/// </summary>
	void Update () {
		if (Input.touchCount != 0) {
			// Only the start of the first touch counts, so holding or dragging a finger does
			// nothing further.
			if( Input.GetTouch(0).phase == TouchPhase.Began ){
					Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch (0).position);
					RaycastHit hit;
					if( Physics.Raycast(ray, out hit, Mathf.Infinity)){
						Debug.Log("Hit.transform.name =" + hit.transform.name);

						// A hit on any Gimmic child opens it close-up. UpScreen itself ignores the
						// hit while another close-up is open.
						for (int i = 0; i < child_num; i++) {
							if (hit.transform.name == stage_gimmic_obj [i].name) {
								UpScreen (hit.transform.name);
							}
						}

						//on UP iteScreen

						if (hit.transform.name.Length >= 5) {
							if (hit.transform.name.Substring(0, 4) == "Item") {
								int NUM = int.Parse (hit.transform.name.Substring (4));
								ItemManager.SendMessage ("ItemGet", NUM);
							}
						}

						if (hit.transform.name == "BtnLeft") {
							LeftMove ();
						}
						if (hit.transform.name == "BtnRight") {
							RightMove ();
						}
						if (hit.transform.name == "BtnIn") {
							CenterMove ();
						}
						if (hit.transform.name == "btn_house_in") {
							HouseIn ();
						}
						if (hit.transform.name == "btn_house_out") {
							HouseOut ();
						}
						if (hit.transform.name == "btn_stair") {
							Stair ();
						}
						if (hit.transform.name == "btn_under") {
							Under ();
						}
						if (hit.transform.name == "BtnMenu") {
							MenuOn ();
						}
						if (hit.transform.name == "btn_close") {
							MenuOff ();
						}

						// Closes whichever close-up was recorded in BackBtnStr when it opened.
						if (hit.transform.name == "UpscreenCloseBtn") {
							BackBtnOnMouseDown (BackBtnStr);
						}
						if (hit.transform.name == "BtnTap") {
						}
						if(hit.transform.name == "btn_clear"){
							Clear_Btn();
						}

						//シフト台所の地下室への移動
						if(hit.transform.name == "SyokoTika"){
							DownMove();
						}
						//タイルへの移動
						if(hit.transform.name == "TikaKaidan"){
							UpMove();
						}

						//外へ通じるドア
						if(hit.transform.name == "HallDoor"){
							GetOut();
						}
						//四段目のギミック

						if(hit.transform.name == "Kitchen02_TanaDoor01"){
							TanaDoor01Action();
						}
						if(hit.transform.name == "Kitchen02_TanaDoor02"){
							TanaDoor02Action();
						}
						if(hit.transform.name == "Kitchen02_TanaDoor03"){
							TanaDoor03Action();
						}
						if(hit.transform.name == "DoorLeftClose"){
							KitchenDoorAction(1);
						}
						if(hit.transform.name == "DoorLeftOpen"){
							KitchenDoorAction(2);
						}

						//五段目のギミック

						if(hit.transform.name == "TikaShelfDoor"){
							TikaShelfDoorAction();
						}
						if(hit.transform.name == "Pillow"){
							PillowAction();
						}

						if(hit.transform.name == "BarrelFutaUp"){
							BarrelFutaUpObj.SetActive(false);
						}
						if (hit.transform.name == "SyokoBookUp") {
							StartCoroutine (SyokoBookPageAction ());
						}
						//意味なし
						if(hit.transform.name == "BookBtn_Left")
						{
							AudioController.Play("ページめくる");
						}
						
						if(hit.transform.name == "BookBtn_Right")
						{
							AudioController.Play("ページめくる");
						}
						
						if(hit.transform.name == "btn_forest")
						{
							St15_Forest ();
						}

						
						// Called for every hit, whether or not it matches a case there, so Manager
						// receives GimmicAction for each tapped name.
						UpScreenGimmic(hit.transform.name);

					}
			}
		}
		else if(Input.GetMouseButtonDown(0)){
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
				Debug.Log("Hit.transform.name =" + hit.transform.name);

				for (int i = 0; i < child_num; i++) {
					if (hit.transform.name == stage_gimmic_obj [i].name) {
						UpScreen (hit.transform.name);
					}
				}
				
				//on UP iteScreen
				
				if (hit.transform.name.Length >= 5) {
					if (hit.transform.name.Substring (0, 4) == "Item") {
						int NUM = int.Parse (hit.transform.name.Substring (4));
						ItemManager.SendMessage ("ItemGet", NUM);
					}
				}
				
				if (hit.transform.name == "BtnLeft") {
					LeftMove ();
				}
				if (hit.transform.name == "BtnRight") {
					RightMove ();
				}
				if (hit.transform.name == "BtnIn") {
					CenterMove ();
				}
				if (hit.transform.name == "btn_house_in") {
					HouseIn ();
				}
				if (hit.transform.name == "btn_house_out") {
					HouseOut ();
				}
				if (hit.transform.name == "btn_stair") {
					Stair ();
				}
				if (hit.transform.name == "btn_under") {
					Under ();
				}
				if (hit.transform.name == "BtnMenu") {
					MenuOn ();
				}
				if (hit.transform.name == "btn_close") {
					MenuOff ();
				}

				if (hit.transform.name == "UpscreenCloseBtn") {
					BackBtnOnMouseDown (BackBtnStr);
				}
				if (hit.transform.name == "BtnTap") {
				}
				if(hit.transform.name == "btn_clear"){
					Clear_Btn();
				}
				
				//シフト台所の地下室への移動
				if(hit.transform.name == "SyokoTika"){
					DownMove();
				}
				//タイルへの移動
				if(hit.transform.name == "TikaKaidan"){
					UpMove();
				}
				
				//外へ通じるドア
				if(hit.transform.name == "HallDoor"){
					GetOut();
				}
				//四段目のギミック
				
				if(hit.transform.name == "Kitchen02_TanaDoor01"){
					TanaDoor01Action();
				}
				if(hit.transform.name == "Kitchen02_TanaDoor02"){
					TanaDoor02Action();
				}
				if(hit.transform.name == "Kitchen02_TanaDoor03"){
					TanaDoor03Action();
				}
				if(hit.transform.name == "DoorLeftClose"){
					KitchenDoorAction(1);
				}
				if(hit.transform.name == "DoorLeftOpen"){
					KitchenDoorAction(2);
				}
				
				//五段目のギミック
				
				if(hit.transform.name == "TikaShelfDoor"){
					TikaShelfDoorAction();
				}
				if(hit.transform.name == "Pillow"){
					PillowAction();
				}
				
				if(hit.transform.name == "BarrelFutaUp"){
					BarrelFutaUpObj.SetActive(false);
				}
				if (hit.transform.name == "SyokoBookUp") {
					StartCoroutine (SyokoBookPageAction ());
				}
				//意味なし
				if(hit.transform.name == "BookBtn_Left")
				{
					AudioController.Play("ページめくる");
				}
				
				if(hit.transform.name == "BookBtn_Right")
				{
					AudioController.Play("ページめくる");
				}
				
				if(hit.transform.name == "btn_forest")
				{
					St15_Forest ();
				}
				
				
				UpScreenGimmic(hit.transform.name);
				
			}
		}

	}


	/// <summary>
	/// Disables the book's collider for 0.2 s while the page sprite is drawn, so a second tap
	/// cannot restart the effect mid-way.
	/// </summary>
	IEnumerator SyokoBookPageAction(){
		AudioController.Play ("ページめくる");
		SyokoBookUpObj.collider.enabled = false;
		SyokoBookPageObj.renderer.enabled = true;
		yield return new WaitForSeconds(0.2f);
		SyokoBookUpObj.collider.enabled = true;
		SyokoBookPageObj.renderer.enabled = false;

	}



	/// <summary>
	/// Toggles the pillow 80 units up or down over 0.5 s from its current position. For example, y
	/// = 10 tweens to 90. The collider is off during the tween, and the flag flips only on
	/// completion, so rapid taps cannot stack moves.
	/// </summary>
	void PillowAction(){
		if (!PillowFlg) {
						PillowObj.collider.enabled  = false;
						Go.to (PillowObj.transform, 0.5f, new GoTweenConfig ().localPosition (new Vector3 (PillowObj.transform.localPosition.x, PillowObj.transform.localPosition.y + 80, PillowObj.transform.localPosition.z), false).onComplete ((c) => {
								PillowObj.collider.enabled = true;
								PillowFlg = true;
						}));

		} else if (PillowFlg) {
						PillowObj.collider.enabled  = false;
						Go.to (PillowObj.transform, 0.5f, new GoTweenConfig ().localPosition (new Vector3 (PillowObj.transform.localPosition.x, PillowObj.transform.localPosition.y - 80, PillowObj.transform.localPosition.z), false).onComplete ((c) => {
								PillowObj.collider.enabled = true;
								PillowFlg = false;
						}));
		}
	}


	/// <summary>
	/// Same guarded toggle as PillowAction, but slides the door 100 units along x and plays an open
	/// or close sound.
	/// </summary>
	void TikaShelfDoorAction(){
		if (!TikaShelfDoorFlg) {
						AudioController.Play("戸棚開ける");
						TikaShelfDoorObj.collider.enabled = false;
						Go.to (TikaShelfDoorObj.transform, 0.5f, new GoTweenConfig ().localPosition (new Vector3 (TikaShelfDoorObj.transform.localPosition.x + 100, TikaShelfDoorObj.transform.localPosition.y, TikaShelfDoorObj.transform.localPosition.z), false).onComplete ((c) => {
								TikaShelfDoorObj.collider.enabled = true;
								TikaShelfDoorFlg = true;
						}));
		} else if (TikaShelfDoorFlg) {
						AudioController.Play("戸棚閉める");
						TikaShelfDoorObj.collider.enabled = false;
						Go.to (TikaShelfDoorObj.transform, 0.5f, new GoTweenConfig ().localPosition (new Vector3 (TikaShelfDoorObj.transform.localPosition.x - 100, TikaShelfDoorObj.transform.localPosition.y, TikaShelfDoorObj.transform.localPosition.z), false).onComplete ((c) => {
								TikaShelfDoorObj.collider.enabled = true;
								TikaShelfDoorFlg = false;
						}));
		}
	}

	/// <summary>
	/// 1 swaps the closed door for the open one and 2 swaps back. Any other value does nothing.
	/// </summary>
	void KitchenDoorAction(int Num){
		switch(Num){
			case 1:
			AudioController.Play("箱がや戸棚の空いた音");
				KitchenTanaObj[0].SetActive(false);
				KitchenTanaObj[1].SetActive(true);
				break;
			case 2:
			AudioController.Play("箱がや戸棚の空いた音");
				KitchenTanaObj[0].SetActive(true);
				KitchenTanaObj[1].SetActive(false);
				break;

		}
	}


	/// <summary>
	/// aTime grows by half the frame time, so the loop lasts about 2 × sec seconds. Alpha is sec −
	/// aTime; with sec = 1 it falls from about 1 to 0 over about 2 s. The callback runs once the
	/// loop ends.
	/// </summary>
	public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, Action cb) {
		float aTime = 0;
		while(aTime < sec) {
			aTime += Time.deltaTime/2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sec - aTime);
			yield return 0;
		}
		if (cb != null) cb();
		yield return 0;
	}
	
	/// <summary>
	/// Alpha is aTime / sec, rising from near 0 to 1 over about 2 × sec seconds, again because only
	/// half of deltaTime is added per frame.
	/// </summary>
	public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, Action cb) {
		float aTime = 0;
		while(aTime < sec) {
			aTime += Time.deltaTime/2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
			yield return 0;
		}
		if (cb != null) cb();
		yield return 0;
	}

	void ScaleUpStat(bool stat){
	}

	/// <summary>
	/// The sound plays before any check, so it plays even when no move happens. On FloorNum 0, the
	/// view stays in state 0 and the three Forest01 objects cycle 0→2→1→0. On FloorNum 3, states
	/// step 6→5→4→7→8 with arrow and name updates.
	/// </summary>
	public void RightMove(){
		AudioController.Play("0sys_move_item");
		if (FloorNum == 0) {
								if (!ScaleUp) {
								
										PrevStageState = StageStat.Stage.GetStageState ();

										// Only the visible forest object changes here. The
										// background does not move.
										if (StagetState == 0) {
												if(Forest01_Area == 0){
													Forest01_Area = 2;
													Forest01_Obj01.SetActive(false);
													Forest01_Obj03.SetActive(true);

												}else if(Forest01_Area == 1){
													Forest01_Area = 0;
													Forest01_Obj02.SetActive(false);
													Forest01_Obj01.SetActive(true);

												}else if(Forest01_Area == 2){
													Forest01_Area = 1;
													Forest01_Obj03.SetActive(false);
													Forest01_Obj02.SetActive(true);
												}
												
										}
								}
						} else if (FloorNum == 1) {
								if (!ScaleUp) {
								
										PrevStageState = StageStat.Stage.GetStageState ();

										// Entering state 2 from the right starts at area 2,
										// showing Obj03. Within state 2, areas step 2→1→0, and
										// area 0 leads back to state 1.
										if (StagetState == 1) {
												StageStat.Stage.SetStageState (2);
												StagetState = StageStat.Stage.GetStageState ();
												StageMove (PrevStageState);
												Forest02_Obj01.SetActive(false);
												Forest02_Obj03.SetActive(true);
												Forest02_Area = 2;
										} else if (StagetState == 2) {
												if(Forest02_Area == 0){
													StageStat.Stage.SetStageState (1);
													StagetState = StageStat.Stage.GetStageState ();
													StageMove (PrevStageState);
													
												}else if(Forest02_Area == 1){
													Forest02_Area = 0;
													Forest02_Obj02.SetActive(false);
													Forest02_Obj01.SetActive(true);
													
												}else if(Forest02_Area == 2){
													Forest02_Area = 1;
													Forest02_Obj03.SetActive(false);
													Forest02_Obj02.SetActive(true);
												}												
										}
								}
				

						} else if (FloorNum == 3) {
								if (!ScaleUp) {
								
										PrevStageState = StageStat.Stage.GetStageState ();
										// At state 8 no branch matches. The state is unchanged, so
										// StageMove gets the same index twice and just re-centers
										// the current background.
										if (StagetState == 6) {
												StageStat.Stage.SetStageState (5);
												MyException.Enable (UiBtn [0]);
												StageNameSprite.SetSprite ("room_kitchen");
										} else if (StagetState == 5) {
												MyException.Enable (UiBtn [2]);
												UiBtn [2].gameObject.SetActive (true);
												StageStat.Stage.SetStageState (4);
												StageNameSprite.SetSprite ("room_stairs");
										} else if (StagetState == 4) {
												// BtnIn is available only in state 4, so it is
												// enabled when arriving there and hidden again when
												// leaving.
												MyException.Disable (UiBtn [2]);
												UiBtn [2].gameObject.SetActive (false);
												StageStat.Stage.SetStageState (7);
												StageNameSprite.SetSprite ("room_livingroom");
										} else if (StagetState == 7) {
												StageStat.Stage.SetStageState (8);
												MyException.Disable (UiBtn [1]);
												StageNameSprite.SetSprite ("room_bath");
										}
												StagetState = StageStat.Stage.GetStageState ();
												StageMove (PrevStageState);
				
								}
				
						} else if (FloorNum == 4) {
				
								if (!ScaleUp) {
										PrevStageState = StageStat.Stage.GetStageState ();
										// Floor 4 has only two rooms. Right moves 9→10 and
										// disables the right arrow, since 10 is the end.
										if (StagetState == 9) {
												StageStat.Stage.SetStageState (10);
												MyException.Disable (UiBtn [1]);
												MyException.Enable (UiBtn [0]);
												StagetState = StageStat.Stage.GetStageState ();
												StageMove (PrevStageState);
												StageNameSprite.SetSprite ("room_childroom2");
										}
										
								}
				
						}
				}

	/// <summary>
	/// Mirror of RightMove. On FloorNum 0 the Forest01 objects cycle 0→1→2→0. On FloorNum 3 states
	/// step 8→7→4→5→6.
	/// </summary>
	public void LeftMove(){
		AudioController.Play("0sys_move_item");
			if (FloorNum == 0) {
						if (!ScaleUp) {
				
								PrevStageState = StageStat.Stage.GetStageState ();
				
								if (StagetState == 0) {
									if(Forest01_Area == 0){
										Forest01_Area = 1;
										Forest01_Obj01.SetActive(false);
										Forest01_Obj02.SetActive(true);
										
									}else if(Forest01_Area == 1){
										Forest01_Area = 2;
										Forest01_Obj02.SetActive(false);
										Forest01_Obj03.SetActive(true);
										
									}else if(Forest01_Area == 2){
										Forest01_Area = 0;
										Forest01_Obj03.SetActive(false);
										Forest01_Obj01.SetActive(true);
									}
								}
						}
				} else if (FloorNum == 1) {
						if (!ScaleUp) {
				
								PrevStageState = StageStat.Stage.GetStageState ();
				
								// Entering state 2 from the left shows Obj01. Within state 2,
								// areas step 0→1→2, and area 2 returns to state 1 with the area
								// reset to 0.
								if (StagetState == 1) {
										StageStat.Stage.SetStageState (2);
										StagetState = StageStat.Stage.GetStageState ();
										Forest02_Obj03.SetActive(false);
										Forest02_Obj01.SetActive(true);
										StageMove (PrevStageState);
								} else if (StagetState == 2) {
											if(Forest02_Area == 0){
											Forest02_Area = 1;
											Forest02_Obj01.SetActive(false);
											Forest02_Obj02.SetActive(true);
											
										}else if(Forest02_Area == 1){
											Forest02_Area = 2;
											Forest02_Obj02.SetActive(false);
											Forest02_Obj03.SetActive(true);
											
										}else if(Forest02_Area == 2){
											Forest02_Area = 0;
											StageStat.Stage.SetStageState (1);
											StagetState = StageStat.Stage.GetStageState ();
											StageMove (PrevStageState);
											Forest02_Obj01.SetActive(true);
											Forest02_Obj03.SetActive(false);
										}
								}
						}
		

				} else if (FloorNum == 3) {
						if (!ScaleUp) {
				
								PrevStageState = StageStat.Stage.GetStageState ();
								// As in RightMove, a state with no branch, here 6, leaves the
								// state unchanged and only re-centers the current background.
								if (StagetState == 8) {
										StageStat.Stage.SetStageState (7);
										MyException.Enable (UiBtn [1]);
										StageNameSprite.SetSprite ("room_livingroom");
								} else if (StagetState == 7) {
										MyException.Enable (UiBtn [2]);
										UiBtn [2].gameObject.SetActive (true);
										StageStat.Stage.SetStageState (4);
										StageNameSprite.SetSprite ("room_stairs");
								} else if (StagetState == 4) {
										MyException.Disable (UiBtn [2]);
										UiBtn [2].gameObject.SetActive (false);
										StageStat.Stage.SetStageState (5);
										StageNameSprite.SetSprite ("room_kitchen");
								} else if (StagetState == 5) {
										StageStat.Stage.SetStageState (6);
										MyException.Disable (UiBtn [0]);
										StageNameSprite.SetSprite ("room_kitchen2");
								}
										StagetState = StageStat.Stage.GetStageState ();
										StageMove (PrevStageState);
						}
		
				} else if (FloorNum == 4) {
						if (!ScaleUp) {
								PrevStageState = StageStat.Stage.GetStageState ();
								if (StagetState == 10) {
										StageStat.Stage.SetStageState (9);
										MyException.Disable (UiBtn [0]);
										MyException.Enable (UiBtn [1]);
										StagetState = StageStat.Stage.GetStageState ();
										StageMove (PrevStageState);
										StageNameSprite.SetSprite ("room_childroom");
								}
								
						}
				}
		}

		/// <summary>
		/// Branch order matters: floor 3 at state 4 is tested before the floor 2 case, so one tap
		/// moves one level only. &amp;&amp; binds tighter than ||, so the third test means (floor 2
		/// and state 3) or any floor 4, both going to state 4 on floor 3.
		/// </summary>
		public void CenterMove(){
		AudioController.Play("0sys_move_item");
		if (FloorNum == 0) {
						UiBtn [0].gameObject.SetActive (true);
						UiBtn [1].gameObject.SetActive (true);
						FloorNum = 1;
						PrevStageState = StageStat.Stage.GetStageState ();
						StageStat.Stage.SetStageState (1);
						StagetState = StageStat.Stage.GetStageState ();
						StageMove (PrevStageState);
				} else if (FloorNum == 3 && StagetState == 4) {
						UiBtn [0].gameObject.SetActive (false);
						UiBtn [1].gameObject.SetActive (false);
						StageNameSprite.SetSprite ("room_frontdoor");
						FloorNum = 2;
						PrevStageState = StageStat.Stage.GetStageState ();
						StageStat.Stage.SetStageState (3);
						StagetState = StageStat.Stage.GetStageState ();
						StageMove (PrevStageState);
				} else if (FloorNum == 2 && StagetState == 3 || FloorNum == 4) {
						MyException.Enable (UiBtn [0]);
						MyException.Enable (UiBtn [1]);
						UiBtn [0].gameObject.SetActive (true);
						UiBtn [1].gameObject.SetActive (true);
						StageNameSprite.SetSprite ("room_stairs");
						FloorNum = 3;
						PrevStageState = StageStat.Stage.GetStageState ();
						StageStat.Stage.SetStageState (4);
						StagetState = StageStat.Stage.GetStageState ();
						StageMove (PrevStageState);
				} else if (FloorNum == 5) {
						UiBtn [0].gameObject.SetActive (true);
						UiBtn [1].gameObject.SetActive (true);
						UiBtn [2].gameObject.SetActive (false);
						StageNameSprite.SetSprite ("room_kitchen2");
						FloorNum = 3;
						PrevStageState = StageStat.Stage.GetStageState ();
						StageStat.Stage.SetStageState (6);
						StagetState = StageStat.Stage.GetStageState ();
						StageMove (PrevStageState);
				}
		}

		/// <summary>
		/// Works only from FloorNum 1. It returns to the state 0 forest view with the arrows
		/// hidden.
		/// </summary>
		public void St15_Forest(){
				if (FloorNum == 1) {
					AudioController.Play("0sys_move_item");
						UiBtn [0].gameObject.SetActive (false);
						UiBtn [1].gameObject.SetActive (false);
						FloorNum = 0;
						PrevStageState = StageStat.Stage.GetStageState ();
						StageStat.Stage.SetStageState (0);
						StagetState = StageStat.Stage.GetStageState ();
						StageMove (PrevStageState);
				}
		}

		/// <summary>
		/// Jumps straight to a named background and sets floor, arrows and room name to match.
		/// Names other than the three cases are ignored.
		/// </summary>
		public void StageWarp(string StageName){
				switch (StageName) {
						case "Bg02":
								FloorNum = 1;
								UiBtn [0].gameObject.SetActive (true);
								UiBtn [1].gameObject.SetActive (true);
								UiBtn [2].gameObject.SetActive (false);
								PrevStageState = StageStat.Stage.GetStageState ();
								StageStat.Stage.SetStageState (1);
								StageNameSprite.SetSprite ("room_forest");
								StagetState = StageStat.Stage.GetStageState ();
								StageMove (PrevStageState);
								break;
						case "Bg05":
								FloorNum = 3;
								UiBtn [0].gameObject.SetActive (true);
								UiBtn [1].gameObject.SetActive (true);
								UiBtn [2].gameObject.SetActive (true);
								PrevStageState = StageStat.Stage.GetStageState ();
								StageStat.Stage.SetStageState (4);
								StageNameSprite.SetSprite ("room_stairs");
								StagetState = StageStat.Stage.GetStageState ();
								StageMove (PrevStageState);
								break;
						case "Bg07":
								FloorNum = 1;
								UiBtn [0].gameObject.SetActive (true);
								UiBtn [1].gameObject.SetActive (true);
								UiBtn [2].gameObject.SetActive (false);
								MyException.Disable (UiBtn [0]);
								MyException.Enable (UiBtn [1]);
								PrevStageState = StageStat.Stage.GetStageState ();
								StageStat.Stage.SetStageState (6);
								StageNameSprite.SetSprite ("room_kitchen2");
								StagetState = StageStat.Stage.GetStageState ();
								StageMove (PrevStageState);
								break;
				}
		}

		/// <summary>
		/// Has no precondition on the current floor or state. It always goes to state 3 on floor 2
		/// with only BtnIn shown.
		/// </summary>
		public void HouseIn(){
		AudioController.Play("0sys_move_item");
						UiBtn [0].gameObject.SetActive (false);
						UiBtn [1].gameObject.SetActive (false);
						UiBtn [2].gameObject.SetActive (true);
						FloorNum = 2;
						PrevStageState = StageStat.Stage.GetStageState ();
						StageStat.Stage.SetStageState (3);
						StageNameSprite.SetSprite ("room_frontdoor");
						StagetState = StageStat.Stage.GetStageState ();
						StageMove (PrevStageState);
				
		}

		public void HouseOut(){
		AudioController.Play("0sys_move_item");
						UiBtn [0].gameObject.SetActive (true);
						UiBtn [1].gameObject.SetActive (true);
						UiBtn [2].gameObject.SetActive (false);
						FloorNum = 1;
						PrevStageState = StageStat.Stage.GetStageState ();
						StageStat.Stage.SetStageState (1);
						StageNameSprite.SetSprite ("room_forest");
						StagetState = StageStat.Stage.GetStageState ();
						StageMove (PrevStageState);
				
		}

		/// <summary>
		/// Enters state 9, the left end of floor 4, so the left arrow is disabled on arrival.
		/// </summary>
		public void Stair(){
		AudioController.Play("0sys_move_item");
						MyException.Disable (UiBtn [0]);
						FloorNum = 4;
						PrevStageState = StageStat.Stage.GetStageState ();
						StageStat.Stage.SetStageState (9);
						StageNameSprite.SetSprite ("room_childroom");
						StagetState = StageStat.Stage.GetStageState ();
						StageMove (PrevStageState);
				}


		/// <summary>
		/// Goes to state 11 on floor 5. Only BtnIn stays, and CenterMove uses it to return to state
		/// 6.
		/// </summary>
		public void Under(){
		AudioController.Play("0sys_move_item");

			MyException.Enable (UiBtn [2]);
			UiBtn [0].gameObject.SetActive (false);

			UiBtn [1].gameObject.SetActive (false);

			UiBtn [2].gameObject.SetActive (true);

			FloorNum = 5;
			PrevStageState = StageStat.Stage.GetStageState ();

			StageStat.Stage.SetStageState (11);
			StageNameSprite.SetSprite ("room_underground");

			StagetState = StageStat.Stage.GetStageState ();

			StageMove (PrevStageState);

		}


	/// <summary>
	/// The move happens only from state 5. From any other state the state is re-read unchanged and
	/// StageMove just re-centers the current background.
	/// </summary>
	public void DownMove(){
		AudioController.Play("移動音");
		if (!ScaleUp) {
			
			PrevStageState = StageStat.Stage.GetStageState ();
			
			if (StagetState == 5) {
				MyException.Enable (UiBtn [0]);
				MyException.Disable (UiBtn [1]);
				StageStat.Stage.SetStageState (6);
				StageNameSprite.SetSprite ("room_tika");
				FloorNum = 0;
				
			}
			
			StagetState = StageStat.Stage.GetStageState ();
			StageMove (PrevStageState);
			
		}
		
	}


	/// <summary>
	/// Reverse of DownMove: from state 6 back to state 5 with both side arrows enabled and FloorNum
	/// set to 1.
	/// </summary>
	public void UpMove(){
		AudioController.Play("移動音");
		if (!ScaleUp) {
			
			PrevStageState = StageStat.Stage.GetStageState ();
			
			if (StagetState == 6) {
				MyException.Enable (UiBtn [0]);
				MyException.Enable (UiBtn [1]);
				StageStat.Stage.SetStageState (5);
				StageNameSprite.SetSprite ("room_syoko");
				FloorNum = 1;
				
			}
			
			StagetState = StageStat.Stage.GetStageState ();
			StageMove (PrevStageState);
			
		}
		
	}



	/// <summary>
	/// Moves from state 1 to state 4, showing only BtnIn. From any other state it only re-centers
	/// the current background.
	/// </summary>
	public void GetOut(){
		AudioController.Play("移動音");
		if (!ScaleUp) {
			
			PrevStageState = StageStat.Stage.GetStageState ();
			
			if (StagetState == 1) {
				UiBtn [0].gameObject.SetActive (false);
				UiBtn [1].gameObject.SetActive (false);
				UiBtn [2].gameObject.SetActive (true);
				
				StageStat.Stage.SetStageState (4);
				StageNameSprite.SetSprite ("room_garden");
			}

			StagetState = StageStat.Stage.GetStageState ();
			StageMove (PrevStageState);

		}

	}
	


	/// <summary>
	/// Reverse of GetOut: from state 4 back to state 1 with the side arrows shown again.
	/// </summary>
	public void GetIn(){
		AudioController.Play("移動音");
		if (!ScaleUp) {
			
			PrevStageState = StageStat.Stage.GetStageState ();
			
			if (StagetState == 4) {
				UiBtn [0].gameObject.SetActive (true);
				UiBtn [1].gameObject.SetActive (true);
				UiBtn [2].gameObject.SetActive (false);
				
				StageStat.Stage.SetStageState (1);
				StageNameSprite.SetSprite ("room_hall");
			}

			StagetState = StageStat.Stage.GetStageState ();
			StageMove (PrevStageState);
			
		}
		
	}


	/// <summary>
	/// Swaps two backgrounds. The previous one takes the new one's spot and the new one goes to the
	/// center. For example, with Bg01 (0) centered and Bg03 (2) at P, Bg01 moves to P and Bg03 to
	/// center. StagetState must already hold the new index.
	/// </summary>
	private void StageMove(int prevstage){
		if (!slide_on_flag) {
			StageSet [prevstage].transform.localPosition =  StageSet [StagetState].transform.localPosition;
			StageSet [StagetState].transform.localPosition = TempCenterPos;
		} else {
		}
}

	private void SelectMode(int SelectMode){
		ItemSelectMode = SelectMode;
	}


	/// <summary>
	/// ItemFrame is the 1-based slot number. Values outside 1–4 make SingleItemSelect index outside
	/// its four-slot arrays and throw.
	/// </summary>
	private void UseItemFrame(int ItemFrame){
		switch (ItemSelectMode) {			//処理の分岐 （１個だけだすか複数だすか）
		case 1:
			SingleItemSelect(ItemFrame);
			break;
		case 2:
			SingleItemSelect(ItemFrame);
			break;
		
		case 3:
			SingleItemSelect(ItemFrame);
			break;
		case 4:
			SingleItemSelect(ItemFrame);
			break;
		default:
			MultipleItemSelect(ItemFrame);
			break;
		
		}

	}

		private void MultipleItemSelect(int ItemFrame){				
		
		}

		/// <summary>
		/// Each tap moves a slot one step: unselected → selected → item close-up open → closed.
		/// Selecting a slot clears every other selected slot and tells Manager, through
		/// ItemUseFlgOff, the name of each item dropped.
		/// </summary>
		private void SingleItemSelect(int ItemFrame)				//一つだけ選択する処理
	{
		if(ItemPush[ItemFrame - 1] == false){					//ダイレクトにオンならひとまずオフ状態にする
			AudioController.Play("0sys_move_item");
			for (int i = 0;i< ItemUseFocus.Length;i++){				//何かオンならオフになる
				if(ItemUseFocus[i].GetCurrentSpriteDef().name == "item_box_on" &&
				   i != ItemFrame - 1){
					ItemUseFocus[i].SetSprite("item_box_off");
					ItemPush[i] = false;
					ItemUp[i] = false;
										
					Manager.SendMessage("ItemUseFlgOff",UseItemSprite[i].GetCurrentSpriteDef().name);				//itemのアクションフラグをオフにする
				}
			}
			ItemUseFocus[ItemFrame - 1].SetSprite("item_box_on");		//そのアイテムをオンにする
			ItemPush[ItemFrame - 1] = true;							//押されたフラグをオンにする
		}
		else if(ItemPush[0] && !ItemUp[0] ||						//どれかのブール型配列がtrueでさらにItemUpがfalseかどうか
		        ItemPush[1] && !ItemUp[1] ||
		        ItemPush[2] && !ItemUp[2] ||
		        ItemPush[3] && !ItemUp[3]){
			string itemName = UseItemSprite[ItemFrame - 1].GetCurrentSpriteDef().name;
			ItemUpScreen(itemName);
			for(int i = 0;i< ItemUseFocus.Length;i++){
				if(ItemUseFocus[i].GetCurrentSpriteDef().name == "item_box_on" &&		//一つがオンの場合はオフにする
				   i != ItemFrame - 1){
					ItemUseFocus[i].SetSprite("item_box_off");
					ItemPush[i] = false;
					ItemUp[i] = false;
										
					Manager.SendMessage("ItemUseFlgOff",UseItemSprite[i].GetCurrentSpriteDef().name);				//itemのアクションフラグをオフにする
				}
			}
			ItemUseFocus[ItemFrame - 1].SetSprite("item_box_on");
			ItemUp[ItemFrame - 1] = true;
			ItemPush[ItemFrame - 1] = true;						//ボタンが押されたフラグもオンにする
		}
		else if(ItemPush[0] && ItemUp[0] ||							//ItemUpがtureの場合各配列を再度チェックする
				ItemPush[1] && ItemUp[1] ||
				ItemPush[2] && ItemUp[2] ||
				ItemPush[3] && ItemUp[3]){
			AudioController.Play("0sys_close");
			ItemUseFocus[ItemFrame - 1].SetSprite("item_box_off");
			ItemPush[ItemFrame - 1] = false;
			ItemUp[ItemFrame - 1] = false;
				for(int i = 0;i < ItemUseFocus.Length;i++){
				if(ItemUseFocus[i].GetCurrentSpriteDef().name == "item_box_off" &&
				   UseItemSprite[i].renderer.enabled == true){
					ItemPush[i] = false;
					ItemUp[i] = false;
				}
			}

		}
	}

	/// <summary>
	/// Deselects the slot if it is on, then re-enables colliders on all visible off slots. The
	/// just-deselected slot is one of them, so its collider ends up disabled only when its item
	/// sprite is not rendered.
	/// </summary>
	private void FrameChange(int ItemFrame){
		if(ItemUseFocus[ItemFrame - 1].GetCurrentSpriteDef().name == "item_box_on"){
			ItemUseFocus[ItemFrame - 1].SetSprite("item_box_off");
			ItemPush[ItemFrame - 1] = false;
			ItemUp[ItemFrame - 1] = false;
			UseItemSprite[ItemFrame-1].collider.enabled = false;
		}
		for (int i = 0; i < ItemUseFocus.Length; i++) {
			if (ItemUseFocus [i].GetCurrentSpriteDef ().name == "item_box_off" &&
			    UseItemSprite [i].renderer.enabled == true) {
				UseItemSprite [i].collider.enabled = true;
				ItemPush [i] = false;
				ItemUp [i] = false;
			}
		}
	}


	/// <summary>
	/// While any visible slot is selected, disables the colliders of the other visible, unselected
	/// slots, so they cannot be tapped.
	/// </summary>
	private void ItemGetCheck(){
		for (int i = 0; i < ItemUseFocus.Length; i++) {
			if(ItemUseFocus [i].GetCurrentSpriteDef ().name == "item_box_on" &&
				UseItemSprite [i].renderer.enabled == true){
				for (int j = 0; j < ItemUseFocus.Length; j++) {
					if(ItemUseFocus [j].GetCurrentSpriteDef ().name == "item_box_off" &&
					   UseItemSprite [j].renderer.enabled == true){
						UseItemSprite [j].collider.enabled = false;
					}
				}
			}
		}
	}


	/// <summary>
	/// The flag is set even when the call is ignored because a close-up is already open. Only a
	/// name matching a Gimmic child moves an object to the center, keeping its current z. The name
	/// is cleared later only when it matches a child, so names passed here should be Gimmic
	/// children.
	/// </summary>
	public void UpScreen(string UpScreenName){
		UpscreenOn_flg = true;
		if (UpScreenNameString == string.Empty) {
						AudioController.Play("0sys_move_item");
						UpscreenCloseBtn.SetActive (true);
						UpscreenCloseBtn.collider.enabled = true;
						UpScreenNameString = UpScreenName;
						CM.CharaFaceOn ();

						BackBtnStr = UpScreenName;			//戻るボタンをおした時に何処が押されたかをbackbtnstrの文字列から判定する
						UiBtn [2].gameObject.SetActive (false);
						UiBtn [0].gameObject.SetActive (false);
						UiBtn [1].gameObject.SetActive (false);
						ScaleUpStat (false);

						for (int i = 0; i < stage_gimmic_obj.Length; i++) {
								if (UpScreenName == stage_gimmic_obj [i].name) {
										stage_gimmic_obj [i].transform.position = new Vector3 (TempCenterPos.x, TempCenterPos.y, stage_gimmic_obj [i].transform.position.z);
										break;
								}
						}
				}
	}


	/// <summary>
	/// Like UpScreen, but it does not show the close button, and it takes z from the saved start
	/// position rather than the current one.
	/// </summary>
	public void TextUp(string UpScreenName){
		AudioController.Play("0sys_move_item");
		TextscreenOn_flg = true;
			if (UpScreenNameString == string.Empty) {
						UpScreenNameString = UpScreenName;			//UpScreenNameにタップしたオブジェクトの名称を入れている

						CM.CharaFaceOn ();
									
						BackBtnStr = UpScreenName;
						UiBtn [2].gameObject.SetActive (false);
						UiBtn [0].gameObject.SetActive (false);
						UiBtn [1].gameObject.SetActive (false);
						ScaleUpStat (false);

						for (int i = 0; i < stage_gimmic_obj.Length; i++) {
								if (UpScreenName == stage_gimmic_obj [i].name) {
										stage_gimmic_obj [i].transform.position = new Vector3 (TempCenterPos.x, TempCenterPos.y, gimmic_pos[i].z);
										break;
								}
						}
				}
	}


	public void PreBackBtn(){
		AudioController.Play("0sys_close");
		BackBtnOnMouseDown (UpScreenNameString);
	}

	/// <summary>
	/// Clears all three close-up flags, shows all arrows, then hides some by area. For example,
	/// floor 3 at state 4 keeps all three, while state 5 hides BtnIn. FloorNum 2 or 5 hides the
	/// side arrows and FloorNum 0 hides all three. The same rules appear in MenuOff.
	/// </summary>
	public void BackBtnOnMouseDown(string BackBtnName){
		UpscreenOn_flg = false;
		ItemscreenOn_flg = false;
		TextscreenOn_flg = false;

		UiBtn [0].gameObject.SetActive (true);
		UiBtn [1].gameObject.SetActive (true);
		UiBtn [2].gameObject.SetActive (true);
		if (FloorNum == 1 || StagetState == 2 || StagetState == 5 || StagetState == 6 || StagetState == 7 || StagetState == 8) {
						UiBtn [2].gameObject.SetActive (false);
				}
				if (FloorNum == 0) {	
			UiBtn [0].gameObject.SetActive (false);	
			UiBtn [1].gameObject.SetActive (false);	
			UiBtn [2].gameObject.SetActive (false);	
				}
				if(FloorNum == 5){
						UiBtn [0].gameObject.SetActive (false);	
						UiBtn [1].gameObject.SetActive (false);
				}

				if(FloorNum == 2){
						UiBtn [0].gameObject.SetActive (false);	
						UiBtn [1].gameObject.SetActive (false);
				}
		ScaleUpStat (true);
		UpscreenCloseBtn.SetActive(false);

		CM.CharaUpAllOff ();
		CM.CharaFaceOff ();

		for (int i = 0; i < stage_gimmic_obj.Length; i++) {
				if (BackBtnName == stage_gimmic_obj [i].name) {
						stage_gimmic_obj [i].transform.position = gimmic_pos [i];
						UpScreenNameString = string.Empty;
						break;
				}
		}

		// Reopening the shelf after a black-shelf close-up is what returns the player to the shelf
		// view instead of the room.
		if (tana01_opflg) {
			tana01_opflg = false;
			UpScreen("ChildRoom01_Shelf");
			UpScreenGimmic("ChildRoom01_Shelf");
			// UpScreen just played the move sound, so it is stopped to keep this return silent.
			AudioController.Stop("0sys_move_item");
		}

		if (tana02_opflg) {
			tana02_opflg = false;
			UpScreen("ChildRoom02_Shelf");
			UpScreenGimmic("ChildRoom02_Shelf");
			AudioController.Stop("0sys_move_item");
		}
	}


	/// <summary>
	/// Unlike BackBtnOnMouseDown, this shows all three arrows with no per-area rules and leaves the
	/// close-up flags as they are.
	/// </summary>
	public void ItemGetUpBack(string BackBtnName){				//アイテムを取得するとtextが別のオブジェクトになっている場合が有る

		UiBtn [2].gameObject.SetActive (true);
		UiBtn [0].gameObject.SetActive (true);
		UiBtn [1].gameObject.SetActive (true);
		ScaleUpStat (true);
		UpscreenCloseBtn.SetActive(false);
		
		CM.CharaUpAllOff ();
		CM.CharaFaceOff ();
		
		for (int i = 0; i < stage_gimmic_obj.Length; i++) {
			if (BackBtnName == stage_gimmic_obj [i].name) {
				stage_gimmic_obj [i].transform.position = gimmic_pos [i];
				UpScreenNameString = string.Empty;
				break;
			}
		}
	}


	/// <summary>
	/// Same open path as UpScreen, but it also passes the item name to SerifuChange and plays no
	/// sound. Here the name comes from an item sprite, so only Gimmic children with that name get
	/// moved.
	/// </summary>
	public void ItemUpScreen(string UpScreenName){
		ItemscreenOn_flg = true;



		if (UpScreenNameString == string.Empty) {

			UpscreenCloseBtn.SetActive (true);
			UpscreenCloseBtn.collider.enabled = true;
			UpScreenNameString = UpScreenName;
			CM.CharaFaceOn ();
			CM.SerifuChange (UpScreenName);
			
			BackBtnStr = UpScreenNameString;			//戻るボタンをおした時に何処が押されたかをbackbtnstrの文字列から判定する
			UiBtn [2].gameObject.SetActive (false);
			UiBtn [0].gameObject.SetActive (false);
			UiBtn [1].gameObject.SetActive (false);
			ScaleUpStat (false);
			
			for (int i = 0; i < stage_gimmic_obj.Length; i++) {
				if (UpScreenName == stage_gimmic_obj [i].name) {
					stage_gimmic_obj [i].transform.position = new Vector3 (TempCenterPos.x, TempCenterPos.y, gimmic_pos [i].z);
					break;
				}
			}
		}

	}
	
	/// <summary>
	/// Hides the arrows and swaps the small ads for the large one before showing the menu.
	/// Deactivating UI Root hides everything under it.
	/// </summary>
	private void MenuOn(){
			AudioController.Play("0sys_move_item");
			UiBtn [2].gameObject.SetActive (false);
			UiBtn [0].gameObject.SetActive (false);
			UiBtn [1].gameObject.SetActive (false);
			AM.AdShowBigBanner();
			AM.AdHideBanner();
			AM.AdHideBanner2();
			AM.AdHideIcon();
			Menu.SetActive(true);
			BottomToolBar.SetActive(false);
			BtnClose.SetActive (true);
	}
	
	private void MenuOff(){
			AudioController.Play("0sys_close");
			BottomToolBar.SetActive(true);
			UiBtn [2].gameObject.SetActive (true);
			UiBtn [0].gameObject.SetActive (true);
			UiBtn [1].gameObject.SetActive (true);
			 
			// The same area rules as BackBtnOnMouseDown come first. Any open close-up then
			// overrides them and keeps all arrows hidden.
			if (FloorNum == 1 || StagetState == 2 || StagetState == 5 || StagetState == 6 || StagetState == 7 || StagetState == 8) {
					   UiBtn [2].gameObject.SetActive (false);
			   }
		 if (FloorNum == 0) {	
			UiBtn [0].gameObject.SetActive (false);	
			UiBtn [1].gameObject.SetActive (false);	
			UiBtn [2].gameObject.SetActive (false);
				}
		 if(FloorNum == 5){
						UiBtn [0].gameObject.SetActive (false);	
						UiBtn [1].gameObject.SetActive (false);
				}
				
				if(FloorNum == 2){
						UiBtn [0].gameObject.SetActive (false);	
						UiBtn [1].gameObject.SetActive (false);
				}
				
		 if(UpscreenOn_flg == true){
						UiBtn [2].gameObject.SetActive (false);
						UiBtn [0].gameObject.SetActive (false);
						UiBtn [1].gameObject.SetActive (false);
				}
		 if(ItemscreenOn_flg == true){
						UiBtn [2].gameObject.SetActive (false);
						UiBtn [0].gameObject.SetActive (false);
						UiBtn [1].gameObject.SetActive (false);
				}
				
		 if(TextscreenOn_flg == true){
						UiBtn [2].gameObject.SetActive (false);
						UiBtn [0].gameObject.SetActive (false);
						UiBtn [1].gameObject.SetActive (false);
				}
			AM.AdHideBigBanner();
			AM.AdShowBanner();
			AM.AdShowIcon();
			Menu.SetActive(false);
			BtnClose.SetActive (false);
	}
		
	#region 四階ギミック指定
		/// <summary>
		/// Each tap flips the door flag and shows the matching "_2" open sprite or "_1" closed
		/// sprite. The other two doors work the same way.
		/// </summary>
		void TanaDoor01Action(){
				if (TanaDoor01_openflg == false) {
				TanaDoor01_openflg = true;
			TanaDoor01.SetSprite("kitchen2_tana1_white_2");
				}else if(TanaDoor01_openflg == true){
				TanaDoor01_openflg = false;
			TanaDoor01.SetSprite("kitchen2_tana1_white_1");
				}
		}
		void TanaDoor02Action(){
			if (TanaDoor02_openflg == false) {
				TanaDoor02_openflg = true;
				TanaDoor02.SetSprite("kitchen2_tana2_2");
			}else if(TanaDoor02_openflg == true){
				TanaDoor02_openflg = false;
				TanaDoor02.SetSprite("kitchen2_tana2_1");
			}
		}
		void TanaDoor03Action(){
			if (TanaDoor03_openflg == false) {
				TanaDoor03_openflg = true;
				TanaDoor03.SetSprite("kitchen2_tana3_2");
			}else if(TanaDoor03_openflg == true){
				TanaDoor03_openflg = false;
				TanaDoor03.SetSprite("kitchen2_tana3_1");
			}
		}
		#endregion

		/// <summary>
		/// Maps a tapped name to a GimmicText entry. Most cases first open the shared "TextUp"
		/// close-up and then set the speaker and text, turning "¥n" into real line breaks. KamadoUp
		/// and the two shelves only set text.
		/// </summary>
		private void UpScreenGimmic(string Name)
		{
			switch (Name) {
			   case "Forest02_Candy01":
				UpScreen("TextUp");
						CM.CharaNameChange (GimmicText.Data [0].Charactor);
						TextLabel.text = GimmicText.Data [0].Text.Replace ("¥n", "\n");
				break;
				case "Forest02_Candy02":
				UpScreen("TextUp");
						CM.CharaNameChange (GimmicText.Data [0].Charactor);
						TextLabel.text = GimmicText.Data [0].Text.Replace ("¥n", "\n");
				break;
				case "Forest02_RedHokuto01":
				UpScreen("TextUp");
						CM.CharaNameChange (GimmicText.Data [1].Charactor);
						TextLabel.text = GimmicText.Data [1].Text.Replace ("¥n", "\n");
				break;
				case "Forest02_RedHokuto02":
				UpScreen("TextUp");
						CM.CharaNameChange (GimmicText.Data [1].Charactor);
						TextLabel.text = GimmicText.Data [1].Text.Replace ("¥n", "\n");
				break;
				case "Forest02_Hokuto01":
				UpScreen("TextUp");
						CM.CharaNameChange (GimmicText.Data [2].Charactor);
						TextLabel.text = GimmicText.Data [2].Text.Replace ("¥n", "\n");
				break;
				case "Forest02_Hokuto02":
				UpScreen("TextUp");
						CM.CharaNameChange (GimmicText.Data [2].Charactor);
						TextLabel.text = GimmicText.Data [2].Text.Replace ("¥n", "\n");
				break;
				case "House_Flower":
				UpScreen("TextUp");
						CM.CharaNameChange (GimmicText.Data [3].Charactor);
						TextLabel.text = GimmicText.Data [3].Text.Replace ("¥n", "\n");
				break;
				case "Kitchen01_Basket":
				UpScreen("TextUp");
						CM.CharaNameChange (GimmicText.Data [4].Charactor);
						TextLabel.text = GimmicText.Data [4].Text.Replace ("¥n", "\n");
				break;
				case "KamadoUp":
				CM.CharaNameChange (GimmicText.Data [5].Charactor);
						TextLabel.text = GimmicText.Data [5].Text.Replace ("¥n", "\n");
				break;
				case "Kitchen01_KamadoDown":
				UpScreen("TextUp");
						CM.CharaNameChange (GimmicText.Data [6].Charactor);
						TextLabel.text = GimmicText.Data [6].Text.Replace ("¥n", "\n");
				break;
				case "Kitchen02_Tubo01":
				UpScreen("TextUp");
						CM.CharaNameChange (GimmicText.Data [7].Charactor);
						TextLabel.text = GimmicText.Data [7].Text.Replace ("¥n", "\n");
				break;
				case "Kitchen02_Tubo02":
				UpScreen("TextUp");
						CM.CharaNameChange (GimmicText.Data [8].Charactor);
						TextLabel.text = GimmicText.Data [8].Text.Replace ("¥n", "\n");
				break;
				case "FrontDoor_DoorLeft":
				UpScreen("TextUp");
						CM.CharaNameChange (GimmicText.Data [9].Charactor);
						TextLabel.text = GimmicText.Data [9].Text.Replace ("¥n", "\n");
				break;
				case "FrontDoor_DoorRight":
				UpScreen("TextUp");
						CM.CharaNameChange (GimmicText.Data [10].Charactor);
						TextLabel.text = GimmicText.Data [10].Text.Replace ("¥n", "\n");
				break;
				case "ChildRoom01_Shelf":
						CM.CharaNameChange (GimmicText.Data [11].Charactor);
						TextLabel.text = GimmicText.Data [11].Text.Replace ("¥n", "\n");
				break;
				case "ChildRoom02_Shelf":
						CM.CharaNameChange (GimmicText.Data [12].Charactor);
						TextLabel.text = GimmicText.Data [12].Text.Replace ("¥n", "\n");
						break;
				case "TanaBlack01Up":
			// Order matters here. Closing the shelf view first clears UpScreenNameString so
			// UpScreen can open the inner view. The move sound that UpScreen starts is then
			// replaced by the open sound, and tana01_opflg makes the next back tap return to the
			// shelf.
			BackBtnOnMouseDown("ChildRoom01_Shelf");
			UpScreen("TanaBlack01Up");
			AudioController.Stop("0sys_move_item");
			AudioController.Play("open");
				CM.CharaNameChange (GimmicText.Data [13].Charactor);
				TextLabel.text = GimmicText.Data [13].Text.Replace ("¥n", "\n");
				tana01_opflg = true;
				break;
				case "TanaBlack02Up":

			BackBtnOnMouseDown("ChildRoom01_Shelf");
			UpScreen("TanaBlack02Up");
			AudioController.Stop("0sys_move_item");
			AudioController.Play("open");
			CM.CharaNameChange (GimmicText.Data [13].Charactor);
			TextLabel.text = GimmicText.Data [13].Text.Replace ("¥n", "\n");
			tana01_opflg = true;
				break;
				case "TanaBlack03Up":
			BackBtnOnMouseDown("ChildRoom01_Shelf");
			UpScreen("TanaBlack03Up");
			AudioController.Stop("0sys_move_item");
			AudioController.Play("open");
			CM.CharaNameChange (GimmicText.Data [13].Charactor);
			TextLabel.text = GimmicText.Data [13].Text.Replace ("¥n", "\n");
			tana01_opflg = true;
				break;
				case "TanaWhite01Up":

			// The white-shelf cases follow the same order as the black ones. They use entry 14 and
			// tana02_opflg, which returns the player to ChildRoom02_Shelf.
			BackBtnOnMouseDown("ChildRoom02_Shelf");
			UpScreen("TanaWhite01Up");
			AudioController.Stop("0sys_move_item");
			AudioController.Play("open");
					CM.CharaNameChange (GimmicText.Data [14].Charactor);
					TextLabel.text = GimmicText.Data [14].Text.Replace ("¥n", "\n");
					tana02_opflg = true;
						break;
				case "TanaWhite02Up":

			BackBtnOnMouseDown("ChildRoom02_Shelf");
			UpScreen("TanaWhite02Up");
			AudioController.Stop("0sys_move_item");
			AudioController.Play("open");
					CM.CharaNameChange (GimmicText.Data [14].Charactor);
					TextLabel.text = GimmicText.Data [14].Text.Replace ("¥n", "\n");
			tana02_opflg = true;
						break;
				case "TanaWhite03Up":
			BackBtnOnMouseDown("ChildRoom02_Shelf");
			UpScreen("TanaWhite03Up");
			AudioController.Stop("0sys_move_item");
			AudioController.Play("open");
					 CM.CharaNameChange (GimmicText.Data [14].Charactor);
					TextLabel.text = GimmicText.Data [14].Text.Replace ("¥n", "\n");
			tana02_opflg = true;
						break;
				case "BookShelfUp":
			AudioController.Stop("0sys_move_item");
			AudioController.Play("open");
						CM.CharaNameChange (GimmicText.Data[13].Charactor);
						TextLabel.text = GimmicText.Data [13].Text.Replace ("¥n", "\n");
						break;
				default:
						break;

			}
			// Sent for every name, including names with no case above, so Manager sees every
			// tapped object.
			Manager.SendMessage("GimmicAction",Name);
		}
		/// <summary>
		/// Unlike the UpScreenGimmic cases, this also calls CharaUpOn with the speaker. num must be
		/// a valid Data index.
		/// </summary>
		private void UpScreenGimmicText(int num){
			CM.CharaNameChange (GimmicText.Data [num].Charactor);
			CM.CharaUpOn (GimmicText.Data [num].Charactor);
			TextLabel.text = GimmicText.Data [num].Text.Replace ("¥n", "\n");
		}

		/// <summary>
		/// Runs once through Invoke from Start. The menu is moved to the center before being
		/// hidden, so MenuOn only needs to activate it.
		/// </summary>
		private void ActiveFalse(){
				Menu.transform.localPosition = new Vector3 (TempCenterPos.x, TempCenterPos.y, Menu.transform.localPosition.z);
				Menu.SetActive (false);
				UpscreenCloseBtn.SetActive (false);
				BtnClose.SetActive (false);
				BtnTapObj.SetActive (false);
				TextCloseBtn.SetActive (false);

				// BtnIn is hidden only for stages 0 and 1. Later stages start in state 4, where
				// StageWarp has just shown it.
				if (StageNum >= 2) {

				} else {
						UiBtn [2].gameObject.SetActive (false);
				}
		}

		/// <summary>
		/// BgDummy is hidden because it only supplies the center position. Bg01 is always centered
		/// first. For StageNum ≥ 2, StageWarp("Bg05") then swaps from state 0 to 4, moving Bg01 to
		/// Bg05's old spot and Bg05 to the center.
		/// </summary>
		private void StageSetUp(){
				StageSet [12].SetActive (false);
				if (StageNum == 0) {
						Debug.Log ("Opantsu");
						StageSet [0].transform.localPosition = TempCenterPos;
				} else if (StageNum == 1) {
						Debug.Log ("Opantsu");
						StageSet [0].transform.localPosition = TempCenterPos;
				} else if (StageNum >= 2) {
						Debug.Log ("Opantsu");
						StageSet [0].transform.localPosition = TempCenterPos;
						StageWarp ("Bg05");
				}
		}

		/// <summary>
		/// Brings the clear button to the center, keeping its z, and hides all arrows.
		/// </summary>
		public void StageClear(){

				Clear_BtnObj.transform.localPosition = new Vector3 (TempCenterPos.x, TempCenterPos.y, Clear_BtnObj.transform.localPosition.z);

				UiBtn [0].gameObject.SetActive (false);
				UiBtn [1].gameObject.SetActive (false);
				UiBtn [2].gameObject.SetActive (false);
		}

		/// <summary>
		/// Plays the clear sound and sends OnMouseDown to ClearObj through SendMessage.
		/// </summary>
		public void Clear_Btn(){
		AudioController.Play("0sys_clear");
				ClearObj.SendMessage ("OnMouseDown");
		}

}
