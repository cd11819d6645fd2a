using UnityEngine;



public partial class gameMain:GameContext {
	/// <summary>
	/// Per-frame lobby state machine: AW_PHASE[ix] holds the current phase (passed in as ph), each
	/// case either returns to wait for a later frame or jumps straight on with goto case. pmode
	/// 11776 is solo play, LOBBY_VSBAT is versus play.
	/// </summary>
	public void procAbat(int ix, int pmode, int ph) {
		int i, j;
		if(pmode == 11776) {
			if(ph > 0) {
				// From phase 1 on, a pending roAction is handled every frame before the phase
				// itself runs; phases that leave the lobby clear roAction first so this stops
				// firing.
				if(roAction != 0) robbyDetail(roAction);
			}
			switch(ph) {
				case 0:
					AW_ASTS[ix] |= 64;
					shopMode = 11776;
					
					// A recordData[4] of 16 or more on entry skips the lobby and resumes the
					// battle chain at 2368, rebuilding abatHist from the saved history starting at
					// REC_ABAT_HIST.
					if(recordData[4] >= 16) {
						abatVolEne = abatList[abatEnemy*8+2]; abatHist = new int[abatVolMy];
						for(i = 0; i < abatHist.Length; i++) abatHist[i] = recordData[REC_ABAT_HIST+i];
						battleMode = 768;
						goto case 2368;
					}
					abat1P = 0; roAction = 0; Character.openAbatWait(); checkMainScenario();
					battleMode = 256; battleAdd = 0;
					goto case 16;
				case 17:
					if(!checkLoad()) {
						return;
					}
					// Runs only once checkLoad reports the resources queued in phase 16/32 are in;
					// until then the phase stays at 17 and is retried next frame.
					OscHelper.EnableBanner(); goto case 128;
				case 128:
					CUB[12] = 0;
					if(battleMode == 256) {
						calLobbyList();
						// battleAdd 2 means returning from the shop or the book, so the variant
						// screen ids (7, 5, 6) are used instead of 3, 1, 2.
						makeLobbyScreen(battleAdd == 2 ? 7 : 3);
					} else {
						makeLobbyScreen(battleAdd == 2 ? 5 : 1);
					}
					zdexStep1 = 50; renTime = 0; playBGM(258, 0);
					if(battleMode == 512) {
						// battleAdd 0 and 20 show the arrival or departure message first (phase
						// 129) instead of opening the lobby keys.
						if(battleAdd == 0 || battleAdd == 20) {
							setFade(1, 256, 0, -1);
							skeyReset(); AW_PHASE[ix] = 129;
							return;
						} else if(battleAdd == 1) {
							// Any expired timer that delAbatTime removes is written back at once
							// so the town file matches the list rebuilt below.
							if(delAbatTime(townType)) {
								saveTownFile(townType);
							}
						} else if(battleAdd == 19) {
							// The resume flag is cleared and saved before the message, so a crash
							// here does not reenter the finished battle.
							recordData[4] = 0; OscHelper.saveRecord(true);
							if(clearMission < 0 && abatList[abatEnemy*8] < 256) {
								setFade(1, 256, 0, -1);
								skeyReset(); AW_PHASE[ix] = 129;
								return;
							}
						}
						renewAbatList();
						makeLobbyScreen(battleAdd == 2 ? 6 : 2);
					}
					setLobbyKey(1); setFade(1, 512, 0, -1);
					if(battleAdd == 2) {
						setOyakoDroid(null, 0, droBase, 5); killDroid(droBase, 39, 1);
						// AW_COUNT1 holds the held bar from before leaving (phase 1024/1280); a
						// negative value means nothing was held, so the default talk is shown.
						if(AW_COUNT1[ix] < 0) {
							lobbyDefaultTalk();
						} else {
							changeLobbyHold(0, -1, AW_COUNT1[ix], false);
							if(battleMode == 512) {
								selshStack = AW_COUNT2[ix]; drawAbatSelFairy();
							}
						}
						// The lobby is already on screen after a return, so the intro animation at
						// 192 is skipped.
						battleAdd = 1; goto case 256;
					}
					battleAdd = 1; AW_PHASE[ix] = 192; return;
				case 16:
				case 32:
					// In the town lobby the town's asset is added to the load list; townType above
					// 7 falls back to the asset for town 0.
					filoSetArray(RLT_LOBBY); if(ph == 32 && battleMode == 512) filoSet(268521533+(townType > 7 ? 0 : townType));
					OscHelper.makePipe(); AW_PHASE[ix] = 17; return;
				case 129:
					//テロップ
					if(renTime < 30) {
						return;
					}
					// Wait 30 frames after the fade starts so the message does not appear over the
					// fading screen.
					mesBuffer = new string[2]; mesBuffer[1] = "確認";
					if(battleAdd == 0) {
						mesBuffer[0] = STB_TOWN_NAME[townType*2]+"に、ついた。";
					} else {
						// Enemies whose first word is 256 or more get the "ran away" line; lower
						// ones get the "went somewhere" line.
						mesBuffer[0] = abatList[abatEnemy*8] >= 256 ? abatName[abatEnemy]+"は、\nどこかに逃げていった。" : abatName[abatEnemy]+"は、\nどこかにいってしまった。";
					}
					GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256); AW_PHASE[ix]++; return;
				case 130:
					if(dipaAct > 0) return;
					if(battleAdd == 20) {
						goto case 132;
					} else if(battleAdd == 19) {
						recordData[4] = 0;
						winFixAbat(townType, false);
						goto case 134;
					}
					goto case 160;
				case 132:
					// AW_COUNT1 keeps the defeated enemy's first word so phase 144 can pick the
					// win message and name it.
					recordData[4] = 0; AW_COUNT1[ix] = abatList[abatEnemy*8]; winFixAbat(townType, true);
					calTownFunc(townType);
					goto case 134;
				case 134:
					if(checkOtherUserAbat() < 0) {
						goto case 144;
					}
					// intLocal[1] = 1 tells phase 816 to come back to 144 after fetching another
					// user's team instead of fading to the town lobby.
					intLocal[1] = 1; goto case 784;
				case 144:
					if(AW_COUNT1[ix] >= 768) {
						TutorialFix.setTutoMesOther(null, limitGold() ? 142 : 129, -1, 0, RE_TUMY+tray, 6); AW_PHASE[ix] = 145; return;
					}
					goto case 152;
				case 152:
					// One-time hint: shown only if flag 0x00800000 in recordData[6] is still
					// clear, the town's status byte equals 1, and the town's 64-bit mask has 12 or
					// fewer bits set.
					if((recordData[6] & 0x00800000) == 0 && (recordData[156+townType] & 0xFF00) == 0x0100) {
						j = 0;
						for(i = 0; i < 64; i++) {
							// Each town owns two 32-bit words from recordData[192]; e.g. town 3,
							// bit 40 reads recordData[199] bit 8.
							if((recordData[192+townType*2+i/32] & (1 << (i%32))) != 0) {
								j++;
							}
						}
						if(j <= 12) {
							// The flag is set before the hint is shown, so the hint never appears
							// twice.
							recordData[6] |= 0x00800000;
							TutorialFix.setTutoMesOther(null, 137, -1, 0, RE_TUMY+tray, 6); AW_PHASE[ix] = 153; return;
						}
					}
					goto case 160;
				case 145:
					if(tutoStop) {
						return;
					}
					initMutSel(getAbatName(AW_COUNT1[ix])+"をたおしたよ！", 300, 1);
					AW_PHASE[ix]++; return;
				case 146:
					if(dipaAct > 0) {
						return;
					}
					goto case 148;
				case 148:
					if(recordData[77] != 0) {
						TutorialFix.setTutoMesOther(null, 136, -1, 0, RE_TUMY+tray, 6); AW_PHASE[ix] = 149; return;
					}
					goto case 160;
				case 160:
					battleAdd = 1;
					renewAbatList(); makeLobbyScreen(2); setLobbyKey(1);
					AW_PHASE[ix] = 192; return;
				case 149:
					if(tutoStop) {
						return;
					}
					// Forcing battleMode to 256 makes phase 513 leave the lobby instead of
					// reloading the town lobby.
					battleMode = 256; goto case 512;
				case 153:
					if(tutoStop) {
						return;
					}
					goto case 160;
				case 192:
					if(renTime < 10) {
						return;
					}
					zdexStep1--;
					if(zdexStep1 <= 23) {
						// Intro animation: zdexStep1 counts down from 50 and each sprite is driven
						// by its offset from it; the per-row offset i*3 staggers the bar entries.
						overObjectPos(droBase[39], 6, (170), (334)+GameSub.calVero(1.0f, 0.6f, zdexStep1-10), 0);
						droBase[39].transform.rotation = Quaternion.Euler(0, 0, -GameSub.calVero(-2, 0.7f, zdexStep1-4));
					}
					overObjectPos(droBase[4], 6, GameSub.calVero(-2, 0.2f, zdexStep1-13, zdexStep2-8)*0.25f, (312)+GameSub.calVero(-2, 0.2f, zdexStep1-3, zdexStep2), 0);
					setSpriteSize(droBase[4], (640)-GameSub.calVero(-2, 0.2f, zdexStep1-13, zdexStep2-8)*0.5f, (208)+GameSub.calVero(-2, 0.2f, zdexStep1-13, zdexStep2-8)*1.5f);
					// Only as many bar sprites as both barMax[0] and barDMax[0] allow are moved.
					if(barMax[0] < barDMax[0]) j = barMax[0]; else j = barDMax[0];
					for(i = 0; i < j; i++) {
						overObjectPos(droBase[40+i], 2, 0, (524)+i*80+zdexPos1+GameSub.calVero(0, 2, zdexStep1-zdexStep2+i*3), 0);
					}
					if(zdexStep1 > 0) return;
					setOyakoDroid(null, 0, droBase, 5); killDroid(droBase, 39, 1);
					if(recordData[77] > 0) {
						// The held gift is handed over only when there is space; otherwise
						// recordData[77] stays set and the item is offered again on the next
						// return.
						if(checkHaveSpace(recordData[77]) > 0) {
							mesBuffer = new string[1]; mesBuffer[0] = "よう。さっき預かっといた\n"+getItemName(recordData[77])+"を渡しとくぜ。";
							getItem(recordData[77], 1); recordData[77] = 0;
							OscHelper.saveRecord(true);
						} else {
							mesBuffer = new string[2];
							mesBuffer[0] = "よう。さっき預かっといた\n"+getItemName(recordData[77])+"を\n渡しとく……";
							mesBuffer[1] = "なんだ、まだ持てないのか。\nじゃあもうちょい預かっておくよ。";
						}
						talkLobby(mesBuffer, 1, 2);
						AW_PHASE[ix] = 196; return;
					}
					lobbyDefaultTalk();
					goto case 256;
				case 196:
					if(tutoStop) {
						return;
					}
					if(recordData[77] != 0) {
						// A gift still held makes the player leave through 512 instead of staying
						// in the lobby.
						goto case 512;
					}
					goto case 256;
				case 256:
					roAction = 1;
					AW_PHASE[ix] = 257; return;
				case 257:
					if(checkKlog()) {
						createKlogSend(true); makeComuSeq(38); AW_PHASE[ix] = 258; return;
					}
					goto case 259;
				case 258:
					if(coseqAct > 0) {
						return;
					}
					if(ComuController.comuResult > 0) {
						closeKlog(true);
					}
					// The phase is set back to 257 so the next frame checks again for another
					// pending send.
					AW_PHASE[ix] = 257; goto case 259;
				case 259:
					if(talkType > 0) {
						if(tutoStop) {
							return;
						}
						talkLobby("さあ、どうする？", 0, 2);
					} else if(drawTalkLobby(TAP_UP)) {
					}
					// i is the soft-key index; 0 leaves, 1 opens the shop, 3 opens the book, 5
					// confirms, 6 and 7 move the selection.
					for(i = 0; i < 8; i++) {
						if(checkST(i)) {
							safeMemory(200);
							switch(i) {
								case 0:
									playSE(6, 0); AW_PHASE[ix] = 512; return;
								case 1:
									playSE(9, 0);
									setFade(129, 256, 0, -1); AW_PHASE[ix] = 1024; return;
								case 3:
									playSE(9, 0);
									setFade(129, 256, 0, -1); AW_PHASE[ix] = 1280; return;
								case 5:
									playSE(9, 0); skeyAgain(i);
									AW_PHASE[ix] = 264; return;
								case 6:
								case 7:
									playSE(9, 0); skeyAgain(i);
									// selshStack is kept within 0 .. selshVolm-1.
									if(i == 6 && selshStack > 0) selshStack--;
									if(i == 7 && selshStack < selshVolm-1) selshStack++;
									drawAbatSelFairy();
									return;
							}
						}
					}
					OscHelper.moveMegaPanel(0); OscHelper.moveGenList(0, true);
					// In a town, a held strong enemy (first word 768 or more) with no flag in bits
					// 16 to 23 of its second word goes to REC_GENGEM first; phase 288 then adds
					// 0x10000 to that word so this path runs only once.
					if(battleMode == 512 &&
					   barHold[0] >= 0 && abatList[abatEnemy*8] >= 768 && (abatList[abatEnemy*8+1] & 0xFF0000) == 0) {
						AW_PHASE[ix] = REC_GENGEM; return;
					} else if(townTarget && TAP_UP && checkGoLobby()) {
						townTarget = false;
					} else {
						return;
					}
					goto case 264;
				case 264:
					if(battleMode == 256) {
						goto case 768;
					}
					goto case 2048;
				case 288:
					if(chapan != 0) {
						return;
					}
					lobbySelOff(false);
					abatList[abatEnemy*8+1] += 0x10000;
					saveTownFile(townType);
					Character.makeMesBattleAdvBoss(abatList[abatEnemy*8], townType, 0);
					talkLobby(mesBuffer, 1, 2); AW_PHASE[ix] = 2056; return;
				case 512:
					OscHelper.saveRecord(false);
					// The phase is set before falling into 513 so that later frames keep polling
					// the fade.
					setFade(129, 256, 0, -1); AW_PHASE[ix] = 513; goto case 513;
				case 513:
					if(!checkFade(true)) {
						return;
					}
					if(battleMode == 256) {
						eraseAbatArray(); eraseRankingArray();
						nextProcess(GAME_ESCAPE_S);
					} else {
						battleMode = 256; battleAdd = 0; OscHelper.cutMaterial(21);
						AW_PHASE[ix] = 128;
					}
					return;
				case 768:
					mesBuffer = new string[3];
					// Selection goes on to ITEM_TICKET_M, which is handled as phase 769.
					mesBuffer[0] = STB_TOWN_NAME[shopArray[selshItem]*2]+"に行きますか？";
					mesBuffer[1] = "はい";
					mesBuffer[2] = "いいえ";
					GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
					AW_PHASE[ix] = ITEM_TICKET_M; return;
				case 769:
					if(dipaAct > 0) return;
					if(dipaRet != 1) {
						setLobbyKey(3); goto case 256;
					}
					townType = shopArray[selshItem]; calTownFunc(townType); calUserBat();
					goto case 770;
				case 770:
					// A result of 0 or less from loadTownFile builds a fresh town; otherwise
					// expired timers are dropped and the list is rebuilt once abatTime has passed,
					// or always when ABAT_SHORT is set.
					i = loadTownFile(townType);
					if(i <= 0) {
						createTownList(townType, true); makeAbatTime();
						saveTownFile(townType); OscHelper.saveRecord(false);
					} else {
						if(delAbatTime(townType)) {
							saveTownFile(townType);
						}
						if(ABAT_SHORT || abatTime <= GameSub.getNowMin()) {
							checkBossPhase(townType);
							createTownList(townType, false);
							makeAbatTime(); saveTownFile(townType);
						}
					}
					intLocal[1] = 0;
					if(checkOtherUserAbat() < 0) {
						goto case 816;
					}
					goto case 784;
				case 784:
					if(rankID == null) {
						// With no ranking list loaded yet, fetch it first; CUB[16] gets 1, 5 or 9.
						CUB[16] = 1+makeRandomInt(3)*4;
						goto case 785;
					}
					goto case 800;
				case 785:
					makeComuSeq(33); AW_PHASE[ix] = 786; return;
				case 786:
					if(coseqAct > 0) {
						return;
					}
					if(ComuController.comuResult < 0) goto case 816;
					if(rankVolm == 0) goto case 816;
					goto case 800;
				case 800:
					// tempA gathers IDs already in the town (entries with first word 8 to 11) plus
					// the player's own, so none of them is pulled again; the extra slot fits
					// userID.
					int[] tempA = new int[abatAll+1];
					int k = 0;
					for(i = 0; i < abatAll; i++) {
						if(abatList[i*8] >= 8 && abatList[i*8] < 12) {
							tempA[k++] = abatList[i*8+1];
						}
					}
					tempA[k++] = userID;
					int fixc = 4; int rand = 0;
					// Up to 4 random picks; if every pick is a duplicate or out of range, fixc
					// ends at -1 and the fetch is skipped.
					while(--fixc >= 0) {
						rand = makeRandomInt(rankVolm); if(rand < 0 || rand >= rankID.Length) continue;
						for(i = 0; i < k; i++) {
							if(tempA[i] == rankID[rand]) break;
						}
						if(i == k) {
							break;
						}
					}
					if(fixc < 0) goto case 816;
					intLocal[0] = rand; sndBuffer[0] = rankID[intLocal[0]];
					makeComuSeq(34); AW_PHASE[ix] = 801; return;
				case 801:
					if(coseqAct > 0) {
						return;
					}
					if(ComuController.comuResult < 0) goto case 816;
					// The fetched team is stored only if it has at least as many members as the
					// town's enemy count.
					if(abatComVolm >= abatVolTownEne) {
						setAbatFairyOTH(intLocal[0]); saveTownFile(townType);
					}
					goto case 816;
				case 816:
					if(intLocal[1] > 0) {
						goto case 144;
					}
					setFade(129, 256, 0, -1); AW_PHASE[ix] = 817; return;
				case 817:
					if(!checkFade(true)) {
						return;
					}
					battleMode = 512; battleAdd = 0; AW_PHASE[ix] = 128;
					return;
				case 1024:
					if(!checkFade(true)) {
						return;
					}
					// Lobby scroll, held bar and selection are kept in ActorPosY, AW_COUNT1 and
					// AW_COUNT2 so that phase 128 can restore them with battleAdd 2.
					ActorPosY[ix] = megaY[0]; AW_COUNT1[ix] = barHold[0]; AW_COUNT2[ix] = selshStack; roAction = 0;
					seniFix(false, true, false);
					bootShop(GSHOP_MAIN, 0);
					AW_PHASE[ix]++; return;
				case 1025:
					if(shopBusy >= 256) {
						return;
					}
					safeMemory(500);
					battleAdd = 2; megaY[0] = ActorPosY[ix]; AW_PHASE[ix] = 32; return;
				case 1280:
					if(!checkFade(true)) {
						return;
					}
					ActorPosY[ix] = megaY[0]; AW_COUNT1[ix] = barHold[0];
					AW_COUNT2[ix] = selshStack; roAction = 0;
					seniFix(false, true, false);
					CUB[14] = 0; Character.bootZukan(abat1P+4096, 48);
					AW_PHASE[ix]++; return;
				case 1281:
					if(zukanBusy >= 256) {
						return;
					}
					safeMemory(200);
					seniFix(false, true, false);
					battleAdd = 2; megaY[0] = ActorPosY[ix]; AW_PHASE[ix] = 32; return;
				case 2048:
					mesBuffer = new string[3];
					mesBuffer[1] = "はい";
					mesBuffer[2] = "いいえ";
					mesBuffer[0] = abatName[abatEnemy]+"と\nバトルしますか？";
					GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256); AW_PHASE[ix] = 2049; return;
				case 2049:
					if(dipaAct > 0) return;
					if(dipaRet != 1) {
						setLobbyKey(7); goto case 256;
					}
					lobbySelOff(false);
					// Only held enemies of 768 or more go through the boss checks; finding any
					// other set bit in the town mask gives a refusal message instead of the
					// battle.
					if(abatList[abatEnemy*8] >= 512 && abatList[abatEnemy*8] >= 768) {
						j = abatList[abatEnemy*8+3];
						for(i = 0; i < 64; i++) {
							if(i == j) continue;
							if((recordData[192+townType*2+i/32] & (1 << (i%32))) != 0) {
								break;
							}
						}
						if(i < 64) {
							Character.makeMesBattleAdvBoss(abatList[abatEnemy*8], townType, 1);
							talkLobby(mesBuffer, 1, 2); AW_PHASE[ix] = 2056; return;
						} else if((abatList[abatEnemy*8] & 0xFF) == 6 && zukanData[39][0] < 40) {
							Character.makeMesBattleAdvBoss(abatList[abatEnemy*8], townType, 7);
							talkLobby(mesBuffer, 1, 2); AW_PHASE[ix] = 2056; return;
						}
					}
					abatVolEne = abatList[abatEnemy*8+2];
					Character.makeMesBattleAdvStart(abatList[abatEnemy*8], townType);
					talkLobby(mesBuffer, 1, 2); AW_PHASE[ix]++; return;
				case 2050:
					if(drawTalkLobby(TAP_UP)) {
						AW_PHASE[ix] = PHP_LOBBY_BATTLE; return;
					}
					return;
				case 2056:
					if(drawTalkLobby(TAP_UP)) {
						lobbySelOff(false); lobbySelOn(selshItem, false); setLobbyKey(3);
						goto case 256;
					}
					return;
				case 2304:
					setFade(129, 256, 0, -1);
					AW_PHASE[ix]++; return;
				case 2305:
					if(!checkFade(true)) {
						return;
					}
					roAction = 0; abatSerMy = abatSerEne = abatSerial = 0; abatHist = new int[abatVolMy];
					battleMode = 768;
					battleAdd = 0; goto case 2368;
				case 2368:
					seniFix(false, true, false);
					Character.bootZukan(abat1P+4096, 48);
					AW_PHASE[ix] = 2372; return;
				case 2372:
					if(zukanBusy >= 256) {
						return;
					}
					safeMemory(200);
					seniFix(false, true, false);
					if(battleAdd == 19 || battleAdd == 20) {
						battleMode = 512; AW_PHASE[ix] = 32; return;
					} else goto case 2400;
				case 2400:
					battleMode = 1024;
					makeAct(11264, 2, 0); AW_PHASE[ix] = 2408; return;
				case 2408:
					if(battleMode != 1280) {
						return;
					}
					// battleAdd 3 replays a battle without moving on to the next opponent.
					if(battleAdd != 3) abatSerial++;
					battleMode = 768; goto case 2368;
			}
		} else if(pmode == LOBBY_VSBAT) {
			switch(ph) {
				case 0:
					shopMode = LOBBY_VSBAT; abat1P = 0;
					battleMode = BMD_VSLOBBY; battleAdd = 0; goto case 16;
				case 16:
					filoSetArray(RLT_LOBBY); OscHelper.makePipe(); AW_PHASE[ix] = 17; return;
				case 17:
					if(!checkLoad()) {
						return;
					}
					OscHelper.EnableBanner(); goto case 128;
				case 128:
					CUB[12] = 0;
					calLobbyList(); makeLobbyScreen(3);
					zdexStep1 = 50; renTime = 0; playBGM(258, 0);
					setFade(1, 512, 0, -1);
					AW_PHASE[ix] = 144; return;
				case 144:
					if(renTime < 10) {
						return;
					}
					// battleAdd above 0 means a versus battle just ended: the rule owner goes to
					// rule select again, the other player waits on the owner.
					if(battleAdd > 0) { //対戦画面から戻ってきた
						if(cvsRule) {
							cvsData[0] = 256;
							AW_PHASE[ix] = 192; return;
						} else {
							cvsSubFix = 4;
							initComuVSB("先ほど負けた\n"+cvsVName+"が、\nただいまルール選択中です。",
							            cvsCWait*60, false, 100);
							AW_PHASE[ix] = 168; return;
						}
					}
					mesBuffer = new string[3];
					mesBuffer[0] = "バトルするには\n合言葉をふたりで決めてね。\n（合言葉は1～9文字で！）";
					mesBuffer[1] = "合言葉を入れる";
					mesBuffer[2] = "やめる";
					GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
					// Default choice is "enter passphrase", so cancelling the dialog by other
					// means does not count as quitting.
					dipaRet = 1;
					AW_PHASE[ix] = 146;
					return;
				case 146:
					if(dipaAct > 0) return;
					if(dipaRet != 1) {
						setFade(129, 256, 0, -1); AW_PHASE[ix] = 512; return;
					}
					initKeyIn(battlePass);
					AW_PHASE[ix] = 148; return;
				case 148:
					j = moveKeyIn();
					if(j == 0) {
						return;
					} else if(j < 0) {
						setFade(129, 256, 0, -1); AW_PHASE[ix] = 512; return;
					} else if(intext.Length == 0 || intext.Length > 9) { //文字数チェック
						mesBuffer = new string[3];
						mesBuffer[0] = "合言葉は1から9文字までです。\n再入力しますか？";
						mesBuffer[1] = "はい";
						mesBuffer[2] = "いいえ";
						GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
						AW_PHASE[ix] = 146; return;
					}
					ExGraph.getSizeString(intext, 32, 32, 40, null);
					// Rejected if the text measures taller than one 32-pixel line or has no width,
					// as well as when the measure flags a bad glyph or command.
					if(mojiError || mojiCommand || mesvec2.y > 32 || mesvec2.x == 0) {
						mesBuffer = new string[3];
						mesBuffer[0] = "使えない文字が混じっています。\n再入力しますか？";
						mesBuffer[1] = "はい";
						mesBuffer[2] = "いいえ";
						GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
						AW_PHASE[ix] = 146; return;
					}
					comuString[0] = battlePass = intext;
					cvsSubFix = 0;
					initComuVSB("通信中。\n対戦条件を初期化しています。",
						        0, false, 100);
					AW_PHASE[ix] = 150; return;
				case 150:
					if(moveComuSeq()) {
						return;
					} else if(co_Break || ComuController.comuResult < 0) {
						setFade(129, 256, 0, -1); AW_PHASE[ix] = 512; return;
					}
					cvsSubFix = 1;
					initComuVSB("通信中。\n相手の応答を待っています。",
						        0, false, 100);
					AW_PHASE[ix] = 152; return;
				case 152:
					if(moveComuSeq()) {
						return;
					} else if(co_Break || ComuController.comuResult <= -100) {
						setFade(129, 256, 0, -1); AW_PHASE[ix] = 512; return;
					}
					if(ComuController.comuResult < 0) {
						mesBuffer = new string[3];
						if(ComuController.comuResult == -11) {
							mesBuffer[0] = "指定した合言葉が\n見つかりません。\n再入力しますか？";
						} else {
							mesBuffer[0] = "相手がバトルできないようです。\n再入力しますか？";
						}
						AW_PHASE[ix] = 148;
						mesBuffer[1] = "はい";
						mesBuffer[2] = "いいえ";
						GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
						AW_PHASE[ix] = 146; return;
					}
					// rcvBuffer[0] 10 means both sides are matched; anything else waits again
					// using cvsCWait seconds at 60 frames each.
					if(rcvBuffer[0] == 10) {
						AW_PHASE[ix] = 160; return;
					}
					cvsSubFix = 2;
					initComuVSB("通信中。\n相手の応答を待っています。",
						        cvsCWait*60, false, 100);
					AW_PHASE[ix] = 152; return;
				case 160:
					fillArray(cvsData, 0);
					// The player whose ID comes first in rcvBuffer is host and rule owner; the
					// other side's ID is always kept in cvsVID.
					if(userID == rcvBuffer[1]) {
						cvsOya = true; cvsRule = true;
						cvsVID = rcvBuffer[2];
					} else {
						cvsOya = false; cvsRule = false;
						cvsVID = rcvBuffer[1];
					}
					sndBuffer[0] = cvsVID;
					makeComuSeq(35); AW_PHASE[ix] = 162; return;
				case 162:
					if(coseqAct > 0) return;
					if(ComuController.comuResult < 0) {
						setFade(129, 256, 0, -1);
						AW_PHASE[ix] = 512; return;
					} else {
						cvsSerial = 0;
						// Per-monster column 103 is reset for all 210 entries before every new
						// versus session.
						for(j = 0; j < 210; j++) {
							zukanData[j][103] = 0;
						}
						if(cvsRule) {
							battleAdd = 1; AW_PHASE[ix] = 192; return;
						} else {
							cvsSubFix = 4;
							initComuVSB("先に合言葉を入力した\n「"+cvsVName+"」が\nルールを選択しています。",
							            cvsCWait*60, false, 100);
							AW_PHASE[ix] = 168; return;
						}
					}
				case 168:
					if(moveComuSeq()) {
						return;
					} else if(co_Break || ComuController.comuResult <= -100) {
						setFade(129, 256, 0, -1); AW_PHASE[ix] = 512; return;
					}
					if(ComuController.comuResult < 0) {
						mesBuffer = new string[2]; mesBuffer[1] = "確認";
						mesBuffer[0] = "バトルできない状態のようです。";
						GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
						AW_PHASE[ix] = 172; return;
					}
					// cvsData[0] 256 is the rule owner's confirm code; any other value is a
					// cancel.
					if(cvsData[0] == 256) {
						setFade(129, 256, 0, -1);
						AW_PHASE[ix] = PHP_LOBBY_BATTLE; return;
					}
					mesBuffer = new string[2]; mesBuffer[1] = "確認";
					mesBuffer[0] = "相手がバトルを\nキャンセルしました。";
					GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
					AW_PHASE[ix] = 172; return;
				case 172:
					if(dipaAct > 0) return;
					goto case 260;
				case 192:
					if(renTime < 10) {
						return;
					}
					zdexStep1--;
					if(zdexStep1 <= 23) {
						overObjectPos(droBase[39], 6, (170), (334)+GameSub.calVero(1.0f, 0.6f, zdexStep1-10), 0);
						droBase[39].transform.rotation = Quaternion.Euler(0, 0, -GameSub.calVero(-2, 0.7f, zdexStep1-4));
					}
					overObjectPos(droBase[4], 6, GameSub.calVero(-2, 0.2f, zdexStep1-13, zdexStep2-8)*0.25f, (312)+GameSub.calVero(-2, 0.2f, zdexStep1-3, zdexStep2), 0);
					setSpriteSize(droBase[4], (640)-GameSub.calVero(-2, 0.2f, zdexStep1-13, zdexStep2-8)*0.5f, (208)+GameSub.calVero(-2, 0.2f, zdexStep1-13, zdexStep2-8)*1.5f);
					if(barMax[0] < barDMax[0]) j = barMax[0]; else j = barDMax[0];
					for(i = 0; i < j; i++) {
						overObjectPos(droBase[40+i], 2, 0, (524)+i*80+zdexPos1+GameSub.calVero(0, 2, zdexStep1-zdexStep2+i*3), 0);
					}
					if(zdexStep1 > 0) return;
					setOyakoDroid(null, 0, droBase, 5); killDroid(droBase, 39, 1);
					lobbyDefaultTalk();
					setLobbyKey(1); goto case 256;
				case 256:
					AW_PHASE[ix] = 257; return;
				case 257:
					if(checkST(0)) {
						safeMemory(200); playSE(6, 0);
						cvsData[0] = 257;
						cvsData[1] = townType;
						cvsSubFix = 3;
						makeComuSeq(37); AW_PHASE[ix] = 258; return;
					} else if(checkST(5)) {
						safeMemory(200); playSE(9, 0);
						skeyAgain(5);
						AW_PHASE[ix] = 2048; return;
					}
					OscHelper.moveMegaPanel(0); OscHelper.moveGenList(0, true);
					if(townTarget && TAP_UP && checkGoLobby()) {
						townTarget = false; goto case 2048;
					}
					return;
				case 258:
					if(coseqAct > 0) return;
					goto case 260;
				case 260:
					// Only the host with an open session sends the close notice before leaving.
					if(cvsOya && cvsTID > 0) {
						cvsSubFix = 6;
						makeComuSeq(37); AW_PHASE[ix] = BGM_TOPPING; return;
					} else {
						setFade(129, 256, 0, -1); AW_PHASE[ix] = 512; return;
					}
				case 261:
					if(coseqAct > 0) return;
					setFade(129, 256, 0, -1); AW_PHASE[ix] = 512;
					return;
				case 2048:
					mesBuffer = new string[3];
					mesBuffer[1] = "はい";
					mesBuffer[2] = "いいえ";
					mesBuffer[0] = "このルールでバトルしますか？";
					GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256); AW_PHASE[ix] = 2049; return;
				case 2049:
					if(dipaAct > 0) return;
					if(dipaRet != 1) {
						setLobbyKey(3); goto case 256;
					}
					AW_PHASE[ix]++; return;
				case 2050:
					cvsData[0] = 256;
					cvsData[1] = townType;
					cvsSubFix = 3;
					initComuVSB("通信中。\n相手の応答を待っています。",
						        0, false, 100);
					AW_PHASE[ix] = 2051; return;
				case 2051:
					if(moveComuSeq()) {
						return;
					} else if(co_Break || ComuController.comuResult <= -100) {
						setFade(129, 256, 0, -1); AW_PHASE[ix] = 512; return;
					}
					if(ComuController.comuResult < 0) {
						mesBuffer = new string[2]; mesBuffer[1] = "確認";
						mesBuffer[0] = "相手がバトルできない\n状態のようです。";
						GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
						AW_PHASE[ix] = 172; return;
					}
					setFade(129, 256, 0, -1);
					AW_PHASE[ix] = PHP_LOBBY_BATTLE; return;
				case 2304:
					if(!checkFade(true)) {
						return;
					}
					if(!cvsRule) {
						//来たモンスターによって地域情報をセットする
						townType = cvsData[1]; calTownFunc(townType);
						i = abatVolMy; abatVolMy = abatVolTownEne; abatVolTownEne = i;
					}
					abatSerMy = abatSerEne = abatSerial = 0;
					//AI対戦と同じようにする
					abatVolEne = abatVolTownEne; abatEnemy = 0;
					abatName = new string[1]; abatName[0] = cvsVName;
					abatHist = new int[abatVolMy];
					// Versus reuses the AI battle path with a single enemy entry built from the
					// opponent's name.
					abatList = new int[8]; abatList[0] = 0;
					abatFairy = new int[1][]; abatFairy[0] = new int[abatVolEne*8];
					abatFName = new string[1][]; abatFName[0] = new string[abatVolEne];
					battleMode = 8704;
					battleAdd = 0; goto case 2368;
				case 2368:
					seniFix(false, true, false); Character.bootZukan(abat1P+4096, 48);
					AW_PHASE[ix] = 2372; return;
				case 2372:
					if(zukanBusy >= 256) {
						return;
					}
					safeMemory(200); seniFix(false, true, false);
					if(battleAdd == 19 || battleAdd == 20) {
						battleMode = BMD_VSLOBBY; AW_PHASE[ix] = 16; return;
					} else if(battleAdd == 31) {
						AW_PHASE[ix] = 512; return;
					} else goto case 2400;
				case 2400:
					battleMode = BMD_VSBATTLE;
					makeAct(11264, 2, 0); AW_PHASE[ix] = 2408; return;
				case 2408:
					if(battleMode != 9216) {
						return;
					}
					abatSerial++;
					battleMode = 8704; goto case 2368;
				case 512:
					if(!checkFade(true)) {
						return;
					}
					eraseAbatArray(); eraseRankingArray();
					nextProcess(GAME_ESCAPE_S);
					return;
			}
		}
	}
}
