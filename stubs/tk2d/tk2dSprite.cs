// Stand-in for 2D Toolkit's sprite (tk2dSprite): its tint, the sprite shown by name and its
// untrimmed bounds. There is no atlas: a sprite is its name.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSprite : MonoBehaviour
{
	readonly tk2dSpriteDefinition current = new tk2dSpriteDefinition { name = "" };

	public Color color = new Color(1f, 1f, 1f, 1f);

	public void SetSprite(string spriteName) { current.name = spriteName; }

	public tk2dSpriteDefinition GetCurrentSpriteDef() { return current; }

	/// <summary>The sprite's size before trimming, centred on its pivot (the renderer's drawn size).</summary>
	public Bounds GetUntrimmedBounds() { return new Bounds(Vector3.zero, renderer.localSize); }
}
