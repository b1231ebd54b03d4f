using UnityEngine;
using System.Collections;

/// <summary>
/// 画面を覆うフェード。UiManager.SceneMoveからFadeout(1:リトライ、2:次のステージ)が送られる。
/// </summary>
public class NewFadeinAnime : MonoBehaviour {

	private tk2dSprite FadeSprite;
	private int StageNum;

	void Awake () {
		FadeSprite = GetComponent<tk2dSprite> ();
		StageNum = int.Parse (Application.loadedLevelName.Substring (2));
	}

	//覆い終わったらシーンを読み込む
	void Fadeout (int Num) {
		StartCoroutine (GoAlpha255 (FadeSprite, 0.5f, () => {
			switch (Num) {
			case 1:
				Application.LoadLevel (Application.loadedLevelName);
				break;
			case 2:
				Application.LoadLevel ("St" + (StageNum + 1).ToString ("00"));
				break;
			}
		}));
	}

	//次第に現れる
	public IEnumerator GoAlpha255 (tk2dSprite sprite, float sec, System.Action cb) {
		float aTime = 0.0f;
		while (aTime < sec) {
			aTime += Time.deltaTime / 2;
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
			yield return 0;
		}
		if (cb != null) cb ();
		yield return 0;
	}
}
