/*
 * Runs the dialogue overlay. Start finds the character portraits, their face layers, the speech
 * label and the two name frames in the scene; other scripts then call methods that show or hide
 * portraits, swap faces, pick the name frame, and dim every portrait except the speaker. These
 * methods take strings such as "Lil_Angry": the body and frame are chosen when the name contains a
 * prefix such as "Lil_", and the face only on an exact match. SerifuChange maps an item name to a
 * row of ItemText.Data and shows that row's speaker and line. A collection view fades its figure
 * in before its close button is enabled.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Start overwrites the public sprite and object fields with scene lookups, so values set in the
/// Inspector do not survive. The exceptions are CollectionObj, KobitoSprite and
/// CollectionCloseBtnSprite, which are replaced only when found. ItemText is never assigned here
/// and must come from the Inspector. Every other method expects Start to have run.
/// </summary>
public class CharacterManager : MonoBehaviour {
	//ボタンマネージャー
	private BtnManager BM;
	//キャラ画像を格納するゲームオブジェクト
	public GameObject CharacterObj;
	//テキストの下地を格納するゲームオブジェクト
	public GameObject TextFrameObj;
	//テキストを表示するオブジェクトを格納
	public UILabel TextLabel;
	//ヘンゼルの画像を受け取る変数
	public UISprite Hansel_sprt;
	//ヘンゼルの表情を受け取る変数
	public UISprite HanselFace_sprt;

	//ヘンゼル(もう一人)の画像を受け取る変数
	public UISprite HanselAnother_sprt;
	//ヘンゼルの(もう一人)表情を受け取る変数
	public UISprite HanselAnotherFace_sprt;

	//グレーテルの画像を受け取る変数
	public UISprite Gretel_sprt;
	//グレーテルの表情を受け取る変数
	public UISprite GretelFace_sprt;

	//グレーテル(もう一人)の画像を受け取る変数
	public UISprite GretelAnother_sprt;
	//グレーテルの(もう一人)表情を受け取る変数
	public UISprite GretelAnotherFace_sprt;

	//ばあさんの画像を受け取る変数
	public UISprite Granny_sprt;
	//  ばあさんの表情を受け取る変数
	public UISprite GrannyFace_sprt;

	//リルの画像を受け取る変数
	public UISprite Lil_sprt;
	//  リルの表情を受け取る変数
	public UISprite LilFace_sprt;

	//ロッテの画像を受け取る変数
	public UISprite Lotte_sprt;
	// ロッテの表情を受け取る変数
	public UISprite LotteFace_sprt;

	//ペータの画像を受け取る変数
	public UISprite Peta_sprt;
	//  ペータの表情を受け取る変数
	public UISprite PetaFace_sprt;

	//キャラクター名フレーム左を変更するためにゲームオブジェクトを取得
	public UISprite CharaNameFrameLeft_sprt;
	//キャラクター名フレーム右を変更するためにゲームオブジェクトを取得
	public UISprite CharaNameFrameRight_sprt;


	//画像格納用ゲームオブジェクト
	public GameObject CollectionObj;
	//コビトの画像を格納する変数
	public tk2dSprite KobitoSprite;
	//スセリ閉じるボタンの画像を格納する変数
	public tk2dSprite CollectionCloseBtnSprite;
	//セリフのセルの受け取る箱
	public TextList ItemText;

	/// <summary>
	/// Every reference is found by name or hierarchy path. If a child is renamed or missing, Find
	/// returns null and the chained GetComponent throws, so these names must match the scene.
	/// transform.Find also reaches inactive children, but GameObject.Find returns only active
	/// objects. Character, TextFrame, Text and BtnManager must therefore be active when this runs.
	/// </summary>
	private void Start () {
		//ボタンマネージャーを取得
		BM = GameObject.Find("BtnManager").GetComponent<BtnManager>();

		//キャラクタ画像を格納するゲームオブジェクトを取得
		CharacterObj = GameObject.Find("Character");
		//テキストフレームオブジェクト
		TextFrameObj = GameObject.Find("TextFrame");

		//ヘンゼルの(デフォルト)を取得
		Hansel_sprt = CharacterObj.transform.Find("Hansel").GetComponent<UISprite>();
		//ヘンゼルの(デフォルト)表情を取得
		HanselFace_sprt = CharacterObj.transform.Find("Hansel/HanselFace").gameObject.GetComponent<UISprite>();

		//ヘンゼルの(もう一人)を取得
		HanselAnother_sprt = CharacterObj.transform.Find("HanselAnother").GetComponent<UISprite>();
		//ヘンゼルの(もう一人)表情を取得
		HanselAnotherFace_sprt = CharacterObj.transform.Find("HanselAnother/HanselAnotherFace").gameObject.GetComponent<UISprite>();

		//グレーテルの(デフォルト)を取得
		Gretel_sprt = CharacterObj.transform.Find("Gretel").GetComponent<UISprite>();
		//グレーテルの(デフォルト)表情を取得
		GretelFace_sprt = CharacterObj.transform.Find("Gretel/GretelFace").gameObject.GetComponent<UISprite>();

		//グレーテルの(もう一人)を取得
		GretelAnother_sprt = CharacterObj.transform.Find("GretelAnother").GetComponent<UISprite>();
		//グレーテルの(もう一人)表情を取得
		GretelAnotherFace_sprt = CharacterObj.transform.Find("GretelAnother/GretelAnotherFace").gameObject.GetComponent<UISprite>();

		//ばあさん
		Granny_sprt = CharacterObj.transform.Find("Granny").GetComponent<UISprite>();
		// Each face sprite is a child of its body sprite, so hiding a body with CharaUpOff or
		// CharaUpAllOff also hides its face.
		GrannyFace_sprt = CharacterObj.transform.Find("Granny/GrannyFace").gameObject.GetComponent<UISprite>();

		//リル
		Lil_sprt = CharacterObj.transform.Find("Lil").GetComponent<UISprite>();
		LilFace_sprt = CharacterObj.transform.Find("Lil/LilFace").gameObject.GetComponent<UISprite>();

		//ロッテ
		Lotte_sprt = CharacterObj.transform.Find("Lotte").GetComponent<UISprite>();
		LotteFace_sprt = CharacterObj.transform.Find("Lotte/LotteFace").gameObject.GetComponent<UISprite>();

		//ペータ
		Peta_sprt = CharacterObj.transform.Find("Peta").GetComponent<UISprite>();
		PetaFace_sprt = CharacterObj.transform.Find("Peta/PetaFace").gameObject.GetComponent<UISprite>();

		//セリフ格納用
		TextLabel = GameObject.Find("Text").GetComponent<UILabel>();

		//キャラクターのフレームを取得
		CharaNameFrameLeft_sprt = TextFrameObj.transform.Find("TextCharaLeft").gameObject.GetComponent<UISprite>();
		CharaNameFrameRight_sprt = TextFrameObj.transform.Find("TextCharaRight").gameObject.GetComponent<UISprite>();

		//キャラクタと吹き出しのオブジェクトは表から出てくる
		CharacterObj.SetActive(false);
		TextFrameObj.SetActive(false);

		//キャラクターフレームは特定の条件下でのみ表示
		CharaNameFrameLeft_sprt.gameObject.SetActive(false);
		CharaNameFrameRight_sprt.gameObject.SetActive(false);


		CharacterObj.SetActive(false);
		TextFrameObj.SetActive(false);

		//コビトの取得
		if(GameObject.Find("Kobito")){
			// These three objects are optional and are each looked up by name twice. In a scene
			// without them the fields keep their Inspector values, which may be null, and
			// CollectionOn would then throw.
			KobitoSprite = GameObject.Find("Kobito").GetComponent<tk2dSprite>();
		}
		//集めましたバーの取得
		if(GameObject.Find("CollectionClose")){
			CollectionCloseBtnSprite = GameObject.Find("CollectionClose").GetComponent<tk2dSprite>();
			// The close button stays disabled until the fade started by CollectionOn finishes and
			// its callback calls MyException.Enable.
			MyException.Disable(CollectionCloseBtnSprite);	//ボタンを無効化
		}
		//集めたうちわ画像格納を取得(ゲームオブジェクトが出現したら)	
		if(GameObject.Find("Collection")){
			CollectionObj = GameObject.Find("Collection");
			// Collection has to be active in the scene for GameObject.Find to see it. It is hidden
			// here and later shown again through this cached field, since a second Find would no
			// longer reach it.
			CollectionObj.SetActive(false);
		}
	}

	//キャラクター名フレームをセットでActiveしてあげる(キャラがでると他の人も出る)
	public void CharaFaceOn() {
		// A child portrait shows only if its own active flag is also set, so callers still need
		// CharaUpOn to make a character appear. Both name frames are switched on here, and
		// CharaNameChange later hides the unused side.
		CharacterObj.SetActive(true);
		TextFrameObj.SetActive(true);

		CharaNameFrameLeft_sprt.gameObject.SetActive(true);
		CharaNameFrameRight_sprt.gameObject.SetActive(true);
	}

	//キャラクター名フレームをセットでDisactiveしてあげる
	public void CharaFaceOff() {
		// Portrait children keep their own active flags, so a later CharaFaceOn shows the same
		// portraits again unless CharaUpOff or CharaUpAllOff ran in between.
		CharacterObj.SetActive(false);
		TextFrameObj.SetActive(false);

		CharaNameFrameLeft_sprt.gameObject.SetActive(false);
		CharaNameFrameRight_sprt.gameObject.SetActive(false);
	}

	//キャラの立ち絵を表示する
	public void CharaUpOn(string CharaName) {
		// Only the prefix chooses the body. For example, "Lotte_Surprise" activates Lotte_sprt,
		// and CharacterFaceChange then sets the face to chara_lotte_surprise. "HanselAnother_..."
		// does not contain "Hansel_", because an "A" follows "Hansel", so the first test does not
		// catch it. A name with no known prefix activates nothing but still reaches
		// CharacterFaceChange, which logs it.
		if (CharaName.Contains("Hansel_")) {
			Hansel_sprt.gameObject.SetActive(true);
		} else if (CharaName.Contains("HanselAnother_")) {
			HanselAnother_sprt.gameObject.SetActive(true);
		} else if (CharaName.Contains("Gretel_")) {
			Gretel_sprt.gameObject.SetActive(true);
		} else if (CharaName.Contains("GretelAnother_")) {
			GretelAnother_sprt.gameObject.SetActive(true);
		} else if (CharaName.Contains("Granny_")) {
			Granny_sprt.gameObject.SetActive(true);
		} else if (CharaName.Contains("Lil_")) {
			Lil_sprt.gameObject.SetActive(true);
		} else if (CharaName.Contains("Lotte_")) {
			Lotte_sprt.gameObject.SetActive(true);
		} else if (CharaName.Contains("Peta_")) {
			Peta_sprt.gameObject.SetActive(true);
		}
		// The face is set even when the body was already active, so this call also works as a
		// plain expression change for a character already on screen.
		CharacterFaceChange(CharaName);
	}

	//キャラの立ち絵を非表示にする
	public void CharaUpOff(string CharaName) {
		// Only the prefix matters, so any suffix hides the same body; for example, "Peta_Smile"
		// hides Peta. The face sprite name is left as it was and shows again with the body.
		if (CharaName.Contains("Hansel_")) {
			Hansel_sprt.gameObject.SetActive(false);
		} else if (CharaName.Contains("HanselAnother_")) {
			HanselAnother_sprt.gameObject.SetActive(false);
		} else if (CharaName.Contains("Gretel_")) {
			Gretel_sprt.gameObject.SetActive(false);
		} else if (CharaName.Contains("GretelAnother_")) {
			GretelAnother_sprt.gameObject.SetActive(false);
		} else if (CharaName.Contains("Granny_")) {
			Granny_sprt.gameObject.SetActive(false);
		} else if (CharaName.Contains("Lil_")) {
			Lil_sprt.gameObject.SetActive(false);
		} else if (CharaName.Contains("Lotte_")) {
			Lotte_sprt.gameObject.SetActive(false);
		} else if (CharaName.Contains("Peta_")) {
			Peta_sprt.gameObject.SetActive(false);
		}
	}

	//UPを全てDisableにする
	public void CharaUpAllOff() {
		// Hides every body and, with them, their face children. Tints and face sprite names are
		// not reset.
		Hansel_sprt.gameObject.SetActive(false);
		HanselAnother_sprt.gameObject.SetActive(false);
		Gretel_sprt.gameObject.SetActive(false);
		GretelAnother_sprt.gameObject.SetActive(false);
		Granny_sprt.gameObject.SetActive(false);
		Lil_sprt.gameObject.SetActive(false);
		Lotte_sprt.gameObject.SetActive(false);
		Peta_sprt.gameObject.SetActive(false);
	}
	
	//キャラの表情を変更する
	public void CharacterFaceChange(string SpriteName) {

		// Matching is exact and case-sensitive, and each character accepts its own set of
		// suffixes. Hansel uses "Surprised" while Granny, Lil and Lotte use "Surprise", and only
		// Gretel and Lil have "Angry". So "Hansel_Surprise" falls through to the default case and
		// is only logged. Only the face layer changes; visibility is untouched.
		switch (SpriteName) {
			//ヘンゼル
			case "Hansel_Smile":
				HanselFace_sprt.spriteName = "chara_hansel_smile";
				break;
			case "Hansel_Surprised":
				HanselFace_sprt.spriteName = "chara_hansel_surprised";
				break;
			case "Hansel_Trouble":
				HanselFace_sprt.spriteName = "chara_hansel_trouble";
				break;

			//ヘンゼル(もう一人)
			case "HanselAnother_Smile":
				// The second Hansel uses the same face sprite names as the first; only the
				// UISprite that receives them differs.
				HanselAnotherFace_sprt.spriteName = "chara_hansel_smile";
				break;
			case "HanselAnother_Surprised":
				HanselAnotherFace_sprt.spriteName = "chara_hansel_surprised";
				break;
			case "HanselAnother_Trouble":
				HanselAnotherFace_sprt.spriteName = "chara_hansel_trouble";
				break;

			//グレーテル
			case "Gretel_Smile":
				GretelFace_sprt.spriteName = "chara_gretel_smile";
				break;
			case "Gretel_Normal":
				GretelFace_sprt.spriteName = "chara_gretel_normal";
				break;
			case "Gretel_Trouble":
				GretelFace_sprt.spriteName = "chara_gretel_trouble";
				break;
			case "Gretel_Angry":
				GretelFace_sprt.spriteName = "chara_gretel_angry";
				break;

			//グレーテル(もう一人)
			case "GretelAnother_Smile":
				GretelAnotherFace_sprt.spriteName = "chara_gretel_smile";
				break;
			case "GretelAnother_Normal":
				GretelAnotherFace_sprt.spriteName = "chara_gretel_normal";
				break;
			case "GretelAnother_Trouble":
				GretelAnotherFace_sprt.spriteName = "chara_gretel_trouble";
				break;
			case "GretelAnother_Angry":
				GretelAnotherFace_sprt.spriteName = "chara_gretel_angry";
				break;

			//ばあさん
			case "Granny_Smile":
				GrannyFace_sprt.spriteName = "chara_grandmother_smile";
				break;
			case "Granny_Surprise":
				GrannyFace_sprt.spriteName = "chara_grandmother_surprise";
				break;
			case "Granny_Trouble":
				GrannyFace_sprt.spriteName = "chara_grandmother_trouble";
				break;

			//リル
			case "Lil_Smile":
				LilFace_sprt.spriteName = "chara_lil_smile";
				break;
			case "Lil_Surprise":
				LilFace_sprt.spriteName = "chara_lil_surprise";
				break;
			case "Lil_Trouble":
				LilFace_sprt.spriteName = "chara_lil_trouble";
				break;
			case "Lil_Angry":
				LilFace_sprt.spriteName = "chara_lil_angry";
				break;

			//ロッテ
			case "Lotte_Smile":
				LotteFace_sprt.spriteName = "chara_lotte_smile";
				break;
			case "Lotte_Normal":
				LotteFace_sprt.spriteName = "chara_lotte_normal";
				break;
			case "Lotte_Surprise":
				LotteFace_sprt.spriteName = "chara_lotte_surprise";
				break;
			case "Lotte_Trouble":
				LotteFace_sprt.spriteName = "chara_lotte_trouble";
				break;

			//ペータ
			case "Peta_Smile":
				PetaFace_sprt.spriteName = "chara_peta_smile";
				break;
			case "Peta_Normal":
				PetaFace_sprt.spriteName = "chara_peta_normal";
				break;
			case "Peta_Trouble":
				PetaFace_sprt.spriteName = "chara_peta_trouble";
				break;

			default:
				// An unmatched name, such as a bare "Lil_", only logs and leaves every face as it
				// was.
				Debug.Log("NoSprite:" + SpriteName);
				break;
		}
	}
	
	//キャラクターの名前を変更する
	public void CharaNameChange(string CharaName) {
		// Each speaker has a fixed side. HanselAnother and Granny use the left frame, the others
		// the right, and the unused side is hidden. The Gretel test matches "Gretel" without an
		// underscore, so GretelAnother names also get the right-hand Gretel frame. A name matching
		// none of the tests changes nothing, whereas "None" hides both frames.
		if (CharaName.Contains("Hansel_")) {
			CharaNameFrameLeft_sprt.gameObject.SetActive(false);	//左を非表示
			CharaNameFrameRight_sprt.gameObject.SetActive(true);	//右を表示
			CharaNameFrameRight_sprt.spriteName = "chara_frame_hansel";
		} else if (CharaName.Contains("HanselAnother_")) {
			CharaNameFrameLeft_sprt.gameObject.SetActive(true);		//左を表示
			CharaNameFrameRight_sprt.gameObject.SetActive(false);	//右を非表示
			CharaNameFrameLeft_sprt.spriteName = "chara_frame_hansel";
		} else if (CharaName.Contains("Gretel")) {
			CharaNameFrameLeft_sprt.gameObject.SetActive(false);	//左を非表示
			CharaNameFrameRight_sprt.gameObject.SetActive(true);	//右を表示
			CharaNameFrameRight_sprt.spriteName = "chara_frame_gretel";
		} else if (CharaName.Contains("Granny_")) {
			CharaNameFrameLeft_sprt.gameObject.SetActive(true);		//左を表示
			CharaNameFrameRight_sprt.gameObject.SetActive(false);	//右を非表示
			CharaNameFrameLeft_sprt.spriteName = "chara_frame_grandmother";
		} else if (CharaName.Contains("Lil_")) {
			CharaNameFrameLeft_sprt.gameObject.SetActive(false);	//左を非表示
			CharaNameFrameRight_sprt.gameObject.SetActive(true);	//右を表示
			CharaNameFrameRight_sprt.spriteName = "chara_frame_lil";
		} else if (CharaName.Contains("Lotte_")) {
			CharaNameFrameLeft_sprt.gameObject.SetActive(false);	//左を非表示
			CharaNameFrameRight_sprt.gameObject.SetActive(true);	//右を表示
			CharaNameFrameRight_sprt.spriteName = "chara_frame_lotte";
		} else if (CharaName.Contains("Peta_")) {
			CharaNameFrameLeft_sprt.gameObject.SetActive(false);	//左を非表示
			CharaNameFrameRight_sprt.gameObject.SetActive(true);	//右を表示
			CharaNameFrameRight_sprt.spriteName = "chara_frame_peta";
		//セリフが終わるとキャラの名前を削除(UnityEditer上)
		} else if (CharaName.Contains("None")) {
			CharaNameFrameLeft_sprt.gameObject.SetActive(false);
			CharaNameFrameRight_sprt.gameObject.SetActive(false);
		}
	}
	

	//立ち絵の光を変更する
	public void CharaSpotOn(string CharaName) {
		// Every portrait is dimmed first, then the matched speaker's body and face get a white
		// tint back. The tint multiplies the art, so 1.0 on every channel shows it unchanged and
		// only the speaker stays bright.
		CharaSpotOff();
		if (CharaName.Contains("Hansel_")) {
			Hansel_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			HanselFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
		} else if (CharaName.Contains("HanselAnother_")) {
			HanselAnother_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			HanselAnotherFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
		} else if (CharaName.Contains("Gretel")) {
			Gretel_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			GretelFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			GretelAnother_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			GretelAnotherFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
		} else if (CharaName.Contains("Granny_")) {
			Granny_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			GrannyFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
		} else if (CharaName.Contains("Lil_")) {
			Lil_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			LilFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
		} else if (CharaName.Contains("Lotte_")) {
			Lotte_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			LotteFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			} else if (CharaName.Contains("Peta_")) {
			Peta_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			PetaFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);	
		} else if (CharaName.Contains("All")) {
			Hansel_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			HanselFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			HanselAnother_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			HanselAnotherFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			Gretel_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			GretelFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			GretelAnother_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			GretelAnotherFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			Granny_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			GrannyFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			Lil_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			LilFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			Lotte_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			LotteFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			Peta_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
			PetaFace_sprt.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
		}
	}
	
	public void CharaSpotOff() {
		// For example, 96/255 is about 0.376, so a dimmed portrait renders each colour channel at
		// roughly 38% of its brightness. Alpha stays 1, so it remains fully opaque.
		float a = 96.0f / 255.0f;	//暗くする乗数
		Hansel_sprt.color = new Color(a, a, a, 1.0f);
		HanselFace_sprt.color = new Color(a, a, a, 1.0f);
		HanselAnother_sprt.color = new Color(a, a, a, 1.0f);
		HanselAnotherFace_sprt.color = new Color(a, a, a, 1.0f);
		Gretel_sprt.color = new Color(a, a, a, 1.0f);
		GretelFace_sprt.color = new Color(a, a, a, 1.0f);
		GretelAnother_sprt.color = new Color(a, a, a, 1.0f);
		GretelAnotherFace_sprt.color = new Color(a, a, a, 1.0f);
		Granny_sprt.color = new Color(a, a, a, 1.0f);
		GrannyFace_sprt.color = new Color(a, a, a, 1.0f);
		Lil_sprt.color = new Color(a, a, a, 1.0f);
		LilFace_sprt.color = new Color(a, a, a, 1.0f);
		Lotte_sprt.color = new Color(a, a, a, 1.0f);
		LotteFace_sprt.color = new Color(a, a, a, 1.0f);
		Peta_sprt.color = new Color(a, a, a, 1.0f);
		PetaFace_sprt.color = new Color(a, a, a, 1.0f);
	}
	
	public void SerifuChange(string Name) {
		// Maps an item name to a fixed row of ItemText.Data. The row numbers are assigned by hand
		// and do not follow case order: st14_doll_2 goes to 56, and 31, 44 and 47 are not used
		// here. Adding an item means picking the row that holds its line. Unknown names only log.
		switch (Name) {
			case "st02_sketchbook":
				StageTextProcessing(0);
				break;
			case "st02_tenkey_colorpen":
				StageTextProcessing(1);
				break;
			case "st03_gingercookie_face":
				StageTextProcessing(2);
				break;
			case "st03_checkcookie":
				StageTextProcessing(3);
				break;
			case "st03_pretzelscookie":
				StageTextProcessing(4);
				break;
			case "st03_bansouko":
				StageTextProcessing(5);
				break;
			case "st04_cake":
				StageTextProcessing(6);
				break;
			case "st04_cake_candle":
				StageTextProcessing(7);
				break;
			case "st04_match":
				StageTextProcessing(8);
				break;
			case "st05_candy_1":
				StageTextProcessing(9);
				break;
			case "st05_candy_2":
				StageTextProcessing(10);
				break;
			case "st05_gom":
				StageTextProcessing(11);
				break;
			case "st05_hairgom":
				StageTextProcessing(12);
				break;
			case "st07_memo_1":
				StageTextProcessing(13);
				break;
			case "st07_memo_2":
				StageTextProcessing(14);
				break;
			case "st07_memo":
				StageTextProcessing(15);
				break;
			case "st07_handkerchief":
				StageTextProcessing(16);
				break;
			case "st08_pie":
				StageTextProcessing(17);
				break;
			case "st08_mince":
				StageTextProcessing(18);
				break;
			case "st08_pie_mince":
				StageTextProcessing(19);
				break;
			case "st08_key":
				StageTextProcessing(20);
				break;
			case "st08_meetpie":
				StageTextProcessing(21);
				break;
			case "st09_cookie_katanuki":
				StageTextProcessing(22);
				break;
			case "st10_key":
				StageTextProcessing(23);
				break;
			case "st10_recipe":
				StageTextProcessing(24);
				break;
			case "st11_candystick_1":
				StageTextProcessing(25);
				break;
			case "st11_rope":
				StageTextProcessing(26);
				break;
			case "st11_candystick_2":
				StageTextProcessing(27);
				break;
			case "st11_broom":
				StageTextProcessing(28);
				break;
			case "st12_match":
				StageTextProcessing(29);
				break;
			case "st12_match_fire":
				StageTextProcessing(30);
				break;
			case "st12_sewing":
				StageTextProcessing(32);
				break;
			case "st12_match_1":
				StageTextProcessing(33);
				break;
			case "st13_spices_blue":
				StageTextProcessing(34);
				break;
			case "st13_spices_green":
				StageTextProcessing(35);
				break;
			case "st13_spices_red":
				StageTextProcessing(36);
				break;
			case "st13_sweet":
				StageTextProcessing(37);
				break;
			case "st14_button":
				StageTextProcessing(38);
				break;
			case "st14_red_shoes":
				StageTextProcessing(39);
				break;
			case "st14_doll":
				StageTextProcessing(40);
				break;
			case "st15_pan":
				StageTextProcessing(41);
				break;
			case "st15_schop":
				StageTextProcessing(42);
				break;
			case "st15_sketchbook":
				StageTextProcessing(43);
				break;
			case "st16_wood":
				StageTextProcessing(45);
				break;
			case "st16_wood_light":
				StageTextProcessing(46);
				break;
			case "st18_jewel_yellow":
				StageTextProcessing(48);
				break;
			case "st18_jewel_blue":
				StageTextProcessing(49);
				break;
			case "st18_jewel_green":
				StageTextProcessing(50);
				break;
			case "st18_jewel_red":
				StageTextProcessing(51);
				break;
			case "st19_knife":
				StageTextProcessing(52);
				break;
			case "st19_memo":
				StageTextProcessing(53);
				break;
			case "st20_memo":
				StageTextProcessing(54);
				break;
			case "st20_open_bottle":
				StageTextProcessing(55);
				break;
			case "st14_doll_2":
				StageTextProcessing(56);
				break;
			default:
				Debug.Log("NoSprite:" + Name);
				break;
		}
	}

	//共通の処理
	void StageTextProcessing(int num) {
		// num has to be within ItemText.Data. The row's Charactor value picks the name frame
		// through CharaNameChange; for example, a speaker of "Lil_Smile" shows the right frame
		// with chara_frame_lil. The row's Text then replaces the label. Portraits and faces are
		// not touched.
		CharaNameChange(ItemText.Data[num].Charactor);
		TextLabel.text = ItemText.Data [num].Text;
	}

	//エクササイズで集めた文字を見ることができるオブジェクトをアクティブにするメソッド
	public void CollectionOn(){
		//見ることができるオブジェクトをアクティブにする
		CollectionObj.SetActive(true);
		//コビトが明るくなり、閉じるボタンを有効
		StartCoroutine(GoColor255(KobitoSprite,1.0f,()=>
		{
			//閉じるボタンを有効にする
			MyException.Enable(CollectionCloseBtnSprite);
		})
		);
	}	
	//見ることができるオブジェクトを非アクティブにするメソッド
	public void CollectionOff(){
		//非アクティブにする
		CollectionObj.SetActive(false);
	}

///////////////////////////////////////////////ここからコルーチン(演出)//////////////////////////////////////////////

	//カラーチェンジ(255)
	public IEnumerator GoColor255(tk2dSprite sprite, float sec, System.Action cb)
	{
		// aTime grows by half the frame time, so the fade lasts 2 × sec seconds; with the 1.0
		// passed by CollectionOn that is about 2 s. Each frame the RGB channels are set to
		// aTime/sec, rising from near 0 to 1, while alpha is kept. yield return 0 waits one frame
		// between steps. cb runs once after the loop; a sec of 0 or less skips the loop and calls
		// cb at once.
		float aTime = 0.0f;
		while (aTime < sec)
		{
			aTime += Time.deltaTime/2;
			sprite.color = new Color(aTime/sec, aTime/sec, aTime/sec, sprite.color.a);
			yield return 0;
		}
		if (cb != null) cb();
		
		yield return 0;
	}

	
}
