/*
 * Handles the shared UI buttons across scenes. Awake picks which scene objects to look up by the
 * loaded scene name, and an Invoke of ActiveFalse then hides or repositions them. Update raycasts
 * the first touch, or the mouse click when there are no touches, and dispatches on the hit
 * object's name to sounds, scene loads, tweeting, the hint view, ad show/hide, and review actions.
 * Many fields, such as TweetPopUp, HintObj and NewFadein, are found only in stage scenes, which
 * reach the default branch, so the handlers that use them rely on running there. Ad calls happen
 * only when the PlayerPrefs key adEnable is "adon".
 */
using UnityEngine;
using System.Collections;
using System;
public class UiManager : MonoBehaviour {
	public string email="None";
	int StageNo;
	GameObject TweetPopUp;
	GameObject TweetCloseBtn;
	GameObject AdEscapeIcon;
	AdWebViewMenu HintObj;
	AdManager AM;
	Rectangle AdRectangle;
	GameObject JointObj;
	tk2dSprite StageNumSprite;
	GameObject NewFadein;
	GameObject HintBtnObj;
	GameObject HintCloseBtnObj;
	public string subject;
	string StorURL;
	public GameObject ReviewPopUpObj;
	int ReviewDispNum;

	GameObject EscapeWall;
	AdEscapeWall AEW;

	ResultManager RM;
	TitleManager TM;
	Vector3 TempCenterPos;

	void Awake () {
		AM = GameObject.Find ("Ad").GetComponent<AdManager> ();
		ReviewDispNum = PlayerPrefs.GetInt("reviewdisp",0);
		StorURL = PlayerPrefs.GetString("reviewurl","http://bit.ly/1wecbay");
		email =	"bugreport@studio.example";
		subject = "ヘンゼルとグレーテル：不具合報告";
		subject =  WWW.EscapeURL(subject).Replace("+","%20");
		subject += "ver103";

		// Title and Result need the escape wall and their scene manager, and StageSelect only
		// schedules ActiveFalse. The listed ending and opening scenes look nothing up. Every other
		// scene is treated as a stage.
		switch(Application.loadedLevelName){
		case "Title":
			EscapeWall = GameObject.Find( "Escape_wall" );
			AEW = GameObject.Find ("Escape_wall").GetComponent<AdEscapeWall>();
			TM = GameObject.Find("TitleManager").GetComponent<TitleManager>();
			// GameObject.Find only returns active objects, so the wall is found while active here
			// and hidden later by ActiveFalse on a following frame.
			Invoke( "ActiveFalse",0.0001f);
			break;
		case "Result":
			EscapeWall = GameObject.Find( "Escape_wall" );
			AEW = GameObject.Find ("Escape_wall").GetComponent<AdEscapeWall>();
			RM = GameObject.Find("ResultManager").GetComponent<ResultManager>();
			Invoke( "ActiveFalse",0.0001f);
			break;
		case "StageSelect":
			Invoke( "ActiveFalse",0.0001f);
			break;
		case "Opening":
			break;
		case "BadEnd":
			break;
		case "HappyEnd":
			break;
		case "TrueEnd":
			break;
		default:
			EscapeWall = GameObject.Find( "Escape_wall" );
			AEW = GameObject.Find ("Escape_wall").GetComponent<AdEscapeWall>();
			// The stage number is the scene name from the third character on: "St13" gives 13. A
			// non-numeric remainder makes int.Parse throw.
			StageNo = int.Parse( Application.loadedLevelName.Substring(2) );
			HintObj = GameObject.Find("HintCloseBtn").GetComponent<AdWebViewMenu>();
			HintObj.HintShow(StageNo);
			TweetPopUp = GameObject.Find("TweetpopUp");
			TweetCloseBtn = GameObject.Find("tweet_close_btn");
			JointObj = GameObject.Find("Joint");
			StageNumSprite = GameObject.Find("JointNum").GetComponent<tk2dSprite>();
			// Shows the stage number sprite, e.g. "n_13" for stage 13.
			StageNumSprite.SetSprite("n_"+StageNo);
			NewFadein = GameObject.Find ("NewFadeinAnime");
			HintBtnObj = GameObject.Find ("btn_hint");
			HintCloseBtnObj = GameObject.Find ("HintCloseBtn");
			TempCenterPos = GameObject.Find ("BgDummy").transform.localPosition;
			Invoke( "ActiveFalse",0.0001f);
			break;
		}
	}
	void Start(){
		// Hides MoreApp when ads are off. The null check covers scenes without that object.
		if(PlayerPrefs.GetString ("adEnable") == "adoff" && GameObject.Find("MoreApp") != null) {
			GameObject.Find ("MoreApp").SetActive(false);
		}
	}

	/// <summary>
	/// Only touch 0 in its Began phase is handled. The mouse branch runs only when there are no
	/// touches and repeats the same dispatch, so a change to one switch must be made in both. Hits
	/// come from 3D physics raycasts, so buttons need colliders.
	/// </summary>
	void Update () {
		if (Input.touchCount > 0)
		{
			// 画面を触っていた時なにをするかこの下に記入する
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);

				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, Mathf.Infinity))
				{
					switch (hit.transform.name)
					{
					case "btn_home":
						AudioController.Play("0sys_itemget");
						GoHome ();
						break;
					case "tweet_btn":
						AudioController.Play("0sys_itemget");
						StartCoroutine(Tweet());
						break;
					case "btn_twitter":
						AudioController.Play("0sys_itemget");
						// Non-stage scenes tweet at once. Stage scenes show TweetPopUp first, and
						// its tweet_btn starts the tweet.
						if(Application.loadedLevelName == "Title" || Application.loadedLevelName == "Result" || Application.loadedLevelName == "StageSelect"
						   || Application.loadedLevelName == "HappyEnd"){
							StartCoroutine(Tweet());
						}
						else
						{
							TweetPopUp.SetActive(true);
						}
						break;
					case "tweet_close_btn":
						AudioController.Play("0sys_close");
						// The collider is switched off so the close button cannot fire again.
						// PopUpClose turns it back on and hides the popup 0.27 seconds later.
						TweetCloseBtn.collider.enabled = false;
						Invoke("PopUpClose",0.27f);
						break;
					case "btn_hint":
						AudioController.Play("0sys_itemget");
						// Opening the hint enables its close collider and hides the big banner.
						// HintCloseBtn reverses both steps.
						HintView(true);
						HintCloseBtnObj.collider.enabled = true;
						AdHide("BigBanner");
						break;
					case "HintCloseBtn":
						AudioController.Play("0sys_close");
						HintView(false);
						HintCloseBtnObj.collider.enabled = false;
						AdShow("BigBanner");
						break;
					case "btn_start":
						AudioController.Play("0sys_itemget");
						GoOpening();
						break;
					case "btn_next":
						Debug.Log ("aaaaaaaaallllllffff");
						AudioController.Play("0sys_itemget");
						SceneMove("next");
						break;
					case "btn_retry":
						AudioController.Play("0sys_itemget");
						SceneMove("retry");
						break;
					case "btn_select":
						AudioController.Play("0sys_itemget");
						SceneMove("select");
						break;
					case "btn_second_start":
						AudioController.Play("0sys_itemget");
						SceneMove("st13");
						break;

					case "BtnClose":
						AudioController.Play("0sys_close");
						EscapeWall.SetActive(false);
						AEW.VisibilityOff();
						break;
					case "btn_line":
						AudioController.Play("0sys_itemget");
						string message = "『脱出ゲーム ヘンゼルとグレーテル～お菓子の家から脱出～』おすすめのアプリ！！→" + PlayerPrefs.GetString("lineurl","http://bit.ly/TGGN7a") ;
						string url = "http://line.me/R/msg/text/?"+WWW.EscapeURL(message);
						Application.OpenURL(url);
						break;
					default:
						break;
					}
					// Checked after the name switch, so any object tagged "review" also goes to
					// Review, whatever its name.
					if(hit.transform.tag == "review")
					{
						Review(hit.transform.name);
					}
					Debug.Log(hit.transform.name );
				}
			}
		}
		else if(Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, Mathf.Infinity))
			{
				Debug.Log("Hit.transform.name =" + hit.transform.name);
				switch (hit.transform.name)
				{
				case "btn_home":
					AudioController.Play("0sys_itemget");
					GoHome ();
					break;
				case "tweet_btn":
					AudioController.Play("0sys_itemget");
					StartCoroutine(Tweet());
					break;
				case "btn_twitter":
					AudioController.Play("0sys_itemget");
					if(Application.loadedLevelName == "Title" || Application.loadedLevelName == "Result" || Application.loadedLevelName == "StageSelect"
					   || Application.loadedLevelName == "HappyEnd"){
						StartCoroutine(Tweet());
					}
					else
					{
						TweetPopUp.SetActive(true);
					}
					break;
				case "tweet_close_btn":
					AudioController.Play("0sys_close");
					TweetCloseBtn.collider.enabled = false;
					Invoke("PopUpClose",0.27f);
					break;
				case "btn_hint":
					AudioController.Play("0sys_itemget");
					HintView(true);
					HintCloseBtnObj.collider.enabled = true;
					AdHide("BigBanner");
					break;
				case "HintCloseBtn":
					AudioController.Play("0sys_close");
					HintView(false);
					HintCloseBtnObj.collider.enabled = false;
					AdShow("BigBanner");
					break;
				case "btn_start":
					AudioController.Play("0sys_itemget");
					GoOpening();
					break;
				case "btn_next":
					Debug.Log ("aaaaaaaaallllllffff");
					AudioController.Play("0sys_itemget");
					SceneMove("next");
					break;
				case "btn_retry":
					AudioController.Play("0sys_itemget");
					SceneMove("retry");
					break;
				case "btn_select":
					AudioController.Play("0sys_itemget");
					SceneMove("select");
					break;
				case "btn_second_start":
					AudioController.Play("0sys_itemget");
					SceneMove("st13");
					break;

				case "BtnClose":
					AudioController.Play("0sys_close");
					EscapeWall.SetActive(false);
					AEW.VisibilityOff();
					break;
				case "btn_line":
					AudioController.Play("0sys_itemget");
					string message = "『脱出ゲーム ヘンゼルとグレーテル～お菓子の家から脱出～』おすすめのアプリ！！→" + PlayerPrefs.GetString("lineurl","http://bit.ly/TGGN7a") ;
					string url = "http://line.me/R/msg/text/?"+WWW.EscapeURL(message);
					Application.OpenURL(url);
					break;
				default:
					break;
				}
				if(hit.transform.tag == "review")
				{
					Review(hit.transform.name);
				}
			}
		}
	}
	

	/// <summary>
	/// Calls AM.SceanMove before leaving any scene except Result. "retry" and "next" send Fadeout
	/// with a number to NewFadein, and "next" passes 3 for stages 24 and 36 and 2 otherwise.
	/// </summary>
	void SceneMove(string where)
	{
		if (Application.loadedLevelName != "Result") {
			AM.SceanMove ();
		}
		switch(where)
		{
		case "retry":
			NewFadein.SendMessage("Fadeout",1);
			break;
		case "select":
			GoStageSelect();
			break;
		case "st13":
			Application.LoadLevel ("St13");
			break;
		case "next":
			if(StageNo==24 || StageNo ==36){
				NewFadein.SendMessage("Fadeout",3);
			}else
			{
				NewFadein.SendMessage("Fadeout",2);
			}
			break;
		default:
			break;
		}
	}

	void AdShow(string AdName)
	{
		// A missing adEnable key reads as an empty string, so no ad is shown until it is set to
		// "adon". AdHide is gated the same way.
		if (PlayerPrefs.GetString ("adEnable") == "adon") {
			switch (AdName)
			{
			case "Banner":
				AM.AdShowBanner();
				break;
			case "Icon":
				AM.AdShowIcon();
				break;
			case "Rectangle":
				AdRectangle.CollOn();
				break;
			case "BigBanner":
				AM.AdShowBigBanner();
				break;
			default:
				break;
			}
		}
	}

	void AdHide(string AdName)
	{
		if (PlayerPrefs.GetString ("adEnable") == "adon") {
			switch (AdName)
			{
			case "Banner":
				AM.AdHideBanner();
				break;
			case "Icon":
				AM.AdHideIcon();
				break;
			case "Rectangle":
				AdRectangle.CollOff();
				break;
			case "BigBanner":
				AM.AdHideBigBanner();
				break;
			default:
				break;
			}
		}
	}

	IEnumerator HintAdShow(){
		yield return new WaitForSeconds (0.95f);
		HintCloseBtnObj.collider.enabled = true;
		AM.AdShowBanner ();
	}

	/// <summary>
	/// Invoked from the tweet close handler. It restores the collider that handler disabled, then
	/// hides the popup.
	/// </summary>
	void PopUpClose()
	{
		TweetCloseBtn.collider.enabled = true;
		TweetPopUp.SetActive(false);
	}

	/// <summary>
	/// Like SceneMove, this skips AM.SceanMove when leaving Result.
	/// </summary>
	void GoHome(){
		if (Application.loadedLevelName != "Result") {
			AM.SceanMove ();
		}
		Application.LoadLevel ("Title");
	}
	void GoStageSelect(){
		Application.LoadLevel ("StageSelect");
	}
	void GoOpening(){
		AM.SceanMove ();
		Application.LoadLevel ("Opening");
	}


	/// <summary>
	/// Posts com=1 and the saved MyScore to a server and waits for the reply. The URL-escaped reply
	/// text becomes the text of a Twitter tweet intent, which is opened in the browser.
	/// </summary>
	IEnumerator Tweet() {
		string getMessageUrl = "http://tweet.example/hengure/twitter/str_a.php";

		WWWForm form = new WWWForm();
		form.AddField("com", 1);
		form.AddField("point",PlayerPrefs.GetInt ("MyScore"));
		WWW www = new WWW(getMessageUrl,form);
		yield return www;
		Debug.Log (www.text);
		string format = "https://twitter.com/intent/tweet?&text={0}";
		string url = string.Format(format, WWW.EscapeURL(www.text));
		Application.OpenURL(url);
	}

	void HintView(bool IconView) {
		if(IconView == true)
		{
			HintObj.SetVisibilityOn();
		}else{
			HintObj.SetVisibilityOff();
		}
	}

	/// <summary>
	/// Runs via Invoke after Awake has found the objects. In stage scenes the escape wall and Joint
	/// are moved to BgDummy's x and y, keeping their own z, and then deactivated. Title and Result
	/// only hide the wall.
	/// </summary>
	void ActiveFalse()
	{
		switch(Application.loadedLevelName){
		case "Title":
			EscapeWall.SetActive(false);
			break;
		case "Result":
			EscapeWall.SetActive(false);
			break;
		case "StageSelect":
			break;
		default:
			EscapeWall.transform.localPosition = new Vector3 (TempCenterPos.x,TempCenterPos.y,EscapeWall.transform.localPosition.z);
			JointObj.transform.localPosition = new Vector3 (TempCenterPos.x,TempCenterPos.y,JointObj.transform.localPosition.z);
			EscapeWall.SetActive(false);
			JointObj.SetActive(false);
			break;
		}
	}

	//かんそうちょーだいボタン
	void Review(string menu){
		// Dispatches on the name of the hit "review"-tagged object. Both review cases open StorURL
		// each time but set ReviewFin to 1 only the first time. The popup variant also hides the
		// popup and turns the escape wall on at that first time.
		switch(menu)
		{
		case "PopUpReview":
			if(PlayerPrefs.GetInt("ReviewFin") != 1)
			{
				PlayerPrefs.SetInt("ReviewFin",1);

				ReviewPopUpObj.SetActive(false);
				AEW.escape_wall_on();
				Application.OpenURL(StorURL);
			}else if(PlayerPrefs.GetInt("ReviewFin") == 1)
			{
				Application.OpenURL(StorURL);
			}
			break;
		case "Review":
			AudioController.Play("移動音");
			if(PlayerPrefs.GetInt("ReviewFin") != 1)
			{
				PlayerPrefs.SetInt("ReviewFin",1);

				Application.OpenURL(StorURL);
			}else if(PlayerPrefs.GetInt("ReviewFin") == 1)
			{
				Application.OpenURL(StorURL);
			}
			break;
		case "Report":
			// Opens a mail draft using the subject escaped in Awake.
			Application.OpenURL("mailto:"+ email+ "?subject=" +subject);
			break;
		case "Close":
			AudioController.Play("閉じる音");
			ReviewPopUpObj.SetActive (false);
			EscapeWall.SetActive (true);
			AEW.escape_wall_on();
			break;
		default:
			break;
		}
	}


	
	
	//次第に消える
	public IEnumerator GoAlpha0(tk2dSprite sprite,float sec,Action cb = null) {
		float aTime = 0.0f;
		while (aTime < sec) { 
			aTime += Time.deltaTime/2;
			// Alpha here is sec - aTime, not a ratio: with sec 1 it runs from 1 to 0, and with sec
			// 0.5 it starts near 0.5. The duration is again about 2*sec seconds.
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, sec - aTime);
			yield return 0;
		}
		if (cb != null) cb ();
		yield return 0;
	}
	
	//次第に現れる
	public IEnumerator GoAlpha255(tk2dSprite sprite,float sec,Action cb = null) {
		float aTime = 0.0f;
		while (aTime < sec) { 
			aTime += Time.deltaTime/2;
			// Same as BadEnd's version: alpha is aTime/sec, over about 2*sec seconds, and then the
			// callback runs.
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, aTime/sec);
			yield return 0;
		}
		if (cb != null) cb ();
		yield return 0;
	}
}
