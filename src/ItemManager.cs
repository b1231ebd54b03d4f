/*
 * Keeps up to four item slots and hands items to the rest of the stage. ItemGet takes the sprite
 * name of scene object "ItemN", hides that object and puts the name into the first slot whose
 * sprite is hidden, so a hidden slot means an empty one. Each frame a new tap becomes a ray, and a
 * hit on a visible slot sends the slot's 1-based number to BtnManager's UseItemFrame and its
 * sprite name to Manager's UseItem. UseItemViewDisable empties a slot again and sends FrameChange.
 * Awake looks up BtnManager, Manager, UseItemBox1–4 and UseItem1–4 by name, so they must be active
 * when this component wakes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 持ち物の管理。"ItemN"を拾うと最初の空き枠(UseItem1〜4)に入れ、枠をタップすると
/// BtnManagerの枠選択とManagerのUseItemに伝える。
/// </summary>
public class ItemManager : MonoBehaviour {

	private GameObject BtnManagerObj;						//UseItemFrame、FrameChangeを呼ぶBtnManagerのオブジェクト
	private GameObject Manager;								//UseItemを受け取るステージのManager
	private tk2dSprite[] ItemFocus = new tk2dSprite[4];		//枠の土台(item_box_on/off)
	private tk2dSprite[] UseItemSprite = new tk2dSprite[4];	//枠に入ったアイテムの画像(非表示なら空き)

	void Awake () {
		BtnManagerObj = GameObject.Find ("BtnManager");
		Manager = GameObject.Find ("Manager");
		for (int i = 0; i < UseItemSprite.Length; i++) {
			ItemFocus [i] = GameObject.Find ("UseItemBox" + (i + 1)).GetComponent<tk2dSprite> ();
			UseItemSprite [i] = GameObject.Find ("UseItem" + (i + 1)).GetComponent<tk2dSprite> ();
		}
	}

	void Update () {
		// A finger is checked first and the mouse only when no finger is down, so one press is not
		// handled twice in a frame.
		if (Input.touchCount != 0) {
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				ItemTap (Camera.main.ScreenPointToRay (Input.GetTouch (0).position));
			}
		} else if (Input.GetMouseButtonDown (0)) {
			ItemTap (Camera.main.ScreenPointToRay (Input.mousePosition));
		}
	}

	//タップされたのが表示中の枠なら、枠の選択とアイテムの使用を伝える
	void ItemTap (Ray ray) {
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
			for (int i = 0; i < UseItemSprite.Length; i++) {
				if (hit.transform.name == "UseItem" + (i + 1) && UseItemSprite [i].renderer.enabled) {
					BtnManagerObj.SendMessage ("UseItemFrame", i + 1);
					Manager.SendMessage ("UseItem", UseItemSprite [i].GetCurrentSpriteDef ().name);
				}
			}
		}
	}

	//"Item"+Numのスプライトを最初の空き枠に入れ、拾ったオブジェクトを隠す
	public void ItemGet (int Num) {
		GameObject ItemObj = GameObject.Find ("Item" + Num);
		string ItemName = ItemObj.GetComponent<tk2dSprite> ().GetCurrentSpriteDef ().name;
		ItemObj.renderer.enabled = false;
		ItemObj.collider.enabled = false;
		// When all four slots are shown, the picked object is still hidden and the sound still
		// plays, but the item goes into no slot.
		for (int i = 0; i < UseItemSprite.Length; i++) {
			if (!UseItemSprite [i].renderer.enabled) {
				UseItemSprite [i].SetSprite (ItemName);
				UseItemSprite [i].renderer.enabled = true;
				UseItemSprite [i].collider.enabled = true;
				break;
			}
		}
		AudioController.Play ("0sys_itemget");
	}

	//そのアイテムの枠を空け、枠の選択を戻す。名前が空なら選択中の枠を空ける
	public void UseItemViewDisable (string SpriteName) {
		for (int i = 0; i < UseItemSprite.Length; i++) {
			// An empty name matches the selected frame, whose base shows "item_box_on"; any other
			// name matches the slot showing that sprite, and only the first visible match is
			// emptied.
			bool Match = SpriteName == string.Empty
				? ItemFocus [i].GetCurrentSpriteDef ().name == "item_box_on"
				: UseItemSprite [i].GetCurrentSpriteDef ().name == SpriteName;
			if (Match && UseItemSprite [i].renderer.enabled) {
				UseItemSprite [i].renderer.enabled = false;
				UseItemSprite [i].collider.enabled = false;
				BtnManagerObj.SendMessage ("FrameChange", i + 1);
				break;
			}
		}
	}
}
