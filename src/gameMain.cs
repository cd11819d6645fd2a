/*
 * Runs the boot splash, the title screen and the kitchen top menu as per-frame state machines
 * inside procTitle. In it, pmode picks the screen and AW_PHASE[ix] holds the phase to resume on
 * the next frame, while goto case chains phases within one frame. Dialogs report back through
 * dipaAct and dipaRet, network sequences through coseqAct and ComuController.comuResult, and fades
 * through checkFade, so most phases begin by waiting on one of these. The helpers below build the
 * title and top screens, parse the cover schedule that picks the title fairy, and drive the
 * category tabs and function icons whose state lives in menuDance, kicosel and kicovol.
 */
using UnityEngine;
public partial class gameMain : GameContext
{
	/// <summary>
	/// Called once per frame for process ix with ph equal to AW_PHASE[ix]. A phase that sets
	/// AW_PHASE[ix] and breaks resumes at that case on the next frame. A goto case runs the target
	/// phase in the same frame, often without storing it, so the stored phase can lag behind the
	/// one that actually ran.
	/// </summary>
	public void procTitle(int ix,int pmode,int ph)
	{
		// General scratch value, reused for serial numbers, key-input results and times. In the
		// top menu's phase 256 it carries the index of the tapped function icon into phase 268,
		// which branches on it.
		int rx=0;
		float vx;
		if(pmode==512){
			switch(ph){
			// Boot phase 0 starts the cover.txt download right away, so it runs while the resource
			// tables load. The logo is created fully transparent.
			case 0:				geoMode=2;
								setBackColor(0);
								sucame.SetActive(false);
								skeyDrawD=GameSub.SOFTBL_DRAW_GLOBAL;
								// tray is the vertical offset added to every title and top-menu y
								// position, capped at 96: an offy of 120 gives 96, and an offy of
								// 40 gives 40.
								tray=(via.offy<96)?via.offy:96;
								ComuController.goDownLoad("cover.txt",0);
								Material sprimg=new Material(Shader.Find("Particles/Alpha Blended"));
								// Alpha 0 here. Phase 4 raises it to full over 20 frames.
								sprimg.SetColor("_TintColor",makeColor(0x808080,0));
								Texture splimg=Resources.Load("zensatra_logo",typeof(Texture)) as Texture;
								sprimg.mainTexture=splimg;
								ExGraph.drawZoomImage(sprimg,320.0f,480.0f,9.0f,0.0f,0.0f,0.0f,0.0f,0x808A,0.0f,0.0f,uicame,droDia,0);
								AW_COUNT0[ix]=0;
								AW_PHASE[ix]=4;
								break;
			case 4:
							// Alpha is count*255/20: count 1 gives 12, 10 gives 127 and 20 gives
							// 255. Loading RLT_INIT starts only once the logo is fully opaque.
							++AW_COUNT0[ix];
							setImageColor(droDia[0].GetComponent<Renderer>().material,
											0x808080,AW_COUNT0[ix]*255/20);
							if(AW_COUNT0[ix]<20)	break;
							filoSetArray(RLT_INIT);
							AW_PHASE[ix]=16;
							break;
			case 16:
							// Waits for RLT_INIT, then queues RLT_INIT2 and the title assets
							// together. Phase 20 waits for both.
							if(!checkLoad())	break;
							filoSetArray(RLT_INIT2);
							filoSetArray(RLT_TITLE);
							makeOtherObject();
							// Shows the loading indicator on slot 1. The count of 90 is a minimum
							// display time that only starts running once loading has finished.
							drawComuKuru(droDia,1);
							AW_COUNT0[ix]=90;
							AW_PHASE[ix]=20;
							break;
			case 20:
							// The indicator is animated on every frame, even before the loads
							// finish. The step on from this phase needs three things: every load
							// done, the download no longer busy, and then either a failure path or
							// a successful parse of the cover schedule.
							actionComuKuru(droDia,1);
							if(!checkLoad())	break;
							// Decremented only on frames after checkLoad succeeds. The remainder
							// carries into phase 24, which waits for it to reach 0.
							if(AW_COUNT0[ix]>0)	--AW_COUNT0[ix];
							if(ComuController.dowBusy!=0)	break;
							killDroid(droDia,1,1);
							// A failed download and a cover file that loadCover rejects lead to
							// the same retry dialog.
							if((ComuController.dowResult<0)||(!loadCover("cover.txt"))){
								mesBuffer=new string[3] {"通信に失敗しました。\nやり直しますか？\n（いいえならアプリを終了します）","はい","いいえ"};
								makePlaneSelect(mesBuffer,320.0f,480.0f,8.0f,32.0f,32.0f,40.0f,0,257);
								AW_PHASE[ix]=22;
								break;
								}
							// Phase 24 waits until coutAct drops to 0 and the minimum display
							// count has run out.
							makeCoutAct(2,16);
							getABData(0,-1,0,0,100,0,16);
							getABData(1,-1,1,0,100,0,16);
							AW_PHASE[ix]=24;
							break;
			case 22:
							// The dialog is still open while dipaAct is positive. dipaRet 1, the
							// first choice, restarts the download and re-enters phase 20 in the
							// same frame. Any other answer removes this process and ends the app.
							if(dipaAct>0)	break;
							if(dipaRet==1){
								ComuController.goDownLoad("cover.txt",0);
								drawComuKuru(droDia,1);
								AW_PHASE[ix]=20;
								goto case 20;
								}
							killAct(ix);
							readyEnd();
							break;
			case 24:
							if(AW_COUNT0[ix]>0)	--AW_COUNT0[ix];
							if(coutAct>0)	break;
							if(AW_COUNT0[ix]>0)	break;
							// Sequence 47 runs while the logo fades out over 60 frames. Phase 28
							// needs both the fade and coseqAct to be finished.
							makeComuSeq(47);
							AW_COUNT0[ix]=60;
							AW_PHASE[ix]=28;
							break;
			case 28:
							--AW_COUNT0[ix];
							// The alpha is count*255/60: 59 gives 250, 30 gives 127 and 0 gives 0.
							// The >=0 guard keeps a negative count from being turned into a
							// negative alpha.
							if(AW_COUNT0[ix]>=0){
								setImageColor(droDia[0].GetComponent<Renderer>().material,0x808080,
								AW_COUNT0[ix]*255/60);									}
							if(AW_COUNT0[ix]>0)	break;
							if(coseqAct>0)	break;
							killDroid(droDia,0,1);
							OscHelper.bannerInit();
							// movePhase 0 lets title phase 768 prepare the movie ad once. The
							// return path through TITLE_MAIN_A does not reset it.
							movePhase=0;
							nextProcess(BASE_CLEAR|TITLE_MAIN);
							break;
			}		}
		else if(pmode==TITLE_MAIN_A){
			switch(ph){
			// Reached from the top menu's save-and-return flow (phase 1840). Sound is muted,
			// holdVersion is cleared and the title assets are queued again. Phase 1 waits for the
			// load to finish before switching to the title.
			case 0:				cutGameSound(true);
								fillArray(holdVersion,0);
								filoSetArray(RLT_TITLE);
								OscHelper.makePipe();
								AW_PHASE[ix]++;
								break;
			case 1:				if(!checkLoad())	break;
								nextProcess(BASE_CLEAR|TITLE_MAIN);
								break;
			}		}
		else if(pmode==TITLE_MAIN){
			// From phase 1 onward, two background jobs run on every title frame before the phase
			// switch: the Start-button icon animation (zdexStep1) and the daily ranking request
			// (AW_COUNT3).
			if(ph>0){
				if(zdexStep1>0){
					switch(zdexStep1){
					// Step 1 is an upward jump. Velocity starts at -15 and rises by 1 per frame,
					// so after 15 frames the position sums -15 through -1 to -120. At velocity 0
					// the takoyaki turns into the fairy icon.
					case 1:				zdexPos1+=zdexPos2;
										++zdexPos2;
										if(zdexPos2<0){
											overObjectPos(droBase[2],10,0.0f,zdexPos1,0.0f);
											}
										else{
											Character.drawCharaIcon(AW_COUNT2[ix],0,0,0.0f,zdexPos1-13.0f,0.0f,95.0f,95.0f,0x408a,droBase[5],droBase,2);
											playSE(34,0,-1);
											zdexStep1=2;
											}
										break;
					// Step 2 falls from -120 with velocity 0,1,2 and so on. After 16 frames the
					// position reaches 0 (0+1+…+15=120), and the icon is pinned at its rest offset
					// of -13.
					case 2:				zdexPos1+=zdexPos2;
										++zdexPos2;
										if(zdexPos1<0f){
											overObjectPos(droBase[2],10,0.0f,zdexPos1-13.0f,0.0f);
											}
										else{
											overObjectPos(droBase[2],10,0.0f,-13.0f,0.0f);
											zdexStep1=3;
											zdexStep2=16;
											}
										break;
					// Step 3 is a 16-frame squash. vx=sin(step·π/16)·20 peaks at step 8 with
					// vx=20, giving a height of 75 and a shift of +10 so the icon stays on the
					// stand. Step 4 then waits 30 frames, and step 5 has no case, so the animation
					// stops.
					case 3:				--zdexStep2;
										vx=Mathf.Sin(zdexStep2*3.1415927f/16.0f)*20.0f;
										overObjectPos(droBase[2],10,0.0f,vx/2f-13.0f,0.0f);
										setSpriteSize(droBase[2],95.0f,95.0f-vx);
										if(zdexStep2==0){
											zdexStep2=30;
											zdexStep1=4;
											}
										break;
					case 4:				if(--zdexStep2==0)	zdexStep1=5;
										break;
					}		}
				switch(AW_COUNT3[ix]){
				// Started by phases 284 and 286 setting 16. Without a userID there is no ranking
				// to fetch, so the job is dropped.
				case 16:			if(userID==0){
										AW_COUNT3[ix]=0;
										break;
										}
									// Picks the ranking type that the panel text and score format
									// depend on. It is sent to the server as type+1.
									AW_COUNT4[ix]=makeRandomInt(3);
									sndBuffer[0]=AW_COUNT4[ix]+1;
									ComuController.ConnectStart(2);
									AW_COUNT3[ix]++;
									co_Wait=0;
									break;
				case 17:
				// comuResult 0 means still pending. While the player waits in phase 512, 180
				// pending frames post a one-time notice, and moving to 18 stops further counting.
				// A negative result quietly ends the job.
				case 18:			if(ComuController.comuResult==0){
										if(ph==512&&AW_COUNT3[ix]==17){
											if(++co_Wait>=180){
												AW_COUNT3[ix]=18;
												ExGraph.drawText("（通信に時間がかかっています……）",320.0f,695+tray,1459.0f,2,24.0f,32.0f,32.0f,0x800000,macame,droBase,7);
												}		}			}
									else if(ComuController.comuResult<0){
										AW_COUNT3[ix]=0;
										}
									else{
										// On success the result panel is drawn onto droBase slots
										// 10 to 16 and the job ends with AW_COUNT3 set to 0. That
										// value releases phase 512.
										ExGraph.drawZoomImage(matbox[23],0f,780+tray,1459f,0f,470f,640f,74f,0,640f,74f,macame,droBase,10);
										ExGraph.drawText(((AW_COUNT4[ix]==0)?"デイリー！スコアランキング"
													:((AW_COUNT4[ix]==1)?"デイリー！ハッピーランキング"
													:"デイリー！タネづくりランキング")),320.0f,785+tray,1458.0f,2,32.0f,40.0f,0xFFFFFF,macame,droBase,11);
										ExGraph.drawText(userName,30.0f,850f+tray,1458.0f,0x40,24.0f,32.0f,40.0f,0xFFFFFF,macame,droBase,12);
										// Index 0 is the current standing and index 2 the previous
										// one, the line labelled 前回. A rank of 0 shows dashes
										// instead of a number.
										ExGraph.drawText((rankJuniP[0]==0)?"－－位":(rankJuniP[0]+"位"),400.0f,850f+tray,1458.0f,1,24.0f,32.0f,40.0f,0xFFFFFF,macame,droBase,13);
										ExGraph.drawText("前回：\u3000"+((rankJuniP[2]==0)?"－－位":(rankJuniP[2]+"位")),400.0f,895f+tray,1458.0f,1,24.0f,32.0f,40.0f,0xFFFF80,macame,droBase,15);
										// The score column follows the ranking type: points for 0,
										// HP for 1, and a time string from getTaneTime for any
										// other value.
										switch(AW_COUNT4[ix]){
										case 0:				ExGraph.drawText((rankJuniP[0]==0)?"－－－点":(rankScoreP[0]+"点"),610.0f,850f+tray,1458.0f,1,24.0f,32.0f,40.0f,0xFFFFFF,macame,droBase,14);
															ExGraph.drawText((rankJuniP[2]==0)?"－－－点":(rankScoreP[2]+"点"),610.0f,895f+tray,1458.0f,1,24.0f,32.0f,40.0f,0xFFFF80,macame,droBase,16);
															break;
										case 1:				ExGraph.drawText((rankJuniP[0]==0)?"－－－HP":(rankScoreP[0]+"HP"),610.0f,850f+tray,1458.0f,1,24.0f,32.0f,40.0f,0xFFFFFF,macame,droBase,14);
															ExGraph.drawText((rankJuniP[2]==0)?"－－－HP":(rankScoreP[2]+"HP"),610.0f,895f+tray,1458.0f,1,24.0f,32.0f,40.0f,0xFFFF80,macame,droBase,16);
															break;
										default:			ExGraph.drawText((rankJuniP[0]==0)?"－－－":getTaneTime(rankScoreP[0]),610.0f,850f+tray,1458.0f,1,24.0f,32.0f,40.0f,0xFFFFFF,macame,droBase,14);
															ExGraph.drawText((rankJuniP[2]==0)?"－－－":getTaneTime(rankScoreP[2]),610.0f,895f+tray,1458.0f,1,24.0f,32.0f,40.0f,0xFFFF80,macame,droBase,16);
															break;	}
										AW_COUNT3[ix]=0;
										}
				break;				}
				}
			switch(ph){
			// Phase 0 builds the title. makeTitleScreen has already stored the chosen fairy in
			// AW_COUNT2[ix], and its serial number selects which voice sound entry filoSet loads.
			case 0:					gamePhase=0;
									zukanTarget=-1;
									zdexStep1=0;
									AW_COUNT3[ix]=0;
									makeTitleScreen(ix);
									cutGameSound(false);
									rx=Character.calSerNumber(AW_COUNT2[ix],true);
									filoSet(ADD_SOUND+(Character.TBL_VOICE[rx]*3)+1+8);
									// Coming in through a white fade uses the slower 0x20 speed,
									// and any other colour uses 0x80.
									setFade(1,(fadeColor==0xFFFFFF)?0x20:0x80,0,-1);
									playBGM((SEB[16]==0)?BGM_UTA_NV:BGM_UTA,0);
									if(TESTSW){
										ExGraph.setupWall(1,1f,0xFFFFFF);
										ExGraph.drawText("テスト版 Ver"+PluginUtility.BundleVersion,320.0f,340f+tray,1459.0f,0x12,32.0f,32.0f,0x800000,macame,droBase,7);
										}
									timeCheck=true;
									renTime=0;
									goto case 280;
			// After a white fade, this phase is re-entered every frame until the first fade ends,
			// and then a second fade to COL_FADE1 starts. Any other fade colour goes straight on.
			case 280:				if(fadeColor==0xFFFFFF){
										AW_PHASE[ix]=280;
										if(!checkFade(false))	break;
										setFade(1,-1,0,COL_FADE1);
										}
									goto case 284;
			// The broken-save notice is shown once, and saveBreak is cleared so a later pass
			// through phase 284 skips it.
			case 284:				if(saveBreak){
										mesBuffer=new string[2] {"セーブデータが壊れていました。","確認"};
										GameMain.makePlaneSelect(mesBuffer,320.0f,850.0f+tray,20.0f,32.0f,32.0f,40.0f,0,264);
										AW_PHASE[ix]=286;
										saveBreak=false;
										break;  }
									// Setting 16 starts the ranking request in the background
									// block on the next frame.
									AW_COUNT3[ix]=16;
									goto case 288;
			case 286:				if(dipaAct>0)	break;
									AW_COUNT3[ix]=16;
									goto case 288;
			// Builds the three title soft keys and then parks in phase 304, the input loop.
			case 288:				setTitleKey();
									inTitle=true;
									AW_PHASE[ix]=304;
									break;
			case 304:
								// On Android, Home, Escape or the Menu key opens the
								// quit prompt, and the title stops taking input until the prompt
								// closes.
								if( (Application.platform==RuntimePlatform.Android)
									&&(	(Input.GetKey(KeyCode.Home))
										||(Input.GetKey(KeyCode.Escape))
										||(Input.GetKey(KeyCode.Menu))	)){
									inTitle=false;
									mesBuffer=new string[3] {"アプリを終了します。よろしいですか？","はい","いいえ"};
									GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,0x1103);
									AW_PHASE[ix]=312;
									break;									}
								GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
							 	// Start: the hint text on slot 6 is removed, an extra object is
							 	// created at the stand's position, and the jump animation in
							 	// zdexStep1 begins at position 0 with velocity -15. Phase 512 runs
							 	// in the same frame.
							 	if(checkST(0)){
							 		playSE(9,0,-1);
								 	setBGMFO(0.0125f);
							 		killDroid(droBase,6,1);
							 		ExGraph.makeDirectGOB(zukanObject,0,"prefab/metafab",droBase[5],
							 						  droBase[5].transform.position.x+320.0f,
							 						  480.0f-droBase[5].transform.position.y,
							 						  droBase[5].transform.position.z-200f,1f,quazero);
									zdexStep1=1;
									zdexStep2=0;
									zdexPos1=0f;
									zdexPos2=-15f;
									co_Wait=0;
							 		inTitle=false;
							 		AW_PHASE[ix]=512;
							 		goto case 512;
									}
								// Key 1 asks before opening an external page, and phase 308 acts
								// on the answer.
								if(checkST(1)){
									inTitle=false;
							 		playSE(9,0,-1);
									mesBuffer=new string[3] {"ブラウザを起動します。\nよろしいですか？","はい","いいえ"};
									makePlaneSelect(mesBuffer,320.0f,480.0f,25.0f,32.0f,32.0f,40.0f,0,256);
									AW_PHASE[ix]=308;
									break;									}
								// Key 2 opens a promotion dialog. AW_DX, AW_DY and AW_ARRAY
								// configure that dialog before driveAct runs it, and only after
								// that are the title text and icon drawn into its slots 13 and 14.
								if(checkST(2)){
									inTitle=false;
							 		playSE(9,0,-1);
									mesBuffer=new string[3] {
									"\n\n「たこやきコロタン」のスタッフが\nつくったカジュアルゲームだよ！\n\n\n\n\n\n\nリバーシってなに？\n白や黒をはさんでひっくり返すゲーム！\n\n簡単で面白いから遊んでみてね！",
									"あそぶ","あそばない"};
									makePlaneSelect(mesBuffer,320.0f,480.0f,25.0f,28.0f,28.0f,36.0f,0,0x141102);
									AW_DX[dipaAct]=540f;
									AW_DY[dipaAct]=0f;
									AW_ARRAY[dipaAct]=new int[10] {3,0,4,4,0,0,0,0,0x1C1C1C,0x1C1C1C};
									driveAct(dipaAct);
									ExGraph.drawText("戦国リバーシ",0f,-315f,-4f,0xC002,40f,40f,40f,DIMO_COLOR,AW_DROID[dipaAct][1],AW_DROID[dipaAct],13);
									Material cancimg=new Material(Shader.Find("Unlit/Transparent"));
									cancimg.color=Color.white;
									Texture senrevimg=Resources.Load("icon_senrev",typeof(Texture)) as Texture;
									cancimg.mainTexture=senrevimg;
									ExGraph.drawZoomImage(cancimg,0.0f,-60f,-4f,0f,0f,0f,0f,0xC08A,0f,0f,AW_DROID[dipaAct][1],AW_DROID[dipaAct],14);
							 		AW_PHASE[ix]=320;
							 		break;
									}
								break;
			// Both answers return to the input loop. Only answer 1 opens the page.
			case 308:
								GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
								if(dipaAct>0)	break;
								inTitle=true;
								AW_PHASE[ix]=304;
								if(dipaRet==1)	Application.OpenURL("https://www.gamestudio.example/sp/products.html");
								break;
			case 312:
								if(dipaAct>0)	break;
								// A "yes" ends the app. Otherwise phase 288 rebuilds the soft keys
								// before input resumes.
								if(dipaRet==1){
									readyEnd();
									break;  }
								goto case 288;
			case 320:
								GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
								if(dipaAct>0)	break;
								if(dipaRet==1){
									LaunchApp2("net.jp.zensatra.senrev","market://details?id=net.jp.zensatra.senrev");
								}
								inTitle=true;
								AW_PHASE[ix]=304;
								break;
			case 512:
								GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
							 	// Waits while the ranking job is in flight (16 up to 255), then
							 	// removes the slow-network notice on slot 7.
							 	if(AW_COUNT3[ix]>=16 && AW_COUNT3[ix]<256)	break;
						 		killDroid(droBase,7,1);
								AW_COUNT3[ix]=0;
								timeKgold=GameSub.getNowMin();
								// Outside the tutorial (tutoPhase 0 or at least 128), and only if
								// REC_UGVOLM is positive, the log is sent with sequence 38 before
								// sequence 29.
								if((tutoPhase==0)||(tutoPhase>=128)){
									if(recordData[REC_UGVOLM]>0){
										createKlogSend(true);
										makeComuSeq(38);
										AW_PHASE[ix]=552;
										break;		}					}
								goto case 576;
			case 552:
								GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
								if(coseqAct>0)	break;
								// The log is closed only when the send succeeded. Either way the
								// flow goes on to sequence 29.
								if(ComuController.comuResult>0){
									closeKlog(true);		}
								goto case 576;
			case 576:
								GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
								// Phase 578 reads getVersion and svtimeN once this sequence
								// finishes.
								makeComuSeq(29);
								AW_PHASE[ix]=578;
								break;
			case 578:
								GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
								if(coseqAct>0)	break;
								// getVersion[2] greater than PROG_VER_H sends the player to the
								// update dialog. Phase 624 then opens the review address and ends
								// the app.
								if(getVersion[2]>PROG_VER_H){
									mesBuffer=new string[2] {
									"アプリのバージョンが最新では\nありません。\nアプリを更新してください。\n（確認後、アプリは一度終了します）",
									"確認"};
									GameMain.makePlaneSelect(mesBuffer,320.0f,850.0f+tray,20.0f,32.0f,32.0f,40.0f,0,264);
									AW_PHASE[ix]=624;
									break;
									}
								svLast=GameSub.getNowMin();
								rx=GameSub.convTime(svtimeN,0);
								// The device clock may be at most 780 minutes away from svtimeN in
								// either direction. For example, a server time of 600 rejects any
								// device time below -180 or above 1380, and phase 640 then ends
								// the app.
								if((svLast<rx-780)
								 ||(svLast>rx+780)){
									mesBuffer=new string[2] {
									"時計が大きくずれているため、\nアプリを開始できません。\n正しい時刻に修正してから\nアプリを起動し直してください。\n（確認後、アプリは終了します）",
									"確認"};
									GameMain.makePlaneSelect(mesBuffer,320.0f,850.0f+tray,20.0f,32.0f,32.0f,40.0f,0,264);
									AW_PHASE[ix]=640;
									break;
									}
								timeAlert=false;
								// initOsirase returns true when it opened a notice dialog. Phase
								// 602 waits for that dialog to close.
								if(initOsirase(0)){
							 		AW_PHASE[ix]=602;
							 		break;		}
								goto case 608;
			case 602:
								GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
							 	if(dipaAct>0)	break;
								goto case 608;
			case 608:
							GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
						 	// A positive return means a data update has started. Phase 616 keeps
						 	// polling moveDataUpdate until it returns false.
						 	rx=OscHelper.initDataUpdate("0003456789ABC00000IJ");
						 	if(rx>0){
						 		AW_PHASE[ix]=616;
						 		break;	}
							 			goto case 768;
			case 616:		GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
							 			if(OscHelper.moveDataUpdate())	break;
							 			goto case 768;
			case 624:		GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
									 	if(dipaAct>0)	break;
									 	Application.OpenURL(GameSub.getReviewAdress());
									 	readyEnd();
									 	break;
			case 640:		GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
									 	if(dipaAct>0)	break;
									 	// Moves to 641, which has no case, so the title does
									 	// nothing more while readyEnd runs.
									 	++AW_PHASE[ix];
									 	readyEnd();
									 	break;
			// The movie ad is prepared at most once for each reset of movePhase, and only when
			// getVersion[36] is positive.
			case 768:		killDroid(zukanObject,0,1);
										if(movePhase==0 && getVersion[36]>0){
										Zensatra.Ad.AdManager.instance.ReadyMovie();
										movePhase=1;}
										// A tutoPhase between 1 and 127 means no account has been
										// registered yet. The player chooses to start new, restore
										// a save, or contact support. Every other case goes
										// straight to phase 1024.
										if(tutoPhase>0 && tutoPhase<128)	{
											inTitle=false;
											mesBuffer=new string[5] {"えらんでください","新しくはじめる","以前のつづきから","お問い合わせ",null};
											makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,769);
											driveAct(dipaAct);
											ExGraph.drawText("復活コードを忘れた方は\n「お問い合わせ」へ",0.0f,110f,-4f,
														 0xC002,24f,24f,32f,DIMO_COLOR,
														 AW_DROID[dipaAct][1],AW_DROID[dipaAct],13);
											AW_PHASE[ix]=772;
											break;
											}
										intLocal[0]=1;
										eraseZeroItem();
										AW_PHASE[ix]=1024;
										break;
			case 772:					GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
										if(dipaAct>0)	break;
										// Answer 1 goes to the top menu, whose phase 96 starts
										// name registration at 1568. Answer 2 asks how to restore.
										// Any other answer opens a support mail and shows this
										// choice again.
										if(dipaRet==1){
											skeyReset();
											setFade(129,256,0,-1);
											pushProc(BASE_CLEAR|TOP_MENU);
											nextProcess(GAME_ESCAPE);
											break;
											}
										if(dipaRet==2){
											mesBuffer=new string[4] {"復活する方法をえらんでください","復活コード","名前とパスワード","キャンセル"};
											makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,257);
											AW_PHASE[ix]=776;
											break;
											}
										MailTo(GameSub.getSupportAdress(),"お問い合わせ（たこやきコロタン）",GameSub.getSupportText(1));
										AW_PHASE[ix]=768;
										break;
			case 776:					GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
										if(dipaAct>0)	break;
										// Answer 3 cancels, answer 1 selects the restore code and
										// any other answer selects name and password.
										if(dipaRet==3){
											goto case 768;
											}
										if(dipaRet==1){
											AW_PHASE[ix]=784;
											break;	}
										AW_PHASE[ix]=800;
										break;
			case 784:					mesBuffer=new string[2] {"復活コードを入れてください。\n12文字です。","確認"};
										GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
										// Phase 785 treats anything other than 1 as a cancel.
										// Presetting 1 makes that the value unless the dialog
										// stores another.
										dipaRet=1;
										AW_PHASE[ix]=785;
										break;
			case 785:					GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
										if(dipaAct>0)	break;
										if(dipaRet!=1){
											goto case 768;
											}
										// moveKeyIn returns 0 while the player is typing, a
										// negative value on cancel and a positive value once
										// intext holds the entry.
										initKeyIn(userName);
										AW_PHASE[ix]=786;
										break;
			case 786:					if((rx=moveKeyIn())==0)	break;
										if(rx<0){
											goto case 768;
											}
										// Only an exact length of 12 is accepted. The retry dialog
										// returns to phase 785, where "yes" reopens the keyboard
										// and "no" goes back to the start choice.
										if(intext.Length!=12){
											mesBuffer=new string[3] {"12文字ではありません。\n再入力しますか？","はい","いいえ"};
											GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
											AW_PHASE[ix]=785;
											break;
											}
										// getSizeString sets mojiError, mojiCommand and mesvec2.
										// The entry is rejected if either flag is set, if it
										// measures taller than 32, or if it has zero width.
										ExGraph.getSizeString(intext,32.0f,32.0f,40.0f,null);
										if((mojiError)||(mojiCommand)||(mesvec2.y>32.0f)||(mesvec2.x==0.0f)){
											mesBuffer=new string[3] {"使えない文字が混じっています。\n再入力しますか？","はい","いいえ"};
											GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
											AW_PHASE[ix]=785;
											break;
											}
										// The restore code is stored in userPass and sent with
										// sequence 43. Phase 788 reads the result.
										userPass=intext;
										makeComuSeq(43);
										AW_PHASE[ix]=788;
										break;
			case 800:					mesBuffer=new string[2] {"以前きめたあなたの名前を\n入れてください。\n1～8文字です。","確認"};
										GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
										dipaRet=1;
										AW_PHASE[ix]=801;
										break;
			case 801:					GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
										if(dipaAct>0)	break;
										if(dipaRet!=1){
											goto case 768;
											}
										initKeyIn(userName);
										AW_PHASE[ix]=802;
										break;
			case 802:					if((rx=moveKeyIn())==0)	break;
										if(rx<0){
											goto case 768;
											}
										// Names may be 1 to 8 characters long. Each failed check
										// sends the player back to phase 801 to retype.
										if(intext.Length==0||intext.Length>8){
											mesBuffer=new string[3] {"1～8文字ではありません。\n再入力しますか？","はい","いいえ"};
											GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
											AW_PHASE[ix]=801;
											break;
											}
										ExGraph.getSizeString(intext,32.0f,32.0f,40.0f,null);
										if((mojiError)||(mojiCommand)||(mesvec2.y>32.0f)||(mesvec2.x==0.0f)){
											mesBuffer=new string[3] {"使えない文字が混じっています。\n再入力しますか？","はい","いいえ"};
											GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
											AW_PHASE[ix]=801;
											break;
											}
										// The name is committed before the password is asked for.
										// The password prompt starts with an empty field rather
										// than the name.
										userName=intext;
										mesBuffer=new string[2] {"以前決めたパスワード、または\n暗証番号を入れてください。\n4文字以上、20文字までです。","確認"};
										GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
										dipaRet=1;
										AW_PHASE[ix]=804;
										break;
			case 804:					if(dipaAct>0)	break;
										if(dipaRet!=1){
											goto case 768;
											}
										initKeyIn(string.Empty);
										AW_PHASE[ix]=805;
										break;
			case 805:					if((rx=moveKeyIn())==0)	break;
										if(rx<0){
											goto case 768;
											}
										// The password must be 4 to 20 characters. Sequence 24
										// sends the name and password, and phase 808 handles the
										// result.
										if(intext.Length<4||intext.Length>20){
											mesBuffer=new string[3] {"4～20文字で入力してください。\n再入力しますか？","はい","いいえ"};
											GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
											AW_PHASE[ix]=804;
											break;
											}
										ExGraph.getSizeString(intext,32.0f,32.0f,40.0f,null);
										if((mojiError)||(mojiCommand)||(mesvec2.y>32.0f)||(mesvec2.x==0.0f)){
											mesBuffer=new string[3] {"使えない文字が混じっています。\n再入力しますか？","はい","いいえ"};
											GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
											AW_PHASE[ix]=804;
											break;
											}
										userPass=intext;
										makeComuSeq(24);
										AW_PHASE[ix]=808;
										break;
			case 808:
			// Phases 788 and 808 share this handler. ph only changes the wording for result -13.
			case 788:					if(coseqAct>0)	break;
										// The negative codes -11, -21 and -13 and the unreadable
										// save (2) each get their own message, and any other
										// failure gets a generic one.
										if((ComuController.comuResult<0)||(ComuController.comuResult==2)){
											mesBuffer=new string[2] {"",
											"確認"};
											if(ComuController.comuResult==-11){
												mesBuffer[0]="データが見つかりません。";	}
											else if(ComuController.comuResult==-21){
												mesBuffer[0]="セーブデータの復活は\n一日３回までです。\n翌日までお待ちください。";	}
											else if(ComuController.comuResult==-13){
												mesBuffer[0]=((ph==788)?"復活コードが違います。":"パスワードが違います");	}
											else if(ComuController.comuResult==2){
												mesBuffer[0]="このバージョンの\nセーブデータは\n使えません。";	}
											else{
												mesBuffer[0]="復活に失敗しました。";		}
											GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
											AW_PHASE[ix]=824;
											break;
											}
										// On success recordData holds the restored save, so
										// userID, tutoPhase and userName are read again from it.
										OscHelper.limitSave();
										userID=recordData[REC_USERID];
										tutoPhase=recordData[REC_TUTO];
										userName=GameSub.loadName(recordData,REC_NAME,USERNAME_AREA);
										mesBuffer=new string[2] {"",
										"確認"};
										// A positive REC_TEPS marks cooking or a battle in
										// progress. A restore throws that away, and an active
										// tutorial is moved on to 128.
										if(recordData[REC_TEPS]>0){
											mesBuffer[0]="復活できましたが、\n残念ながら調理中のたこやきは\nなくなってしまいました。";
											recordData[REC_TEPS]=0;
											if(tutoPhase>0)	tutoPhase=128;
											}
										else{
											mesBuffer[0]="復活に成功しました！";
											}
										GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
										seigousei();
										// Storage capacity is raised to at least FIRST_SOUKO plus
										// rcvUVol·ADD_SOUKO. A larger stored value is kept as it
										// is.
										rx=(rcvUVol*ADD_SOUKO)+FIRST_SOUKO;
										if(recordData[REC_ITEM_MAX]<rx)	recordData[REC_ITEM_MAX]=rx;
										OscHelper.saveRecord(true);
										AW_PHASE[ix]=816;
										break;
			case 816:					if(dipaAct>0)	break;
										// With an ID, sequence 29 runs again. Title phase 832
										// waits for it, stamps svLast and then joins phase 1024.
										if(userID!=0){
											makeComuSeq(29);
											AW_PHASE[ix]=PHP_TM_REFRI;
											break;
											}
										intLocal[0]=1;
										goto case 1024;
			case 824:					if(dipaAct>0)	break;
										goto case 768;
			case 832:					if(coseqAct>0)	break;
										svLast=GameSub.getNowMin();
										intLocal[0]=1;
										goto case 1024;
			// Outside the tutorial, an account whose REC_FID is still 0 runs sequences 39 and 40
			// and then sees the multi-page notice before the game continues.
			case 1024:					if((tutoPhase==0)||(tutoPhase>=128)){
											if(userID>0&&recordData[REC_FID]==0){
												makeComuSeq(39);
												AW_PHASE[ix]=1040;
												break;	}						}
										goto case 1088;
			case 1040:					GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
										if(coseqAct>0)	break;
										makeComuSeq(40);
										AW_PHASE[ix]=1042;
										break;
			case 1042:					GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
										if(coseqAct>0)	break;
										mesBuffer=new string[5] {"いつも、「たこやきコロタン」を\n遊んでいただきありがとうございます。",
																 "これまで「たこやきコロタン」では、\nまだ誰も使っていない名前しか\n使えませんでした。\n\n今回、その制限がなくなりました。",
																 "またセーブデータの復活に必要なのは\n「名前」と「パスワード」の２つでは\nなく、「復活コード」だけとなります。",
																 "cmd:fcs",
																 "それでは……\n引きつづき、よきコロタンライフを！"};
										// An in-progress record is cleared here the same way a
										// restore clears it.
										if(recordData[REC_TEPS]>0){
											recordData[REC_TEPS]=0;
											if(tutoPhase>0)	tutoPhase=128;
											}
										TutorialFix.setTutoMesOther(mesBuffer,0,-1,0.0f,360.0f,-1,0);
										AW_PHASE[ix]=1048;
										break;
			case 1048:					if(tutoStop)	break;
										goto case 1088;
			case 1088:					GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
										// A pending in-progress record leads to the resume
										// question at 1280. Otherwise any tutoPhase above 128 is
										// clamped to 128 and the top menu opens. The same
										// pushProc-and-nextProcess pair ends every exit from the
										// title.
										Character.renewAllChara();
										if(recordData[REC_TEPS]>0){
											AW_PHASE[ix]=1280;
											break;
											}
										if(tutoPhase>128)	tutoPhase=128;
										setFade(129,256,0,-1);
										pushProc(BASE_CLEAR|TOP_MENU);
										nextProcess(GAME_ESCAPE);
										break;
			case 1280:					GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
										// A REC_TEPS of 16 or more marks a battle record, and
										// smaller values mark cooking.
										mesBuffer=new string[3] {(recordData[REC_TEPS]>=16)?"バトルの記録があります。\nその続きから始めますか？":"調理中の記録があります。\nその続きから始めますか？",
																 "続きから始める",((recordData[REC_TEPS]>=16)?"バトル中の記録を消す":"調理中の記録を消す")};
										GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
										++AW_PHASE[ix];
										break;
			case 1281:					GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
										if(dipaAct>0)	break;
										// Resuming cooking goes straight to GAME_MAIN. Resuming a
										// battle first rebuilds the battle state from the
										// REC_ABAT_* fields and loads the town file. A result of 0
										// or less counts as corrupt data and is discarded through
										// phase 1286.
										if(dipaRet==1){
											zukanTarget=-1;
											if(recordData[REC_TEPS]<16){
												Character.setZukanTime();
												pushProc(BASE_CLEAR|GAME_MAIN);
												}
											else{
												townType=recordData[REC_ABAT_SELT];
												abatEnemy=recordData[REC_ABAT_VAR];
												abatSerMy=recordData[REC_ABAT_SER];
												abatSerEne=recordData[REC_ABAT_SER+1];
												abatSerial=recordData[REC_ABAT_SER+2];
												battleData[9]=recordData[REC_ABAT_HP];
												battleData[11]=1000;
												battleAdd=37;
												abat1P=recordData[REC_ABAT_CUR];
												calTownFunc(townType);
												calUserBat();
												rx=loadTownFile(townType);
												if(rx<=0){
													mesBuffer=new string[2] {"",
													"確認"};
													mesBuffer[0]="バトル中データが破損しています。\n残念ですが、バトルを再開する\nことはできません。";
													GameMain.makePlaneSelect(mesBuffer,320.0f,850.0f+tray,20.0f,32.0f,32.0f,40.0f,0,256);
													AW_PHASE[ix]=1286;
													break;		}
												pushProc(BASE_CLEAR|TOP_MENU);
												pushProc(BASE_CLEAR|LOBBY_MAIN);
												}
											setFade(129,256,0,-1);
											nextProcess(GAME_ESCAPE);
											break;
											}
										// Choosing to discard asks again. Phase 1282 clears the
										// record on "yes" and returns to the resume question on
										// "no".
										mesBuffer=new string[3] {(recordData[REC_TEPS]>=16)?"本当にバトル中の記録を\n消してもよろしいですか？":"本当に調理中の記録を\n消してもよろしいですか？\n（消費した具材は戻りません）",
																 "いいよ！","消しちゃダメ"};
										GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
										++AW_PHASE[ix];
										break;
			case 1282:					GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
										if(dipaAct>0)	break;
										if(dipaRet==1){
											goto case 1288;
											}
										AW_PHASE[ix]=1280;
										break;
			case 1286:					GameSub.fuwaSkey(keyfuwa,0,0,3,5,6,300);
										if(dipaAct>0)	break;
										goto case 1288;
			// Clears the record, moves an active tutorial to 128, saves and opens the top menu.
			case 1288:					recordData[REC_TEPS]=0;
										if(tutoPhase>0)	tutoPhase=128;
										OscHelper.saveRecord(false);
										setFade(129,256,0,-1);
										pushProc(BASE_CLEAR|TOP_MENU);
										nextProcess(GAME_ESCAPE);
										break;
			}		}
		else if(pmode==TOP_MENU || pmode==TOP_MENU_NOFX){
			switch(ph){
			// Phase 64 is also where the top menu returns after a shop or the fairy book, so it
			// redoes the whole entry.
			case 0:				zukanTarget=-1;
								filoSetArray(RLT_TOP);
								OscHelper.makePipe();
								AW_PHASE[ix]=64;
								break;
			case 64:			if(!checkLoad())	break;
								OscHelper.banOn();
								playBGM(BGM_SELECT,0);
								gticket=getGachaticket();
								Character.setZukanTime();
								if((tutoPhase>0)&&(recordData[8]<3))	recordData[8]=3;
								rx=searchItem(319);
								if(rx>=0){
									delGuzai(rx+1024-2560);
									OscHelper.transSit();		}
								if(pmode==TOP_MENU){
									makeTopScreen(true);
									setFade(1,0x200,0,-1);
									renTime=0;
									rx=GameSub.getNowMin();
									// The server refresh runs on the first visit (svLast 0) or
									// when more than 120 minutes have passed. With svLast 600, a
									// time of 721 refreshes and 720 does not. The log send at 68
									// comes first when REC_UGVOLM is positive.
									if(svLast==0||svLast+120<rx){
										if(recordData[REC_UGVOLM]>0){
											GameMain.createKlogSend(true);
											GameMain.makeComuSeq(38);
											AW_PHASE[ix]=68;
											break;		}
										AW_PHASE[ix]=69;
										break;		}
									AW_PHASE[ix]=80;
									break;		}
								makeTopScreen(false);
								setFade(1,-1,0,-1);
								goto case 96;
			case 68:					if(coseqAct>0)	break;
										if(ComuController.comuResult>0){
											closeKlog(true);
											}
										goto case 69;
			case 69:					GameMain.makeComuSeq(29);
										AW_PHASE[ix]=70;
										break;
			// svLast is stamped once sequence 29 completes. A started data update is then polled
			// in phase 72, and both paths end in phase 80.
			case 70:					if(coseqAct>0)	break;
										svLast=GameSub.getNowMin();
										rx=OscHelper.initDataUpdate("0003456789ABCD0000IJ");
										if(rx>0){
											AW_PHASE[ix]=72;
											break;		}
										AW_PHASE[ix]=80;
										goto case 80;
			case 72:					if(OscHelper.moveDataUpdate())	break;
										AW_PHASE[ix]=80;
										goto case 80;
			// The entrance waits for the fade and for renTime to reach 10. zdexStep1 then counts
			// down from 30 and zdexStep2 from 40, both set by makeTopScreen(true).
			case 80:					if(!checkFade(true))	break;
										if(renTime<10)	break;
										if(zdexStep1>0){
											--zdexStep1;
											mesvec3.z=1f;
											// Scale shrinks from (29-10)·0.02+1 = 1.38 on the
											// first frame to 1.0 at step 10. Below step 10 it
											// stays at 1.0.
											mesvec3.x=mesvec3.y=(zdexStep1<10)?1f:((zdexStep1-10)*0.02f+1f);
											droBase[7].transform.localScale=mesvec3;
											vx=-GameSub.calVero(-1.25f,0.25f,(float)zdexStep1);
											droBase[7].transform.rotation=Quaternion.Euler(0f,0f,vx);
											overObjectPos(droBase[7],6,
											320.0f-GameSub.calVero(0.0f,2.0f,(float)(zdexStep1-10)),
											508.0f+tray,								0.0f									);
											mesvec3.z=1f;
											// The speech container grows from 1-(29-10)·0.05 =
											// 0.05 to 1.0 at step 10, moving in from an offset of
											// (step-10)·30 to the right and (step-10)·5 down. Step
											// 20, for example, is offset by 300 and 50.
											mesvec3.x=mesvec3.y=(zdexStep1<10)?1f:(1f-(zdexStep1-10)*0.05f);
											droBase[8].transform.localScale=mesvec3;
											vx=	GameSub.calVero(-1.5f,0.5f,(float)zdexStep1,60f);
											droBase[8].transform.rotation=Quaternion.Euler(0f,0f,-vx);
											overObjectPos(droBase[8],6,
														320.0f+	((zdexStep1<10)?0.0f:((zdexStep1-10)*30.0f)),
														508.0f+	((zdexStep1<10)?0.0f:((zdexStep1-10)*5.0f)),	0.0f									);
											overObjectPos(droBase[6],2,
														  0.0f,
														  GameSub.calVero(-4.0f,1.0f,(float)zdexStep1)+GAMESC_SIZEY-34.0f+tray,	0.0f									);
											}
										// The sensei on slot 5 stays hidden until zdexStep2 drops
										// below 20. From then on, its container on slot 9 swings.
										if(zdexStep2>0){
											if(--zdexStep2<20){
												droBase[5].SetActive(true);
												vx=GameSub.calVero(-2.0f,0.7f,(float)zdexStep2);
												droBase[9].transform.rotation=Quaternion.Euler(0f,0f,vx);
												}		}
									// The containers can only be removed after both counters reach
									// 0.
									if(zdexStep1>0 || zdexStep2>0)	break;
									// Slots 3 to 5 are moved out from under the containers first,
									// so removing slots 7 to 9 leaves the speech bubble, name tag
									// and sensei in place.
									droBase[5].transform.parent=macame.transform;
									droBase[4].transform.parent=macame.transform;
									droBase[3].transform.parent=macame.transform;
									killDroid(droBase,7,3);
									for(rx=0 ; rx<35 ; ++rx){
										if(kitchko(rx))	setOyakoDroid(null,0,droBase,10+rx);
																					}
									menuDance[0]=0;
									zdexStep1=0;
									// zdexStep1 and zdexStep2 now act as the sensei's idle timer
									// used in phase 256. The first wait is 120 plus
									// makeRandomInt(300) frames.
									zdexStep2=	makeRandomInt(300)
												+120;
									goto case 96;
			// Phase 96 decides what comes first after entering the menu.
			case 96:					actionTopUnder(false,false);
										playBGM(BGM_SELECT,0);
										// A gamePhase of 256 or more means the player has come
										// back from a game. In the tutorial, phase 1280 clears the
										// game record after a message. Otherwise gamePhase drops
										// to 32.
										if(gamePhase>=256){
											bakePhase=4;
											if(tutoPhase>0){
												TutorialFix.setTopMenuTutoMes(null,18,128,droBase,5,true);
												AW_PHASE[ix]=1280;
												break;		}
											gamePhase=32;
											goto case 128;		}
										bakePhase=0;
										// A tutoPhase between 1 and 127 goes to name registration
										// at 1568, and exactly 128 shows tutorial message 1. A
										// tutoPhase above 128 leaves AW_PHASE unchanged.
										if(tutoPhase>0){
											TMFirst=-1;
											if(tutoPhase<128){
												TutorialFix.setTopMenuTutoMes(null,0,128,droBase,5,true);
												AW_PHASE[ix]=1568;
												break;		}
											if(tutoPhase==128){
												TutorialFix.setTopMenuTutoMes(null,1,-1,droBase,5,true);
												AW_PHASE[ix]=PHP_TM_TUTO;
												}
											break;
											}
										goto case 128;
			// Phase 128 picks the sensei's greeting, and only one of these branches runs per pass.
			case 128:					actionTopUnder(false,false);
										safeMemory(500);
										bakePhase=0;
										if(tutoPhase>0){
											TMFirst=-1;
											talkSensei("さあ、用意はいいかしら？",2);
											}
										else{
										// A gacha ticket pays out 300 gold (message 41) unless
										// gold is at the limit (140) or already at least
										// getVersion[25] (46). Either way the ticket is used up
										// and REC_GACHASER counts it.
										if(TMFirst==0 || gticket>0){
											if(gticket>0){
												if(limitGold()){
													TutorialFix.setTopMenuTutoMes(null,140,-1,droBase,5,false);
													}
												else if(decoInt(recordData[REC_GOLD])>=getVersion[25]){
													TutorialFix.setTopMenuTutoMes(null,46,-1,droBase,5,false);
													}
												else{
													TutorialFix.setTopMenuTutoMes(null,41,-1,droBase,5,false);
													getGold(300);
													}
												gticket=0;
												recordData[REC_GACHASER]++;
												}else if(limitGold()){
													TutorialFix.setTopMenuTutoMes(null,140,-1,droBase,5,false);
													}else{
													mesBuffer=new string[1] {"おかえりなさい。"};
													TutorialFix.setTopMenuTutoMes(mesBuffer,0,-1,droBase,5,false);
													}
											// TMFirst goes from 0 to 1 here, and the next greeting
											// shows message 58 once and sets TMFirst to -1.
											if(TMFirst==0)	TMFirst=1;
											OscHelper.saveRecord(false);
											AW_PHASE[ix]=PHP_TM_TUTO;
											break;		}
										// Because the branch returns through PHP_TM_TUTO, each
										// greeting, hint or ticket message ends back at phase 128
										// for the next check.
										if(TMFirst==1){
											TutorialFix.setTopMenuTutoMes(null,58,-1,droBase,5,true);
											TMFirst=-1;
											AW_PHASE[ix]=PHP_TM_TUTO;
											break;		}
										// This hint is shown once, when zukanData[8][0] reaches
										// 30. Phase 340 sets bit 4096 so it does not repeat.
										if((recordData[REC_HINTBIT]&4096)==0
										&&(zukanData[8][0]>=30)){
											mconSet(0,2);
											intLocal[0]=2;
											goto case 336;		}
										// This one-time hint sets bit 2097152 itself, switches to
										// category 4 and shows the default hint message.
										if((recordData[2]&1048576)!=0
										&&(recordData[2]&2097152)==0){
											recordData[2]|=2097152;
											mconSet(0,4);
											intLocal[0]=3;
											goto case 336;		}
										talkSensei("さあ、なにをするのかしら？",2);
										if(noTouch||skeyTrans){
											noTouch=false;
											skeyTrans=false;
											OscHelper.skeyRenew();		}
										}
										AW_COUNT1[ix]=60;
										menuDance[0]=0;
										AW_PHASE[ix]=256;
										break;
			// Phase 256 is the idle menu. Pending store purchases are handled first, and a
			// completed item goes through phases 272 to 278.
			case 256:					actionTopUnder(false,true);
										rx=0;
										if(Store.Instance.lagBuy())	rx++;
										if((outItem=OscHelper.checkSibPhase(20))>=0){
											OscHelper.saveKakin();
											AW_PHASE[ix]=272;
											break;		}
										if(rx>0)	OscHelper.saveKakin();
										// Outside the tutorial, every 1800 frames the icon shading
										// is refreshed and the checkYoga hint is rechecked. Bits
										// 16384 and 32768 (49152 together) record that the hint
										// was shown, so the message only appears when availability
										// changes.
										if(tutoPhase==0){
											if(++countCheck>1800){
												countCheck=0;
												shadowModeIcon(false);
												if(checkYoga()){
													if((recordData[REC_HINTBIT]&16384)==0){
														intLocal[0]=0;
														goto case 340;		}
													}
												else if((recordData[REC_HINTBIT]&49152)!=0){
													intLocal[0]=1;
													goto case 340;		}
												}		}
										// Once the sensei's text is finished, the idle timer
										// counts down. At zero, a 60-frame mouth animation starts
										// that switches frames every 15 frames, and afterwards a
										// new random wait begins. While text is still running,
										// drawTalk advances it and the timer restarts.
										if(checkSlideText()){
											if(zdexStep1==0){
												if(--zdexStep2<=0){
													zdexStep1++;
													zdexStep2=0;
													}		}
											else if(zdexStep1==1){
												animeSelXY((zdexStep2%30<15)?1:2,droBase,5,GameSub.ANITBL_SENSEI);
												if(++zdexStep2>=60){
													zdexStep1=0;
													zdexStep2=makeRandomInt(300)+120;
													animeSelXY(0,droBase,5,GameSub.ANITBL_SENSEI);
													}		}		}
										else{
											zdexStep1=0;
											zdexStep2=makeRandomInt(300)+120;
											drawTalk(TAP_UP,droBase,5,GameSub.ANITBL_SENSEI);
											}
										// A touch starts one of three things: a tap on a category
										// tab other than the current one switches to it, the left
										// area selects the previous category and the right area
										// the next one. menuDance[9] makes the matching arrow
										// flash.
										if(TAP_TON){
											for(rx=0 ; rx<7 ; ++rx){
												// Tabs are 100×110 boxes spaced 82 apart. The
												// tutorial allows only tabs 0 and 6, and tab 2 needs
												// zukanData[8][0] of at least 30, matching the rules
												// in shadowModeIcon.
												if(rx!=CUB[CUB_KITCH] && OscHelper.touchArea(BCA_RY_ST+rx*82f-50f,518f+tray,100f,110f)){
													if(tutoPhase>0 && rx!=0 && rx!=6){
														clearSlideText();
														TutorialFix.setTopMenuTutoMes(null,105,-1,droBase,5,true);
														AW_PHASE[ix]=PHP_TM_TUTO;
														return;		}
													if(rx==2 && zukanData[8][0]<30){
														clearSlideText();
														TutorialFix.setTopMenuTutoMes(null,134,-1,droBase,5,true);
														AW_PHASE[ix]=PHP_TM_TUTO;
														return;		}
													mconSet(0,rx);
													break;
													}		}
											if(OscHelper.touchArea(0f,665f+tray,100f,240f)){
												menuDance[9]=256;
												mconSet(1,-1);
												}
											else if(OscHelper.touchArea(540f,665f+tray,100f,240f)){
												menuDance[9]=1280;
												mconSet(-1,-1);
												}		}
										// An icon fires only on a release over the icon already
										// selected (menuDance[6] equal to 256+rx) and only when
										// the icons are not sliding. rx carries the icon index
										// into phase 268.
										if(menuDance[1]==0 && TAP_UP){
											for(rx=0 ; rx<kicovol ; ++rx){
												if(OscHelper.touchArea(320f+menuXPos+TBL_KINOU_ICON[kicosel][rx*7]-TBL_KINOU_ICON[kicosel][rx*7+5]/2,
																	790f+tray-TBL_KINOU_ICON[kicosel][rx*7+6]/2,
																	TBL_KINOU_ICON[kicosel][rx*7+5],
																	TBL_KINOU_ICON[kicosel][rx*7+6])){
													if(menuDance[6]>0 && (menuDance[6]&255)==rx)	goto case 268;
													break;
													}		}		}
										break;
			// Phase 268 dispatches by category and then by icon index rx.
			case 268:					switch(CUB[CUB_KITCH]){
										default:
										break;
										// In the tutorial this icon starts the game through phase
										// 512. Otherwise the fairy book opens through phase 1024.
										case 0:
													playSE(9,0,-1);
													if(tutoPhase!=0){
														AW_PHASE[ix]=512;
														break;				}
													setFade(129,512,0,-1);
													noTouch=true;
													AW_PHASE[ix]=1024;
													break;
										// Icon 0 opens another scene, possibly after the review
										// prompt at phase 304. Icon 1 is the part-time job.
										case 1:
													playSE(9,0,-1);
													if(rx==0){
														// The review prompt appears only when getVersion[22]
														// is at least 100, the player has not reviewed this
														// prompt version, gold is under the limit, and the
														// tutorial bit 262144 is set.
														if(getVersion[22]>=100 && recordData[REC_REVIEW_VER]<getVersion[22] && !limitGold() && (recordData[2]&262144)!=0){
															AW_PHASE[ix]=304;
															break;		}
														pushProc(BASE_CLEAR|TOP_MENU);
														pushProc(0x10002A00);
														setFade(129,256,0,-1);
														AW_PHASE[ix]=352;
														break;			}
													// The job is refused when gold is at or above
													// getVersion[25], and also when checkArubaito(185)
													// fails. Both refusals end at the tutorial-message
													// wait.
													shadowModeIcon(false);
													if(decoInt(recordData[REC_GOLD])>=getVersion[25]){
														mesBuffer=new string[2] {"あら、あなたはGOLDをけっこう\nもってるじゃない。","アルバイトできるのはGOLDを\nあまりもっていない時だけなのよ。"};
														clearSlideText();
														TutorialFix.setTopMenuTutoMes(mesBuffer,0,-1,droBase,5,false);
														AW_PHASE[ix]=PHP_TM_TUTO;
														break;			}
													if(!checkArubaito(185)){
														mesBuffer=new string[1] {"アルバイトは続けてできないの。\n少し時間をあけてね。"};
														clearSlideText();
														TutorialFix.setTopMenuTutoMes(mesBuffer,0,-1,droBase,5,false);
														AW_PHASE[ix]=PHP_TM_TUTO;
														break;		}
													initMutSel(string.Empty,300,2);
													AW_PHASE[ix]=386;
													break;
										// Icon 0 opens the lobby and icon 1 the versus lobby. Both
										// return to TOP_MENU afterwards.
										case 2:
													playSE(9,0,-1);
													if(rx==0){
														pushProc(BASE_CLEAR|TOP_MENU);
														pushProc(BASE_CLEAR|LOBBY_MAIN);
														}
													else{
														pushProc(BASE_CLEAR|TOP_MENU);
														pushProc(BASE_CLEAR|LOBBY_VSBAT);
														}
													setFade(129,256,0,-1);
													AW_PHASE[ix]=352;
													break;
										// Bit 4 of CUB[CUB_GACHA] records which gacha icon was
										// used. Icon 1 needs checkYoga. Phase 368 waits for the
										// data update and then fades to the gacha shop at 800.
										case 3:
													if(rx==1 && !checkYoga()){
														clearSlideText();
														playSE(9,0,-1);
														TutorialFix.setTopMenuTutoMes(null,132,-1,droBase,5,true);
														AW_PHASE[ix]=PHP_TM_TUTO;
														break;			}
													if(rx==0)	CUB[CUB_GACHA]&=~4;
													else		CUB[CUB_GACHA]|= 4;
													playSE(9,0,-1);
													holdVersion[6]=0;
													holdVersion[7]=0;
													holdVersion[18]=0;
													OscHelper.initDataUpdate("000000670000000000I0");
													AW_PHASE[ix]=368;
													break;
										// Icon 0 runs sequence 6 at phase 320, and icon 1 fades to
										// TAKIRO_MAIN at phase 296.
										case 4:
														playSE(9,0,-1);
														if(rx==0){
															playSE(9,0,-1);
															AW_PHASE[ix]=320;
															break;			}
														playSE(9,0,-1);
														setFade(129,512,0,-1);
														AW_PHASE[ix]=296;
													break;
										// The three icons fade to the shop (768), the gold shop
										// (784) or storage (832). Phase 769 brings the menu back
										// afterwards.
										case 5:
														if(rx==0){
															playSE(9,0,-1);
															setFade(129,256,0,-1);
															AW_PHASE[ix]=768;
															break;			}
														if(rx==1){
															playSE(9,0,-1);
															setFade(129,256,0,-1);
															AW_PHASE[ix]=PHP_TM_GOLD;
															break;			}
														playSE(9,0,-1);
														setFade(129,256,0,-1);
														AW_PHASE[ix]=PHP_TM_REFRI;
													break;
										// Icon 2 opens a selection at phase 384, icon 1 the
										// save-and-return-to-title flow, and icon 0 fades to the
										// settings at phase 288.
										case 6:
														if(rx==2){
															initMutSel(string.Empty,0,2);
															AW_PHASE[ix]=384;
															break;			}
														if(rx==1){
															playSE(9,0,-1);
															AW_PHASE[ix]=PHP_TM_MENU;
															break;			}
														playSE(9,0,-1);
														setFade(129,512,0,-1);
														AW_PHASE[ix]=288;
													break;
										}
										break;
			// Each sitBuffer entry is 10 ints long. Slot 2 holds the item and slot 4 a value sent
			// to the server along with it.
			case 272:				sndBuffer[0]=sitBuffer[outItem*10+2];
									sndBuffer[1]=1;
									sndBuffer[2]=sitBuffer[outItem*10+4];
									makeComuSeq(21);
									AW_PHASE[ix]=274;
									break;
			// On failure the pending entry is deleted and the menu resumes. On success the entry
			// is marked and saved before the inventory is checked.
			case 274:				if(coseqAct>0)	break;
									if(ComuController.comuResult>0){
										sitBuffer[outItem*10]=30;
										OscHelper.saveKakin();
										}
									else{
										OscHelper.delSib(outItem);
										OscHelper.saveKakin();
										AW_PHASE[ix]=256;
										break;
										}
									// With no free space the entry stays pending and the player is
									// told it will arrive later. Otherwise phase 278 moves it into
									// the inventory, redraws the gold and saves.
									rx=checkHaveSpace(sitBuffer[outItem*10+2]);
									if(rx<=0){
										mesBuffer=new string[2] {"",
										"確認"};
										mesBuffer[0]=getItemName(sndBuffer[0])+"を\n購入できましたが持ち物が\nいっぱいです。空きが\nできた時に追加されます。";
										GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
										AW_PHASE[ix]=276;
										break;
										}
									mesBuffer=new string[2] {"",
									"確認"};
									mesBuffer[0]=getItemName(sndBuffer[0])+"を\n購入できました。";
									GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
									AW_PHASE[ix]=278;
									break;
			case 276:				if(dipaAct>0)	break;
									AW_PHASE[ix]=256;
									break;
			case 278:				if(dipaAct>0)	break;
									OscHelper.transSit(outItem);
									drawMoneyTop();
									OscHelper.saveRecord(true);
									AW_PHASE[ix]=256;
									break;
			case 288:				actionTopUnder(false,false);
									if(!checkFade(true))	break;
									pushProc(ACT_DELETE|TOP_MENU);
									AW_PHASE[ix]=0;
									nextProcess(SETTEI_MAIN);
									setePhase=0;
									break;
			case 296:				actionTopUnder(false,false);
									if(!checkFade(true))	break;
									pushProc(ACT_DELETE|TOP_MENU);
									AW_PHASE[ix]=0;
									nextProcess(TAKIRO_MAIN);
									setePhase=0;
									break;
			// The review flow runs from phase 304 to 312: a sensei message, then a three-way
			// choice.
			case 304:				TutorialFix.setTutoMesOther((string[])null,55,-1,0.0f,RE_TUMY+tray,1);
									actionTopUnder(false,false);
									AW_PHASE[ix]++;
									break;
			case 305:				if(tutoStop)	break;
									mesBuffer=new string[4] {"レビュー","レビューを書く","書かない","またあとで"};
									GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,768);
									AW_PHASE[ix]++;
									break;
			// "Write" pays REVIEW_GOLDV, records the prompt version and opens the review page at
			// phase 307. "No" records the version so it will not ask again. "Later" records
			// nothing, so the prompt can return.
			case 306:				if(dipaAct>0)	break;
									if(dipaRet==1){
										GameMain.getGold(REVIEW_GOLDV);
										TutorialFix.setTutoMesOther((string[])null,44,-1,0.0f,RE_TUMY+tray,1);
										recordData[REC_REVIEW_VER]=getVersion[22];
										AW_PHASE[ix]=307;
										break;
										}
									if(dipaRet==2){
										recordData[REC_REVIEW_VER]=getVersion[22];
										OscHelper.saveRecord(true);
										}
									TutorialFix.setTutoMesOther((string[])null,56,-1,0.0f,RE_TUMY+tray,1);
									AW_PHASE[ix]=312;
									break;
			// Saved before the page opens. Phase 308 then waits 12 frames before redrawing the
			// gold.
			case 307:				if(tutoStop)	break;
									OscHelper.saveRecord(true);
									Application.OpenURL(GameSub.getReviewAdress());
									AW_COUNT0[ix]=12;
									AW_PHASE[ix]++;
									break;
			case 308:				if(--AW_COUNT0[ix]>0)	break;
									drawMoneyTop();
									goto case 312;
			case 312:				if(tutoStop)	break;
									setFade(129,256,0,-1);
									pushProc(BASE_CLEAR|TOP_MENU);
									pushProc(0x10002A00);
									nextProcess(NEXT_SCENE);
									break;
			case 320:				actionTopUnder(false,false);
									makeComuSeq(6);
									AW_PHASE[ix]++;
									break;
			case 321:				actionTopUnder(false,false);
									if(coseqAct>0)	break;
									if(ComuController.comuResult<0){
										AW_PHASE[ix]=256;
										break;		}
									setFade(129,256,0,-1);
									pushProc(BASE_CLEAR|TOP_MENU);
									pushProc(0x10002400);
									nextProcess(NEXT_SCENE_S);
									break;
			// Hints wait until the icon slide has ended before the sensei speaks.
			case 336:				AW_PHASE[ix]=337;
									goto case 337;
			case 337:				actionTopUnder(false,false);
									if(menuDance[1]!=0)	break;
									goto case 340;
			// intLocal[0] picks the hint: 0 sets the checkYoga hint bits, 1 clears them, 2 marks
			// the one-time hint from phase 128, and any other value shows message 121.
			case 340:				clearSlideText();
									switch(intLocal[0]){
									default:	TutorialFix.setTopMenuTutoMes(null,121,-1,droBase,5,false);		break;
									case 0:		recordData[REC_HINTBIT]|= 49152;
												TutorialFix.setTopMenuTutoMes(null,130,-1,droBase,5,true);		break;
									case 1:		recordData[REC_HINTBIT]&=~49152;
												TutorialFix.setTopMenuTutoMes(null,131,-1,droBase,5,true);		break;
									case 2:		recordData[REC_HINTBIT]|=4096;
												TutorialFix.setTopMenuTutoMes(null,135,-1,droBase,5,false);		break;
									}
									AW_PHASE[ix]=PHP_TM_TUTO;
									break;
			case 352:				actionTopUnder(false,false);
									if(!checkFade(true))	break;
									nextProcess(NEXT_SCENE_S);
									break;
			case 368:				actionTopUnder(false,false);
									if(OscHelper.moveDataUpdate())	break;
									setFade(129,256,0,-1);
									AW_PHASE[ix]=800;
									break;
			case 384:
			case 386:				actionTopUnder(false,false);
									if(dipaAct>0)	break;
									shadowModeIcon(false);
									// The job choice (phase 386) with an answer below 4 waits 60
									// frames and then shows the 300 GOLD dialog. Phase 384 then
									// waits for that dialog and ends at the tutorial-message wait.
									if(ph==386 && dipaRet<4){
										AW_COUNT0[ix]=60;
										AW_PHASE[ix]=388;
										break;		}
									AW_PHASE[ix]=PHP_TM_TUTO;
									break;
			case 388:				actionTopUnder(false,false);
									if(--AW_COUNT0[ix]>0)	break;
									makePlaneDialog("\n\n\n\n300GOLDを\n\u3000受け取りました！\u3000",320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,-1,0,0x900);
									driveAct(dipaAct);
									GameMain.drawItemIcon(16,0f,-40f,-4f,100f,100f,0xC08A,AW_DROID[dipaAct][1],AW_DROID[dipaAct],13);
									AW_PHASE[ix]=384;
									break;
			case 400:				actionTopUnder(false,false);
									if(dipaAct>0)	break;
									shadowModeIcon(false);
									AW_PHASE[ix]=256;
									break;
			// Tutorial start: the sensei talks for 90 frames, and then tutoPhase becomes 256 and
			// the game scene opens.
			case 512:				talkSensei("では、始めましょうか。",2);
									AW_COUNT0[ix]=90;
									noTouch=true;
									AW_PHASE[ix]=513;
									goto case 513;
			case 513:				actionTopUnder(false,false);
									drawTalk(TAP_UP,droBase,5,GameSub.ANITBL_SENSEI);
									actionTopUnder(false,false);
									if(--AW_COUNT0[ix]==0){
										setFade(129,256,0,-1);
										tutoPhase=256;
										recordData[25]=0;
										pushProc(BASE_CLEAR|GAME_MAIN);
										nextProcess(GAME_ESCAPE_S);
										break;			}
										break;
			// The four shop phases share one path, and ph picks the shop. Phase 769 waits while
			// shopBusy is 256 or more, then reloads the top assets and re-enters at 64.
			case 768:
			case 784:
			case 800:
			case 832:				actionTopUnder(false,false);
									drawTalk(TAP_UP,droBase,5,GameSub.ANITBL_SENSEI);
									if(!checkFade(true))	break;
									seniFix(false,true,true);
									AW_PHASE[ix]=769;
									bootShop((ph==768)?SHOP_MAIN:((ph==784)?GSHOP_MAIN:((ph==800)?GACHA_MAIN:REFRI_MAIN)),0);
									break;
			case 769:				if(shopBusy>=256)	break;
									safeMemory(500);
									filoSetArray(RLT_TOP);
									OscHelper.makePipe();
									AW_PHASE[ix]=64;
									break;
			// After the fade, the fairy book opens. In phase 1025, zukanBusy 2 leaves straight for
			// a game and decrements recordData[8]. Any other result reloads the menu.
			case 1024:				actionTopUnder(false,false);
									if(!checkFade(true))	break;
									skeyReset();
									seniFix(false,true,false);
									Character.renewAllChara();
									Character.bootZukan(CUB[13],0);
									AW_PHASE[ix]++;
									break;
			case 1025:				if(zukanBusy>=256)	break;
									if(zukanBusy==2){
										recordData[8]--;
										pushProc(BASE_CLEAR|GAME_MAIN);
										nextProcess(GAME_ESCAPE);
										break;
										}
									safeMemory(500);
									filoSetArray(RLT_TOP);
									OscHelper.makePipe();
									AW_PHASE[ix]=64;
									break;
			// The save-and-return confirmation also warns that an ad may play.
			case 1792:				mesBuffer=new string[4] {"保存してタイトルに戻ります。\nよろしいですか？","はい","いいえ",null};
									makePlaneSelect(mesBuffer,320.0f,480.0f,25.0f,32.0f,32.0f,40.0f,0,0x1102);
									driveAct(dipaAct);
									ExGraph.drawText("動画広告が流れることがあります。\nあらかじめご了承ください。",0.0f,66f,-4f,
												 0xC002,24f,24f,28f,DIMO_COLOR,
												 AW_DROID[dipaAct][1],AW_DROID[dipaAct],13);
									AW_PHASE[ix]=1796;
									break;
			// On "yes", the quit time is stored in recordData[13] and the log is sent when
			// enabled. Then sequence 23 sends the decoded REC_KHAPPY value.
			case 1796:				actionTopUnder(false,false);
									if(dipaAct>0)	break;
									if(dipaRet!=1){
										AW_PHASE[ix]=256;
										break;		}
									OscHelper.readyInste();
									recordData[13]=GameSub.getNowMin();
									if(recordData[REC_UGVOLM]>0){
										createKlogSend(true);
										makeComuSeq(38);
										AW_PHASE[ix]=1808;
										break;		}
									goto case 1812;
			case 1808:				actionTopUnder(false,false);
									if(coseqAct>0)	break;
									if(ComuController.comuResult>0){
										closeKlog(true);
										}
									goto case 1812;
			case 1812:				sndBuffer[0]=decoInt(recordData[REC_KHAPPY]);
									makeComuSeq(23);
									AW_PHASE[ix]=1816;
									break;
			case 1816:				actionTopUnder(false,false);
									if(coseqAct>0)	break;
									// A failure resets recordData[13] and keeps REC_KHAPPY. A
									// success zeroes REC_KHAPPY. The record is saved in both
									// cases.
									if(ComuController.comuResult<0)	recordData[13]=0;
									else					recordData[REC_KHAPPY]=encoInt(0);
									OscHelper.saveRecord(true);
									if(ComuController.comuResult<0){
										mesBuffer=new string[2] {"保存に失敗しました","確認"};
										GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
										AW_PHASE[ix]=1856;
										break;
										}
									setFade(129,256,0,-1);
									AW_PHASE[ix]=1824;
									break;
			// After the fade the music is stopped and sound is muted before the ad phase.
			case 1824:				if(!checkFade(false))	break;
									playBGM(-1,0);
									cutGameSound(true);
									AW_COUNT0[ix]=36;
									AW_PHASE[ix]=1826;
									break;
			// After 36 frames, a con_movieResult of 0 waits and 2 skips the ad. Otherwise a ready
			// interstitial is started.
			case 1826:				if(--AW_COUNT0[ix]>0)	break;
									if(con_movieResult==0)	break;
									if(con_movieResult==2)	goto case 1840;
									if(Zensatra.Ad.AdManager.instance.IsReadyInterstitial()){
										OscHelper.startInste();
										AW_PHASE[ix]=1828;
										break;	 }
									// The counter keeps going negative, so a not-ready ad is
									// waited for until the counter reaches -180: 216 frames from
									// entering this phase.
									if(AW_COUNT0[ix]>-180)	break;
									goto case 1840;
			// Waits while con_movieResult is 0, then 48 more frames before the sound is restored
			// and the title opens through TITLE_MAIN_A.
			case 1828:				if(con_movieResult==0)	break;
									AW_COUNT0[ix]=48;
									AW_PHASE[ix]=1834;
									break;
			case 1834:				if(--AW_COUNT0[ix]>0)	break;
									OscHelper.addCompBGM();
									resetSound();
									goto case 1840;
			case 1840:				pushProc(BASE_CLEAR|TITLE_MAIN_A);
									nextProcess(GAME_ESCAPE_S);
									break;
			case 1856:				if(dipaAct>0)	break;
									AW_PHASE[ix]=256;
									break;
			// Reached after a game in the tutorial. Once the message ends, the game record is
			// cleared and the greeting logic runs again.
			case 1280:				actionTopUnder(false,false);
										if(tutoStop)	break;
										gamePhase=32;
										recordData[REC_TEPS]=0;
										OscHelper.saveRecord(true);
										AW_PHASE[ix]=128;
										break;
			// The wait shared by all sensei messages (PHP_TM_TUTO) holds for one frame, then waits
			// for tutoStop, redraws the gold and re-enters the greeting at phase 128.
			case 1536:				actionTopUnder(false,false);
									AW_PHASE[ix]++;
									break;
			case 1537:				actionTopUnder(false,false);
									if(tutoStop)	break;
									drawMoneyTop();
									goto case 128;
			case 1568:				actionTopUnder(false,false);
									if(tutoStop)	break;
									goto case 1570;
			// Name registration loops back here on every cancel or rejected entry. The second
			// field asked for picks one of three entries in STB_SEX_NAME.
			case 1570:				mesBuffer=new string[2] {"あなたの名前を入れてください。\n(最大8文字)\n\nこの名前は全国ランキングに\n表示されます。ご注意ください。","確認"};
									makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
									dipaRet=1;
									AW_PHASE[ix]=1571;
									break;
			case 1571:				if(dipaAct>0)	break;
									if(dipaRet!=1){
										goto case 1570;
										}
									initKeyIn(userName);
									AW_PHASE[ix]=1572;
									break;
			case 1572:				if((rx=moveKeyIn())==0)	break;
									if(rx<0){
										goto case 1570;
										}
									// The same 1-to-8 length check and character check as in title
									// restore phase 802.
									if(intext.Length<1||intext.Length>8){
										mesBuffer=new string[3] {"1～8文字で入力してください。\n再入力しますか？","はい","いいえ"};
										GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
										AW_PHASE[ix]=1571;
										break;
										}
									ExGraph.getSizeString(intext,32.0f,32.0f,40.0f,null);
									if((mojiError)||(mojiCommand)||(mesvec2.y>32.0f)||(mesvec2.x==0.0f)){
										mesBuffer=new string[3] {"使えない文字が混じっています。\n再入力しますか？","はい","いいえ"};
										GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
										AW_PHASE[ix]=1571;
										break;
										}
									userName=intext;
									mesBuffer=new string[4] {"あなたの性別は？","男性","女性","ひみつ"};
									makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,257);
									AW_PHASE[ix]=1584;
									break;
			// dipaRet is 1 to 3, so intLocal[0] ranges from 0 to 2 and indexes STB_SEX_NAME.
			case 1584:				if(dipaAct>0)	break;
									intLocal[0]=dipaRet-1;
									mesBuffer=new string[3] {"",
															"はい","いいえ"};
									mesBuffer[0]="名前："+userName;
									mesBuffer[0]+="\n(性別："+GameSub.STB_SEX_NAME[intLocal[0]]+")\n\nこれでいいですか？";
									makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,257);
									AW_PHASE[ix]=1586;
									break;
			// Answer 2 ("no") starts over. Otherwise name and sex are written into the record
			// before sequence 42 registers them.
			case 1586:				if(dipaAct>0)	break;
									if(dipaRet==2)	goto case 1570;
									GameSub.storeName(userName,recordData,REC_NAME,USERNAME_AREA);
									recordData[REC_SEX]=intLocal[0];
									makeComuSeq(42);
									AW_PHASE[ix]=1594;
									break;
			// -22 means the name was refused. Any other failure gets the generic message, and both
			// return to the name prompt.
			case 1594:				if(coseqAct>0)	break;
									if(ComuController.comuResult<0){
										mesBuffer=new string[2] {"",
										"確認"};
										if(ComuController.comuResult==-22){
											mesBuffer[0]="その名前は使えません。\n申し訳ありませんが、他の名前に\n変えてください。";	}
										else{
											mesBuffer[0]="登録に失敗しました。";	}
										GameMain.makePlaneSelect(mesBuffer,320.0f,480.0f,20.0f,32.0f,32.0f,40.0f,0,256);
										AW_PHASE[ix]=1608;
										break;
										}
									goto case 1600;
			// After registration, sequences 39 and 40 run in order.
			case 1600:				makeComuSeq(39);
									AW_PHASE[ix]=1601;
									break;
			case 1601:				if(coseqAct>0)	break;
									makeComuSeq(40);
									AW_PHASE[ix]=1602;
									break;
			// The new userID and tutoPhase 128 are written into the record and saved before the
			// sensei's welcome lines start.
			case 1602:				if(coseqAct>0)	break;
									skeyTrans=false;
									OscHelper.skeyRenew();
									recordData[REC_USERID]=userID;
									recordData[REC_TUTO]=tutoPhase=128;
									OscHelper.saveRecord(false);
									mesBuffer=new string[3] {"「"+userName+"」というのね。",
															 "cmd:fcs",
															 "ではさっそくだけど、おいしい\nたこやきのつくり方を伝授するわ。"};
									TutorialFix.setTopMenuTutoMes(mesBuffer,0,-1,droBase,5,true);
									AW_PHASE[ix]=PHP_TM_TUTO;
									break;
			case 1608:				if(dipaAct>0)	break;
									goto case 1570;
			}		}
	}

	//**********************************************
	// タイトルとトップメニューの部品
	//**********************************************
	public const int PHP_TM_GOLD	= 784;		// 復活コード入力／Gショップへ
	/// <summary>
	/// These phase numbers are used in both the title and the top-menu switch, and each switch
	/// gives them its own meaning.
	/// </summary>
	public const int PHP_TM_REFRI	= 832;		// 時刻取り直し／倉庫へ
	public const int PHP_TM_TUTO	= 1536;		// 先生の話の終わりを待つ
	public const int PHP_TM_MENU	= 1792;		// 保存してタイトルへ
	// 読み込み表: 種類<<28 | スロット<<12 | 表番号（MainController.fileLoad）
	public int[] RLT_INIT	= {LOAD_TABLE,BASE_SOUND,LOAD_IMAGE|(4<<12)|REM_TFONT,LOAD_IMAGE|(5<<12)|REM_YCOMMON,
								LOAD_IMAGE|(6<<20)|(2<<12)|REM_YCOMMON,LOAD_IMAGE|(1<<12)|REM_YCOM2};
	/// <summary>
	/// Loaded once at boot, together with the title assets.
	/// </summary>
	public int[] RLT_INIT2	= {LOAD_IMAGE|(3<<12)|REM_OCOVER,LOAD_IMAGE|(6<<12)|REM_SENSEI};
	// 場面の素材（MAB_GAME から上）は画面を出るたびに捨てられるので、タイトルに戻るたびに読み直す
	public int[] RLT_TITLE	= {BASE_SOUND,LOAD_IMAGE|(18<<12)|REM_TITLE1,LOAD_IMAGE|(23<<12)|REM_TITLE2,LOAD_IMAGE|(7<<12)|REM_TENIN,
								LOAD_IMAGE|(8<<12)|REM_GUZAI,LOAD_IMAGE|(9<<12)|REM_ITICON,LOAD_IMAGE|(22<<12)|REM_KAGE,
								LOAD_IMAGE|(10<<12)|REM_CORO1,LOAD_IMAGE|(11<<12)|REM_CORO1_2,LOAD_IMAGE|(12<<12)|REM_CORO2,
								LOAD_IMAGE|(13<<12)|REM_CORO2_2,LOAD_IMAGE|(14<<12)|REM_CORO3,LOAD_IMAGE|(15<<12)|REM_CORO3_2,
								LOAD_IMAGE|(2<<20)|(16<<12)|REM_CORO1,LOAD_IMAGE|(2<<20)|(17<<12)|REM_CORO1_2};
	/// <summary>
	/// Loaded again on every entry to the top menu, including returns from the shops and the fairy
	/// book.
	/// </summary>
	public int[] RLT_TOP	= {LOAD_IMAGE|(18<<12)|REM_KITCH1,LOAD_IMAGE|(19<<12)|REM_KITCH2,LOAD_IMAGE|(6<<12)|REM_SENSEI,LOAD_IMAGE|(9<<12)|REM_ITICON};
	/// <summary>
	/// Screen x,y pairs for the three title soft keys: Start at 320,780 and two smaller keys at
	/// 170,890 and 470,890. setTitleKey shifts each one down by tray.
	/// </summary>
	private int[] SOFTBL_POS_TITLE = {320,780, 170,890, 470,890};
	/// <summary>
	/// Counts the frames spent waiting for the ranking reply in title phase 512. The slow-network
	/// notice appears at 180.
	/// </summary>
	public int co_Wait;
	/// <summary>
	/// kicosel is the current category (0 to 6). kicovol is its icon count, the table row length
	/// divided by 7, which makes 1, 2, 2, 2, 2, 3 and 3.
	/// </summary>
	public int kicosel, kicovol;
	// 機能アイコン: 分類ごとに 1個7つ（中心からのx, u, v, 元の幅, 高さ, 表示の幅, 高さ）。絵は matbox[18]
	public float[][] TBL_KINOU_ICON = {
		new float[]{   0f,   0f, 80f,128f,128f,120f,120f},
		new float[]{ -80f, 128f, 80f,128f,128f,110f,110f,  80f, 256f, 80f,128f,128f,110f,110f},
		new float[]{ -80f, 256f,208f,128f,128f,110f,110f,  80f, 384f,208f,128f,128f,110f,110f},
		new float[]{ -80f, 384f, 80f,128f,128f,110f,110f,  80f, 128f,208f,128f,128f,110f,110f},
		new float[]{ -80f, 512f,208f,128f,128f,110f,110f,  80f, 640f,208f,128f,128f,110f,110f},
		new float[]{-140f, 640f, 80f,128f,128f,110f,110f,   0f,   0f,208f,128f,128f,110f,110f, 140f, 512f, 80f,128f,128f,110f,110f},
		new float[]{-140f, 768f, 80f,128f,128f,110f,110f,   0f, 768f,208f,128f,128f,110f,110f, 140f, 896f,208f,128f,128f,110f,110f}
	};

	// cover.txt は1行に「開始日時,妖精番号」（例: 2000/01/01 00:00,-1）。その日時からタイトルに
	// 出す妖精で、-1 は持っている妖精から選ぶ。coverList に開始分と番号の組で入れる。
	public bool loadCover(string name){
		// The file is read from dataPath, where boot phase 20 expects the download to have saved
		// it.
		string fn=dataPath+"/"+name;
		if(!System.IO.File.Exists(fn))	return false;
		System.Collections.Generic.List<int> cl=new System.Collections.Generic.List<int>();
		foreach(string li in System.IO.File.ReadAllLines(fn)){
			// Blank lines are skipped. Every other line must have exactly two fields, a time of 0
			// or more, and a number from -1 to ZUKAN_VOLM-1.
			if(li.Trim().Length==0)	continue;
			string[] f=li.Split(',');
			int t=GameSub.convTime(f[0],0), n=0;
			// A single bad line rejects the whole file and leaves coverList as it was, and boot
			// treats that as a communication failure.
			if(f.Length!=2||t<0||!int.TryParse(f[1].Trim(),out n)||n<-1||n>=ZUKAN_VOLM)	return false;
			cl.Add(t);	cl.Add(n);
		}
		// A file with no usable lines is also a failure, so coverList always has at least one pair
		// once this returns true.
		if(cl.Count==0)	return false;
		coverList=cl.ToArray();
		return true;
	}

	// 持っている妖精のk番目（kが負なら持っている数）
	private int ownFairy(int k){
		// The count n goes up only when an owned fairy is found. Post-increment compares before
		// counting, so with owned fairies 3, 7 and 9, k=1 returns 7. A negative k never matches
		// and returns the count, 3 here.
		int n=0;
		for(int c=0 ; c<ZUKAN_VOLM ; c++)	if(zukanData[c][0]>=ZENA_DONE && n++==k)	return c;
		return (k<0)?n:-1;
	}

	public void makeTitleScreen(int ix){
		// n starts at -1, so if no schedule entry has started yet, the random branch is used.
		int i,n=-1,t=GameSub.getNowMin();
		// Every entry whose start has passed overwrites n, so the last one in file order wins.
		// With pairs (100,5),(200,-1), a time of 150 gives 5, and 250 gives -1.
		for(i=0 ; i<coverList.Length ; i+=2)	if(coverList[i]<=t)	n=coverList[i+1];
		// For -1 a random owned fairy is chosen. With no owned fairy, fairy 0 is used.
		if(n<0)	n=((i=ownFairy(-1))>0)?ownFairy(makeRandomInt(i)):0;
		AW_COUNT2[ix]=n;
		killDroid(droBase);
		skeyReset();
		ExGraph.drawZoomImage(matbox[18],320f,480f+tray,1460f,0f,0f,640f,960f,138,640f,960f,macame,droBase,0);
		ExGraph.drawZoomImage(matbox[23],320f,250f+tray,1459f,0f,0f,640f,400f,138,640f,400f,macame,droBase,1);
		// 5: 妖精の台。2: 台の上のたこやき（スタートで妖精のアイコンにかわる）
		ExGraph.drawZoomImage(matbox[23],320f,640f+tray,1459f,0f,400f,200f,70f,138,200f,70f,macame,droBase,5);
		ExGraph.drawZoomImage(matbox[18],0f,-13f,-1f,640f,0f,95f,95f,0x408a,95f,95f,droBase[5],droBase,2);
		ExGraph.drawText("スタートをタッチしてね！",320f,700f+tray,1458f,2,24f,24f,32f,DIMO_COLOR,macame,droBase,6);
	}

	public void setTitleKey(){
		// Title phase 304 tests keys 0 to 2 with checkST.
		skeyReset();
		OscHelper.skeySetVolm(SOFTBL_POS_TITLE,0,-1);
		for(int i=0 ; i<3 ; ++i){
			// Moves each key down by tray, the same offset the title graphics use.
			OscHelper.offsetSkey(i,34,0f,tray,0f);
			skeySet(i,SKEY_TITLE_STA+i);
		}
	}

	// 登場演出つき(sw)は 7:あいさつ札 8:吹き出しの入れ物 9:先生の入れ物 を作り、演出の後にprocが消す
	public void makeTopScreen(bool sw){
		int i;
		// menuDance slots: 0 is a frame counter for the icon bounce, 1 the slide countdown, 6 the
		// selected icon as 256+index (0 means none), and 9 the arrow flash, where the high byte
		// picks the arrow.
		if(menuDance==null)	menuDance=new int[10];
		fillArray(menuDance,0);
		killDroid(droBase);
		skeyReset();
		ExGraph.drawZoomImage(matbox[19],320f,480f+tray,1460f,0f,0f,640f,960f,138,640f,960f,macame,droBase,0);
		GameObject bo=macame, so=macame;
		// With the entrance, the speech bubble, name tag and sensei become children of containers
		// 8 and 9, so they use local coordinates. Otherwise they sit directly under macame at
		// screen positions.
		if(sw){
			ExGraph.drawZoomImage(matbox[18],320f,508f+tray,1440f,0f,336f,400f,96f,138,400f,96f,macame,droBase,7);
			ExGraph.drawText("おかえりなさい！",0f,0f,-1f,0x4002,36f,36f,40f,0xFFFFFF,droBase[7],droBase,45);
			makeDroid(macame,droBase,8,2);
			coreSet(droBase,8,2);
			setObjectPos(droBase[8],320f,508f+tray,1450f);
			setObjectPos(droBase[9],130f,330f+tray,1450f);
			bo=droBase[8];	so=droBase[9];
			zdexStep1=30;	zdexStep2=40;
		}
		// 3: 吹き出し 4: 先生の名札 5: 先生
		ExGraph.makeFreeWindow(DBOX_FUKI_SQ,sw?100f:420f,sw?-178f:330f+tray,sw?-5f:1445f,420f,160f,sw?0x408a:138,bo,droBase,3);
		// Slot 4 is placed relative to so, so it follows container 9 during the entrance swing.
		ExGraph.drawText("先生",sw?0f:130f,sw?140f:470f+tray,sw?-6f:1444f,sw?0x4002:2,24f,24f,28f,DIMO_COLOR,so,droBase,4);
		ExGraph.drawZoomImage(matbox[6],sw?0f:130f,sw?0f:330f+tray,sw?-4f:1446f,0f,0f,250f,300f,sw?0x408a:138,200f,240f,so,droBase,5);
		// Stays hidden until top-menu phase 80 lets zdexStep2 drop below 20.
		if(sw)	droBase[5].SetActive(false);
		// 6: 下の帯 10..16: 分類のタブ 17..19: 機能アイコン 20,21: 左右の矢印
		ExGraph.drawZoomImage(matbox[19],320f,GAMESC_SIZEY-34f+tray,1448f,0f,960f,640f,68f,138,640f,68f,macame,droBase,6);
		for(i=0 ; i<7 ; ++i){
			ExGraph.drawZoomImage(matbox[18],BCA_RY_ST+i*82f,573f+tray,1447f,TBL_KINOU_ICON[i][1],TBL_KINOU_ICON[i][2],128f,128f,138,84f,84f,macame,droBase,10+i);
		}
		ExGraph.drawZoomImage(matbox[5],50f,785f+tray,1446f,144f,168f,64f,64f,138,64f,64f,macame,droBase,20);
		ExGraph.drawZoomImage(matbox[5],590f,785f+tray,1446f,208f,168f,64f,64f,138,64f,64f,macame,droBase,21);
		// Restores the category from the last visit. Because d is 0, the icons slide in from 320
		// to the right.
		mconSet(0,CUB[CUB_KITCH]);
		menuDance[1]=0;
		menuXPos=0f;
		drawMoneyTop();
	}

	// 機能アイコンと下の帯を動かす。sw1:ゆらさない sw2:押したアイコンを選ぶ
	public void actionTopUnder(bool sw1,bool sw2){
		int i;
		float y;
		// This runs once per frame from nearly every top-menu phase.
		++menuDance[0];
		// The slide lasts 12 frames. The offset shrinks by 0.7 each frame and snaps to 0 on the
		// last one: 640 becomes about 12.7 after 11 frames, then 0.
		if(menuDance[1]>0 && --menuDance[1]==0)	menuXPos=0f;
		else	menuXPos*=0.7f;
		// The flash lasts 12 frames. Starting from 256, the low byte counts 1 to 11, and on the
		// 12th frame the slot is cleared.
		if(menuDance[9]!=0 && (++menuDance[9]&0xFF)>=12)	menuDance[9]=0;
		for(i=0 ; i<2 ; ++i){
			// Arrow 0 flashes for a high byte of 1 (256) and arrow 1 for 5 (1280), matching the
			// values set in phase 256.
			mesvec3.x=mesvec3.y=(menuDance[9]!=0 && (menuDance[9]>>8)==(i==0?1:5))?1.2f:1f;	mesvec3.z=1f;
			if(droBase[20+i]!=null)	droBase[20+i].transform.localScale=mesvec3;
		}
		for(i=0 ; i<kicovol ; ++i){
			if(droBase[17+i]==null)	continue;
			y=790f+tray;
			// The selected icon bounces up by at most 8, following |sin(frame·0.15)|.
			if(!sw1 && (menuDance[6]&0xFF)==i && menuDance[6]>0)	y-=Mathf.Abs(Mathf.Sin(menuDance[0]*0.15f))*8f;
			overObjectPos(droBase[17+i],6,320f+menuXPos+TBL_KINOU_ICON[kicosel][i*7],y,0f);
		}
		// Selection only happens when sw2 is set, the icons are not sliding, and EVT_DROP is set.
		// The sound plays only when the selection changes.
		if(!sw2 || menuDance[1]!=0 || !EVT_DROP)	return;
		for(i=0 ; i<kicovol ; ++i){
			if(OscHelper.touchArea(320f+menuXPos+TBL_KINOU_ICON[kicosel][i*7]-TBL_KINOU_ICON[kicosel][i*7+5]/2,790f+tray-TBL_KINOU_ICON[kicosel][i*7+6]/2,
								TBL_KINOU_ICON[kicosel][i*7+5],TBL_KINOU_ICON[kicosel][i*7+6])){
				if(menuDance[6]!=256+i)	playSE(27,0,-1);
				menuDance[6]=256+i;
				break;
			}	}
	}

	public void drawMoneyTop(){
		drawMoneyAt(droBase,1,0f);
	}

	// 所持GOLDの窓(st)と数(st+1)
	private void drawMoneyAt(GameObject[] dr,int st,float y){
		ExGraph.makeFreeWindow(DBOX_MONEY_BACK,520f,40f+y,1440f,220f,56f,138,macame,dr,st);
		ExGraph.drawText(decoInt(recordData[REC_GOLD])+" G",615f,28f+y,1439f,1,28f,28f,32f,DIMO_COLOR,macame,dr,st+1);
	}

	// 分類をかえる。d=0 は sel へ、1 は前、-1 は次の分類。アイコンは横からすべりこむ
	public void mconSet(int d,int sel){
		int i;
		// d=1 goes back one category and d=-1 forward one, wrapping at 7: from 0, d=1 gives 6, and
		// from 6, d=-1 gives 0.
		CUB[CUB_KITCH]=kicosel=(d==0)?sel:(CUB[CUB_KITCH]+7-d)%7;
		kicovol=TBL_KINOU_ICON[kicosel].Length/7;
		menuDance[6]=0;
		menuDance[1]=12;
		// The icons start one screen away on the side they come from: previous at -640, next at
		// +640.
		menuXPos=(d==0)?320f:-d*640f;
		killDroid(droBase,17,3);
		for(i=0 ; i<kicovol ; ++i){
			ExGraph.drawZoomImage(matbox[18],320f+menuXPos+TBL_KINOU_ICON[kicosel][i*7],790f+tray,1446f,TBL_KINOU_ICON[kicosel][i*7+1],TBL_KINOU_ICON[kicosel][i*7+2],
						TBL_KINOU_ICON[kicosel][i*7+3],TBL_KINOU_ICON[kicosel][i*7+4],138,TBL_KINOU_ICON[kicosel][i*7+5],TBL_KINOU_ICON[kicosel][i*7+6],macame,droBase,17+i);
		}
		// The selected tab is drawn at 1.2 times normal size and all other tabs at normal size.
		for(i=0 ; i<7 ; ++i){
			mesvec3.x=mesvec3.y=(i==kicosel)?1.2f:1f;	mesvec3.z=1f;
			if(droBase[10+i]!=null)	droBase[10+i].transform.localScale=mesvec3;
		}
		shadowModeIcon(false);
	}

	// 今は使えない機能アイコンを暗くする（swならすべて）
	public void shadowModeIcon(bool sw){
		for(int i=0 ; i<kicovol ; ++i){
			if(droBase[17+i]==null)	continue;
			// Dark when sw is set; in the tutorial, for every category except 0 and 6; for
			// category 2 until zukanData[8][0] reaches 30; for gacha icon 1 without checkYoga; and
			// for the job icon once gold reaches getVersion[25]. These match the refusals in
			// phases 256 and 268.
			bool ng=sw || (tutoPhase>0 && kicosel!=0 && kicosel!=6)
					|| (kicosel==2 && zukanData[8][0]<30)
					|| (kicosel==3 && i==1 && !checkYoga())
					|| (kicosel==1 && i==1 && decoInt(recordData[REC_GOLD])>=getVersion[25]);
			// The alpha stays at 255 either way. Only the tint changes, from normal 0x808080 to
			// dark 0x404040.
			setImageColor(droBase[17+i].GetComponent<Renderer>().material,ng?0x404040:0x808080,255);
		}
	}

	// 先生の吹き出しに一文字ずつ出す。pitは一文字のフレーム数
	public void talkSensei(string str,int pit){
		// The text starts at 230,280 shifted by tray, inside the speech bubble on slot 3.
		talkType=0;
		setupSlide(26f,26f,34f,DIMO_COLOR,0x8040);
		setSlideText(str,230f,280f+tray,50f,0x8040,pit);
	}

	// 話の続きを出し、口をうごかす。全部出たその時だけtrue
	public bool drawTalk(bool sw,GameObject[] dr,int st,int[] tec){
		if(checkSlideText())	return false;
		bool f=drawSlideText(sw);
		// The mouth is open (frame 1) while bit 1 of mesIndex is set, so it switches every two
		// steps and closes on the frame the text finishes.
		if(dr[st]!=null)	animeSelXY((f || (mesIndex&2)==0)?0:1,dr,st,tec);
		return f;
	}
}
