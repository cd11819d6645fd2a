/*
 * Runs the battle lobby as a per-frame phase machine. procAbat is called with the phase stored in
 * AW_PHASE[ix]. Each case either returns to wait for a fade, dialog, comms sequence, shop or
 * zukan, or it moves on by setting the next phase or jumping with goto. LOBBY_MAIN covers the town
 * list, town enemies, shop, zukan and battles against generated enemies; LOBBY_VSBAT matches two
 * players by a passphrase. The parallel arrays abatList (SIZEOF_ALI ints per entry), abatName,
 * abatFairy and abatFName are indexed by the same entry number. shopArray maps list rows to
 * entries or towns, per-town files store the entry list, and recordData holds town progress bits.
 */
using UnityEngine;



public partial class gameMain:GameContext {
	/// <summary>
	/// ix is the actor slot whose AW_PHASE/AW_COUNT values hold this machine's state; ph is that
	/// slot's current phase. Waiting phases return without changing AW_PHASE, so the same case runs
	/// again next frame.
	/// </summary>
	public void procAbat(int ix, int pmode, int ph) {
		int i, j;
		if(pmode == LOBBY_MAIN) {
			// Phase 0 skips robbyDetail. Once phase 256 sets roAction to 1, the second-tap flag
			// and the fairy sway keep updating in every later phase until shop, zukan or battle
			// clears roAction.
			if(ph > 0) {
				if(roAction != 0) robbyDetail(roAction);
			}
			switch(ph) {
				case 0:
					AW_ASTS[ix] |= 64;
					shopMode = LOBBY_MAIN;
					
					// A REC_TEPS value of 16 or more skips the lobby build and goes straight to
					// fairy selection. The enemy fairy count comes from the current entry's third
					// word, and abatHist is refilled from REC_ABAT_HIST.
					if(recordData[REC_TEPS] >= 16) {
						abatVolEne = abatList[abatEnemy*SIZEOF_ALI+2]; abatHist = new int[abatVolMy];
						for(i = 0; i < abatHist.Length; i++) abatHist[i] = recordData[REC_ABAT_HIST+i];
						battleMode = BMD_SELECT;
						goto case 2368;
					}
					// The normal start clears the chosen fairy and roAction, then loads the lobby
					// images through phase 16.
					abat1P = 0; roAction = 0; Character.openAbatWait(); checkMainScenario();
					battleMode = BMD_LOBBY; battleAdd = 0;
					goto case 16;
				case 17:
					if(!checkLoad()) {
						return;
					}
					// Phase 128 is reached again after every reload (phases 16 and 32). battleAdd
					// tells it why: 0 means fresh, 1 means in the list, 2 means back from shop or
					// zukan, and 19 or 20 means back from a battle.
					OscHelper.banOn(); goto case 128;
				case 128:
					CUB[CUB_SHOP] = 0;
					if(battleMode == BMD_LOBBY) {
						calLobbyList();
						// makeLobbyScreen bits: 1 draws the base, 2 draws the list, 4 keeps the
						// entrance position and list scroll. So 7 and 5 are used when returning
						// from shop or zukan, and 3 or 1 otherwise. Town mode draws its list
						// further down, after the entries are updated.
						makeLobbyScreen(battleAdd == 2 ? 7 : 3);
					} else {
						makeLobbyScreen(battleAdd == 2 ? 5 : 1);
					}
					zdexStep1 = 50; renTime = 0; playBGM(BGM_SELECT, 0);
					if(battleMode == BMD_TOWN) {
						// A town just entered (0) or a won battle (20) first shows a caption
						// through phase 129 before any list appears.
						if(battleAdd == 0 || battleAdd == 20) {
							setFade(1, 256, 0, -1);
							skeyReset(); AW_PHASE[ix] = 129;
							return;
						} else if(battleAdd == 1) {
							// Back in town with battleAdd 1, entries whose expiry minute has
							// passed are dropped and the file is rewritten.
							if(delAbatTime(townType)) {
								saveTownFile(townType);
							}
						} else if(battleAdd == 19) {
							// A returned battle with battleAdd 19 clears REC_TEPS at once. When
							// clearMission is negative and the enemy is below 256 (not an
							// underling or boss), the caption path is taken.
							recordData[REC_TEPS] = 0; OscHelper.saveRecord(true);
							if(clearMission < 0 && abatList[abatEnemy*SIZEOF_ALI] < 256) {
								setFade(1, 256, 0, -1);
								skeyReset(); AW_PHASE[ix] = 129;
								return;
							}
						}
						renewAbatList();
						makeLobbyScreen(battleAdd == 2 ? 6 : 2);
					}
					setLobbyKey(1); setFade(1, 512, 0, -1);
					// Returning from shop or zukan skips the entrance animation. The held row is
					// restored from AW_COUNT1 (or the default talk is shown when it was -1), the
					// fairy index comes from AW_COUNT2, and input resumes at phase 256. Any other
					// entry plays the animation in phase 192.
					if(battleAdd == 2) {
						setOyakoDroid(null, 0, droBase, 5); killDroid(droBase, 39, 1);
						if(AW_COUNT1[ix] < 0) {
							lobbyDefaultTalk();
						} else {
							changeLobbyHold(0, -1, AW_COUNT1[ix], false);
							if(battleMode == BMD_TOWN) {
								selshStack = AW_COUNT2[ix]; drawAbatSelFairy();
							}
						}
						battleAdd = 1; goto case 256;
					}
					battleAdd = 1; AW_PHASE[ix] = 192; return;
				case 16:
				case 32:
					// Town backgrounds are REM_LOBBY_BG01 plus townType for towns 0 to 7. Any town
					// above 7 uses the first one.
					filoSetArray(RLT_LOBBY); if(ph == 32 && battleMode == BMD_TOWN) filoSet((LOAD_IMAGE|(MAB_BG<<12)|REM_LOBBY_BG01)+(townType > 7 ? 0 : townType));
					OscHelper.makePipe(); AW_PHASE[ix] = 17; return;
				case 129:
					//テロップ
					if(renTime < 30) {
						return;
					}
					// Waits 30 frames of renTime before the caption. battleAdd 0 gives the arrival
					// text; otherwise the enemy-gone text is shown, with a different sentence for
					// entries of kind 256 or more.
					mesBuffer = new string[2]; mesBuffer[1] = "確認";
					if(battleAdd == 0) {
						mesBuffer[0] = STB_TOWN_NAME[townType*2]+"に、ついた。";
					} else {
						mesBuffer[0] = abatList[abatEnemy*SIZEOF_ALI] >= 256 ? abatName[abatEnemy]+"は、\nどこかに逃げていった。" : abatName[abatEnemy]+"は、\nどこかにいってしまった。";
					}
					GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256); AW_PHASE[ix]++; return;
				case 130:
					// After the caption closes: 20 goes to the win path (132), 19 records the loss
					// and removes the enemy (134), and any other value goes straight to the list
					// (160).
					if(dipaAct > 0) return;
					if(battleAdd == 20) {
						goto case 132;
					} else if(battleAdd == 19) {
						recordData[REC_TEPS] = 0;
						winFixAbat(townType, false);
						goto case 134;
					}
					goto case 160;
				case 132:
					// AW_COUNT1 keeps the beaten entry's kind, because the call after it erases
					// that entry. Phases 144 and 145 read it to spot a boss (768 or more) and to
					// name it.
					recordData[REC_TEPS] = 0; AW_COUNT1[ix] = abatList[abatEnemy*SIZEOF_ALI]; winFixAbat(townType, true);
					calTownFunc(townType);
					goto case 134;
				case 134:
					// If an empty other-user slot is left, intLocal[1] = 1 makes phase 816 return
					// here through 144 after the ranking fill, instead of fading into the town
					// again.
					if(checkOtherUserAbat() < 0) {
						goto case 144;
					}
					intLocal[1] = 1; goto case 784;
				case 144:
					// A beaten boss triggers a tutorial message whose id depends on limitGold(),
					// then the defeat banner (145, 146), then the held-item check (148).
					if(AW_COUNT1[ix] >= 768) {
						TutorialFix.setTutoMesOther(null, limitGold() ? 142 : 129, -1, 0, RE_TUMY+tray, 6); AW_PHASE[ix] = 145; return;
					}
					goto case 152;
				case 152:
					// One-time hint: the hint bit must be clear and the town's upper state byte
					// must equal 0x100 (boss phase). Set bits across the town's two map words are
					// counted. For example, checkBossPhase sets bits 0 to 19 and 31, which is 21
					// bits; after 9 underlings are beaten, 12 remain and the hint fires.
					if((recordData[REC_HINTBIT] & 0x00800000) == 0 && (recordData[REC_ABAT_TOWN+townType] & 0xFF00) == 0x0100) {
						j = 0;
						for(i = 0; i < 64; i++) {
							if((recordData[REC_ABAT_TMAP+townType*2+i/32] & (1 << (i%32))) != 0) {
								j++;
							}
						}
						if(j <= 12) {
							recordData[REC_HINTBIT] |= 0x00800000;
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
					if(recordData[REC_ABAT_ITEM] != 0) {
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
					// Leaving after the held-item message sets lobby mode, so phase 513 exits the
					// whole lobby process instead of returning to the town list.
					battleMode = BMD_LOBBY; goto case 512;
				case 153:
					if(tutoStop) {
						return;
					}
					goto case 160;
				case 192:
					if(renTime < 10) {
						return;
					}
					// Entrance animation: after 10 frames, zdexStep1 counts down from 50 by one
					// per frame. droBase[39] moves only once the counter reaches 23 or less, and
					// one list row slides in for each of the smaller of barMax[0] and barDMax[0].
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
					// A stored prize item is handed over only when checkHaveSpace reports room.
					// Otherwise it stays in REC_ABAT_ITEM, and phase 196 sends the player out of
					// the lobby (512) instead of to input.
					if(recordData[REC_ABAT_ITEM] > 0) {
						if(checkHaveSpace(recordData[REC_ABAT_ITEM]) > 0) {
							mesBuffer = new string[1]; mesBuffer[0] = "よう。さっき預かっといた\n"+getItemName(recordData[REC_ABAT_ITEM])+"を渡しとくぜ。";
							getItem(recordData[REC_ABAT_ITEM], 1); recordData[REC_ABAT_ITEM] = 0;
							OscHelper.saveRecord(true);
						} else {
							mesBuffer = new string[2];
							mesBuffer[0] = "よう。さっき預かっといた\n"+getItemName(recordData[REC_ABAT_ITEM])+"を\n渡しとく……";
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
					if(recordData[REC_ABAT_ITEM] != 0) {
						goto case 512;
					}
					goto case 256;
				case 256:
					// roAction = 1 turns on robbyDetail for the input phases.
					roAction = 1;
					AW_PHASE[ix] = 257; return;
				case 257:
					// Pending log data is sent with comms 38 first. It is closed only on a
					// positive result, and then input continues in the same frame.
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
					AW_PHASE[ix] = 257; goto case 259;
				case 259:
					// talkType above 0 means a multi-line tutorial window is open. Once it closes,
					// the single-line prompt replaces it; otherwise the balloon text is advanced.
					if(talkType > 0) {
						if(tutoStop) {
							return;
						}
						talkLobby("さあ、どうする？", 0, 2);
					} else if(drawTalkLobby(TAP_UP)) {
					}
					// Soft keys: 0 leaves, 1 opens the shop, 3 opens the zukan, 5 decides, and 6/7
					// step the fighting fairy within 0 to selshVolm-1. Keys 2 and 4 have no case.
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
									if(i == 6 && selshStack > 0) selshStack--;
									if(i == 7 && selshStack < selshVolm-1) selshStack++;
									drawAbatSelFairy();
									return;
							}
						}
					}
					OscHelper.moveMegaPanel(0); OscHelper.moveGenList(0, true);
					// In a town, a held strong enemy (first word 768 or more) with no flag in bits
					// 16 to 23 of its second word goes to phase 288 first; phase 288 then adds
					// 0x10000 to that word so this path runs only once.
					if(battleMode == BMD_TOWN &&
					   barHold[0] >= 0 && abatList[abatEnemy*SIZEOF_ALI] >= 768 && (abatList[abatEnemy*SIZEOF_ALI+1] & 0xFF0000) == 0) {
						AW_PHASE[ix] = 288; return;
					} else if(townTarget && TAP_UP && checkGoLobby()) {
						townTarget = false;
					} else {
						return;
					}
					goto case 264;
				case 264:
					// In the lobby, deciding opens the town confirm; in a town, it opens the
					// battle confirm.
					if(battleMode == BMD_LOBBY) {
						goto case 768;
					}
					goto case 2048;
				case 288:
					if(chapan != 0) {
						return;
					}
					lobbySelOff(false);
					// Adding 0x10000 sets the flag that the phase 259 test reads, and saving the
					// town file keeps it across sessions.
					abatList[abatEnemy*SIZEOF_ALI+1] += 0x10000;
					saveTownFile(townType);
					Character.makeMesBattleAdvBoss(abatList[abatEnemy*SIZEOF_ALI], townType, 0);
					talkLobby(mesBuffer, 1, 2); AW_PHASE[ix] = 2056; return;
				case 512:
					// The record is saved before the fade. Phase 513 then either leaves the lobby
					// (lobby mode, arrays and ranking cleared) or drops the town background
					// material 21 and rebuilds the lobby at phase 128.
					OscHelper.saveRecord(false);
					setFade(129, 256, 0, -1); AW_PHASE[ix] = 513; goto case 513;
				case 513:
					if(!checkFade(true)) {
						return;
					}
					if(battleMode == BMD_LOBBY) {
						eraseAbatArray(); eraseRankingArray();
						nextProcess(GAME_ESCAPE_S);
					} else {
						battleMode = BMD_LOBBY; battleAdd = 0; OscHelper.cutMaterial(21);
						AW_PHASE[ix] = 128;
					}
					return;
				case 768:
					mesBuffer = new string[3];
					mesBuffer[0] = STB_TOWN_NAME[shopArray[selshItem]*2]+"に行きますか？";
					mesBuffer[1] = "はい";
					mesBuffer[2] = "いいえ";
					GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
					AW_PHASE[ix] = 769; return;
				case 769:
					if(dipaAct > 0) return;
					if(dipaRet != 1) {
						setLobbyKey(3); goto case 256;
					}
					// Choosing a town fixes the enemy fairy count (calTownFunc) before calUserBat,
					// which is capped by it.
					townType = shopArray[selshItem]; calTownFunc(townType); calUserBat();
					goto case 770;
				case 770:
					// A missing file (0) or a broken one (-1) creates a first list with a new
					// rebuild time. Otherwise expired entries are dropped, and once abatTime has
					// passed (or with ABAT_SHORT) the list is rebuilt, keeping the boss's second
					// word.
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
					// intLocal[1] = 0 makes phase 816 fade into the town once the other-user slot
					// has been tried.
					intLocal[1] = 0;
					if(checkOtherUserAbat() < 0) {
						goto case 816;
					}
					goto case 784;
				case 784:
					// With no ranking loaded, comms 33 fetches one first. A failed fetch or an
					// empty ranking skips the slot fill.
					if(rankID == null) {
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
					// tempA collects the user IDs already placed in other-user slots (kinds 8 to
					// 11) plus this player's own userID. It has abatAll+1 places, so the own ID
					// always fits.
					int[] tempA = new int[abatAll+1];
					int k = 0;
					for(i = 0; i < abatAll; i++) {
						if(abatList[i*SIZEOF_ALI] >= 8 && abatList[i*SIZEOF_ALI] < 12) {
							tempA[k++] = abatList[i*SIZEOF_ALI+1];
						}
					}
					tempA[k++] = userID;
					int fixc = 4; int rand = 0;
					// Up to four random ranking picks try to find an ID not in tempA. If all four
					// hit, fixc ends at -1 and the slot stays empty; for example, a ranking whose
					// only entry is the player's own ID always ends this way.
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
					// The picked player's team fills the slot only when comms 34 returned at least
					// as many fairies as this town's enemies use.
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
					// Phase 32 loads the town background, and with battleAdd 0 phase 128 then
					// shows the arrival caption.
					battleMode = BMD_TOWN; battleAdd = 0; AW_PHASE[ix] = 32;
					return;
				case 1024:
					if(!checkFade(true)) {
						return;
					}
					// The list scroll (megaY[0]), the held row and the fairy index are saved here
					// because the shop rebuilds the screen. Phase 1025 puts them back through
					// battleAdd 2.
					ActorPosY[ix] = megaY[0]; AW_COUNT1[ix] = barHold[0]; AW_COUNT2[ix] = selshStack; roAction = 0;
					seniFix(false, true, false);
					bootShop(GSHOP_MAIN, 0);
					AW_PHASE[ix]++; return;
				case 1025:
					// The shop is treated as open while shopBusy is 256 or more.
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
					// Opens the zukan in view-only form. Phase 1281 restores the lobby in the same
					// way as after the shop.
					CUB[14] = 0; Character.bootZukan(abat1P+4096, ZB_ABATTLE);
					AW_PHASE[ix]++; return;
				case 1281:
					if(zukanBusy >= 256) {
						return;
					}
					safeMemory(200);
					seniFix(false, true, false);
					battleAdd = 2; megaY[0] = ActorPosY[ix]; AW_PHASE[ix] = 32; return;
				case 2048:
					// With every fairy resting, no battle starts and the lobby stays.
					if(!checkAbatFairy()) {
						lobbySelOff(false); TutorialFix.getTutoMes(TUME_BATTLE_NGTARGET);
						talkLobby(mesBuffer, 1, 2); AW_PHASE[ix] = 2056; return;
					}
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
					// Boss entries (768 or more) refuse the fight while any town map bit other
					// than the boss's own bit (j, 31 from createTownList) is set. Boss kind 768+6
					// also refuses until zukanData[39][0] reaches ZENA_DONE.
					if(abatList[abatEnemy*SIZEOF_ALI] >= 512 && abatList[abatEnemy*SIZEOF_ALI] >= 768) {
						j = abatList[abatEnemy*SIZEOF_ALI+3];
						for(i = 0; i < 64; i++) {
							if(i == j) continue;
							if((recordData[REC_ABAT_TMAP+townType*2+i/32] & (1 << (i%32))) != 0) {
								break;
							}
						}
						if(i < 64) {
							Character.makeMesBattleAdvBoss(abatList[abatEnemy*SIZEOF_ALI], townType, 1);
							talkLobby(mesBuffer, 1, 2); AW_PHASE[ix] = 2056; return;
						} else if((abatList[abatEnemy*SIZEOF_ALI] & 0xFF) == 6 && zukanData[39][0] < ZENA_DONE) {
							Character.makeMesBattleAdvBoss(abatList[abatEnemy*SIZEOF_ALI], townType, 7);
							talkLobby(mesBuffer, 1, 2); AW_PHASE[ix] = 2056; return;
						}
					}
					// The enemy fairy count comes from the entry's third word before the battle
					// intro talk starts.
					abatVolEne = abatList[abatEnemy*SIZEOF_ALI+2];
					Character.makeMesBattleAdvStart(abatList[abatEnemy*SIZEOF_ALI], townType);
					talkLobby(mesBuffer, 1, 2); AW_PHASE[ix]++; return;
				case 2050:
					if(drawTalkLobby(TAP_UP)) {
						AW_PHASE[ix] = PHP_LOBBY_BATTLE; return;
					}
					return;
				case 2056:
					if(drawTalkLobby(TAP_UP)) {
						// After a refusal talk, the row is selected again without new talk, and
						// the keys are rebuilt.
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
					// A fresh battle series clears the serial counters and the history, which has
					// one place per own fairy (abatVolMy).
					roAction = 0; abatSerMy = abatSerEne = abatSerial = 0; abatHist = new int[abatVolMy];
					battleMode = BMD_SELECT;
					battleAdd = 0; goto case 2368;
				case 2368:
					seniFix(false, true, false);
					Character.bootZukan(abat1P+4096, ZB_ABATTLE);
					AW_PHASE[ix] = 2372; return;
				case 2372:
					if(zukanBusy >= 256) {
						return;
					}
					safeMemory(200);
					seniFix(false, true, false);
					// When the zukan closes with battleAdd 19 or 20, the result is handled back in
					// the town through reload phase 32 and phase 128. Any other value starts the
					// next battle.
					if(battleAdd == 19 || battleAdd == 20) {
						battleMode = BMD_TOWN; AW_PHASE[ix] = 32; return;
					} else goto case 2400;
				case 2400:
					battleMode = 1024;
					// Phase 2408 waits until the battle actor sets battleMode to BMD_AFTER. The
					// serial grows unless battleAdd is 3, and then the player chooses again.
					makeAct(BATTLE_MAIN, 2, 0); AW_PHASE[ix] = 2408; return;
				case 2408:
					if(battleMode != BMD_AFTER) {
						return;
					}
					if(battleAdd != 3) abatSerial++;
					battleMode = BMD_SELECT; goto case 2368;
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
					OscHelper.banOn(); goto case 128;
				case 128:
					CUB[CUB_SHOP] = 0;
					calLobbyList(); makeLobbyScreen(3);
					zdexStep1 = 50; renTime = 0; playBGM(BGM_SELECT, 0);
					setFade(1, 512, 0, -1);
					AW_PHASE[ix] = 144; return;
				case 144:
					if(renTime < 10) {
						return;
					}
					// Returning from the versus screen (battleAdd above 0): the rule holder marks
					// cvsData[0] = 256 and replays the entrance animation. The other side waits up
					// to cvsCWait*60 frames for the opponent's rule choice.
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
					// dipaRet is preset to 1 so the first option (enter the passphrase) is the
					// default answer.
					dipaRet = 1;
					AW_PHASE[ix] = 146;
					return;
				case 146:
					if(dipaAct > 0) return;
					if(dipaRet != 1) {
						setFade(129, 256, 0, -1); AW_PHASE[ix] = 512; return;
					}
					// The entry box opens with the last passphrase. moveKeyIn returns 0 while
					// typing, a negative number on cancel, and a positive number on confirm.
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
					// The passphrase is rejected when text measuring flags an error or a command
					// character, or when the result is taller than 32 or has zero width.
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
					// The comms sub-steps are picked by cvsSubFix: 0 resets the match conditions,
					// 1 and 2 poll for the opponent, 3 sends rule or cancel data, 4 waits for the
					// rule choice, and 6 is sent by the parent before leaving.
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
					// rcvBuffer[0] == 10 signals a match. Any other reply keeps polling with the
					// cvsCWait*60 frame timeout.
					if(rcvBuffer[0] == 10) {
						AW_PHASE[ix] = 160; return;
					}
					cvsSubFix = 2;
					initComuVSB("通信中。\n相手の応答を待っています。",
						        cvsCWait*60, false, 100);
					AW_PHASE[ix] = 152; return;
				case 160:
					fillArray(cvsData, 0);
					// When rcvBuffer[1] holds this player's own ID, this side is the parent and
					// picks the rule. The opponent's ID is then taken from the other word.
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
						// Each zukan entry's versus wait is cleared when a match starts.
						for(j = 0; j < ZUKAN_VOLM; j++) {
							zukanData[j][ZUKAD_VBAT_WAIT] = 0;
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
					// cvsData[0] == 256 means the opponent confirmed a rule. Any other successful
					// reply is treated as a cancel.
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
					// Backing out sends cvsData[0] = 257 with cvsSubFix 3 to tell the opponent
					// before leaving.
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
					// A parent that holds a cvsTID sends one more message (cvsSubFix 6) before
					// fading out.
					if(cvsOya && cvsTID > 0) {
						cvsSubFix = 6;
						makeComuSeq(37); AW_PHASE[ix] = 261; return;
					} else {
						setFade(129, 256, 0, -1); AW_PHASE[ix] = 512; return;
					}
				case 261:
					if(coseqAct > 0) return;
					setFade(129, 256, 0, -1); AW_PHASE[ix] = 512;
					return;
				case 2048:
					if(!checkAbatFairy()) {
						lobbySelOff(false); TutorialFix.getTutoMes(TUME_BATTLE_NGTARGET);
						talkLobby(mesBuffer, 1, 2); AW_PHASE[ix] = 2056; return;
					}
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
					// The confirmed rule is sent as 256 plus the chosen town. The opponent reads
					// the town from cvsData[1] in its own phase 2304.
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
				case 2056:
					if(tutoStop) return;
					lobbySelOn(selshItem, true); goto case 256;
				case 2304:
					if(!checkFade(true)) {
						return;
					}
					// Only the side that did not choose takes the town from cvsData[1]. It then
					// swaps the two counts, so its own count and the enemy count become the
					// chooser's enemy count and own count.
					if(!cvsRule) {
						//来たモンスターによって地域情報をセットする
						townType = cvsData[1]; calTownFunc(townType); calUserBat();
						i = abatVolMy; abatVolMy = abatVolTownEne; abatVolTownEne = i;
					}
					abatSerMy = abatSerEne = abatSerial = 0;
					//AI対戦と同じようにする
					abatVolEne = abatVolTownEne; abatEnemy = 0;
					abatName = new string[1]; abatName[0] = cvsVName;
					abatHist = new int[abatVolMy];
					abatList = new int[SIZEOF_ALI]; abatList[0] = 0;
					abatFairy = new int[1][]; abatFairy[0] = new int[abatVolEne*SIZEOF_ALF];
					abatFName = new string[1][]; abatFName[0] = new string[abatVolEne];
					// The enemy's fairies are the other side's team that comms 35 fetched.
					for(i = 0; i < abatVolEne && i < abatComVolm; i++) {
						System.Array.Copy(abatComBuf, i*SIZEOF_ACB, abatFairy[0], i*SIZEOF_ALF, SIZEOF_ALF);
						abatFName[0][i] = Character.getCharaName(abatFairy[0][i*SIZEOF_ALF]);
					}
					battleMode = BMD_VSSELECT;
					battleAdd = 0; goto case 2368;
				case 2368:
					seniFix(false, true, false); Character.bootZukan(abat1P+4096, ZB_ABATTLE);
					AW_PHASE[ix] = 2372; return;
				case 2372:
					if(zukanBusy >= 256) {
						return;
					}
					safeMemory(200); seniFix(false, true, false);
					// battleAdd 19 or 20 returns to the versus lobby load (phase 16), and 31
					// leaves the lobby process.
					if(battleAdd == 19 || battleAdd == 20) {
						battleMode = BMD_VSLOBBY; AW_PHASE[ix] = 16; return;
					} else if(battleAdd == 31) {
						AW_PHASE[ix] = 512; return;
					} else goto case 2400;
				case 2400:
					battleMode = BMD_VSBATTLE;
					makeAct(BATTLE_MAIN, 2, 0); AW_PHASE[ix] = 2408; return;
				case 2408:
					if(battleMode != BMD_VSAFTER) {
						return;
					}
					abatSerial++;
					battleMode = BMD_VSSELECT; goto case 2368;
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

	//**********************************************
	// バトルロビーと町
	//**********************************************
	public const int PHP_LOBBY_BATTLE	= 2304;		// バトルへ（フェードしてから）
	// 一覧と、たたかう妖精の顔（妖精の絵 10..15）も
	public int[] RLT_LOBBY	= {LOAD_IMAGE|(18<<12)|REM_LOBBY1,LOAD_IMAGE|(19<<12)|REM_LOBBY2,LOAD_IMAGE|(20<<12)|REM_ABAT_FACE,
								LOAD_IMAGE|(10<<12)|REM_CORO1,LOAD_IMAGE|(11<<12)|REM_CORO1_2,LOAD_IMAGE|(12<<12)|REM_CORO2,
								LOAD_IMAGE|(13<<12)|REM_CORO2_2,LOAD_IMAGE|(14<<12)|REM_CORO3,LOAD_IMAGE|(15<<12)|REM_CORO3_2};
	// 町の名前と、そこのボスの名前
	public string[] STB_TOWN_NAME = {
		"たこやき横丁","横丁の大親分",	"しおかぜ港","港の船長",		"こむぎ村","村のガキ大将",	"あおのり高原","高原の番長",
		"かつおぶし砦","砦の将軍",		"ソース通り","通りの女王",	"コロ魔王城","コロ魔王",	"紅しょうが町","町の町長",
		"てんかす岬","岬の海賊",		"ねぎ畑","畑の大地主",		"チーズ山","山の魔女",		"明石の浜","浜の大将",
		"三原の里","里の長老",			"天の鉄板","鉄板の守護者",	"まぼろしの屋台","屋台の主",	"マヨネーズ谷","谷の仙人"
	};
	// 相手の名前: 0..7 町の人 8..11 ほかのユーザー 12..19 ライバル 20..23 手下
	private string[] STB_ABAT_NAME = {
		"先生","店員さん","はかせ","ハチロー","たろう","おかみさん","じいや","おじょうさま",
		"だれか","どこかの人","旅の人","となりの人",
		"コウタ","ミキ","ゲン","チャコ","マリー","ヨシオ","シノブ","漆黒の貴公子",
		"子分のチンピラ","子分のごろつき","子分のお嬢","子分の執事"
	};
	// 0:もどる 1:Sショップ 3:図鑑 5:決める 6,7:たたかう妖精のえらび
	private int[] SOFTBL_POS_LOBBY = {70,905, 210,905, 0,1500, 350,905, 0,1500, 530,905, 400,400, 610,400};
	/// <summary>
	/// abatList words per entry: 0 kind (0-7 townspeople, 8-11 other-user slots, 12-19 rivals,
	/// 256+bit underlings, 768+town boss), 1 user ID or the boss value carried between rebuilds, 2
	/// fairy count, 3 town map bit, 4 level, 5 prize item, 6 expiry minute or 0. abatAll is the
	/// number of used entries out of 16, and abatTime is the minute of the next rebuild.
	/// </summary>
	public int abatAll, abatTime, abatVolTownEne, roAction;
	public int[] abatList, abatHist;
	public string[] abatName;
	public int[][] abatFairy;
	public string[][] abatFName;
	public bool townTarget;

	// md 1:土台 2:一覧 4:もどってきた（登場演出と一覧の位置をそのまま）
	public void makeLobbyScreen(int md){
		if((md&1)!=0){
			killDroid(droBase);
			// The town background in matbox[21] is used only while it is loaded; otherwise the
			// lobby background is used.
			ExGraph.drawZoomImage((battleMode==BMD_TOWN && matbox[21]!=null)?matbox[21]:matbox[19],320f,480f+tray,1460f,0f,0f,640f,960f,138,640f,960f,macame,droBase,0);
			makeCounter(matbox[20],GameSub.ANITBL_SHOP[0]>>16,GameSub.ANITBL_SHOP[0]&0xFFFF);
			if((md&4)!=0)	setObjectPos(droBase[39],170f,334f,1452f);
			ExGraph.drawText((battleMode==BMD_TOWN)?STB_TOWN_NAME[townType*2]:((battleMode&BMD_VS_BIT)!=0)?"対戦ロビー":"バトルロビー",20f,26f,1440f,0x40,30f,30f,34f,DIMO_COLOR,macame,droBase,8);
			drawMoneyAt(droBase,1,0f);
		}
		if((md&2)==0)	return;
		killDroid(droList);
		droList=new GameObject[20];
		// With bit 4, the list reopens at the saved scroll megaY[0]. Rows are drawn by lobbyBar,
		// and selection changes go to changeLobbyHold.
		initGenList(524f,320f,80f,5,6,shopArray,0,shopVArray,0,CUB_SHOP,((md&4)!=0)?megaY[0]:0f,lobbyBar,changeLobbyHold,droBase);
	}

	/// <summary>
	/// Draws one list row: ofd is the on-screen row slot and ofs the index into shopArray. Each row
	/// owns four droList slots starting at ofd*4, and those slots are cleared before drawing.
	/// </summary>
	private void lobbyBar(int pg,int mo,int ofd,int ofs){
		if(!rowBase(droBase,40+ofd,mo,ofs))	return;
		GameObject ro=droBase[40+ofd];
		int k=ofd*4, e=shopArray[ofs];
		killDroid(droList,k,4);
		if(battleMode!=BMD_TOWN){
			// Outside a town, rows are towns. The upper byte of the town state picks the tag:
			// 0x300 gives green peace text, any other nonzero value shows the boss name in red,
			// and 0 shows no tag.
			e=recordData[REC_ABAT_TOWN+e]&0xFF00;
			ExGraph.drawText(STB_TOWN_NAME[shopArray[ofs]*2],30f,22f,-1f,0x4040,28f,28f,32f,DIMO_COLOR,ro,droList,k);
			if(e!=0)	ExGraph.drawText((e==0x300)?"平和になった":STB_TOWN_NAME[shopArray[ofs]*2+1]+"がいる",590f,30f,-1f,0x4001,22f,22f,26f,(e==0x300)?DIMO_GREEN:DIMO_RED,ro,droList,k+1);
			return;
		}
		// In a town, rows are entries: the first fairy's icon, the name (red for kind 256 or
		// more), and the fairy count with the level.
		Character.drawCharaIcon(abatFairy[e][0],0,0,45f,38f,-1f,64f,64f,0x408a,ro,droList,k);
		ExGraph.drawText(abatName[e],90f,10f,-1f,0x4040,26f,26f,30f,(abatList[e*SIZEOF_ALI]>=256)?DIMO_RED:DIMO_COLOR,ro,droList,k+1);
		ExGraph.drawText("妖精"+abatList[e*SIZEOF_ALI+2]+"匹　Lv"+abatList[e*SIZEOF_ALI+4],90f,44f,-1f,0x4040,20f,20f,24f,DIMO_COLOR,ro,droList,k+2);
	}

	// 一覧の選択（メガパネルの changeHold）。行を描きなおして選択を出す
	public bool changeLobbyHold(int pg,int old,int num,bool sw){
		// Row-manager slots for the old and new rows are reset to -1 so those rows are redrawn
		// with the new highlight. The method returns false on every path.
		if(old==num)	return false;
		if(old>=0 && barManag[pg][old%barDMax[pg]]==old)	barManag[pg][old%barDMax[pg]]=-1;
		if(num>=0 && barManag[pg][num%barDMax[pg]]==num)	barManag[pg][num%barDMax[pg]]=-1;
		barHold[pg]=num;
		if(num<0)	lobbySelOff(true);
		else		lobbySelOn(num,true);
		return false;
	}

	// pos行を選ぶ。swなら相手のことを話す
	public void lobbySelOn(int pos,bool sw){
		selshItem=pos;
		townTarget=false;
		if(battleMode==BMD_TOWN){
			// In a town, the row picks abatEnemy. The fairy index is reset when sw is set or when
			// it lies beyond the fairies now owned.
			abatEnemy=shopArray[pos];
			selshVolm=ownFairy(-1);
			if(sw || selshStack>=selshVolm)	selshStack=0;
			drawAbatSelFairy();
			if(sw)	talkLobby(abatName[abatEnemy]+"か。\n妖精を"+abatList[abatEnemy*SIZEOF_ALI+2]+"匹つれてるぜ。",0,2);
		}else{
			// In versus mode, a row picks the rule town, and both fairy counts are recomputed from
			// it.
			if((battleMode&BMD_VS_BIT)!=0){
				townType=shopArray[pos];
				calTownFunc(townType);
				calUserBat();
			}
			if(sw)	talkLobby(STB_TOWN_NAME[shopArray[pos]*2]+"だな。",0,2);
		}
		setLobbyKey(2);
	}

	/// <summary>
	/// Clears decide and fairy-step keys 5 to 7 and removes the fairy icon and its label (droBase 6
	/// and 7).
	/// </summary>
	public void lobbySelOff(bool sw){
		skeySet(5,0);
		skeySet(6,0);
		skeySet(7,0);
		killDroid(droBase,6,2);
		if(sw)	lobbyDefaultTalk();
	}

	// md&1 でキーを作りなおす。選んでいる行があれば決めるキー（町では妖精のえらびも）
	public void setLobbyKey(int md){
		bool vs=(battleMode&BMD_VS_BIT)!=0;
		// Only keys 0 to 5 are shifted by tray. Keys 6 and 7 keep their table positions. Shop and
		// zukan keys are left out in versus mode.
		if((md&1)!=0){
			skeyReset();
			OscHelper.skeySetVolm(SOFTBL_POS_LOBBY,0,-1);
			for(int i=0 ; i<6 ; ++i)	OscHelper.offsetSkey(i,34,0f,tray,0f);
			skeySet(0,SKEY_YAN_MODORU);
			if(!vs){
				skeySet(1,SKEY_YAN_GSHOP);
				skeySet(3,SKEY_ZDETAIL);
			}	}
		// With no held row, the decide and fairy keys are hidden. Otherwise key 5 gets a mode
		// label, and keys 6/7 appear only in a town when more than one fairy is owned.
		if(barHold[0]<0){
			skeySet(5,0);	skeySet(6,0);	skeySet(7,0);
			return;
		}
		skeySetM(5,66,vs?"このルール":(battleMode==BMD_TOWN)?"バトル":"行く",32f,32f,0x804000,0x8060);
		skeySet(6,(battleMode==BMD_TOWN && selshVolm>1)?SKEY_SH_MINUS:0);
		skeySet(7,(battleMode==BMD_TOWN && selshVolm>1)?SKEY_SH_PLUS:0);
	}

	public void lobbyDefaultTalk(){
		talkLobby((battleMode==BMD_TOWN)?STB_TOWN_NAME[townType*2]+"で\nバトルの相手をさがすかい？":((battleMode&BMD_VS_BIT)!=0)?"対戦のルールにする町を\nえらんでくれ。":"いらっしゃい。\nどの町へ行く？",0,2);
	}

	// 何行もの話はチュートリアルの窓で（talkType 1）、一行は吹き出しで
	public void talkLobby(string[] mes,int ty,int pit){
		// talkType records the window kind so that drawTalkLobby and phase 259 know a tutorial
		// window is open.
		talkType=ty;
		clearSlideText();
		TutorialFix.setLobbyMes(mes);
	}
	public void talkLobby(string str,int ty,int pit){
		// 対戦ロビーは話を一文字ずつ出さないので、吹き出しにすぐ全部出す
		talkTenin(str,((battleMode&BMD_VS_BIT)!=0)?0:pit,ty);
	}

	public bool drawTalkLobby(bool sw){
		// Returns true once the talk is finished: for the tutorial window that is when tutoStop
		// clears, and otherwise it is whatever drawTalk reports for the balloon.
		if(talkType>0)	return !tutoStop;
		return drawTalk(sw,droBase,5,GameSub.ANITBL_SHOP);
	}

	// たたかう妖精（selshStack番目に持っている妖精）を abat1P にして出す
	public void drawAbatSelFairy(){
		// selMax clamps a negative result from ownFairy to 0.
		abat1P=selMax(0,ownFairy(selshStack));
		Character.drawCharaIcon(abat1P,0,-1,505f,400f,1440f,90f,90f,138,macame,droBase,6);
		ExGraph.drawText(Character.getCharaName(abat1P)+"でたたかう",480f,470f,1440f,2,22f,22f,26f,DIMO_COLOR,macame,droBase,7);
	}

	// チュートリアルの窓に今の相手の妖精を並べる（n>0 なら n匹まで）
	public void makeFairyList(float x,float y,float z,int n){
		// Shows at most n fairies when n is between 1 and the count. Icons are centred at x+320
		// with 160 between centres; for example, v = 3 gives offsets -160, 0 and 160.
		int i,v=abatFairy[abatEnemy].Length/SIZEOF_ALF;
		if(n>0 && n<v)	v=n;
		for(i=0 ; i<v ; ++i){
			Character.drawCharaIcon(abatFairy[abatEnemy][i*SIZEOF_ALF],0,0,x+320f+(i*2-v+1)*80f,y+120f,z-1f,120f,120f,138|ANC_UI,uicame,drobal,i*2);
			ExGraph.drawText(abatFName[abatEnemy][i],x+320f+(i*2-v+1)*80f,y+190f,z-1f,0x8002,20f,20f,24f,DIMO_COLOR,uicame,drobal,i*2+1);
		}
	}

	// ほかのユーザーの枠に、ランキングの rk 番目の人の妖精（abatComBuf、1匹12個）を入れる
	public void setAbatFairyOTH(int rk){
		// Fills the first empty other-user slot, so one must exist (phase 801 only calls this
		// after such a slot was found). Each abatComBuf record is SIZEOF_ACB long, and its first
		// SIZEOF_ALF ints are copied.
		int e=checkOtherUserAbat(),v=abatVolTownEne;
		abatList[e*SIZEOF_ALI+1]=rankID[rk];
		abatList[e*SIZEOF_ALI+2]=v;
		abatName[e]=rankName[rk];
		abatFairy[e]=new int[v*SIZEOF_ALF];
		abatFName[e]=new string[v];
		for(int i=0 ; i<v ; ++i){
			System.Array.Copy(abatComBuf,i*SIZEOF_ACB,abatFairy[e],i*SIZEOF_ALF,SIZEOF_ALF);
			abatFName[e][i]=Character.getCharaName(abatFairy[e][i*SIZEOF_ALF]);
		}
	}

	// 町ごとの相手の妖精の数
	public void calTownFunc(int t){
		// Towns 0-1 give 1 enemy fairy, towns 2-4 give 2, and higher towns give 3.
		abatVolTownEne=(t<2)?1:(t<5)?2:3;
	}

	// こちらの妖精の数（町の数まで、持っている数まで）
	public void calUserBat(){
		// For example, no owned fairies gives 1, and five owned fairies in town 6 gives 3.
		abatVolMy=selMin(abatVolTownEne,selMax(1,ownFairy(-1)));
	}

	// たたかえる妖精（休んでいない妖精）がいるか
	public bool checkAbatFairy(){
		for(int c=0 ; c<ZUKAN_VOLM ; c++)	if(zukanData[c][0]==ZENA_DONE && zukanData[c][ZUKAD_ABAT_WAIT]==0)	return true;
		return false;
	}

	// ボスのいる町でまだ手下が決まっていなければ、手下20人（印0..19）とボス（印31）を立てる
	public void checkBossPhase(int t){
		// Runs only while the town state is exactly 0x100. It sets map bits 0 to 19 (underlings)
		// and 31 (boss) and then ORs in 1, so later calls do nothing while the upper byte test
		// elsewhere still sees 0x100.
		if(recordData[REC_ABAT_TOWN+t]!=0x100)	return;
		recordData[REC_ABAT_TMAP+t*2]=0xFFFFF|int.MinValue;
		recordData[REC_ABAT_TMAP+t*2+1]=0;
		recordData[REC_ABAT_TOWN+t]|=1;
	}

	// 町の相手の一覧を作る。firstでなければボスとの戦いの回数を引きつぐ
	public void createTownList(int t,bool first){
		// Levels scale with the town: town 2 gives 15 for ordinary enemies, 20 for underlings and
		// 25 for the boss. The boss's second word is copied from the old list before it is
		// replaced.
		int i,b,bc=0,lv=5+t*5;
		if(!first && abatList!=null)	for(i=0 ; i<abatAll ; ++i)	if(abatList[i*SIZEOF_ALI]>=768)	bc=abatList[i*SIZEOF_ALI+1];
		checkBossPhase(t);
		abatList=new int[16*SIZEOF_ALI];
		abatName=new string[16];
		abatFairy=new int[16][];
		abatFName=new string[16][];
		abatAll=0;
		// Up to ten entries are created: a townsperson with a random care item, two rivals, up to
		// four underlings and the boss while the boss phase is open, and two other-user slots
		// (kinds 8 and 9) for the ranking fill.
		addAbat(t%8,0,lv,ITEM_OSEWA+makeRandomInt(4),-1);
		for(i=0 ; i<2 ; ++i)	addAbat(12+makeRandomInt(8),0,lv,0,-1);
		if((recordData[REC_ABAT_TOWN+t]&0xFF00)==0x100){
			// 残っている手下を4人まで
			for(i=b=0 ; i<64 && b<4 ; ++i){
				if(i==31 || (recordData[REC_ABAT_TMAP+t*2+i/32]&(1<<(i%32)))==0)	continue;
				addAbat(256+i,0,lv+5,0,i);
				b++;
			}
			addAbat(768+t,bc,lv+10,0,31);
		}
		for(i=8 ; i<10 ; ++i)	addAbat(i,0,lv,ITEM_SODATI,-1);
	}

	// 相手を一人ふやす（bitは町の印。負なら時間がたつといなくなる）
	private void addAbat(int k,int id,int lv,int pr,int bit){
		int i,c,e=abatAll++,v=abatVolTownEne;
		abatList[e*SIZEOF_ALI]=k;
		abatList[e*SIZEOF_ALI+1]=id;
		abatList[e*SIZEOF_ALI+2]=v;
		abatList[e*SIZEOF_ALI+3]=bit;
		abatList[e*SIZEOF_ALI+4]=lv;
		abatList[e*SIZEOF_ALI+5]=pr;
		// Entries without a map bit expire 60 minutes plus a random part after creation.
		// Underlings and the boss store 0 and never expire.
		abatList[e*SIZEOF_ALI+6]=(bit<0)?GameSub.getNowMin()+60+makeRandomInt(120):0;
		abatName[e]=getAbatName(k);
		abatFairy[e]=new int[v*SIZEOF_ALF];
		abatFName[e]=new string[v];
		for(i=0 ; i<v ; ++i){
			// Each fairy gets a random species below ZUKAN_TOKUSEN and a level of lv*2 plus a
			// random part; its third field is set to 100.
			abatFairy[e][i*SIZEOF_ALF]=c=makeRandomInt(ZUKAN_TOKUSEN);
			abatFairy[e][i*SIZEOF_ALF+1]=lv*2+makeRandomInt(lv+1);
			abatFairy[e][i*SIZEOF_ALF+2]=100;
			abatFName[e][i]=Character.getCharaName(c);
		}
	}

	/// <summary>
	/// Removes entry e and shifts later entries down, keeping their order. The old last slot keeps
	/// stale data outside abatAll.
	/// </summary>
	private void eraseAbat(int e){
		abatAll--;
		System.Array.Copy(abatList,(e+1)*SIZEOF_ALI,abatList,e*SIZEOF_ALI,(abatAll-e)*SIZEOF_ALI);
		for( ; e<abatAll ; ++e){
			abatName[e]=abatName[e+1];
			abatFairy[e]=abatFairy[e+1];
			abatFName[e]=abatFName[e+1];
		}
	}

	private string townFile(int t){
		return dataPath+"/town"+t+".dat";
	}

	// 町のファイルを読む。相手の数（なければ0、こわれていれば-1）
	public int loadTownFile(int t){
		// The file format is abatTime, abatAll, and then for each entry: SIZEOF_ALI ints, the
		// name, the fairy count v, v*SIZEOF_ALF ints, and v names. Any read error returns -1, and
		// phase 770 then builds a fresh list.
		if(!System.IO.File.Exists(townFile(t)))	return 0;
		try{
			using(System.IO.BinaryReader r=new System.IO.BinaryReader(System.IO.File.OpenRead(townFile(t)))){
				int e,i,v;
				abatTime=r.ReadInt32();
				abatAll=r.ReadInt32();
				abatList=new int[16*SIZEOF_ALI];
				abatName=new string[16];
				abatFairy=new int[16][];
				abatFName=new string[16][];
				for(e=0 ; e<abatAll ; ++e){
					for(i=0 ; i<SIZEOF_ALI ; ++i)	abatList[e*SIZEOF_ALI+i]=r.ReadInt32();
					abatName[e]=r.ReadString();
					v=r.ReadInt32();
					abatFairy[e]=new int[v*SIZEOF_ALF];
					abatFName[e]=new string[v];
					for(i=0 ; i<v*SIZEOF_ALF ; ++i)	abatFairy[e][i]=r.ReadInt32();
					for(i=0 ; i<v ; ++i)	abatFName[e][i]=r.ReadString();
				}	}
			return abatAll;
		}catch(System.Exception){
			return -1;
		}
	}

	public void saveTownFile(int t){
		// Mirrors loadTownFile. The count written is abatFName[e].Length, so abatFairy[e] must
		// hold exactly that many SIZEOF_ALF records.
		using(System.IO.BinaryWriter w=new System.IO.BinaryWriter(System.IO.File.Create(townFile(t)))){
			int e,i;
			w.Write(abatTime);
			w.Write(abatAll);
			for(e=0 ; e<abatAll ; ++e){
				for(i=0 ; i<SIZEOF_ALI ; ++i)	w.Write(abatList[e*SIZEOF_ALI+i]);
				w.Write(abatName[e]);
				w.Write(abatFName[e].Length);
				for(i=0 ; i<abatFairy[e].Length ; ++i)	w.Write(abatFairy[e][i]);
				for(i=0 ; i<abatFName[e].Length ; ++i)	w.Write(abatFName[e][i]);
			}	}
	}

	// 次に一覧を作りなおす時刻
	public void makeAbatTime(){
		// The list rebuilds 120 minutes from now, or after 3 minutes when ABAT_QUICK is set.
		abatTime=GameSub.getNowMin()+(ABAT_QUICK?3:120);
	}

	// 時間のたった相手をはずす。はずしたらtrue
	public bool delAbatTime(int t){
		bool f=false;
		int now=GameSub.getNowMin();
		// Walks backwards so that erasing an entry does not skip the one shifted into its place.
		// Only entries with a positive expiry are checked.
		for(int e=abatAll-1 ; e>=0 ; --e){
			if(abatList[e*SIZEOF_ALI+6]>0 && abatList[e*SIZEOF_ALI+6]<=now){
				eraseAbat(e);
				f=true;
			}	}
		return f;
	}

	// 二度目のタップが選んでいる行の上か
	public bool checkGoLobby(){
		// True only when a row is held and the list position under the tap is that same row.
		return barHold[0]>=0 && OscHelper.calGenSelPos(0)==barHold[0];
	}

	// まだ人の来ていないほかのユーザーの枠（なければ-1）
	public int checkOtherUserAbat(){
		// An other-user slot counts as empty while its second word (user ID) is 0.
		for(int e=0 ; e<abatAll ; ++e)	if(abatList[e*SIZEOF_ALI]>=8 && abatList[e*SIZEOF_ALI]<12 && abatList[e*SIZEOF_ALI+1]==0)	return e;
		return -1;
	}

	// 町の一覧に出す相手（まだ来ていないほかのユーザーの枠はのぞく）
	public void renewAbatList(){
		shopVolm=0;
		// Fills shopArray with entry indexes and leaves out empty other-user slots, so list rows
		// can skip entry numbers.
		for(int e=0 ; e<abatAll ; ++e)	if(abatList[e*SIZEOF_ALI]<8 || abatList[e*SIZEOF_ALI]>=12 || abatList[e*SIZEOF_ALI+1]!=0)	shopArray[shopVolm++]=e;
	}

	// 行ける町（はじめの町と、ひらいた町）
	public void calLobbyList(){
		shopVolm=0;
		// Town 0 is always listed, and other towns are listed once their state is nonzero
		// (opened).
		for(int t=0 ; t<ABAT_TOWN_VOLM ; ++t)	if(t==0 || recordData[REC_ABAT_TOWN+t]!=0)	shopArray[shopVolm++]=t;
	}

	// 毎フレーム: 指をはなした後なら選んでいる行の二度目のタップを受け、えらんだ妖精をゆらす
	public void robbyDetail(int md){
		// Sets townTarget on a frame with no touch and no release while a row is held, so the next
		// release counts as a second tap.
		if(!EVT_DOWN && !TAP_UP && barHold[0]>=0)	townTarget=true;
		// The fighting fairy icon bobs up to md*6 units above y 400 along |sin(dTiming*0.1)|.
		if(droBase[6]!=null)	overObjectPos(droBase[6],2,0f,400f-md*Mathf.Abs(Mathf.Sin(dTiming*0.1f))*6f,0f);
	}

	// 相手 abatEnemy との戦いの後始末。勝った手下とボスは町の印を消し、ボスなら次の町をひらく
	public void winFixAbat(int t,bool win){
		// On a win against an underling or boss, the map bit b is cleared. A boss also marks the
		// town 0x300 and opens the next town at 0x100 when it is still closed. The entry is
		// removed and both files are saved on a win and on a loss.
		int e=abatEnemy,k=abatList[e*SIZEOF_ALI],b=abatList[e*SIZEOF_ALI+3];
		if(win && k>=256){
			recordData[REC_ABAT_TMAP+t*2+b/32]&=~(1<<(b%32));
			if(k>=768){
				recordData[REC_ABAT_TOWN+t]=0x300;
				if(t+1<ABAT_TOWN_VOLM && recordData[REC_ABAT_TOWN+t+1]==0)	recordData[REC_ABAT_TOWN+t+1]=0x100;
			}	}
		eraseAbat(e);
		saveTownFile(t);
		OscHelper.saveRecord(false);
	}

	public string getAbatName(int k){
		// A boss is named by the second name of its town pair. Underlings cycle through the four
		// names from index 20, kinds below 20 index directly, and the rest use k%8.
		if(k>=768)	return STB_TOWN_NAME[(k&0xFF)%ABAT_TOWN_VOLM*2+1];
		if(k>=256)	return STB_ABAT_NAME[20+k%4];
		return STB_ABAT_NAME[(k<20)?k:k%8];
	}

	// 相手の顔の絵。md 1 は話す時の大きい絵、0 はバトルの前の絵
	public Material getAbatPop(int chr,int md){
		// Kinds 0 and 1 have fixed pictures. The rest load abat{md}_{group}, where the group is
		// the kind itself below 8, or 8, 12, 256 or 768 for the higher kind ranges.
		Material m=new Material(Shader.Find("Unlit/Transparent"));
		m.mainTexture=Resources.Load((chr==0)?"guide/teacher":(chr==1)?"guide/shop_1"
					:"guide/abat"+md+"_"+((chr<8)?chr:(chr<12)?8:(chr<256)?12:(chr<768)?256:768),typeof(Texture)) as Texture;
		return m;
	}

	// 賞金（負けなら失う分で負の数）。ボスでなければ安い。fullでなければ半分
	public int getAbatPrice(int e,int t,bool win,bool full,bool nor){
		// For example, with nor false, town 2 and 3 fairies, the prize is 150*3*3 = 1350, or 675
		// when not full. A loss returns the negative amount, capped at the gold the player holds.
		int v=(nor?30:150)*(t+1)*abatList[e*SIZEOF_ALI+2];
		if(!full)	v/=2;
		return win?v:-selMin(v,decoInt(recordData[REC_GOLD]));
	}

	public void eraseAbatArray(){
		// Clearing abatList makes later lobby entries reload or rebuild the town list.
		abatList=abatHist=null;
		abatName=null;
		abatFairy=null;
		abatFName=null;
		abatAll=0;
	}

	public void eraseRankingArray(){
		// A null rankID makes phase 784 fetch the ranking again before the next other-user fill.
		rankID=rankJuni=rankJuniBF=rankScore=null;
		rankName=null;
		rankVolm=0;
	}
}
