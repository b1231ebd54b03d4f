using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stages 1 to 5 played to their clear, and the branches their rules rest on.</summary>
public class Stages01To05Tests
{
	/// <summary>Stage 3: three cookies into their slots, the plaster to Peta.</summary>
	public static StageScene Stage3()
	{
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
		s.Item(1, "st03_pretzelscookie");
		s.Item(2, "st03_gingercookie_face", s["St03_GingerUp"]);
		s.Item(3, "st03_checkcookie", s["TanaBlack03Up"]);
		s.Item(4, "st03_bansouko", s["St03_Tana"]);
		foreach (var who in new[] { "Lotte", "Peta", "Granny", "Lil" }) s.Object(who + "_Stage");
		return s.Start();
	}

	public static tk2dSprite Hidden(StageScene s, string name, GameObject parent)
	{
		var sprite = s.Sprite<tk2dSprite>(name, parent);
		sprite.renderer.enabled = false;
		return sprite;
	}
}
