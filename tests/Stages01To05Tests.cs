/*
 * Plays stages 1 to 5 through StageScene. Each stage builder adds that stage's objects, wires the
 * fields its manager reads through Set, places ItemN objects in their containers and calls Start.
 * For each stage, one test walks a route to the clear, checked by StageText rows on the label, the
 * four-slot Inventory and Cleared. A second test tries wrong inputs, early visits or another
 * order. Shared helpers replay opening steps so that both tests of a stage start from the same
 * state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stages 1 to 5 played to their clear, and the branches their rules rest on.</summary>
public class Stages01To05Tests
{
	/// <summary>Stage 3: three cookies into their slots, the plaster to Peta.</summary>
	public static StageScene Stage3()
	{
		// St03_Tana's collider starts off. The clear test expects it on once the cookie code is
		// accepted.
		var s = new StageScene(3, "TextUp", "ChildRoom01_Shelf", "ChildRoom02_Shelf", "TanaBlack03Up", "TanaWhite02Up", "St03_GingerUp",
			"St03_Input", "St03_Tana", "st03_pretzelscookie", "st03_gingercookie_face", "st03_checkcookie", "st03_bansouko");
		s.Set("St03_GingerUp", s["St03_GingerUp"]);
		s.Set("St03_Tana", s["St03_Tana"]);
		s["St03_Tana"].collider.enabled = false;
		s.Set("St03_Input", s["St03_Input"]);
		s.Set("Input", Enumerable.Range(1, 3).Select(i => s.Sprite<tk2dSprite>("Input0" + i, s["St03_Input"])).ToArray());
		s.Set("InputCookie", Enumerable.Range(1, 3).Select(i => Hidden(s, "InputCookie0" + i, s["St03_Input"])).ToArray());
		s.Set("InputCookieDummy", Enumerable.Range(1, 3).Select(i => Hidden(s, "InputCookieDummy0" + i, s["St03_Input"])).ToArray());
		s.Set("btn_ok", s.Sprite<tk2dSprite>("btn_ok", s["St03_Input"]));
		// Item1 lies in the room, Item2 inside St03_GingerUp, Item3 inside TanaBlack03Up and Item4
		// inside St03_Tana.
		s.Item(1, "st03_pretzelscookie");
		s.Item(2, "st03_gingercookie_face", s["St03_GingerUp"]);
		s.Item(3, "st03_checkcookie", s["TanaBlack03Up"]);
		s.Item(4, "st03_bansouko", s["St03_Tana"]);
		// The <name>_Stage objects are what the tests tap to talk to, or hand items to, each
		// character.
		foreach (var who in new[] { "Lotte", "Peta", "Granny", "Lil" }) s.Object(who + "_Stage");
		return s.Start();
	}

	public static tk2dSprite Hidden(StageScene s, string name, GameObject parent)
	{
		// The renderer is switched off while the object itself stays active.
		var sprite = s.Sprite<tk2dSprite>(name, parent);
		sprite.renderer.enabled = false;
		return sprite;
	}

	static StageScene Stage1()
	{
		var s = new StageScene(1, "TextUp");
		var steps = Enumerable.Range(1, 3).Select(i => s["Forest01_Obj0" + i]).ToArray();
		// The first view is switched off, and Forest01_Obj04 is added as a separate start view.
		steps[0].SetActive(false);
		s.Set("UiBtn", s.Arrows);
		s.Set("Forest01_Obj", steps);
		s.Set("Forest01_Obj04", s.Object("Forest01_Obj04", s["Bg01"]));
		foreach (var name in new[] { "St01_btnLeft", "St01_btnRight", "St01_LeafUp" }) s.Object(name);
		return s.Start();
	}

	[Fact]
	public void Stage1ForestPathToTheClear()
	{
		var s = Stage1();
		Assert.Equal(s.Row(0), s.Label);
		// Six TapBtn calls step from row 0 to row 6, after which the tap button hides.
		s.TapBtn(6);
		Assert.Equal(s.Row(6), s.Label);
		Assert.False(s.BtnTap.activeSelf);
		s.Close();
		// The turns Left, Right, Right, Left centre Bg02. A further 1.1 s brings up row 9.
		foreach (var step in new[] { "Left", "Right", "Right", "Left" }) s.Tap("St01_btn" + step);
		Assert.Equal(StageScene.Centre, s["Bg02"].transform.localPosition);
		Player.Run(1.1f);
		Assert.Equal(s.Row(9), s.Label);
		// Granny appears on the second tap after row 9, not the first.
		s.TapBtn();
		Assert.False(s.CM.Granny_sprt.gameObject.activeSelf);
		s.TapBtn();
		Assert.True(s.CM.Granny_sprt.gameObject.activeSelf);
		s.TapBtn(2);
		Assert.Equal(s.Row(13), s.Label);
		// Reaching the last row does not clear the stage; the close after it does.
		Assert.False(s.Cleared);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage1WrongTurnsResetThePath()
	{
		var s = Stage1();
		var steps = s.Get<GameObject[]>("Forest01_Obj");
		var start = s["Forest01_Obj04"];
		// The first right sets moveFirst_flg and shows view 1 in place of the start view. A left
		// then hides every view and shows the start again.
		s.Tap("St01_btnRight");
		Assert.True(s.Get<bool>("moveFirst_flg"));
		Assert.True(steps[0].activeSelf);
		Assert.False(start.activeSelf);
		s.Tap("St01_btnLeft");
		Assert.True(start.activeSelf);
		Assert.False(steps.Any(o => o.activeSelf));
		// move_cnt reads 1 after the next left, and a further left brings it back to 0 with the
		// start view shown.
		s.Tap("St01_btnLeft");
		Assert.Equal(1, s.Get<int>("move_cnt"));
		s.Tap("St01_btnLeft");
		Assert.Equal(0, s.Get<int>("move_cnt"));
		Assert.True(start.activeSelf);
		s.TapShows("St01_LeafUp", 8);
	}

	static StageScene Stage2()
	{
		var s = new StageScene(2, "TextUp", "St02_Fade", "ChildRoom02_Shelf", "St02_Tenkey", "TanaWhite01Up", "st02_tenkey_colorpen", "st02_sketchbook");
		s.Set("Hansel", s["Hansel"].GetComponent<UISprite>());
		// The manager's Gretel field is given the GretelAnother sprite.
		s.Set("Gretel", s["GretelAnother"].GetComponent<UISprite>());
		s.Set("Granny", s["Granny"].GetComponent<UISprite>());
		s.Set("St02_Chara", Enumerable.Range(1, 3).Select(i => s.Sprite<tk2dSprite>("St02_Chara0" + i)).ToArray());
		s.Set("St02_CharaFace", Enumerable.Range(1, 3).Select(i => s.Sprite<tk2dSprite>("St02_CharaFace0" + i)).ToArray());
		// The stairs are given a sprite and hidden through MyException.SetActive. The clear test
		// expects their collider on once the curtain has run.
		var stairs = s["btn_stair"].AddComponent<tk2dSprite>();
		MyException.SetActive(stairs, false);
		s.Set("btn_Stairs", stairs);
		s.Set("TextCharaLeft", s["TextCharaLeft"]);
		s.Set("TextCharaRight", s["TextCharaRight"]);
		s.Set("TanaWhite01Up", s["TanaWhite01Up"]);
		// This shelf cannot be tapped until the keypad code is accepted.
		s["TanaWhite01Up"].collider.enabled = false;
		s.Set("St02_Tenkey", s["St02_Tenkey"]);
		s.Set("Input_sprt", Enumerable.Range(1, 3).Select(i => s.Sprite<tk2dSprite>("Input0" + i, s["St02_Tenkey"])).ToArray());
		s.Set("Input_Dummy", Enumerable.Range(1, 3).Select(i => s.Sprite<tk2dSprite>("InputDummy0" + i, s["St02_Tenkey"])).ToArray());
		s.Set("Btn_Ok_sprt", s.Sprite<tk2dSprite>("btn_ok", s["St02_Tenkey"]));
		s.Set("Toolbar", s["BottomToolbar"]);
		var fade = s["St02_Fade"].AddComponent<tk2dSprite>();
		fade.color = new Color(0f, 0f, 0f, 0f);
		s.Set("St02_Fade", fade);
		s.Set("St02_Sketch", s.Sprite<tk2dSprite>("St02_Sketch"));
		// Item1 starts untappable. Tapping St02_Sketch is what puts the sketchbook into slot 1.
		s.Item(1, "st02_sketchbook").collider.enabled = false;
		s.Item(2, "st02_tenkey_colorpen", s["TanaWhite01Up"]);
		foreach (var who in new[] { "Lotte", "Peta", "Granny", "Lil" }) s.Object(who + "_Stage");
		return s.Start();
	}

	/// <summary>The opening dialogue, then closing it: the curtain fade starts.</summary>
	static void Stage2Opening(StageScene s)
	{
		Assert.Equal(s.Row(0), s.Label);
		// Two taps bring Granny, nine more end on row 11, and then the close button shows.
		s.TapBtn(2);
		Assert.True(s.CM.Granny_sprt.gameObject.activeSelf);
		s.TapBtn(9);
		Assert.Equal(s.Row(11), s.Label);
		Assert.True(s.UpscreenCloseBtn.activeSelf);
		s.Close();
	}

	[Fact]
	public void Stage2KeypadPenAndLilToTheClear()
	{
		var s = Stage2();
		Stage2Opening(s);
		// 6.1 s lets the curtain finish, after which the stairs and toolbar are usable.
		Player.Run(6.1f);
		Assert.True(s["btn_stair"].collider.enabled);
		Assert.True(s["BottomToolbar"].activeSelf);
		s.Tap("ChildRoom02_Shelf");
		s.TapShows("St02_Tenkey", 17);
		// Keys are tapped 2, 3, 3. OK then shows row 18 and makes TanaWhite01Up tappable.
		foreach (var key in new[] { "Input02", "Input03", "Input03" }) s.Tap(key);
		s.TapShows("btn_ok", 18);
		Assert.True(s["TanaWhite01Up"].collider.enabled);
		s.Tap("Item2");
		Assert.Equal("st02_tenkey_colorpen", s.Inventory[0]);
		// Two closes back out of the nested close-ups; the first one shows row 21.
		s.Close();
		Assert.Equal(s.Row(21), s.Label);
		s.Close();
		// The pen in slot 1 given to Lil shows row 20 and brings up Lil. The close after that
		// clears the stage.
		s.Slot(1);
		s.TapShows("Lil_Stage", 20);
		Assert.True(s.CM.Lil_sprt.gameObject.activeSelf);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage2WrongCodesCharactersAndTheCurtain()
	{
		var s = Stage2();
		Stage2Opening(s);
		// Closing again during the curtain does not start it over.
		var fade = s["St02_Fade"].GetComponent<tk2dSprite>();
		// After 1 s the alpha is near half. Closing again here lets it keep rising past 0.5
		// instead of dropping back.
		Player.Run(1f);
		Assert.InRange(fade.color.a, 0.4f, 0.6f);
		s.Close();
		Player.Run(0.1f);
		Assert.True(fade.color.a > 0.5f);
		Player.Run(5f);

		s.Tap("ChildRoom02_Shelf");
		s.Tap("St02_Tenkey");
		var keys = s.Get<tk2dSprite[]>("Input_sprt");
		// Three taps leave key 1 on st02_tenkey_pink. The code 1, 1, 1, 2 gives row 19, and the
		// keypad stays tappable.
		foreach (var key in new[] { "Input01", "Input01", "Input01" }) s.Tap(key);
		Assert.Equal("st02_tenkey_pink", keys[0].GetCurrentSpriteDef().name);
		s.Tap("Input02");
		s.TapShows("btn_ok", 19);
		Assert.True(s["St02_Tenkey"].collider.enabled);
		s.Close();
		Assert.Equal(s.Row(21), s.Label);
		// The shelf close-up is back at y 0 once the keypad closes.
		Assert.Equal(0f, s["ChildRoom02_Shelf"].transform.position.y);
		s.Close();

		// Lil without the pen shows row 16 and does not clear. Lotte, Peta and Granny each show
		// their row and their character.
		s.TapShows("Lil_Stage", 16);
		s.Close();
		Assert.False(s.Cleared);
		foreach (var (who, row) in new[] { ("Lotte", 13), ("Peta", 14), ("Granny", 15) })
		{
			s.TapShows(who + "_Stage", row);
			Assert.True(s[who].activeSelf);
			s.Close();
		}
		// Tapping the sketch hides it and puts the sketchbook in slot 1, showing ItemText row 0.
		s.Tap("St02_Sketch");
		Assert.False(s["St02_Sketch"].renderer.enabled);
		Assert.Equal("st02_sketchbook", s.Inventory[0]);
		Assert.Equal(s.CM.ItemText.Data[0].Text, s.Label);
	}

	[Fact]
	public void Stage3CookiesAndThePlasterToTheClear()
	{
		var s = Stage3();
		s.Tap("Item1");
		s.Close();
		s.Tap("ChildRoom02_Shelf");
		s.Tap("TanaWhite02Up");
		s.TapShows("St03_GingerUp", 4);
		// Taking Item2 shows row 10 and removes the ginger close-up.
		s.TapShows("Item2", 10);
		Assert.False(s["St03_GingerUp"].activeSelf);
		s.Close();
		s.Tap("ChildRoom01_Shelf");
		s.Tap("TanaBlack03Up");
		s.Tap("Item3");
		s.Close();
		// The three cookies fill slots 1 to 3 in the order they were taken.
		Assert.Equal(new[] { "st03_pretzelscookie", "st03_gingercookie_face", "st03_checkcookie", null }, s.Inventory);
		s.TapShows("St03_Input", 9);
		// Selecting slot k and then tapping Input0k places that cookie and shows InputCookie k.
		// After all three, the inventory is empty.
		for (int k = 1; k <= 3; k++)
		{
			s.Slot(k);
			s.Tap("Input0" + k);
			Assert.True(s.Get<tk2dSprite[]>("InputCookie")[k - 1].renderer.enabled);
		}
		Assert.Equal(new string[4], s.Inventory);
		// OK with all three placed shows row 8 and makes St03_Tana tappable, so the plaster can be
		// taken.
		s.TapShows("btn_ok", 8);
		Assert.True(s["St03_Tana"].collider.enabled);
		s.Tap("Item4");
		s.Close();
		// The plaster in slot 1 given to Peta shows row 6, empties the slot and clears on close.
		s.Slot(1);
		s.TapShows("Peta_Stage", 6);
		Assert.Equal(new string[4], s.Inventory);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage3SlotsTakeOnlyTheirCookie()
	{
		var s = Stage3();
		s.Tap("ChildRoom02_Shelf");
		s.Tap("TanaWhite02Up");
		s.Tap("St03_GingerUp");
		// Closing the ginger close-up without taking the cookie shows row 5 and returns the shelf
		// close-up to y 0.
		s.Close();
		Assert.Equal(s.Row(5), s.Label);
		Assert.Equal(0f, s["ChildRoom02_Shelf"].transform.position.y);
		s.Close();

		s.Tap("Item1");
		s.Close();
		s.Tap("Item2");
		s.Close();
		s.Tap("St03_Input");
		// OK with nothing placed shows row 7.
		s.TapShows("btn_ok", 7);
		// The ginger cookie is refused by the first input and stays in slot 2. The pretzel cookie
		// fits, and that input's collider then turns off.
		s.Slot(2);
		s.Tap("Input01");
		Assert.False(s.Get<tk2dSprite[]>("InputCookie")[0].renderer.enabled);
		Assert.Equal("st03_gingercookie_face", s.Inventory[1]);
		s.Slot(1);
		s.Tap("Input01");
		Assert.True(s.Get<tk2dSprite[]>("InputCookie")[0].renderer.enabled);
		Assert.False(s.Get<tk2dSprite[]>("Input")[0].collider.enabled);
		s.Close();

		// Each character alone shows a row (Peta 1, Lotte 0, Granny 2, Lil 3) and nothing clears.
		s.TapShows("Peta_Stage", 1);
		s.Close();
		foreach (var (who, row) in new[] { ("Lotte", 0), ("Granny", 2), ("Lil", 3) })
		{
			s.TapShows(who + "_Stage", row);
			Assert.True(s[who].activeSelf);
			s.Close();
		}
		Assert.False(s.Cleared);
	}

	static StageScene Stage4()
	{
		var s = new StageScene(4, "TextUp", "BookShelfUp", "st04_CakeUp", "st04_cake_candle", "st04_match", "st04_cake");
		var up = s["st04_CakeUp"];
		// Candles start hidden and untappable, while CakeCandle and the Item3 cake start inactive.
		s.Set("Kitchen02_TanaDoor02", s["Kitchen02_TanaDoor02"].GetComponent<tk2dSprite>());
		s.Set("St04_Cake", s.Sprite<tk2dSprite>("Cake", up));
		s.Set("St04_CakeUp", up.AddComponent<tk2dSprite>());
		s.Set("St04_CakeCandle", s.Sprite<tk2dSprite>("CakeCandle", up, false));
		var candles = Enumerable.Range(1, 4).Select(i => Hidden(s, "Candle0" + i, up)).ToArray();
		foreach (var candle in candles) candle.collider.enabled = false;
		s.Set("Candle", candles);
		s.Set("CandleFire", Enumerable.Range(1, 4).Select(i => Hidden(s, "CandleFire0" + i, up)).ToArray());
		var item1 = s.Item(1, "st04_cake_candle");
		// The cake candle cannot be tapped until cupboard door 2 is opened.
		item1.collider.enabled = false;
		s.Set("Item1", item1.GetComponent<tk2dSprite>());
		s.Item(2, "st04_match", s["BookShelfUp"]);
		s.Set("Item3", s.Item(3, "st04_cake", up, false).GetComponent<tk2dSprite>());
		foreach (var who in new[] { "Lotte", "Peta", "Granny", "Lil" }) s.Object(who + "_Stage");
		return s.Start();
	}

	static void Stage4CandlesAndMatch(StageScene s)
	{
		// Opening door 2 turns its collider off. The candle comes from the cupboard and the match
		// from BookShelfUp.
		s.Tap("Kitchen02_TanaDoor02");
		Assert.False(s["Kitchen02_TanaDoor02"].collider.enabled);
		s.Tap("Item1");
		s.Close();
		s.Tap("BookShelfUp");
		s.Tap("Item2");
		s.Close();
		Assert.Equal(new[] { "st04_cake_candle", "st04_match", null, null }, s.Inventory);
	}

	static void Stage4Light(StageScene s, params int[] order)
	{
		// Taps the candles in the given order, then runs 0.25 s so the result is shown.
		foreach (var candle in order) s.Tap("Candle0" + candle);
		Player.Run(0.25f);
	}

	[Fact]
	public void Stage4CandlesLitInOrderAndTheCakeToGranny()
	{
		var s = Stage4();
		Stage4CandlesAndMatch(s);
		// The candle item on the cake shows CakeCandle and the candles. The match with order 2, 4,
		// 1, 3 gives row 7, and Item3 is shown on close.
		s.TapShows("st04_CakeUp", 4);
		s.Slot(1);
		s.Tap("Cake");
		Assert.True(s["CakeCandle"].activeSelf);
		Assert.True(s["Candle01"].renderer.enabled);
		s.Slot(2);
		Stage4Light(s, 2, 4, 1, 3);
		Assert.Equal(s.Row(7), s.Label);
		s.Close();
		Assert.True(s["Item3"].activeSelf);
		s.Tap("Item3");
		s.Close();
		Assert.Equal("st04_cake", s.Inventory[0]);
		s.Slot(1);
		// The cake to Granny shows row 9, empties slot 1 and clears on close.
		s.TapShows("Granny_Stage", 9);
		Assert.Null(s.Inventory[0]);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage4WrongOrderAndGrannyBeforeTheCake()
	{
		var s = Stage4();
		// Granny before anything shows row 2; with the candle and match but no cake she shows row
		// 10.
		s.TapShows("Granny_Stage", 2);
		s.Close();
		Stage4CandlesAndMatch(s);
		s.TapShows("Granny_Stage", 10);
		s.Close();

		s.Tap("st04_CakeUp");
		// Without the candle item the cake does nothing, and without the match a candle does not
		// light.
		s.Tap("Cake");
		Assert.False(s["CakeCandle"].activeSelf);
		s.Slot(1);
		s.Tap("Cake");
		s.Tap("Candle01");
		Assert.False(s["CandleFire01"].renderer.enabled);
		s.Slot(2);
		// The order 1, 2, 3, 4 shows row 8 and resets everything: Fire_cnt 0, no flames, every
		// candle tappable. The correct order then still works.
		Stage4Light(s, 1, 2, 3, 4);
		Assert.Equal(s.Row(8), s.Label);
		Assert.Equal(0, s.Get<int>("Fire_cnt"));
		Assert.False(s.Get<tk2dSprite[]>("CandleFire").Any(f => f.renderer.enabled));
		Assert.True(s.Get<tk2dSprite[]>("Candle").All(c => c.collider.enabled));
		Stage4Light(s, 2, 4, 1, 3);
		Assert.Equal(s.Row(7), s.Label);
	}

	static StageScene Stage5()
	{
		var s = new StageScene(5, "TextUp", "St05_CandyBottle", "St05_GomBottle", "st05_candy_1", "st05_candy_2", "st05_gom", "st05_hairgom");
		// The three wheels start on n_0 and the OK button is named InputOk.
		var wheels = Enumerable.Range(1, 3).Select(i => s.Sprite<tk2dSprite>("Input0" + i, s["St05_GomBottle"])).ToArray();
		foreach (var wheel in wheels) wheel.SetSprite("n_0");
		s.Set("Input_sprt", wheels);
		s.Set("btn_ok", s.Sprite<tk2dSprite>("InputOk", s["St05_GomBottle"]));
		s.Set("GomBottle", s["St05_GomBottle"].AddComponent<tk2dSprite>());
		// Item2 sits inside st05_candy_1, Candy2 inside st05_candy_2 and Gom inside st05_gom.
		// Items 3 and 4 start untappable.
		s.Item(1, "st05_candy_1", s["St05_CandyBottle"]);
		s.Item(2, "st05_candy_2", s["st05_candy_1"]);
		s.Object("Candy2", s["st05_candy_2"]);
		s.Object("Gom", s["st05_gom"]);
		s.Item(3, "st05_gom").collider.enabled = false;
		s.Item(4, "st05_hairgom").collider.enabled = false;
		foreach (var who in new[] { "Lotte", "Peta", "Lil" }) s.Object(who + "_Stage");
		return s.Start();
	}

	static void Stage5CandyAndCode(StageScene s)
	{
		s.TapShows("St05_CandyBottle", 3);
		s.Tap("Item1");
		// After taking Item1 and Item2 only st05_candy_2 remains, in slot 2, with slot 1 empty.
		s.Tap("Item2");
		Assert.Equal(new[] { null, "st05_candy_2", null, null }, s.Inventory);
		s.Close();
		s.TapShows("St05_GomBottle", 4);
		// The wheels are tapped 5, 6 and 9 times. OK then puts st05_gom in slot 1 and turns off
		// the bottle's, OK's and the first wheel's colliders.
		foreach (var (wheel, turns) in new[] { (1, 5), (2, 6), (3, 9) })
			for (int i = 0; i < turns; i++) s.Tap("Input0" + wheel);
		s.Tap("InputOk");
		Assert.Equal(new[] { "st05_gom", "st05_candy_2", null, null }, s.Inventory);
		Assert.False(s["St05_GomBottle"].collider.enabled || s["InputOk"].collider.enabled || s["Input01"].collider.enabled);
	}

	[Fact]
	public void Stage5WheelCodeRubberBandAndHairTieToTheClear()
	{
		var s = Stage5();
		Stage5CandyAndCode(s);
		// The candy from slot 2 on Gom produces the hair tie in slot 1 and empties the other slot.
		// The hair tie given to Lotte shows row 6 and clears.
		s.Slot(2);
		s.Tap("Gom");
		Assert.Equal(new[] { "st05_hairgom", null, null, null }, s.Inventory);
		s.Close();
		s.Slot(1);
		s.TapShows("Lotte_Stage", 6);
		Assert.Equal(new string[4], s.Inventory);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage5WrongCodeWheelsAndTheOtherWayRound()
	{
		var s = Stage5();
		// Before any item, Lotte, Peta and Lil show rows 0, 1 and 2.
		s.TapShows("Lotte_Stage", 0);
		s.Close();
		foreach (var (who, row) in new[] { ("Peta", 1), ("Lil", 2) })
		{
			s.TapShows(who + "_Stage", row);
			s.Close();
		}
		s.Tap("St05_GomBottle");
		// Ten taps bring wheel 1 back to n_0. OK with this code shows row 9.
		for (int i = 0; i < 10; i++) s.Tap("Input01");
		Assert.Equal("n_0", s.Get<tk2dSprite[]>("Input_sprt")[0].GetCurrentSpriteDef().name);
		s.TapShows("InputOk", 9);
		s.Close();

		Stage5CandyAndCode(s);
		// Tapping Gom with nothing selected leaves the rubber band in slot 1.
		s.Tap("Gom");
		Assert.Equal("st05_gom", s.Inventory[0]);
		s.Close();
		// Selecting slot 2 twice, then slot 1, then tapping Candy2 also yields the hair tie, so
		// the reverse order works too.
		s.Slot(2);
		s.Slot(2);
		s.Slot(1);
		s.Tap("Candy2");
		Assert.Equal(new[] { "st05_hairgom", null, null, null }, s.Inventory);
	}
}
