using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void FirstStartStoresTheDeviceValuesAndReportsThem()
	{
		Engine.FreshInstall();
		var title = TitleScene.Build();
		Player.Run(1f);

		Assert.Equal(0, PlayerPrefs.GetInt("MyScore", -1));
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
	public void SavedProgressOpensTheGalleryAndItsUnlockedEntry()
	{
		Engine.FreshInstall();
		PlayerPrefs.SetInt("StageNo13", 13);
		PlayerPrefs.SetString("ending2", "OK");
		var title = TitleScene.Build();
		Player.Run(1f);

		Assert.True(title.CollectionBtnSprite.collider.enabled);
		Assert.True(title.colle_base[1].collider.enabled);
		Assert.True(title.colle_name[1].renderer.enabled);
		Assert.False(title.colle_base[0].collider.enabled);
		Player.Tap("CollectionOn");
		Player.Tap("Collection02");
		Assert.Equal("badend02", title.Picture.GetCurrentSpriteDef().name);
		Assert.Equal(title.TitleText.Data[1].Text, title.TextLabel.text);
	}
}
