/*
 * Ending screen. Start schedules a score post, sets every Efect sprite blinking forever on its own
 * timing and plays music. Taps then change the dialogue once and finally swap the UI for the
 * review prompt.
 */
using UnityEngine;
using System;
using System.Collections;

public class ResultManager : MonoBehaviour
{
	public bool alreadyDisplayed = false;
	private InstallCheckPlugin ic;
	private string url;


	public tk2dSprite[] Efect = new tk2dSprite[20];
	public tk2dSprite GFBgSprite;

	private bool GFflg;

	public GameObject AdWebViewBottom;
	public GameObject AdWebViewHeadBaner;

	public GameObject ReviewPopUpObj;

	public GameObject EscapeWall;

	public GameObject BtnObj;

	public UILabel Serifu;
	public GameObject UIRootObj;


	/// <summary>
	/// One duration per Efect entry, read at the same index, so Efect must not hold more than these
	/// 20 entries.
	/// </summary>
	float[] FadeTime = {
		0.77f, 1f, 0.8f, 0.6f, 0.77f,
		0.8f, 0.6f, 0.7f, 0.7f, 1f,
		1.2f, 1.1f, 1.1f, 1.2f, 0.9f,
		0.9f, 0.95f, 0.95f, 0.85f, 0.85f,
	};

	int TapCnt = 0;

	public void BtnTapAction()
	{
		TapCnt++;
		// The first tap replaces the Serifu text, the second hides the UI root and shows the
		// review pop-up and button, and later taps do nothing.
		if (TapCnt == 1)
		{
			Serifu.text = "王子様は喜び、２人はめでたく\n結ばれました。";
		}

		if (TapCnt == 2)
		{
			UIRootObj.SetActive(false);
			ReviewPopUpObj.SetActive(true);
			BtnObj.SetActive(true);
		}
	}

	void Start()
	{

		StartCoroutine(boot());

		for (int hane = 0; hane < Efect.Length; hane++)
		{

			// Even indices fade out first and odd ones fade in first, so neighbouring sprites
			// blink in opposition.
			if (hane % 2 == 0)
			{
				StartCoroutine(GoAlpha0255(hane));
			}
			else
			{
				StartCoroutine(GoAlpha2550(hane));
			}

		}
		AudioController.PlayMusic("シンデレラBGM（短）");

	}

	/// <summary>
	/// Loops forever by restarting itself. One cycle waits t, fades out, waits 2t (the fade's length),
	/// fades in, then waits t, for 4t in total (3.08 s when t is 0.77).
	/// </summary>
	IEnumerator GoAlpha0255(int i)
	{
		yield return new WaitForSeconds(FadeTime[i]);
		StartCoroutine(GoAlpha0(Efect[i], FadeTime[i], () => { }));
		yield return new WaitForSeconds(FadeTime[i] * 2f);
		StartCoroutine(GoAlpha255(Efect[i], FadeTime[i], () => { }));		
		yield return new WaitForSeconds(FadeTime[i]);
		// Each cycle starts a fresh coroutine rather than looping, so blinking continues until
		// this object is destroyed or its coroutines are stopped.
		StartCoroutine(GoAlpha0255(i));
	}

	IEnumerator GoAlpha2550(int i)
	{
		yield return new WaitForSeconds(FadeTime[i]);
		StartCoroutine(GoAlpha255(Efect[i], FadeTime[i], () => { }));
		yield return new WaitForSeconds(FadeTime[i] *2f);
		StartCoroutine(GoAlpha0(Efect[i], FadeTime[i], () => { }));
		yield return new WaitForSeconds(FadeTime[i]);
		StartCoroutine(GoAlpha2550( i));
	}


	public IEnumerator boot()
	{
		yield return new WaitForSeconds(0.3f);
		// Starts 0.3 s after Start; the request's result is never read.
		StartCoroutine(logToServer());

		yield return 0;
	}


	IEnumerator logToServer()
	{
		WWWForm form = new WWWForm();
		form.AddField("myHash", PlayerPrefs.GetInt("myHash"));
		form.AddField("MyScore", PlayerPrefs.GetInt("MyScore"));
		form.AddField("os", PlayerPrefs.GetInt("os"));
		// Same fields as the title screen's post, plus clearstage fixed at 21.
		form.AddField("clearstage", 21);

		WWW www = new WWW("http://score-server.example/hengure/clear_update.php", form);
		yield return www;
	}

	/// <summary>
	/// Time runs at half speed, so a fade takes twice sec. Alpha falls from 1 to 0.
	/// </summary>
	public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, Action cb)
	{
		float aTime = 0;
		while (aTime < sec)
		{
			aTime += Time.deltaTime /2;
			// Alpha is 1 - elapsed/sec; for example, with sec 0.8, after 0.8 real seconds elapsed
			// is 0.4 and alpha is 0.5.
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1 - aTime / sec);
			yield return 0;
		}
		if (cb != null) cb();
		yield return 0;

	}

	public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, Action cb)
	{
		float aTime = 0;
		while (aTime < sec)
		{
			aTime += Time.deltaTime /2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime/sec);
			yield return 0;
		}
		if (cb != null) cb();
		yield return 0;

	}
}
