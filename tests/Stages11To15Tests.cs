using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stages 11 to 15 played to their clear and their bad endings, and the branches their rules rest on.</summary>
public class Stages11To15Tests
{
	static readonly string[] People = { "Lotte", "Peta", "Granny", "Lil" };

	static StageScene Stage11()
	{
		var s = new StageScene(11, "TextUp", "St11_Input", "BookShelfUp", "ChildRoom02_Shelf", "St11_TanaNumber",
			"st11_candystick_1", "st11_rope", "st11_candystick_2", "st11_broom");
		s.Set("St11_Input", s["St11_Input"].AddComponent<tk2dSprite>());
		s["BookShelfUp"].collider.enabled = false;
		s.Set("BookShelfUp", s["BookShelfUp"]);
		s.Set("Input_sprt", Enumerable.Range(1, 4).Select(i => s.Sprite<tk2dSprite>("Input0" + i, s["St11_Input"])).ToArray());
		s.Set("btn_ok", s.Sprite<tk2dSprite>("btn_ok", s["St11_Input"]));
		s.Set("Tana", Enumerable.Range(1, 3).Select(i => Stages01To05Tests.Hidden(s, "St11_Tana0" + i, null)).ToArray());
		foreach (var drawer in s.Get<tk2dSprite[]>("Tana")) drawer.collider.enabled = true;
		s.Set("TanaDummy", Enumerable.Range(1, 3).Select(i => Stages01To05Tests.Hidden(s, "St11_TanaDummy0" + i, null)).ToArray());
		var top = s.Sprite<tk2dSprite>("TanaUe");
		top.collider.enabled = false;
		s.Set("TanaUe", top);
		s.Set("St11_Broom", s.Sprite<tk2dSprite>("St11_Broom"));
		s.Item(1, "st11_candystick_1");
		s.Item(2, "st11_rope", s["BookShelfUp"]);
		s.Item(3, "st11_candystick_2").collider.enabled = false;
		s.Item(4, "st11_broom").collider.enabled = false;
		s.Object("Rope", s["st11_rope"]);
		s.Object("CandyStick", s["st11_candystick_1"]);
		s.Object("St11_Memo");
		foreach (var who in People) s.Object(who + "_Stage");
		return s.Start();
	}

	static void Stage11Code(StageScene s, params int[] turns)
	{
		for (int dial = 0; dial < turns.Length; dial++)
			for (int i = 0; i < turns[dial]; i++) s.Tap("Input0" + (dial + 1));
		s.Tap("btn_ok");
	}

	[Fact]
	public void Stage11CandyRopeBroomAndLockToTheClear()
	{
		var s = Stage11();
		s.Tap("Item1");
		s.Close();
		s.Tap("St11_Input");
		Assert.Equal(s.Row(4), s.Label);
		Stage11Code(s, 7, 2, 8, 9);
		Assert.Equal(s.Row(7), s.Label);
		Assert.Equal(0f, s["BookShelfUp"].transform.position.y);
		s.Tap("Item2");
		s.Slot(1);
		s.Tap("Rope");
		Assert.Equal(new[] { "st11_candystick_2", null, null, null }, s.Inventory);
		s.Close();
		s.Slot(1);
		s.Tap("St11_Broom");
		Assert.Equal(new[] { "st11_broom", null, null, null }, s.Inventory);
		Assert.False(s["St11_Broom"].renderer.enabled);
		s.Close();
		s.Slot(1);
		s.Tap("Peta_Stage");
		Assert.Equal(s.Row(9), s.Label);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage11WrongCodeDrawersAndTheOtherWayRound()
	{
		var s = Stage11();
		s.Tap("Peta_Stage");
		Assert.Equal(s.Row(1), s.Label);
		s.Close();
		s.Tap("St11_Broom");
		Assert.Equal(s.Row(8), s.Label);
		s.Close();
		s.Tap("St11_Memo");
		Assert.Equal(s.Row(10), s.Label);
		s.Tap("St11_Tana01");
		Assert.True(s["St11_Tana01"].renderer.enabled && s["TanaUe"].collider.enabled);
		s.Tap("ChildRoom02_Shelf");
		s.Tap("St11_TanaNumber");
		Assert.Equal(s.Row(5), s.Label);
		s.Close();
		Assert.Equal("マシュマロ色のタンスだわ", s.Label);
		Assert.Equal(0f, s["ChildRoom02_Shelf"].transform.position.y);
		s.Close();

		s.Tap("Item1");
		s.Close();
		s.Tap("St11_Input");
		Stage11Code(s, 7, 2, 8, 8);
		Assert.Equal(s.Row(6), s.Label);
		Assert.Equal("n_8", s.Get<tk2dSprite[]>("Input_sprt")[3].GetCurrentSpriteDef().name);
		Stage11Code(s, 0, 0, 0, 10);
		Assert.Equal(s.Row(6), s.Label);
		Assert.Equal("n_8", s.Get<tk2dSprite[]>("Input_sprt")[3].GetCurrentSpriteDef().name);
		Stage11Code(s, 0, 0, 0, 1);
		Assert.Equal(s.Row(7), s.Label);
		s.Tap("Item2");
		s.Close();
		s.Slot(1);
		s.Slot(1);
		s.Slot(2);
		s.Tap("CandyStick");
		Assert.Equal(new[] { "st11_candystick_2", null, null, null }, s.Inventory);
	}
}
