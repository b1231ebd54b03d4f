/*
 * Asset holding an ordered list of speaker and line pairs; Param is serializable so the list is
 * saved in the asset.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 会話データのアセット。Data[i].Charactor が話す人(CharacterManagerのキー、"None"、
/// 会話の終わりを示す"End")、Data[i].Text がそのセリフ。
/// </summary>
public class TextList : ScriptableObject
{
	public List<Param> Data = new List<Param>();

	[System.Serializable]
	public class Param
	{
		public string Charactor;
		public string Text;
	}
}
