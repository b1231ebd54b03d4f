using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stages 6 to 10 played to their clear, and the branches their rules rest on.</summary>
public class Stages06To10Tests
{
	static readonly string[] People = { "Lotte", "Peta", "Granny", "Lil" };

	static StageScene Stage6()
	{
		var s = new StageScene(6, "TextUp", "St06_BookShelfUp");
		var bubble = s.Sprite<tk2dSprite>("St06_Bubble");
		bubble.tag = "Touch";
		s.Set("Bubble_sprt", bubble);
		s.Set("Book_sprt", Enumerable.Range(1, 4).Select(i => Placed(s.Sprite<tk2dSprite>("Book0" + i, s["St06_BookShelfUp"]), i)).ToArray());
		s.Set("BookDummy_sprt", Enumerable.Range(1, 4).Select(i => Placed(s.Sprite<tk2dSprite>("BookDummy0" + i), i)).ToArray());
		foreach (var who in People) s.Object(who + "_Stage");
		return s.Start();
	}

	static tk2dSprite Placed(tk2dSprite sprite, int place)
	{
		sprite.transform.localPosition = new Vector3(100f * place, 0f, 0f);
		return sprite;
	}

	/// <summary>A stroke across the bubble: down, then moves of 100 px each, then up.</summary>
	static void Scrub(StageScene s, float step = 100f)
	{
		var points = Enumerable.Range(0, 8).Select(i => new Vector2(100f + step * System.Math.Min(i, 6), 500f)).ToArray();
		Player.Swipe(s["St06_Bubble"], points);
	}

	[Fact]
	public void Stage6BubbleWipedAndBooksSwappedToTheClear()
	{
		var s = Stage6();
		var bubble = s["St06_Bubble"].GetComponent<tk2dSprite>();
		s.Tap("St06_Bubble");
		for (int i = 0; i < 3; i++) Scrub(s);
		Assert.InRange(bubble.color.a, 0.45f, 0.6f);
		Player.Run(1f);
		Assert.False(bubble.collider.enabled);
		Assert.True(bubble.color.a < 0.2f);

		s.Tap("St06_BookShelfUp");
		Assert.Equal(s.Row(5), s.Label);
		foreach (var book in new[] { "Book01", "Book02", "Book03", "Book04" }) s.Tap(book);
		Assert.Equal(s.Row(6), s.Label);
		Assert.Equal(200f, s["Book01"].transform.localPosition.x);
		Assert.False(s["Book04"].collider.enabled);
		s.Close();
		s.Tap("Peta_Stage");
		Assert.Equal(s.Row(4), s.Label);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage6ShortScrubsSameBookAndWrongOrder()
	{
		var s = Stage6();
		var bubble = s["St06_Bubble"].GetComponent<tk2dSprite>();
		s.Tap("St06_Bubble");
		Scrub(s, 7f);
		Assert.Equal(1f, bubble.color.a);
		Assert.True(bubble.collider.enabled);

		s.Tap("Peta_Stage");
		Assert.Equal(s.Row(1), s.Label);
		s.Close();
		Assert.False(s.Cleared);
		s.Tap("Book01");
		Assert.Equal(0.3764706f, s["Book01"].GetComponent<tk2dSprite>().color.r, 4);
		s.Tap("Book01");
		Assert.Equal(100f, s["Book01"].transform.localPosition.x);
		Assert.Equal(1f, s["Book01"].GetComponent<tk2dSprite>().color.r);
		s.Tap("Book01");
		s.Tap("Book03");
		Assert.Equal(new[] { 3, 2, 1, 4 }, s.Get<int[]>("book_pos"));
		Assert.True(s["Book01"].collider.enabled);
		s.Tap("Peta_Stage");
		Assert.Equal(s.Row(1), s.Label);
	}
}
