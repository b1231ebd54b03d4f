/*
 * Clicking this object ends the stage. It plays the clear sound, hides the banner and icon ads,
 * and shows a large ad unless AttackMode is "Off". It then asks StageManager to save the stage and
 * send its log, starts the scene change through AdManager, and switches on the clear effect
 * object. Awake caches the scene objects the click needs. The two alpha coroutines fade tk2d
 * sprites.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// StageNum is the scene name with its first two characters removed; for example, a scene named
/// "st05" gives 5. A name of one character, or one whose remainder is empty or not digits, makes
/// Awake throw.
/// </summary>
public class ClearObj : MonoBehaviour {
	//クリアエフェクト用ゲームオブジェクト
	private GameObject JointObj;

	//フェードイン用ゲームオブジェクト
	private GameObject NewFadein;
	
	//ステージ管理用ゲームオブジェクト
	private GameObject StageManager;

	//ステージ番号を格納する入れ物
	private int StageNum;

	//くるくる3連星ゲームオブジェクト取得用
	private AdManager AM;

	// Use this for initialization
	void Awake()
	{
		//ステージ番号を取得
		StageNum = int.Parse(Application.loadedLevelName.Substring(2));
    
		//フェードイン用ゲームオブジェクトを取得
		NewFadein = GameObject.Find("NewFadeinAnime");
        //ステージ管理用ゲームオブジェクトを取得
        StageManager = GameObject.Find("StageManager");
		//くるくる3連星ゲームオブジェクト取得用
		AM = GameObject.Find("Ad").GetComponent<AdManager>();
		//エフェクト格納用ゲームオブジェクトを取得
        JointObj = GameObject.Find("Joint");
	}
	
	void Start () {
    
	}
    
    //ステージクリア専用オブジェクト
	void OnMouseDown()
	{
		//クリアオブジェクトがクリックされた時の音
		AudioController.Play ("クリア音");

		//アタック広告がOnの時
		if (PlayerPrefs.GetString ("AttackMode") == "On") {
			//バナー広告くん(下)を消します
			AM.AdHideBanner ();
			//バナー広告くん(上)を消します
			AM.AdHideBanner2 ();
			//クルマ広告を表示します
			AM.AdShowBigBanner ();
			//アイコン広告を消します
			AM.AdHideIcon ();
			//ステージをセーブする
			StageManager.SendMessage ("StageSave");
			//ステージクリア回数をLogを送る
			StageManager.SendMessage ("logToServer");
			//ステージを移動
			AM.SceanMove();
			//クリアブロックを取得
			JointObj.SetActive (true);
		//アタック広告がOffの時	
		} else if (PlayerPrefs.GetString ("AttackMode") == "Off") {
			//バナー広告(下)を消します
			AM.AdHideBanner ();
			//バナー広告(上)を消します
			AM.AdHideBanner2 ();
			//アイコン広告を消します
			AM.AdHideIcon ();
			//ステージをセーブする
			StageManager.SendMessage ("StageSave");
			//ステージクリア回数をLogを送る
			StageManager.SendMessage ("logToServer");
			//ステージを移動
			AM.SceanMove();
			//クリアブロックを取得
			JointObj.SetActive (true);
		} else {
			// Reached when AttackMode is neither "On" nor "Off", including when the key was never
			// saved and GetString returns its default. It behaves like the "On" branch, big banner
			// included. The SendMessage calls need a method of that name on StageManager, or Unity
			// logs an error.
			AM.AdHideBanner();
			AM.AdHideBanner2 ();
			AM.AdShowBigBanner ();
			AM.AdHideIcon ();
			StageManager.SendMessage ("StageSave");
			StageManager.SendMessage ("logToServer");
			AM.SceanMove();
			JointObj.SetActive (true);
		}
	}
	
///////////////////////////////////////////////ここからコルーチン(演出)//////////////////////////////////////////////	

	//アルファ0(255)
	public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb)
	{
		// Fades alpha from 1 to 0 over 2 × sec seconds, because time advances at half speed,
		// keeping RGB. cb runs after the last step.
		float aTime = 0.0f;
		while (aTime < sec)
		{
			aTime += Time.deltaTime/2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1 - aTime / sec);
			yield return 0;
		}
		if (cb != null) cb();
		
		yield return 0;
	}
	
	//アルファ255(0)
	public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb)
	{
		// The reverse of GoAlpha0: alpha rises from near 0 to 1 over 2 × sec seconds, then cb
		// runs.
		float aTime = 0.0f;
		while (aTime < sec)
		{
			aTime += Time.deltaTime/2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime/sec);
			yield return 0;
		}
		if (cb != null) cb();
		
		yield return 0;
	}
}
