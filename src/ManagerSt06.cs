/*
 * Runs a stage with a bubble to wipe away and four books to reorder. Wiping stays off while
 * bubble_flg is true. The St06_Bubble gimmick clears it, after which Update reads the swipe
 * through ScrubCheck each frame and fades the bubble through BubbleAlpha. BubbleAlpha sets the
 * flag back once the bubble is nearly transparent. Tapping two books swaps their x positions,
 * their dummies and their book_pos values. The order 2,1,4,3 locks the books, and Peta then sets
 * clear_flg so that BackBtnAction clears the stage.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt06 : MonoBehaviour
{
	public BtnManager BM;
	public UiManager UM;
	public ItemManager IM;
	public CharacterManager CM;
		
	public GameObject ClearObj;
	public GameObject UpScreenCloseBtn;
	public GameObject BtnTap;
	public UILabel TextLabel;
	public TextList StageText;
	/// <summary>
	/// Index of the next StageText entry shown by SerifuChange.
	/// </summary>
	int SerifuCnt = 0;
	
	public tk2dSprite  Bubble_sprt;
	/// <summary>
	/// Start_Pos is set when a touch begins. Direction_Pos is the offset from there, valid only in
	/// frames where the touch moved. End_Pos is recorded on release.
	/// </summary>
	public Vector2     Start_Pos;
	public Vector2     Direction_Pos;
	public Vector2     End_Pos;
	/// <summary>
	/// Gray level applied to the selected book as a highlight.
	/// </summary>
	float 			   c = 0.3764706f;
	/// <summary>
	/// True means wiping is inactive: it starts true, St06_Bubble sets it false, and BubbleAlpha
	/// sets it true again after the fade.
	/// </summary>
	bool bubble_flg    = true;
	
	public tk2dSprite[] Book_sprt;
	public tk2dSprite[] BookDummy_sprt;
	
	/// <summary>
	/// Selection state for BookChange; target_pos 0 means no first book is held.
	/// </summary>
	public int         target_num;
	public int         target_elem;
	public float       target_pos;
	public float       dummy_pos;
	/// <summary>
	/// Order value per book slot, starting at 1,2,3,4; the solved order is 2,1,4,3.
	/// </summary>
	public int[]       book_pos = new int[4]{1,2,3,4};
	bool clear_flg     = false;
	
	void Start()
	{
		StartCoroutine("_Start");
	}
	IEnumerator _Start()
	{
		yield return new WaitForSeconds(1f);
	}
	
	/// <summary>
	/// Direction_Pos is zeroed before ScrubCheck, so only frames with a Moved touch over a "Touch"
	/// collider fade faster.
	/// </summary>
	void Update()
	{
		//泡を拭くまで機能を停止する
		if(bubble_flg == true)
		{
			return;
		}
		//毎フレーム初期化
		Direction_Pos = new Vector2(0, 0);
		//擦った方向を取得する
		ScrubCheck();
		//泡を薄くする
		BubbleAlpha();
	}
	 //================//
    //　　会話　　　　//
   //================//
	public void SerifuChange()
	{
		// Reads one entry ahead, so an "End" entry must follow the final line.
		if(StageText.Data[SerifuCnt+1].Charactor == "End")
		{
			//チュートリアルが終わったらラスト会話を表示する
			StageTextProcessing(SerifuCnt);
			//会話部分を止める
			BtnTap.SetActive(false);
			UpScreenCloseBtn.SetActive(true);
		}
		else
		{
			StageTextProcessing(SerifuCnt);
		}
		SerifuCnt++;
	}

	 //※アイテムの使用   ※
	 //機能			：使用.
	 //default		：None.
	 //引数			：SpriteName.
	 //戻り値		：None.
	//======================//
    //　　アイテムの使用　　//
   //======================//
	void UseItem(string SpriteName)
	{
	}
	 //※ギミックの動作　  ※
	 //機能			：誘惑する.
	 //default		：None.
	 //引数			：GimmicName.
	 //戻り値		：None.
	//======================//
    //　　ギミックの処理　　//
   //======================//
	void GimmicAction(string GimmicName)
	{
		// Only Peta's reply depends on puzzle state; the other characters always show their own
		// entry.
		if(GimmicName == "Lotte_Stage")
		{
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[0].Charactor);
			StageTextProcessing(0);
			UpScreenCloseBtn.SetActive(true);
		}
		else if(GimmicName == "Peta_Stage")
		{
			// Rechecks the solved order, so Peta shows entry 4 and sets clear_flg only after the
			// books are right.
			if(book_pos[0] == 2 && book_pos[1] == 1 && book_pos[2] == 4 && book_pos[3] == 3)
			{
				BM.TextUp("TextUp");
				CM.CharaUpOn(StageText.Data[4].Charactor);
				StageTextProcessing(4);
				UpScreenCloseBtn.SetActive(true);
				clear_flg = true;
			}
			else
			{
				BM.TextUp("TextUp");
				CM.CharaUpOn(StageText.Data[1].Charactor);
				StageTextProcessing(1);
				UpScreenCloseBtn.SetActive(true);
			}
		}
		else if(GimmicName == "Granny_Stage")
		{
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[2].Charactor);
			StageTextProcessing(2);
			UpScreenCloseBtn.SetActive(true);
		}
		else if(GimmicName == "Lil_Stage")
		{
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[3].Charactor);
			StageTextProcessing(3);
			UpScreenCloseBtn.SetActive(true);
		}
		
		// Shows text only, with no portrait raised.
		if(GimmicName == "St06_BookShelfUp")
		{
			StageTextProcessing(5);
		}
		// Enables wiping; nothing else turns it off until the bubble has faded.
		if(GimmicName == "St06_Bubble")
		{
			bubble_flg = false;
		}
		// The swap runs before the check, so the tap that completes the order is judged at once.
		if(GimmicName == "Book01")
		{
			//入れ替える数字を取得する
			BookChange(0);
			//けんさする
			BookCheck();
			AudioController.Play("st06_book");
		}
		else if(GimmicName == "Book02")
		{
			BookChange(1);
			BookCheck();
			AudioController.Play("st06_book");
		}
		else if(GimmicName == "Book03")
		{
			BookChange(2);
			BookCheck();
			AudioController.Play("st06_book");
		}
		else if(GimmicName == "Book04")
		{
			BookChange(3);
			BookCheck();
			AudioController.Play("st06_book");
		}
	}
	public void TapBtnAction()
	{}
	 //※戻るボタン　　　  ※
	 //機能			：元の場所に戻ってくる.
	 //default		：None.
	 //引数			：None.
	 //戻り値		：None.
	//======================//
    //　　戻るボタン処理　　//
   //======================//
	public void BackBtnAction()
	{
		// The stage finishes only after Peta has confirmed the order.
		if(clear_flg == true)
		{
			BM.StageClear();
		}
	}
	 //※上部スクリーン　  ※
	 //機能			：上部スクリーンに文章を表示する.
	 //default		：None.
	 //引数			：Name.
	 //戻り値		：None.
	//======================//
    //　上部スクリーン処理  //
   //======================//
	void UpScreenSerifu(string Name)
	{}
	 //※アイテム解除　    ※
	 //機能			：アイテムの使用フラグを解除する.
	 //default		：None.
	 //引数			：SpriteName.
	 //戻り値		：None.
	//======================//
    //　　アイテム解除　　  //
   //======================//
	public void ItemUseFlgOff(string SpriteName)
	{
	}
	 //※上部スクリーン　  ※
	 //機能			：上部スクリーンに文章を表示する.
	 //default		：None.
	 //引数			：num.
	 //戻り値		：None.
	//======================//
    //　上部スクリーン処理  //
   //======================//
	void StageTextProcessing(int num)
	{
		// num must index Data; all four updates read the same entry.
		CM.CharaNameChange(StageText.Data[num].Charactor);
		CM.CharacterFaceChange(StageText.Data[num].Charactor);
		CM.CharaSpotOn(StageText.Data[num].Charactor);
		TextLabel.text = StageText.Data[num].Text;
	}
	 //※ステージクリア  ※
	 //機能			：Clearをする.
	 //default		：None.
	 //引数			：None.
	 //戻り値		：None.
	//======================//
    //　　ステージクリア　　//
   //======================//
	void StageClear()
	{}
	
	/// <summary>
	/// Handles only a single touch whose ray hits a collider tagged "Touch". Began records the
	/// start, Moved computes the offset and Ended records the end; other phases are ignored.
	/// </summary>
	void ScrubCheck()
	{
		//指が1本の時
		if (Input.touchCount == 1)
		{
			//指情報を取得する
			Touch wk_touch = Input.GetTouch (0);
			Ray ray = Camera.main.ScreenPointToRay (wk_touch.position);
			RaycastHit hit;
			//指情報の位置を取得する
			if (Physics.Raycast (ray, out hit, Mathf.Infinity))
			{
				//情報のタグがTouchの時
				if (hit.collider.tag == "Touch")
				{
					switch (wk_touch.phase)
					{
						//指が触れた瞬間
						case TouchPhase.Began:
							Start_Pos  = wk_touch.position;
						break;
					
						//指が触れている間
						case TouchPhase.Moved:
							Direction_Pos = wk_touch.position - Start_Pos;
						break;

						//指が離れた瞬間
						case TouchPhase.Ended:
							End_Pos    = wk_touch.position;
						break;
					}
				}
			}
		}
	}
	void BubbleAlpha()
	{
		// Reset on every call, so mTime is just this frame's deltaTime.
		float mTime = 0f;
		mTime += Time.deltaTime;
		// Branches are tried in order x>50, x<−50, y>50, y<−50, each moving alpha toward 0 by
		// offset × 0.0001. Example: x = 200 gives t = 0.02, taking alpha from 1 to 0.98 in that
		// frame.
		if(Direction_Pos.x > 50)
		{
			float Alpha = Mathf.Lerp(Bubble_sprt.color.a, 0f, Direction_Pos.x * 0.0001f);
			MyException.SetColor(Bubble_sprt, Alpha);
		}
		else  if(Direction_Pos.x < -50)
		{
			float Alpha = Mathf.Lerp(Bubble_sprt.color.a, 0f, Direction_Pos.x * -0.0001f);
			MyException.SetColor(Bubble_sprt, Alpha);
		}
		else if(Direction_Pos.y > 50)
		{
			float Alpha = Mathf.Lerp(Bubble_sprt.color.a, 0f, Direction_Pos.y * 0.0001f);
			MyException.SetColor(Bubble_sprt, Alpha);
		}
		else if(Direction_Pos.y < -50)
		{
			float Alpha = Mathf.Lerp(Bubble_sprt.color.a, 0f, Direction_Pos.y * -0.0001f);
			MyException.SetColor(Bubble_sprt, Alpha);
		}
		else if(Bubble_sprt.color.a < 0.6f)
		{
			float Alpha = Mathf.Lerp(Bubble_sprt.color.a, 0f, mTime / 0.5f);
			MyException.SetColor(Bubble_sprt, Alpha);
			Bubble_sprt.collider.enabled = false;
			if(Bubble_sprt.color.a <= 0.05f)
			{
				bubble_flg = true;
			}
		}
	}
	
	/// <summary>
	/// The first tap records the book's index, x, dummy x and order value, and tints it gray. The
	/// second swaps both x positions and book_pos values, then clears the selection and restores
	/// every colour. Example: {1,2,3,4}, tapping book 0 then book 1, gives {2,1,3,4}.
	/// </summary>
	void BookChange(int num)
	{
		//入れ替えるフラグが全部リセットされている時　= 一回だけ通す
		if(target_pos == 0)
		{
			//選択した本を随時入力する
			target_num = num;
			//選択した本の座標を取得する
			target_pos = Book_sprt[num].transform.localPosition.x;
			//選択した本の座標を取得する(模擬)
			dummy_pos = BookDummy_sprt[num].transform.localPosition.x;
			//選択した本の順番を代入しておく
			target_elem = book_pos[num];
			//選択した本の色を黒くする
			Book_sprt[num].color = new Color(c, c, c, 1);
		}
		//本が選択されていた時
		else
		{
			//選んだ本と、選ばれた本のポジションを入れ替える
			Book_sprt[target_num].transform.localPosition = new Vector3(Book_sprt[num].transform.localPosition.x, Book_sprt[target_num].transform.localPosition.y, Book_sprt[target_num].transform.localPosition.z);
			//選んだ本と、選ばれた本のポジションを入れ替える(模擬)
			BookDummy_sprt[target_num].transform.localPosition = new Vector3(BookDummy_sprt[num].transform.localPosition.x, BookDummy_sprt[target_num].transform.localPosition.y, BookDummy_sprt[target_num].transform.localPosition.z);
			//選んだ本と、選ばれた本のポジションを入れ替える
			Book_sprt[num].transform.localPosition = new Vector3(target_pos, Book_sprt[num].transform.localPosition.y, Book_sprt[num].transform.localPosition.z);
			//選んだ本と、選ばれた本のポジションを入れ替える(模擬)
			BookDummy_sprt[num].transform.localPosition = new Vector3(dummy_pos, BookDummy_sprt[num].transform.localPosition.y, BookDummy_sprt[num].transform.localPosition.z);
			//選んだ本と、選ばれた本の順番を入れ替える
			book_pos[target_num] = book_pos[num];
			// target_elem holds the first book's old value, since book_pos[target_num] was already
			// overwritten.
			book_pos[num] = target_elem;
			//値をリセットする
			target_num = 0;
			// Zeroing target_pos re-arms the first-tap branch for the next pair.
			target_pos = 0f;
			target_elem = 0;
			//本の色を戻す
			for(int i = 0; i < Book_sprt.Length; i++)
			{
				Book_sprt[i].color = new Color(1, 1, 1, 1);
			}
		}
	}
	void BookCheck()
	{
		// Runs after every tap. In the solved order it shows entry 6 and disables every book
		// collider; swapping 0/1 and then 2/3 from the start reaches it.
		if(book_pos[0] == 2 && book_pos[1] == 1 && book_pos[2] == 4 && book_pos[3] == 3)
		{
			StageTextProcessing(6);
			for(int i = 0; i < Book_sprt.Length; i++)
			{
				Book_sprt[i].collider.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Alpha is sec − aTime with aTime advancing at half real time, so with sec = 1 it falls from 1
	/// to about 0 in about two seconds. The callback then runs.
	/// </summary>
	public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb)
	{
		var aTime = 0f;
		while (aTime < sec)
		{
			aTime += Time.deltaTime / 2f;
			sprite.color = new Color( sprite.color.r, sprite.color.g, sprite.color.b, sec - aTime);
			yield return 0;
		}
		if (cb != null) cb();
		yield return 0;
	}
	/// <summary>
	/// Alpha is aTime / sec, rising from 0 to about 1 over roughly 2 × sec seconds, and then the
	/// callback runs.
	/// </summary>
	public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb)
	{
		var aTime = 0f;
		while (aTime < sec)
		{
			aTime += Time.deltaTime / 2f;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
			yield return 0;
		}
		if (cb != null) cb();
		yield return 0;
	}
}
