/*
 * Runs one stage's puzzles. Named taps reach GimmicAction, which shows StageText rows, steps a
 * three-digit dial and checks the held-item flags. Entering the right code and pressing btn_ok
 * makes BookShelfUp tappable, which gives st09_cookie_katanuki. Handing that item to Granny_Stage
 * sets clear_flg so the next BackBtnAction calls BM.StageClear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ManagerSt09 : MonoBehaviour {
		
		public BtnManager BM;
		public UiManager UM;
		public ItemManager IM;
		public CharacterManager CM;
		
		public GameObject ClearObj;
		
		public GameObject UpScreenCloseBtn;		//פĤޤ
		
		public GameObject BtnTap;
		
		public UILabel TextLabel;
		public TextList StageText;
		
		private int SerifuCnt;
		
		//ꥢե饰
		private bool clear_flg;
		
		//å饯ʪǧա
		private bool mold_useflg;  
		private bool mold_upflg;
		
		public tk2dSprite[] Input_sprt;
		/// <summary>
		/// Holds the current digit, 0 to 9, of each of the three dials. All start at 0, and the
		/// index matches Input_sprt.
		/// </summary>
		private int[] input_num=new int[3];
		public tk2dSprite btn_ok;
		public tk2dSprite St09_Input;
		public GameObject BookShelfUp;
		
		
		void Start(){
				StartCoroutine("_Start");
		}
		
		IEnumerator _Start(){
				
				yield return new WaitForSeconds(1);
		}
		
		//åSerifuChangeƽΪ SerifuChageˤƤޤ
		public void SerifuChange (){
				// Looks one row ahead. An "End" row after the current one makes the current row
				// the last, so the tap button gives way to the close button.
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
				// Each call cycles the item: both flags clear, then up only, then both set, then
				// both clear.
				if(SpriteName == "st09_cookie_katanuki"){
						if(!mold_useflg && !mold_upflg){
								mold_upflg = true;
								
						}else if(!mold_useflg && mold_upflg){
								mold_useflg = true;
								
						}else if(mold_useflg && mold_upflg){
								mold_useflg = false;
								mold_upflg = false;
								
						}
				}
		}

		//ǻ٤
		public void ItemUseFlgOff(string SpriteName){
				if(SpriteName == "st09_cookie_katanuki"){
						mold_useflg = false;
						mold_upflg = false;
						
				}
		}
		
		private void GimmicAction(string GimmicName){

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
						/*ʤ*/
						if(mold_upflg || mold_useflg){
								IM.UseItemViewDisable("st09_cookie_katanuki");
								mold_upflg = false;
								mold_useflg = false;
								BM.TextUp("TextUp");
								CM.CharaUpOn(StageText.Data[4].Charactor);
								StageTextProcessing(4);
								clear_flg = true;
								UpScreenCloseBtn.SetActive(true);
						}else{
								BM.TextUp("TextUp");
                				CM.CharaUpOn(StageText.Data[2].Charactor);
								StageTextProcessing(2);
								UpScreenCloseBtn.SetActive(true);
						}
				}
				
				// St09_Input opens the text view with row 7. St05_GomBottle shows the same row
				// without calling TextUp or CharaUpOn.
				if(GimmicName == "St09_Input"){
						BM.TextUp("TextUp");
                CM.CharaUpOn(StageText.Data[7].Charactor);
								StageTextProcessing(7);
								UpScreenCloseBtn.SetActive(true);
				}else if(GimmicName == "Lil_Stage"){
						BM.TextUp("TextUp");
						CM.CharaUpOn(StageText.Data[3].Charactor);
						StageTextProcessing(3);
						UpScreenCloseBtn.SetActive(true);
				}
				
				if(GimmicName == "St05_GomBottle"){
						StageTextProcessing(7);
				}
				
				if(GimmicName == "Input01"){
						AudioController.Play("TenKey");
						NumChange(0);
				}else if(GimmicName == "Input02"){
						AudioController.Play("TenKey");
						NumChange(1);
				}else if(GimmicName == "Input03"){
						AudioController.Play("TenKey");
						NumChange(2);
				}
				
				if(GimmicName == "btn_ok"){
						AudioController.Play("TenKey_Ok");
						NumCheck();
				}
				
				if(GimmicName == "Item1"){
						// Closes the BookShelfUp view before the item's up-screen opens.
						BM.BackBtnOnMouseDown("BookShelfUp");
						BM.ItemUpScreen("st09_cookie_katanuki");
				}
		}
		
		// ޤ̾ä佨ޤ 
		public void TapBtnAction (){
				
		}
		//̤ɤˤѶ򤫰
		public void BackBtnAction (){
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
				
				TextLabel.text = StageText.Data[num].Text;
		}

		private void StageClear(){
								
		}
		
		private void NumChange(int num){
				// Digits wrap, so 9 goes to 0 and any other digit goes up by one. The sprite name
				// comes from the digit, so 4 shows "n_4".
				if(this.input_num[num]==9){
						this.input_num[num]=0;
				}else{
						this.input_num[num]++;
				}
				
				Input_sprt [num].SetSprite("n_" + this.input_num[num]);			
		}
		
		private void NumCheck(){
				// The code 2-5-0 locks the dials and ok button, shows row 6, disables the pad and
				// lets BookShelfUp take taps. Any other code shows row 5 and leaves the digits as
				// they are.
				if(this.input_num[0]==2&&this.input_num[1]==5&&this.input_num[2]==0){
						for(int i=0;i<Input_sprt.Length;i++){
								Input_sprt[i].collider.enabled=false;
						}
						
						btn_ok.collider.enabled=false;
						StageTextProcessing(6);
						St09_Input.collider.enabled=false;
						BookShelfUp.collider.enabled=true;
						
				}else{
						StageTextProcessing(5);
				}
		}
		
		public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb){
				var aTime = 0f;
				while (aTime < sec)
				{	
						aTime += Time.deltaTime/2;
						// Alpha is 1 - aTime/sec, so it fades from 1 to 0 for any sec. aTime
						// advances at half speed, so sec 1 takes about two seconds.
						sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b, (1-aTime/sec));
						yield return 0;
				}
				if(cb != null)
						cb();
				yield return 0;								
		}
		
		public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb){
				var aTime = 0f;
				while (aTime < sec)
				{	
						aTime += Time.deltaTime/2;
						sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b, aTime/sec);
						yield return 0;
				}
				if(cb != null)
						cb();
				yield return 0;								
		}
		
}
