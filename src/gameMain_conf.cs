/*
 * Runs the settings screen and the record list as a state machine that is called once per frame.
 * pmode 9728 drives the editable settings and TAKIRO_MAIN drives the read-only record list, and
 * setePhase picks the step. A step returns early while a fade, a load, a dialog (dipaAct) or a
 * communication sequence (coseqAct) is still busy. makeSeteScreen copies TBL_SETE pairs into
 * shopArray/shopVArray and registers seteBar as the row drawer. The touch code in phase 256 then
 * reads those rows back and writes toggles into SEB or CUB. Whenever a row's shown value changes,
 * its barManag slot is set to -1.
 */
using UnityEngine;
using System;
using Zensatra;
using Zensatra.Ad;

//設定画面
public partial class gameMain : GameContext {
	//**********************************************
	//設定画面のプロセス
	//<in>ix	アクションのインデックス
	//<in>pmode	呼び出しモード
	//<in>ph	プロセスのパラメーター
	//**********************************************
	public void procConf(int ix, int pmode, int ph){
		int a, b, d, e, h, i, r, t, u, y, z;

		// Settings branch. Phases 0 and 1 set up the screen, 256 waits for input, 257 leaves, and
		// the 512 to 2048 ranges are dialog flows that come back to 256.
		if(pmode == 9728){//やってきた
			switch(setePhase){
			case 0:
				if(!checkFade(true)){return;}
				OscHelper.banOn();
				// The action number of ix is kept in b and written back after seniFix, so this
				// action keeps its number through that call.
				b = AW_ACTNO[ix];
				// When bit 16 of the base action's status is set, the base action is put back to
				// baseOld before the screen switch.
				if((AW_ASTS[baseAct] & (1<<16)) != 0){
					AW_ACTNO[baseAct] = baseOld;
				}
				seniFix(false, true, false);
				AW_ACTNO[ix] = b;
				seteMode = 0;
				// Queues the resources listed in RLT_OPTION; phase 1 does not build the screen
				// until checkLoad reports them ready.
				filoSetArray(GameMain.RLT_OPTION);	//ここで行先設定
				OscHelper.makePipe();
				Character.loadCharaVoice(CUB[27]);
				setePhase++;
				break;
			case 1:
				if(!checkLoad()){return;}
				makeSeteScreen(0);
				setFade(FADEIN, 512, 0, -1);
				setePhase = 256;
				break;
			case 256:
				// While the tutorial holds the screen, input is ignored for the whole frame.
				if(tutoStop){return;}
				// The back key fades out and moves to phase 257, which saves and pops this
				// process.
				if(checkST(0)){//ＳＴの処理
					playSE(6, 0, -1);
					setFade(FADEOUT, 512, 0, -1);
					setePhase++;
					break;
				}
				OscHelper.moveMegaPanel(0);
				OscHelper.moveGenList(0, true);
				// barHold[0] is negative when no row is under the finger. Otherwise e = a -
				// nicoBaku is the row's STB_SETE index, which the switches below test (0 help, 11
				// GOLD breakdown, 14 reset, and so on).
				if((a = barHold[0]) >= 0){
					e = a - nicoBaku;
					if(EVT_DOWN){
						// barTouch[0] tracks a pressed button: -1 means nothing is pressed, 0 or
						// more is the row whose button is held, and -2 means the press was
						// cancelled by sliding off or onto another row.
						if(barTouch[0] != -2){
							// Only the first 15 rows draw a "？" near x 90 (see seteBar). Dropping
							// a touch there shows that row's help text, STB_OPT_MES[e+1].
							if((a < 15 + nicoBaku) && EVT_DROP && OscHelper.touchArea(70, megaAreaY[0], 60, megaAreaH[0])){
								playSE(27, 0, -1);
								TutorialFix.setTutoMesOther(TutorialFix.STB_OPT_MES[a + 1 - nicoBaku], 0, -1, 0, RE_TUMY + tray, 0, 1);
								barTouch[0] = -1;
								return;
							}
							if(barArray[0][barPlus[0] + a] < 0){
								if(OscHelper.touchArea(440, megaAreaY[0], 120, megaAreaH[0])){
									// On first press the row's slot is reset and the row is
									// remembered. Moving onto a different row resets the old row's
									// slot and cancels the press with -2.
									if(barTouch[0] == -1){
										barManag[0][a % barDMax[0]] = -1;
										barTouch[0] = a;
									}
									else if(barTouch[0] != a){
										barManag[0][barTouch[0] % barDMax[0]] = -1;
										barTouch[0] = -2;
									}
								}
								else{
									if(barTouch[0] >= 0){
										barManag[0][barTouch[0] % barDMax[0]] = -1;
									}
									barTouch[0] = -2;
								}
							}
						}
					}
					else{
						// Finger is up without a tap: release any held row so it is redrawn
						// unpressed.
						if(barTouch[0] >= 0){
							barManag[0][barTouch[0] % barDMax[0]] = -1;
						}
						barTouch[0] = -1;
					}

					b = barArray[0][barPlus[0] + a];
					// d is the row's current value: 0 for button rows, SEB[b] below 256, otherwise
					// CUB[b-256]. For example, b = 260 reads CUB[4].
					d = (b < 0) ? 0 : ((b < 256) ? SEB[b] : CUB[b - 256]);
					if(TAP_UP){
						// Only -1 and -2 are push buttons; -3 rows are the legend table handled in
						// the else branch below.
						if((b < 0) && (b > -3)){
							if(OscHelper.touchArea(440, megaAreaY[0], 120, megaAreaH[0])){
								playSE(9, 0, -1);
								barTouch[0] = -1;
								barManag[0][a % barDMax[0]] = -1;
								// Every case returns except 19, which breaks out to the
								// fairy-editing switch that follows.
								switch(e){
								case 0://ご意見箱
									Application.OpenURL("https://help.example/help.html");
									return;
								case 1://バグ
									MailTo(GameSub.getSupportAdress(), "お問い合わせ（たこやきコロタン）", GameSub.getSupportText(0));
									return;	//mailは上に行くこと
								case 11://GOLDのうちわけ
									h = decoInt(recordData[REC_GOLD]);
									i = decoInt(recordData[REC_KGOLD]);
									// Clamps the purchased part to the total so the earned part h
									// - i is not negative. For example, h = 100 and i = 150 shows
									// 100 purchased and 0 earned.
									if(i > h){
										i = h;	//ありえないけどオーバー対策
									}
									mesBuffer = new String[2];
									mesBuffer[0] = "cmd:ug";
									mesBuffer[1] = "あなたが現在もっているGOLDの\nうちわけです。\n\n購入したGOLD\n            " + i + " G\n\nゲーム中でもらったGOLD\n            " + (h - i) + " G\n\n\nGOLDは購入したものから先に消費\nされます。\n\n反映までに時間がかかる場合がござい\nますので、あらかじめご了承ください。";
									TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0, RE_TUMY + tray, -1, 1);
									barTouch[0] = -1;
									return;
								case 12://名前を変える
									// An empty userName goes to PHP_SETE_NO_NAME, which only shows
									// a notice; otherwise the rename flow starts at 1024.
									if(userName.Length == 0){
										setePhase = PHP_SETE_NO_NAME;
									}
									else{
										setePhase = 1024;
									}
									return;
								case 13://記録を送信する
									setePhase = 1280;
									return;
								case 14://設定と記録を初期化
									// At gamePhase 64 or higher, phase 640 shows a refusal instead
									// of the reset confirmation at 512.
									if(gamePhase >= 64){	//森に入ってたら初期化禁止にしとく
										setePhase = 640;
									}
									else{
										setePhase = 512;
									}
									return;
								case 15://ちゅうとりありゃるスキップ
									// Skip stores tutorial phase 128 in both the record and
									// tutoPhase; restore stores 0.
									recordData[REC_TUTO] = tutoPhase = 128;
									return;
								case 16://ちゅうとりありゃる復元
									recordData[REC_TUTO] = tutoPhase = 0;
									return;
								case 19:	//もみじ
									break;
								case 24:	//らくがき
									playSE(34 + CUB[28], 0, -1);
									return;
								case 25:	//ふしぎ
									recordData[2] = 0;
									recordData[6] = 0;
									// The loop reuses d and clears the value-4 bit of
									// zukanData[d][8] for every entry below tokuStart.
									for(d=0; d<tokuStart; d++){
										zukanData[d][8] &= ~4;
									}
									recordData[7] = 0;
									recordData[153] = 0;
									return;
								case 32:	//ぷにさ
									// recordData[28] is lowered by 60 only when it holds at least
									// 60, so it does not go negative.
									if(recordData[28] >= 60){recordData[28] -= 60;}
									for(d=0; d<ZUKAN_VOLM; d++){
										zukanData[d][ZUKAD_ABAT_WAIT] = 0;
									}
									return;
								case 33:	//れしぴ
									for(d=0; d<208; d++){
										Character.setRecipeBit(d);
									}	//レシピ全部解禁
									return;
								case 35:	//特別アイテム配布
									// CUB[23] ranges 0 to 54 (its row has 55 values). Values 12 to
									// 19 give items 2561 to 2568. Values 20 to 54 give one item
									// from each of five blocks 256 apart; for example, 20 gives
									// 1281, 1537, 1793, 2049 and 2305.
									if(CUB[23] >= 12 && CUB[23] < 20){
										getItem(2560 + CUB[23] - 12 + 1, 1);
									}
									else if(CUB[23] >= 20 && CUB[23] < 55){
										getItem(1281 + CUB[23] - 20, 1);
										getItem(1537 + CUB[23] - 20, 1);
										getItem(1793 + CUB[23] - 20, 1);
										getItem(2049 + CUB[23] - 20, 1);
										getItem(2305 + CUB[23] - 20, 1);
									}
									else{
										// Values 0 to 11 remain. Cases 4 to 7 fall to default,
										// which gives items 280 to 283.
										switch(CUB[23]){
										case 0:	//GOLD
											getGold(10000);
											break;
										case 1:	//漆のおはら
											getItem(768, 1);
											break;
										case 2:	//入山券
											getItem(ITEM_TICKET_M, 1);
											break;
										case 3:	//復讐の
											getItem(4096, 1);
											break;
										case 8:	//面倒ね
											getItem(ITEM_OSEWA, 1);
											break;
										case 9:	//楽しい時間
											getItem(ITEM_SODATI, 1);
											break;
										case 10:	//感性教育
											getItem(ITEM_KANSEI, 1);
											break;
										case 11:	//めざめちゃったァ！
											getItem(319, 1);
											break;
										default:	//マタタビ～クッキー
											getItem(280 + CUB[23] - 4, 1);
											break;
										}
									}
									// Redraws the money display, since gifts may have changed the
									// gold.
									drawMoneySete();
									return;
								case 36:	//Ａアイテム配布
									// Walks five blocks 256 apart and items 1 to 35 in each block,
									// counted from KAGU_BASE.
									for(d=0; d<5; d++){
										for(int w=1; w<36; w++){
											int unko = KAGU_BASE + w + d * 256;
											// When there is no room for an item, storage is
											// granted and w is stepped back so the same item is
											// tried again. The loop moves on only once that item
											// has been handed out.
											if(checkHaveSpace(unko) > 0){
												getItem(unko, 1);
											}
											else{
												getItem(ITEM_SOUKO, 1);//G
												w--;
											}
										}
									}
									drawMoneySete();
									return;
								case 38://キャッシュのとこ空けたら見えるように
									// Clears the Unity asset cache.
									Caching.CleanCache();
									return;
								case 40:	//覧会チケット
									for(d=0; d<ZUKAN_VOLM; d++){
										zukanData[d][ZUKAD_ABAT_WAIT] = 0;
									}
									// CUB[26] ranges 0 to 32. With 0 only the waits are reset, and
									// with 1 the main progress value is zeroed. Values of 2 or
									// more rebuild town progress for y = CUB[26].
									if(CUB[26] == 0){
										return;
									}
									if(CUB[26] == 1){//全クリ
										recordData[REC_ABAT_MAIN] = 0;
										return;
									}
									fillArray(recordData, REC_ABAT_TOWN, ABAT_TOWN_VOLM, 0);
									fillArray(recordData, REC_ABAT_TMAP, 32, 0);
									y = CUB[26];
									// For example, y = 5 gives main (3<<16)+(2<<8)+1 = 197121.
									// Town 0 gets 768, town 1 gets 257 with the sign bit set on
									// TMAP[2], and town 2 gets 256. For y = 2 the low part is 0
									// and towns 0 and 1 both get 256.
									recordData[REC_ABAT_MAIN] = (3 << 16) + ((y / 2) << 8) + ((y == 2) ? 0 : 1);
									for(d=0; d<=(y / 2); d++){
										recordData[REC_ABAT_TOWN+d] = ((d < (y / 2) - 1) ? 768 : 256);
										if((d == (y / 2) - 1) && ((y & 1) != 0)){recordData[REC_ABAT_TOWN+d] = 257; recordData[REC_ABAT_TMAP + d * 2] |= int.MinValue;}
									}
									return;
								case 43:
									// Loads the scene with that name by calling the Unity scene
									// loader.
									Application.LoadLevel("ZensatraAdSample");
									return;
								default:
									return;
								}
								// Fairy editing: CUB[24] picks the zukanData entry and CUB[25]
								// picks the operation.
								d = CUB[24];
								switch(CUB[25]){
								case 0://捕獲・成長【破】
								case 1://捕獲のみ【序】
									zukanData[d][0] = 40;
									// Mode 0 takes the level from growdata at offset 40 of the
									// entry's grow block and sets ZUKAD_EVOLIM to 2. Mode 1 sets
									// level 1 and ZUKAD_EVOLIM to 0.
									zukanData[d][ZUKAD_LEVEL] = ((CUB[25] == 0) ? growdata[Character.calGrowAdress(d) + 40] : 1);
									zukanData[d][ZUKAD_EVOLIM] = ((CUB[25] == 0) ? 2 : 0);
									Character.growSet(d, d, zukanData[d][ZUKAD_LEVEL], true);//成長値に応じて特殊進化抑制
									zukanData[d][ZUKAD_OKURI] = 1;
									zukanData[d][2] = 100;
									zukanData[d][35] = 220;
									barManag[0][(a - 1) % barDMax[0]] = -1;
									testAddGentei(d);
									return;
								case 2://成長
									// Acts only on entries whose state is 40 or more and whose
									// level is below 99, so the level stops at 99.
									if(zukanData[d][0] >= 40 && zukanData[d][ZUKAD_LEVEL] < 99){
										Character.setRecipeBit(d);//習得
										zukanData[d][ZUKAD_LEVEL]++;
										Character.growSet(d, d, zukanData[d][ZUKAD_LEVEL], true);//成長値に応じて特殊進化抑制
										zukanData[d][ZUKAD_EVOLIM] = Character.limitEvo(d, zukanData[d][ZUKAD_LEVEL], 2);
										barManag[0][(a - 1) % barDMax[0]] = -1;
									}
									return;
								case 3://収獲
									zukanData[d][0] = 30;
									testAddGentei(d);
									return;
								case 4://奉納
									zukanData[d][0] = 20;
									testAddGentei(d);
									return;
								case 5://逃す
									zukanData[d][0] = 0;
									testDelGentei(d);
									return;
								case 6://消去
									fillArray(zukanData[d], 0);
									testDelGentei(d);
									return;
								case 7://奉納解除
									if(zukanData[d][0] == 20){
										zukanData[d][12] = 0;
										zukanData[d][13] = 0;
										zukanData[d][14] = 0;
										zukanData[d][15] = 0;
									}
									return;
								case 8://奉納仮解除
									if(zukanData[d][0] == 20){
										zukanData[d][8] &= ~4;
									}
									return;
								case 9://奉納経験値最大にする
									// Repeats chargeOkuri until ZUKAD_OKURI reaches the value in
									// the next slot.
									while(zukanData[d][ZUKAD_OKURI] < zukanData[d][ZUKAD_OKURI + 1]){
										Character.chargeOkuri(d, 4, false);
									}
									return;
								case 10://Tブースト効果終わらせる
									zukanData[d][36] = 0;
									zukanData[d][40] = 0;
									return;
								case 11://幸運アップ（↑100）
									// Luck moves in steps of 5 and is clamped to 0..100; for
									// example, 97 + 5 becomes 100.
									if((zukanData[d][2] += 5) > 100){zukanData[d][2] = 100;}
									return;
								case 12://幸運ダウン（↓０）
									if((zukanData[d][2] -= 5) < 0){zukanData[d][2] = 0;}
									return;
								case 13://ユリゲラー上がる
									zukanData[d][1]++;
									return;
								case 14://ユリゲラー下がる
									if((--zukanData[d][1]) < 0){zukanData[d][1] = 0;}
									return;
								default://捕獲【生】
									// Mode 15 and any unmatched value: marks the entry as
									// captured, clears slots 12 to 21 and 22 to 31, then rebuilds
									// the evolution slots from evodata.
									zukanData[d][0] = 40;
									fillArray(zukanData[d], 12, 10, 0);
									fillArray(zukanData[d], 22, 10, 0);	//進化系統値リセット
									r = Character.calEvoAdress(d);
									// Copies up to four stone-evolution targets from r+31 on,
									// stopping at the first value of 128 or more, and stores each
									// plus 256.
									for(t=0; t<4; t++){//原石進化
										u = evodata[r + 30 + 1 + t];
										if(u >= 128){break;}
										zukanData[d][12 + t] = (u + 256);
									}
									// Reads up to four pairs from r+40 on, stopping when a target
									// is 255. Each pair is stored as target+512 with the second
									// byte shifted up 16; for example, 5 and 3 give 517 + 196608 =
									// 197125.
									for(t=0; t<4; t++){//特殊進化
										u = evodata[r + 39 + 1 + t * 2];
										if(u == 255){break;}	//進化先なし
										zukanData[d][22 + t] = (u + 512) + (evodata[r + 39 + 1 + t * 2 + 1] << 16);
									}
									// The flag argument works out to (1<<2)|(1<<0) = 5, and the
									// resulting price is multiplied by 10.
									zukanData[d][4] = Character.getCharaPrice(d, (((0<<4)|(1<<2)|(0<<1)|(1<<0)))) * 10;
									zukanData[d][5] = 1000;
									zukanData[d][7] = 30;
									zukanData[d][11] = 90;
									zukanData[d][84] = 0;
									return;
								}
							}
						}
						else{
							// Legend rows: the three columns (x 140–190, 235–315, 365–440) select
							// bit groups 0, 4 and 8, offset by e-20. For example, e = 21 in the
							// middle column toggles bit 4+1 = 5, the same bit seteBar reads.
							if(b == -3){
								if((tuY >= megaAreaY[0]) && (tuY <= megaAreaY[0] + megaAreaH[0])){
									if((tuX >= 140) && (tuX <= 190)){
										b = e - 15 - 5;
									}
									else if((tuX >= 235) && (tuX <= 315)){
										b = (1<<2) + e - 15 - 5;
									}
									else if((tuX >= 365) && (tuX <= 440)){
										b = ((2<<2)) + e - 15 - 5;
									}
									else{
										return;
									}
									playSE(9, 0, -1);
									barTouch[0] = -1;
									barManag[0][a % barDMax[0]] = -1;
									// Both branches flip bit b: it is set when clear and cleared
									// by xor when set.
									if((recordData[REC_GTAKOBIT] & (1 << b)) == 0){
										recordData[REC_GTAKOBIT] |= (1 << b);
									}
									else{
										recordData[REC_GTAKOBIT] ^= (1 << b);
									}
								}
								return;
							}
							// Rows with at most one value are ON/OFF: ON is the touch area at x
							// 330 and OFF is at x 450.
							if(shopVArray[barVPlus[0] + a] <= 1){
								if(OscHelper.touchArea(330, megaAreaY[0], 100, megaAreaH[0])){
									// The value is written, the sound played and the row marked
									// only when the value actually changes from 0 to 1.
									if(d == 0){
										if(b < 256){
											if(SEB[b] != 1){
												playSE(27, 0, -1);
												SEB[b] = 1;
											}
										}
										else{
											if(CUB[b - 256] != 1){
												playSE(27, 0, -1);
												CUB[b - 256] = 1;
											}
										}
										barManag[0][a % barDMax[0]] = -1;
									}
									// The BGM, SE and vibration side effects run on any tap in the
									// ON area, even when the value was already on.
									if(e == 2){//BGMをＯＮにした
										playBGM(BGM_Next, BGM_Loop);
										AdManager.instance.isMute = false;
										return;
									}
									else if(e == 4){//SEをＯＮにした
										playSE(9, 0, -1);
										return;
									}
									else if(e == 5){//VIB
										VibrateDevice();
										return;
									}
								}
								else if(OscHelper.touchArea(450, megaAreaY[0], 100, megaAreaH[0])){
									if(d > 0){
										if(b < 256){
											if(SEB[b] != 0){
												playSE(27, 0, -1);
												SEB[b] = 0;
											}
										}
										else{
											if(CUB[b - 256] != 0){
												playSE(27, 0, -1);
												CUB[b - 256] = 0;
											}
										}
										barManag[0][a % barDMax[0]] = -1;
									}
									if(e == 2){//BGMをＯＦＦにした
										// On BGM OFF the mute flag is set before playBGM is
										// called; on ON it is cleared after.
										AdManager.instance.isMute = true;
										playBGM(BGM_Next, BGM_Loop);
										return;
									}
								}
							}
						}
					}
					// Rows with more than one value use arrows: left at x 390 and right at x 500.
					// A held touch repeats once tuTime passes 0.5, on frames where the low two
					// bits of dTiming are zero.
					if(TAP_UP || EVT_DOWN){//選択肢を動かしてたら変更専用
						if(shopVArray[barVPlus[0] + a] > 1){
							if(TAP_UP || (EVT_DOWN && tuTime > 0.5f && (dTiming & 3) == 0)){
								z = 0;
								if(OscHelper.touchArea(390, megaAreaY[0], 60, megaAreaH[0])){
									if(d > 0){
										if(b < 256){
											SEB[b] = d - 1;
										}
										else{
											CUB[b - 256] = d - 1;
										}
										playSE(27, 0, -1);
										barManag[0][a % barDMax[0]] = -1;
									}
									z--;
								}
								else if(OscHelper.touchArea(500, megaAreaY[0], 60, megaAreaH[0])){
									// Keeps the value within 0..count-1; for example, a row with 3
									// values stops at 2.
									if(d < shopVArray[barVPlus[0] + a] - 1){
										if(b < 256){
											SEB[b] = d + 1;
										}
										else{
											CUB[b - 256] = d + 1;
										}
										playSE(27, 0, -1);
										barManag[0][a % barDMax[0]] = -1;
									}
									z++;
								}
								// z is nonzero whenever an arrow area was touched, even at a
								// limit, so the dependent actions below run then as well.
								if(z != 0){
									switch(e){
									case 17:	//もみじマップ数
										// Rows 17 and 18 both mark row 19, whose label shows both
										// of their values (see seteBar).
										barManag[0][(a + 2) % barDMax[0]] = -1;
										break;
									case 18:	//二号特別処置
										barManag[0][(a + 1) % barDMax[0]] = -1;
										break;
									case 22:	//コロタンの声
										// Reloads the voice as soon as the voice number changes,
										// so the new voice is ready to use.
										Character.loadCharaVoice(CUB[27]);
										break;
									}
								}
							}
						}
					}
				}
				else{
					// No row under the touch: release whichever row was held.
					if(barTouch[0] >= 0){
						barManag[0][barTouch[0] % barDMax[0]] = -1;
					}
					barTouch[0] = -1;
				}
				break;
			case 257:
				if(!checkFade(true)){return;}

				// Saves the record before the screen is torn down and the process is popped.
				OscHelper.saveRecord(true);
				cutGameSound(false);
				seniFix(false, true, false);
				killDroid(droSete);
				killDroid(droSeli);
				droSeli = null;	//一番奥の再開のプロセスで描画させる時null
				safeMemory(200);
				popProc();
				// When the screen was entered from the title's top menu while tutoPhase is 1, the
				// flow continues to the title.
				if(AW_ACTNO[baseAct] == TOP_MENU && AW_PHASE[baseAct] == 0 && //タイトルでここに来て
					 tutoPhase == 1)		 {
					nextProcess(BASE_CLEAR|TITLE_MAIN_A);
				}
				break;
			case 512://記録をキニスル
				mesBuffer = new String[3];
				mesBuffer[0] = "設定や記録を初期化します\nよろしいですか？";
				mesBuffer[1] = "初期化していい";
				mesBuffer[2] = "やっぱりやめる";
				GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
				setePhase++;
				break;
			case 513:
				// Waits for the dialog to close. Choice 1 is "reset"; anything else returns
				// through 2048.
				if(dipaAct > 0){return;}
				if(dipaRet == 1){
					setePhase++;
					// Phase 514 counts these 18 frames down before it clears anything.
					AW_COUNT0[ix] = 18;
				}
				else{
					setePhase = 2048;
				}
				break;
			case 514:	//表示薄くして
				if(((--AW_COUNT0[ix])) > 0){return;}
				a = recordData[REC_ITEM_MAX];	//これまでの更新済みを記憶
				OscHelper.initSettingSave();//きーろく
				OscHelper.initScenarioSave();//きーろく
				// The saved value is put back but never below FIRST_SOUKO; for example, an old
				// value under FIRST_SOUKO becomes FIRST_SOUKO.
				recordData[REC_ITEM_MAX] = ((a < FIRST_SOUKO) ? FIRST_SOUKO : a);	//更新済みバージョンはシナリオ初期化で書き換わるので復元
				OscHelper.saveRecord(true);
				OscHelper.syncSaveData();
				mesBuffer = new String[2];
				mesBuffer[0] = "初期化しました";
				mesBuffer[1] = "確認";
				GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
				setePhase++;
				break;
			// Both dialog flows end here once their last dialog closes, and the list is rebuilt.
			case 515:
			case 771:
				if(dipaAct > 0){return;}
				ExGraph.resetDialog();
				skeyReset();
				makeSeteScreen(0);
				setePhase = 256;
				break;
			case 640:
				mesBuffer = new String[2];
				mesBuffer[0] = "今はゲームの記録を\n初期化できません";
				mesBuffer[1] = "確認";
				GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
				// This notice and the no-name notice reuse phase 515, which waits for the dialog
				// and rebuilds the screen.
				setePhase = 515;
				break;
			case PHP_SETE_NO_NAME:
				mesBuffer = new String[2];
				mesBuffer[0] = "今は名前の変更ができません";
				mesBuffer[1] = "確認";
				GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
				setePhase = 515;
				break;
			case 1024:
				mesBuffer = new String[2];
				mesBuffer[0] = "新しい名前を入れてください。\n最大8文字までです。\n特殊な文字は使えない可能性が\nあります。";
				mesBuffer[1] = "確認";
				GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
				// dipaRet is preset to 1 so that phase 1025 opens key input unless the dialog
				// reports another choice.
				dipaRet = 1;
				setePhase++;
				break;
			case 1025:
				if(dipaAct > 0){return;}
				if(dipaRet != 1){
					setePhase = 2048;
				}
				else{
					initKeyIn(userName);
					setePhase++;
				}
				break;
			case 1026://ねーむ
				// moveKeyIn returns 0 while typing is still in progress and a negative value on
				// cancel.
				if((a = moveKeyIn()) == 0){return;}
				if(a < 0){
					setePhase = 2048;
					break;
				}
				// A length outside 1..8 asks again; "はい" in phase 1025 reopens key input, and
				// anything else returns through 2048.
				if(intext.Length < 1 || intext.Length > 8){
					mesBuffer = new String[3];
					mesBuffer[0] = "1～8文字で入力してください。\n再入力しますか？";
					mesBuffer[1] = "はい";
					mesBuffer[2] = "いいえ";
					GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
					setePhase = 1025;
					break;
				}
				// The check below reads mojiError, mojiCommand and mesvec2 after this measurement.
				// Text taller than 32 or with zero width is rejected.
				ExGraph.getSizeString(intext, 32, 32, 40, null);
				//特殊文字がまじってたら拒否
				if(mojiError || mojiCommand || (mesvec2.y > 32) || (mesvec2.x == 0)){
					mesBuffer = new String[3];
					mesBuffer[0] = "使えない文字が混じっています。\n再入力しますか？";
					mesBuffer[1] = "はい";
					mesBuffer[2] = "いいえ";
					GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
					setePhase = 1025;
					break;
				}
				if(intext.CompareTo(userName) == 0){
					mesBuffer = new String[3];
					mesBuffer[0] = "元の名前のままです。\n再入力しますか？";
					mesBuffer[1] = "はい";
					mesBuffer[2] = "いいえ";
					GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
					setePhase = 1025;
					break;
				}
				mesBuffer = new String[3];
				mesBuffer[0] = "「" + intext + "」\nこれでいいですか？";
				mesBuffer[1] = "はい";
				mesBuffer[2] = "いいえ";
				GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
				setePhase++;
				break;
			case 1027:
				if(dipaAct > 0){return;}
				if(dipaRet != 1){
					setePhase = 2048;
				}
				else{
					comuString[0] = intext;
					// Sequence 44 sends comuString[0]; phase 1028 waits until coseqAct reaches 0.
					makeComuSeq(44);
					setePhase++;
				}
				break;
			case 1028://確認でほんとに通信
				if(coseqAct > 0){return;}
				if(ComuController.comuResult < 0){
					mesBuffer = new String[2];
					// Result -22 shows a rejection and returns to input. Any other failure goes
					// straight to phase 256 without a dialog.
					if(ComuController.comuResult == -22){//不明な単語
						mesBuffer[0] = "その名前は使えません。\n申し訳ありませんが、他の名前に\n変えてください。";
					}
					else{
						setePhase = 256;
						break;
					}
					mesBuffer[1] = "確認";
					GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
					setePhase = 1025;
					break;
				}

				// The name is taken from comuString[0] after the sequence, stored into the record
				// area and saved.
				userName = comuString[0];
				GameSub.storeName(userName, recordData, REC_NAME, USERNAME_AREA);
				OscHelper.saveRecord(true);
				mesBuffer = new String[2];
				mesBuffer[0] = "「" + intext + "」に\n名前を変更しました！";
				mesBuffer[1] = "確認";
				GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
				setePhase++;
				break;
			case 1029:
				if(dipaAct > 0){return;}
				setePhase = 2048;
				break;
			case 1280:
				// Stores the current minute count in recordData[13] and sends the decoded value of
				// recordData[95] with sequence 23.
				a = GameSub.getNowMin();
				recordData[13] = a;
				sndBuffer[0] = decoInt(recordData[95]);
				GameMain.makeComuSeq(23);
				setePhase = 1281;
				break;
			case 1281:
				if(coseqAct > 0){return;}
				// On failure the stamp in recordData[13] is cleared and saved. On success
				// recordData[95] is reset to an encoded 0 before messages are fetched.
				if(ComuController.comuResult < 0){
					recordData[13] = 0;
					OscHelper.saveRecord(true);
					setePhase = 256;
					break;
				}
				recordData[95] = encoInt(0);
				OscHelper.saveRecord(true);
				makeComuSeq(40);//めっせじげっと
				setePhase = 1282;
				break;
			case 1282:
				if(coseqAct > 0){return;}
				if(ComuController.comuResult < 0){
					setePhase = 256;
					break;
				}
				makeRecodeDialog(0);
				setePhase = 1283;
				break;
			case 1283:
				if(dipaAct > 0){return;}

				skeyReset();
				makeSeteScreen(0);
				setePhase = 256;
				break;
			case 2048:
				// Common return point: closes any dialog, resets the soft keys and rebuilds the
				// list.
				ExGraph.resetDialog();
				skeyReset();
				makeSeteScreen(0);
				setePhase = 256;
				break;
			}
		return;
		}

		// Record-list branch: seteMode 1 and no editing. Phase 256 only scrolls and checks the
		// back key.
		if(pmode == TAKIRO_MAIN){//もどってきた
			switch(setePhase){
			case 0://全部終わった
				if(!checkFade(true)){return;}
				OscHelper.banOn();
				seteMode = 1;
				seniFix(false, true, false);
				killDroid(droSete);
				filoSetArray(GameMain.RLT_OPTION);	//ここで行先設定
				OscHelper.makePipe();
				setePhase++;
				break;
			case 1:
				if(!checkLoad()){return;}
				makeSeteScreen(0);
				setFade(FADEIN, 512, 0, -1);
				setePhase = 256;
				break;
			case 256:
				if(tutoStop){return;}
				if(checkST(0)){//ＳＴの処理
					playSE(6, 0, -1);
					setFade(FADEOUT, 512, 0, -1);
					setePhase++;
					break;
				}
				OscHelper.moveMegaPanel(0);
				OscHelper.moveGenList(0, true);
				break;
			case 257:
				if(!checkFade(true)){return;}
				seniFix(false, true, false);
				killDroid(droSete);
				killDroid(droSeli);
				droSeli = null;	//一番奥の再開のプロセスで描画させる時null
				safeMemory(200);
				popProc();
				break;
			}
		}
	}
	//**********************************************
	//tekitou補助機能
	//**********************************************
	private void testAddGentei(int pos){
		// Ignores positions below ZUKAN_GENTEI. Otherwise it appends pos to the REC_GENTABLE list,
		// counted by REC_GENTEI, unless pos is already listed.
		if (pos < ZUKAN_GENTEI) {
			return;
		}
		for (int i = 0; i < recordData[REC_GENTEI]; i++) {
			if (recordData[REC_GENTABLE + i] == pos) {
				return;
			}
		}
		recordData[REC_GENTABLE + recordData[REC_GENTEI]++] = pos;
	}

	/// <summary>
	/// Removes pos from the REC_GENTABLE list by shifting later entries down one place and lowering
	/// the count.
	/// </summary>
	private void testDelGentei(int pos){
		if (pos < ZUKAN_GENTEI) {
			return;
		}
		for (int i = 0; i < recordData[REC_GENTEI]; i++) {
			if (recordData[REC_GENTABLE + i] == pos) {
				for (int j = i; j < recordData[REC_GENTEI] - 1; j++) {
					recordData[REC_GENTABLE + j] = recordData[REC_GENTABLE + j + 1];
				}
				recordData[REC_GENTEI]--;
			}
		}
	}

	private void MailTo(string address, string subject, string body) {

		System.Text.StringBuilder uri = new System.Text.StringBuilder();

		// Subject and body are URL-escaped; the address is appended unchanged.
		subject = WWW.EscapeURL(subject);

		body = WWW.EscapeURL(body);

		uri.Append("mailto:");
		uri.Append(address);
		uri.Append("?subject=");
		uri.Append(subject);
		uri.Append("&body=");
		uri.Append(body);

		Application.OpenURL(uri.ToString());
	}

	//**********************************************
	//設定画面の部品
	//**********************************************
	public const int PHP_SETE_NO_NAME	= 1152;	//名前をかえられない知らせ
	/// <summary>
	/// Resource list read by filoSetArray: the sound base plus the two option images in MAB_OPTION
	/// and MAB_OPTION+1.
	/// </summary>
	public int[] RLT_OPTION	= {BASE_SOUND,LOAD_IMAGE|(MAB_OPTION<<12)|REM_OPTION1,LOAD_IMAGE|((MAB_OPTION+1)<<12)|REM_OPTION2};
	//設定の行の名前（15からはテスト用）
	private string[] STB_SETE = {
		"ヘルプ","お問い合わせ","BGM","タイトルの歌声","効果音","振動","具材のまとめ買い","ボタン自動かくし",
		"あかり","つぶやき","チャイルドロック","GOLDのうちわけ","名前を変える","復活コード","記録の初期化",
		"チュートリアル飛ばし","チュートリアル復元","いじる妖精","いじり方","妖精をいじる","伝説のたこ1","伝説のたこ2",
		"妖精の声","声の番号","らくがき","ふしぎ","テスト1","テスト2","テスト3","テスト4","テスト5","テスト6",
		"ぷにさ","れしぴ","配る番号","特別アイテム配布","Aアイテム配布","FPS","キャッシュ消去",
		"もみじの町数","覧会チケット","ライトテスト","アドバック","広告サンプル"
	};
	//行ごとに値の場所（256未満SEB、256からCUB、-1,-2はボタン、-3は伝説のたこの表）と値の数（1以下はON/OFF）
	private int[] TBL_SETE = {
		-1,0, -1,0, SEB_SOUND_VOLM,1, SEB_VOCAL,1, SEB_SE_VOLM,1, SEB_VIB,1, SEB_MATOME,1, SEB_INPEI,1,
		SEB_LIGHT,1, SEB_TWIT,1, SEB_CHILD,1, -1,0, -1,0, -1,0, -2,0,
		-1,0, -1,0, 256+CUB_ZDEB1,ZUKAN_VOLM, 256+CUB_ZDEB2,16, -1,0, -3,0, -3,0,
		256+CUB_ZDEB4,80, 256+CUB_ZDEB5,3, -1,0, -1,0, SEB_TST1,1, SEB_TST2,1, SEB_TST3,1, SEB_TST4,1, SEB_TST5,1, SEB_TST6,1,
		-1,0, -1,0, 256+CUB_TESTGET,55, -1,0, -1,0, SEB_FPS,1, -1,0,
		256+CUB_ZDEB3,33, -1,0, SEB_LITEST,1, SEB_ADVBACK,1, -1,0
	};
	//記録の画面の行
	private string[] STB_TAKIRO = {"起動した回数","ハイスコア","ハッピー","持っている妖精","ガチャを回した回数","対戦の成績","持っているGOLD"};
	/// <summary>
	/// Passed to skeySetVolm when the screen is built.
	/// </summary>
	private int[] SOFTBL_POS_SETE = {70,905};

	//seteMode 0は設定、1は記録の一覧。md 0は前の位置（CUB_SETE）から
	public void makeSeteScreen(int md){
		// Row count: the record rows in seteMode 1, every STB_SETE row when TESTSW is on,
		// otherwise the first 15.
		int i,n=(seteMode!=0)?STB_TAKIRO.Length:(TESTSW?STB_SETE.Length:15);
		killDroid(droSete);
		killDroid(droSeli);
		// Nine visible rows with five objects each, matching seteBar's k = ofd*5 and the 9 passed
		// to initGenList.
		droSeli=new GameObject[9*5];
		skeyReset();
		OscHelper.skeySetVolm(SOFTBL_POS_SETE,0,-1);
		OscHelper.offsetSkey(0,34,0f,tray,0f);
		skeySet(0,SKEY_YAN_MODORU);
		ExGraph.drawZoomImage(matbox[MAB_OPTION+1],320f,480f+tray,1460f,0f,0f,640f,960f,138,640f,960f,macame,droSete,0);
		ExGraph.drawText((seteMode!=0)?"記録":"設定",20f,26f,1440f,0x40,32f,32f,36f,DIMO_COLOR,macame,droSete,1);
		drawMoneySete();
		for(i=0 ; i<n ; ++i){
			// Record rows use -4, which none of the settings touch cases test for.
			shopArray[i]=(seteMode!=0)?-4:TBL_SETE[i*2];
			shopVArray[i]=(seteMode!=0)?0:TBL_SETE[i*2+1];
		}
		shopVolm=n;
		// A nonzero md keeps the current scroll position megaY[0]; 0 starts from the position
		// saved in CUB[CUB_SETE].
		initGenList(110f,760f,96f,9,0,shopArray,0,shopVArray,0,CUB_SETE,(md!=0)?megaY[0]:CUB[CUB_SETE],seteBar,null,droSete);
	}

	//行（droSeli の5つ: 土台, 名前, 値かON, OFF, ？）
	private void seteBar(int pg,int mo,int ofd,int ofs){
		// k is the first of this row's five droSeli slots, and b is the row's value location from
		// shopArray.
		int k=ofd*5, b=shopArray[ofs], d;
		if(!rowBase(droSeli,k,mo,ofs))	return;
		GameObject ro=droSeli[k];
		// Slots k+2 to k+4 are cleared on every draw, so an ON/OFF row never keeps stale value
		// text.
		killDroid(droSeli,k+2,3);
		if(seteMode!=0){
			ExGraph.drawText(STB_TAKIRO[ofs],30f,30f,-1f,0x4040,26f,26f,30f,DIMO_COLOR,ro,droSeli,k+1);
			ExGraph.drawText(getTakiro(ofs),590f,30f,-1f,0x4001,26f,26f,30f,DIMO_COLOR,ro,droSeli,k+2);
			return;
		}
		// Row 19's label also shows CUB[CUB_ZDEB1] and CUB[CUB_ZDEB2]. Legend rows (-3) use
		// smaller text placed higher.
		ExGraph.drawText(STB_SETE[ofs]+((ofs==19)?"（"+CUB[CUB_ZDEB1]+"番 "+CUB[CUB_ZDEB2]+"）":""),140f,(b==-3)?4f:30f,-1f,0x4040,(b==-3)?20f:24f,(b==-3)?20f:24f,28f,DIMO_COLOR,ro,droSeli,k+1);
		if(ofs<15)	ExGraph.drawText("？",90f,30f,-1f,0x4002,30f,30f,34f,DIMO_GREEN,ro,droSeli,k+4);
		// Legend rows draw three marks for bits d*4 + ofs-20, d = 0..2, the same bits that the tap
		// handler toggles.
		if(b==-3){
			//伝説のたこ（持っている・レシピ・出る）の印
			for(d=0 ; d<3 ; ++d)	ExGraph.drawText((((recordData[REC_GTAKOBIT]>>(d*4+ofs-20))&1)!=0)?"○":"×",(d==0)?165f:(d==1)?275f:400f,40f,-1f,0x4002,30f,30f,34f,DIMO_RED,ro,droSeli,k+2+d);
		}else if(b<0){
			// Button rows show "ひらく", or "消す" in red when the row is -2.
			ExGraph.makeFreeWindow(DBOX_YCOM_BUTTON,500f,48f,-1f,120f,70f,0x408a,ro,droSeli,k+2);
			ExGraph.drawText((b==-2)?"消す":"ひらく",500f,36f,-2f,0x4002,24f,24f,28f,(b==-2)?DIMO_RED:DIMO_COLOR,ro,droSeli,k+3);
		}else{
			// Same value lookup as the touch code: below 256 reads SEB, otherwise CUB[b-256].
			d=(b<256)?SEB[b]:CUB[b-256];
			if(shopVArray[ofs]>1){
				ExGraph.drawText("＜　"+d+"　＞",475f,30f,-1f,0x4002,26f,26f,30f,DIMO_COLOR,ro,droSeli,k+2);
			}else{
				// The active side of the toggle is drawn in red and the other in grey.
				ExGraph.drawText("ON",380f,30f,-1f,0x4002,28f,28f,32f,(d!=0)?DIMO_RED:0x808080,ro,droSeli,k+2);
				ExGraph.drawText("OFF",500f,30f,-1f,0x4002,28f,28f,32f,(d==0)?DIMO_RED:0x808080,ro,droSeli,k+3);
			}	}
	}

	//記録の画面の値
	private string getTakiro(int i){
		// Indexes 0 to 5 read record values, and any other index shows the decoded GOLD.
		switch(i){
		case 0:		return recordData[REC_BOOT_COUNT]+"回";
		case 1:		return recordData[REC_HISCORE]+"点";
		case 2:		return recordData[REC_HAPPY]+"HP";
		case 3:		return ownFairy(-1)+"匹";
		case 4:		return recordData[REC_GACHACOU]+"回";
		case 5:		return recordData[514]+"勝 "+recordData[515]+"敗";
		}
		return decoInt(recordData[REC_GOLD])+"G";
	}

	public void drawMoneySete(){
		// Draws the money display into droSete at slot 2.
		drawMoneyAt(droSete,2,0f);
	}
}
