/*
 * Builds the Title scene in memory as the player would read it from file. It opens a fresh scene,
 * creates named GameObjects in parent–child trees, and assigns the TitleManager, TitleEfect and
 * UiManager fields to them. Player.Build then sends Awake to components on active objects. No
 * frames run here, so Start and Update wait for the caller's Player.Run or Frames.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// What the Title scene file holds: the objects the title's scripts find or tap, with the fields the
/// inspector assigns, and the TextList assets loaded as Unity loads them.
/// </summary>
public static class TitleScene
{
	public static TextList Text(string name)
	{
		// For example, "TitleText" reads Text/TitleText.json beside the binary; a missing file
		// makes File.ReadAllText throw.
		return JsonUtility.FromJson<TextList>(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Text", name + ".json")));
	}

	public static GameObject Object(string name, GameObject parent = null, bool active = true)
	{
		var gameObject = new GameObject(name);
		if (parent != null) gameObject.transform.parent = parent.transform;
		gameObject.SetActive(active);
		return gameObject;
	}

	public static T Sprite<T>(string name, GameObject parent = null, bool active = true) where T : Component
	{
		return Object(name, parent, active).AddComponent<T>();
	}

	/// <summary>Stands the Title scene up and has Unity's player read it (Awake); frames are the caller's.</summary>
	public static TitleManager Build()
	{
		// This must come first: it marks every object of the previous scene destroyed and resets
		// Time, so objects made before it would be lost.
		Player.NewScene("Title");
		Object("Ad").AddComponent<AdManager>();
		var wall = Object("Escape_wall");
		wall.AddComponent<AdEscapeWall>();
		Object("BtnClose", wall);
		Object("btn_start");
		Object("btn_twitter");
		Object("btn_line");

		var popup = Object("ReviewPopUp");
		foreach (var name in new[] { "PopUpReview", "Review", "Report", "Close" })
			Object(name, popup).tag = "review";

		var title = Object("TitleManager").AddComponent<TitleManager>();
		title.LoadXml = Object("LoadXml");
		title.AdView = Object("AdView");
		title.AdWindowBg = Object("AdWindowBg");
		title.CollectionBtnSprite = Sprite<tk2dSprite>("CollectionOn");
		// Created inactive, so Player.Build gives no Awake to components under Collection, Screen
		// or UIFrame.
		title.Collection = Object("Collection", null, false);
		Object("CollectionOff", title.Collection);
		title.colle_base = new tk2dSprite[4];
		title.colle_name = new tk2dSprite[4];
		for (int i = 0; i < 4; i++)
		{
			// A locked entry: dimmed, untappable, its name hidden.
			title.colle_base[i] = Sprite<tk2dSprite>("Collection0" + (i + 1), title.Collection);
			title.colle_base[i].collider.enabled = false;
			title.colle_base[i].color = new Color(0.5f, 0.5f, 0.5f, 1f);
			title.colle_name[i] = Sprite<tk2dSprite>("CollectionName0" + (i + 1), title.colle_base[i].gameObject);
			title.colle_name[i].renderer.enabled = false;
		}
		title.Screen = Object("Screen", null, false);
		title.Picture = Sprite<tk2dSprite>("Picture", title.Screen);
		Object("ScreenOff", title.Screen);
		// Index 0 is the left page button and 1 the right; the start prints those whose renderer
		// is enabled.
		title.Btn = new[] { Sprite<tk2dSprite>("ScreenMoveLeft", title.Screen), Sprite<tk2dSprite>("ScreenMoveRight", title.Screen) };
		title.UIFrame = Object("UIFrame", null, false);
		title.TextLabel = Sprite<UILabel>("TitleLabel", title.UIFrame);
		title.TitleText = Text("TitleText");

		var effect = Object("TitleEfect").AddComponent<TitleEfect>();
		effect.ManSprite = new[] { Sprite<tk2dSprite>("TitleMan01"), Sprite<tk2dSprite>("TitleMan02"), Sprite<tk2dSprite>("TitleMan03") };
		effect.EffectFlg = new bool[3];

		var ui = Object("UiManager").AddComponent<UiManager>();
		ui.ReviewPopUpObj = popup;
		// This runs last so every inspector field is already set when Awake reads it.
		Player.Build();
		return title;
	}
}
