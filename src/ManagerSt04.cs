/*
 * Runs one puzzle stage: dialogue, item selection, and scene objects whose taps arrive as name
 * strings in GimmicAction. Each held item has a pair of flags that UseItem cycles and that
 * ItemUseFlgOff or a successful use clears. Placing the candle item on the cake shows four
 * candles. With the match held, tapping a candle lights it through FireCheck, which counts only
 * the order 1, 3, 0, 2. When all four flames show, ClearCheck either accepts the order and sets
 * cake_flg or relights nothing and resets. Giving the cake to Granny sets clear_flg, and
 * BackBtnAction then clears the stage.
 */
using UnityEngine;
using System.Collections;

public class ManagerSt04 : MonoBehaviour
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
	/// Index of the next StageText entry shown by SerifuChange; it starts at 0 and only grows.
	/// </summary>
	int SerifuCnt = 0;
	
	public tk2dSprite Kitchen02_TanaDoor02;
	public tk2dSprite St04_Cake;
	public tk2dSprite St04_CakeUp;
	public tk2dSprite St04_CakeCandle;
	public tk2dSprite[] Candle;
	public tk2dSprite[] CandleFire;
	public tk2dSprite Item1;
	public tk2dSprite Item3;
	
	/// <summary>
	/// Each item has an up/use flag pair: the first selection sets up, the second sets use, and the
	/// third clears both. Either flag being true counts as holding the item in GimmicAction.
	/// </summary>
	bool candle_useflg  = false;
	bool candle_upflg   = false;
	bool match_useflg   = false;
	bool match_upflg    = false;
	bool cake_useflg    = false;
	bool cake_upflg     = false;
	bool item1_getflg   = false;
	bool clear_flg      = false;
	bool cake_flg		= false;
	
	/// <summary>
	/// Counts candles lit in the required order; it reaches 4 only when the taps go 1, 3, 0, 2.
	/// </summary>
	int Fire_cnt = 0;
	/// <summary>
	/// Raised by the Item1 and Item2 pickups only (Item3 does not count); Granny's entry 10 needs
	/// exactly 2.
	/// </summary>
	int item_cnt = 0;
	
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
		// Looks one entry ahead, so Data must hold an entry with Charactor "End" after the final
		// line, or the lookup reads past the list.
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
		// The counter advances even on the final line; only BtnTap being deactivated ends the
		// sequence.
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
		// Worked cycle: (false,false) becomes (true,false), then (true,true), then (false,false).
		// The pair (false,true) matches no branch and is left unchanged.
		if(SpriteName == "st04_cake_candle")
		{
			if(candle_upflg == false && candle_useflg == false)
			{
				candle_upflg = true;
			}
			else if(candle_upflg == true && candle_useflg == false)
			{
				candle_useflg = true;
			}
			else if(candle_upflg == true && candle_useflg == true)
			{
				candle_upflg = false;
				candle_useflg = false;
			}
		}
		if(SpriteName == "st04_match")
		{
			if(match_upflg == false && match_useflg == false)
			{
				match_upflg = true;
			}
			else if(match_upflg == true && match_useflg == false)
			{
				match_useflg = true;
			}
			else if(match_upflg == true && match_useflg == true)
			{
				match_upflg = false;
				match_useflg = false;
			}
		}
		if(SpriteName == "st04_cake")
		{
			if(cake_upflg == false && cake_useflg == false)
			{
				cake_upflg = true;
			}
			else if(cake_upflg == true && cake_useflg == false)
			{
				cake_useflg = true;
			}
			else if(cake_upflg == true && cake_useflg == true)
			{
				cake_upflg = false;
				cake_useflg = false;
			}
		}
	}
	/// <summary>
	/// Forces the named item's pair back to unselected whatever its state; an unknown name changes
	/// nothing.
	/// </summary>
	public void ItemUseFlgOff(string SpriteName)
	{
		if(SpriteName == "st04_cake")
		{
			cake_useflg = false;
			cake_upflg = false;
		}
		if(SpriteName == "st04_cake_candle")
		{
			candle_useflg = false;
			candle_upflg = false;
		}
		if(SpriteName == "st04_match")
		{
			match_useflg = false;
			match_upflg = false;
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
		// Taking Item1 re-enables the door collider and sets item1_getflg, so reopening the door
		// will not make Item1 tappable again.
		if(GimmicName == "Item1")
		{
			Kitchen02_TanaDoor02.collider.enabled = true;
			item1_getflg = true;
			//上部スクリーンに誘惑したスプライトを表示する
			BM.ItemUpScreen("st04_cake_candle");
			//アイテムカウントをプラスする
			item_cnt++;
		}
		if(GimmicName == "Item2")
		{
			//開けていない引き出しを上部スクリーンに表示する
			BM.BackBtnOnMouseDown("BookShelfUp");
			//上部スクリーンに誘惑したスプライトを表示する
			BM.ItemUpScreen("st04_match");
			//アイテムカウントをプラスする
			item_cnt++;
		}
		if(GimmicName == "Item3")
		{
			//開けていい冷蔵庫を上部スクリーンに表示する
			BM.BackBtnOnMouseDown("st04_CakeUp");
			//上部スクリーンに誘惑したスプライトを表示する
			BM.ItemUpScreen("st04_cake");
		}
		// The door can be opened once per enable; Item1's collider comes on only while the item
		// has not been taken.
		if(GimmicName == "Kitchen02_TanaDoor02")
		{
			//コライダーを停止させる
			Kitchen02_TanaDoor02.collider.enabled = false;
			//アイテムを取得していなかったら
			if(item1_getflg == false)
			{
				//アイテムのコライダーを起動させる
				Item1.collider.enabled = true;
			}
		}
		
		// For these characters, the text index equals the Data index used for the portrait, except
		// in the branches for Granny.
		if(GimmicName == "Lotte_Stage")
		{
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[0].Charactor);
			StageTextProcessing(0);
			UpScreenCloseBtn.SetActive(true);
		}
		else if(GimmicName == "Peta_Stage")
		{
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[1].Charactor);
			StageTextProcessing(1);
			UpScreenCloseBtn.SetActive(true);
		}
		else if(GimmicName == "Granny_Stage")
		{
			// The cake check runs first, so holding the cake always wins. It consumes the cake,
			// shows entry 9 with entry 2's portrait, and sets clear_flg. Otherwise entry 10
			// appears after both pickups, else entry 2.
			if(cake_upflg == true || cake_useflg == true)
			{
				IM.UseItemViewDisable(string.Empty);
				cake_upflg = false;
				cake_useflg = false;
				BM.TextUp("TextUp");
				CM.CharaUpOn(StageText.Data[2].Charactor);
				StageTextProcessing(9);
				clear_flg = true;
				UpScreenCloseBtn.SetActive(true);
			}
			else if(item_cnt == 2)
			{
				BM.TextUp("TextUp");
				CM.CharaUpOn(StageText.Data[10].Charactor);
				StageTextProcessing(10);
				UpScreenCloseBtn.SetActive(true);
			}
			else
			{
				BM.TextUp("TextUp");
				CM.CharaUpOn(StageText.Data[2].Charactor);
				StageTextProcessing(2);
				UpScreenCloseBtn.SetActive(true);
			}
		}
		else if(GimmicName == "Lil_Stage")
		{
			BM.TextUp("TextUp");
			CM.CharaUpOn(StageText.Data[3].Charactor);
			StageTextProcessing(3);
			UpScreenCloseBtn.SetActive(true);
		}
		
		// Shows text only; no portrait is raised and the close button is not touched.
		if(GimmicName == "st04_CakeUp")
		{
			StageTextProcessing(4);
		}
		
		if(GimmicName == "Cake")
		{
			// With the candle held, consumes it, shows and enables every Candle, and disables the
			// cake close-up collider so the swap happens once. It then replaces the plain cake
			// sprite with the candle cake.
			if(candle_upflg == true || candle_useflg == true)
			{
				IM.UseItemViewDisable("st04_cake_candle");
				candle_upflg = false;
				candle_useflg = false;
				for(int i = 0; i < Candle.Length; i++)
				{
					Candle[i].renderer.enabled = true;
					Candle[i].collider.enabled = true;
				}
				St04_CakeUp.collider.enabled = false;
				St04_Cake.gameObject.SetActive(false);
				St04_CakeCandle.gameObject.SetActive(true);
			}
		}
		// Candle taps do anything only while the match is held. Each tap lights one flame, and the
		// order is judged once all four are visible.
		if(GimmicName == "Candle01")
		{
			if(match_upflg == true || match_useflg == true)
			{
				AudioController.Play("fire");
				FireCheck(0);
				// Assumes CandleFire holds at least four sprites; the check passes whatever order
				// they were lit in.
				if (CandleFire[0].renderer.enabled && CandleFire[1].renderer.enabled &&
				CandleFire[2].renderer.enabled && CandleFire[3].renderer.enabled)
				{
					StartCoroutine("ClearCheck");
				}
			}
		}
		else if(GimmicName == "Candle02")
		{
			if(match_upflg == true || match_useflg == true)
			{
				AudioController.Play("fire");
				FireCheck(1);
				if (CandleFire[0].renderer.enabled && CandleFire[1].renderer.enabled &&
				CandleFire[2].renderer.enabled && CandleFire[3].renderer.enabled)
				{
					StartCoroutine("ClearCheck");
				}
			}
		}
		else if(GimmicName == "Candle03")
		{
			if(match_upflg == true || match_useflg == true)
			{
				AudioController.Play("fire");
				FireCheck(2);
				if (CandleFire[0].renderer.enabled && CandleFire[1].renderer.enabled &&
				CandleFire[2].renderer.enabled && CandleFire[3].renderer.enabled)
				{
					StartCoroutine("ClearCheck");
				}
			}
		}
		else if(GimmicName == "Candle04")
		{
			if(match_upflg == true || match_useflg == true)
			{
				AudioController.Play("fire");
				FireCheck(3);
				if (CandleFire[0].renderer.enabled && CandleFire[1].renderer.enabled &&
				CandleFire[2].renderer.enabled && CandleFire[3].renderer.enabled)
				{
					StartCoroutine("ClearCheck");
				}
			}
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
		// clear_flg is checked first; cake_flg then swaps the candle cake for Item3 on every back
		// press while it stays set.
		if(clear_flg == true)
		{
			BM.StageClear();
		}
		if(cake_flg == true)
		{
			St04_CakeCandle.gameObject.SetActive(false);
			Item3.gameObject.SetActive(true);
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
		// Name, face, spotlight and label all come from the same entry; num must be a valid Data
		// index.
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
	/// Shows the flame and disables the candle so it cannot be lit twice. Fire_cnt grows only when
	/// num is the next expected index. Example: taps 1, 3, 2, 0 give 1, 2, 2, 3, so the order
	/// fails.
	/// </summary>
	void FireCheck(int num)
	{
		CandleFire[num].renderer.enabled = true;
		Candle[num].collider.enabled = false;
		if(Fire_cnt == 0 && num == 1)
		{
			Fire_cnt++;
		}
		else if(Fire_cnt == 1 && num == 3)
		{
			Fire_cnt++;
		}
		else if(Fire_cnt == 2 && num == 0)
		{
			Fire_cnt++;
		}
		else if(Fire_cnt == 3 && num == 2)
		{
			Fire_cnt++;
		}
	}
	
	IEnumerator ClearCheck()
	{
		// Waits 0.2 s with the close button hidden before judging the order.
		yield return new WaitForSeconds(0.2f);
		UpScreenCloseBtn.SetActive(false);
		if(Fire_cnt == 4)
		{
			StageTextProcessing(7);
			cake_flg = true;
			UpScreenCloseBtn.SetActive(true);
		}
		else
		{
			// Wrong order: shows entry 8, hides every flame, re-enables every candle and zeroes
			// Fire_cnt, so the player can relight while still holding the match.
			for(int i = 0; i < 4; i++)
			{
				Fire_cnt = 0;
				StageTextProcessing(8);
				Candle[i].collider.enabled = true;
				CandleFire[i].renderer.enabled = false;
				UpScreenCloseBtn.SetActive(true);
			}
		}
		
		StopCoroutine("Check");
	}
	/// <summary>
	/// aTime advances at half real time, so the loop lasts about 2 × sec seconds. Alpha is written
	/// as sec − aTime, so with sec = 1 it falls from 1 to about 0. The callback, if given, runs
	/// after the loop.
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
