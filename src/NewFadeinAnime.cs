/*
 * Runs BtnManager.GoAlpha255 on its own sprite for 0.5 s, then reloads the current scene for 1 or
 * loads the next stage for 2.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 画面を覆うフェード。UiManager.SceneMoveからFadeout(1:リトライ、2:次のステージ)が送られる。
/// </summary>
public class NewFadeinAnime : MonoBehaviour {

	private tk2dSprite FadeSprite;
	private BtnManager BM;
	private int StageNum;

	void Awake () {
		FadeSprite = GetComponent<tk2dSprite> ();
		BM = GameObject.Find ("BtnManager").GetComponent<BtnManager> ();
		StageNum = int.Parse (Application.loadedLevelName.Substring (2));
	}

	//覆い終わったらシーンを読み込む
	void Fadeout (int Num) {
		StartCoroutine (BM.GoAlpha255 (FadeSprite, 0.5f, () => {
			switch (Num) {
			case 1:
				Application.LoadLevel (Application.loadedLevelName);
				break;
			case 2:
				// "St09" gives "St10", as "00" pads to two digits; any other Num loads nothing.
				Application.LoadLevel ("St" + (StageNum + 1).ToString ("00"));
				break;
			}
		}));
	}
}
