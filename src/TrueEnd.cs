/*
 * Runs the five-step true ending, in which each SerifuChange call advances TapCnt. Each step
 * chains fades of the picture, two black overlays and a speech sprite, and changes the narration
 * in SerifuLabel along the way. In steps 1 to 4 the tap button goes to MyException.Disable at the
 * tap and to MyException.Enable when the key fade ends. Step 5 deactivates the button and ends
 * with a hint list and BtnObj shown.
 */
using UnityEngine;
using System.Collections;

public class TrueEnd : MonoBehaviour
{
	public tk2dSprite PictureSprite;
	
	public UISprite TapBtnSprite;
	
	public UILabel SerifuLabel;
	
	public tk2dSprite BgBlackSprite;
	public tk2dSprite BgBlack2Sprite;

	int TapCnt;
	
	public GameObject BtnObj;
	
	public GameObject PictureFrameObj;
	
	public tk2dSprite TalkSprite;
	
	void Start ()
	{
		AudioController.PlayMusic("トゥルーエンドBGM");
	}

	public void SerifuChange ()
	{
		TapCnt ++;
		if (TapCnt == 1) {
			MyException.Disable(TapBtnSprite);
			StartCoroutine(GoAlpha0(PictureSprite, 1.0f, ()=>{
				// TalkSprite's fade-in starts only after the button is re-enabled, so the next tap
				// can arrive while it is still fading.
				StartCoroutine(GoAlpha255(BgBlackSprite, 1.0f, ()=>{
					MyException.Enable(TapBtnSprite);
					StartCoroutine(GoAlpha255(TalkSprite, 1.0f, ()=>{}));
				}));
			}));
		}
		if (TapCnt == 2) {
			MyException.Disable(TapBtnSprite);
			TalkSprite.renderer.enabled = false;
			SerifuLabel.text = 
				"華やかな式場に燃えながら"+ "\n" +
				"奇声をあげて踊る女が一人" + "\n" +
				"\n" +
				"その女を見下げながら" + "\n" +
				"白雪姫は笑っていました" + "\n" +
				"\n" +
				"「お母様はどんな靴を" + "\n" +
				"履いても上手に踊るのね！」" + "\n" +
				"真っ赤に燃えた" + "\n" +
				"鉄の靴を履きながら踊る女は" + "\n" +
				"白雪姫の母だった";
			// The overlay fade-out and the picture fade-in run together, each about 2 s; only the
			// picture's callback re-enables the tap button.
			StartCoroutine(GoAlpha0(BgBlackSprite, 1.0f, ()=>{
				
			}));
			PictureSprite.SetSprite("trueend_2");
			StartCoroutine(GoAlpha255(PictureSprite, 1.0f, ()=>{
				MyException.Enable(TapBtnSprite);
			}));
		}
		if (TapCnt == 3) {
			MyException.Disable(TapBtnSprite);
			SerifuLabel.text = 
				"華やかな式場に燃えながら"+ "\n" +
				"奇声をあげて踊る女が一人" + "\n" +
				"\n" +
				"その女を見下げながら" + "\n" +
				"白雪姫は笑っていました" + "\n" +
				"\n" +
				"「お母様はどんな靴を" + "\n" +
				"履いても上手に踊るのね！」" + "\n" +
				"真っ赤に燃えた" + "\n" +
				"鉄の靴を履きながら踊る女は" + "\n" +
				"白雪姫の母だった";
			// The narration text is the same as in step 2, so this step changes only the picture,
			// the second overlay and the speech sprite.
			StartCoroutine(GoAlpha255(BgBlack2Sprite, 1.0f, ()=>{
				TalkSprite.renderer.enabled = true;
				TalkSprite.SetSprite("trueend_serihu_4");
			}));
			PictureSprite.SetSprite("trueend_3");
			StartCoroutine(GoAlpha255(PictureSprite, 1.0f, ()=>{
				MyException.Enable(TapBtnSprite);
			}));
		}
		if (TapCnt == 4) {
			MyException.Disable(TapBtnSprite);
			StartCoroutine(GoAlpha255(BgBlackSprite, 1.0f, ()=>{
				SerifuLabel.text = 
					"白雪姫はずっと・・・" + "\n" +
					"母が力尽きるまで笑っていたとさ";
				MyException.Enable(TapBtnSprite);
			}));
		}
		if (TapCnt == 5) {
			TapBtnSprite.gameObject.SetActive(false);
			TalkSprite.renderer.enabled = false;
			// BgBlackSprite already faded in at step 4, so this fade drops it back near alpha 0 on
			// its first frame and raises it again.
			StartCoroutine(GoAlpha255(BgBlackSprite, 1.0f, ()=>{
				SerifuLabel.color = new Color(255,255,255);
				SerifuLabel.pivot = UIWidget.Pivot.Left;
				// Keeps the current z while moving the label, now pivoted on its left edge, to x
				// -240, y 550.
				SerifuLabel.transform.localPosition = new Vector3(-240, 550, SerifuLabel.transform.localPosition.z);
				SerifuLabel.text = 
					"※コレクションヒント※" + "\n" +
					"【st13】本がたくさんある場所にいるよ" + "\n" +
					"【st17】暗くて狭い場所にいるよ" + "\n" +
					"【st18】蓋の後ろにいるよ" + "\n" +
					"【st20】本の中に隠れているよ" + "\n" +
					"【st22】ふかふかな場所の裏にいるよ" + "\n" +
					"【st24】埃っぽい場所にいるよ";
				BtnObj.SetActive(true);
			}));
		}
	}
	
	public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb)
	{
		var aTime = 0f;
		while (aTime < sec) {
			aTime += Time.deltaTime / 2;
			// Every call here passes 1.0, where sec - aTime equals 1 - aTime / sec.
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sec - aTime);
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
	
}
