using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Items, clearing a stage, hint and share inside a stage (stage 3's scene).</summary>
public class ItemsAndClearTests
{
	[Fact]
	public void ItemsFillSlotsAndSelectOpenAndDeselect()
	{
		// Picking up an item puts it in the first free slot, hides it and turns off its collider;
		// four pickups fill the four slots in the order taken.
		var s = Stages01To05Tests.Stage3();
		s.Tap("Item1");
		Assert.Equal(new[] { "st03_pretzelscookie", null, null, null }, s.Inventory);
		Assert.False(s["Item1"].renderer.enabled || s["Item1"].collider.enabled);
		Assert.Equal(1, Engine.Count("AudioController.Play(0sys_itemget)"));
		s.Close();
		foreach (var n in new[] { 2, 3, 4 })
		{
			s.Tap("Item" + n);
			s.Close();
		}
		Assert.Equal(new[] { "st03_pretzelscookie", "st03_gingercookie_face", "st03_checkcookie", "st03_bansouko" }, s.Inventory);

		s.Slot(1);
		Assert.Equal("item_box_on", s.Frames[0].GetCurrentSpriteDef().name);
		Assert.True(s.Get<bool>("pretzel_upflg"));
		Assert.False(s.Get<bool>("pretzel_useflg"));
		s.Slot(1);
		Assert.True(s.Get<bool>("pretzel_useflg"));
		Assert.Equal(s.CM.ItemText.Data[4].Text, s.Label);
		Assert.True(s.UpscreenCloseBtn.activeSelf);
		s.Slot(1);
		Assert.Equal("item_box_off", s.Frames[0].GetCurrentSpriteDef().name);
		Assert.False(s.Get<bool>("pretzel_upflg") || s.Get<bool>("pretzel_useflg"));
		s.Close();

		// Selecting slot 2 deselects slot 1. Using up the ginger cookie leaves a null in slot 2
		// without moving later items, and it turns that slot's collider off.
		s.Slot(1);
		s.Slot(2);
		Assert.Equal("item_box_off", s.Frames[0].GetCurrentSpriteDef().name);
		Assert.Equal("item_box_on", s.Frames[1].GetCurrentSpriteDef().name);
		Assert.False(s.Get<bool>("pretzel_upflg"));
		Assert.True(s.Get<bool>("ginger_upflg"));
		s.IM.UseItemViewDisable("st03_gingercookie_face");
		Assert.Equal(new[] { "st03_pretzelscookie", null, "st03_checkcookie", "st03_bansouko" }, s.Inventory);
		Assert.Equal("item_box_off", s.Frames[1].GetCurrentSpriteDef().name);
		Assert.False(s.Slots[1].collider.enabled);
		s.Slot(3);
		Assert.Equal("item_box_on", s.Frames[2].GetCurrentSpriteDef().name);
	}

	static void Clear(StageScene s)
	{
		// Clear leaves the clear panel's button tapped, so callers can go straight to the panel's
		// choices.
		s.BM.StageClear();
		Assert.True(s.Cleared);
		Assert.False(s.Arrows.Any(a => a.gameObject.activeSelf));
		s.Tap("btn_clear");
	}

	[Fact]
	public void ClearingSavesReportsAndShowsTheClearPanel()
	{
		var s = Stages01To05Tests.Stage3();
		Assert.False(s.Joint.activeSelf);
		// With MyScore at 2, clearing stage 3 raises it to 3, and the report posts clearstage and
		// MyScore as "3".
		PlayerPrefs.SetInt("MyScore", 2);
		Clear(s);
		Assert.Equal(1, Engine.Count("AudioController.Play(0sys_clear)"));
		Assert.Equal(1, Engine.Count("AudioController.Play(クリア音)"));
		Assert.Equal(1, Engine.Count("AdManager.AdShowBigBanner()"));
		Assert.Equal(1, Engine.Count("AdManager.AdHideBanner2()"));
		Assert.Equal(3, PlayerPrefs.GetInt("StageNo3"));
		Assert.Equal(3, PlayerPrefs.GetInt("MyScore"));
		var post = WWW.Requests.Single(r => r.url == "http://score-server.example/hengure/clear_update.php");
		Assert.Equal("3", post.fields["clearstage"]);
		Assert.Equal("3", post.fields["MyScore"]);
		Assert.Equal(1, Engine.Count("AdManager.SceanMove()"));
		Assert.True(s.Joint.activeSelf);

		var fade = s["NewFadeinAnime"].GetComponent<tk2dSprite>();
		// The fade is about half done at 0.5 s while St03 is still loaded; St04 comes by 1.1 s.
		s.Tap("btn_next");
		Player.Run(0.5f);
		Assert.InRange(fade.color.a, 0.4f, 0.6f);
		Assert.Equal("St03", Application.loadedLevelName);
		Player.Run(0.6f);
		Assert.Equal("St04", Application.loadedLevelName);

		// The stage select lights stage 4, and the title reports the score 3.
		var select = MenuScenesTests.StageSelectScene();
		Assert.Equal(1f, select.StageActive[3].color.r);
		Assert.True(select.StageObj[3].collider.enabled);
		TitleScene.Build();
		Player.Run(0.5f);
		// Within 0.5 s, the title's latest request reports MyScore "3".
		Assert.Equal("3", WWW.Requests.Last().fields["MyScore"]);
	}

	[Fact]
	public void ClearPanelButtonsAndAClearWithoutTheBigBanner()
	{
		var s = Stages01To05Tests.Stage3();
		// A MyScore of 9, above the stage number, stays 9. With AttackMode Off no big banner is
		// shown, and the icon ad is hidden once.
		PlayerPrefs.SetInt("MyScore", 9);
		PlayerPrefs.SetString("AttackMode", "Off");
		s.BM.StageClear();
		s.Tap("ClearObj");
		Assert.Equal(0, Engine.Count("AdManager.AdShowBigBanner()"));
		Assert.Equal(1, Engine.Count("AdManager.AdHideIcon()"));
		Assert.Equal(9, PlayerPrefs.GetInt("MyScore"));
		Assert.Equal(3, PlayerPrefs.GetInt("StageNo3"));
		Assert.True(s.Joint.activeSelf);
		s.Tap("btn_retry");
		Player.Run(1.1f);
		Assert.Equal("St03", Application.loadedLevelName);
		Assert.Equal(1f, s["NewFadeinAnime"].GetComponent<tk2dSprite>().color.a, 1);

		// Each panel button loads a level, so each gets a freshly cleared stage.
		foreach (var (button, level) in new[] { ("btn_select", "StageSelect"), ("btn_home", "Title") })
		{
			s = Stages01To05Tests.Stage3();
			Clear(s);
			s.Tap(button);
			Assert.Equal(level, Application.loadedLevelName);
		}
	}

	[Fact]
	public void HintAndShareInAStage()
	{
		var s = Stages01To05Tests.Stage3();
		PlayerPrefs.SetString("adEnable", "adon");
		var hintClose = s["HintCloseBtn"];
		s.Tap("BtnMenu");
		s.Tap("btn_hint");
		// The hint opens the ad web view once and hides the big banner; closing it gives the
		// second big banner shown in this run.
		Assert.Equal(1, Engine.Count("AdWebViewMenu.SetVisibilityOn()"));
		Assert.True(hintClose.collider.enabled);
		Assert.Equal(1, Engine.Count("AdManager.AdHideBigBanner()"));
		s.Tap("HintCloseBtn");
		Assert.Equal(1, Engine.Count("AdWebViewMenu.SetVisibilityOff()"));
		Assert.False(hintClose.collider.enabled);
		Assert.Equal(2, Engine.Count("AdManager.AdShowBigBanner()"));

		// The tweet close button turns its own collider off; the popup is open at 0.2 s, then
		// closed by 0.3 s with the collider back on.
		Player.Tap("tweet_close_btn");
		Assert.False(s["tweet_close_btn"].collider.enabled);
		Player.Run(0.2f);
		Assert.True(s.TweetpopUp.activeSelf);
		Player.Run(0.1f);
		Assert.False(s.TweetpopUp.activeSelf);
		Assert.True(s["tweet_close_btn"].collider.enabled);

		// Opening the tweet popup sends nothing; only tweet_btn posts once to str_a.php and opens
		// the tweet intent address.
		s.Tap("btn_twitter");
		Assert.True(s.TweetpopUp.activeSelf);
		Assert.DoesNotContain(WWW.Requests, r => r.url.EndsWith("str_a.php"));
		s.Tap("tweet_btn");
		Assert.Single(WWW.Requests, r => r.url.EndsWith("str_a.php"));
		Assert.StartsWith("https://twitter.com/intent/tweet?&text=", Application.OpenedURLs.Last());
	}
}
