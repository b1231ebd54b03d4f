/*
 * Runs a thirteen-step ending slideshow in which each SerifuChange call advances TapCnt. In most
 * steps the matching branch fades PictureSprite out, sets the caption from OpText and fades the
 * picture back in. During those fades the tap button goes to MyException.Disable and later to
 * MyException.Enable, and the caption label stays hidden, so its text changes while unseen. Steps
 * 4, 7 and 9 swap the caption at once with no fade. Step 3 switches music from Ending01 to
 * Ending02. The last step fades in Picture2Sprite, then reveals Picture3Sprite and Btn.
 */
using UnityEngine;
using System.Collections;

public class HappyEnd : MonoBehaviour
{
	public tk2dSprite PictureSprite;
	public tk2dSprite Picture2Sprite;
	public tk2dSprite Picture3Sprite;
	
	public UISprite TapBtnSprite;
	
	public UILabel SerifuLabel;
	
	public tk2dSprite BgBlackSprite;
	
	public TextList OpText;
	
	public GameObject Btn;
	
	int TapCnt;
	
	void Start ()
	{
		AudioController.PlayMusic("Ending01");
		// Written each time this scene starts, under the key ending4.
		PlayerPrefs.SetString("ending4", "OK");
	}

	/// <summary>
	/// Each caption index is read from TapCnt inside the fade callback, about 2 s after the tap.
	/// Steps read indices 1 through 12, so OpText.Data needs at least 13 entries; entry 0 is not
	/// read here.
	/// </summary>
	public void SerifuChange ()
	{
		TapCnt ++;
		if (TapCnt == 1) {
			AudioController.Play("0sys_move_item");
			MyException.Disable(TapBtnSprite);
			SerifuLabel.gameObject.SetActive(false);
			StartCoroutine(GoAlpha0(PictureSprite, 1.0f, ()=>{
				SerifuLabel.text = OpText.Data[TapCnt].Text;
				PictureSprite.renderer.enabled = true;
				StartCoroutine(GoAlpha255(PictureSprite, 1.0f, ()=>{
					MyException.Enable(TapBtnSprite);
					SerifuLabel.gameObject.SetActive(true);
				}));
			}));
		}
		if (TapCnt == 2) {
			AudioController.Play("0sys_move_item");
			MyException.Disable(TapBtnSprite);
			SerifuLabel.gameObject.SetActive(false);
			StartCoroutine(GoAlpha0(PictureSprite, 1.0f, ()=>{
				SerifuLabel.text = OpText.Data[TapCnt].Text;
				// The renderer is switched off before the fade-in, so alpha rises with nothing
				// drawn and only the caption appears. Steps 6 and 10 repeat this, and steps 5, 8
				// and 11 turn the renderer back on.
				PictureSprite.renderer.enabled = false;
				StartCoroutine(GoAlpha255(PictureSprite, 1.0f, ()=>{
					MyException.Enable(TapBtnSprite);
					SerifuLabel.gameObject.SetActive(true);
				}));
			}));
		}
		if (TapCnt == 3) {
			AudioController.Stop("Ending01");
			AudioController.Play("0sys_move_item");
			// Deactivates the whole tap button object rather than only passing it to
			// MyException.Disable; the final callback of this step reactivates it.
			TapBtnSprite.gameObject.SetActive(false);
			SerifuLabel.gameObject.SetActive(false);
			StartCoroutine(GoAlpha0(PictureSprite, 1.0f, ()=>{
				// Ending02 starts only once the picture is fully faded out, after Ending01 was
				// stopped at the tap.
				AudioController.Play("Ending02");
				SerifuLabel.text = OpText.Data[TapCnt].Text;
				StartCoroutine(GoAlpha255(PictureSprite, 1.0f, ()=>{
					TapBtnSprite.gameObject.SetActive(true);
					MyException.Enable(TapBtnSprite);
					SerifuLabel.gameObject.SetActive(true);
				}));
			}));
		}
		if (TapCnt == 4) {
			AudioController.Play("0sys_move_item");
			SerifuLabel.text = OpText.Data[TapCnt].Text;
		}
		if (TapCnt == 5) {
			AudioController.Play("0sys_move_item");
			MyException.Disable(TapBtnSprite);
			SerifuLabel.gameObject.SetActive(false);
			StartCoroutine(GoAlpha0(PictureSprite, 1.0f, ()=>{
				SerifuLabel.text = OpText.Data[TapCnt].Text;
				PictureSprite.renderer.enabled = true;
				PictureSprite.SetSprite("result_picture_2");
				StartCoroutine(GoAlpha255(PictureSprite, 1.0f, ()=>{
					MyException.Enable(TapBtnSprite);
					SerifuLabel.gameObject.SetActive(true);
				}));
			}));
		}
		if (TapCnt == 6) {
			AudioController.Play("0sys_move_item");
			MyException.Disable(TapBtnSprite);
			SerifuLabel.gameObject.SetActive(false);
			StartCoroutine(GoAlpha0(PictureSprite, 1.0f, ()=>{
				SerifuLabel.text = OpText.Data[TapCnt].Text;
				PictureSprite.renderer.enabled = false;
				StartCoroutine(GoAlpha255(PictureSprite, 1.0f, ()=>{
					MyException.Enable(TapBtnSprite);
					SerifuLabel.gameObject.SetActive(true);
				}));
			}));
		}
		if (TapCnt == 7) {
			AudioController.Play("0sys_move_item");
			SerifuLabel.text = OpText.Data[TapCnt].Text;
		}
		if (TapCnt == 8) {
			AudioController.Play("0sys_move_item");
			MyException.Disable(TapBtnSprite);
			SerifuLabel.gameObject.SetActive(false);
			StartCoroutine(GoAlpha0(PictureSprite, 1.0f, ()=>{
				SerifuLabel.text = OpText.Data[TapCnt].Text;
				PictureSprite.renderer.enabled = true;
				PictureSprite.SetSprite("result_picture_3");
				StartCoroutine(GoAlpha255(PictureSprite, 1.0f, ()=>{
					MyException.Enable(TapBtnSprite);
					SerifuLabel.gameObject.SetActive(true);
				}));
			}));
		}
		if (TapCnt == 9) {
			AudioController.Play("0sys_move_item");
			SerifuLabel.text = OpText.Data[TapCnt].Text;
		}
		if (TapCnt == 10) {
			AudioController.Play("0sys_move_item");
			MyException.Disable(TapBtnSprite);
			SerifuLabel.gameObject.SetActive(false);
			StartCoroutine(GoAlpha0(PictureSprite, 1.0f, ()=>{
				SerifuLabel.text = OpText.Data[TapCnt].Text;
				PictureSprite.renderer.enabled = false;
				StartCoroutine(GoAlpha255(PictureSprite, 1.0f, ()=>{
					MyException.Enable(TapBtnSprite);
					SerifuLabel.gameObject.SetActive(true);
				}));
			}));
		}
		if (TapCnt == 11) {
			AudioController.Play("0sys_move_item");
			MyException.Disable(TapBtnSprite);
			SerifuLabel.gameObject.SetActive(false);
			StartCoroutine(GoAlpha0(PictureSprite, 1.0f, ()=>{
				SerifuLabel.text = OpText.Data[TapCnt].Text;
				PictureSprite.renderer.enabled = true;
				PictureSprite.SetSprite("result_picture_4");
				StartCoroutine(GoAlpha255(PictureSprite, 1.0f, ()=>{
					MyException.Enable(TapBtnSprite);
					SerifuLabel.gameObject.SetActive(true);
				}));
			}));
		}
		if (TapCnt == 12) {
			AudioController.Play("0sys_move_item");
			MyException.Disable(TapBtnSprite);
			// Only the picture fades out here, and the label stays visible; nothing fades back in,
			// so the picture is left transparent for step 13.
			StartCoroutine(GoAlpha0(PictureSprite, 1.0f, ()=>{
				SerifuLabel.text = OpText.Data[TapCnt].Text;
				MyException.Enable(TapBtnSprite);
			}));
		}
		if (TapCnt == 13) {
			SerifuLabel.gameObject.SetActive(false);
			TapBtnSprite.gameObject.SetActive(false);
			// Lasts about 6 s. The tap button is now inactive and is not restored, so the button
			// cannot trigger a step past 13.
			StartCoroutine(GoAlpha255(Picture2Sprite, 3.0f, ()=>{
				Picture3Sprite.renderer.enabled = true;
				Btn.SetActive(true);
			}));
		}
	}
	
	public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb)
	{
		var aTime = 0f;
		while (aTime < sec) {
			aTime += Time.deltaTime / 2;
			// Every call in this class passes 1.0, where sec - aTime equals 1 - aTime / sec. The
			// clock runs at half speed, so after 1 s of real time aTime is 0.5 and alpha is 0.5,
			// and the whole fade takes about 2 s.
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
		// The callback runs on the frame after the last alpha write. Because aTime can overshoot
		// sec, the final alpha can land slightly past 0 or 1.
		if (cb != null) {
			cb();
		}
		yield return 0;
	}
}
