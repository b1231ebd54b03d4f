/*
 * Exercises the shell every stage shares through StageScene. Each test builds a stage, runs its
 * opening with Start, then drives it with taps, closes and Player clock advances. It then checks
 * positions, active flags, sprite names, label text and Engine records. A room change is judged by
 * which BgNN sits at StageScene.Centre and which room sprite StageName shows. A close-up is judged
 * by its position and the close button. Each test builds its own StageScene, whose constructor
 * calls Engine.FreshInstall, so tests do not share scene objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shell every stage shares: rooms, close-ups, menu, dialogue and layout.</summary>
public class ShellTests
{
	/// <summary>
	/// Close-up objects handed to StageScene as gimmicks. StageScene spaces them 100 apart
	/// off-screen in this order, so Kitchen01_Sink, the seventh (index 6), starts at (-2400, -3000,
	/// 11).
	/// </summary>
	static readonly string[] Shelves = { "TextUp", "ChildRoom01_Shelf", "ChildRoom02_Shelf", "TanaBlack01Up", "TanaWhite03Up", "BookShelfUp", "Kitchen01_Sink" };

	/// <summary>
	/// Reads the local position because StageScene lays out backgrounds and close-ups in their
	/// parent's space.
	/// </summary>
	static Vector3 At(StageScene s, string name) { return s[name].transform.localPosition; }

	[Fact]
	public void AStageStartsInItsFirstRoomWithItsPanelsHidden()
	{
		// Stage 1 opens with Bg01 centred and Arrows[2], which is BtnIn, hidden.
		var first = new StageScene(1).Start(0.5f);
		Assert.Equal(StageScene.Centre, At(first, "Bg01"));
		Assert.False(first.Arrows[2].gameObject.activeSelf);

		// Stage 3 opens in Bg05. Bg01 is expected at 5000, not at the 1000 StageScene laid it out
		// at.
		var s = new StageScene(3).Start(0.5f);
		Assert.Equal(StageScene.Centre, At(s, "Bg05"));
		Assert.Equal(new Vector3(5000f, 0f, 0f), At(s, "Bg01"));
		Assert.True(s.Arrows.All(a => a.gameObject.activeSelf));
		// The room sprite on StageName and the n_3 number sprites both depend on the stage number.
		Assert.Equal("room_stairs", s["StageName"].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		// Menu, its close button, the close-up close button, the tap button and the text close
		// button all start hidden.
		Assert.False(s.Menu.activeSelf || s["btn_close"].activeSelf || s.UpscreenCloseBtn.activeSelf || s.BtnTap.activeSelf || s["TextCloseBtn"].activeSelf);
		Assert.Equal("n_3", s["JointNum"].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		Assert.Equal("n_3", s["MenuStNum"].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		// Start-up is expected to leave exactly one hint record for stage 3.
		Assert.Equal(1, Engine.Count("AdWebViewMenu.HintShow(3)"));
		Assert.False(s.EscapeWall.activeSelf || s.Joint.activeSelf);
		// Joint is inactive, yet it is expected at the origin rather than at its built y of 7000,
		// keeping z -40.
		Assert.Equal(new Vector3(0f, 0f, -40f), At(s, "Joint"));
	}

	[Fact]
	public void ArrowsWalkTheRoomsAndBringEachToTheCentre()
	{
		var s = new StageScene(3).Start(0.5f);
		var name = s["StageName"].GetComponent<tk2dSprite>();
		// Taps, then asserts that the target background is at Centre and that StageName shows the
		// room. Tap runs two frames, so the move has finished before the checks.
		void Walk(string button, string background, string room)
		{
			s.Tap(button);
			Assert.Equal(StageScene.Centre, At(s, background));
			Assert.Equal(room, name.GetCurrentSpriteDef().name);
		}
		Walk("BtnLeft", "Bg06", "room_kitchen");
		// Once Bg06 is centred, the room just left (Bg05) is expected at x 6000.
		Assert.Equal(new Vector3(6000f, 0f, 0f), At(s, "Bg05"));
		// BtnIn is hidden in the kitchen and visible again in the stairs room (see the check after
		// returning to Bg05).
		Assert.False(s.Arrows[2].gameObject.activeSelf);
		Walk("BtnLeft", "Bg07", "room_kitchen2");
		// At the left end (Bg07) BtnLeft is still shown but its collider is off. BtnRight behaves
		// the same way at the right end (Bg09).
		Assert.False(s.Arrows[0].collider.enabled);
		Walk("BtnRight", "Bg06", "room_kitchen");
		Walk("BtnRight", "Bg05", "room_stairs");
		Assert.True(s.Arrows[2].gameObject.activeSelf);
		Walk("BtnRight", "Bg08", "room_livingroom");
		Walk("BtnRight", "Bg09", "room_bath");
		Assert.False(s.Arrows[1].collider.enabled);
		Walk("BtnLeft", "Bg08", "room_livingroom");
		Walk("BtnLeft", "Bg05", "room_stairs");

		// btn_stair, btn_under and BtnIn jump between floors. The room BtnIn leads to depends on
		// where it is tapped: Bg12 goes to Bg07, Bg05 to Bg04, and Bg04 or Bg10 to Bg05.
		Walk("btn_stair", "Bg10", "room_childroom");
		Walk("BtnRight", "Bg11", "room_childroom2");
		Walk("BtnLeft", "Bg10", "room_childroom");
		Walk("btn_under", "Bg12", "room_underground");
		Walk("BtnIn", "Bg07", "room_kitchen2");
		Walk("BtnRight", "Bg06", "room_kitchen");
		Walk("BtnRight", "Bg05", "room_stairs");
		Walk("BtnIn", "Bg04", "room_frontdoor");
		// At the front door both side arrows are hidden.
		Assert.False(s.Arrows[0].gameObject.activeSelf || s.Arrows[1].gameObject.activeSelf);
		Walk("btn_house_out", "Bg02", "room_forest");
		Walk("btn_house_in", "Bg04", "room_frontdoor");
		Walk("BtnIn", "Bg05", "room_stairs");
		Walk("btn_stair", "Bg10", "room_childroom");
		Walk("BtnIn", "Bg05", "room_stairs");
		Walk("BtnLeft", "Bg06", "room_kitchen");
		// A mouse click (a desktop or the editor) takes BtnManager's mouse branch.
		Player.Click("BtnRight");
		// Player.Click bypasses StageScene.Tap, so the two frames Tap would run are advanced here.
		Player.Frames(2);
		Assert.Equal(StageScene.Centre, At(s, "Bg05"));
	}

	[Fact]
	public void TheFirstFloorCyclesThreeForestViewsAndTheCellarStairs()
	{
		var s = new StageScene(1).Start(0.5f);
		// Single throws unless exactly one of the three forest views is active, so this also
		// checks that only one view shows at a time.
		GameObject Shown() { return new[] { "Forest01_Obj01", "Forest01_Obj02", "Forest01_Obj03" }.Select(n => s[n]).Single(o => o.activeSelf); }
		// BtnRight steps the shown view down with wrap (1 to 3 to 2); BtnLeft steps it back up (2
		// to 3 to 1).
		s.Tap("BtnRight");
		Assert.Equal("Forest01_Obj03", Shown().name);
		s.Tap("BtnRight");
		Assert.Equal("Forest01_Obj02", Shown().name);
		s.Tap("BtnLeft");
		Assert.Equal("Forest01_Obj03", Shown().name);
		s.Tap("BtnLeft");
		Assert.Equal("Forest01_Obj01", Shown().name);

		s = new StageScene(3).Start(0.5f);
		s.Tap("BtnLeft");
		// From the kitchen, SyokoTika centres Bg07 named room_tika, and TikaKaidan returns to Bg06
		// named room_syoko. These backgrounds therefore carry different room names than on the
		// arrow route.
		s.Tap("SyokoTika");
		Assert.Equal(StageScene.Centre, At(s, "Bg07"));
		Assert.Equal("room_tika", s["StageName"].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		s.Tap("TikaKaidan");
		Assert.Equal(StageScene.Centre, At(s, "Bg06"));
		Assert.Equal("room_syoko", s["StageName"].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
	}

	[Fact]
	public void CloseUpsOpenOneAtATimeAndPutThingsBack()
	{
		var s = new StageScene(3, Shelves).Start(0.5f);
		// Home position recorded so the close can be checked against it.
		var home = At(s, "Kitchen01_Sink");
		s.Tap("Kitchen01_Sink");
		// The opened close-up moves to x and y 0 but keeps its own z (11 here). The arrows hide
		// and the close button shows.
		Assert.Equal(new Vector3(0f, 0f, home.z), At(s, "Kitchen01_Sink"));
		Assert.True(s.UpscreenCloseBtn.activeSelf);
		Assert.False(s.Arrows.Any(a => a.gameObject.activeSelf));
		// While one close-up is open, tapping another leaves it at its off-screen y.
		s.Tap("ChildRoom01_Shelf");
		Assert.NotEqual(StageScene.Centre.y, At(s, "ChildRoom01_Shelf").y);
		// Closing puts the first close-up back exactly where it started.
		s.Close();
		Assert.Equal(home, At(s, "Kitchen01_Sink"));
		Assert.False(s.UpscreenCloseBtn.activeSelf);
		Assert.True(s.Arrows.All(a => a.gameObject.activeSelf));

		// Captions are GimmicText rows with the ¥n marker replaced by a newline: row 11 for the
		// shelf and row 13 for the drawer.
		var text = TitleScene.Text("GimmicText");
		s.Tap("ChildRoom01_Shelf");
		Assert.Equal(text.Data[11].Text.Replace("¥n", "\n"), s.Label);
		s.Tap("TanaBlack01Up");
		Assert.Equal(text.Data[13].Text.Replace("¥n", "\n"), s.Label);
		Assert.Equal(0f, At(s, "TanaBlack01Up").y);
		s.Close();
		// Closing the drawer reopens its shelf.
		Assert.Equal(0f, At(s, "ChildRoom01_Shelf").y);
		// The reopened shelf shows its own caption again.
		Assert.Equal(text.Data[11].Text.Replace("¥n", "\n"), s.Label);
		s.Close();
		s.Tap("BtnLeft");
		// Kitchen01_Basket is created after Start and can still be opened. Its caption is matched
		// as literal text, and it brings up the character panel with Gretel's right-hand name
		// frame.
		s.Object("Kitchen01_Basket");
		s.Tap("Kitchen01_Basket");
		Assert.Equal("GimmicText 4: Kitchen01_Basket\nsecond line", s.Label);
		Assert.True(s.CM.CharacterObj.activeSelf);
		Assert.Equal("chara_frame_gretel", s.CM.CharaNameFrameRight_sprt.spriteName);
		s.Close();
		Assert.False(s.CM.CharacterObj.activeSelf);
	}

	[Fact]
	public void RoomFurnitureOpensClosesAndMoves()
	{
		var s = new StageScene(3).Start(0.5f);
		// The left door is a pair of objects: tapping one hides it and shows the other.
		s.Tap("DoorLeftClose");
		Assert.False(s["DoorLeftClose"].activeSelf);
		Assert.True(s["DoorLeftOpen"].activeSelf);
		s.Tap("DoorLeftOpen");
		Assert.True(s["DoorLeftClose"].activeSelf);

		// After two taps and 0.5 s the pillow sits at y 80. A third tap plus 0.6 s brings it back
		// to 0.
		s.Tap("Pillow");
		s.Tap("Pillow");
		Player.Run(0.5f);
		Assert.Equal(80f, At(s, "Pillow").y, 3);
		s.Tap("Pillow");
		Player.Run(0.6f);
		Assert.Equal(0f, At(s, "Pillow").y, 3);
		// TikaShelfDoor's collider is off while it slides to x 100 over 0.5 s and back on when it
		// arrives.
		s.Tap("TikaShelfDoor");
		Assert.False(s["TikaShelfDoor"].collider.enabled);
		Player.Run(0.5f);
		Assert.Equal(100f, At(s, "TikaShelfDoor").x, 3);
		Assert.True(s["TikaShelfDoor"].collider.enabled);
		s.Tap("TikaShelfDoor");
		Player.Run(0.6f);
		Assert.Equal(0f, At(s, "TikaShelfDoor").x, 3);

		// Each cupboard door toggles between its _1 and _2 sprite. Door 1's base name carries
		// _white, matching the sprite StageScene gave it.
		var doors = new[] { "kitchen2_tana1_white", "kitchen2_tana2", "kitchen2_tana3" };
		for (int i = 0; i < 3; i++)
		{
			var door = s["Kitchen02_TanaDoor0" + (i + 1)].GetComponent<tk2dSprite>();
			s.Tap(door.name);
			Assert.Equal(doors[i] + "_2", door.GetCurrentSpriteDef().name);
			s.Tap(door.name);
			Assert.Equal(doors[i] + "_1", door.GetCurrentSpriteDef().name);
		}
		s.Tap("BarrelFutaUp");
		Assert.False(s["BarrelFutaUp"].activeSelf);
		// Player.Tap skips Tap's two frames, so the state is read straight away: the page is shown
		// and the book cannot be tapped. Both revert within 0.22 s.
		Player.Tap("SyokoBookUp");
		Assert.True(s["SyokoBookPage"].renderer.enabled);
		Assert.False(s["SyokoBookUp"].collider.enabled);
		Player.Run(0.22f);
		Assert.False(s["SyokoBookPage"].renderer.enabled);
		Assert.True(s["SyokoBookUp"].collider.enabled);
	}

	[Fact]
	public void MenuSwapsTheToolbarAndBannersAndRestoresTheArrows()
	{
		var s = new StageScene(3, Shelves).Start(0.5f);
		// Opening the menu places it at (0, 0, -50), hides UI Root and the arrows, and records one
		// big-banner show and one icon hide.
		s.Tap("BtnMenu");
		Assert.True(s.Menu.activeSelf && s["btn_close"].activeSelf);
		Assert.Equal(new Vector3(0f, 0f, -50f), At(s, "Menu"));
		Assert.False(s.UIRoot.activeSelf || s.Arrows.Any(a => a.gameObject.activeSelf));
		Assert.Equal(1, Engine.Count("AdManager.AdShowBigBanner()"));
		Assert.Equal(1, Engine.Count("AdManager.AdHideIcon()"));
		// Closing restores UI Root and the arrows and records one big-banner hide.
		s.Tap("btn_close");
		Assert.False(s.Menu.activeSelf || s["btn_close"].activeSelf);
		Assert.True(s.UIRoot.activeSelf);
		Assert.True(s.Arrows.All(a => a.gameObject.activeSelf));
		Assert.Equal(1, Engine.Count("AdManager.AdHideBigBanner()"));

		// After the menu closes, the arrows return to the current room's state: BtnIn stays hidden
		// in Bg06, and all arrows stay hidden while a close-up is open.
		s.Tap("BtnLeft");
		s.Tap("BtnMenu");
		s.Tap("btn_close");
		Assert.False(s.Arrows[2].gameObject.activeSelf);
		s.Tap("ChildRoom01_Shelf");
		s.Tap("BtnMenu");
		s.Tap("btn_close");
		Assert.False(s.Arrows.Any(a => a.gameObject.activeSelf));
	}

	[Fact]
	public void CharactersTalkInTheirFramesAndLight()
	{
		var s = new StageScene(3).Start(0.5f);
		var cm = s.CM;
		// CharaFaceOn shows the character panel, the text frame and both name frames.
		cm.CharaFaceOn();
		Assert.True(cm.CharacterObj.activeSelf && cm.TextFrameObj.activeSelf);
		Assert.True(cm.CharaNameFrameLeft_sprt.gameObject.activeSelf && cm.CharaNameFrameRight_sprt.gameObject.activeSelf);
		// An Another variant shows that sprite and hides the plain one. The face sprite becomes
		// chara_ plus the lower-cased name and mood, for example HanselAnother_Smile gives
		// chara_hansel_smile.
		cm.CharaUpOn("HanselAnother_Smile");
		Assert.True(cm.HanselAnother_sprt.gameObject.activeSelf);
		Assert.False(cm.Hansel_sprt.gameObject.activeSelf);
		Assert.Equal("chara_hansel_smile", cm.HanselAnotherFace_sprt.spriteName);
		cm.CharaUpOn("Gretel_Angry");
		Assert.True(cm.Gretel_sprt.gameObject.activeSelf);
		Assert.False(cm.GretelAnother_sprt.gameObject.activeSelf);
		Assert.Equal("chara_gretel_angry", cm.GretelFace_sprt.spriteName);
		// Granny's frame is the left one (chara_frame_grandmother) with the right frame hidden.
		// Lil's is the right one with the left frame hidden.
		cm.CharaNameChange("Granny_Smile");
		Assert.True(cm.CharaNameFrameLeft_sprt.gameObject.activeSelf);
		Assert.False(cm.CharaNameFrameRight_sprt.gameObject.activeSelf);
		Assert.Equal("chara_frame_grandmother", cm.CharaNameFrameLeft_sprt.spriteName);
		cm.CharaNameChange("Lil_Smile");
		Assert.False(cm.CharaNameFrameLeft_sprt.gameObject.activeSelf);
		Assert.Equal("chara_frame_lil", cm.CharaNameFrameRight_sprt.spriteName);

		// CharaSpotOn keeps the named character at full red and dims the others to 96/255. The
		// name All brings everyone back to full.
		cm.CharaSpotOn("Lil_Smile");
		Assert.Equal(1f, cm.Lil_sprt.color.r);
		Assert.Equal(96f / 255f, cm.Hansel_sprt.color.r, 4);
		cm.CharaSpotOn("All");
		Assert.Equal(1f, cm.Peta_sprt.color.r);
		// A name with no sprite leaves one NoSprite:<name> record.
		cm.CharaUpOn("Witch_Smile");
		Assert.Equal(1, Engine.Count("NoSprite:Witch_Smile"));
		cm.CharaFaceOff();
		Assert.False(cm.CharacterObj.activeSelf || cm.TextFrameObj.activeSelf);

		Assert.False(cm.CollectionObj.activeSelf);
		Assert.False(cm.CollectionCloseBtnSprite.collider.enabled);
		// The collection's close collider stays off for about two seconds. After 1 s Kobito is
		// mid-way from its black start (red 0.4 to 0.6) and the collider is still off; after 2.1 s
		// it is on.
		cm.CollectionOn();
		Assert.True(cm.CollectionObj.activeSelf);
		Player.Run(1f);
		Assert.InRange(cm.KobitoSprite.color.r, 0.4f, 0.6f);
		Assert.False(cm.CollectionCloseBtnSprite.collider.enabled);
		Player.Run(1.1f);
		Assert.True(cm.CollectionCloseBtnSprite.collider.enabled);
		cm.CollectionOff();
		Assert.False(cm.CollectionObj.activeSelf);
	}

	[Fact]
	public void ToolbarsSitAroundTheFooterBanner()
	{
		Engine.FreshInstall();
		var s = new StageScene(3);
		// Prefs are written before Start, so the shell reads them as it builds. The expected
		// anchor offsets, 112 and 96, equal the banner's 100 height plus 12 and minus 4.
		PlayerPrefs.SetInt("toolpos", 12);
		PlayerPrefs.SetInt("cursorpos", -4);
		s.Start(0.1f);
		Assert.Equal(new Vector3(0f, -568f, -20f), s["FooterBannerBase"].transform.position);
		Assert.Equal(112f, s["BottomToolbarAnchor"].GetComponent<UIAnchor>().pixelOffset.y);
		Assert.Equal(96f, s["BottomCursorbarAnchor"].GetComponent<UIAnchor>().pixelOffset.y);
		Assert.Equal(new Vector3(0f, 568f, -5f), s["TopToolbar"].transform.position);
	}
}
