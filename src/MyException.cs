/*
 * Switches a button's collider and tint together, for NGUI UISprite and tk2dSprite alike, always
 * keeping the sprite's alpha so a faded button stays faded.
 */
using UnityEngine;

/// <summary>
/// UISprite と tk2dSprite のボタンの有効・無効と表示をまとめて切り替える。
/// </summary>
public static class MyException
{
	//無効にしたボタンの暗さ
	const float DimColor = 0.5f;

	//ボタンを無効にする(コライダーオフ、暗くする)
	public static void Disable(UISprite sprite)
	{
		sprite.collider.enabled = false;
		// A colour of (1,1,1,0.8) becomes (0.5,0.5,0.5,0.8); Enable sets RGB back to white, so any
		// other earlier tint is lost.
		sprite.color = new Color(DimColor, DimColor, DimColor, sprite.color.a);
	}

	public static void Disable(tk2dSprite sprite)
	{
		sprite.collider.enabled = false;
		sprite.color = new Color(DimColor, DimColor, DimColor, sprite.color.a);
	}

	//ボタンを有効にする(コライダーオン、元の色)
	public static void Enable(UISprite sprite)
	{
		sprite.collider.enabled = true;
		sprite.color = new Color(1f, 1f, 1f, sprite.color.a);
	}

	public static void Enable(tk2dSprite sprite)
	{
		sprite.collider.enabled = true;
		sprite.color = new Color(1f, 1f, 1f, sprite.color.a);
	}

	//表示とコライダーを一緒に切り替える
	public static void SetActive(tk2dSprite sprite, bool on)
	{
		sprite.renderer.enabled = on;
		sprite.collider.enabled = on;
	}

	//アルファだけを変える
	public static void SetColor(tk2dSprite sprite, float alpha)
	{
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
	}
}
