/*
 * Runs one stage's puzzles. Named taps reach GimmicAction, which checks held-item flags, shows
 * StageText rows through StageTextProcessing and toggles colliders and renderers. The chain starts
 * at the cupboard, which gives st08_mince; joining it with st08_pie makes st08_pie_mince. A
 * five-tap cushion sequence reveals Item5, the key, and the key makes KamadoUp tappable. Placing
 * the pie_mince and then closing the view through BackBtnAction swaps in Item4, which gives
 * st08_meetpie. Handing st08_meetpie to Lil_Stage sets clear_flg for the next BackBtnAction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ManagerSt08 : MonoBehaviour {
		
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
		
		//Item1 åη
		public tk2dSprite Item1;
		public tk2dSprite Kitchen02_TanaDoor01;
		/// <summary>
		/// Set when Item1 is picked up. After that, tapping the cupboard door no longer exposes
		/// Item1.
		/// </summary>
		private bool item1_getflg;  
		
		//pie ȹͤΥե饰
		private bool pie_useflg;  
		private bool pie_upflg;
		
		private bool mince_useflg;  
		private bool mince_upflg;
		
		private bool piemince_useflg;  
		private bool piemince_upflg;
		
		private bool key_useflg;  
		private bool key_upflg;
		
		private bool meetpie_useflg;  
		private bool meetpie_upflg;
		
		/// <summary>
		/// Set when pie and mince are joined and cleared when Item4 is picked up. While it is set
		/// and st08_meetpie is not held, Lil_Stage shows row 8 instead of row 3.
		/// </summary>
		private bool meetpie_flg;  
		
		public tk2dSprite ChildRoom02_Cushion01;
		public tk2dSprite ChildRoom02_Cushion02;
		public tk2dSprite ChildRoom02_Pudding;
		public tk2dSprite St08_Pudding;
		public GameObject Item5;
		/// <summary>
		/// input_cnt counts how many steps of the cushion sequence have matched. tap_cnt counts
		/// every cushion tap, and the fifth tap triggers InputCheck.
		/// </summary>
		private int input_cnt;
		private int tap_cnt;
		
		public tk2dSprite St08_KeyHole;
		public GameObject KamadoUp;
		
		public tk2dSprite St08_PieDummy;
		public tk2dSprite Item4;
		
		/// <summary>
		/// pie_yakemashita marks that the pie_mince is placed and waiting for the next
		/// BackBtnAction. pie_umauma then lets KamadoUp show row 6 until Item4 is taken.
		/// </summary>
		private bool pie_yakemashita;
		private bool pie_umauma;
		
		void Start(){
				StartCoroutine("_Start");
		}
		
		IEnumerator _Start(){
				
				yield return new WaitForSeconds(1);
		}
		
		//åSerifuChangeƽΪ SerifuChageˤƤޤ
		public void SerifuChange (){
				// Looks one row ahead. An "End" row after the current one makes the current row
				// the last, so the tap button gives way to the close button. Data needs a row at
				// SerifuCnt+1.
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

				// Each call moves the named item one step: both flags clear, then up only, then
				// both set, then both clear. An unknown name changes nothing.
				if(SpriteName == "st08_pie"){
						if(!pie_useflg && !pie_upflg){
								pie_upflg = true;
								
						}else if(!pie_useflg && pie_upflg){
								pie_useflg = true;
								
						}else if(pie_useflg && pie_upflg){
								pie_useflg = false;
								pie_upflg = false;
								
						}
				}
				
				if(SpriteName == "st08_mince"){
						if(!mince_useflg && !mince_upflg){
								mince_upflg = true;
								
						}else if(!mince_useflg && mince_upflg){
								mince_useflg = true;
								
						}else if(mince_useflg && mince_upflg){
								mince_useflg = false;
								mince_upflg = false;
								
						}
				}
				
				if(SpriteName == "st08_pie_mince"){
						if(!piemince_useflg && !piemince_upflg){
								piemince_upflg = true;
								
						}else if(!piemince_useflg && piemince_upflg){
								piemince_useflg = true;
								
						}else if(piemince_useflg && piemince_upflg){
								piemince_useflg = false;
								piemince_upflg = false;
								
						}
				}
				
				if(SpriteName == "st08_key"){
						if(!key_useflg && !key_upflg){
								key_upflg = true;
								
						}else if(!key_useflg && key_upflg){
								key_useflg = true;
								
						}else if(key_useflg && key_upflg){
								key_useflg = false;
								key_upflg = false;
								
						}
				}
				 
				if(SpriteName == "st08_meetpie"){
						if(!meetpie_useflg && !meetpie_upflg){
								meetpie_upflg = true;
								
						}else if(!meetpie_useflg && meetpie_upflg){
								meetpie_useflg = true;
								
						}else if(meetpie_useflg && meetpie_upflg){
								meetpie_useflg = false;
								meetpie_upflg = false;
								
						}
				}
		}

		//ǻ٤
		public void ItemUseFlgOff(string SpriteName){
				if(SpriteName == "st08_pie"){
						pie_useflg = false;
						pie_upflg = false;
				}
				
				if(SpriteName == "st08_mince"){
						mince_useflg = false;
						mince_upflg = false;
				}
				
				if(SpriteName == "st08_pie_mince"){
						piemince_useflg = false;
						piemince_upflg = false;
				}
				
				if(SpriteName == "st08_key"){
						key_useflg = false;
						key_upflg = false;
				}
				
				if(SpriteName == "st08_meetpie"){
						meetpie_useflg = false;
						meetpie_upflg = false;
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
						BM.TextUp("TextUp");
						CM.CharaUpOn(StageText.Data[2].Charactor);
						StageTextProcessing(2);
						UpScreenCloseBtn.SetActive(true);
				}else if(GimmicName == "Lil_Stage"){
						// Checks run in order. Holding st08_meetpie consumes it, shows row 7 and
						// sets clear_flg. Having joined the pie without yet taking Item4 shows row
						// 8. Otherwise row 3 is shown.
						if(meetpie_upflg || meetpie_useflg){
								IM.UseItemViewDisable("st08_meetpie");
								meetpie_upflg = false;
								meetpie_useflg = false;
								clear_flg = true;
								BM.TextUp("TextUp");
								CM.CharaUpOn(StageText.Data[7].Charactor);
								StageTextProcessing(7);
								UpScreenCloseBtn.SetActive(true);
						}else if(meetpie_flg){
								BM.TextUp("TextUp");
								CM.CharaUpOn(StageText.Data[8].Charactor);
								StageTextProcessing(8);
								UpScreenCloseBtn.SetActive(true);
						}else{		
								BM.TextUp("TextUp");
								CM.CharaUpOn(StageText.Data[3].Charactor);
								StageTextProcessing(3);
								UpScreenCloseBtn.SetActive(true);
						}
				}
				
				if(GimmicName == "Kitchen02_TanaDoor01"){
						// The first door tap disables the door and exposes Item1. Taking Item1
						// re-enables the door, which then does nothing.
						if(!item1_getflg){
								Kitchen02_TanaDoor01.collider.enabled=false;
								Item1.collider.enabled=true;
						}
						
				}else if(GimmicName == "Item1"){
						item1_getflg = true;
Kitchen02_TanaDoor01.collider.enabled=true;
						BM.ItemUpScreen("st08_mince");
				}
				
				if(GimmicName == "Pie"){
						// Joining works from either item. Tapping one while the other is held
						// consumes both, closes the tapped item's up-screen, shows st08_pie_mince
						// and sets meetpie_flg. The Mince branch mirrors this.
						if(mince_upflg || mince_useflg){
								
								IM.UseItemViewDisable("st08_pie");
								pie_upflg = false;
								pie_useflg = false;
								
								
								IM.UseItemViewDisable("st08_mince");
								mince_upflg = false;
								mince_useflg = false;
								
								IM.ItemGet(3);
								BM.BackBtnOnMouseDown("st08_pie");
								BM.ItemUpScreen("st08_pie_mince");
								meetpie_flg = true;
						}
						
				}else if(GimmicName == "Mince"){
						if(pie_upflg || pie_useflg){
								
								IM.UseItemViewDisable("st08_mince");
								mince_upflg = false;
								mince_useflg = false;

								IM.UseItemViewDisable("st08_pie");
								pie_upflg = false;
								pie_useflg = false;							

								IM.ItemGet(3);
								BM.BackBtnOnMouseDown("st08_mince");
								BM.ItemUpScreen("st08_pie_mince");
								meetpie_flg = true;
						}
						
				}
				
				// Every tap counts toward the five, but InputCount advances only when this cushion
				// is the expected next step.
				if(GimmicName == "ChildRoom02_Cushion01"){
						AudioController.Play("st08_cushion");
						tap_cnt++;
						InputCount(0);
						if(tap_cnt==5){
							InputCheck();
						}
				}else if(GimmicName == "ChildRoom02_Cushion02"){
						AudioController.Play("st08_cushion");
						tap_cnt++;
						InputCount(1);
						if(tap_cnt==5){
							InputCheck();
						}
				}
				
				if(GimmicName == "St08_KeyHole"){
						// Needs the key held. The keyhole disappears and KamadoUp starts taking
						// taps.
						if(key_upflg || key_useflg){
								IM.UseItemViewDisable("st08_key");
								key_upflg = false;
								key_useflg = false;
							St08_KeyHole.renderer.enabled=false;
							St08_KeyHole.collider.enabled=false;
							KamadoUp.collider.enabled=true;
						}
				}
				
				if(GimmicName == "St08_PieDummy"){
						// Placing st08_pie_mince only shows the dummy pie. Item4 appears in
						// BackBtnAction once this view is closed.
						if(piemince_upflg || piemince_useflg){
								IM.UseItemViewDisable("st08_pie_mince");
								piemince_upflg = false;
								piemince_useflg = false;
							 St08_PieDummy.renderer.enabled=true;
							 
						pie_yakemashita=true;
						}
				}
				
				// Responds only after BackBtnAction has swapped in Item4, and stops once Item4 is
				// picked up.
				if(GimmicName == "KamadoUp"&&pie_umauma==true){
					StageTextProcessing(6);
				}
				
				if(GimmicName == "Item2"){
						BM.ItemUpScreen("st08_pie");
				}
				
				if(GimmicName == "Item5"){
						BM.ItemUpScreen("st08_key");
				}
				
				if(GimmicName == "Item4"){
						// Closes the KamadoUp view before st08_meetpie's up-screen opens, and ends
						// both the row 6 and row 8 dialogue states.
						BM.BackBtnOnMouseDown("KamadoUp");
						BM.ItemUpScreen("st08_meetpie");
						pie_umauma=false;
						meetpie_flg=false;
				}
				
		}
		
		// ޤ̾ä佨ޤ 
		public void TapBtnAction (){
				
		}
		//̤ɤˤѶ򤫰
		public void BackBtnAction (){
				// The placed pie is resolved before the clear check. This flag is set only once
				// per placement, so Item4 is activated one time.
				if(pie_yakemashita==true){
						Item4.gameObject.SetActive(true);
						St08_PieDummy.renderer.enabled=false;
						St08_PieDummy.collider.enabled=false;
						pie_yakemashita=false;
						pie_umauma=true;
				}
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
		
		private void InputCount (int num){
				// The expected order is cushion 0, 1, 0, 0, 1, and each match moves input_cnt up
				// by one. For example, taps 0, 0, 1, 0, 1 go 1, 1, 2, 3, 3, so the fifth tap finds
				// input_cnt 3 and the attempt fails.
				if(num==0&&input_cnt==0){
					input_cnt++;
				}else if(num==1&&input_cnt==1){
					input_cnt++;
				}else if(num==0&&input_cnt==2){
					input_cnt++;
				}else if(num==0&&input_cnt==3){
					input_cnt++;
				}else if(num==1&&input_cnt==4){
					input_cnt++;
				}
		}
		
		private void InputCheck(){
				// Success plays the doll sound, shows row 5, swaps the pudding sprites, locks both
				// cushions and activates Item5. Failure shows row 4 and resets both counters so a
				// fresh five-tap attempt starts.
				if(input_cnt==5){
						AudioController.Play("st08_doll");
            			BM.TextUp("TextUp");
						StageTextProcessing(5);
						UpScreenCloseBtn.SetActive(true);
						ChildRoom02_Pudding.renderer.enabled=false;
						St08_Pudding.renderer.enabled=true;
						ChildRoom02_Cushion01.collider.enabled=false;
						ChildRoom02_Cushion02.collider.enabled=false;
						Item5.SetActive(true);
				}else{
						BM.TextUp("TextUp");
						StageTextProcessing(4);
						UpScreenCloseBtn.SetActive(true);		
						input_cnt=0;
						tap_cnt=0;
				}
		}
		
		public IEnumerator GoAlpha0(tk2dSprite sprite, float sec, System.Action cb){
				var aTime = 0f;
				while (aTime < sec)
				{	
						aTime += Time.deltaTime/2;
						// Alpha is sec minus aTime, with aTime advancing at half speed, so sec 1
						// fades from 1 to 0 over about two seconds. cb runs after the loop.
						sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b, (sec-aTime));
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
