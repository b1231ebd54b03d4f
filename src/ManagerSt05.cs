/*
 * Runs a stage built around item combining and a three-digit lock. Item selection uses up/use flag
 * pairs, the same as the other stages: UseItem cycles them, and ItemUseFlgOff or a successful
 * combination clears them. Item1 gives candy 1, and Item2 unwraps it into candy 2. Combining candy
 * 2 with the rubber band in either direction grants item 4. The dials change digits through
 * NumChange, and NumCheck grants item 3 for the right code. Handing item 4 to Lotte sets
 * clear_flg, and BackBtnAction then clears the stage.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt05 : MonoBehaviour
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
	
	public tk2dSprite[] Input_sprt;
	public tk2dSprite btn_ok;
	
	/// <summary>
	/// Each pair: up on the first selection, use on the second, both cleared on the third. Either
	/// one true means held.
	/// </summary>
	bool candy1_useflg = false;
	bool candy1_upflg = false;
	bool candy2_useflg = false;
	bool candy2_upflg = false;
	bool Gom_useflg = false;
	bool Gom_upflg = false;
	bool HairGom_useflg = false;
	bool HairGom_upflg = false;
	bool clear_flg = false;
	
	public tk2dSprite GomBottle;
	
	/// <summary>
	/// The three dial digits; C# initialises them to 0, and NumChange keeps each in 0–9.
	/// </summary>
	int[] input_num = new int[3];
	
	void Start()
	{
		StartCoroutine("_Start");
	}
	IEnumerator _Start()
	{
		yield return new WaitForSeconds(1f);
	}
	 //================//
    //　　会話　　　　//
   //================//
	public void SerifuChange()
	{
		// Reads one entry ahead, so an entry with Charactor "End" must follow the final line.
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
		// Cycle: (false,false) → up, (true,false) → use, (true,true) → both cleared; (false,true)
		// matches no branch.
		if(SpriteName == "st05_candy_1")
		{
			if(candy1_upflg == false && candy1_useflg == false)
			{
				candy1_upflg = true;
			}
			else if(candy1_upflg == true && candy1_useflg == false)
			{
				candy1_useflg = true;
			}
			else if(candy1_upflg == true && candy1_useflg == true)
			{
				candy1_upflg = false;
				candy1_useflg = false;
			}
		}
		if(SpriteName == "st05_candy_2")
		{
			if(candy2_upflg == false && candy2_useflg == false)
			{
				candy2_upflg = true;
			}
			else if(candy2_upflg == true && candy2_useflg == false)
			{
				candy2_useflg = true;
			}
			else if(candy2_upflg == true && candy2_useflg == true)
			{
				candy2_upflg = false;
				candy2_useflg = false;
			}
		}
		if(SpriteName == "st05_gom")
		{
			if(Gom_upflg == false && Gom_useflg == false)
			{
				Gom_upflg = true;
			}
			else if(Gom_upflg == true && Gom_useflg == false)
			{
				Gom_useflg = true;
			}
			else if(Gom_upflg == true && Gom_useflg == true)
			{
				Gom_upflg = false;
				Gom_useflg = false;
			}
		}
		if(SpriteName == "st05_hairgom")
		{
			if(HairGom_upflg == false && HairGom_useflg == false)
			{
				HairGom_upflg = true;
			}
			else if(HairGom_upflg == true && HairGom_useflg == false)
			{
				HairGom_useflg = true;
			}
			else if(HairGom_upflg == true && HairGom_useflg == true)
			{
				HairGom_upflg = false;
				HairGom_useflg = false;
			}
		}
	}
	/// <summary>
	/// Resets only the named item's pair; other names are ignored.
	/// </summary>
	public void ItemUseFlgOff(string SpriteName)
	{
		if(SpriteName == "st05_candy_1")
		{
			candy1_useflg = false;
			candy1_upflg = false;
		}
		if(SpriteName == "st05_candy_2")
		{
			candy2_useflg = false;
			candy2_upflg = false;
		}
		if(SpriteName == "st05_gom")
		{
			Gom_useflg = false;
			Gom_upflg = false;
		}
		if(SpriteName == "st05_hairgom")
		{
			HairGom_useflg = false;
			HairGom_upflg = false;
		}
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
		// Shows the candy bottle close-up and puts candy 1 on the upper screen.
		if(GimmicName == "Item1")
		{
			BM.BackBtnOnMouseDown("St05_CandyBottle");
			BM.ItemUpScreen("st05_candy_1");
		}
		// Unwrapping drops the candy 1 selection before candy 2 appears. It then plays the wrapper
		// sound and stops the item-get sound.
		if(GimmicName == "Item2")
		{
			IM.UseItemViewDisable("st05_candy_1");
			candy1_upflg = false;
			candy1_useflg = false;
			BM.BackBtnOnMouseDown("st05_candy_1");
			BM.ItemUpScreen("st05_candy_2");
			AudioController.Play("st05_candy_paper");
			AudioController.Stop("0sys_itemget");
		}
		// The two combinations mirror each other: tapping Gom with candy 2 held, or Candy2 with
		// the band held, consumes both, grants item 4 and shows it. Only the close-up passed to
		// BackBtnOnMouseDown differs.
		if(GimmicName == "Gom")
		{
			if(candy2_upflg == true || candy2_useflg == true)
			{
				IM.UseItemViewDisable("st05_candy_2");
				IM.UseItemViewDisable("st05_gom");
				candy2_upflg = false;
				candy2_useflg = false;
				Gom_upflg = false;
				Gom_useflg = false;
				IM.ItemGet(4);
				BM.BackBtnOnMouseDown("st05_gom");
				BM.ItemUpScreen("st05_hairgom");
			}
		}
		else if(GimmicName == "Candy2")
		{
			if(Gom_upflg == true || Gom_useflg == true)
			{
				IM.UseItemViewDisable("st05_candy_2");
				IM.UseItemViewDisable("st05_gom");
				candy2_upflg = false;
				candy2_useflg = false;
				Gom_upflg = false;
				Gom_useflg = false;
				IM.ItemGet(4);
				BM.BackBtnOnMouseDown("st05_candy_2");
				BM.ItemUpScreen("st05_hairgom");
			}
		}
		if(GimmicName == "Lotte_Stage")
		{
			// With item 4 held, Lotte consumes it, shows entry 6 and sets clear_flg. Without it
			// she shows entry 0.
			if(HairGom_upflg == true || HairGom_useflg == true)
			{
				IM.UseItemViewDisable("st05_hairgom");
				HairGom_upflg = false;
				HairGom_useflg = false;
				Gom_upflg = false;
				Gom_useflg = false;
				BM.TextUp("TextUp");
				CM.CharaUpOn(StageText.Data[6].Charactor);
				StageTextProcessing(6);
				UpScreenCloseBtn.SetActive(true);
				clear_flg = true;
			}
			else
			{
				BM.TextUp("TextUp");
				CM.CharaUpOn(StageText.Data[0].Charactor);
				StageTextProcessing(0);
				UpScreenCloseBtn.SetActive(true);
			}
		}
		else if(GimmicName == "Peta_Stage")
		{
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[1].Charactor);
			StageTextProcessing(1);
			UpScreenCloseBtn.SetActive(true);
		}
		else if(GimmicName == "Lil_Stage")
		{
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[2].Charactor);
			StageTextProcessing(2);
			UpScreenCloseBtn.SetActive(true);
		}
		
		// These only show text (entry 4 for the bottle, entry 3 for the candy bottle), with no
		// portrait raised.
		if(GimmicName == "St05_GomBottle")
		{
			StageTextProcessing(4);
		}
		
		if(GimmicName == "St05_CandyBottle")
		{
			StageTextProcessing(3);
		}
		// Each dial plays the key sound and advances its own digit.
		if(GimmicName == "Input01")
		{
			AudioController.Play("TenKey");
			NumChange(0);
		}
		else if(GimmicName == "Input02")
		{
			AudioController.Play("TenKey");
			NumChange(1);
		}
		else if(GimmicName == "Input03")
		{
			AudioController.Play("TenKey");
			NumChange(2);
		}
		// Pressing OK judges all three digits at once; dial taps alone never open the lock.
		if(GimmicName == "InputOk")
		{
			NumCheck();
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
		// The back press finishes the stage only after Lotte has accepted item 4.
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
		// num must be a valid Data index; name, face, spotlight and text all come from that one
		// entry.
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
	/// Wraps 9 to 0 and otherwise adds 1, then shows sprite "n_" plus the digit. Example: 9 becomes
	/// 0 and shows "n_0", so sprites n_0 to n_9 must exist.
	/// </summary>
	void NumChange(int num)
	{
		if(input_num[num] == 9)
		{
			input_num[num] = 0;
		}
		else
		{
			input_num[num]++;
		}
		Input_sprt[num].SetSprite("n_"+input_num[num]);
	}
	void NumCheck()
	{
		// The code is 5, 6, 9; from the zero start that is 5, 6 and 9 taps. Success disables every
		// dial, the bottle and OK so the reward is granted once. It shows entry 10 and grants item
		// 3. A wrong code shows entry 9 and keeps the digits.
		if(input_num[0] == 5 && input_num[1] == 6 && input_num[2] == 9)
		{
			for(int i = 0; i < Input_sprt.Length; i++)
			{
				Input_sprt[i].collider.enabled = false;
			}
			GomBottle.collider.enabled = false;
			btn_ok.collider.enabled = false;
			StageTextProcessing(10);
			IM.ItemGet(3);
			BM.BackBtnOnMouseDown("St05_GomBottle");
			BM.ItemUpScreen("st05_gom");
			AudioController.Play("TenKey_Ok");
			AudioController.Stop("0sys_itemget");
		}
		else
		{
			StageTextProcessing(9);
		}
	}
	
	/// <summary>
	/// Alpha is 1 − aTime / sec, falling from 1 to about 0. aTime advances at half real time, so
	/// the fade lasts about 2 × sec seconds, and then the callback runs.
	/// </summary>
	public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb)
	{
		var aTime = 0f;
		while (aTime < sec)
		{
			aTime += Time.deltaTime / 2f;
			sprite.color = new Color( sprite.color.r, sprite.color.g, sprite.color.b, 1 - aTime / sec);
			yield return 0;
		}
		if (cb != null) cb();
		yield return 0;
	}
	/// <summary>
	/// Rises from 0 to about 1 over roughly 2 × sec seconds; the callback, if given, runs after the
	/// final frame.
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
