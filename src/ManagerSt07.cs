/*
 * Runs one stage's puzzles. Named taps reach GimmicAction, which checks held-item flags, shows
 * StageText rows through StageTextProcessing and switches colliders to open the next step. Wiping
 * St07_Jam with the handkerchief unlocks a sixteen-key toggle pad. Solving the pad opens a
 * cupboard that holds the second memo piece. Joining both pieces gives st07_memo, and handing that
 * to Granny_Stage sets clear_flg so the next BackBtnAction calls BM.StageClear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ManagerSt07 : MonoBehaviour {
		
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
		/// Index of the next StageText row for SerifuChange. It starts at 0 and is only ever
		/// incremented.
		/// </summary>
		private int SerifuCnt;
		
		//ꥢꥤƥù
		private bool clear_flg;
		
		//å饯ʪǧա
		private bool Memo1_useflg;  
		/// <summary>
		/// Each item has a use/up flag pair that UseItem cycles. A gimmick treats the item as held
		/// when either flag is set.
		/// </summary>
		private bool Memo1_upflg;
		
		private bool Memo2_useflg;  
		private bool Memo2_upflg;
		
		private bool Memo_useflg;  
		private bool Memo_upflg;
		
		private bool hand_useflg;  
		private bool hand_upflg;
		
		//ƥ
		public tk2dSprite St07_Jam;
		public tk2dSprite St07_Input;
		public tk2dSprite[] Input_sprt;
		public tk2dSprite Kitchen02_TanaDoor03;
		public tk2dSprite Item3;
		/// <summary>
		/// Holds one on/off state per key, at the same index as Input_sprt. InputChange flips an
		/// entry and InputCheck compares all sixteen against a fixed pattern.
		/// </summary>
		public bool[] input_toggle=new bool[16];

		void Start(){
				StartCoroutine("_Start");
		}
		
		IEnumerator _Start(){
				
				yield return new WaitForSeconds(1);
		}
		
		//åSerifuChangeƽΪ SerifuChageˤƤޤ
		public void SerifuChange (){
				// Looks one row ahead. If the next row's Charactor is "End", the current row is
				// the last, so the tap button is hidden and the close button shown. For example,
				// SerifuCnt 3 with Data[4] "End" shows row 3, swaps the buttons and leaves
				// SerifuCnt at 4. Data must have a row at SerifuCnt+1.
				if(StageText.Data[SerifuCnt+1].Charactor == "End"){
						StageTextProcessing(SerifuCnt);
						BtnTap.SetActive(false);
						UpScreenCloseBtn.SetActive(true);
				}else{
						StageTextProcessing(SerifuCnt);
				}

				SerifuCnt++; 
				
		}
		
		//ǻúХǡ
		private void UseItem(string SpriteName){
				// Each call moves the named item one step through a cycle: both flags clear, then
				// up only, then both set, then both clear again. A pair with use set but up clear
				// matches no branch and stays as it is.
				if(SpriteName == "st07_memo_1"){
						if(!Memo1_useflg && !Memo1_upflg){
								Memo1_upflg = true;
								
						}else if(!Memo1_useflg && Memo1_upflg){
								Memo1_useflg = true;
								
						}else if(Memo1_useflg && Memo1_upflg){
								Memo1_useflg = false;
								Memo1_upflg = false;
								
						}
				}
				
				//Item Ȥ1
				if(SpriteName == "st07_memo_2"){
						if(!Memo2_useflg && !Memo2_upflg){
								Memo2_upflg = true;
								
						}else if(!Memo2_useflg && Memo2_upflg){
								Memo2_useflg = true;
								
						}else if(Memo2_useflg && Memo2_upflg){
								Memo2_useflg = false;
								Memo2_upflg = false;
								
						}
				}
				
				//Item Ȥ1
				if(SpriteName == "st07_memo"){
						if(!Memo_useflg && !Memo_upflg){
								Memo_upflg = true;
								
						}else if(!Memo_useflg && Memo_upflg){
								Memo_useflg = true;
								
						}else if(Memo_useflg && Memo_upflg){
								Memo_useflg = false;
								Memo_upflg = false;
								
						}
				}
				
				//å Ȥ1
				if(SpriteName == "st07_handkerchief"){
						if(!hand_useflg && !hand_upflg){
								hand_upflg = true;
								
						}else if(!hand_useflg && hand_upflg){
								hand_useflg = true;
								
						}else if(hand_useflg && hand_upflg){
								hand_useflg = false;
								hand_upflg = false;
								
						}
				}
		}

		//ǻ٤
		public void ItemUseFlgOff(string SpriteName){
				if(SpriteName == "st07_memo_1"){
						Memo1_useflg = false;
						Memo1_upflg = false;
				}
				
				if(SpriteName == "st07_memo_2"){
						Memo2_useflg = false;
						Memo2_upflg = false;
				}
				
				if(SpriteName == "st07_memo"){
						Memo_useflg = false;
						Memo_upflg = false;
				}
				
				if(SpriteName == "st07_handkerchief"){
						hand_useflg = false;
						hand_upflg = false;
				}
		}
		
		private void GimmicAction(string GimmicName){
				
				if(GimmicName == "Item1"){
						BM.ItemUpScreen("st07_handkerchief");
						
				}
				
				if(GimmicName == "Item2"){
						// Closes the BookShelfUp view before the memo piece's up-screen opens.
						BM.BackBtnOnMouseDown("BookShelfUp");
						/*ʤ*/
						BM.ItemUpScreen("st07_memo_1");
						
				}
				
				if(GimmicName == "Item3"){
						BM.ItemUpScreen("st07_memo_2");
				}

				if(GimmicName == "Lotte_Stage"){
						BM.TextUp("TextUp");
                        CM.CharaUpOn(StageText.Data[0].Charactor);
                        StageTextProcessing(0);
						UpScreenCloseBtn.SetActive(true);
				}else if(GimmicName == "Peta_Stage"){
						BM.TextUp("TextUp");
                        CM.CharaUpOn(StageText.Data[1].Charactor);
                        StageTextProcessing(1);
						UpScreenCloseBtn.SetActive(true);
				}else if(GimmicName == "Granny_Stage"){
						// Either st07_memo flag means the memo is handed over. The memo is
						// consumed, row 5 is shown and clear_flg is set. Without the memo, row 2
						// is shown.
						if(Memo_upflg || Memo_useflg){
								IM.UseItemViewDisable("st07_memo");
								Memo_upflg = false;
								Memo_useflg = false;
								BM.TextUp("TextUp");
								CM.CharaUpOn(StageText.Data[5].Charactor);
								StageTextProcessing(5);
								clear_flg = true;
								UpScreenCloseBtn.SetActive(true);
						}else{
								BM.TextUp("TextUp");
                				CM.CharaUpOn(StageText.Data[2].Charactor);
								StageTextProcessing(2);
								UpScreenCloseBtn.SetActive(true);
						}
				}else if(GimmicName == "Lil_Stage"){
						BM.TextUp("TextUp");
		                CM.CharaUpOn(StageText.Data[3].Charactor);
		                StageTextProcessing(3);
						UpScreenCloseBtn.SetActive(true);
				}
				
				if(GimmicName == "ChildRoom01_Pudding"){
						StageTextProcessing(4);
				}
				
				if(GimmicName == "St07_Input"){
						StageTextProcessing(6);
				}

				if(GimmicName == "St07_Jam"){
						// Only works with the handkerchief held. The jam stops taking taps and
						// fades through JamAnime, and St07_Input starts taking taps.
						if(hand_upflg || hand_useflg){
								IM.UseItemViewDisable("st07_handkerchief");
								hand_upflg = false;
								hand_useflg = false;
								St07_Jam.collider.enabled=false;
								StartCoroutine ("JamAnime");
								St07_Input.collider.enabled=true;
								
						}
				}
				
				if(GimmicName.Contains("Key_Input")){
						AudioController.Play("TenKey");
						int inputNum;
						// The key number is the one-based suffix after Key_Input, so "Key_Input3"
						// toggles index 2. A suffix that doesn't parse leaves inputNum at 0, which
						// gives index -1.
						int.TryParse(GimmicName.Replace("Key_Input",string.Empty),out inputNum);
						InputChange(inputNum-1);
						// The pattern is checked after every press, so the pad is solved as soon
						// as the toggles match, in any order of presses.
						InputCheck();
				}
				
				if(GimmicName == "Kitchen02_TanaDoor03"){
						
        // Hides the input pad and makes Item3 tappable. This door's collider is switched on only
        // by a solved pad.
        Kitchen02_TanaDoor03.collider.enabled = false;
			St07_Input.renderer.enabled=false; 
						Item3.collider.enabled=true;
						
				}
				
				if(GimmicName == "Memo01"){
						// Joining works from either piece. Tapping one piece while the other is
						// held consumes both, closes the tapped piece's up-screen and shows
						// st07_memo. The Memo02 branch mirrors this one.
						if(Memo2_upflg || Memo2_useflg){
								
								IM.UseItemViewDisable("st07_memo_1");
								Memo1_upflg = false;
								Memo1_useflg = false;
								
								IM.UseItemViewDisable("st07_memo_2");
								Memo2_upflg = false;
								Memo2_useflg = false;
								
								
								BM.BackBtnOnMouseDown("st07_memo_1");
								BM.ItemUpScreen("st07_memo");
								
								IM.ItemGet(4);
						}
						
				}else if(GimmicName == "Memo02"){
						if(Memo1_upflg || Memo1_useflg){
								
								IM.UseItemViewDisable("st07_memo_2");
								Memo2_upflg = false;
								Memo2_useflg = false;
								
								IM.UseItemViewDisable("st07_memo_1");
								Memo1_upflg = false;
								Memo1_useflg = false;
								
								BM.BackBtnOnMouseDown("st07_memo_2");
								BM.ItemUpScreen("st07_memo");
								
								IM.ItemGet(4);
						}
						
				}
				
				
		}
		
		// ޤ̾ä佨ޤ 
		public void TapBtnAction (){
				
		}
		//̤ɤˤѶ򤫰
		public void BackBtnAction (){
				// clear_flg is set only by handing st07_memo to Granny_Stage, so closing that
				// dialogue ends the stage.
				if(clear_flg){
						BM.StageClear();
						
				}
		}
		
		//ȥ̤λ
		private void UpScreenSerifu(string Name){
				
		}
		
		//ƥåƥȴط
		private void StageTextProcessing(int num){
                
                CM.CharaNameChange(StageText.Data[num].Charactor);
				
				CM.CharacterFaceChange(StageText.Data[num].Charactor);
				
				CM.CharaSpotOn(StageText.Data[num].Charactor);
				
				// Each ¥n marker in the row text becomes a line break.
				TextLabel.text = StageText.Data[num].Text.Replace("¥n","\n");
		}

		private void StageClear(){
								
		}
		
		private void InputChange(int num){
				if(!input_toggle[num]){
					input_toggle[num]=true;
					Input_sprt [num].SetSprite("st07_tenkey_brown");	
				}
				else{
					input_toggle[num]=false;
					Input_sprt [num].SetSprite("st07_tenkey_yellow");	
				}
		}
		
		private void InputCheck(){
				// The pad is solved when keys 0–3, 5–7 and 10 are on and all the others are off.
				// On success every key gets the clear sprite and stops taking taps, the pad is
				// disabled and the cupboard door becomes tappable.
				if(input_toggle[0]&&
					input_toggle[1]&&
					input_toggle[2]&&
					input_toggle[3]&&
					!input_toggle[4]&&
					input_toggle[5]&&
					input_toggle[6]&&
					input_toggle[7]&&
					!input_toggle[8]&&
					!input_toggle[9]&&
					input_toggle[10]&&
					!input_toggle[11]&&
					!input_toggle[12]&&
					!input_toggle[13]&&
					!input_toggle[14]&&
					!input_toggle[15])
					{
						StageTextProcessing(7);
						for(int i=0;i<Input_sprt.Length;i++){
							Input_sprt[i].SetSprite("st07_tenkey_clear");
							Input_sprt[i].collider.enabled=false;
						}
						St07_Input.SetSprite("st07_tenkey_ss2");
						St07_Input.collider.enabled=false;
						Kitchen02_TanaDoor03.collider.enabled=true;
						
				}
		}
		
		private IEnumerator JamAnime(){
				// GoAlpha0 runs as its own coroutine, so this three-second wait holds up neither
				// the fade nor the caller.
				StartCoroutine(GoAlpha0(St07_Jam,1));
				yield return new WaitForSeconds(3);
				
		}
		
		public IEnumerator GoAlpha0(tk2dSprite sprite, float sec){
				var aTime = 0f;
				while (aTime < sec)
				{	
						// aTime advances at half the frame time, so a fade lasts about twice sec
						// seconds. Alpha is sec minus aTime: with sec 1, one real second gives
						// aTime 0.5 and alpha 0.5.
						aTime += Time.deltaTime/2;
						sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b, (sec-aTime));
						yield return 0;
				}
				yield return 0;								
		}
		
		public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb){
				var aTime = 0f;
				while (aTime < sec)
				{	
						aTime += Time.deltaTime/2;
						// Alpha rises as aTime/sec from 0 toward 1 over about twice sec seconds.
						// cb, if given, runs once after the loop.
						sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b, aTime/sec);
						yield return 0;
				}
				if(cb != null)
						cb();
						
				yield return 0;								
		}
		
}
