/*
 * Plays a three-step opening in which each SerifuChange call advances TapCnt. The first two steps
 * fade PictureSprite out, swap in the next picture and the caption from OpText.Data at index
 * TapCnt, and fade back in while the tap button is held by MyException.Disable. The third step
 * fades the picture out and loads scene st01 without restoring the label.
 */
using UnityEngine;
using System.Collections;

public class Opening : MonoBehaviour
{
	public tk2dSprite PictureSprite;
	
	public UISprite TapBtnSprite;
	
	public UILabel SerifuLabel;
	
	public tk2dSprite BgBlackSprite;
	
	public TextList OpText;
	
	int TapCnt;
	
	void Start ()
	{
		AudioController.PlayMusic("タイトルBGM");
	}

	public void SerifuChange ()
	{
		TapCnt ++;
		if (TapCnt == 1) {
			MyException.Disable(TapBtnSprite);
			SerifuLabel.gameObject.SetActive(false);
			StartCoroutine(GoAlpha0(PictureSprite, 1.0f, ()=>{
				// TapCnt is read when the fade ends, so steps 1 and 2 use Data[1] and Data[2];
				// entry 0 is not read here.
				SerifuLabel.text = OpText.Data[TapCnt].Text;
				PictureSprite.SetSprite("op_picture_2");
				StartCoroutine(GoAlpha255(PictureSprite, 1.0f, ()=>{
					MyException.Enable(TapBtnSprite);
					SerifuLabel.gameObject.SetActive(true);
				}));
			}));
		}
		if (TapCnt == 2) {
			MyException.Disable(TapBtnSprite);
			SerifuLabel.gameObject.SetActive(false);
			StartCoroutine(GoAlpha0(PictureSprite, 1.0f, ()=>{
				SerifuLabel.text = OpText.Data[TapCnt].Text;
				PictureSprite.SetSprite("op_picture_3");
				StartCoroutine(GoAlpha255(PictureSprite, 1.0f, ()=>{
					MyException.Enable(TapBtnSprite);
					SerifuLabel.gameObject.SetActive(true);
				}));
			}));
		}
		if (TapCnt == 3) {
			SerifuLabel.gameObject.SetActive(false);
			StartCoroutine(GoAlpha0(PictureSprite, 1.0f, ()=>{
					Application.LoadLevel("st01");
			}));
		}
	}
	
	public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb)
	{
		var aTime = 0f;
		while (aTime < sec) {
			aTime += Time.deltaTime / 2;
			// Every call here passes 1.0, so alpha equals 1 - aTime, and the half-speed clock
			// makes the fade last about 2 s.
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
