/*
 * Plays stages 6 to 10 through StageScene and Player by tapping, swiping, selecting inventory
 * slots and advancing time, then checks labels, sprite names, collider and renderer flags,
 * positions and inventory contents. Each StageN builder creates the objects and fields that
 * stage's code reads, wires every one of them, and returns the scene after Start. Each stage has
 * one test that reaches s.Cleared and one that covers wrong inputs and the characters' lines.
 * Helpers such as Scrub, Stage8Cushions, Stage9Dials and Stage10Limbs hold the input sequences
 * that both tests of a stage share.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stages 6 to 10 played to their clear, and the branches their rules rest on.</summary>
public class Stages06To10Tests
{
	/// <summary>
	/// Every builder creates one "&lt;name&gt;_Stage" object for each of these four characters.
	/// </summary>
	static readonly string[] People = { "Lotte", "Peta", "Granny", "Lil" };

	/// <summary>
	/// The bubble is tagged "Touch" so it can take the swipes sent by Scrub. The books are parented
	/// to the shelf view, and both the books and their dummies get spaced start positions from
	/// Placed.
	/// </summary>
	static StageScene Stage6()
	{
		var s = new StageScene(6, "TextUp", "St06_BookShelfUp");
		var bubble = s.Sprite<tk2dSprite>("St06_Bubble");
		bubble.tag = "Touch";
		s.Set("Bubble_sprt", bubble);
		// Book i starts at local x = 100 * i, so Book01 is at 100 and Book04 at 400. The later
		// position checks compare against these values.
		s.Set("Book_sprt", Enumerable.Range(1, 4).Select(i => Placed(s.Sprite<tk2dSprite>("Book0" + i, s["St06_BookShelfUp"]), i)).ToArray());
		s.Set("BookDummy_sprt", Enumerable.Range(1, 4).Select(i => Placed(s.Sprite<tk2dSprite>("BookDummy0" + i), i)).ToArray());
		foreach (var who in People) s.Object(who + "_Stage");
		return s.Start();
	}

	/// <summary>
	/// Returns the same sprite so the call can sit inline in the Select that builds the array.
	/// </summary>
	static tk2dSprite Placed(tk2dSprite sprite, int place)
	{
		sprite.transform.localPosition = new Vector3(100f * place, 0f, 0f);
		return sprite;
	}

	/// <summary>A stroke across the bubble: down, then moves of 100 px each, then up.</summary>
	static void Scrub(StageScene s, float step = 100f)
	{
		// With i from 0 to 7 clamped at 6, the default step gives x = 100, 200, ..., 700, 700.
		// With step 7 the points run 100, 107, ..., 142, 142, which is a total travel of only 42
		// px.
		var points = Enumerable.Range(0, 8).Select(i => new Vector2(100f + step * System.Math.Min(i, 6), 500f)).ToArray();
		Player.Swipe(s["St06_Bubble"], points);
	}

	[Fact]
	public void Stage6BubbleWipedAndBooksSwappedToTheClear()
	{
		var s = Stage6();
		var bubble = s["St06_Bubble"].GetComponent<tk2dSprite>();
		s.Tap("St06_Bubble");
		// Three full scrubs bring the alpha into 0.45 to 0.6. One more second of play then takes
		// it below 0.2 and turns the bubble's collider off.
		for (int i = 0; i < 3; i++) Scrub(s);
		Assert.InRange(bubble.color.a, 0.45f, 0.6f);
		Player.Run(1f);
		Assert.False(bubble.collider.enabled);
		Assert.True(bubble.color.a < 0.2f);

		s.TapShows("St06_BookShelfUp", 5);
		// Taps are taken in pairs. After this run Book01 sits at x = 200, where Book02 started,
		// row 6 is shown and Book04 no longer takes taps.
		foreach (var book in new[] { "Book01", "Book02", "Book03", "Book04" }) s.Tap(book);
		Assert.Equal(s.Row(6), s.Label);
		Assert.Equal(200f, s["Book01"].transform.localPosition.x);
		Assert.False(s["Book04"].collider.enabled);
		s.Close();
		// Once the books are in order, Peta shows row 4. In the short-scrub test she shows row 1
		// at the same point.
		s.TapShows("Peta_Stage", 4);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage6ShortScrubsSameBookAndWrongOrder()
	{
		var s = Stage6();
		var bubble = s["St06_Bubble"].GetComponent<tk2dSprite>();
		s.Tap("St06_Bubble");
		// The short 42 px stroke leaves the bubble fully opaque and still touchable.
		Scrub(s, 7f);
		Assert.Equal(1f, bubble.color.a);
		Assert.True(bubble.collider.enabled);

		s.TapShows("Peta_Stage", 1);
		s.Close();
		Assert.False(s.Cleared);
		s.Tap("Book01");
		// The first tap marks Book01 as picked by lowering its red channel to the asserted value,
		// compared to four decimal places.
		Assert.Equal(0.3764706f, s["Book01"].GetComponent<tk2dSprite>().color.r, 4);
		// A second tap on the same book drops the pick: red goes back to 1 and the book stays at x
		// = 100.
		s.Tap("Book01");
		Assert.Equal(100f, s["Book01"].transform.localPosition.x);
		Assert.Equal(1f, s["Book01"].GetComponent<tk2dSprite>().color.r);
		s.Tap("Book01");
		s.Tap("Book03");
		// Picking Book01 and then Book03 swaps those two entries of book_pos, and Book01 can still
		// be tapped.
		Assert.Equal(new[] { 3, 2, 1, 4 }, s.Get<int[]>("book_pos"));
		Assert.True(s["Book01"].collider.enabled);
		s.TapShows("Peta_Stage", 1);
	}

	static StageScene Stage7()
	{
		// The pad's collider starts off and is turned on only after the handkerchief is used on
		// the jam. The cupboard door's collider also starts off, and items 3 and 4 start
		// untouchable.
		var s = new StageScene(7, "TextUp", "BookShelfUp", "St07_Input", "st07_handkerchief", "st07_memo_1", "st07_memo_2", "st07_memo");
		s.Set("St07_Jam", s.Sprite<tk2dSprite>("St07_Jam"));
		var pad = s["St07_Input"].AddComponent<tk2dSprite>();
		pad.collider.enabled = false;
		s.Set("St07_Input", pad);
		s.Set("Input_sprt", Enumerable.Range(1, 16).Select(i => s.Sprite<tk2dSprite>("Key_Input" + i, pad.gameObject)).ToArray());
		var door = s["Kitchen02_TanaDoor03"].GetComponent<tk2dSprite>();
		door.collider.enabled = false;
		s.Set("Kitchen02_TanaDoor03", door);
		s.Item(1, "st07_handkerchief");
		s.Item(2, "st07_memo_1", s["BookShelfUp"]);
		var item3 = s.Item(3, "st07_memo_2");
		item3.collider.enabled = false;
		s.Set("Item3", item3.GetComponent<tk2dSprite>());
		s.Item(4, "st07_memo").collider.enabled = false;
		s.Object("Memo01", s["st07_memo_1"]);
		s.Object("Memo02", s["st07_memo_2"]);
		s.Object("ChildRoom01_Pudding");
		foreach (var who in People) s.Object(who + "_Stage");
		return s.Start();
	}

	/// <summary>
	/// Key numbers are 1-based in the object names, but Input_sprt is 0-based, so Key_Input9 is
	/// keys[8].
	/// </summary>
	static readonly int[] Stage7Code = { 1, 2, 3, 4, 6, 7, 8, 11 };

	static void Stage7ToTheMemoHalves(StageScene s)
	{
		// The handkerchief is consumed on the jam, which empties inventory slot 0 and enables the
		// pad.
		s.Tap("Item1");
		s.Close();
		s.Slot(1);
		s.Tap("St07_Jam");
		Assert.Null(s.Inventory[0]);
		Assert.True(s["St07_Input"].collider.enabled);
		s.TapShows("St07_Input", 6);
		// The correct eight presses show row 7 and switch the pad sprite to st07_tenkey_ss2.
		foreach (var key in Stage7Code) s.Tap("Key_Input" + key);
		Assert.Equal(s.Row(7), s.Label);
		Assert.Equal("st07_tenkey_ss2", s["St07_Input"].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		s.Close();
		s.Tap("Kitchen02_TanaDoor03");
		Assert.False(s["St07_Input"].renderer.enabled);
		s.Tap("Item3");
		s.Close();
		s.Tap("BookShelfUp");
		s.Tap("Item2");
		// Inventory keeps pickup order: memo_2 from the cupboard comes first, then memo_1 from the
		// shelf.
		Assert.Equal(new[] { "st07_memo_2", "st07_memo_1", null, null }, s.Inventory);
	}

	[Fact]
	public void Stage7JamPadAndMemoHalvesToTheClear()
	{
		var s = Stage7();
		Stage7ToTheMemoHalves(s);
		// Slot 1 (memo_2) used on Memo01 merges the halves into st07_memo in slot 0 and leaves the
		// rest empty.
		s.Slot(1);
		s.Tap("Memo01");
		Assert.Equal(new[] { "st07_memo", null, null, null }, s.Inventory);
		s.Close();
		s.Slot(1);
		s.TapShows("Granny_Stage", 5);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage7JamKeysAndMemoBranches()
	{
		var s = Stage7();
		s.TapShows("Granny_Stage", 2);
		s.Close();
		Assert.False(s.Cleared);
		// Without the handkerchief, the jam leaves the pad's collider off.
		s.Tap("St07_Jam");
		Assert.False(s["St07_Input"].collider.enabled);
		s.TapShows("ChildRoom01_Pudding", 4);

		var keys = s.Get<tk2dSprite[]>("Input_sprt");
		s.Tap("Item1");
		s.Close();
		s.Slot(1);
		s.Tap("St07_Jam");
		s.Tap("St07_Input");
		// Key 9 pressed twice shows the yellow sprite and key 5 shows brown. These extra presses
		// spoil the entry that follows, so row 6 is shown and the door stays locked.
		s.Tap("Key_Input9");
		s.Tap("Key_Input9");
		Assert.Equal("st07_tenkey_yellow", keys[8].GetCurrentSpriteDef().name);
		s.Tap("Key_Input5");
		Assert.Equal("st07_tenkey_brown", keys[4].GetCurrentSpriteDef().name);
		foreach (var key in Stage7Code) s.Tap("Key_Input" + key);
		Assert.Equal(s.Row(6), s.Label);
		Assert.False(s["Kitchen02_TanaDoor03"].collider.enabled);
		s.TapShows("Key_Input5", 7);
		s.Close();

		s.Tap("Kitchen02_TanaDoor03");
		s.Tap("Item3");
		s.Close();
		s.Tap("BookShelfUp");
		s.Tap("Item2");
		// Memo01 tapped with no slot picked leaves both halves in the inventory.
		s.Tap("Memo01");
		Assert.Equal(new[] { "st07_memo_2", "st07_memo_1", null, null }, s.Inventory);
		s.Close();
		// Here the merge starts from the other half: slot 2 (memo_1) is used on Memo02, and the
		// result is the same single st07_memo.
		s.Slot(2);
		s.Slot(2);
		s.Tap("Memo02");
		Assert.Equal(new[] { "st07_memo", null, null, null }, s.Inventory);
	}

	static StageScene Stage8()
	{
		// Item1 (mince) starts untouchable until cupboard door 01 is tapped. The key (Item5) and
		// meat pie (Item4) start inactive, and the pudding and pie dummy start hidden. The oven's
		// collider stays off until the key is used on the keyhole.
		var s = new StageScene(8, "TextUp", "KamadoUp", "st08_mince", "st08_pie", "st08_pie_mince", "st08_key", "st08_meetpie");
		var item1 = s.Item(1, "st08_mince").GetComponent<tk2dSprite>();
		item1.collider.enabled = false;
		s.Set("Item1", item1);
		s.Set("Kitchen02_TanaDoor01", s["Kitchen02_TanaDoor01"].GetComponent<tk2dSprite>());
		s.Item(2, "st08_pie");
		s.Item(3, "st08_pie_mince").collider.enabled = false;
		s.Object("Pie", s["st08_pie"]);
		s.Object("Mince", s["st08_mince"]);
		s.Set("ChildRoom02_Cushion01", s.Sprite<tk2dSprite>("ChildRoom02_Cushion01"));
		s.Set("ChildRoom02_Cushion02", s.Sprite<tk2dSprite>("ChildRoom02_Cushion02"));
		s.Set("ChildRoom02_Pudding", s.Sprite<tk2dSprite>("ChildRoom02_Pudding"));
		s.Set("St08_Pudding", Stages01To05Tests.Hidden(s, "St08_Pudding", null));
		s.Set("Item5", s.Item(5, "st08_key", null, false));
		s.Set("St08_KeyHole", s.Sprite<tk2dSprite>("St08_KeyHole"));
		var oven = s["KamadoUp"];
		oven.collider.enabled = false;
		s.Set("KamadoUp", oven);
		s.Set("St08_PieDummy", Stages01To05Tests.Hidden(s, "St08_PieDummy", oven));
		s.Set("Item4", s.Item(4, "st08_meetpie", oven, false).GetComponent<tk2dSprite>());
		foreach (var who in People) s.Object(who + "_Stage");
		return s.Start();
	}

	/// <summary>
	/// Taps the cushions by number. The order 1, 2, 1, 1, 2 shows row 5 and reveals the pudding,
	/// while 1, 1, 2, 1, 2 shows row 4 and leaves the key inactive.
	/// </summary>
	static void Stage8Cushions(StageScene s, params int[] order)
	{
		foreach (var cushion in order) s.Tap("ChildRoom02_Cushion0" + cushion);
	}

	[Fact]
	public void Stage8PieCushionsKeyAndOvenToTheClear()
	{
		var s = Stage8();
		s.Tap("Kitchen02_TanaDoor01");
		Assert.True(s["Item1"].collider.enabled);
		s.Tap("Item1");
		s.Close();
		s.Tap("Item2");
		s.Slot(1);
		// The mince in slot 1 used on the pie gives st08_pie_mince as the only item.
		s.Tap("Pie");
		Assert.Equal(new[] { "st08_pie_mince", null, null, null }, s.Inventory);
		s.Close();
		Stage8Cushions(s, 1, 2, 1, 1, 2);
		Assert.Equal(s.Row(5), s.Label);
		Assert.True(s["St08_Pudding"].renderer.enabled);
		s.Close();
		s.Tap("Item5");
		s.Close();
		s.Slot(2);
		s.Tap("St08_KeyHole");
		Assert.True(s["KamadoUp"].collider.enabled);
		s.Tap("KamadoUp");
		s.Slot(1);
		// The pie placed in the oven shows the dummy. After the close, the meat pie item becomes
		// active and is picked up from the oven view.
		s.Tap("St08_PieDummy");
		Assert.True(s["St08_PieDummy"].renderer.enabled);
		s.Close();
		Assert.True(s["Item4"].activeSelf);
		s.TapShows("KamadoUp", 6);
		s.Tap("Item4");
		s.Close();
		s.Slot(1);
		s.TapShows("Lil_Stage", 7);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage8WrongCushionsMirrorPieAndLil()
	{
		var s = Stage8();
		s.TapShows("Lil_Stage", 3);
		s.Close();
		// A wrong cushion order does not lock the puzzle: the right order still works afterwards
		// in the same scene.
		Stage8Cushions(s, 1, 1, 2, 1, 2);
		Assert.Equal(s.Row(4), s.Label);
		Assert.False(s["Item5"].activeSelf);
		s.Close();
		Stage8Cushions(s, 1, 2, 1, 1, 2);
		Assert.Equal(s.Row(5), s.Label);
		s.Close();

		s.Tap("Item5");
		s.Close();
		// The keyhole tapped with no key picked leaves the oven's collider off.
		s.Tap("St08_KeyHole");
		Assert.False(s["KamadoUp"].collider.enabled);
		s.Tap("Kitchen02_TanaDoor01");
		s.Tap("Item1");
		s.Close();
		s.Tap("Item2");
		s.Close();
		s.Slot(2);
		s.Slot(2);
		// Slot 3 holds the pie, and using it on the mince gives the same pie_mince as the forward
		// order. The key stays in slot 0.
		s.Slot(3);
		s.Tap("Mince");
		Assert.Equal(new[] { "st08_key", "st08_pie_mince", null, null }, s.Inventory);
		s.Close();
		s.TapShows("Lil_Stage", 8);
	}

	static StageScene Stage9()
	{
		// The three dials start on sprite n_0. The shelf's collider is off until the lock opens,
		// and the cookie cutter lies on the shelf.
		var s = new StageScene(9, "TextUp", "St09_Input", "BookShelfUp", "st09_cookie_katanuki");
		var dials = Enumerable.Range(1, 3).Select(i => s.Sprite<tk2dSprite>("Input0" + i, s["St09_Input"])).ToArray();
		foreach (var dial in dials) dial.SetSprite("n_0");
		s.Set("Input_sprt", dials);
		s.Set("btn_ok", s.Sprite<tk2dSprite>("btn_ok", s["St09_Input"]));
		s.Set("St09_Input", s["St09_Input"].AddComponent<tk2dSprite>());
		s["BookShelfUp"].collider.enabled = false;
		s.Set("BookShelfUp", s["BookShelfUp"]);
		s.Item(1, "st09_cookie_katanuki", s["BookShelfUp"]);
		foreach (var who in People) s.Object(who + "_Stage");
		return s.Start();
	}

	/// <summary>
	/// Turns dial 1 first times and dial 2 second times, leaves dial 3 alone, then presses OK.
	/// Dials keep their values between calls.
	/// </summary>
	static void Stage9Dials(StageScene s, int first, int second)
	{
		for (int i = 0; i < first; i++) s.Tap("Input01");
		for (int i = 0; i < second; i++) s.Tap("Input02");
		s.Tap("btn_ok");
	}

	[Fact]
	public void Stage9DialLockAndCutterToTheClear()
	{
		var s = Stage9();
		s.TapShows("St09_Input", 7);
		Assert.True(s.CM.Gretel_sprt.gameObject.activeSelf);
		// Dial values 2 and 5 with dial 3 at 0 open the lock: row 6 is shown, and the pad and OK
		// button stop taking taps.
		Stage9Dials(s, 2, 5);
		Assert.Equal(s.Row(6), s.Label);
		Assert.False(s["St09_Input"].collider.enabled || s["btn_ok"].collider.enabled);
		s.Close();
		s.Tap("BookShelfUp");
		s.Tap("Item1");
		s.Close();
		s.Slot(1);
		s.TapShows("Granny_Stage", 4);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage9WrongCodeWrapsAndGrannyWithoutTheCutter()
	{
		var s = Stage9();
		s.TapShows("Granny_Stage", 2);
		s.Close();
		s.Tap("BookShelfUp");
		// Before the lock opens, the shelf tap does not bring the shelf view to y = 0.
		Assert.NotEqual(0f, s["BookShelfUp"].transform.position.y);
		s.Tap("St09_Input");
		// 2 and 4 is wrong, shows row 5 and leaves dial 2 on n_4. One more turn of dial 2 by
		// itself then reaches 5 and opens the lock.
		Stage9Dials(s, 2, 4);
		Assert.Equal(s.Row(5), s.Label);
		Assert.Equal("n_4", s.Get<tk2dSprite[]>("Input_sprt")[1].GetCurrentSpriteDef().name);
		// Ten turns bring a dial back to n_0.
		for (int i = 0; i < 10; i++) s.Tap("Input03");
		Assert.Equal("n_0", s.Get<tk2dSprite[]>("Input_sprt")[2].GetCurrentSpriteDef().name);
		Stage9Dials(s, 0, 1);
		Assert.Equal(s.Row(6), s.Label);
		Assert.True(s["BookShelfUp"].collider.enabled);
	}

	static StageScene Stage10()
	{
		// Only the two lower arms start active (i < 2), and the raised-arm sprites start inactive.
		// The feet sit at x = -50 and 50, y = -114, and the right foot is mirrored by an x scale
		// of -1. The key starts inactive under the pudding.
		var s = new StageScene(10, "TextUp", "KamadoUp", "St10_Tray", "ChildRoom02_Pudding", "st10_key", "st10_recipe");
		var tray = s["St10_Tray"];
		s.Set("GingerArm_sprt", new[] { "GingerArmLeft", "GingerArmRight", "GingerArmLeftUp", "GingerArmRightUp" }
			.Select((name, i) => s.Sprite<tk2dSprite>(name, tray, i < 2)).ToArray());
		var feet = new[] { s.Sprite<tk2dSprite>("GingerFootLeft", tray), s.Sprite<tk2dSprite>("GingerFootRight", tray) };
		feet[0].transform.localPosition = new Vector3(-50f, -114f, 0f);
		feet[1].transform.localPosition = new Vector3(50f, -114f, 0f);
		feet[1].transform.localScale = new Vector3(-1f, 1f, 1f);
		s.Set("GingerFoot_sprt", feet);
		s.Set("St10_KeyHole", s.Object("St10_KeyHole"));
		var door = s["Kitchen02_TanaDoor02"].GetComponent<tk2dSprite>();
		door.collider.enabled = false;
		s.Set("Kitchen02_TanaDoor02", door);
		var item2 = s.Item(2, "st10_recipe").GetComponent<tk2dSprite>();
		item2.collider.enabled = false;
		s.Set("Item2", item2);
		s.Set("Item1", s.Item(1, "st10_key", s["ChildRoom02_Pudding"], false));
		foreach (var who in People) s.Object(who + "_Stage");
		return s.Start();
	}

	/// <summary>
	/// Opens the oven, expects row 4 from the tray, then taps the gingerbread limbs in the given
	/// order.
	/// </summary>
	static void Stage10Limbs(StageScene s, params string[] limbs)
	{
		s.Tap("KamadoUp");
		s.TapShows("St10_Tray", 4);
		foreach (var limb in limbs) s.Tap("Ginger" + limb);
	}

	[Fact]
	public void Stage10GingerbreadKeyAndRecipeToTheClear()
	{
		var s = Stage10();
		// Left foot, right foot, right arm, left arm is the working order. It shows row 7, raises
		// the left arm to sprite arm_4 and activates the key.
		Stage10Limbs(s, "FootLeft", "FootRight", "ArmRight", "ArmLeft");
		Assert.Equal(s.Row(7), s.Label);
		Assert.Equal("st10_gingercookie_arm_4", s["GingerArmLeftUp"].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		Assert.True(s["Item1"].activeSelf);
		s.Close();
		Assert.Equal("何かあるかな", s.Label);
		// After the second line closes, the oven view is back at y = 0.
		Assert.Equal(0f, s["KamadoUp"].transform.position.y);
		s.Close();
		s.TapShows("ChildRoom02_Pudding", 5);
		s.Tap("Item1");
		s.Close();
		s.Slot(1);
		s.Tap("St10_KeyHole");
		Assert.True(s["Kitchen02_TanaDoor02"].collider.enabled);
		s.Tap("Kitchen02_TanaDoor02");
		s.Tap("Item2");
		s.Close();
		s.Slot(1);
		s.TapShows("Lotte_Stage", 6);
		s.Close();
		Assert.True(s.Cleared);
	}

	[Fact]
	public void Stage10WrongLimbOrderKeyholeAndLotte()
	{
		var s = Stage10();
		s.TapShows("Lotte_Stage", 0);
		s.Close();
		// The keyhole tapped without the key leaves the cupboard door locked.
		s.Tap("St10_KeyHole");
		Assert.False(s["Kitchen02_TanaDoor02"].collider.enabled);
		// A wrong first limb shows row 4. It also resets the limbs to their setup state: left arm
		// active, left foot touchable with scale 1, and right foot at y = -114.
		Stage10Limbs(s, "FootRight", "FootLeft", "ArmRight", "ArmLeft");
		Assert.Equal(s.Row(4), s.Label);
		Assert.False(s["Item1"].activeSelf);
		Assert.True(s["GingerArmLeft"].activeSelf && s["GingerFootLeft"].collider.enabled);
		Assert.Equal(new Vector3(1f, 1f, 1f), s["GingerFootLeft"].transform.localScale);
		Assert.Equal(-114f, s["GingerFootRight"].transform.localPosition.y);
		// The working order still succeeds right after a failed attempt.
		foreach (var limb in new[] { "FootLeft", "FootRight", "ArmRight", "ArmLeft" }) s.Tap("Ginger" + limb);
		Assert.Equal(s.Row(7), s.Label);
	}
}
