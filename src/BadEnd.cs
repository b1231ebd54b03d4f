/*
 * Plays a tap-driven bad-ending cutscene. Each call to SerifuChange advances TapCnt and runs the
 * step for that count, swapping the picture sprite, dialogue text and label color between fades.
 * The fades are coroutines that run a callback when they finish, so each following action sits
 * inside the previous fade's callback. The tap button is disabled while an animated step runs and
 * re-enabled from the last callback, so a tap cannot start a new step in the middle of a fade. The
 * ninth step hides the tap button and shows BtnObj.
 */
using UnityEngine;
using System.Collections;
using System;

public class BadEnd : MonoBehaviour
{
		public tk2dSprite PictureSprite;
		public UISprite TapBtnSprite;
		public UILabel SerifuLabel;
		public tk2dSprite BgBlackSprite;
		/// <summary>
		/// Number of taps so far; it selects the step in SerifuChange. Counts above 9 match no
		/// branch, so later calls change nothing.
		/// </summary>
		int TapCnt;
		public tk2dSprite PrinceTalkSprite;
		public tk2dSprite BloodSprite;
		public GameObject BtnObj;

		// Use this for initialization
		void Start ()
		{
				AudioController.PlayMusic ("バッドエンドBGM");
		}

		/// <summary>
		/// Advances the cutscene by one step per call. Steps 5 and 6 change only the text, with no
		/// fade and no button lock.
		/// </summary>
		public void SerifuChange ()
		{
				TapCnt++;
				if (TapCnt == 1) {
						// Disabled before the fade starts and re-enabled only in the innermost
						// callback, so this step can finish before the next tap is accepted.
						MyException.Disable (TapBtnSprite);
						StartCoroutine (GoAlpha0 (PictureSprite, 1, () => {
								SerifuLabel.text = "そこには三つのガラスの棺桶があり\n" +
										"白雪姫はその棺桶をのぞくと\n" +
										"そこには行方不明になった女性二人が\n" +
										"眠っていました\n\n" +
										"「あっ・・・！」";
								// The sprite is swapped only after the fade-out finishes, while
								// alpha is 0, so the change is not visible.
								PictureSprite.SetSprite ("badend_2");
								StartCoroutine (GoAlpha255 (PictureSprite, 1, () => {
										MyException.Enable (TapBtnSprite);
										return;
								}));
								return;
						}));
				} else if (TapCnt == 2) {
						//Fade
						MyException.Disable (TapBtnSprite);
						// Chains six fades: out, badend_3 in and out, badend_4 in and out, then
						// badend_5 in with the label shown again. At sec 1 each fade takes about 2
						// seconds, so the button stays locked for about 12 seconds.
						StartCoroutine (GoAlpha0 (PictureSprite, 1, () => {
								SerifuLabel.gameObject.SetActive (false);
								PictureSprite.SetSprite ("badend_3");
								StartCoroutine (GoAlpha255 (PictureSprite, 1, () => {
										StartCoroutine (GoAlpha0 (PictureSprite, 1, () => {
												PictureSprite.SetSprite ("badend_4");
												StartCoroutine (GoAlpha255 (PictureSprite, 1, () => {
														StartCoroutine (GoAlpha0 (PictureSprite, 1, () => {
																PictureSprite.SetSprite ("badend_5");
																SerifuLabel.gameObject.SetActive (true);
																SerifuLabel.text = "「・・・・・・思い出した\n" +
																		"私、王子様に・・・」";
					
																StartCoroutine (GoAlpha255 (PictureSprite, 1, () => {
																		MyException.Enable (TapBtnSprite);
																		return;
																}));
																return;
														}));
														return;
												}));
												return;
										}));
										return;
								}));
								return;
						}));
				} else if (TapCnt == 3) {
						//王子
						MyException.Disable (TapBtnSprite);
						// The black background fades in first. The white text and badend_6 are set
						// only once it is opaque, and then the picture fades in.
						StartCoroutine (GoAlpha255 (BgBlackSprite, 1, () => {
								SerifuLabel.color = new Color (255f, 255f, 255f);
								SerifuLabel.text = "「姫、思い出しちゃったんだ\n" +
										"あの日の夜のこと・・・」";
								PictureSprite.SetSprite ("badend_6");
								StartCoroutine (GoAlpha255 (PictureSprite, 1, () => {
										MyException.Enable (TapBtnSprite);
										return;
								}));
								return;
						}));
				} else if (TapCnt == 4) {
						// Text and black color are set at once, and the black background fades out
						// to reveal them. The button returns when the fade ends.
						MyException.Disable (TapBtnSprite);
						//一人称
						SerifuLabel.color = new Color (0f, 0f, 0f);
						SerifuLabel.text = "その声に気づいて振り返ると\n" +
								"そこには王子様が・・・\n" +
								"片手には斧が握られていました";
						StartCoroutine (GoAlpha0 (BgBlackSprite, 1, () => {
								MyException.Enable (TapBtnSprite);
								return;
						}));
				} else if (TapCnt == 5) {
						// Replaces the label with the previous step's text plus new lines, so the
						// dialogue appears to grow. Step 6 repeats this pattern.
						SerifuLabel.text = "その声に気づいて振り返ると\n" +
								"そこには王子様が・・・\n" +
								"片手には斧が握られていました\n\n" +
								"「王子様・・・\n" +
								"「大変だったよ、あの日の夜、\n" +
								"君が大声あげたせいで\n" +
								"皆起きて来てね」\n" +
								"「僕は斧を窓に投げて泥棒に\n" +
								"君が襲われたっていう偽の証言を語ってさ」\n" +
								"「姫、何も知らなければ苦しむこともなかったのに」";
				} else if (TapCnt == 6) {
						SerifuLabel.text = "その声に気づいて振り返ると\n" +
								"そこには王子様が・・・\n" +
								"片手には斧が握られていました\n\n" +
								"「王子様・・・\n" +
								"「大変だったよ、あの日の夜、\n" +
								"君が大声あげたせいで\n" +
								"皆起きて来てね」\n" +
								"「僕は斧を窓に投げて泥棒に\n" +
								"君が襲われたっていう偽の証言を語ってさ」\n" +
								"「姫、何も知らなければ苦しむこともなかったのに」\n\n" +
								"「この女性たちをさらって\n" +
								"ガラスに眠るあの時の姫の様に\n" +
								"してみたけど・・・」\n" +
								"「やっぱり姫じゃないと・・・僕は愛せない」";
				} else if (TapCnt == 7) {
						MyException.Disable (TapBtnSprite);
						StartCoroutine (GoAlpha255 (BgBlackSprite, 1, () => {
								SerifuLabel.color = new Color (255f, 255f, 255f);
								SerifuLabel.text = "「やっ・・・来ないで・・・！」";
								StartCoroutine (GoAlpha255 (PrinceTalkSprite, 1, () => {
										MyException.Enable (TapBtnSprite);
										return;
								}));
								// This runs right after the PrinceTalkSprite fade starts, not in
								// its callback, so the picture changes while the prince fades in.
								PictureSprite.SetSprite ("badend_7");
								return;
						}));
			
				} else if (TapCnt == 8) {
						MyException.Disable (TapBtnSprite);
						SerifuLabel.gameObject.SetActive (false);
						PrinceTalkSprite.renderer.enabled = false;
						// A sec of 0.05 gives a fade of about 0.1 seconds, a near-instant cut
						// after the prince sprite is hidden.
						StartCoroutine (GoAlpha0 (BgBlackSprite, 0.05f, () => {
								MyException.Enable (TapBtnSprite);
								return;
						}));
				} else if (TapCnt == 9) {
						// The tap button is deactivated rather than disabled and nothing
						// re-enables it, so this is the last step.
						TapBtnSprite.gameObject.SetActive (false);
						PrinceTalkSprite.renderer.enabled = false;
						StartCoroutine (GoAlpha255 (BgBlackSprite, 0.5f, () => {
								// The blood renderer is turned on and then faded out. Text and
								// BtnObj appear only after that fade completes.
								BloodSprite.renderer.enabled = true;
								StartCoroutine (GoAlpha0 (BloodSprite, 1, () => {
										SerifuLabel.gameObject.SetActive (true);
										SerifuLabel.color = new Color (50f, 50f, 50f);
										SerifuLabel.pivot = UIWidget.Pivot.Top;
										SerifuLabel.fontSize = 40;
										SerifuLabel.text = "2週目が追加されました";
					
										BtnObj.SetActive (true);
										return;
								}));
								return;
						}));
				}
		}
	
		//次第に消える
		public IEnumerator GoAlpha0 (tk2dSprite sprite, float sec, Action cb = null)
		{
				// Alpha is set to 1 - aTime/sec, keeping RGB. aTime grows by half the frame time,
				// so a fade lasts about 2*sec seconds: at 60 fps with sec 1, that is about 120
				// frames. The callback runs after the loop ends.
				float aTime = 0.0f;
				while (aTime < sec) { 
						aTime += Time.deltaTime / 2;
						sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, 1 - aTime / sec);
						yield return 0;
				}
				if (cb != null)
						cb ();
				yield return 0;
		}
	
		//次第に現れる
		public IEnumerator GoAlpha255 (tk2dSprite sprite, float sec, Action cb = null)
		{
				// Mirror of GoAlpha0: alpha is aTime/sec, so it rises from near 0, again over
				// about 2*sec seconds, and then the callback runs.
				float aTime = 0.0f;
				while (aTime < sec) { 
						aTime += Time.deltaTime / 2;
						sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
						yield return 0;
				}
				if (cb != null)
						cb ();
				yield return 0;
		}
}
