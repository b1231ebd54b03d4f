/*
 * Stands up the opening and the stage select scenes and checks their fades, page turns and scene
 * loads. StageSelectScene builds all 20 stage buttons dimmed and off, and it is public, so other
 * tests can reuse it. Because it reads nothing itself, the caller must set PlayerPrefs first, and
 * the scene's own Build decides which buttons light.
 */
using UnityEngine;
using Xunit;
using static TitleScene;

/// <summary>The opening and the stage select, stood up as their scene files hold them.</summary>
public class MenuScenesTests
{
	[Fact]
	public void OpeningPagesFadeAndThenLoadTheFirstStage()
	{
		Engine.FreshInstall();
		Player.NewScene("Opening");
		Object("Ad").AddComponent<AdManager>();
		Object("UiManager").AddComponent<UiManager>();
		var opening = Object("Opening").AddComponent<Opening>();
		opening.PictureSprite = Sprite<tk2dSprite>("Picture");
		opening.PictureSprite.SetSprite("op_picture_1");
		opening.TapBtnSprite = Sprite<UISprite>("TapBtn");
		opening.SerifuLabel = Sprite<UILabel>("Serifu");
		opening.BgBlackSprite = Sprite<tk2dSprite>("BgBlack");
		opening.OpText = Text("OpeningText");
		Player.Build();
		Player.Run(0.5f);
		Assert.Equal("タイトルBGM", AudioController.Music);

		// Each page turn hides the line and turns the tap button off. The picture switches between
		// 1.9 s and 2.1 s, and the tap button comes back by 4.1 s.
		for (int page = 1; page <= 2; page++)
		{
			opening.SerifuChange();
			Assert.False(opening.TapBtnSprite.collider.enabled);
			Assert.False(opening.SerifuLabel.gameObject.activeSelf);
			Player.Run(1.9f);
			Assert.Equal("op_picture_" + page, opening.PictureSprite.GetCurrentSpriteDef().name);
			Player.Run(0.2f);
			Assert.Equal("op_picture_" + (page + 1), opening.PictureSprite.GetCurrentSpriteDef().name);
			Assert.Equal(opening.OpText.Data[page].Text, opening.SerifuLabel.text);
			Assert.False(opening.TapBtnSprite.collider.enabled);
			Player.Run(2f);
			Assert.True(opening.TapBtnSprite.collider.enabled);
			Assert.True(opening.SerifuLabel.gameObject.activeSelf);
		}
		// After the second page the third tap leaves the opening, loading st01 between 1.9 s and
		// 2.1 s.
		opening.SerifuChange();
		Player.Run(1.9f);
		Assert.Equal("Opening", Application.loadedLevelName);
		Player.Run(0.2f);
		Assert.Equal("st01", Application.loadedLevelName);
	}

	/// <summary>The stage select as its scene file holds it, every stage button dimmed and off.</summary>
	public static StageSelect StageSelectScene()
	{
		Player.NewScene("StageSelect");
		Object("Ad").AddComponent<AdManager>();
		Object("UiManager").AddComponent<UiManager>();
		var select = Object("StageSelect").AddComponent<StageSelect>();
		select.StageObj = new GameObject[20];
		select.StageActive = new UISprite[20];
		for (int i = 0; i < 20; i++)
		{
			select.StageActive[i] = Sprite<UISprite>("Stage" + (i + 1));
			select.StageActive[i].spriteName = "select_" + (i + 1);
			select.StageActive[i].color = new Color(0.3f, 0.3f, 0.3f, 1f);
			select.StageObj[i] = select.StageActive[i].gameObject;
			// Every button starts dimmed to 0.3 and without a collider, so a lit, tappable button
			// shows that the scene turned it on.
			select.StageObj[i].collider.enabled = false;
		}
		select.Fade_SS = Sprite<UISprite>("Fade_SS");
		select.Fade_SS.color = new Color(0f, 0f, 0f, 0f);
		Player.Build();
		Player.Frame();
		return select;
	}

	[Fact]
	public void StageSelectLightsClearedStagesAndLoadsTheChosenOne()
	{
		Engine.FreshInstall();
		// With stages 1 and 2 cleared, those two show select_clear, and stages 1 to 3 are lit and
		// tappable; stage 4 stays dimmed.
		PlayerPrefs.SetInt("StageNo1", 1);
		PlayerPrefs.SetInt("StageNo2", 2);
		var select = StageSelectScene();

		Assert.Equal("select_clear", select.StageActive[0].spriteName);
		Assert.Equal("select_clear", select.StageActive[1].spriteName);
		Assert.Equal("select_3", select.StageActive[2].spriteName);
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(1f, select.StageActive[i].color.r);
			Assert.True(select.StageObj[i].collider.enabled);
		}
		Assert.Equal(0.3f, select.StageActive[3].color.r);
		Assert.False(select.StageObj[3].collider.enabled);

		// The fade is nearly black by 0.9 s, and St03 loads between 0.9 s and 1.1 s.
		select.GoStage03();
		Player.Run(0.9f);
		Assert.Equal("StageSelect", Application.loadedLevelName);
		Assert.InRange(select.Fade_SS.color.a, 0.8f, 1f);
		Player.Run(0.2f);
		Assert.Equal("St03", Application.loadedLevelName);

		// A new scene is built because loading St03 ended the last one; GoHome loads Title at
		// once, with no fade.
		select = StageSelectScene();
		select.GoHome();
		Assert.Equal("Title", Application.loadedLevelName);
	}
}
