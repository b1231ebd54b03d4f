/*
 * Plays stages 16 to 20 of the game through the scripted scene harness, from the first tap to the
 * clear, and walks the side branches each stage's rules depend on. Each stage has a builder that
 * creates the named objects the stage code looks up, registers them with Set, places items, starts
 * the stage and returns the scene. The tests then drive it only with taps, slot picks, button
 * presses and timed Player.Run steps. They check the shown text row, the inventory, sprite names,
 * renderer and collider states, and object positions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stages 16 to 20 played to their end, and the branches their rules rest on.</summary>
public class Stages16To20Tests
{
	static readonly string[] People = { "Lotte", "Peta", "Granny", "Lil" };

	/// <summary>
	/// Reuses the gimmick's own child when one exists under that name and no parent is given, and
	/// otherwise creates a new sprite; in both cases the collider is switched off, so the object
	/// does not answer taps until the stage code turns it back on.
	/// </summary>
	static tk2dSprite Locked(StageScene s, string name, GameObject parent = null)
	{
		var sprite = parent == null && s.Gimmic.transform.Find(name) != null ? s[name].AddComponent<tk2dSprite>() : s.Sprite<tk2dSprite>(name, parent);
		sprite.collider.enabled = false;
		return sprite;
	}

	static StageScene Stage16()
	{
		var s = new StageScene(16, "TextUp", "st04_match", "st16_wood", "st16_wood_light", "St16_Input", "UnderGround_Box");
		s.Set("St16_Snake", s.Sprite<tk2dSprite>("St16_Snake"));
		s.Set("St16_Input", Locked(s, "St16_Input"));
		s.Set("UnderGround_Box", Locked(s, "UnderGround_Box"));
		s.Set("UnderGround_Cage", Locked(s, "UnderGround_Cage"));
		s.Set("St16_SnakeCage", s.Object("St16_SnakeCage", null, false));
		s.Set("CharaNameFrameLeft_sprt", s["TextCharaLeft"].GetComponent<UISprite>());
		s.Set("CharaNameFrameRight_sprt", s["TextCharaRight"].GetComponent<UISprite>());
		// Three dial sprites under the input panel, found later by the names Input01 to Input03
		// that Stage16Dials taps.
		s.Set("Input_sprt", Enumerable.Range(1, 3).Select(i => s.Sprite<tk2dSprite>("Input0" + i, s["St16_Input"])).ToArray());
		s.Set("rod_sprt", s.Sprite<tk2dSprite>("St16_MagicCane", s["UnderGround_Box"]));
		s.Item(1, "st04_match");
		s.Item(2, "st16_wood");
		s.Item(3, "st16_wood_light").collider.enabled = false;
		s.Object("StickUp", s["st16_wood"]);
		foreach (var who in People) s.Object(who + "_Stage");
		return s.Start();
	}

	/// <summary>
	/// Taps dial n+1 as many times as turns[n] says, dial by dial in order; (3, 1, 2) gives Input01
	/// three taps, Input02 one and Input03 two. Stages 17 and 19 reuse it for their own dials.
	/// </summary>
	static void Stage16Dials(StageScene s, params int[] turns)
	{
		for (int dial = 0; dial < turns.Length; dial++)
			for (int i = 0; i < turns[dial]; i++) s.Tap("Input0" + (dial + 1));
	}

	[Fact]
	public void Stage16FireSnakeDialAndCaneToTheClear()
	{
		var s = Stage16();
		s.Tap("Item1");
		s.Close();
		s.Tap("Item2");
		s.Slot(1);
		// With the match selected, the wood turns into lit wood: the inventory then holds only
		// st16_wood_light, so both the match and the plain wood are gone from it.
		s.Tap("StickUp");
		Assert.Equal(new[] { "st16_wood_light", null, null, null }, s.Inventory);
		s.Close();
		s.Slot(1);
		// The lit wood on the snake hides the snake and shows the cage, which is what makes the
		// dial panel answer.
		s.Tap("St16_Snake");
		Assert.False(s["St16_Snake"].renderer.enabled);
		Assert.True(s["St16_SnakeCage"].activeSelf);
		s.TapShows("St16_Input", 4);
		// The right setting is 3, 1, 2; accepting it shows row 6 and hides the close button until
		// the 2.1 second sequence ends with row 8 and the box at y 0.
		Stage16Dials(s, 3, 1, 2);
		Assert.Equal(s.Row(6), s.Label);
		Assert.False(s.UpscreenCloseBtn.activeSelf);
		Player.Run(2.1f);
		Assert.Equal(s.Row(8), s.Label);
		Assert.Equal(0f, s["UnderGround_Box"].transform.position.y);
		s.TapShows("St16_MagicCane", 9);
		// Row 9 is spoken from the left, so the left name frame switches to this character's
		// frame.
		Assert.Equal("chara_frame_hansel", s.CM.CharaNameFrameLeft_sprt.spriteName);
		s.TapBtn();
		Assert.Equal(s.Row(10), s.Label);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage16SnakeBeforeTheFireStickWithoutMatchAndDials()
	{
		var s = Stage16();
		foreach (var (who, row) in new[] { ("Lotte", 0), ("Peta", 1), ("Lil", 2) })
		{
			// Lotte, Peta and Lil each show their own row (0, 1, 2); Granny is not tapped here.
			s.TapShows(who + "_Stage", row);
			s.Close();
		}
		s.TapShows("St16_Snake", 7);
		s.Close();
		// Without fire the snake only shows row 7, and the dial panel stays locked.
		Assert.False(s["St16_Input"].collider.enabled);
		s.Tap("Item2");
		// With no match selected, StickUp leaves the plain wood in the first slot.
		s.Tap("StickUp");
		Assert.Equal(new[] { "st16_wood", null, null, null }, s.Inventory);
		s.Close();

		var dials = s.Get<tk2dSprite[]>("Input_sprt");
		// One tap on each dial moves dial 1 to y -30; three more taps, four in all, move it to y
		// -83.
		Stage16Dials(s, 1, 1, 1);
		Assert.Equal(-30f, dials[0].transform.localPosition.y);
		Assert.True(dials[0].collider.enabled);
		Stage16Dials(s, 3);
		Assert.Equal(-83f, dials[0].transform.localPosition.y);
		// Seven taps on dial 1 in all, none more on dial 2 and one more on dial 3: dial 2 then
		// shows its clear sprite and dial 3 stops answering.
		Stage16Dials(s, 3, 0, 1);
		Assert.Equal("st16_tenkey_btn_clear", dials[1].GetCurrentSpriteDef().name);
		Assert.False(dials[2].collider.enabled);
	}

	static StageScene Stage17()
	{
		var s = new StageScene(17, "TextUp", "St17_Input", "St17_Broom");
		s.Set("Dirt", s.Sprite<tk2dSprite>("Dirt"));
		s.Set("DirtUp", s.Sprite<tk2dSprite>("DirtUp"));
		var light = s.Object("Light", null, false);
		s.Set("Light", light);
		// Six light sprites live under the Light object, which starts inactive and is shown by the
		// handkerchief on the dirt.
		s.Set("Light_sprt", Enumerable.Range(1, 6).Select(i => s.Sprite<tk2dSprite>("Light0" + i, light)).ToArray());
		s.Set("St17_Input", s["St17_Input"].AddComponent<tk2dSprite>());
		s.Set("Input_sprt", Enumerable.Range(1, 6).Select(i => s.Sprite<tk2dSprite>("Input0" + i, s["St17_Input"])).ToArray());
		s.Set("St17_Broom", Locked(s, "St17_Broom"));
		s.Set("CharaNameFrameLeft_sprt", s["TextCharaLeft"].GetComponent<UISprite>());
		s.Set("CharaNameFrameRight_sprt", s["TextCharaRight"].GetComponent<UISprite>());
		s.Item(1, "st07_handkerchief").collider.enabled = false;
		s.Object("St17_Magic");
		foreach (var who in People) s.Object(who + "_Stage");
		return s.Start();
	}

	[Fact]
	public void Stage17HandkerchiefAndSixDigitPadToTheClear()
	{
		var s = Stage17();
		s.TapShows("Lotte_Stage", 0);
		Assert.Equal("st07_handkerchief", s.Inventory[0]);
		s.Close();
		s.Slot(1);
		s.Tap("DirtUp");
		Assert.False(s["Dirt"].renderer.enabled);
		Assert.True(s["Light"].activeSelf);
		Assert.False(s.UpscreenCloseBtn.activeSelf);
		Player.Run(3.1f);
		Assert.Equal(s.Row(4), s.Label);
		s.Close();
		s.TapShows("St17_Input", 10);
		// Six dials set to 0, 5, 4, 1, 3, 2 are the accepted code: row 11, then row 5 and the
		// broom at y 0 after 2.1 seconds.
		Stage16Dials(s, 0, 5, 4, 1, 3, 2);
		Assert.Equal(s.Row(11), s.Label);
		Player.Run(2.1f);
		Assert.Equal(s.Row(5), s.Label);
		Assert.Equal(0f, s["St17_Broom"].transform.position.y);
		s.TapBtn(3);
		Assert.Equal(s.Row(8), s.Label);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage17LotteTwiceDirtWithoutClothLightsAndDigits()
	{
		var s = Stage17();
		// Dirt tapped without the handkerchief stays visible.
		s.Tap("DirtUp");
		Assert.True(s["Dirt"].renderer.enabled);
		s.Tap("Lotte_Stage");
		s.Close();
		// The second talk with Lotte shows row 3, and the inventory still holds one handkerchief,
		// not two.
		s.TapShows("Lotte_Stage", 3);
		Assert.Equal(new[] { "st07_handkerchief", null, null, null }, s.Inventory);
		s.Close();
		s.TapShows("Lil_Stage", 1);
		s.Close();
		s.TapShows("St17_Magic", 2);

		// The Light object is switched on by hand so the lights can be tested without cleaning the
		// dirt first.
		s["Light"].SetActive(true);
		// A tapped light stops answering, reaches full alpha by 2.1 seconds and answers again
		// after 4 more.
		s.Tap("Light03");
		Assert.False(s["Light03"].collider.enabled);
		Player.Run(2.1f);
		Assert.True(s["Light03"].GetComponent<tk2dSprite>().color.a >= 1f);
		Player.Run(4f);
		Assert.True(s["Light03"].collider.enabled);

		// Six taps bring dial 1 back to 0 while five taps leave dial 2 on 5, so each dial wraps
		// after six steps.
		Stage16Dials(s, 6, 5);
		Assert.Equal("st17_tenkey_0", s.Get<tk2dSprite[]>("Input_sprt")[0].GetCurrentSpriteDef().name);
		Assert.Equal("st17_tenkey_5", s.Get<tk2dSprite[]>("Input_sprt")[1].GetCurrentSpriteDef().name);
		Assert.False(s["St17_Broom"].collider.enabled);
	}

	static readonly string[] Jewels = { "st18_jewel_yellow", "st18_jewel_blue", "st18_jewel_green", "st18_jewel_red" };
	static readonly string[] Sockets = { "1st", "2nd", "3rd", "4th" };

	static StageScene Stage18()
	{
		var s = new StageScene(18, new[] { "TextUp", "KamadoUp", "BookShelfUp", "TanaWhite03Up", "ChildRoom02_Shelf", "St18_Barrel",
			"St18_PurpleHint", "St18_Hat", "St18_Socket" }.Concat(Jewels).ToArray());
		// The four socket sprites are made tappable here and registered as Input_sprt, in the same
		// order as Sockets.
		var sockets = Sockets.Select(n => Stages01To05Tests.Hidden(s, n, s["St18_Socket"])).ToArray();
		foreach (var socket in sockets) socket.collider.enabled = true;
		s.Set("Input_sprt", sockets);
		s.Set("Purple_sprt", s.Sprite<tk2dSprite>("Purple", s["St18_Socket"]));
		s.Set("Futa", s.Sprite<tk2dSprite>("Futa"));
		var hat = Locked(s, "St18_Hat");
		s.Set("St18_Hat", hat);
		s.Set("hat_sprt", hat);
		// Jewel 2 has no parent, while the other three sit inside the close-ups named beside them.
		var places = new[] { "KamadoUp", null, "BookShelfUp", "TanaWhite03Up" };
		for (int i = 0; i < 4; i++) s.Item(i + 1, Jewels[i], places[i] == null ? null : s[places[i]]);
		foreach (var who in People) s.Object(who + "_Stage");
		s.Start();
		// All four jewels are picked up in order, so slot n holds Jewels[n-1], and the socket
		// close-up is opened for the tests.
		for (int i = 1; i <= 4; i++)
		{
			s.Tap("Item" + i);
			s.Close();
		}
		Assert.Equal(Jewels, s.Inventory);
		s.Tap("St18_Socket");
		return s;
	}

	[Fact]
	public void Stage18FourJewelsAndTheHatToTheClear()
	{
		var s = Stage18();
		for (int i = 0; i < 4; i++)
		{
			// Slot i+1 into socket i puts yellow, blue, green and red into 1st to 4th; that order
			// empties the inventory, hides the purple sprite and the lid, and shows row 2.
			s.Slot(i + 1);
			s.Tap(Sockets[i]);
		}
		Assert.Equal(s.Row(2), s.Label);
		Assert.False(s["Purple"].renderer.enabled || s["Futa"].renderer.enabled);
		Assert.Equal(new string[4], s.Inventory);
		s.TapShows("St18_Hat", 3);
		s.TapBtn(3);
		Assert.Equal(s.Row(6), s.Label);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage18WrongSocketsBarrelHintAndLil()
	{
		var s = Stage18();
		s.Tap("1st");
		// A socket tapped with no jewel selected writes this line to the log exactly once.
		Assert.Equal(1, Engine.Count("aaaaff"));
		// Each pair is (slot, socket index): blue into 1st, yellow into 2nd, then green and red in
		// their right places. The first jewel is wrong, and the inventory stays full while the hat
		// stays locked.
		foreach (var (slot, socket) in new[] { (2, 0), (1, 1), (3, 2), (4, 3) })
		{
			s.Slot(slot);
			s.Tap(Sockets[socket]);
		}
		Assert.Equal(Jewels, s.Inventory);
		Assert.True(s["1st"].collider.enabled);
		Assert.False(s["1st"].renderer.enabled);
		Assert.False(s["St18_Hat"].collider.enabled);
		s.Close();

		s.TapShows("St18_Barrel", 1);
		// The purple hint shows row 8; closing it returns to row 1 and leaves the barrel moved to
		// y 0.
		s.TapShows("St18_PurpleHint", 8);
		s.Close();
		Assert.Equal(s.Row(1), s.Label);
		Assert.Equal(0f, s["St18_Barrel"].transform.position.y);
		s.Close();
		s.TapShows("Lil_Stage", 0);
	}

	static StageScene Stage19()
	{
		var s = new StageScene(19, "TextUp", "St19_Box", "St19_Input", "St19_Chest", "St19_Ring", "st19_knife", "st19_memo");
		s.Set("St19_Plant", s.Sprite<tk2dSprite>("St19_Plant"));
		s.Set("St19_Box", Locked(s, "St19_Box"));
		s.Set("St19_Bone", s.Sprite<tk2dSprite>("St19_Bone", s["St19_Box"]));
		s.Set("St19_BoxDummy", s.Sprite<tk2dSprite>("St19_BoxDummy"));
		s.Set("Input_sprt", Enumerable.Range(1, 5).Select(i => s.Sprite<tk2dSprite>("Input0" + i, s["St19_Input"])).ToArray());
		s.Set("btn_ok", s.Sprite<tk2dSprite>("btn_ok", s["St19_Input"]));
		s.Set("St19_Input", s["St19_Input"]);
		s.Set("St19_Chest", Locked(s, "St19_Chest"));
		s.Object("Chest", s["St19_Chest"]);
		s.Item(1, "st19_knife");
		s.Item(2, "st19_memo", s["St19_Box"]);
		s.Object("St19_Barrel");
		s.Start();
		// Stage 19 opens by showing row 10 at once, and the builder closes it so every test starts
		// from the bare room.
		Assert.Equal(s.Row(10), s.Label);
		s.Close();
		return s;
	}

	[Fact]
	public void Stage19KnifeMemoAndTheWordWitchToTheClear()
	{
		var s = Stage19();
		s.Tap("Item1");
		s.Close();
		s.Slot(1);
		// The knife on the plant hides it and opens the box, which shows row 9.
		s.Tap("St19_Plant");
		Assert.False(s["St19_Plant"].renderer.enabled);
		s.TapShows("St19_Box", 9);
		// Taking the memo hides the bone and puts the memo in slot 1, where the used knife was.
		s.Tap("Item2");
		Assert.False(s["St19_Bone"].renderer.enabled);
		Assert.Equal("st19_memo", s.Inventory[0]);
		s.Close();
		s.TapShows("St19_Input", 6);
		// The dials set to 4, 2, 3, 0, 1 make the accepted word: the OK button shows row 8 and the
		// box dummy turns to its open sprite.
		Stage16Dials(s, 4, 2, 3, 0, 1);
		s.TapShows("btn_ok", 8);
		Assert.Equal("st19_chest_open", s["St19_BoxDummy"].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		s.Close();
		s.Tap("St19_Chest");
		s.TapShows("Chest", 0);
		Assert.Equal(0f, s["St19_Ring"].transform.position.y);
		s.TapBtn(3);
		Assert.Equal(s.Row(3), s.Label);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage19WrongWordPlantWithoutKnifeAndBarrel()
	{
		var s = Stage19();
		s.TapShows("St19_Plant", 5);
		Assert.False(s["St19_Box"].collider.enabled);
		s.Close();
		s.TapShows("St19_Barrel", 15);
		s.Tap("St19_Input");
		// Dial 4 set to 1 instead of 0 shows a_h, and OK then shows row 7 and leaves the chest
		// locked.
		Stage16Dials(s, 4, 2, 3, 1, 1);
		Assert.Equal("a_h", s.Get<tk2dSprite[]>("Input_sprt")[3].GetCurrentSpriteDef().name);
		s.TapShows("btn_ok", 7);
		Assert.False(s["St19_Chest"].collider.enabled);
		// Four more taps put five on dial 4, which is accepted again like zero taps, so these
		// dials wrap after five steps.
		Stage16Dials(s, 0, 0, 0, 4);
		Assert.Equal("a_c", s.Get<tk2dSprite[]>("Input_sprt")[3].GetCurrentSpriteDef().name);
		s.TapShows("btn_ok", 8);
	}

	static StageScene Stage20()
	{
		var s = new StageScene(20, "TextUp", "BookShelfUp", "St20_Input", "St20_Bottle", "KamadoUp", "St20_Aaa", "St20_Ending", "st20_memo", "st20_open_bottle");
		s.Set("AnswerText", s.Sprite<UILabel>("AnswerText", s["St20_Input"]));
		s.Set("St20_Input", s["St20_Input"]);
		s.Object("btn_ok", s["St20_Input"]);
		s.Set("St20_Bottle", Locked(s, "St20_Bottle"));
		s.Set("TextFrame", s.Object("St20_TextFrame", null, false));
		s.Set("GruGru", s.Sprite<tk2dSprite>("GruGru", s["St20_Bottle"]));
		s.Set("Crazy_BBA", s.Sprite<tk2dSprite>("Crazy_BBA", s["St20_Bottle"]));
		s.Set("ToolBar", s["BottomToolbar"]);
		s.Set("St20_Ending", s["St20_Ending"].AddComponent<tk2dSprite>());
		s.Set("FrontDoor_Door", s.Sprite<tk2dSprite>("FrontDoor_Door"));
		s.Set("BBA_Obj", s.Object("BBA_Obj"));
		s.Set("St20_Fade", Locked(s, "St20_Fade"));
		s.Set("KamadoUp", s["KamadoUp"]);
		s.Item(1, "st20_memo", s["BookShelfUp"]);
		s.Item(2, "st20_open_bottle").collider.enabled = false;
		s.Object("Granny_Stage");
		return s.Start();
	}

	static void Stage20Answer(StageScene s, string word)
	{
		// The typed answer is handed to the stage's OnChange handler before OK is pressed, just as
		// text typed into the field would be.
		s.Call("OnChange", word);
		s.Tap("btn_ok");
	}

	[Fact]
	public void Stage20BottleWitchAndChocolateToTheHappyEnd()
	{
		var s = Stage20();
		s.TapShows("St20_Input", 1);
		Assert.True(s["St20_TextFrame"].activeSelf);
		// The right answer shows row 13 and hides the close button for the 10 second sequence,
		// which ends on row 4 with the bottle grandmother sprite and the open bottle in slot 1.
		Stage20Answer(s, "chocolate");
		Assert.Equal(s.Row(13), s.Label);
		Assert.False(s.UpscreenCloseBtn.activeSelf);
		Player.Run(10.1f);
		Assert.Equal("st20_bottle_grandmother_witch", s["Crazy_BBA"].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		Assert.Equal(s.Row(4), s.Label);
		s.Close();
		Assert.Equal("st20_open_bottle", s.Inventory[0]);
		s.Slot(1);
		s.TapShows("Granny_Stage", 5);
		s.TapBtn(2);
		Assert.Equal(0f, s["KamadoUp"].transform.position.y);
		s.TapBtn();
		Assert.Equal(s.Row(8), s.Label);
		// Row 8 does not time out: 9.1 more seconds leave it in place and the bottom toolbar stays
		// visible.
		Player.Run(9.1f);
		Assert.Equal(s.Row(8), s.Label);
		Assert.True(s["BottomToolbar"].activeSelf);
		s.TapBtn(2);
		Assert.Equal(s.Row(10), s.Label);
		s.Close();
		s.Tap("FrontDoor_Door");
		Assert.Equal("entrance_door_open", s["FrontDoor_Door"].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		// Ending the stage takes between 4.9 and 5.1 seconds after the door opens; only then is
		// StageNo20 stored as 20 and the HappyEnd scene loaded.
		Player.Run(4.9f);
		Assert.False(PlayerPrefs.HasKey("StageNo20"));
		Player.Run(0.2f);
		Assert.Equal(20, PlayerPrefs.GetInt("StageNo20"));
		Assert.Equal("HappyEnd", Application.loadedLevelName);
	}

	[Fact]
	public void Stage20WrongWordsGrannyAndTheDoorBeforeTheEnd()
	{
		var s = Stage20();
		s.TapShows("Granny_Stage", 0);
		s.Close();
		s.TapShows("FrontDoor_Door", 12);
		s.Close();
		s.Tap("St20_Input");
		// The label text is set too, so the test can check that a rejected answer clears it.
		s.Get<UILabel>("AnswerText").text = "cHocolate";
		// The mixed case word is rejected with row 2, and the input panel answers again for
		// another try.
		Stage20Answer(s, "cHocolate");
		Assert.Equal(s.Row(2), s.Label);
		Assert.Equal("", s.Get<UILabel>("AnswerText").text);
		Assert.True(s["St20_Input"].collider.enabled);
		s.Close();
		Assert.False(s["St20_TextFrame"].activeSelf);
		s.Tap("St20_Input");
		// The all capitals word with a trailing full width space and a newline is accepted, shows
		// row 13 and locks the input panel.
		Stage20Answer(s, "CHOCOLATE\u3000\n");
		Assert.Equal(s.Row(13), s.Label);
		Assert.False(s["St20_Input"].collider.enabled);
	}
}
