/*
 * Plays a tap-driven ending sequence. Start fades an opening caption in and out, then shows the
 * tap target. Update turns the first touch into a raycast, and only a hit on the object named
 * BtnTap counts. Each counted tap advances a counter that selects the next step in BtnTapAction.
 * While a step's fades run, BtnTapObj is hidden, and a fade callback shows it again, so the
 * counter moves at most once per finished step. After the fifth tap the tap target stays hidden
 * and BtnObj is shown instead.
 */
using UnityEngine;
using System.Collections;

public class Ending : MonoBehaviour {
		
	public GameObject[] BgObj;
	public tk2dSprite[] FontSprite;
	public GameObject SerifuObj;
	public GameObject BtnTapObj;
	/// <summary>
	/// Starts at 0, so the first tap selects step 1; values above 5 match no step and change
	/// nothing.
	/// </summary>
	private int BtnTapCnt;
	public GameObject BtnObj;
	
	public UILabel Name;
	public UILabel Serifu;
	public tk2dSprite BgSprite;
	public tk2dSprite EndFontSprite;
	public tk2dSprite CongratulationSprite;
	public tk2dSprite[] BgTownSprite;
	public tk2dSprite BgBlackSprite;
	
	
	// Use this for initialization
	void Start () {
	
		Singleton<SoundManager>.Instance.PlayBGM("エンディング", true);
		StartCoroutine(GoAlpha255(FontSprite[0], 1.0f, ()=>{
			StartCoroutine(GoAlpha0(FontSprite[0], 3.0f, ()=>{
				BtnTapObj.SetActive(true);
			}));
		}));
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Input.touchCount == 0) {
			return;
		}
		
		// Only the Began phase of the first touch counts, so a held finger advances the sequence
		// once.
		if (Input.GetTouch(0).phase == TouchPhase.Began) {
			
			//タップした座標からRayを飛ばす.
			Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
			RaycastHit hit = new RaycastHit();
			// An inactive BtnTapObj has no active collider for this ray to hit, which is how steps
			// ignore taps while their fades run.
			if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {
				if (hit.transform.name == "BtnTap") {
					Singleton<SoundManager>.Instance.PlaySE("決定ボタン");
					BtnTapAction();
				}
			}
		}
		
	}
	
	private void BtnTapAction() {
		
		BtnTapCnt ++;
		if (BtnTapCnt == 1) {
			FontSprite[0].renderer.enabled = false;
			SerifuObj.SetActive(true);
		}
		if (BtnTapCnt == 2) {
			BtnTapObj.SetActive(false);
			SerifuObj.SetActive(false);
			StartCoroutine(GoAlpha255(FontSprite[1], 1.0f, ()=>{
				StartCoroutine(GoAlpha0(FontSprite[1], 1.0f, ()=>{
					BtnTapObj.SetActive(true);
				}));
			}));
		}
		if (BtnTapCnt == 3) {
			BtnTapObj.SetActive(false);
			StartCoroutine(GoAlpha0(BgSprite, 1.0f, ()=>{
				BtnTapObj.SetActive(true);
			}));
			// Runs about 6 s alongside the 2 s background fade and has an empty callback, so the
			// tap target returns before this caption finishes fading.
			StartCoroutine(GoAlpha0(FontSprite[2], 3.0f, ()=>{
			}));
		}
		if (BtnTapCnt == 4) {
			SerifuObj.SetActive(true);
			BtnTapObj.SetActive(false);
			StartCoroutine(GoAlpha0(BgBlackSprite, 3.0f, ()=>{
			}));
			// Starts one GoColor0 per town sprite, each with the same callback, so the BgObj swap
			// and the return of BtnTapObj run once per sprite. With an empty array BtnTapObj never
			// comes back.
			for (int i=0; i < BgTownSprite.Length; i ++) {
				StartCoroutine(GoColor0(BgTownSprite[i], 3.0f, ()=>{
					BgObj[0].SetActive(false);
					BgObj[1].SetActive(true);
					BtnTapObj.SetActive(true);
				}));
			}

			StartCoroutine(GoAlpha255(BgSprite, 3.0f, ()=>{
			}));
			Name.text = "神代美幸";
			Serifu.text = "あれ？\nあそこで遊んでるのは実樹？\nあっ、待ちなさい！実樹〜！！";
		}
		if (BtnTapCnt == 5) {
			StartCoroutine(GoAlpha0(BgSprite, 3.0f, ()=>{
			}));
			SerifuObj.SetActive(false);
			BtnTapObj.SetActive(false);
			StartCoroutine(GoAlpha255(EndFontSprite, 1.0f, ()=>{
			}));
			StartCoroutine(GoAlpha255(CongratulationSprite, 1.0f, ()=>{
				BtnObj.SetActive(true);
			}));
		}
	}
	
	/// <summary>
	/// Time advances at half speed, so a fade lasts 2 × sec seconds: sec 1.0 takes about 2 s. Alpha
	/// falls from 1 to 0.
	/// </summary>
	public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb)
	{
		var aTime = 0f;
		while (aTime < sec) {
			aTime += Time.deltaTime / 2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1 - aTime / sec);
			yield return 0;
		}
		if (cb != null) {
			cb();
		}
		yield return 0;
	}
	
	public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb)
	{
		var aTime = 0f;
		while (aTime < sec) {
			aTime += Time.deltaTime / 2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
			yield return 0;
		}
		if (cb != null) {
			cb();
		}
		yield return 0;
	}
	
	/// <summary>
	/// Dims RGB from 1 toward black and keeps alpha, like GoAlpha0.
	/// </summary>
	public IEnumerator GoColor0(tk2dSprite sprite, float sec, System.Action cb)
	{
		var aTime = 0f;
		while (aTime < sec) {
			// With sec 3.0 the channels reach 0.5 after about 3 s of real time and black after
			// about 6 s.
			aTime += Time.deltaTime / 2;
			sprite.color = new Color(1 - aTime / sec, 1 - aTime / sec, 1 - aTime / sec, sprite.color.a);
			yield return 0;
		}
		if (cb != null) {
			cb();
		}
		yield return 0;
	}
	

}
