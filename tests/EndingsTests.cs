/*
 * Drives the ending scenes, the result screen and the title effects the way a player would and
 * checks what each leaves behind. Each test first wipes the static engine state and opens a named
 * scene. It then builds the objects with the TitleScene helpers and wires them into the scene
 * script's fields, and only then calls Player.Build and a first Player.Frame. Time is then moved
 * on with Player.Run or Frame, buttons are pressed, and the test reads sprites, labels, music,
 * PlayerPrefs, the engine log, recorded WWW requests and Application.loadedLevelName.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TitleScene;

/// <summary>The ending scenes, the result and the title effects, stood up as their scene files hold them.</summary>
public class EndingsTests
{
	/// <summary>Waits until the button answers (shown, collider on), as a player would, then presses it.</summary>
	static void Press(Component button, System.Action press)
	{
		// The 1000-frame cap stops a button that never comes back from hanging the test; the
		// assert then names the button that stayed off.
		for (int i = 0; i < 1000 && !Answers(button); i++) Player.Frame();
		Assert.True(Answers(button), button.name + " never answered");
		// The action lets the caller pick the tap: call the scene handler, tap through Player, or
		// do nothing and only wait until the button answers again, which is how the tests wait out
		// a fade.
		press();
	}

	/// <summary>Whether the button takes a tap now: shown, collider on.</summary>
	static bool Answers(Component button) { return button.gameObject.activeInHierarchy && button.collider.enabled; }

	static void Scene(string name)
	{
		Engine.FreshInstall();
		Player.NewScene(name);
		Object("Ad").AddComponent<AdManager>();
	}

	[Fact]
	public void BadEndPlaysNineStepsAndStartsTheSecondRound()
	{
		Scene("BadEnd");
		Object("UiManager").AddComponent<UiManager>();
		var bad = Object("BadEnd").AddComponent<BadEnd>();
		bad.PictureSprite = Sprite<tk2dSprite>("Picture");
		bad.PictureSprite.SetSprite("badend_1");
		bad.TapBtnSprite = Sprite<UISprite>("TapBtn");
		bad.SerifuLabel = Sprite<UILabel>("Serifu");
		bad.BgBlackSprite = Sprite<tk2dSprite>("BgBlack");
		bad.PrinceTalkSprite = Sprite<tk2dSprite>("PrinceTalk");
		bad.BloodSprite = Sprite<tk2dSprite>("Blood");
		// Blood starts hidden, so the later check that it is shown proves the final step revealed
		// it.
		bad.BloodSprite.renderer.enabled = false;
		bad.BtnObj = Object("BtnObj", null, false);
		Object("btn_second_start", bad.BtnObj);
		Player.Build();
		Player.Frame();

		// The picture expected after each of the eight taps, read at step - 1; step 5, for
		// example, expects pictures[4], "badend_6".
		var pictures = new[] { "badend_2", "badend_5", "badend_6", "badend_6", "badend_6", "badend_6", "badend_7", "badend_7" };
		string text = bad.SerifuLabel.text;
		for (int step = 1; step <= 8; step++)
		{
			Press(bad.TapBtnSprite, bad.SerifuChange);
			// On steps 5 and 6 the collider stays on right after the tap; on every other step it
			// goes off while the scene fades. Step 3, for example, gives faded true, so the
			// collider must be off.
			bool faded = step != 5 && step != 6;
			Assert.Equal(!faded, bad.TapBtnSprite.collider.enabled);
			// An empty press only waits for the button to answer again, so the picture and line
			// are checked after the step's fade has ended.
			Press(bad.TapBtnSprite, () => { });
			Assert.Equal(pictures[step - 1], bad.PictureSprite.GetCurrentSpriteDef().name);
			// The line must change on steps 1 to 7; step 8's line is not compared.
			if (step <= 7) Assert.NotEqual(text, bad.SerifuLabel.text);
			text = bad.SerifuLabel.text;
		}
		Assert.False(bad.PrinceTalkSprite.renderer.enabled);

		// The ninth call hides the tap button. Blood shows within 1.05 s, but the second-round
		// button waits until about 3.05 s, together with its message.
		bad.SerifuChange();
		Assert.False(bad.TapBtnSprite.gameObject.activeSelf);
		Player.Run(1.05f);
		Assert.True(bad.BloodSprite.renderer.enabled);
		Assert.False(bad.BtnObj.activeSelf);
		Player.Run(2f);
		Assert.True(bad.BtnObj.activeSelf);
		Assert.Equal("2週目が追加されました", bad.SerifuLabel.text);
		Assert.True(bad.SerifuLabel.gameObject.activeSelf);

		// The tap must log one SceanMove and load St13.
		Player.Tap("btn_second_start");
		Assert.Equal(1, Engine.Count("AdManager.SceanMove()"));
		Assert.Equal("St13", Application.loadedLevelName);
	}

	[Fact]
	public void HappyEndSavesTheEndingAndStepsThroughItsLines()
	{
		Scene("HappyEnd");
		var happy = Object("HappyEnd").AddComponent<HappyEnd>();
		happy.PictureSprite = Sprite<tk2dSprite>("Picture");
		happy.Picture2Sprite = Sprite<tk2dSprite>("Picture2");
		happy.Picture2Sprite.color = new Color(1f, 1f, 1f, 0f);
		happy.Picture3Sprite = Sprite<tk2dSprite>("Picture3");
		happy.Picture3Sprite.renderer.enabled = false;
		happy.TapBtnSprite = Sprite<UISprite>("TapBtn");
		happy.SerifuLabel = Sprite<UILabel>("Serifu");
		happy.BgBlackSprite = Sprite<tk2dSprite>("BgBlack");
		happy.OpText = Text("HappyEndText");
		happy.Btn = Object("Btn", null, false);
		Player.Build();
		Player.Frame();
		// Before any tap, the first frame has already saved ending4 as "OK" and started Ending01.
		Assert.Equal("OK", PlayerPrefs.GetString("ending4"));
		Assert.Equal("Ending01", AudioController.Music);

		// The steps after which the picture changes; IndexOf gives its index, and the name is
		// "result_picture_" plus index + 2, so step 5 gives 2, step 8 gives 3 and step 11 gives 4.
		var pictures = new[] { 5, 8, 11 };
		for (int step = 1; step <= 12; step++)
		{
			Press(happy.TapBtnSprite, happy.SerifuChange);
			if (step == 3)
			{
				// Step 3 stops Ending01 exactly once and does not yet start Ending02, which is
				// only checked as playing after step 12.
				Assert.Equal(1, Engine.Count("AudioController.Stop(Ending01)"));
				Assert.DoesNotContain("Ending02", AudioController.Playing);
			}
			if (step == 12)
			{
				// A tap during the last fade is not taken.
				Player.Run(0.5f);
				if (Answers(happy.TapBtnSprite)) happy.SerifuChange();
			}
			// 2.1 s lets each fade finish; after tap n the label must hold OpText line n.
			Player.Run(2.1f);
			Assert.Equal(happy.OpText.Data[step].Text, happy.SerifuLabel.text);
			int picture = System.Array.IndexOf(pictures, step);
			if (picture >= 0) Assert.Equal("result_picture_" + (picture + 2), happy.PictureSprite.GetCurrentSpriteDef().name);
		}
		Assert.Contains("Ending02", AudioController.Playing);

		// The thirteenth tap hides the button and the label. Btn is still hidden at 5.9 s and
		// shown at 6.1 s, when Picture2 is fully opaque and Picture3 is drawn.
		Press(happy.TapBtnSprite, happy.SerifuChange);
		Assert.False(happy.TapBtnSprite.gameObject.activeSelf);
		Assert.False(happy.SerifuLabel.gameObject.activeSelf);
		Player.Run(5.9f);
		Assert.False(happy.Btn.activeSelf);
		Player.Run(0.2f);
		Assert.True(happy.Picture2Sprite.color.a >= 1f);
		Assert.True(happy.Picture3Sprite.renderer.enabled);
		Assert.True(happy.Btn.activeSelf);
	}

	[Fact]
	public void TrueEndShowsTheHintListAfterFiveTaps()
	{
		Scene("TrueEnd");
		var end = Object("TrueEnd").AddComponent<TrueEnd>();
		end.PictureSprite = Sprite<tk2dSprite>("Picture");
		end.PictureSprite.SetSprite("trueend_1");
		end.TapBtnSprite = Sprite<UISprite>("TapBtn");
		end.SerifuLabel = Sprite<UILabel>("Serifu");
		end.BgBlackSprite = Sprite<tk2dSprite>("BgBlack");
		end.BgBlack2Sprite = Sprite<tk2dSprite>("BgBlack2");
		end.TalkSprite = Sprite<tk2dSprite>("Talk");
		end.BtnObj = Object("BtnObj", null, false);
		Player.Build();
		Player.Frame();
		Assert.Equal("トゥルーエンドBGM", AudioController.Music);

		// The first tap turns the collider off; the picture reaches alpha 0 within 2.1 s and the
		// black background reaches alpha 1 within the next 2.1 s.
		Press(end.TapBtnSprite, end.SerifuChange);
		Assert.False(end.TapBtnSprite.collider.enabled);
		Player.Run(2.1f);
		Assert.True(end.PictureSprite.color.a <= 0f);
		Player.Run(2.1f);
		Assert.True(end.BgBlackSprite.color.a >= 1f);

		// The second tap hides the talk bubble at once and shows trueend_2 and a non-empty line
		// without any wait.
		Press(end.TapBtnSprite, end.SerifuChange);
		Assert.False(end.TalkSprite.renderer.enabled);
		var line = end.SerifuLabel.text;
		Assert.NotEqual("", line);
		Assert.Equal("trueend_2", end.PictureSprite.GetCurrentSpriteDef().name);

		// The third tap switches to trueend_3 at once; the talk bubble comes back showing
		// trueend_serihu_4 only after its 2.1 s fade.
		Press(end.TapBtnSprite, end.SerifuChange);
		Assert.Equal("trueend_3", end.PictureSprite.GetCurrentSpriteDef().name);
		Player.Run(2.1f);
		Assert.True(end.TalkSprite.renderer.enabled);
		Assert.Equal("trueend_serihu_4", end.TalkSprite.GetCurrentSpriteDef().name);

		Press(end.TapBtnSprite, end.SerifuChange);
		Player.Run(2.1f);
		Assert.NotEqual(line, end.SerifuLabel.text);
		line = end.SerifuLabel.text;

		// The fifth tap ends the scene: the tap button and bubble go, and within 2.1 s BtnObj
		// appears with a new line, moved to a left pivot at (-240, 550, 0).
		Press(end.TapBtnSprite, end.SerifuChange);
		Assert.False(end.TapBtnSprite.gameObject.activeSelf);
		Assert.False(end.TalkSprite.renderer.enabled);
		Assert.False(end.BtnObj.activeSelf);
		Player.Run(2.1f);
		Assert.True(end.BtnObj.activeSelf);
		Assert.NotEqual(line, end.SerifuLabel.text);
		Assert.Equal(UIWidget.Pivot.Left, end.SerifuLabel.pivot);
		Assert.Equal(new Vector3(-240, 550, 0), end.SerifuLabel.transform.localPosition);
	}

	[Fact]
	public void EndingWalksFiveTapsOnItsButton()
	{
		Scene("Ending");
		var end = Object("Ending").AddComponent<Ending>();
		end.BgObj = new[] { Object("Bg01"), Object("Bg02", null, false) };
		end.FontSprite = new[] { Sprite<tk2dSprite>("Font01"), Sprite<tk2dSprite>("Font02"), Sprite<tk2dSprite>("Font03") };
		end.SerifuObj = Object("Serifu", null, false);
		end.Name = Sprite<UILabel>("Name", end.SerifuObj);
		end.Serifu = Sprite<UILabel>("SerifuText", end.SerifuObj);
		end.BtnTapObj = Object("BtnTap", null, false);
		end.BtnObj = Object("BtnObj", null, false);
		end.BgSprite = Sprite<tk2dSprite>("Bg");
		end.EndFontSprite = Sprite<tk2dSprite>("EndFont");
		end.CongratulationSprite = Sprite<tk2dSprite>("Congratulation");
		end.BgTownSprite = new[] { Sprite<tk2dSprite>("Town01"), Sprite<tk2dSprite>("Town02") };
		end.BgBlackSprite = Sprite<tk2dSprite>("BgBlack");
		Player.Build();
		Player.Frame();
		Assert.Equal("エンディング", AudioController.Music);
		// The first caption is nearly opaque by 1.9 s; the tap button is still hidden at 7.8 s
		// (1.9 + 5.9) and shown by 8.1 s.
		Player.Run(1.9f);
		Assert.InRange(end.FontSprite[0].color.a, 0.9f, 1f);
		Player.Run(5.9f);
		Assert.False(end.BtnTapObj.activeSelf);
		Player.Run(0.3f);
		Assert.True(end.BtnTapObj.activeSelf);

		// The first tap plays the decision sound once, hides the first caption and opens the
		// dialogue.
		Player.Tap("BtnTap");
		Assert.Equal(1, Engine.Count("AudioController.Play(決定ボタン)"));
		Assert.False(end.FontSprite[0].renderer.enabled);
		Assert.True(end.SerifuObj.activeSelf);

		// Tap 2 closes the dialogue. Tap 3 hides the button, and tap 4 brings the dialogue back
		// with the speaker's name. The empty press then waits until the background has switched
		// from Bg01 to Bg02.
		Player.Tap("BtnTap");
		Assert.False(end.SerifuObj.activeSelf);
		Press(end.BtnTapObj.transform, () => Player.Tap("BtnTap"));
		Assert.False(end.BtnTapObj.activeSelf);
		Press(end.BtnTapObj.transform, () => Player.Tap("BtnTap"));
		Assert.True(end.SerifuObj.activeSelf);
		Assert.Equal("神代美幸", end.Name.text);
		Assert.True(end.BgObj[0].activeSelf);
		Press(end.BtnTapObj.transform, () => { });
		Assert.False(end.BgObj[0].activeSelf);
		Assert.True(end.BgObj[1].activeSelf);

		// This is the fifth tap, so the decision sound has been logged five times; within 2.1 s
		// the end buttons show and Congratulation is fully opaque.
		Player.Tap("BtnTap");
		Assert.Equal(5, Engine.Count("AudioController.Play(決定ボタン)"));
		Assert.False(end.SerifuObj.activeSelf);
		Assert.False(end.BtnTapObj.activeSelf);
		Player.Run(2.1f);
		Assert.True(end.BtnObj.activeSelf);
		Assert.True(end.CongratulationSprite.color.a >= 1f);
	}

	[Fact]
	public void ResultTwinklesReportsTheClearAndTakesTwoTaps()
	{
		Scene("Result");
		Object("Escape_wall").AddComponent<AdEscapeWall>();
		var result = Object("ResultManager").AddComponent<ResultManager>();
		result.Efect = Enumerable.Range(1, 20).Select(i => Sprite<tk2dSprite>("Efect" + i)).ToArray();
		result.Serifu = Sprite<UILabel>("Serifu");
		result.UIRootObj = Object("UI Root");
		result.ReviewPopUpObj = Object("ReviewPopUp", null, false);
		result.BtnObj = Object("BtnObj", null, false);
		// UiManager is given the same popup object as ResultManager, so both scripts act on one
		// review popup.
		Object("UiManager").AddComponent<UiManager>().ReviewPopUpObj = result.ReviewPopUpObj;
		Player.Build();
		// The clear report is posted between 0.28 s and 0.34 s after Build, once, with clearstage
		// "21".
		Player.Run(0.28f);
		Assert.Empty(WWW.Requests);
		Player.Run(0.06f);
		var post = Assert.Single(WWW.Requests);
		Assert.Equal("http://score-server.example/hengure/clear_update.php", post.url);
		Assert.Equal("21", post.fields["clearstage"]);

		// Even sprites fade out while odd ones fade in, and they go on doing so.
		Player.Run(1.2f);
		var before = result.Efect.Select(e => e.color.a).ToArray();
		// Three frames are enough to see Efect[0] (even) fade and Efect[1] (odd) brighten.
		Player.Frames(3);
		Assert.True(result.Efect[0].color.a < before[0]);
		Assert.True(result.Efect[1].color.a > before[1]);
		Player.Run(60f);
		before = result.Efect.Select(e => e.color.a).ToArray();
		Player.Frames(3);
		// After another 60 s, more than 10 of the 20 alphas still change over three frames, so the
		// twinkle has not stopped.
		Assert.True(result.Efect.Select(e => e.color.a).Where((a, i) => a != before[i]).Count() > 10);

		var line = result.Serifu.text;
		// The first tap only changes the line. The second hides the UI root and shows the review
		// popup and buttons, and a third changes neither the line nor the UI root.
		result.BtnTapAction();
		Assert.NotEqual(line, result.Serifu.text);
		Assert.True(result.UIRootObj.activeSelf);
		result.BtnTapAction();
		Assert.False(result.UIRootObj.activeSelf);
		Assert.True(result.ReviewPopUpObj.activeSelf);
		Assert.True(result.BtnObj.activeSelf);
		line = result.Serifu.text;
		result.BtnTapAction();
		Assert.Equal(line, result.Serifu.text);
		Assert.False(result.UIRootObj.activeSelf);
	}

	[Fact]
	public void TitleEffectsRockBobAndPulseWithoutEnd()
	{
		Engine.FreshInstall();
		// ManSprite 0, 1 and 2 are read as the rocking, bobbing and pulsing sprites; the sparkle
		// gets the effect through its TE field.
		TitleScene.Build();
		var effect = GameObject.Find("TitleEfect").GetComponent<TitleEfect>();
		var rock = effect.ManSprite[0].transform;
		var bob = effect.ManSprite[1].transform;
		var pulse = effect.ManSprite[2].transform;
		var sparkle = Sprite<DestroyMyself>("Sparkle");
		sparkle.TE = effect;
		for (int round = 0; round < 2; round++)
		{
			// Each extreme starts at the rest value (angle 0, height 0, scale 1), so a sprite that
			// never moves still yields a finite range.
			float rockMin = 0, rockMax = 0, bobMin = 0, bobMax = 0, pulseMin = 1, pulseMax = 1;
			for (int i = 0; i < 100; i++)
			{
				Player.Frame();
				rockMin = System.Math.Min(rockMin, rock.eulerAngles.z); rockMax = System.Math.Max(rockMax, rock.eulerAngles.z);
				bobMin = System.Math.Min(bobMin, bob.position.y); bobMax = System.Math.Max(bobMax, bob.position.y);
				pulseMin = System.Math.Min(pulseMin, pulse.localScale.x); pulseMax = System.Math.Max(pulseMax, pulse.localScale.x);
			}
			// Rounded to three places, the rock must span -1 to 1 degrees, the bob 0 to 10 in
			// height and the pulse 0.8 to 1 in scale.
			Assert.Equal((-1.0, 1.0), (System.Math.Round(rockMin, 3), System.Math.Round(rockMax, 3)));
			Assert.Equal((0.0, 10.0), (System.Math.Round(bobMin, 3), System.Math.Round(bobMax, 3)));
			Assert.Equal((0.8, 1.0), (System.Math.Round(pulseMin, 3), System.Math.Round(pulseMax, 3)));
			// The 20 s gap before the second round checks that the motion still runs, with the
			// same ranges, long after the start.
			Player.Run(20f);
		}

		// DestroyMyself takes the effect's object away after 0.2 s.
		Assert.False(sparkle.gameObject);
		// Find returning null shows the object has left the scene, not just been disabled.
		Assert.Null(GameObject.Find("Sparkle"));
	}
}
