/*
 * Exercises the title scene: the first run's stored device values and score post, the gallery and
 * its ending pages, single handling of a tap, the timed ad window, the start button, the sharing
 * buttons and the popup, report and close buttons. Each test wipes stored data with
 * Engine.FreshInstall, seeds any preference it needs, builds the scene and lets one second of play
 * pass through Start. It then taps by object name and checks the stored preferences, the captured
 * web requests, the opened URLs and the log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
	static TitleManager Start()
	{
		var title = TitleScene.Build();
		Player.Run(1f);
		return title;
	}

	[Fact]
	public void FirstStartStoresTheDeviceValuesAndReportsThem()
	{
		Engine.FreshInstall();
		var title = Start();

		Assert.Equal(0, PlayerPrefs.GetInt("MyScore", -1));
		// The first run stores a score of 0, a random number in this range and an os value of 1,
		// then posts all three once in a single request.
		Assert.InRange(PlayerPrefs.GetInt("myHash"), 111111111, 999999998);
		Assert.Equal(1, PlayerPrefs.GetInt("os"));
		var post = Assert.Single(WWW.Requests);
		Assert.Equal("http://score-server.example/hengure/clear_update.php", post.url);
		Assert.Equal(PlayerPrefs.GetInt("myHash").ToString(), post.fields["myHash"]);
		Assert.Equal("0", post.fields["MyScore"]);
		Assert.Equal("1", post.fields["os"]);
		// No stage 13 cleared: the gallery button does not answer.
		Assert.False(title.CollectionBtnSprite.collider.enabled);
		Player.Tap("CollectionOn");
		Assert.False(title.Collection.activeSelf);
	}

	[Fact]
	public void GalleryOpensUnlockedEntriesAndPagesTheHappyEnding()
	{
		Engine.FreshInstall();
		// Stages 13 and 20 cleared and endings 2 and 4 seen: the gallery opens, and only entries 2
		// and 4 open a picture.
		PlayerPrefs.SetInt("StageNo13", 13);
		PlayerPrefs.SetInt("StageNo20", 20);
		PlayerPrefs.SetString("ending2", "OK");
		PlayerPrefs.SetString("ending4", "OK");
		var title = Start();
		var left = title.Btn[0];
		var right = title.Btn[1];

		Player.Tap("CollectionOn");
		Assert.True(title.Collection.activeSelf);
		// Stage 20 shows every name; only the unlocked entries answer.
		Assert.All(title.colle_name, n => Assert.True(n.renderer.enabled));
		Player.Tap("Collection01");
		Assert.False(title.Screen.activeSelf);

		Player.Tap("Collection02");
		Assert.True(title.Screen.activeSelf);
		Assert.False(title.Collection.activeSelf);
		// Entry 2 has one page, so both arrows stay hidden, and its text comes from row 1 of the
		// title text data.
		Assert.Equal("badend02", title.Picture.GetCurrentSpriteDef().name);
		Assert.Equal(title.TitleText.Data[1].Text, title.TextLabel.text);
		Assert.False(left.renderer.enabled || right.renderer.enabled);

		Player.Tap("ScreenOff");
		Assert.True(title.Collection.activeSelf);
		Assert.False(title.Screen.activeSelf);
		// Entry 4 has two pages: page 1 shows only the right arrow, and page 2 shows only the left
		// one, with text rows 3 and 4.
		Player.Tap("Collection04");
		Assert.Equal("result_picture_1", title.Picture.GetCurrentSpriteDef().name);
		Assert.Equal(title.TitleText.Data[3].Text, title.TextLabel.text);
		Assert.True(right.renderer.enabled && right.collider.enabled);
		Assert.False(left.renderer.enabled || left.collider.enabled);

		Player.Tap("ScreenMoveRight");
		Assert.Equal("result_picture_2", title.Picture.GetCurrentSpriteDef().name);
		Assert.Equal(title.TitleText.Data[4].Text, title.TextLabel.text);
		Assert.True(left.renderer.enabled);
		Assert.False(right.renderer.enabled);
		Player.Tap("ScreenMoveLeft");
		Assert.Equal("result_picture_1", title.Picture.GetCurrentSpriteDef().name);
		Assert.Equal(title.TitleText.Data[3].Text, title.TextLabel.text);

		Player.Tap("ScreenOff");
		Player.Tap("CollectionOff");
		Assert.False(title.Collection.activeSelf);
	}

	[Fact]
	public void OneTapIsHandledOnce()
	{
		Engine.FreshInstall();
		PlayerPrefs.SetInt("StageNo13", 13);
		Start();
		Player.Log.Clear();
		Player.Tap("CollectionOn");
		// One tap on the gallery button must produce one hit and one sound, not two.
		Assert.Equal(1, Engine.Count("Hit.transform.name =CollectionOn"));
		Assert.Equal(1, Engine.Count("AudioController.Play(0sys_itemget)"));
	}

	[Fact]
	public void AdBootShowsTheAdOnlyWithARate()
	{
		Engine.FreshInstall();
		var title = Start();
		// With no stored rate, four seconds pass without the ad window moving or the ad message
		// being sent.
		Player.Run(3f);
		Assert.Equal(0, Engine.Count("Error: SendMessage AdViewDisp has no receiver! (AdView)"));
		Assert.Equal(Vector3.zero, title.AdWindowBg.transform.position);

		Engine.FreshInstall();
		PlayerPrefs.SetInt("actadRate", 10);
		title = Start();
		// A rate of 10 makes the title check installed apps once, and 1.4 seconds later moves the
		// ad window to (12, 0, -300) and sends the ad message once.
		Assert.Equal(1, Player.Log.Count(l => l.StartsWith("InstallCheckPlugin.isInstalled(")));
		Assert.Equal(Vector3.zero, title.AdWindowBg.transform.position);
		Player.Run(1.4f);
		Assert.Equal(new Vector3(12, 0, -300), title.AdWindowBg.transform.position);
		Assert.Equal(1, Engine.Count("Error: SendMessage AdViewDisp has no receiver! (AdView)"));
	}

	[Fact]
	public void StartButtonMovesToTheOpening()
	{
		Engine.FreshInstall();
		Start();
		Player.Tap("btn_start");
		Assert.Equal(1, Engine.Count("AdManager.SceanMove()"));
		Assert.Equal("Opening", Application.loadedLevelName);
	}

	[Fact]
	public void SharingPostsTheScoreAndOpensTheIntents()
	{
		Engine.FreshInstall();
		Start();
		PlayerPrefs.SetInt("MyScore", 7);
		WWW.Answers["http://tweet.example/hengure/twitter/str_a.php"] = "I cleared 7 & more";
		WWW.Requests.Clear();

		Player.Tap("btn_twitter");
		Player.Frame();
		var post = Assert.Single(WWW.Requests);
		Assert.Equal("http://tweet.example/hengure/twitter/str_a.php", post.url);
		// The tweet text is fetched from the server with com 1 and the stored score, and the
		// answer is form encoded into the intent, with spaces as plus signs and the ampersand as
		// %26.
		Assert.Equal("1", post.fields["com"]);
		Assert.Equal("7", post.fields["point"]);
		Assert.Equal("https://twitter.com/intent/tweet?&text=I+cleared+7+%26+more", Application.OpenedURLs.Last());

		Player.Tap("btn_line");
		var line = Application.OpenedURLs.Last();
		Assert.StartsWith("http://line.me/R/msg/text/?", line);
		Assert.EndsWith(WWW.EscapeURL("http://bit.ly/TGGN7a"), line);
		// A stored lineurl replaces the default link at the end of the message.
		PlayerPrefs.SetString("lineurl", "http://example.org/x");
		Player.Tap("btn_line");
		Assert.EndsWith(WWW.EscapeURL("http://example.org/x"), Application.OpenedURLs.Last());
	}

	[Fact]
	public void ReviewReportAndCloseButtons()
	{
		Engine.FreshInstall();
		TitleScene.Build();
		var wall = GameObject.Find("Escape_wall");
		var popup = GameObject.Find("ReviewPopUp");
		Player.Run(1f);
		Assert.False(wall.activeSelf);

		Player.Tap("PopUpReview");
		// The first tap on the popup stores ReviewFin as 1, hides the popup, raises the escape
		// wall and opens the store page.
		Assert.Equal(1, PlayerPrefs.GetInt("ReviewFin"));
		Assert.False(popup.activeSelf);
		Assert.Equal(1, Engine.Count("AdEscapeWall.escape_wall_on()"));
		Assert.Equal("http://bit.ly/1wecbay", Application.OpenedURLs.Last());
		// Shown again later, the popup only opens the store.
		popup.SetActive(true);
		Player.Tap("PopUpReview");
		Assert.True(popup.activeSelf);
		Assert.Equal(2, Application.OpenedURLs.Count);

		Player.Tap("Review");
		Assert.Equal(1, Engine.Count("AudioController.Play(移動音)"));
		// The store page has now been opened three times: twice from the popup and once from the
		// button.
		Assert.Equal(3, Application.OpenedURLs.Count(u => u == "http://bit.ly/1wecbay"));

		Player.Tap("Report");
		Assert.StartsWith("mailto:bugreport@studio.example?subject=%", Application.OpenedURLs.Last());
		Assert.EndsWith("ver103", Application.OpenedURLs.Last());
		// The mail subject is percent encoded with no plus signs, and the address ends with the
		// version string.
		Assert.DoesNotContain("+", Application.OpenedURLs.Last());

		Player.Tap("Close");
		Assert.False(popup.activeSelf);
		Assert.True(wall.activeSelf);
		// Close hides the popup but leaves the escape wall, which only BtnClose takes down.
		Player.Tap("BtnClose");
		Assert.False(wall.activeSelf);
		Assert.Equal(1, Engine.Count("AdEscapeWall.VisibilityOff()"));
	}
}
