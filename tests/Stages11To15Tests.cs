/*
 * Plays stages 11 to 15 to their clears and, for stages 13 to 15, to their bad endings, using the
 * same StageScene and Player calls as the earlier stages. EndingParts wires the fields a stage
 * with an ending reads, and EndingShown checks the state once the ending has finished: an "OK"
 * string saved under the ending's PlayerPrefs key, visible home and retry buttons, and no clear.
 * Timed fades and endings hide the close button, so the tests advance the clock with Player.Run
 * before the next label is checked. Helper sequences hold the dial codes, match strikes, spice
 * orders and forest walks shared by several tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stages 11 to 15 played to their clear and their bad endings, and the branches their rules rest on.</summary>
public class Stages11To15Tests
{
	static readonly string[] People = { "Lotte", "Peta", "Granny", "Lil" };

	static StageScene Stage11()
	{
		// The drawers start hidden but take taps, while the drawer top's collider stays off until
		// a drawer is opened. The rope lies on the shelf, whose collider stays off until the
		// four-dial lock opens.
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

	/// <summary>
	/// Dial d + 1 gets turns[d] taps, then OK is pressed. Dials keep their values between calls.
	/// </summary>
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
		s.TapShows("St11_Input", 4);
		// 7, 2, 8, 9 opens the lock: row 7 is shown and the shelf view comes to y = 0.
		Stage11Code(s, 7, 2, 8, 9);
		Assert.Equal(s.Row(7), s.Label);
		Assert.Equal(0f, s["BookShelfUp"].transform.position.y);
		s.Tap("Item2");
		s.Slot(1);
		// Candy stick in slot 1 used on the rope gives st11_candystick_2.
		s.Tap("Rope");
		Assert.Equal(new[] { "st11_candystick_2", null, null, null }, s.Inventory);
		s.Close();
		s.Slot(1);
		// The hooked stick on the broom swaps it for st11_broom and hides the broom in the scene.
		s.Tap("St11_Broom");
		Assert.Equal(new[] { "st11_broom", null, null, null }, s.Inventory);
		Assert.False(s["St11_Broom"].renderer.enabled);
		s.Close();
		s.Slot(1);
		s.TapShows("Peta_Stage", 9);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage11WrongCodeDrawersAndTheOtherWayRound()
	{
		var s = Stage11();
		s.TapShows("Peta_Stage", 1);
		s.Close();
		// The broom tapped without the hooked stick shows row 8.
		s.TapShows("St11_Broom", 8);
		s.Close();
		s.TapShows("St11_Memo", 10);
		// Opening a drawer shows it and turns on the drawer top's collider.
		s.Tap("St11_Tana01");
		Assert.True(s["St11_Tana01"].renderer.enabled && s["TanaUe"].collider.enabled);
		s.Tap("ChildRoom02_Shelf");
		s.TapShows("St11_TanaNumber", 5);
		s.Close();
		Assert.Equal("マシュマロ色のタンスだわ", s.Label);
		Assert.Equal(0f, s["ChildRoom02_Shelf"].transform.position.y);
		s.Close();

		s.Tap("Item1");
		s.Close();
		s.Tap("St11_Input");
		// 7, 2, 8, 8 fails on row 6 and leaves dial 4 on n_8. Ten more turns wrap dial 4 back to
		// n_8, still row 6, and one further turn reaches 9 and opens the lock.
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
		// The combination also works the other way: slot 2 (rope) used on the candy stick gives
		// the same hooked stick.
		s.Slot(2);
		s.Tap("CandyStick");
		Assert.Equal(new[] { "st11_candystick_2", null, null, null }, s.Inventory);
	}

	static StageScene Stage12()
	{
		// St12_Strike is tagged "Touch" so it takes swipes, and it sits under the match box view.
		// The lit and single matches start untouchable, the key starts inactive inside the candle
		// view, and the cupboard door and sewing kit start locked.
		var s = new StageScene(12, "TextUp", "st12_match", "st12_matchopen", "St12_Candle", "st12_match_fire", "st12_match_1", "st12_sewing", "st10_key");
		s.Set("Match_Miss", s.Sprite<tk2dSprite>("Match_Miss"));
		s.Set("Candle", s.Sprite<tk2dSprite>("Candle", s["St12_Candle"]));
		s.Set("Candle_Dummy", s.Sprite<tk2dSprite>("Candle_Dummy"));
		s.Set("Melt", Stages01To05Tests.Hidden(s, "Melt", s["St12_Candle"]));
		s.Set("Melt_Dummy", Stages01To05Tests.Hidden(s, "Melt_Dummy", null));
		s.Set("Item5", s.Item(5, "st10_key", s["St12_Candle"], false));
		var door = s["Kitchen02_TanaDoor02"].GetComponent<tk2dSprite>();
		door.collider.enabled = false;
		s.Set("Kitchen02_TanaDoor02", door);
		var sewing = s.Item(3, "st12_sewing").GetComponent<tk2dSprite>();
		sewing.collider.enabled = false;
		s.Set("Item3", sewing);
		s.Set("St12_Lock", s.Object("St12_Lock"));
		s.Item(1, "st12_match");
		s.Item(2, "st12_match_fire").collider.enabled = false;
		s.Item(4, "st12_match_1").collider.enabled = false;
		s.Object("Match", s["st12_match"]);
		s.Object("MatchBox", s["st12_matchopen"]);
		s.Object("St12_Strike", s["st12_match"]).tag = "Touch";
		s.Object("St12_Memo");
		foreach (var who in People) s.Object(who + "_Stage");
		return s.Start();
	}

	/// <summary>Opens the match box and takes out a match, which the next swipes strike.</summary>
	static void Stage12TakeAMatch(StageScene s)
	{
		// The box opening puts the single match st12_match_1 into the second slot, which is then
		// picked. This needs the match box item in the first slot.
		s.TapShows("Match", 9);
		s.Tap("MatchBox");
		Assert.Equal("st12_match_1", s.Inventory[1]);
		s.Slot(2);
	}

	static void Stage12Strike(StageScene s, params int[] directions)
	{
		// Each dx is a three-point horizontal swipe covering 2 * dx in total, with negative values
		// going left. Two frames follow so the result is in place before the asserts.
		foreach (var dx in directions)
			Player.Swipe(s["St12_Strike"], new Vector2(300f, 500f), new Vector2(300f + dx, 500f), new Vector2(300f + 2 * dx, 500f));
		Player.Frames(2);
	}

	[Fact]
	public void Stage12MatchCandleKeyAndSewingKitToTheClear()
	{
		var s = Stage12();
		s.Tap("Item1");
		Stage12TakeAMatch(s);
		// Left, right, right lights the match, leaving st12_match_fire as the only item.
		Stage12Strike(s, -100, 100, 100);
		Assert.Equal(new[] { "st12_match_fire", null, null, null }, s.Inventory);
		s.Close();
		s.TapShows("St12_Candle", 5);
		s.Slot(1);
		// The lit match on the candle shows row 8 and the melted wax, and the key can be taken.
		s.TapShows("Candle", 8);
		Assert.True(s["Melt"].renderer.enabled);
		s.Tap("Item5");
		s.Close();
		s.Slot(1);
		s.Tap("St12_Lock");
		s.Tap("Kitchen02_TanaDoor02");
		s.Tap("Item3");
		s.Close();
		s.Slot(1);
		s.TapShows("Granny_Stage", 7);
		// Giving the sewing kit to Granny leaves all four slots null.
		Assert.Equal(new string[4], s.Inventory);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage12WrongStrikeCandleLockAndGranny()
	{
		var s = Stage12();
		s.TapShows("Granny_Stage", 2);
		s.Close();
		s.TapShows("St12_Memo", 4);
		// The lock tapped without the key leaves the cupboard door's collider off.
		s.Tap("St12_Lock");
		Assert.False(s["Kitchen02_TanaDoor02"].collider.enabled);
		s.Tap("Item1");
		s.Tap("Match");
		s.Close();
		Assert.Equal(0f, s["st12_match"].transform.position.y);
		s.Close();
		s.Slot(1);
		s.Slot(1);
		Stage12TakeAMatch(s);
		// Two left strikes are a wrong sequence: the match is lost from the second slot, and
		// Match_Miss is part way through its fade one second later.
		Stage12Strike(s, -100, -100);
		Assert.Null(s.Inventory[1]);
		Player.Run(1f);
		Assert.InRange(s["Match_Miss"].GetComponent<tk2dSprite>().color.a, 0.4f, 0.6f);
		Stage12TakeAMatch(s);
		Stage12Strike(s, -100);
		// A touch that does not move is no flick.
		Player.Swipe(s["St12_Strike"], new Vector2(300f, 500f), new Vector2(300f, 500f));
		// Left, a still touch, then right, right still lights the match.
		Stage12Strike(s, 100, 100);
		Assert.Equal("st12_match_fire", s.Inventory[0]);
	}

	/// <summary>The fields a stage with a bad ending assigns for it: the ending's sprites, frames and buttons.</summary>
	static GameObject EndingParts(StageScene s, string ending)
	{
		var up = s[ending];
		// AM comes from the AdManager on the "Ad" object. The ending sprites sit under the ending
		// view, and the home and retry buttons start inactive under it.
		s.Set("AM", s["Ad"].GetComponent<AdManager>());
		s.Set("EndBase", s.Sprite<tk2dSprite>("EndBase", up));
		s.Set("EndLogo", s.Sprite<tk2dSprite>("EndLogo", up));
		s.Set("EndBack", s.Sprite<tk2dSprite>("EndBack", up));
		s.Set("ToolBar", s["BottomToolbar"]);
		s.Set("ItemFrame", s.Object("ItemFrame"));
		s.Set("TextFrame", s["TextFrame"]);
		s.Set("btn_home", s.Object("btn_home", up, false));
		s.Set("btn_retry", s.Object("btn_retry", up, false));
		return up;
	}

	/// <summary>The ending has played: saved, and its home and retry buttons shown.</summary>
	static void EndingShown(StageScene s, string key)
	{
		// The ending saves the string "OK" under its key as soon as it starts.
		Assert.Equal("OK", PlayerPrefs.GetString(key));
		Assert.True(s.Get<GameObject>("btn_home").activeInHierarchy && s.Get<GameObject>("btn_retry").activeInHierarchy);
		Assert.False(s.Cleared);
	}

	static StageScene Stage13()
	{
		// The three spices are hidden untouchable sprites set to the blue, green and red images,
		// and the pot starts hidden and untouchable. Granny_After starts inactive and
		// Granny_Before active. The sewing box starts untouchable.
		var s = new StageScene(13, "TextUp", "Ending01", "St13_Sewing", "St13_Pincushion", "st13_sweet", "st13_spices_blue", "st13_spices_green", "st13_spices_red");
		EndingParts(s, "Ending01");
		s.Set("Soup_sprt", s.Sprite<tk2dSprite>("Soup"));
		s.Set("SoupDummy_sprt", s.Sprite<tk2dSprite>("SoupDummy"));
		s.Set("UIBtn", s.Arrows);
		s.Set("Kitchen02_TanaDoor02", s["Kitchen02_TanaDoor02"].GetComponent<tk2dSprite>());
		var sewing = s["St13_Sewing"].AddComponent<tk2dSprite>();
		sewing.collider.enabled = false;
		s.Set("St13_Sewing", sewing);
		var window = s.Sprite<tk2dSprite>("BathRoom_WindowLeft");
		window.collider.enabled = false;
		s.Set("BathRoom_WindowLeft", window);
		s.Set("Granny_Before", s.Object("Granny_Before"));
		s.Set("Granny_After", s.Object("Granny_After", null, false));
		s.Set("Granny_Nazo", s.Sprite<tk2dSprite>("Granny_Nazo"));
		s.Item(1, "st13_sweet").collider.enabled = false;
		var spices = new[] { "blue", "green", "red" };
		for (int i = 0; i < 3; i++)
		{
			var spice = Stages01To05Tests.Hidden(s, "Item" + (i + 2), null);
			spice.SetSprite("st13_spices_" + spices[i]);
			spice.collider.enabled = false;
			s.Set("Item" + (i + 2), spice);
		}
		var pot = Stages01To05Tests.Hidden(s, "Pot", null);
		pot.collider.enabled = false;
		s.Set("Pot", pot);
		s.Object("St13_Pot");
		s.Object("Granny2_Stage");
		foreach (var who in People) s.Object(who + "_Stage");
		return s.Start();
	}

	/// <summary>The sweet to Peta, the window's fade, and the three spices picked up.</summary>
	static void Stage13Spices(StageScene s)
	{
		// Granny gives the sweet, which lands in slot 0. It is then handed to Peta from slot 1.
		s.TapShows("Granny_Stage", 2);
		s.Close();
		Assert.Equal("st13_sweet", s.Inventory[0]);
		s.Slot(1);
		s.TapShows("Peta_Stage", 4);
		s.Close();
		s.TapShows("BathRoom_WindowLeft", 9);
		Assert.False(s.UpscreenCloseBtn.activeSelf);
		// The window's fade keeps the close button hidden, so 6.1 seconds run before the close.
		// After it, row 6 is shown, Granny_After is active and the pot takes taps.
		Player.Run(6.1f);
		s.Close();
		Assert.Equal(s.Row(6), s.Label);
		Assert.True(s["Granny_After"].activeSelf && s["Pot"].collider.enabled);
		s.Close();
		for (int i = 2; i <= 4; i++)
		{
			s.Tap("Item" + i);
			s.Close();
		}
		// Items 2 to 4 fill the first three slots in pickup order: blue, green, red.
		Assert.Equal(new[] { "st13_spices_blue", "st13_spices_green", "st13_spices_red", null }, s.Inventory);
	}

	/// <summary>
	/// Each slot number is picked and used on the pot, in the order given.
	/// </summary>
	static void Stage13Soup(StageScene s, params int[] slots)
	{
		foreach (var slot in slots)
		{
			s.Slot(slot);
			s.Tap("Pot");
		}
	}

	[Fact]
	public void Stage13SpicesBlueRedGreenToTheClear()
	{
		var s = Stage13();
		Stage13Spices(s);
		// Slots 1, 3, 2 add blue, red and then green. This turns the soup pink and shows row 14.
		Stage13Soup(s, 1, 3, 2);
		Assert.Equal(s.Row(14), s.Label);
		Assert.Equal("st13_pot_pink", s["Soup"].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		s.TapShows("Granny2_Stage", 15);
		s.TapBtn(4);
		Assert.Equal(s.Row(19), s.Label);
		s.Close();
		Assert.True(s.Cleared);
		// The good ending saves no ending1 key.
		Assert.False(PlayerPrefs.HasKey("ending1"));
	}

	[Fact]
	public void Stage13AnyOtherOrderIsTheBadEnding()
	{
		var s = Stage13();
		Stage13Spices(s);
		// Green, blue, red gives green soup and row 13. Every order other than 1, 3, 2 leads to
		// this ending, as the test name states.
		Stage13Soup(s, 2, 1, 3);
		Assert.Equal(s.Row(13), s.Label);
		Assert.Equal("st13_pot_green", s["Soup"].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		s.TapShows("Granny2_Stage", 21);
		s.TapBtn(3);
		s.Close();
		Assert.Equal("OK", PlayerPrefs.GetString("ending1"));
		Assert.False(s.UpscreenCloseBtn.activeSelf);
		// Once the ending starts, 7.1 seconds bring row 26. After a choice, a further 5.1 seconds
		// end it on row 30 with home and close still hidden before then.
		Player.Run(7.1f);
		Assert.Equal(s.Row(26), s.Label);
		s.TapBtn(2);
		s.Close();
		Assert.False(s.Get<GameObject>("btn_home").activeSelf || s.UpscreenCloseBtn.activeSelf);
		Player.Run(5.1f);
		Assert.Equal(s.Row(30), s.Label);
		EndingShown(s, "ending1");
	}

	[Fact]
	public void Stage13CharactersSewingBoxAndPot()
	{
		var s = Stage13();
		// Each character's line before the spices, read in this order. A second tap on Granny then
		// shows row 8.
		foreach (var (who, row) in new[] { ("Granny2", 7), ("Lil", 3), ("Peta", 1), ("Granny", 2) })
		{
			s.TapShows(who + "_Stage", row);
			s.Close();
		}
		s.TapShows("Granny_Stage", 8);
		s.Close();
		s.Slot(1);
		s.Tap("Peta_Stage");
		s.Close();
		s.TapShows("Lil_Stage", 5);
		s.Close();
		s.TapShows("St13_Pot", 12);
		// The sewing box does not move the view while the cupboard is shut. After the door is
		// tapped it shows row 10, its pincushion shows row 11, and closing returns to row 10 with
		// the view at y = 0.
		s.Tap("St13_Sewing");
		Assert.NotEqual(0f, s["St13_Sewing"].transform.position.y);
		s.Tap("Kitchen02_TanaDoor02");
		s.TapShows("St13_Sewing", 10);
		s.TapShows("St13_Pincushion", 11);
		s.Close();
		Assert.Equal(s.Row(10), s.Label);
		Assert.Equal(0f, s["St13_Sewing"].transform.position.y);
	}

	static StageScene Stage14()
	{
		// Three dials and OK sit under the input view. The doll starts inactive inside the box,
		// its eye and shoes start hidden, and the dressed doll starts untouchable. Lil_Stage is
		// also set as a field.
		var s = new StageScene(14, "TextUp", "Ending02", "St14_Box", "St14_Input", "st14_button", "st14_red_shoes", "st14_doll", "st14_doll_2");
		EndingParts(s, "Ending02");
		s.Set("InputUp", s["St14_Input"]);
		s.Set("Input_sprt", Enumerable.Range(1, 3).Select(i => s.Sprite<tk2dSprite>("Input0" + i, s["St14_Input"])).ToArray());
		s.Set("btn_ok", s.Sprite<tk2dSprite>("btn_ok", s["St14_Input"]));
		s.Set("Box_sprt", s["St14_Box"].AddComponent<tk2dSprite>());
		s.Set("Item3", s.Item(3, "st14_doll", s["St14_Box"], false));
		s.Set("Doll_Eye", Stages01To05Tests.Hidden(s, "Doll_Eye", s["st14_doll"]));
		s.Set("Doll_Shoes", Stages01To05Tests.Hidden(s, "Doll_Shoes", s["st14_doll"]));
		s.Object("DollUp", s["st14_doll"]);
		s.Item(1, "st14_button");
		s.Item(2, "st14_red_shoes");
		s.Item(4, "st14_doll_2").collider.enabled = false;
		s.Object("St14_Picture");
		foreach (var who in People) s.Object(who + "_Stage");
		s.Set("Lil_Stage", s["Lil_Stage"]);
		return s.Start();
	}

	/// <summary>The button and shoes picked up, the box's code 4, 0, 2 entered and the doll taken out.</summary>
	static void Stage14Doll(StageScene s)
	{
		s.Tap("Item1");
		s.Close();
		s.Tap("Item2");
		s.Close();
		s.TapShows("St14_Box", 5);
		s.TapShows("St14_Input", 6);
		// Dial 1 gets four turns, dial 2 none and dial 3 two, entering 4, 0, 2. OK then shows row
		// 8 and the open box sprite.
		for (int i = 0; i < 4; i++) s.Tap("Input01");
		s.Tap("Input03");
		s.Tap("Input03");
		s.TapShows("btn_ok", 8);
		Assert.Equal("st14_woodbox_open", s["St14_Box"].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		s.Tap("Item3");
		Assert.Equal(new[] { "st14_button", "st14_red_shoes", "st14_doll", null }, s.Inventory);
	}

	[Fact]
	public void Stage14CodeButtonShoesAndTheDollToTheClear()
	{
		var s = Stage14();
		// The count of this exact log line after setup is pinned at one.
		Assert.Equal(1, Engine.Count("Error: Coroutine '_Start' couldn't be started! (Manager)"));
		Stage14Doll(s);
		s.Slot(1);
		// The button (slot 1) on the doll shows its eye, and the shoes (slot 2) show its shoes,
		// leaving st14_doll_2 as the only item.
		s.Tap("DollUp");
		Assert.True(s["Doll_Eye"].renderer.enabled);
		s.Slot(2);
		s.Tap("DollUp");
		Assert.True(s["Doll_Shoes"].renderer.enabled);
		Assert.Equal(new[] { "st14_doll_2", null, null, null }, s.Inventory);
		s.Close();
		s.Slot(1);
		s.TapShows("Lil_Stage", 10);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage14ThePlainDollIsTheBadEnding()
	{
		var s = Stage14();
		Stage14Doll(s);
		s.Close();
		// The doll alone (slot 3) given to Lil shows row 11. The choice leads to row 12 with Lil
		// removed, and ending2 is saved on the close.
		s.Slot(3);
		s.TapShows("Lil_Stage", 11);
		s.TapBtn();
		Assert.Equal(s.Row(12), s.Label);
		Assert.False(s["Lil_Stage"].activeSelf);
		s.Close();
		Assert.Equal("OK", PlayerPrefs.GetString("ending2"));
		Assert.False(s.UpscreenCloseBtn.activeSelf);
		Player.Run(4.1f);
		Assert.Equal(s.Row(14), s.Label);
		// Choices in the ending change the text size, to 40 and then back to 26.
		s.TapBtn(3);
		Assert.Equal(40, s.Text.fontSize);
		s.TapBtn(5);
		Assert.Equal(26, s.Text.fontSize);
		Assert.Equal(s.Row(22), s.Label);
		s.Close();
		Assert.False(s.UpscreenCloseBtn.activeSelf);
		Player.Run(5.1f);
		Assert.Equal(s.Row(24), s.Label);
		EndingShown(s, "ending2");
	}

	[Fact]
	public void Stage14WrongCodeBoxPictureAndLil()
	{
		var s = Stage14();
		s.TapShows("Lil_Stage", 3);
		s.Close();
		s.TapShows("St14_Picture", 4);
		s.Tap("St14_Box");
		s.Tap("St14_Input");
		// One turn of dial 2 gives a wrong code and row 7. Nine more turns make ten, which brings
		// the dial back round so 4, 0, 2 still opens the box later.
		s.Tap("Input02");
		s.TapShows("btn_ok", 7);
		for (int i = 0; i < 9; i++) s.Tap("Input02");
		s.Close();
		Assert.Equal(s.Row(5), s.Label);
		// Closing the wrong-code view puts the box view back at y = 0 and leaves the doll
		// inactive.
		Assert.Equal(0f, s["St14_Box"].transform.position.y);
		Assert.False(s["Item3"].activeSelf);
		s.Close();
		Stage14Doll(s);
		s.Close();
		s.TapShows("St14_Box", 9);
		// The doll tapped with no slot picked keeps the eye hidden.
		s.Tap("DollUp");
		Assert.False(s["Doll_Eye"].renderer.enabled);
	}

	static StageScene Stage15(bool withItems = true)
	{
		// The pan and shovel are taken after Start only when withItems is true. Forest01_Obj04
		// starts inactive under Bg01, the hole sits inside it, and the underground object starts
		// inactive.
		var s = new StageScene(15, "TextUp", "Ending03", "st15_pan", "st15_schop", "st15_sketchbook");
		EndingParts(s, "Ending03");
		s.Set("Forest01_Obj", Enumerable.Range(1, 3).Select(i => s["Forest01_Obj0" + i]).ToArray());
		s.Set("Forest01_Obj04", s.Object("Forest01_Obj04", s["Bg01"], false));
		s.Set("St15_Wood", s.Sprite<tk2dSprite>("St15_Wood"));
		s.Set("St15_Pan", Stages01To05Tests.Hidden(s, "St15_Pan", null));
		s.Set("btn2", s.Sprite<UISprite>("btn2"));
		s.Set("btn", new[] { s.Object("St15_btn01"), s.Object("St15_btn02") });
		s.Set("btn_Forest", new[] { s.Object("St01_btnLeft"), s.Object("St01_btnRight") });
		s.Set("St15_Hole", s.Sprite<tk2dSprite>("St15_Hole", s["Forest01_Obj04"]));
		s.Set("Sketchbook", s.Sprite<tk2dSprite>("Sketchbook", s["st15_sketchbook"]));
		s.Set("Kitchen02_Poster", s.Sprite<tk2dSprite>("Kitchen02_Poster"));
		s.Set("Kitchen02_Tubo01", s.Sprite<tk2dSprite>("Kitchen02_Tubo01"));
		s.Set("Kitchen02_UnderGround", s.Object("Kitchen02_UnderGround", null, false));
		s.Item(1, "st15_pan");
		s.Item(2, "st15_schop");
		foreach (var who in People) s.Object(who + "_Stage");
		s.Start();
		// With withItems false the scene returns with both items still in place, for the hint
		// checks.
		if (!withItems) return s;
		s.Tap("Item1");
		s.Close();
		s.Tap("Item2");
		s.Close();
		return s;
	}

	/// <summary>Forest moves, each after the bread is put on the wood where true, closing any line shown.</summary>
	static void Stage15Walk(StageScene s, params (string way, bool bread)[] moves)
	{
		foreach (var (way, bread) in moves)
		{
			// The bread is put on the wood only when the pan is picked, which is the caller's job.
			if (bread) s.Tap("St15_Wood");
			s.Tap("St01_btn" + way);
			if (s.UpscreenCloseBtn.activeSelf) s.Close();
		}
	}

	[Fact]
	public void Stage15BreadWalkShovelLetterAndPosterToTheClear()
	{
		var s = Stage15();
		s.Slot(1);
		// Two moves with bread, then a third done by hand, open the clearing. Obj04 becomes active
		// and the wood and left arrow go away.
		Stage15Walk(s, ("Left", true), ("Right", true));
		s.Tap("St15_Wood");
		s.Tap("St01_btnRight");
		Assert.True(s["Forest01_Obj04"].activeSelf);
		Assert.False(s["St15_Wood"].activeSelf || s["St01_btnLeft"].activeSelf);
		s.TapShows("St15_Hole", 5);
		s.Close();
		s.Slot(2);
		// The hole shows row 5 with no tool and row 25 with the shovel in slot 2. Its close leads
		// to row 27 with no close button, so the sketchbook is tapped next.
		s.TapShows("St15_Hole", 25);
		s.Close();
		Assert.Equal(s.Row(27), s.Label);
		Assert.False(s.UpscreenCloseBtn.activeSelf);
		s.Tap("Sketchbook");
		s.TapShows("Sketchbook", 26);
		s.Close();
		Assert.Equal(s.Row(6), s.Label);
		s.TapBtn();
		Assert.Equal(s.Row(7), s.Label);
		s.Close();
		// After the choice, the view moves to Bg07 centred, and the poster reveals the underground
		// entrance.
		Assert.Equal(StageScene.Centre, s["Bg07"].transform.localPosition);
		s.TapShows("Kitchen02_Poster", 28);
		Assert.True(s["Kitchen02_UnderGround"].activeSelf);
		s.Close();
		s.TapShows("btn_under", 9);
		s.TapBtn(6);
		Assert.Equal(s.Row(15), s.Label);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage15AnUnsolvedThirdMoveIsTheBadEnding()
	{
		var s = Stage15();
		// A third move without bread ends the game: row 23 is shown, and ending3 is saved on the
		// close.
		Stage15Walk(s, ("Right", false), ("Right", false));
		s.TapShows("St01_btnRight", 23);
		s.Close();
		Assert.Equal("OK", PlayerPrefs.GetString("ending3"));
		// No close is offered while the ending plays, so it starts once.
		Assert.False(s.UpscreenCloseBtn.activeSelf);
		// 7.1 seconds bring row 19. After a choice, a further 5.1 seconds bring row 30, playing
		// the close sound's stop and the BadEnd music once each.
		Player.Run(7.1f);
		Assert.Equal(s.Row(19), s.Label);
		s.TapBtn(2);
		Assert.Equal(s.Row(21), s.Label);
		s.Close();
		Assert.False(s.UpscreenCloseBtn.activeSelf);
		Player.Run(5.1f);
		Assert.Equal(1, Engine.Count("AudioController.Stop(0sys_close)"));
		Assert.Equal(s.Row(30), s.Label);
		EndingShown(s, "ending3");
		// The ending view and home button end up at the centre, ignoring z.
		foreach (var up in new[] { s["Ending03"], s.Get<GameObject>("btn_home") })
			Assert.Equal(StageScene.Centre, up.transform.position with { z = 0f });
		Assert.Equal(1, Engine.Count("AudioController.Play(BadEnd)"));
	}

	[Fact]
	public void Stage15ForestHintsAndTheRow29Turns()
	{
		var s = Stage15(false);
		// Without the items, the left move shows row 24 and the wood shows row 4. The poster can
		// be shown even before the walk.
		s.TapShows("St01_btnLeft", 24);
		s.Close();
		s.TapShows("St15_Wood", 4);
		s.Tap("Kitchen02_Poster");
		Assert.True(s["Kitchen02_Poster"].renderer.enabled);

		// A fresh scene for each direction shows that, after two bread moves, a third move either
		// way without bread gives row 29.
		foreach (var last in new[] { "Left", "Right" })
		{
			s = Stage15();
			s.Slot(1);
			Stage15Walk(s, ("Left", true), ("Right", true));
			s.TapShows("St01_btn" + last, 29);
		}
	}
}
