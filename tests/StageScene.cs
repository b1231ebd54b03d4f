/*
 * Builds a stage scene in code for the tests. The constructor calls Engine.FreshInstall, opens a
 * scene named StNN and creates every shared object by name, recording each in a lookup. It then
 * adds the shell's managers and the stage's ManagerStNN, which is found by reflection, and hands
 * that manager its common fields. A test adds its own objects with Object, Sprite and Item and
 * wires fields with Set, then calls Start to build and run the opening. Afterwards Tap, Slot,
 * TapBtn and Close drive input, each ending with two frames, while Label, Row, Inventory and
 * Cleared read state back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The shell every stage scene shares, stood up as its scene file would for stage N: the objects
/// the shell's scripts find by name, the "Gimmic" children the test names, the stage's ManagerStNN
/// on "Manager" with the fields every stage's inspector assigns, and the TextList assets. A test
/// adds the stage's own objects and fields, then calls Start.
/// </summary>
public class StageScene
{
	public readonly int N;
	public readonly BtnManager BM;
	public readonly CharacterManager CM;
	public readonly UiManager UM;
	public readonly ItemManager IM;
	public readonly MonoBehaviour Manager;
	public readonly GameObject Gimmic, BtnTap, UpscreenCloseBtn, Menu, Joint, Clear_Btn, TweetpopUp, EscapeWall, UIRoot;
	public readonly UILabel Text;
	public readonly UISprite[] Arrows;
	/// <summary>
	/// The four toolbar item slots (UseItem1 to UseItem4) start hidden and untappable. Frames holds
	/// their matching boxes, which show item_box_off.
	/// </summary>
	public readonly tk2dSprite[] Slots = new tk2dSprite[4];
	public readonly tk2dSprite[] Frames = new tk2dSprite[4];
	public readonly TextList StageText;
	/// <summary>
	/// Every object created through Object, keyed by name. Creating a second object with the same
	/// name replaces the first entry.
	/// </summary>
	readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

	/// <summary>The on-screen centre (BgDummy's place).</summary>
	public static readonly Vector3 Centre = Vector3.zero;

	public StageScene(int n, params string[] gimmicks)
	{
		N = n;
		Engine.FreshInstall();
		// The scene name is St plus two digits, e.g. St03 for stage 3.
		Player.NewScene("St" + n.ToString("00"));
		Object("Ad").AddComponent<AdManager>();
		Object("UI Camera").AddComponent<UICamera>();
		Object("Door");
		Object("BgDummy");
		// Bg01 to Bg12 are laid out 1000 apart along x (Bg05 at 5000), all away from Centre at the
		// origin.
		for (int i = 1; i <= 12; i++) Object("Bg" + i.ToString("00")).transform.localPosition = new Vector3(i * 1000f, 0f, 0f);
		for (int i = 1; i <= 3; i++)
		{
			// Three forest views each under Bg01 and Bg03; only the first of each starts active.
			Object("Forest01_Obj0" + i, this["Bg01"], i == 1);
			Object("Forest02_Obj0" + i, this["Bg03"], i == 1);
		}
		Gimmic = Object("Gimmic");
		for (int i = 0; i < gimmicks.Length; i++)
			Object(gimmicks[i], Gimmic).transform.localPosition = new Vector3(100f * i - 3000f, -3000f, 5f + i);

		// The order is fixed and tests index by it: 0 is BtnLeft, 1 is BtnRight, 2 is BtnIn.
		Arrows = new[] { Sprite<UISprite>("BtnLeft"), Sprite<UISprite>("BtnRight"), Sprite<UISprite>("BtnIn") };
		UpscreenCloseBtn = Object("UpscreenCloseBtn");
		BtnTap = Object("BtnTap");
		Object("TextCloseBtn");
		Menu = Object("Menu");
		// Menu starts at y 5000; the menu test expects it at (0, 0, -50) once opened.
		Menu.transform.localPosition = new Vector3(0f, 5000f, -50f);
		Sprite<tk2dSprite>("MenuStNum", Menu);
		Object("btn_hint", Menu);
		Object("btn_twitter", Menu);
		Object("btn_close");
		UIRoot = Object("UI Root");
		// BottomToolbar hangs under BottomToolbarAnchor, whose UIAnchor pixel offset the layout
		// test reads.
		var toolbar = Object("BottomToolbar", Object("BottomToolbarAnchor", UIRoot).AddComponent<UIAnchor>().gameObject);
		Sprite<tk2dSprite>("BtnMenu", toolbar);
		Sprite<tk2dSprite>("StageName", toolbar);
		for (int i = 0; i < 4; i++)
		{
			Frames[i] = Sprite<tk2dSprite>("UseItemBox" + (i + 1), toolbar);
			Frames[i].SetSprite("item_box_off");
			Slots[i] = Sprite<tk2dSprite>("UseItem" + (i + 1), toolbar);
			Slots[i].renderer.enabled = false;
			Slots[i].collider.enabled = false;
		}
		Object("BottomCursorbar", Object("BottomCursorbarAnchor", UIRoot).AddComponent<UIAnchor>().gameObject);
		Object("TopToolbar").transform.localPosition = new Vector3(0f, 0f, -5f);
		var banner = Sprite<tk2dSprite>("FooterBannerBase");
		// The footer banner is 640 by 100 at z -20.
		banner.renderer.localSize = new Vector3(640f, 100f, 0f);
		banner.transform.localPosition = new Vector3(0f, 0f, -20f);

		var character = Object("Character");
		// Each character is an inactive UISprite with a child <name>Face UISprite, e.g. Hansel and
		// HanselFace.
		foreach (var who in new[] { "Hansel", "HanselAnother", "Gretel", "GretelAnother", "Granny", "Lil", "Lotte", "Peta" })
		{
			Sprite<UISprite>(who + "Face", Sprite<UISprite>(who, character, false).gameObject);
		}
		var frame = Object("TextFrame");
		Sprite<UISprite>("TextCharaLeft", frame);
		Sprite<UISprite>("TextCharaRight", frame);
		Text = Sprite<UILabel>("Text", frame);
		var collection = Object("Collection");
		// Kobito starts black at full alpha; the collection test measures its fade from here.
		Sprite<tk2dSprite>("Kobito", collection).color = new Color(0f, 0f, 0f, 1f);
		Sprite<tk2dSprite>("CollectionClose", collection);

		foreach (var way in new[] { "btn_stair", "btn_under", "btn_house_in", "btn_house_out", "SyokoTika", "TikaKaidan", "HallDoor", "btn_forest" }) Object(way);
		foreach (var door in new[] { "DoorLeftClose", "DoorLeftOpen", "TikaShelfDoor", "Pillow", "BarrelFutaUp", "SyokoBookUp" }) Object(door);
		// The book page starts with its renderer off.
		Object("SyokoBookPage").renderer.enabled = false;
		// Gives the sprites kitchen2_tana1_white_1, kitchen2_tana2_1 and kitchen2_tana3_1.
		for (int i = 1; i <= 3; i++) Sprite<tk2dSprite>("Kitchen02_TanaDoor0" + i).SetSprite("kitchen2_tana" + i + (i == 1 ? "_white" : "") + "_1");
		Clear_Btn = Object("Clear_Btn");
		// Clear_Btn starts at y -5000. Cleared turns true once its x and y reach Centre.
		Clear_Btn.transform.localPosition = new Vector3(0f, -5000f, -30f);
		Object("btn_clear", Clear_Btn);

		EscapeWall = Object("Escape_wall");
		EscapeWall.AddComponent<AdEscapeWall>();
		Object("BtnClose", EscapeWall);
		Object("HintCloseBtn").AddComponent<AdWebViewMenu>();
		TweetpopUp = Object("TweetpopUp");
		Object("tweet_btn", TweetpopUp);
		Object("tweet_close_btn", TweetpopUp);
		Joint = Object("Joint");
		Joint.transform.localPosition = new Vector3(0f, 7000f, -40f);
		Sprite<tk2dSprite>("JointNum", Joint);
		foreach (var button in new[] { "btn_next", "btn_retry", "btn_select", "btn_home" }) Object(button, Joint);
		// The fade sprite starts as fully transparent black.
		Sprite<tk2dSprite>("NewFadeinAnime").color = new Color(0f, 0f, 0f, 0f);
		this["NewFadeinAnime"].AddComponent<NewFadeinAnime>();
		Object("StageManager").AddComponent<StageManager>();
		Object("ClearObj").AddComponent<ClearObj>();
		Object("UiToolBarManager").AddComponent<UiToolBarManager>();

		BM = Object("BtnManager").AddComponent<BtnManager>();
		// GimmicText is a non-public field, so it is set by reflection. If the field is absent,
		// GetField returns null and SetValue throws.
		typeof(BtnManager).GetField("GimmicText", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(BM, TitleScene.Text("GimmicText"));
		CM = Object("CharacterManager").AddComponent<CharacterManager>();
		CM.ItemText = TitleScene.Text("ItemText");
		UM = Object("UiManager").AddComponent<UiManager>();
		IM = Object("ItemManager").AddComponent<ItemManager>();
		// The stage manager's type is looked up by name in BtnManager's assembly, e.g.
		// ManagerSt03. AddComponent<T> is invoked through reflection because T is only known at
		// run time. An unknown stage makes type null, and MakeGenericMethod then throws.
		var type = typeof(BtnManager).Assembly.GetType("ManagerSt" + n.ToString("00"));
		Manager = (MonoBehaviour)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(Object("Manager"), null);
		StageText = TitleScene.Text("StageText" + n.ToString("00"));
		// Set skips any of these common fields that the stage's manager does not declare.
		Set("BM", BM); Set("UM", UM); Set("IM", IM); Set("CM", CM);
		Set("ClearObj", this["ClearObj"]); Set("UpScreenCloseBtn", UpscreenCloseBtn); Set("BtnTap", BtnTap);
		Set("TextLabel", Text); Set("StageText", StageText);
	}

	/// <summary>An object of the scene by name, inactive or not.</summary>
	[System.Runtime.CompilerServices.IndexerName("Named")]
	public GameObject this[string name] { get { return named[name]; } }

	public GameObject Object(string name, GameObject parent = null, bool active = true)
	{
		// Records the new object under its name, replacing any earlier one, and returns it.
		return named[name] = TitleScene.Object(name, parent, active);
	}

	public T Sprite<T>(string name, GameObject parent = null, bool active = true) where T : Component
	{
		// Returns the added component, not the GameObject.
		return Object(name, parent, active).AddComponent<T>();
	}

	/// <summary>"ItemN" lying in the scene with its item's sprite.</summary>
	public GameObject Item(int n, string sprite, GameObject parent = null, bool active = true)
	{
		// Named ItemN, so it can be tapped by that name and its sprite names what it gives.
		var item = Sprite<tk2dSprite>("Item" + n, parent, active);
		item.SetSprite(sprite);
		return item.gameObject;
	}

	/// <summary>Sets a field of the stage's manager as its inspector would, if the manager has it.</summary>
	public void Set(string field, object value)
	{
		// A field the manager lacks is skipped silently through the null-conditional call. Get and
		// Call, by contrast, throw.
		Manager.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.SetValue(Manager, value);
	}

	public T Get<T>(string field)
	{
		// Throws if the field is absent, since GetField returns null, or if the value is not a T.
		return (T)Manager.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(Manager);
	}

	public object Call(string method, params object[] args)
	{
		// Matches by name only, so an overloaded method makes GetMethod throw. Args must match the
		// parameters or Invoke throws.
		return Manager.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(Manager, args);
	}

	/// <summary>Unity's player reads the scene and runs its first seconds (the stage's opening wait).</summary>
	public StageScene Start(float seconds = 1.1f)
	{
		// Objects and Set fields must all be in place before Build. The run covers the opening
		// wait.
		Player.Build();
		Player.Run(seconds);
		return this;
	}

	public void Tap(string name)
	{
		Player.Tap(name);
		// Two frames let the tap's handling finish before the caller asserts.
		Player.Frames(2);
	}

	/// <summary>Taps the object and reads StageText's row on the label.</summary>
	public void TapShows(string name, int row)
	{
		Tap(name);
		// Compares the label with StageText row number row, not with GimmicText.
		Assert.Equal(Row(row), Label);
	}

	/// <summary>
	/// k runs from 1 to 4, matching UseItem1 to UseItem4.
	/// </summary>
	public void Slot(int k) { Tap("UseItem" + k); }

	/// <summary>The tap button as the scene wires it: only while shown, it calls SerifuChange then TapBtnAction.</summary>
	public void TapBtn()
	{
		// activeInHierarchy also fails when a parent is inactive, not only when the button itself
		// is off.
		Assert.True(BtnTap.activeInHierarchy, "the tap button is not shown");
		Call("SerifuChange");
		Call("TapBtnAction");
		Player.Frames(2);
	}

	public void TapBtn(int times)
	{
		for (int i = 0; i < times; i++) TapBtn();
	}

	/// <summary>The close button: a tap (BtnManager handles it) then the manager's BackBtnAction.</summary>
	public void Close()
	{
		// The button must be active in the hierarchy and have its collider enabled.
		Assert.True(UpscreenCloseBtn.activeInHierarchy && UpscreenCloseBtn.collider.enabled, "the close button is not shown");
		// Player.Tap lets BtnManager react to the tap. BackBtnAction is then invoked on the stage
		// manager directly.
		Player.Tap(UpscreenCloseBtn);
		Call("BackBtnAction");
		Player.Frames(2);
	}

	public string Label { get { return Text.text; } }

	public string Row(int i) { return StageText.Data[i].Text; }

	/// <summary>
	/// A slot counts only while its renderer is on; its entry is then the sprite name, otherwise
	/// null. Example: {st04_cake_candle, st04_match, null, null}.
	/// </summary>
	public string[] Inventory { get { return Slots.Select(s => s.renderer.enabled ? s.GetCurrentSpriteDef().name : null).ToArray(); } }

	public bool Cleared
	{
		// Only x and y are compared, so Clear_Btn's z of -30 is ignored. At its starting y of
		// -5000 this reads false.
		get { return Clear_Btn.transform.localPosition.x == Centre.x && Clear_Btn.transform.localPosition.y == Centre.y; }
	}
}
