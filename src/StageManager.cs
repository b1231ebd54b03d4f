/*
 * Records a cleared stage in PlayerPrefs and posts it to a score server; both are reached by
 * message, and Awake takes the stage number from the scene name.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// クリアしたステージの保存とサーバへのクリア報告。ClearObjからSendMessageで呼ばれる。
/// </summary>
public class StageManager : MonoBehaviour {

	//ステージ番号(シーン名"St15"なら15)
	private int StageNum;

	void Awake () {
		StageNum = int.Parse (Application.loadedLevelName.Substring (2));
	}

	//StageNoNにNを保存し、MyScoreより先のステージならMyScoreを上げる
	void StageSave () {
		PlayerPrefs.SetInt ("StageNo" + StageNum, StageNum);
		// MyScore only rises: clearing St03 after St05 leaves it at 5.
		if (StageNum > PlayerPrefs.GetInt ("MyScore")) {
			PlayerPrefs.SetInt ("MyScore", StageNum);
		}
	}

	void logToServer () {
		StartCoroutine (PostClear ());
	}

	IEnumerator PostClear () {
		WWWForm form = new WWWForm ();
		form.AddField ("myHash", PlayerPrefs.GetInt ("myHash"));
		form.AddField ("MyScore", PlayerPrefs.GetInt ("MyScore"));
		form.AddField ("os", PlayerPrefs.GetInt ("os"));
		form.AddField ("clearstage", StageNum);

		WWW www = new WWW ("http://score-server.example/hengure/clear_update.php", form);
		// The coroutine only waits for the request to end; the reply is never read.
		yield return www;
	}
}
