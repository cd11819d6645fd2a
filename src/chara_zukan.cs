/*
 * Drives the fairy book as a phase machine. bootZukan creates a main act whose kind (list, care
 * screen or lobby battle break) and page live in the act's AW_ slots. procZukan then runs each
 * frame with that act's number, kind and phase, and switches kinds by rewriting AW_ACTNO and
 * AW_PHASE. Battles started from the list or the care screen fade out and run ACTNO_BATTLE until
 * battleMode becomes BMD_AFTER, then reload and build result talk from battlePhase, clearMission
 * and recordData[REC_YOTARGET]. The care screen pairs with a second act run by procChara, which
 * reads the master act's state and hands small screens to procIkusei. All of it shares zukanData,
 * one int row per fairy, which keepZukan swaps out while another player's book is shown.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//キャラ図鑑

public partial class chara : GameContext {

	//図鑑！ 勝ったボスが残すアイテム（衣装）
	public int[] TBL_BOSS_RESULT = new int[] { 2561, 2562, 2563, 2564, 2565, 2566, 2567 };
	//図鑑！ 型 3 の初勝利でもらえるインテリア
	public int KATA3_KAGU = 1792;
	//図鑑！ バトル中にレベルが上がった
	public bool zukanLevel;
	//図鑑！ バトルを申し込んでくる相手（話し手）
	private int[] TBL_BAT_TALE = new int[] { 0, 1, 2, 3, 4, 6 };
	//図鑑！ 一覧のキー: 0 もどる、1 みんなの図鑑、2 ミヤッチ、4 前、5 次
	private int[] TBL_POS_ZLIST = new int[] { 90, 905, 300, 905, 480, 905, 0, 1500, 40, 470, 600, 470 };
	/// <summary>
	/// Holds the player's own zukanData rows while zukanData shows another player's book; null when
	/// nothing is held.
	/// </summary>
	private int[][] zukanKeep;
	/// <summary>
	/// The last abatSerial already settled by the lobby break screen; a higher abatSerial means a
	/// battle result still has to be counted.
	/// </summary>
	private int abatDone;

	//図鑑！ 呼び出し。dt が 0x1000 以上ならその妖精の画面、0 以上なら一覧のその位置から
	public void bootZukan(int dt, int mode){
		// Kept so procZukan and the result talk know which flow opened the book.
		battlePhase	= mode;
		// 256 + mode keeps the book busy until phase 1025 copies the exit value saved in AW_COUNT4
		// back into zukanBusy.
		zukanBusy	= 256 + mode;
		ikuScreen	= 0;
		ikuCharaAct	= 0;
		// Only the low byte of dt picks the fairy, wrapped into the book's range; a negative dt
		// keeps the fairy that was shown last.
		detailChara	= (dt >= 0) ? (dt & 0xFF) % ZUKAN_VOLM : detailChara;
		// A dt of 0x1000 or more, such as 0x1005, opens the care screen for fairy 5; smaller
		// values open the list.
		int ac = (dt >= 0x1000) ? ZUKAN_CHARA : ZUKAN_MAIN;
		// The lobby asks for the battle screen while it is choosing the next battle.
		if(mode == ZB_ABATTLE && (battleMode == BMD_SELECT || battleMode == BMD_VSSELECT)) ac = ZUKAN_ABAT;
		int ix = ikuMainAct = makeAct(ac, 2, 0);
		// Turns a list position into a page of 20, wrapped by the page count (ZUKAN_VOLM + 19) /
		// 20. With 45 fairies there are 3 pages, and dt 47 gives page 2.
		AW_COUNT3[ix] = (dt >= 0 && dt < 0x1000) ? dt / 20 % ((ZUKAN_VOLM + 19) / 20) : 0;	//一覧の頁
		// The menu's make choice replaces this with ZB_COOKGO, so leaving the book then starts
		// cooking.
		AW_COUNT4[ix] = ZB_NORMAL;		//抜けるときの zukanBusy
		// AW_TYPENO 1 sends the care screen's back key to the list (phase 272) instead of out of
		// the book.
		AW_TYPENO[ix] = 0;				//1 なら一覧から来た
		// AW_ARRAY later holds the action codes behind the fairy menu's lines.
		AW_ARRAY[ix] = null;
	}

	//図鑑！ ロビーに入ったとき、休み（ZUKAD_ABAT_WAIT）の明けた妖精をもどす
	public void openAbatWait(){
		// GameSub.getNowMin gives a time in minutes, the unit every ZUKAD_ABAT_WAIT value is
		// stored in.
		int now = GameSub.getNowMin();
		for(int i = 0; i < ZUKAN_VOLM; i++){
			// A wait of 0 means free, so a wait that has passed is cleared to 0 and makeAbatTeam
			// can pick the fairy again.
			if(zukanData[i][ZUKAD_ABAT_WAIT] != 0 && zukanData[i][ZUKAD_ABAT_WAIT] <= now) zukanData[i][ZUKAD_ABAT_WAIT] = 0;
		}
	}

	//図鑑！ 図鑑とおせわ画面のプロセス
	public void procZukan(int ix, int pmode, int ph){
		int i, c;
		// z is the row of the fairy in detailChara; only the care screen and its small screens use
		// it.
		int[] z = zukanData[detailChara];
		// The small care screens share the act with the care screen and go to procIkusei before
		// any phase here is read.
		if(pmode >= IKUSEI_CHARA && pmode <= IKUSEI_NAME){
			procIkusei(ix, pmode, ph, z);
			return;
		}
		// Phases 0 to 1, 1024 to 1025 and 1536 to 1552 are shared by every kind; other phases fall
		// through to the kind's own switch below.
		switch(ph){
		case 0:		//読み込み
			AW_ASTS[ix] |= AS_SKEEP;
			// Between lobby battles only the faces and the frames are needed; the lobby's own slots stay.
			for(i = 0; i < ((pmode == ZUKAN_ABAT) ? 9 : RLT_ZUKAN.Length); i++) filoSet(RLT_ZUKAN[i]);
			// The result after a lobby battle shows the prize's icon.
			if(pmode == ZUKAN_ABAT){ filoSet(LOAD_IMAGE|(MAB_GUZAI<<12)|REM_GUZAI); filoSet(LOAD_IMAGE|((MAB_GUZAI+1)<<12)|REM_ITICON); }
			OscHelper.makePipe();
			AW_PHASE[ix] = 1;
			return;
		case 1:
			if(!checkLoad()) return;
			OscHelper.banOn();
			playBGM(BGM_SELECT, 0);
			// The list starts at 8, which checks missions and results first; every other kind
			// starts at its own phase 16.
			AW_PHASE[ix] = (pmode == ZUKAN_MAIN) ? 8 : 16;
			return;
		case 1024:	//抜ける
			// Leaving fades out first, and 1025 tears the screen down only once the fade has
			// finished.
			setFade(FADEOUT, 256, 0, -1);
			AW_PHASE[ix]++;
			return;
		case 1025:
			if(!checkFade(true)) return;
			killZukanScreen();
			killDroid(droSete);
			// Leaving while another player's book is shown puts the player's own rows back before
			// the book closes.
			if(battlePhase == ZB_RANKING) keepZukan(false);
			// Storing page × 20 lets the next bootZukan call reopen this page from CUB[CUB_ZUKAN].
			CUB[CUB_ZUKAN] = AW_COUNT3[ix] * 20;
			GameMain.seniFix(false, true, true);
			// zukanBusy takes the exit value: ZB_NORMAL unless a choice such as make changed it.
			zukanBusy = AW_COUNT4[ix];
			killAct(ix);
			return;
		case 1536:	//図鑑のバトル
			setFade(FADEOUT, 256, 0, -1);
			AW_PHASE[ix]++;
			return;
		case 1537:
			if(!checkFade(true)) return;
			killZukanScreen();
			// battleResult is cleared so the result phases read only this battle's outcome.
			battleMode = BMD_SINGLE;
			battleResult = 0;
			// The battle runs as its own act; phase 1538 polls battleMode each frame until it
			// reaches BMD_AFTER.
			makeAct(ACTNO_BATTLE, 2, 0);
			AW_PHASE[ix]++;
			return;
		case 1538:
			if(battleMode != BMD_AFTER) return;
			battleMode = 0;
			// A recipe battle passes mission 250 when won.
			clearMission = (battleResult > 0) ? ((battlePhase == ZB_BATTLE_A) ? 250 : 1) : -1;
			resultMission = 1;
			// The battle drew its own images, so the book's images are queued again and 1539 waits
			// for them to load.
			filoSetArray(RLT_ZUKAN);
			OscHelper.makePipe();
			AW_PHASE[ix]++;
			return;
		case 1539:
			if(!checkLoad()) return;
			if(pmode == ZUKAN_CHARA) remakeChara(ix, false);
			else makeZukanList(ix);
			setFade(FADEIN, 512, 0, -1);
			zukanLevel = false;
			// Builds the win or loss talk from clearMission before 1552 applies the outcome to the
			// fairy's row.
			makeMesBattleAfter();
			AW_PHASE[ix] = 1552;
			return;
		case 1552:	//バトルの後
			if(tutoStop) return;
			// REC_YOTARGET holds the fairy whose battle it was; it was set when the battle or
			// refusal was chosen.
			c = recordData[REC_YOTARGET];
			if(clearMission != 0 && battlePhase == ZB_BATTLE_A){
				// A won recipe battle adds the recipe only if checkMission reports all the fairy's
				// missions as met; a lost recipe battle changes nothing here.
				if(clearMission > 0 && checkMission(c, 0)) setRecipeBit(c);
			}else if(clearMission > 0){
				// A won or refused ordinary battle clears the fairy's challenge flags, which
				// removes the VS label and the battle choices.
				zukanData[c][ZUKAD_EVENT] &= ~(ZEVE_BATTLE | ZEVE_NEWBAT);
			}else if(clearMission < 0){
				// A lost ordinary battle locks the fairy for ZUKAD_BAT_DAY × 60 minutes; with 3
				// the wait ends 180 minutes from now.
				zukanData[c][ZUKAD_ABAT_WAIT] = GameSub.getNowMin() + zukanData[c][ZUKAD_BAT_DAY] * 60;
			}
			// Restores the battlePhase saved in AW_SHARE before the battle or refusal.
			battlePhase = AW_SHARE[ix];
			OscHelper.saveRecord(false);
			if(pmode == ZUKAN_CHARA) remakeChara(ix, false);
			else makeZukanList(ix);
			AW_PHASE[ix] = 256;
			// addHappyMes sets zukanLevel during the result talk if the fairy levelled up.
			if(zukanLevel){
				zukanLevel = false;
				mesBuffer = new string[]{ getCharaName(battleData[0]) +"の\nレベルが上がったよ！" };
				TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
			}
			return;
		}
		if(pmode == ZUKAN_MAIN){	//一覧
			switch(ph){
			case 8:
				// Recipes won by missions show as looked for; missions met open them (the secret
				// ones are cooked instead, in the kitchen).
				checkSikomiGem(-1, 1);
				for(i = c = 0; i < ZUKAN_VOLM; i++){
					// A fairy still ZENA_OFF becomes closed, and so shows on the list as known,
					// once its evo type is not 2 and it still has missions.
					if(zukanData[i][0] == ZENA_OFF && evodata[calEvoAdress(i) + EVD_TYPE] != 2 && evodata[calEvoAdress(i) + EVD_MISSION] != EMIS_END) zukanData[i][0] = ZENA_CLOSE;
					// A closed fairy with EVD_CHAMIS 0 whose missions are met gets its recipe; c
					// counts these for the message.
					if(zukanData[i][0] >= ZENA_CLOSE && zukanData[i][0] < ZENA_OPEN && evodata[calEvoAdress(i) + EVD_CHAMIS] == 0 && checkMission(i, 0)){
						setRecipeBit(i);
						c++;
					}
				}
				// The count message is skipped while a tutorial message holds the screen.
				if(c > 0 && !tutoStop){
					mesBuffer = new string[]{"ミッションクリアよ！\n新しいレシピが"+ c +"つ\n手に入ったわ。"};
					TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
				}
				// The tutorial's first fairy (the results' talk ends at 1024): the teacher sends the player to care for it (1025).
				if(tutoPhase == 1024 && !tutoStop) TutorialFix.setTutoMesOther(null, 21, 1025, 0f, RE_TUMY+tray, 0);
				// After a result, metaEXP points wait to be handed out; the list stays in
				// ZB_RESULT only if there are points and at least one made fairy.
				if(battlePhase == ZB_RESULT){
					if(metaEXP <= 0){
						battlePhase = ZB_NORMAL;
					}else if(!checkRecipeVolm(ZENA_DONE, 1)){
						battlePhase = ZB_NORMAL;
						TutorialFix.setTutoMesOther(null, TUME_EXP_NGTARGET, -1, 0f, RE_TUMY+tray, 0);
					}else if((recordData[REC_HINTBIT] & 0x400) == 0){
						// Bit 0x400 makes the explanation show only once.
						recordData[REC_HINTBIT] |= 0x400;	// the first happy points handed out: the teacher tells of them
						TutorialFix.setTutoMesOther(null, TUME_EXP_SETUMEI, -1, 0f, RE_TUMY+tray, 0);
					}
				}
				// Falls into 16 so the list is built after these checks.
				goto case 16;
			case 16:
				// Back from the tutorial's care lessons (1031): the teacher's gifts.
				if(tutoPhase == 1031) giveTutoGift();
				makeZukanList(ix);
				setFade(FADEIN, 512, 0, -1);
				AW_PHASE[ix] = 256;
				return;
			case 256:
				// Input waits for the fade and for any tutorial message.
				if(tutoStop || !checkFade(true)) return;
				// In tutorial step 1025, keys 0 to 2 are blocked and the player is told to open a
				// fairy.
				if(tutoPhase == 1025 && (checkST(0) || checkST(1) || checkST(2))){
					TutorialFix.setTutoMesOther(null, TUME_OSEWA_GO, -1, 0f, RE_TUMY+tray, 0);
				}else if(checkST(0)){
					playSE(SE_CANCEL, 0);
					// Leaving another player's book gives back the player's own.
					if(battlePhase == ZB_RANKING){
						// Back from another player's book shows the player's own list again
						// instead of leaving.
						keepZukan(false);
						makeZukanList(ix);
					}else{
						AW_PHASE[ix] = 1024;
					}
				}else if((i = checkST(1) ? ZUKAN_RANKING : (checkST(2) ? MIYA_PRECO : 0)) != 0){
					playSE(SE_DECIDE, 0);
					// Keys 1 and 2 change the act's kind to the ranking book or the helper's care,
					// and phase 16 then starts that kind.
					AW_ACTNO[ix] = i;
					AW_PHASE[ix] = 16;
				}else if((i = checkST(4) ? -1 : (checkST(5) ? 1 : 0)) != 0){
					playSE(SE_SLIDE, 0);
					// Keys 4 and 5 turn the page back or forward; c is the page count.
					c = (ZUKAN_VOLM + 19) / 20;
					// Adding c before the modulo keeps the page from going negative: with 3 pages,
					// page 0 and key 4 give (0 + 3 - 1) % 3 = 2, the last page.
					AW_COUNT3[ix] = (AW_COUNT3[ix] + c + i) % c;
					makeZukanList(ix);
				}else if(TAP_UP && !noTouch){
					// Scans the page's 20 cells, 5 across at 112 apart and 4 down at 150 apart;
					// cells past ZUKAN_VOLM on the last page are skipped.
					for(i = 0; i < 20; i++){
						c = AW_COUNT3[ix] * 20 + i;
						if(c < ZUKAN_VOLM && OscHelper.touchArea(46f + i % 5 * 112f, 130f + i / 5 * 150f, 100f, 130f)){
							selectZukan(ix, c);
							break;
						}
					}
				}
				return;
			case 260:	//妖精のメニュー
				// Waits for the menu from selectZukan to close.
				if(dipaAct > 0) return;
				c = detailChara;
				// dipaRet counts from 1, so choice 1 reads AW_ARRAY[ix][0]. The quit line and any
				// out-of-range value read 0, which matches no case and returns to 256.
				i = (dipaRet >= 1 && dipaRet <= AW_ARRAY[ix].Length) ? AW_ARRAY[ix][dipaRet - 1] : 0;
				AW_PHASE[ix] = 256;
				// During tutorial step 1025, only opening a made fairy's care screen goes through.
				if(tutoPhase == 1025 && (i != 1 || zukanData[c][0] < ZENA_DONE)){
					TutorialFix.setTutoMesOther(null, TUME_OSEWA_GO, -1, 0f, RE_TUMY+tray, 0);
					return;
				}
				switch(i){
				case 1:		//おせわ・レシピ
					// Marks that the care screen came from the list, so its back key returns here.
					AW_TYPENO[ix] = 1;
					setFade(FADEOUT, 256, 0, -1);
					AW_PHASE[ix] = 264;
					return;
				case 2:		//作る
					recordData[REC_YOTARGET] = c;
					// Making the fairy leaves the book with ZB_COOKGO as the new zukanBusy.
					AW_COUNT4[ix] = ZB_COOKGO;
					AW_PHASE[ix] = 1024;
					return;
				case 3:		//バトル
					// A battle needs at least 50 gold and a free slot from GameMain.checkCatSpace.
					if(decoInt(recordData[REC_GOLD]) < 50 || GameMain.checkCatSpace() <= 0){
						TutorialFix.setTutoMesOther(null, TUME_NG_BATTLE, -1, 0f, RE_TUMY+tray, 0);
						return;
					}
					// The current battlePhase is saved so that 1552 can restore it.
					AW_SHARE[ix] = battlePhase;
					battlePhase = ZB_BATTLE_B;
					recordData[REC_YOTARGET] = battleChara = battleData[0] = c;
					// battleData[2] is the opponent stored on the fairy's row; battleData[0] and
					// battleChara are the fairy itself.
					battleData[2] = zukanData[c][ZUKAD_BAT_ENE];
					AW_PHASE[ix] = 1536;
					return;
				case 4:		//断る
					AW_SHARE[ix] = battlePhase;
					battlePhase = ZB_BATTLE_B;
					recordData[REC_YOTARGET] = c;
					// A refusal reuses the result path: clearMission 0 with resultMission 1 makes
					// makeMesBattleAfter show the refusal talk, and 1552 only clears the flags.
					clearMission = 0;
					resultMission = 1;
					zukanData[c][ZUKAD_EVENT] &= ~(ZEVE_BATTLE | ZEVE_NEWBAT);
					makeMesBattleAfter();
					AW_PHASE[ix] = 1552;
					return;
				case 5:		//休眠させる・起こす
					// Toggles between sleeping and raised; only ZENA_DONE and ZENA_SLEEP fairies
					// are offered this choice.
					zukanData[c][0] = (zukanData[c][0] == ZENA_SLEEP) ? ZENA_DONE : ZENA_SLEEP;
					playSE(SE_DECIDE, 0);
					if(zukanData[c][0] == ZENA_SLEEP) TutorialFix.setTutoMesOther(null, TUME_SLEEP_CORO, -1, 0f, RE_TUMY+tray, 0);
					OscHelper.saveRecord(false);
					makeZukanList(ix);
					return;
				}
				return;
			case 264:
				if(!checkFade(true)) return;
				killZukanScreen();
				// Changing the act's kind makes the care screen's own phase 16 load the fairy
				// next.
				AW_ACTNO[ix] = ZUKAN_CHARA;
				AW_PHASE[ix] = 16;
				return;
			}
		}else if(pmode == ZUKAN_CHARA){	//おせわ画面
			switch(ph){
			case 16:
				// Another player's fairy, or one not made yet, opens on the recipe side.
				if(battlePhase == ZB_RANKING || z[0] < ZENA_DONE) ikuScreen = 1;	// a fairy not made yet shows its recipe (or missions)
				loadCharaVoice(detailChara);
				AW_PHASE[ix]++;
				return;
			case 17:
				if(!checkLoad()) return;
				remakeChara(ix, true);
				setFade(FADEIN, 512, 0, -1);
				AW_PHASE[ix]++;
				return;
			case 18:	//すべりこみ
				// zdexStep1 counts the slide-in frames down, and each frame places the panels and
				// keys from that count through GameSub.calVero.
				if(--zdexStep1 > 0){
					zdexPos2 = GameSub.calVero(0f, 2.05f, zdexStep1);
					overObjectPos(droZuka[7], 2, 0f, GameSub.calVero(-4f, 1f, zdexStep1 - 5) + 632f + tray, 0f);
					overObjectPos(droZuka[6], 2, 0f, GameSub.calVero(0f, 0.3f, zdexStep1) + 905f + tray, 0f);
					overObjectPos(droZuka[12], 4, zdexPos2 + 7f, 0f, 0f);
					overObjectPos(droZuka[11], 2, 0f, GameSub.calVero(0f, 0.37f, zdexStep1) + 770f + tray, 0f);
					overObjectPos(droZuka[18], 2, 0f, GameSub.calVero(0f, 0.37f, zdexStep1) + ((ikuScreen != 0) ? 780f : 770f) + tray, 0f);
					for(i = 0; i < 4; i++) OscHelper.offsetSkey(i, 4, zdexPos2, 0f, 0f);
					return;
				}
				// At the end every part is set to its rest position, so no leftover offset
				// remains.
				zdexPos1 = zdexPos2 = zdexPos3 = 0f;
				overObjectPos(droZuka[12], 4, 7f, 0f, 0f);
				for(i = 0; i < 4; i++) OscHelper.offsetSkey(i, 4, 0f, 0f, 0f);
				eneActive(NazuDroids, 6, 2, true);
				noTouch = false;
				AW_COUNT0[ix] = 0;
				AW_PHASE[ix] = 256;
				// The tutorial's care lessons (Miyacchi): feeding first (1026).
				if(tutoPhase == 1025) TutorialFix.setTutoMesOther(null, TUME_IKUSEI_TMES, 1026, 0f, RE_TUMY+tray, 2);
				return;
			case 256:
				if(tutoStop) return;
				moveCharaRoom(ix);
				if(ikuParam){
					ikuParam = false;
					drawCharaLevel(AW_CHSTS[ix]);
					makeDetailStatus(AW_CHSTS[ix]);
					drawCharaCome(true);
					drawMoneyIkusei();
				}
				// During the tutorial's care lessons, blocked keys stop here with a message.
				if(tutoCareKey()) return;
				if(checkST(0)){
					playSE(SE_CANCEL, 0);
					// Another player's book is never saved.
					if(battlePhase != ZB_RANKING){
						checkKaguUse();
						OscHelper.saveRecord(false);
					}
					// The back key returns to the list only when the care screen was opened from
					// it.
					AW_PHASE[ix] = (AW_TYPENO[ix] == 1) ? 272 : 1024;
				}else if(checkST(1)){
					playSE(SE_DECIDE, 0);
					AW_PHASE[ix] = 512;
				}else if(checkST(2)){
					playSE(SE_DECIDE, 0);
					AW_COUNT0[ix] = GSHOP_MAIN;
					AW_PHASE[ix] = 768;
				}else if(checkST(3)){
					playSE(SE_DECIDE, 0);
					// In a lobby break, key 3 picks this fairy to lead the team and leaves.
					if(battlePhase == ZB_ABATTLE){
						abat1P = detailChara;
						AW_PHASE[ix] = 1024;
					}else if(z[0] >= ZENA_OPEN || evodata[calEvoAdress(detailChara) + EVD_CHAMIS] == 1){
						// An open recipe, or EVD_CHAMIS 1, lets key 3 make the fairy.
						recordData[REC_YOTARGET] = detailChara;
						AW_COUNT4[ix] = ZB_COOKGO;
						AW_PHASE[ix] = 1024;
					}else if(checkRecipeBattle(detailChara)){
						// The fairy whose recipe it is fights the player's highest-level fairy.
						for(c = -1, i = 0; i < ZUKAN_VOLM; i++){
							// The strict > keeps the earliest fairy on a tie; c stays -1 when the
							// player has no made fairy.
							if(zukanData[i][0] == ZENA_DONE && (c < 0 || zukanData[i][ZUKAD_LEVEL] > zukanData[c][ZUKAD_LEVEL])) c = i;
						}
						if(c < 0){
							TutorialFix.setTutoMesOther(null, TUME_BATTLE_NGTARGET, -1, 0f, RE_TUMY+tray, 0);
							return;
						}
						AW_SHARE[ix] = battlePhase;
						battlePhase = ZB_BATTLE_A;
						// The talker comes from TBL_BAT_TALE by fairy number: with 6 entries,
						// fairy 8 gets entry 2, value 2, which picks its lines in
						// makeMesBattleAfter.
						z[ZUKAD_BAT_CHR] = TBL_BAT_TALE[detailChara % TBL_BAT_TALE.Length];
						battleChara = battleData[0] = c;
						// In a recipe battle the recipe's fairy is both the opponent in
						// battleData[2] and REC_YOTARGET, so a win adds that fairy's recipe.
						recordData[REC_YOTARGET] = battleData[2] = detailChara;
						AW_PHASE[ix] = 1536;
					}
				}else if(checkST(4)){
					playSE(SE_SLIDE, 0);
					// Key 4 flips between the interior list (0) and the recipe panel (1),
					// rebuilding droids 13 onward.
					ikuScreen ^= 1;
					killDroid(droZuka, 13, 6);
					killDroid(droZuka, 35, 22);
					makeDroidSetup(droidOya, droZuka, 13, (ikuScreen == 0) ? OBT_ZUKAN_CHARA_KAGU : OBT_ZUKAN_CHARA_RECIPE);
					if(ikuScreen == 0){
						makeKaguList(true);
						zdexPos1 = zdexPos2 = 0f;
					}else{
						makeRecipePanel(AW_CHSTS[ix], true);
					}
					changeKaguKey(ikuScreen);
					if(tutoPhase == 1029) TutorialFix.setTutoMesOther(null, TUME_IKUSEI_TMES + 4, 1030, 0f, RE_TUMY+tray, 2);
				}else if(checkST(5)){
					AW_ACTNO[ix] = IKUSEI_NAME;
					AW_PHASE[ix] = 0;
				}else if(checkST(6)){
					playSE(SE_CLICK, 0);
					// zukanGohan opens or closes the food tray that touchCharaRoom reads.
					zukanGohan ^= 1;
					drawGohanMode();
				}else if(checkST(13)){
					AW_ACTNO[ix] = IKUSEI_SURVE;
					AW_PHASE[ix] = 0;
				}else{
					// Keys 7 to 12 move the interior cursor to slots 0 to 5.
					for(i = 7; i < 13; i++){
						if(checkST(i)){
							playSE(SE_SELECT, 0);
							matchCursor(i - 7, true);
							return;
						}
					}
					// Touches reach the room only when no key took this frame.
					if(TAP_UP && !noTouch) touchCharaRoom(ix);
				}
				return;
			case 272:	//一覧にもどる
				setFade(FADEOUT, 256, 0, -1);
				AW_PHASE[ix]++;
				return;
			case 273:
				if(!checkFade(true)) return;
				killZukanScreen();
				AW_ACTNO[ix] = ZUKAN_MAIN;
				AW_PHASE[ix] = 16;
				return;
			case 512:	//具材のまとめ買い
				makeZukanBuy(true);
				ExGraph.makeFreeWindow(DBOX_YCOM_BOX, 320f, 600f, 1450f, 620f, 560f, 138, macame, droSete, 0);
				AW_PHASE[ix]++;
				return;
			case 513:
				if(tutoStop) return;
				if(checkST(0)){
					playSE(SE_CANCEL, 0);
					killDroid(droSete);
					remakeChara(ix, false);
					AW_PHASE[ix] = 256;
				}else if((i = checkST(1) ? SHOP_MAIN : (checkST(2) ? GSHOP_MAIN : 0)) != 0){
					playSE(SE_DECIDE, 0);
					shopTarget = detailChara;
					AW_COUNT0[ix] = i;
					AW_PHASE[ix] = 768;
				}else if(checkST(3)){
					// Nothing is bought when the total selshAll is 0.
					if(selshAll <= 0) return;
					if(decoInt(recordData[REC_GOLD]) < selshAll){
						TutorialFix.setTutoMesOther(null, TUME_ZUKAN_BUY_NOMONEY, -1, 0f, RE_TUMY+tray, 0);
					}else if((i = getZukanBuy()) < 0){
						// A negative result from getZukanBuy means the items would not fit.
						TutorialFix.setTutoMesOther(null, TUME_ZUKAN_BUY_FULL, -1, 0f, RE_TUMY+tray, 0);
					}else{
						playSE(SE_REGI, 0);
						// The purchase is logged, the gold paid, and the record saved with
						// saveRecord(true).
						GameMain.logGold(40, 1, selshAll, 1);
						GameMain.getGold(-selshAll);
						drawMoneyIkusei();
						OscHelper.saveRecord(true);
						makeZukanBuy(true);
						ExGraph.makeFreeWindow(DBOX_YCOM_BOX, 320f, 600f, 1450f, 620f, 560f, 138, macame, droSete, 0);
						// A result of 0 still buys, then adds a warning that space is running out.
						if(i == 0) TutorialFix.setTutoMesOther(null, TUME_WARN_FULL1, -1, 0f, RE_TUMY+tray, 0);
					}
				}else{
					for(i = 0; i < 4; i++){
						// Keys 5 to 12 come in minus and plus pairs for the four counts (key 7
						// lowers count 1, key 8 raises it), and each count stays within 0 to 99.
						c = checkST(5 + i * 2) ? -1 : (checkST(6 + i * 2) ? 1 : 0);
						if(c != 0 && zukanBuy[i] + c >= 0 && zukanBuy[i] + c <= 99){
							playSE(SE_COUNT, 1);
							zukanBuy[i] += c;
							drawZukanBuy(i);
							checkZukanBuyKey();
						}
					}
				}
				return;
			case 768:	//ショップに寄る
				setFade(FADEOUT, 256, 0, -1);
				AW_PHASE[ix]++;
				return;
			case 769:
				if(!checkFade(true)) return;
				killZukanScreen();
				killDroid(droSete);
				GameMain.seniFix(false, true, false);
				// Shop mode 1 is passed only for SHOP_MAIN.
				GameMain.bootShop(AW_COUNT0[ix], (AW_COUNT0[ix] == SHOP_MAIN) ? 1 : 0);
				AW_PHASE[ix]++;
				return;
			case 770:
				// shopBusy stays at 256 or more while the shop runs; when it drops, the care
				// screen rebuilds from phase 0.
				if(shopBusy >= 256) return;
				AW_PHASE[ix] = 0;
				return;
			}
		}else if(pmode == ZUKAN_ABAT){	//チームバトルの合間
			switch(ph){
			case 16:
				// A battle fought since the last visit moves on the side that lost it.
				if(abatSerial > abatDone){
					// abatSerial counts battles fought in the chain; each new one since abatDone
					// is settled once.
					abatDone = abatSerial;
					// A win moves on to the next enemy. On a loss, the fairy that lost (the low
					// byte of its hist entry) waits 30 minutes and the next fairy steps in.
					if(battleResult > 0){
						abatSerEne++;
					}else{
						// The fairy that lost rests for 30 minutes before the next chain.
						zukanData[GameMain.abatHist[abatSerMy] & 0xFF][ZUKAD_ABAT_WAIT] = GameSub.getNowMin() + 30;
						abatSerMy++;
					}
				}
				// A fresh chain, with serial 0 and no team stored, builds the team before the
				// checks below.
				if(abatSerial == 0 && (GameMain.abatHist.Length == 0 || GameMain.abatHist[0] == 0)) makeAbatTeam();
				// No fairy left, or none at all, ends the chain as a loss (AW_COUNT0 0); all
				// enemies beaten ends it as a win (1).
				if(abatVolMy == 0 || abatSerMy >= abatVolMy){
					AW_COUNT0[ix] = 0;
					AW_PHASE[ix] = 512;
				}else if(abatSerEne >= abatVolEne){
					AW_COUNT0[ix] = 1;
					AW_PHASE[ix] = 512;
				}else{
					makeAbatScreen();
					setFade(FADEIN, 512, 0, -1);
					AW_PHASE[ix] = 256;
				}
				return;
			case 256:
				if(tutoStop || !checkFade(true)) return;
				if(checkST(3)){
					playSE(SE_DECIDE, 0);
					// The next fighter is the team member at abatSerMy.
					battleData[0] = GameMain.abatHist[abatSerMy] & 0xFF;
					// The solo chain is saved before each battle, so it can be resumed from the title.
					if(battleMode == BMD_SELECT){
						// The chain's counters, team leader and HP all go into the record
						// together.
						recordData[REC_TEPS] = 16;
						recordData[REC_ABAT_SELT] = townType;
						recordData[REC_ABAT_VAR] = abatEnemy;
						recordData[REC_ABAT_SER] = abatSerMy;
						recordData[REC_ABAT_SER + 1] = abatSerEne;
						recordData[REC_ABAT_SER + 2] = abatSerial;
						recordData[REC_ABAT_CUR] = abat1P;
						recordData[REC_ABAT_HP] = battleData[9];
						// The team list is copied too, so a resumed chain keeps the same order.
						System.Array.Copy(GameMain.abatHist, 0, recordData, REC_ABAT_HIST, GameMain.abatHist.Length);
						OscHelper.saveRecord(false);
					}
					AW_PHASE[ix] = 1024;
				}else if(checkST(0)){
					playSE(SE_CANCEL, 0);
					mesBuffer = new string[]{"こうさんしますか？\n（負けになります）", "はい", "いいえ"};
					GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
					AW_PHASE[ix]++;
				}
				return;
			case 257:
				if(dipaAct > 0) return;
				AW_COUNT0[ix] = 0;
				// Yes (dipaRet 1) surrenders through 512 as a loss; any other answer returns to
				// the break.
				AW_PHASE[ix] = (dipaRet == 1) ? 512 : 256;
				return;
			case 512:	//勝ち負けのメッセージ
				// Builds the screen here only if it does not exist yet, as when phase 16 went
				// straight to the result.
				if(droZuka[0] == null){
					makeAbatScreen();
					setFade(FADEIN, 512, 0, -1);
				}
				makeMesBattleAdvAfter(AW_COUNT0[ix] != 0, townType);
				// clearMission is set after the talk is built, because makeMesBattleAdvAfter takes
				// the outcome as an argument.
				clearMission = (AW_COUNT0[ix] != 0) ? 1 : -1;
				AW_PHASE[ix]++;
				return;
			case 513:
				if(tutoStop) return;
				// battleAdd is 20 on a win and 19 on a loss.
				battleAdd = (AW_COUNT0[ix] != 0) ? 20 : 19;
				AW_PHASE[ix] = 1024;
				// 対戦は部屋を作った側が勝った人と戦った回数をサーバーに送る
				if((battleMode & BMD_VS_BIT) != 0 && cvsOya){
					// The room owner sends the winner's id: its own userID on a win, the
					// opponent's cvsVID on a loss.
					sndBuffer[0] = (AW_COUNT0[ix] != 0) ? userID : cvsVID;
					cvsSubFix = 5;
					cvsSerial++;
					GameMain.makeComuSeq(CON_VSBAT);
					AW_PHASE[ix] = 514;
				}
				return;
			case 514:
				// Waits for that exchange to end before leaving.
				if(coseqAct > 0) return;
				AW_PHASE[ix] = 1024;
				return;
			}
		}else if(pmode == ZUKAN_RANKING){	//みんなの図鑑
			switch(ph){
			case 16:
				killZukanScreen();
				GameMain.makeComuSeq(3);
				AW_PHASE[ix]++;
				return;
			case 17:
				if(coseqAct > 0) return;
				// If the first request leaves no ranking, a second request is made.
				if(rankID == null || rankVolm == 0){
					CUB[16] = 1;
					GameMain.makeComuSeq(33);
				}
				AW_PHASE[ix]++;
				return;
			case 18:
				if(coseqAct > 0) return;
				if(rankID == null || rankVolm <= 0){
					mesBuffer = new string[]{"ランキングが\n読めなかったわ。"};
					TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
					AW_PHASE[ix] = 24;
					return;
				}
				// At most 6 names are listed, between a title line and a quit line.
				c = Math.Min(6, rankVolm);
				mesBuffer = new string[c + 2];
				mesBuffer[0] = "だれのずかんを見る？";
				for(i = 0; i < c; i++) mesBuffer[i + 1] = rankName[i];
				mesBuffer[c + 1] = "やめる";
				GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
				AW_PHASE[ix]++;
				return;
			case 19:
				if(dipaAct > 0) return;
				i = dipaRet - 1;
				// Quit or an out-of-range choice goes back to the list.
				if(i < 0 || i >= Math.Min(6, rankVolm)) goto case 24;
				// The player's rows are set aside before the other player's book is requested.
				keepZukan(true);
				rankingName = rankName[i];
				sndBuffer[0] = rankID[i];
				GameMain.makeComuSeq(CON_GET_USER);
				AW_PHASE[ix]++;
				return;
			case 20:
				if(coseqAct > 0) return;
				// A failed request puts the player's rows back at once; otherwise battlePhase
				// marks the book as someone else's.
				if(ComuController.comuResult < 0) keepZukan(false);
				else battlePhase = ZB_RANKING;
				AW_COUNT3[ix] = 0;
				goto case 24;
			case 24:
				if(tutoStop) return;
				AW_ACTNO[ix] = ZUKAN_MAIN;
				AW_PHASE[ix] = 16;
				return;
			}
		}else if(pmode == MIYA_PRECO){	//ミヤッチのまとめおせわ
			switch(ph){
			case 16:
				// Counts made fairies whose hunger or mood is below its maximum, which is kept in
				// the next slot.
				for(i = c = 0; i < ZUKAN_VOLM; i++){
					if(zukanData[i][0] == ZENA_DONE && (zukanData[i][ZUKAD_ONAKA] < zukanData[i][ZUKAD_ONAKA + 1] || zukanData[i][ZUKAD_KIGEN] < zukanData[i][ZUKAD_KIGEN + 1])) c++;
				}
				// The cost is per such fairy: 4 of them cost 4 × KOSEWA_GOLDV.
				AW_COUNT0[ix] = c * KOSEWA_GOLDV;
				if(c == 0){
					mesBuffer = new string[]{"みんなおなかいっぱいで\nゴキゲンよ。\nミヤッチの出番はないわね。"};
					TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
					AW_PHASE[ix] = 18;
					return;
				}
				mesBuffer = new string[]{"ミヤッチが"+ c +"匹の妖精を\nまとめておせわします。\n"+ AW_COUNT0[ix] +"GOLDかかりますが\nよろしいですか？", "はい", "いいえ"};
				GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
				AW_PHASE[ix]++;
				return;
			case 17:
				if(dipaAct > 0) return;
				// Any answer but yes skips to 18.
				if(dipaRet != 1) goto case 18;
				if(decoInt(recordData[REC_GOLD]) < AW_COUNT0[ix]){
					TutorialFix.setTutoMesOther(null, TUME_ZUKAN_BUY_NOMONEY, -1, 0f, RE_TUMY+tray, 0);
				}else{
					GameMain.logGold(41, 1, AW_COUNT0[ix], 1);
					GameMain.getGold(-AW_COUNT0[ix]);
					// Every made fairy is filled, including ones that were already full; the cost
					// counted only those that were not.
					for(i = 0; i < ZUKAN_VOLM; i++){
						if(zukanData[i][0] != ZENA_DONE) continue;
						zukanData[i][ZUKAD_ONAKA] = zukanData[i][ZUKAD_ONAKA + 1];
						zukanData[i][ZUKAD_KIGEN] = zukanData[i][ZUKAD_KIGEN + 1];
					}
					OscHelper.saveRecord(true);
					playSE(SE_HAPPY, 0);
					mesBuffer = new string[]{"ミヤッチが、みんなの\nおせわをしてくれたわ。\nおなかいっぱいで\nゴキゲンよ。"};
					TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
				}
				AW_PHASE[ix]++;
				return;
			case 18:
				if(tutoStop) return;
				AW_ACTNO[ix] = ZUKAN_MAIN;
				AW_PHASE[ix] = 16;
				return;
			}
		}
	}

	//図鑑！ チュートリアルのおせわ（tutoPhase 1025..1031）でまだ使えないキーには、ミヤッチが止める
	private bool tutoCareKey(){
		// Only steps 1025 to 1031 are checked; outside them every key works.
		if(tutoPhase < 1025 || tutoPhase > 1031) return false;
		// Checks in order: back (before 1031), shop keys, food, bean, key 4 before 1029 or key 5
		// before 1030, then make. The first match picks the message, and 0 lets the key through.
		int m = (tutoPhase < 1031 && checkST(0)) ? TUME_IKUSEI_NG_RET : ((checkST(1) || checkST(2)) ? TUME_IKUSEI_NG_SHOP
			: (checkST(6) ? TUME_IKUSEI_NG_GOHAN : (checkST(13) ? TUME_IKUSEI_NG_MAME
			: (((tutoPhase < 1029 && checkST(4)) || (tutoPhase < 1030 && checkST(5))) ? TUME_IKUSEI_NG_KIROKU : (checkST(3) ? TUME_IKUSEI_NG_COOK : 0)))));
		if(m == 0) return false;
		playSE(SE_CANCEL, 0);
		TutorialFix.setTutoMesOther(null, m, -1, 0f, RE_TUMY+tray, 2);
		return true;
	}

	//図鑑！ チュートリアルの終わり: 先生から、まだ見ていない妖精のレシピ、つくった妖精のお礼の GOLD、ガチャチケット（22..24）
	private void giveTutoGift(){
		int c, a = TutorialFix.getTutoMesLine(22), b = TutorialFix.getTutoMesLine(23);
		// Finds the first fairy still ZENA_OFF; the loop stops at the last index, so with none
		// off, the last fairy is used.
		for(c = 0; c < ZUKAN_VOLM - 1 && zukanData[c][0] != ZENA_OFF; c++);
		setRecipeBit(c);
		// The gold gift is getCharaPrice of the fairy made in the tutorial, REC_YOTARGET.
		int g = getCharaPrice(recordData[REC_YOTARGET], 6);
		GameMain.getGold(g);
		GameMain.getItem(ITEM_TICKET, 1);
		// The lines of three tutorial texts are joined; a and b, the first two line counts, serve
		// as start offsets.
		mesBuffer = new string[a + b + TutorialFix.getTutoMesLine(24)];
		TutorialFix.addTutoMes(22, 0);
		TutorialFix.addTutoMes(23, a);
		TutorialFix.addTutoMes(24, a + b);
		// Each "_" in the joined lines is replaced by the gold amount.
		for(c = 0; c < mesBuffer.Length; c++) mesBuffer[c] = mesBuffer[c].Replace("_", g.ToString());
		// tutoPhase 0 ends the tutorial; it is saved before the message shows.
		tutoPhase = 0;
		OscHelper.saveRecord(false);
		TutorialFix.setTutoMesOther(mesBuffer, 0, 0, 0f, RE_TUMY+tray, 0);
	}

	//図鑑！ 画面の片付け（妖精アクト、絵、キー）
	private void killZukanScreen(){
		// The room's fairy act and counter act are killed before the droids, and ikuCharaAct is
		// reset so later checks see no act.
		if(ikuCharaAct > 0) killAct(ikuCharaAct);
		if(coutAct > 0) killAct(coutAct);
		ikuCharaAct = 0;
		killDroid(droZuka);
		killDroid(zukanObject);
		skeyReset();
	}

	//図鑑！ おせわ画面を作り直して妖精アクトを置く
	private void remakeChara(int ix, bool sw){
		killZukanScreen();
		zdexPos1 = zdexPos2 = zdexPos3 = 0f;
		// AW_CHSTS keeps the status the screen was built for; the panels and key checks read it.
		AW_CHSTS[ix] = zukanData[detailChara][0];
		// Opening the care screen clears the NEW label on the list.
		zukanData[detailChara][ZUKAD_EVENT] &= ~ZEVE_NEW;
		// ikuMode is -1 for fairies not made, and status / 10 - 4 for made ones; procChara treats
		// 0 as the raised fairy and any other value as a state to tap away.
		ikuMode = (AW_CHSTS[ix] >= ZENA_DONE) ? AW_CHSTS[ix] / 10 - 4 : -1;
		// After the screen is built, key 3 is removed in ranking and battle flows, and in the
		// normal or result book when it would do nothing (recipe not open, EVD_CHAMIS 0, no battle
		// mission); in a lobby break it stays. Another player's fairy, or one not made, gets no
		// act.
		makeZukanCharaScreen(ix, sw);
		// Key 3 makes the fairy, starts the recipe battle, or picks the fairy for the lobby.
		if(battlePhase != ZB_ABATTLE && ((battlePhase != ZB_NORMAL && battlePhase != ZB_RESULT) || (AW_CHSTS[ix] < ZENA_OPEN && evodata[calEvoAdress(detailChara) + EVD_CHAMIS] == 0 && !checkRecipeBattle(detailChara)))) skeySet(3, 0);
		// Another player's fairy is only shown, so it gets no act.
		ikuCharaAct = (ikuMode >= 0 && battlePhase != ZB_RANKING) ? makeAct(ACTNO_CHARA, 3, ix) : 0;
	}

	//図鑑！ ミッションに「バトルに勝つ」がある
	private bool checkRecipeBattle(int chr){
		// The fairy's four missions are read 3 ints apart from EVD_MISSION; code 250 means winning
		// a battle.
		int adr = calEvoAdress(chr) + EVD_MISSION;
		for(int i = 0; i < 4; i++){
			if(evodata[adr + i * 3] == 250) return true;
		}
		return false;
	}

	//図鑑！ 一覧（1 頁 20 匹）
	private void makeZukanList(int ix){
		int i, c, st, ev;
		killZukanScreen();
		ExGraph.makeFreeWindow(DBOX_ROOM_BACK, 320f, 470f, 1400f, 620f, 820f, 138, droidOya, droZuka, 0);
		// Draws at most 20 fairies from page × 20, stopping at ZUKAN_VOLM.
		for(i = 0; i < 20 && (c = AW_COUNT3[ix] * 20 + i) < ZUKAN_VOLM; i++){
			st = zukanData[c][0];
			ev = zukanData[c][ZUKAD_EVENT];
			// Closed fairies whose recipe is not open use the second icon style (1); unknown ones
			// show a grey "？".
			if(st >= ZENA_CLOSE) drawCharaIcon(c, (st >= ZENA_OPEN) ? 0 : 1, -1, 96f + i % 5 * 112f, 190f + i / 5 * 150f, 1390f, 100f, 100f, 138, macame, droZuka, 1 + i);
			else ExGraph.drawText("？", 96f + i % 5 * 112f, 190f + i / 5 * 150f, 1390f, 10, 48f, 48f, 8421504, macame, droZuka, 1 + i);
			// The label under each cell takes the first case that holds: sleeping, mould, a made
			// fairy with a challenge, new, and otherwise its number.
			ExGraph.drawText((st == ZENA_SLEEP) ? "Zz" : ((st == ZENA_OUT) ? "カビ" : ((st == ZENA_DONE && (ev & ZEVE_BATTLE) != 0) ? "VS" : (((ev & ZEVE_NEW) != 0) ? "NEW" : getCharaNumber(c)))), 96f + i % 5 * 112f, 252f + i / 5 * 150f, 1389f, 10, 20f, 24f, DIMO_COLOR, macame, droZuka, 21 + i);
		}
		// The count in the title is of fairies whose recipe is open or further along.
		for(i = c = 0; i < ZUKAN_VOLM; i++) c += (zukanData[i][0] >= ZENA_OPEN) ? 1 : 0;
		// The title shows the points to hand out, the other player's name, or the count.
		ExGraph.drawText((battlePhase == ZB_RESULT) ? ("ハッピーポイントを"+ metaEXP +"あげる妖精は？") : ((battlePhase == ZB_RANKING) ? (rankingName +"のずかん") : ("妖精ずかん　"+ c +" / "+ ZUKAN_VOLM)), 320f, 80f, 1389f, 10, 28f, 32f, DIMO_COLOR, macame, droZuka, 42);
		ExGraph.drawText((AW_COUNT3[ix] + 1) +" / "+ (ZUKAN_VOLM + 19) / 20, 320f, 790f, 1389f, 10, 24f, 28f, DIMO_COLOR, macame, droZuka, 41);
		if(battlePhase != ZB_RANKING) drawMoneyZukan();
		// Six key positions come from TBL_POS_ZLIST; keys 0 to 2 are then shifted by tray.
		OscHelper.skeySetVolm(TBL_POS_ZLIST, 0, -1);
		for(i = 0; i < 3; i++) OscHelper.offsetSkey(i, 34, 0f, tray, 0f);
		skeySet(0, SKEY_YAN_MODORU);
		// The ranking and helper keys are set only in the player's normal book.
		if(battlePhase == ZB_NORMAL){
			skeySetM(1, 49, "みんなのずかん", 20f, 24f, DIMO_COLOR, DIMO_COLOR);
			skeySetM(2, 49, "ミヤッチ", 24f, 28f, DIMO_COLOR, DIMO_COLOR);
		}
		skeySet(4, 41);
		skeySet(5, 42);
	}

	//図鑑！ 一覧で妖精を選んだ
	private void selectZukan(int ix, int c){
		int st = zukanData[c][0];
		int n = 0;
		int[] act = new int[6];
		string[] mes = new string[8];
		detailChara = c;
		// In result mode a tap hands all of metaEXP to a made fairy instead of opening a menu;
		// other fairies get message 66 if not made yet and 67 otherwise.
		if(battlePhase == ZB_RESULT){
			if(st != ZENA_DONE){
				playSE(SE_CANCEL, 0);
				TutorialFix.setTutoMesOther(null, (st < ZENA_DONE) ? 66 : 67, -1, 0f, RE_TUMY+tray, 0);
				return;
			}
			playSE(SE_HAPPY, 0);
			addEXP(c, metaEXP);
			// onLevelUp runs while the message is built, so the level-up line appears only if a
			// level was gained.
			mesBuffer = new string[]{ getCharaName(c) +"に\nハッピーポイントを\n"+ metaEXP +"あげたわ。"+ (onLevelUp(c) ? "\nレベルも上がったわよ！" : "") };
			TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
			metaEXP = 0;
			battlePhase = ZB_NORMAL;
			OscHelper.saveRecord(false);
			makeZukanList(ix);
			return;
		}
		// Unknown fairies, and in another player's book any fairy whose recipe is not open, do
		// nothing; only the player's own book says why.
		if(st < ZENA_CLOSE || (battlePhase == ZB_RANKING && st < ZENA_OPEN)){
			playSE(SE_CANCEL, 0);
			if(battlePhase != ZB_RANKING) TutorialFix.setTutoMesOther(null, TUME_NO_RECIPE, -1, 0f, RE_TUMY+tray, 0);
			return;
		}
		playSE(SE_DECIDE, 0);
		act[n] = 1;
		mes[++n] = (st >= ZENA_DONE) ? "おせわする" : "レシピを見る";
		// When only the first choice is possible, no menu is shown: dipaRet is set to 1 and phase
		// 260 runs it next frame as if chosen.
		if(st < ZENA_OPEN || battlePhase == ZB_RANKING){
			// No menu: the recipe (or its missions) is opened at once.
			dipaRet = 1;
			AW_ARRAY[ix] = act;
			AW_PHASE[ix] = 260;
			return;
		}
		if(battlePhase == ZB_NORMAL){
			act[n] = 2;
			mes[++n] = "作る";
		}
		// Battle and refuse are offered only for a made fairy with a challenge whose lobby wait
		// has passed.
		if(st == ZENA_DONE && (zukanData[c][ZUKAD_EVENT] & ZEVE_BATTLE) != 0 && zukanData[c][ZUKAD_ABAT_WAIT] <= GameSub.getNowMin()){
			act[n] = 3;
			mes[++n] = "バトルする";
			act[n] = 4;
			mes[++n] = "バトルを断る";
		}
		if(st == ZENA_DONE || st == ZENA_SLEEP){
			act[n] = 5;
			mes[++n] = (st == ZENA_SLEEP) ? "起こす" : "休眠させる";
		}
		mes[0] = getCharaName(c) +"を、どうする？";
		// The quit line gets no act entry, so phase 260 reads it as 0; Array.Resize trims mes to
		// the lines used.
		mes[++n] = "やめる";
		System.Array.Resize(ref mes, n + 1);
		AW_ARRAY[ix] = act;
		GameMain.makePlaneSelect(mes, 320, 480, 20, 32, 32, 40, 0, 256);
		AW_PHASE[ix] = 260;
	}

	//図鑑！ 他の人の図鑑を見る間、自分の図鑑を預けておく
	private void keepZukan(bool sw){
		int i;
		if(sw){
			// The player's rows move to zukanKeep by reference, and zukanData gets blank rows of
			// SIZEOF_ZUKAD ints.
			zukanKeep = new int[ZUKAN_VOLM][];
			for(i = 0; i < ZUKAN_VOLM; i++){
				zukanKeep[i] = zukanData[i];
				zukanData[i] = new int[SIZEOF_ZUKAD];
			}
		}else if(zukanKeep != null){
			// A restore with nothing kept changes nothing, battlePhase included.
			for(i = 0; i < ZUKAN_VOLM; i++) zukanData[i] = zukanKeep[i];
			zukanKeep = null;
			battlePhase = ZB_NORMAL;
		}
	}

	//図鑑！ ボタンの扇と、触らずにいると隠れる部屋のボタン（SEB_INPEI）
	private void moveCharaRoom(int ix){
		// With SEB_INPEI on, hd turns true after 600 frames here without a touch down; the counter
		// advances only while SEB_INPEI is set.
		bool hd = SEB[SEB_INPEI] != 0 && ++AW_COUNT0[ix] > 600;
		if(EVT_DOWN) AW_COUNT0[ix] = 0;
		// zdexPos3 moves 32 per frame toward 640 while hidden and 64 per frame back toward 0
		// otherwise.
		float p3 = Math.Clamp(zdexPos3 + (hd ? 32f : -64f), 0f, 640f);
		// Nothing is redrawn once both positions have settled.
		if(p3 == zdexPos3 && zdexPos1 >= 640f) return;
		zdexPos3 = p3;
		zdexPos1 = zdexPos2 = Math.Min(640f, zdexPos1 + 64f);
		moveRoomButton(1);
		// Button 0 moves only when the room buttons are fully shown.
		if(zdexPos3 == 0f) moveRoomButton(0);
	}

	//図鑑！ おせわ画面のタッチ: インテリア、きろく、プレゼント、姿、ごはん
	private void touchCharaRoom(int ix){
		int[] z = zukanData[detailChara];
		int i;
		if(ikuScreen != 0){
			// On the recipe side, a touch on the panel flips detailMode and redraws it.
			if(OscHelper.touchArea(10f, 655f + tray, 620f, 250f)){
				playSE(SE_CLICK, 0);
				detailMode ^= 1;
				makeRecipePanel(AW_CHSTS[ix], false);
			}
		}else if(ikuMode >= 0 && OscHelper.touchArea(20f, 715f + tray, 600f, 110f)){
			// Five interior cells, 120 wide from x 20. With more than 5 items the fifth cell pages
			// on by 4: 9 items with kaguTop 0 move kaguTop to 4, and after that the fifth cell
			// picks item 8.
			i = (int)((tuX - 20f) / 120f);
			if(i == 4 && kaguVolm > kaguTop + 5){
				kaguTop += 4;
				makeKaguList(false);
			}else if(kaguTop + i < kaguVolm){
				setKagu(kaguList[kaguTop + i]);
			}
			return;
		}
		// The touches below need the raised fairy in the player's own book.
		if(ikuMode != 0 || battlePhase == ZB_RANKING) return;
		if(z[ZUKAD_OKURI] > 0 && OscHelper.touchArea(460f, 500f, 80f, 80f)){
			AW_ACTNO[ix] = IKUSEI_PRESENT;
			AW_PHASE[ix] = 0;
			return;
		}
		// Form buttons run from ZUKAD_EVOLIM down to 0, 76 apart; when EVOLIM is 0 none are
		// checked, and tapping the current form does nothing.
		for(i = (z[ZUKAD_EVOLIM] > 0) ? z[ZUKAD_EVOLIM] : -1; i >= 0; i--){
			if(i != z[ZUKAD_SKIN] && OscHelper.touchArea(348f + i * 76f, 248f, 64f, 64f)){
				playSE(SE_POYOYON, 0);
				z[ZUKAD_SKIN] = i;
				// zo_sele is set to twice the chosen form.
				zo_sele = i * 2;
				coroRemake(TANIME_CHANGE);
				return;
			}
		}
		// Six food cells in two columns, 70 apart, checked only while the tray is open and the
		// cell's droid exists.
		for(i = 0; i < 6 && zukanGohan != 0; i++){
			if(droZuka[26 + i] == null || !OscHelper.touchArea(18f + i % 2 * 70f, 328f + i / 2 * 70f, 64f, 64f)) continue;
			// The fairy walks to the food and eats it; food other than the endless octopus is used up.
			if(z[ZUKAD_ONAKA] >= z[ZUKAD_ONAKA + 1] || AW_COUNT3[ikuCharaAct] > 0){
				// Refused when the fairy is full or its act is still walking to earlier food
				// (AW_COUNT3 above 0).
				playSE(SE_CANCEL, 0);
				return;
			}
			if(GameMain.checkItemVolmZero(GU_BASE + i) > 0){
				GameMain.getItem(GU_BASE + i, -1);
				if(GameMain.checkItemVolmZero(GU_BASE + i) == 0) killDroid(droZuka, 26 + i, 1);
			}
			playSE(SE_PON, 0);
			// Food index + 1 goes to the room act, which walks toward x 150 and eats in procChara.
			AW_COUNT3[ikuCharaAct] = i + 1;
			AW_DX[ikuCharaAct] = 150f;
			return;
		}
	}

	//図鑑！ インテリアを置く。持っている数より多くの部屋には置けない
	private void setKagu(int id){
		// k is the slot of the fairy's row being edited, chosen by kaguCursor.
		int k = ZUKAD_KAGU + kaguCursor;
		int n = 0;
		// n counts other fairies that use the same item in the same slot.
		for(int i = 0; i < ZUKAN_VOLM; i++) n += (i != detailChara && id != 0 && zukanData[i][k] == id) ? 1 : 0;
		// Removing (id 0) gives have -1, which always passes.
		int have = (id != 0) ? GameMain.checkItemVolmZero(id) : -1;
		// Owning 2 of an item that 2 other rooms already use refuses a third.
		if(have >= 0 && n >= have){
			playSE(SE_CANCEL, 0);
			mesBuffer = new string[]{"そのアイテムは\nほかの部屋で使っているわ。\nそちらで外してからでないと\nここには置けないのよ。"};
			TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
			return;
		}
		playSE(SE_DECIDE, 0);
		zukanData[detailChara][k] = id;
		// Cursor 0 to 4 are room slots and are redrawn; higher values change the fairy's look.
		if(kaguCursor < 5) drawHeyaKagu(kaguCursor);
		else coroRemake(TANIME_COSCHE);
		makeKaguList(false);
	}

	//図鑑！ チームバトルの妖精: 選んでいる妖精を先頭に、あとはレベルの高い順
	private void makeAbatTeam(){
		bool[] use = new bool[ZUKAN_VOLM];
		int[] hist = GameMain.abatHist;
		int n, i, b;
		// Fills each hist slot with the best free fairy: made, not resting, not yet picked.
		for(n = 0; n < hist.Length; n++){
			for(b = -1, i = 0; i < ZUKAN_VOLM; i++){
				// abat1P gets 1000 added to its level, so it is picked first whenever it
				// qualifies.
				if(zukanData[i][0] == ZENA_DONE && zukanData[i][ZUKAD_ABAT_WAIT] == 0 && !use[i] && (b < 0 || zukanData[i][ZUKAD_LEVEL] + ((i == abat1P) ? 1000 : 0) > zukanData[b][ZUKAD_LEVEL] + ((b == abat1P) ? 1000 : 0))) b = i;
			}
			// Stops when no fairy qualifies, so abatVolMy can be smaller than hist.
			if(b < 0) break;
			use[b] = true;
			// Packs the id in the low byte and the form in the next byte; 0x10000 keeps a filled
			// entry from ever being 0, which phase 16's empty-team check relies on.
			hist[n] = b | (zukanData[b][ZUKAD_SKIN] << 8) | 0x10000;
		}
		abatVolMy = n;
		abatDone = abatSerMy = abatSerEne = 0;
		battleData[9] = 1000;	//新しいチームは HP いっぱいから
		// The leader becomes the first fairy picked.
		if(n > 0) abat1P = hist[0] & 0xFF;
	}

	//図鑑！ つぎのバトルの顔合わせ
	private void makeAbatScreen(){
		// Clamped so that a finished chain still reads the last entry.
		int my = GameMain.abatHist[Math.Min(abatSerMy, GameMain.abatHist.Length - 1)];
		// The first int of the enemy's abatList row is its kind.
		int en = GameMain.abatList[abatEnemy * SIZEOF_ALI];
		killZukanScreen();
		ExGraph.makeFreeWindow(DBOX_ROOM_BACK, 320f, 470f, 1400f, 620f, 820f, 138, droidOya, droZuka, 0);
		ExGraph.drawText((abatSerial + 1) +"戦目", 320f, 120f, 1389f, 10, 32f, 36f, DIMO_COLOR, macame, droZuka, 42);
		// The id sits in the low byte and the form in the next byte.
		drawCharaIcon(my & 0xFF, 0, (my >> 8) & 0xFF, 170f, 400f, 1390f, 200f, 200f, 138, macame, droZuka, 1);
		ExGraph.drawText(getCharaName(my & 0xFF) +"\nのこり "+ (abatVolMy - abatSerMy) +"匹", 170f, 560f, 1389f, 10, 24f, 28f, DIMO_COLOR, macame, droZuka, 2);
		ExGraph.drawText("VS", 320f, 400f, 1389f, 10, 48f, 48f, 16711680, macame, droZuka, 3);
		Material ma = GameMain.getAbatPop(en, 0);
		if(ma != null) ExGraph.drawZoomImage(ma, 470f, 400f, 1390f, 0f, 0f, 254f, 224f, 138, 220f, 194f, macame, droZuka, 4);
		ExGraph.drawText("のこり "+ (abatVolEne - abatSerEne) +"匹", 470f, 560f, 1389f, 10, 24f, 28f, DIMO_COLOR, macame, droZuka, 5);
		drawMoneyZukan();
		OscHelper.skeySetVolm(SOFTBL_POS_ZUKAN_BUY, 0, 4);
		for(int i = 0; i < 4; i++) OscHelper.offsetSkey(i, 34, 0f, tray, 0f);
		skeySet(0, SKEY_ABAT_KOUSAN);
		skeySetM(3, 66, "バトル！", 32f, 32f, 8404992, 8404992);
	}

	//図鑑！ おせわの小画面: 起こす・カビを落とす、豆、プレゼント、レベルアップ、名札
	private void procIkusei(int ix, int pmode, int ph, int[] z){
		int i, c = detailChara;
		// After phase 0, every small screen waits while a tutorial message is shown.
		if(ph > 0 && tutoStop) return;
		if(pmode == IKUSEI_CHARA){
			if(ph == 0){
				playSE(SE_HAPPY, 0);
				mesBuffer = new string[]{ getCharaName(c) + ((z[0] == ZENA_OUT) ? "のカビが落ちて\n元気になったよ！" : "が\n目をさましたよ！") };
				// A mouldy fairy wakes with hunger 1.
				if(z[0] == ZENA_OUT) z[ZUKAD_ONAKA] = 1;
				z[0] = ZENA_DONE;
				z[ZUKAD_LTIME] = 0;
				z[ZUKAD_EVENT] &= ~ZEVE_DEAD;
				AW_CHSTS[ix] = ZENA_DONE;
				ikuMode = 0;
				coroRemake(TANIME_TOUCH);
				TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
				// Phase 1 reaches the shared ending below, which returns to the care screen once
				// the message closes.
				AW_PHASE[ix] = 1;
				return;
			}
		}else if(pmode == IKUSEI_SURVE){	//豆
			if(ph == 0){
				mesBuffer = new string[5];
				AW_ARRAY[ix] = new int[3];
				int n = 0;
				// AW_ARRAY keeps indexes into TBL_MAME for the beans owned, so menu line k maps to
				// AW_ARRAY[k - 1].
				for(i = 0; i < 3; i++){
					if(GameMain.checkItemVolmZero(TBL_MAME[i]) > 0) AW_ARRAY[ix][n++] = i;
				}
				if(n == 0){
					mesBuffer = new string[]{"あげられる豆を\n持っていないよ。"};
					TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
					AW_PHASE[ix] = 2;
					return;
				}
				mesBuffer[0] = "どの豆をあげる？";
				for(i = 0; i < n; i++) mesBuffer[i + 1] = GameMain.getItemName(TBL_MAME[AW_ARRAY[ix][i]]);
				mesBuffer[n + 1] = "やめる";
				// Trimmed to the title, n beans and the quit line.
				System.Array.Resize(ref mesBuffer, n + 2);
				GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
				AW_PHASE[ix] = 1;
				return;
			}
			if(ph == 1){
				if(dipaAct > 0) return;
				AW_PHASE[ix] = 2;
				// The owned count is checked again; quit or an out-of-range choice uses nothing.
				if(dipaRet < 1 || dipaRet > AW_ARRAY[ix].Length || GameMain.checkItemVolmZero(TBL_MAME[AW_ARRAY[ix][dipaRet - 1]]) <= 0) return;
				i = AW_ARRAY[ix][dipaRet - 1];
				GameMain.getItem(TBL_MAME[i], -1);
				playSE(SE_HAPPY, 0);
				if(i == 0){
					// おせわ豆: 10 days of care by the helper, added to any days left.
					TutorialFix.setTutoMesOther(null, (z[ZUKAD_KIKAN] > GameSub.getNowMin()) ? TUME_MAME_START + 1 : TUME_MAME_START, -1, 0f, RE_TUMY+tray, 0);
					// 14400 minutes is 10 days, added from the later of now and the current end.
					z[ZUKAD_KIKAN] = Math.Max(z[ZUKAD_KIKAN], GameSub.getNowMin()) + 14400;
				}else if(i == 1 && z[ZUKAD_LEVEL] < 99){
					// The old form limit is kept in AW_SHARE so IKUSEI_HART can tell whether a new
					// form was learned.
					AW_SHARE[ix] = z[ZUKAD_EVOLIM];
					z[ZUKAD_EXP] = 0;
					growSet(c, c, ++z[ZUKAD_LEVEL], false);
					z[ZUKAD_EVOLIM] = limitEvo(c, z[ZUKAD_LEVEL], 2);
					// Switches to the level-up small screen, which shows the message.
					AW_ACTNO[ix] = IKUSEI_HART;
					AW_PHASE[ix] = 0;
				}else{
					// Completion rises by 5, capped at 100, so 98 becomes 100.
					z[ZUKAD_PARF] = Math.Min(100, z[ZUKAD_PARF] + 5);
					mesBuffer = new string[]{ getCharaName(c) +"の完成度が\n"+ z[ZUKAD_PARF] +"%になったよ！" };
					TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
				}
				OscHelper.saveRecord(false);
				return;
			}
		}else if(pmode == IKUSEI_PRESENT){
			if(ph == 0){
				string got = "";
				// Takes presents one at a time until none are owed or pickPresent's item has no
				// room; the rest stay owed.
				while(z[ZUKAD_OKURI] > 0){
					i = pickPresent(c);
					if(GameMain.checkHaveSpace(i) <= 0) break;
					GameMain.getItem(i, 1);
					got += "\n"+ GameMain.getItemName(i);
					z[ZUKAD_OKURI]--;
				}
				if(got.Length == 0){
					TutorialFix.setTutoMesOther(null, TUME_WARN_PRESENT, -1, 0f, RE_TUMY+tray, 0);
				}else{
					playSE(SE_KIRA, 0);
					mesBuffer = new string[]{ getCharaName(c) +"から\nプレゼントをもらったよ！"+ got };
					TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
					OscHelper.saveRecord(false);
				}
				AW_PHASE[ix] = 1;
				return;
			}
		}else if(pmode == IKUSEI_HART){	//レベルアップ
			if(ph == 0){
				playSE(SE_HAPPY, 0);
				mesBuffer = new string[]{ getCharaName(c) +"のレベルが\n"+ z[ZUKAD_LEVEL] +"に上がったよ！"+ ((z[ZUKAD_EVOLIM] > AW_SHARE[ix]) ? "\n新しい姿を覚えたよ！" : "") };
				// A newly learned form is shown until the message is closed.
				if(z[ZUKAD_EVOLIM] > AW_SHARE[ix]){
					killDroid(zukanObject, 0, 6);
					coroStepMake(z[ZUKAD_EVOLIM], TANIME_LEVUP, true);
				}else{
					coroRemake(TANIME_LEVUP);
				}
				TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
				AW_PHASE[ix] = 1;
				return;
			}
			// When the message closes, the new form's show gives way to the idle animation.
			if(ph == 1 && z[ZUKAD_EVOLIM] > AW_SHARE[ix]) coroRemake(TANIME_DEF_IDLE);
		}else if(pmode == IKUSEI_NAME){	//名札
			switch(ph){
			case 0:
				playSE(SE_CLICK, 0);
				ExGraph.makeFreeWindow(DBOX_FUKI_SQ, 220f, 470f, 1350f, 260f, 56f, 138, macame, droZuka, 61);
				ExGraph.drawText(getCharaName(c), 220f, 470f, 1349f, 10, 28f, 32f, DIMO_COLOR, macame, droZuka, 62);
				// The plate stays up for 180 frames unless touched or key 5 is pressed.
				AW_COUNT0[ix] = 180;
				AW_PHASE[ix] = 8;
				if(tutoPhase == 1030) TutorialFix.setTutoMesOther(null, TUME_IKUSEI_TMES + 5, 1031, 0f, RE_TUMY+tray, 2);
				return;
			case 8:
				// Touching the plate while it is out gives a choice of names.
				if(TAP_UP && OscHelper.touchArea(90f, 440f, 260f, 60f)){
					string nm = getCharaText(c, 0);
					// A leading "コロ" is dropped and at most 3 characters are kept for the
					// nicknames.
					nm = nm.StartsWith("コロ") ? nm.Substring(2) : nm;
					nm = nm.Substring(0, Math.Min(3, nm.Length));
					mesBuffer = new string[]{"名前をえらんでね", nm +"ちゃん", nm +"くん", nm +"さま", "元の名前", "やめる"};
					GameMain.makePlaneSelect(mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256);
					AW_PHASE[ix] = 9;
				}else if(checkST(5) || --AW_COUNT0[ix] <= 0){
					killDroid(droZuka, 61, 2);
					AW_PHASE[ix] = 1;
				}
				return;
			case 9:
				if(dipaAct > 0) return;
				// Choices 1 to 3 store the shown line as the name; choice 4 fills the ZUKAD_MYNAME
				// area with zeros.
				if(dipaRet >= 1 && dipaRet <= 3) GameSub.storeName(mesBuffer[dipaRet], z, ZUKAD_MYNAME, CORONAME_AREA);
				else if(dipaRet == 4) fillArray(z, ZUKAD_MYNAME, CORONAME_AREA / 4, 0);
				// Phase 0 runs again and redraws the plate with the new name.
				AW_PHASE[ix] = 0;
				return;
			}
		}
		// The tutorial's presents taken: the records key next (1029).
		if(pmode == IKUSEI_PRESENT && tutoPhase == 1028 && z[ZUKAD_OKURI] == 0) TutorialFix.setTutoMesOther(null, TUME_IKUSEI_TMES + 3, 1029, 0f, RE_TUMY+tray, 2);
		// Every small screen ends back on the care screen.
		ikuParam = true;
		// ikuParam makes the care screen redraw level, status and money on its next frame.
		AW_ACTNO[ix] = ZUKAN_CHARA;
		AW_PHASE[ix] = 256;
	}

	/// <summary>
	/// Order matters: procIkusei treats index 0 as care days, 1 as a level and 2 as completion.
	/// </summary>
	private int[] TBL_MAME = new int[] { ITEM_OSEWA, ITEM_SODATI, ITEM_KANSEI };

	//図鑑！ プレゼントをひとつ選ぶ: 宝のカケラ、期間限定の品、または EVD_POPITEM
	//（4 つ目は進化形から、5 つ目は超進化形から。きげんがよいほど後ろの品が出やすい）
	private int pickPresent(int chr){
		int adr = calEvoAdress(chr);
		int[] z = zukanData[chr];
		// EVD_KAKERA is a percent chance: at 30, a roll below 30 out of 0..99 gives the fragment.
		if(makeRandomInt(100) < evodata[adr + EVD_KAKERA]) return ITEM_KAKERA;
		for(int i = 0; i < genMisVolm; i++){
			// A limited-time gem can come only between its start and end minute, at its own
			// percent.
			if(genMis[i] == chr && genMisTimeS[i] <= GameSub.getNowMin() && GameSub.getNowMin() < genMisTimeE[i] && makeRandomInt(100) < genGemRate[i]) return genGem[i];
		}
		// n ranges from 0 to 2 + form. A full mood adds 1 to the roll: with form 0, rolls 0..2
		// become 1..3, and 3 is capped to 2.
		int n = Math.Min(makeRandomInt(3 + z[ZUKAD_SKIN]) + ((z[ZUKAD_KIGEN] >= z[ZUKAD_KIGEN + 1]) ? 1 : 0), 2 + z[ZUKAD_SKIN]);
		return GU_BASE + evodata[adr + EVD_POPITEM + n];
	}

	//図鑑！ おせわ画面の妖精
	public void procChara(int ix, int pmode, int ph){
		int mas = AW_MASTER[ix];
		int[] z = zukanData[detailChara];
		switch(ph){
		case 0:
			// A saved x of 0 or less falls back to the centre.
			ActorPosX[ix] = AW_DX[ix] = (z[ZUKAD_POSX] > 0) ? z[ZUKAD_POSX] : CHARA_DET_CEN_X;
			ActorPosY[ix] = CHARA_DET_CEN_Y;
			// The first wander target comes after 90 frames.
			AW_COUNT0[ix] = 90;
			AW_COUNT2[ix] = AW_COUNT3[ix] = AW_COUNT4[ix] = 0;
			AW_TYPENO[ix] = TANIME_DEF_IDLE;
			zukanTouch = -1;
			AW_PHASE[ix] = 256;
			return;
		case 256:
			// Nothing moves while the care screen slides in or shows a small screen.
			if(AW_ACTNO[mas] != ZUKAN_CHARA || AW_PHASE[mas] != 256 || tutoStop || noTouch) return;
			if(ikuMode != 0){
				// A sleeping fairy wakes after 3 touches, a mouldy one is cleaned after 10.
				if(TAP_UP && OscHelper.touchCircle(ActorPosX[ix], ActorPosY[ix] - 40f, 90f)){
					playSE(SE_TAP, 1);
					// AW_COUNT4 counts taps: 3 are needed when ikuMode is 1 and 10 otherwise, and
					// then the master act runs IKUSEI_CHARA.
					if(++AW_COUNT4[ix] >= ((ikuMode == 1) ? 3 : 10)){
						AW_ACTNO[mas] = IKUSEI_CHARA;
						AW_PHASE[mas] = 0;
					}
				}
				return;
			}
			if(EVT_DOWN && OscHelper.touchCircle(ActorPosX[ix], ActorPosY[ix] - 40f, 90f)){
				// Stroking: every 24 frames gives mood and a happy point.
				if(++zukanTouch > 0 && zukanTouch % 24 == 0){
					playSE(SE_NADERU3, 1);
					// Mood rises by 1, up to its maximum.
					z[ZUKAD_KIGEN] = Math.Min(z[ZUKAD_KIGEN] + 1, z[ZUKAD_KIGEN + 1]);
					// Saves the form limit before addEXP so IKUSEI_HART can tell whether a new
					// form came with the level.
					AW_SHARE[mas] = z[ZUKAD_EVOLIM];
					addEXP(detailChara, 1);
					chargeOkuri(detailChara, 1, true);
					ikuParam = true;
					AW_TYPENO[ix] = TANIME_STROKE;
					AW_COUNT2[ix] = 30;
					if(onLevelUp(detailChara)){
						zukanTouch = -1;
						AW_ACTNO[mas] = IKUSEI_HART;
						AW_PHASE[mas] = 0;
					}else if(tutoPhase == 1027 && z[ZUKAD_OKURI] > 0){
						// The tutorial's stroking gave a present: happy points and presents next (1028).
						TutorialFix.setTutoMesOther(null, TUME_IKUSEI_TMES + 2, 1028, 0f, RE_TUMY+tray, 2);
					}
				}
				return;
			}
			// A release after fewer than 12 held frames counts as a tap.
			if(zukanTouch >= 0 && zukanTouch < 12){
				// A short touch: the fairy speaks, and hands over any presents.
				playSE(VOICE_BASE + makeRandomInt(3), 2);
				AW_TYPENO[ix] = TANIME_TOUCH;
				AW_COUNT2[ix] = 30;
				if(z[ZUKAD_OKURI] > 0){
					AW_ACTNO[mas] = IKUSEI_PRESENT;
					AW_PHASE[mas] = 0;
				}
			}
			zukanTouch = -1;
			if(AW_COUNT3[ix] > 0){
				// Walks to the food and eats it; the favourite fills more and pleases.
				if(Mathf.Abs(AW_DX[ix] - ActorPosX[ix]) < 4f){
					// Favourite when the food index (AW_COUNT3 - 1) equals EVD_ESASEL.
					bool fav = AW_COUNT3[ix] - 1 == evodata[calEvoAdress(detailChara) + EVD_ESASEL];
					z[ZUKAD_ONAKA] = Math.Min(z[ZUKAD_ONAKA + 1], z[ZUKAD_ONAKA] + (fav ? 2 : 1));
					if(fav) z[ZUKAD_KIGEN] = Math.Min(z[ZUKAD_KIGEN] + 1, z[ZUKAD_KIGEN + 1]);
					AW_COUNT3[ix] = 0;
					AW_TYPENO[ix] = TANIME_EAT;
					AW_COUNT2[ix] = 60;
					playSE(SE_POTYA, 1);
					ikuParam = true;
					// The tutorial's feeding done: stroking next (1027).
					if(tutoPhase == 1026) TutorialFix.setTutoMesOther(null, TUME_IKUSEI_TMES + 1, 1027, 0f, RE_TUMY+tray, 2);
				}
			}else if(--AW_COUNT0[ix] <= 0){
				// New target x in 120..519; the next change comes after 120..359 frames.
				AW_DX[ix] = 120f + makeRandomInt(400);
				AW_COUNT0[ix] = 120 + makeRandomInt(240);
			}
			// AW_COUNT2 times the reaction animation; idle returns when it runs out.
			if(AW_COUNT2[ix] > 0 && --AW_COUNT2[ix] == 0) AW_TYPENO[ix] = TANIME_DEF_IDLE;
			// Moves at most 2 px per frame and stands still while a reaction plays.
			float dx = (AW_COUNT2[ix] > 0) ? 0f : Math.Clamp(AW_DX[ix] - ActorPosX[ix], -2f, 2f);
			ActorPosX[ix] += dx;
			// The position is saved to the row, so the screen reopens with the fairy where it
			// stood.
			z[ZUKAD_POSX] = (int)ActorPosX[ix];
			// Bobs while walking or reacting.
			overObjectPos(zukanObject[0], 6, ActorPosX[ix], ActorPosY[ix] - ((dx != 0f || AW_TYPENO[ix] != TANIME_DEF_IDLE) ? vive(6, 2) : 0), 0f);
			overObjectPos(droZuka[19], 4, ActorPosX[ix], 0f, 0f);
			return;
		}
	}

	//図鑑！ バトルモードアフター汎用アイテムなど
	private void makeMesBattleAfter(){
		int kind, kata;
		int zer	= recordData[REC_YOTARGET];
		// tale, the talker stored on the fairy's row, picks which lines are used below.
		int tale= zukanData[zer][ZUKAD_BAT_CHR];
		int necoNo		= -1;
		int necoLen		= 0;
		int necoStart	= 0;
		goldBreak		= false;

		if(clearMission == 0){
			// resultMission 0 shows nothing at all.
			if(resultMission == 0) return;
			// Talker 0 has its own refusal line; every other talker gets the general one.
			if(tale == 0)
				mesBuffer = new string[]{"わかったわ、今回は\nやめておきましょう。\nでも、いずれ戦うことに\nなるでしょうね。"};
			else
				mesBuffer = new string[]{"やんわりと、\n断っておいたわ。\n貴重なアイテムがもらえる\nこともあるから、あまり\n断らない方がいいわよ。"};
			TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
			return;
		}

		// On a loss, one hint is chosen: the first condition in order whose REC_HINTBIT bit is
		// still clear. Its bit is then set, so each hint shows once.
		if(clearMission < 0){	//レアヒント発動チェック
		 if((recordData[REC_HINTBIT] & 16777216) ==0
		 && zukanData[battleData[0]][ZUKAD_PARF] < 90
		 ){	//ネガティブ・チャームアップ！
			recordData[REC_HINTBIT] = recordData[REC_HINTBIT] | 16777216;
			necoNo= TUME_BATTLE_HINT;
		}else if((recordData[REC_HINTBIT] & 33554432) ==0
		 && battleData[16] == (battleData[17]+2)%3
		 ){	//大事にしてる盾
			recordData[REC_HINTBIT] = recordData[REC_HINTBIT] | 33554432;
			necoNo= TUME_BATTLE_HINT + 1;
		}else if((recordData[REC_HINTBIT] & 67108864) ==0
		 && (zukanData[battleData[0]][ZUKAD_ONAKA]   < zukanData[battleData[0]][ZUKAD_ONAKA + 1]
		 || zukanData[battleData[0]][ZUKAD_KIGEN]   < zukanData[battleData[0]][ZUKAD_KIGEN + 1])
		 ){	//調子悪い
			recordData[REC_HINTBIT] = recordData[REC_HINTBIT] | 67108864;
			necoNo= TUME_BATTLE_HINT + 2;
		}else if((recordData[REC_HINTBIT] & 134217728) ==0
		) {
			recordData[REC_HINTBIT] = recordData[REC_HINTBIT] | 134217728;
			necoNo= TUME_BATTLE_HINT + 3;
		}else if((recordData[REC_HINTBIT] & 268435456) ==0
		 && (rankdata[calSerNumber(battleData[0], true)] > rankdata[calSerNumber(battleData[2], true)])
		) {	//レベルが上
			recordData[REC_HINTBIT] = recordData[REC_HINTBIT] | 268435456;
			necoNo= TUME_BATTLE_HINT + 4;
		}else if((recordData[REC_HINTBIT] & 67108864)==0
		) {	//それ以外練習済み
			recordData[REC_HINTBIT] = recordData[REC_HINTBIT] | 67108864;
			necoNo= TUME_BATTLE_HINT + 2;
		}
		 // necoLen is the hint's line count plus one for the cc2 line placed before it.
		 if(necoNo >= 0)
			necoLen = TutorialFix.getTutoMesLine(necoNo) + 1;
		}

		if(battlePhase == ZB_BATTLE_A){	//勝敗メッセージ　デッキ預かり
			if(clearMission > 0){
				addBattleRecord(battleChara, 1);
				mesBuffer = new string[4];
				// When limitGold holds, the lines leave out the prize money.
				if(GameMain.limitGold()){
		switch(tale){
		case 0:
				mesBuffer[0] = ("さすがね！\nレシピを渡しましょう。");
				break;
		case 1:
				mesBuffer[0] = ("さすがです！\nレシピを渡しますね。");
				break;
		case 2:
				mesBuffer[0] = ("君の勝ちだ！\nレシピを渡すぞ！");
				break;
		case 3:
				mesBuffer[0] = ("君の勝ちだな。\nレシピを渡そう。");
				break;
		case 4:
				mesBuffer[0] = ("負けちゃった。\nレシピを渡すよ。");
				break;
		case 6:
				mesBuffer[0] = ("今回は引き下がろう。\nレシピは渡しておくぞ。");
				break;
		}
				}else{
		switch(tale){
		case 0:
				mesBuffer[0] = ("さすがね！\nレシピを渡しましょう。\nそれと賞金"+battleGold+"GOLDよ。");
				break;
		case 1:
				mesBuffer[0] = ("さすがです！\n賞金"+battleGold+"GOLDですよ。\nレシピも渡しますね。");
				break;
		case 2:
				mesBuffer[0] = ("君の勝ちだ！\n賞金"+battleGold+"GOLDだよ。\nレシピも渡すぞ！");
				break;
		case 3:
				mesBuffer[0] = ("君の勝ちだな。\n"+battleGold+"GOLDは君のものだ。\nレシピも渡そう。");
				break;
		case 4:
				mesBuffer[0] = ("負けちゃった。\n"+battleGold+"GOLDは君のものだよ！\nレシピも渡すよ。");
				break;
		case 6:
				mesBuffer[0] = ("今回は引き下がろう。\n"+battleGold+"GOLDとレシピは\n渡しておくぞ。");
				break;
		}
				}
				// Fills slots 1 to 3 of the 4 lines with the happy point lines.
				addHappyMes(1, true);
			}else{
				addBattleRecord(battleChara, 0);
				// A lost recipe battle costs 5 gold.
				battleGold= -5;
				mesBuffer = new string[3 + necoLen];
				// Hint lines start after the three loss lines.
				necoStart = 3;
		switch(tale){
		case 0:
				mesBuffer[0] = ("あなたの負けね。\nまだレシピは渡せないわね。");
				break;
		case 1:
				mesBuffer[0] = ("残念ですけど、あなたの\n負けなので、レシピは\n渡せません。");
				break;
		case 2:
				mesBuffer[0] = ("にょ、君の負けだ！\nレシピを渡すのは\nもうちょっと先になるね！");
				break;
		case 3:
				mesBuffer[0] = ("バトルは君の負けだ。\nまだレシピは渡せないな。");
				break;
		case 4:
				mesBuffer[0] = ("君の負けだよ！\nレシピは渡せないからね。");
				break;
		case 6:
				mesBuffer[0] = ("お前の負けだな。\nレシピは渡せないよ。");
				break;
		}
				mesBuffer[1] = ("cmd:cc/");
				mesBuffer[2] = (-battleGold+"GOLDを、失いました……");
				GameMain.logGold(UG_LOSE, 2, -battleGold, 1);
				GameMain.getGold(battleGold);
			}
		}else if(clearMission > 0){	//勝ち
			addBattleRecord(zer, 1);
			
			// kind 1 gives a ticket, any other nonzero kind gives the row's prize, and 0 gives a
			// first-win special.
			kind = zukanData[zer][ZUKAD_BAT_BSEL];
			battleItem	= -1;

			if(kind == 1){				//モンスター
				battleItem = ITEM_TICKET;
				mesBuffer = new string[7];
				setCharaMesBattleAfter(tale);
				addHappyMes(1, true);
				battleItemMes(4);
				GameMain.getItem(battleItem, 1);

			}else if(kind != 0){			//ランダム
				// With no prize, or no room for it, the talk is gold only, in 4 lines.
				if((battleItem = zukanData[zer][ZUKAD_BAT_RES]) <= 0 || GameMain.checkHaveSpace(battleItem) <=0){
				mesBuffer = new string[4];
				if(GameMain.limitGold()){
					mesBuffer[0] = ("私の負けです。");
				}else{
					mesBuffer[0] = ("私の負けです。\n"+battleGold+"GOLDを渡しましょう。");
				}
				addHappyMes(1, true);
				}else{
				// The first prize ever adds a tutorial text from slot 8, after cc2 at slot 7; the
				// bit keeps it to once.
				if((recordData[REC_HINTBIT] & (1 << BIT_HINT_KAGET)) ==0){
					recordData[REC_HINTBIT] = recordData[REC_HINTBIT] | (1 << BIT_HINT_KAGET);	//おまけメッセージ
					mesBuffer = new string[10];
					mesBuffer[7] = ("cmd:cc2");
					TutorialFix.addTutoMes(TUME_KAGUGET, 8);
				}else
					mesBuffer = new string[7];
				if(GameMain.limitGold()){
					mesBuffer[0] = ("私の負けです。\n賞品を渡しましょう。");
				}else{
					mesBuffer[0] = ("私の負けです。\n"+battleGold+"GOLD、そして\n賞品も渡しましょう。");
				}
				addHappyMes(1, true);
				battleItemMes(4);
				GameMain.getItem(battleItem, 1);
				}
			}else{	//kind == 0
				battleItem	=-1;
				int a = 0;
				kata	= zukanData[zer][ZUKAD_BAT_SER];		 //そういえば前も勝ったね
				// REC_BATREW has one bit per ZUKAD_BAT_SER value, so its special item is given
				// only on the first win; value 2 has no item.
				if((recordData[REC_BATREW] & (1 << kata)) ==0){
				    recordData[REC_BATREW] = recordData[REC_BATREW] |(1 << kata);
					switch(kata){
					case 0: battleItem = GameMain.getSpecialItem(1280, 1280); break;
					case 1: battleItem = GameMain.getSpecialItem(1536, 1536); break;
					case 2: break;
					case 3: battleItem = GameMain.getSpecialItem(KATA3_KAGU, KATA3_KAGU); break;
					case 4: battleItem = GameMain.getSpecialItem(2048, 2048); break;
					}
				}
				// A ticket is given instead when there is no item or no room for it.
				if(battleItem >= 0 && GameMain.checkHaveSpace(battleItem) > 0){
					if((recordData[REC_HINTBIT] & (1 << BIT_HINT_KAGET)) ==0){
						recordData[REC_HINTBIT] = recordData[REC_HINTBIT] | (1 << BIT_HINT_KAGET);	//おまけメッセージ
						a = 2;
					}
					mesBuffer = new string[a==0? 7 : 10];
					if(a > 0){
						mesBuffer[7] = ("cmd:cc2");
						TutorialFix.addTutoMes(TUME_KAGUGET, 8);
					}
					GameMain.getItem(battleItem, 1);
				}else{
					battleItem = ITEM_TICKET;
					mesBuffer = new string[7];
					GameMain.getItem(battleItem, 1);
				}
				setCharaMesBattleAfter(tale);
				addHappyMes(1, true);
				battleItemMes(4);
			}
			goldBreak = GameMain.getGoldLim(battleGold);
		}else{	//負け
			addBattleRecord(zer, 0);
			// kata is reused here for the wait in hours shown by makeBatTime.
			kata=zukanData[zer][ZUKAD_BAT_DAY];
			// Four loss lines, with any hint lines after them.
			mesBuffer = new string[4 + necoLen];			 //mesか後頭部か場所か
			necoStart = 4;
		switch(tale){
		case 0:
				mesBuffer[0] = ("あなたの負けよ。");
				mesBuffer[1] = ("再挑戦するなら、\n"+makeBatTime(kata)+"は\n待ってるわよ。");
				break;
		case 1:
				mesBuffer[0] = ("やったー、\n私の勝ちですよー！");
				mesBuffer[1] = (makeBatTime(kata)+"は\nここにいるので、\n再戦大歓迎ですよー！");
				break;
		case 2:
				mesBuffer[0] = ("君の負けだ！");
				mesBuffer[1] = ("また戦うなら、\n"+makeBatTime(kata)+"なら\n待ってるよ！");
				break;
		case 3:
				mesBuffer[0] = ("私の勝ちだな。");
				mesBuffer[1] = (makeBatTime(kata)+"は\n待つので、また戦うなら\n受けて立とう。");
				break;
		case 4:
				mesBuffer[0] = ("ぼくの勝ちだー！");
				mesBuffer[1] = (makeBatTime(kata)+"は\nここにいるよ！\nもしバトルしたくなったら\nまた、おいでよ！");
				break;
		case 6:
				mesBuffer[0] = ("お前の負けだな。");
				mesBuffer[1] = ("再戦を望むなら、\n"+makeBatTime(kata)+"は\n待ってやるよ。");
				break;
		default:
				mesBuffer[0] = ("私の勝ちですね。");
				mesBuffer[1] = ("再戦するなら、\n"+makeBatTime(kata)+"は\n待っていますよ。");
				break;
		}
				mesBuffer[2] = ("cmd:cc/");
				mesBuffer[3] = (-battleGold+"GOLDを、失いました……");
				GameMain.logGold(UG_LOSE, 2, -battleGold, 1);
				GameMain.getGold(battleGold);
		}

		// cc2 goes at necoStart, followed by the hint's lines in order.
		if(necoLen > 0){				//おまけメッセージ
			mesBuffer[necoStart] = "cmd:cc2";
			for(kata = 1; kata < necoLen; kata++){
				mesBuffer[necoStart + kata] = TutorialFix.getTutoMes(necoNo, kata-1);
			}
		}

		TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, tale);
	}

	//図鑑！ バトル後ハッピーポイント加算など
	private int addHappyMes(int poi, bool sw){
		// poi is the first free slot, and the slot after the last line written is returned.
		if(sw)mesBuffer[poi++] = "cmd:cc/";
		mesBuffer[poi++] = ("cmd:hap");
		// Points are ZUKAD_NEXP / 12 rounded up: NEXP 100 gives (100 + 11) / 12 = 9.
		mesBuffer[poi++] = "\n\n\nハッピーポイント"+ (zukanData[battleData[0]][ZUKAD_NEXP] + 11)/12 +"をもらいました！";
		// The message shows the unscaled number; addEXP applies the rate.
		addEXP(battleData[0], (zukanData[battleData[0]][ZUKAD_NEXP] + 11)/12);
		if(onLevelUp(battleData[0]))zukanLevel = true;
		return poi;
	}

	//図鑑！ ハッピーポイント。育てている（眠っていない）妖精だけが受け取り、ランクの倍率がかかる
	private void addEXP(int chr, int vol){
		// Zero or negative amounts, and fairies not ZENA_DONE (sleeping ones included), get
		// nothing.
		if(vol <= 0 || zukanData[chr][0] != ZENA_DONE) return;
		// The growdata value at +41 is a percent: 9 points at 150 give 13 after integer division.
		zukanData[chr][ZUKAD_EXP] += vol * growdata[calGrowAdress(chr) + 41] / 100;
	}

	//図鑑！ たまったハッピーポイントでレベルを上げる。上がったら true
	private bool onLevelUp(int chr){
		int[] z = zukanData[chr];
		bool up = false;
		// Loops so one large gain can raise several levels, keeping the remainder; it stops at 99
		// or when NEXP is 0 or less.
		while(z[ZUKAD_LEVEL] < 99 && z[ZUKAD_NEXP] > 0 && z[ZUKAD_EXP] >= z[ZUKAD_NEXP]){
			z[ZUKAD_EXP] -= z[ZUKAD_NEXP];
			growSet(chr, chr, ++z[ZUKAD_LEVEL], false);
			z[ZUKAD_EVOLIM] = limitEvo(chr, z[ZUKAD_LEVEL], 2);
			z[ZUKAD_EVENT] |= ZEVE_LUP;
			up = true;
		}
		return up;
	}

	//図鑑！ 後頭部、盾以外アイテムもらいました
	private void battleItemMes(int poi){
		// Writes 3 lines from poi; the caller sizes mesBuffer to hold them.
		mesBuffer[poi++] = "cmd:JGL";
		mesBuffer[poi++] = ("cmd:bar");
		mesBuffer[poi++] = "\n\n\n"+ GameMain.getItemName(battleItem) +"を\nもらいました！";
	}

	//図鑑！ 戻ってくるまでの期間文言指定するよ
	private string makeBatTime(int ti){
		// ti is in hours: under 8 is "soon", under 18 is half a day, and otherwise days rounded,
		// so 40 gives (40 + 8) / 24 = 2.
		if(ti < 8  )	return "あともう少し";
		if(ti < 18 )	return "あと半日くらい";
		return "あと"+ (ti + 8)/24 +"日くらい";
	}

	//図鑑！ バトル勝ち負け後のキャラ反応wwwww
	private void setCharaMesBattleAfter(int chr){
		if(GameMain.limitGold()){
		switch(chr){
		case 0:
				mesBuffer[0] = ("さすがね！\n賞品をあげるわね。");
				break;
		case 1:
				mesBuffer[0] = ("さすがです！\nはい、賞品です。");
				break;
		case 2:
				mesBuffer[0] = ("君の勝ちだ！\nほら賞品だよ。");
				break;
		case 3:
				mesBuffer[0] = ("君の勝ちだな。\n賞品を渡そう。");
				break;
		case 4:
				mesBuffer[0] = ("負けちゃった。\n賞品を渡すよ。");
				break;
		case 6:
				mesBuffer[0] = ("今回は引き下がろう。\n賞品を一応渡すぞ。");
				break;
		}
		}else{
		switch(chr){
		case 0:
				mesBuffer[0] = ("さすがね！\n賞金"+battleGold+"GOLDよ。\n賞品もあげるわね。");
				break;
		case 1:
				mesBuffer[0] = ("さすがです！\nはい、賞金"+battleGold+"GOLDです。\n賞品もありますよ。");
				break;
		case 2:
				mesBuffer[0] = ("君の勝ちだ！\n賞金"+battleGold+"GOLDだよ。\n賞品もあるよ。");
				break;
		case 3:
				mesBuffer[0] = ("君の勝ちだな。\n"+battleGold+"GOLDは君のものだ。\n賞品も渡そう。");
				break;
		case 4:
				mesBuffer[0] = ("負けちゃった。\n"+battleGold+"GOLDは君のものだよ！\n賞品も渡すよ。");
				break;
		case 6:
				mesBuffer[0] = ("今回は引き下がろう。\n"+battleGold+"GOLDと賞品は\n一応渡す。");
				break;
		}
		}
	}

	//図鑑！　バトル勝敗記録
	private void addBattleRecord(int det, int re){
		// Every battle adds to the count; only a win adds to the wins.
		zukanData[det][ZUKAD_BAT_COU]++;
		if(re > 0)zukanData[det][ZUKAD_BAT_WIN]++;
	}

	//アバンバトル
	private void makeMesBattleAdvAfter(bool win, int tow){
		int	len = 0;
		goldBreak		= false;

		// Fixed at 25 lines; slots not used stay null.
		mesBuffer = new string[25];
		if((battleMode & BMD_VS_BIT) !=0) {
			// Moves this opponent's entry to the front, so REC_VBATLOG + 1 to + 4 are its fields.
			setVBatLog(cvsVID);
			recordData[REC_VBATLOG+1] = GameSub.getNowMin();
			GameSub.storeName(cvsVName, recordData, REC_VBATLOG+4, 16);
			if(win) {
				recordData[REC_VBATLOG+2]++;
				mesBuffer[len++] = "cmd:JG2";
				mesBuffer[len++] = "あなたの勝ちね！";
				len = makeVBatResMes(len);
			}else {
				recordData[REC_VBATLOG+3]++;
				mesBuffer[len++] = "あなたの負けね。";
				len = makeVBatResMes(len);
			}
			OscHelper.saveRecord(false);
			mesBuffer[len++] = "cmd:end";
			TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
			return;
		}

		// The first int of the enemy's abatList row is its kind.
		int enety	= GameMain.abatList[abatEnemy * SIZEOF_ALI];			//8=最大要素数　0=敵キャラ
		// szsz is the town's record, and its upper byte picks the line set for kinds 256..511.
		int szsz	= recordData[REC_ABAT_TOWN + tow];

		if(win){	//勝ったとき
			// The prize money comes from getAbatPrice for this enemy and town.
			battleGold = GameMain.getAbatPrice(abatEnemy, tow, true, true, enety < 512);

			// Kinds 256 and up are the gang and 512 and up are bosses; from 768 up, a win also
			// gives TBL_BOSS_RESULT[enety & 0xFF].
			if(enety >= 256){
				if(enety >= 512){
					// makeMesBattleAdvBoss gets 512 + len on a win and 256 + len on a loss.
					len = makeMesBattleAdvBoss(enety, tow, 512 + len);
				}else if((szsz & 0xFF00) == 256) {
					// enety % 4 picks the speaker's line.
					switch(enety%4){
					case 0	 : mesBuffer[len++] = ("くっ！\nや、やるじゃねえか！\nだがボスには勝てねえぜ！"); break;
					case 1	 : mesBuffer[len++] = ("見くびっていたか……！\nだが次は、こうはいかんぞ！"); break;
					case 2	 : mesBuffer[len++] = ("思ったよりやるわね……\nここは、逃げるか……"); break;
					default			 : mesBuffer[len++] = ("私としたことが、甘く\n見ていたようね。\n次は、こうはいきませんよ。"); break;
					}
				}else{
					switch(enety%4){
					case 0	 : mesBuffer[len++] = ("ちっ！\nここは引き下がってやらあ！"); break;
					case 1	 : mesBuffer[len++] = ("やるな。\nボスを下がらせただけの\nことはあるか。"); break;
					case 2	 : mesBuffer[len++] = ("ああもう、じゃまねあなた！"); break;
					default			 : mesBuffer[len++] = ("まず、あなたをどうにか\nしないと、私たちの思うよう\nにはいかないようね。"); break;
					}
				}
				mesBuffer[len++] = ("cmd:cc/");
				if(!GameMain.limitGold()){
					mesBuffer[len++] = ("賞金"+ battleGold +"GOLDを手に入れた！");
				}
				len = addHappyAbat(len, false);
				if(enety >= 768){
					battleItem	= TBL_BOSS_RESULT[enety & 0xFF];
					mesBuffer[len++] = "cmd:JGL";
					mesBuffer[len++] = ("cmd:bar");
					if(GameMain.checkHaveSpace(battleItem) > 0){
						mesBuffer[len++] = "\n\n\n"+ GameMain.getItemName(battleItem) +"を手に入れた！";
						GameMain.getItem(battleItem, 1);
					}else{
						mesBuffer[len++] = "\n\n\n"+ GameMain.getItemName(battleItem) +"だ！\nでも、持ち物入れがいっぱいだ！";
						// When the bag is full, the item is kept in REC_ABAT_ITEM instead.
						recordData[REC_ABAT_ITEM] = battleItem;
						//持ち物置き場
					}
				}
				mesBuffer[len++] = "cmd:end";
				goldBreak = GameMain.getGoldLim(battleGold);
			}else{	//Z情報
				battleItem	= -1;
				if(GameMain.limitGold()){
					switch(enety){
					case 0	: mesBuffer[len++] = ("あなたの勝ちよ。さすがね！"); break;
					case 1	: mesBuffer[len++] = ("さすがです！\nまた戦いましょう！"); break;
					case 2		: mesBuffer[len++] = ("君の勝ちだ！\nではまた戦おう！"); break;
					case 3		: mesBuffer[len++] = ("君の勝ちだな。\n感心したぞ。"); break;
					case 4		: mesBuffer[len++] = ("負けちゃった。\n強いなあ。"); break;
					case 6		: mesBuffer[len++] = ("なかなかやるじゃないか。"); break;
					case 12		: mesBuffer[len++] = ("うっわー、強いなあ。\nでも次はまけないぞ！"); break;
					case 13		: mesBuffer[len++] = ("おお、やるじゃねえか。\n見上げたもんだぞ。"); break;
					case 14		: mesBuffer[len++] = ("うきゃー、負けでちー！\nまた戦うでち！"); break;
					case 15		: mesBuffer[len++] = ("わたしの負けなの？\nそうなのねー。"); break;
					case 16		: mesBuffer[len++] = ("負けました。\n勉強になります！"); break;
					case 17		: mesBuffer[len++] = ("どうでしょう、いい勝負\nでしたかね？"); break;
					case 18		: mesBuffer[len++] = ("お強いですね。\n私もまだまだです。"); break;
					case 19		: mesBuffer[len++] = ("ぬおぅっ！\n" +
					 "この漆黒の貴公子を\n"+ "打ち破るとは、おヌシ\n" + "ただ者ではあるまい……。"); 
					 					mesBuffer[len++] = ("まさかおヌシこそが\n"+
					 "ワシの永遠のライバル、\n" + "嵐のプリンスなのか……？");
					 					mesBuffer[len++] = ("いや、しかし……\n"+
					 "なに、話が長い？\n" + "ええい、付き合いが\n"+ "悪いのう。"); break;
					default: 
						// Other enemies give the prize stored at offset 5 of their abatList row,
						// if any and if there is room.
						battleItem = GameMain.abatList[abatEnemy * SIZEOF_ALI +5];	//5=賞品
						if(battleItem > 0 && GameMain.checkHaveSpace(battleItem) > 0){
							mesBuffer[len++] = "やりますね。\nでは賞品です。";
						}else{
							battleItem = -1;
							mesBuffer[len++] = "やりますね。";
						}
						break;
					}
				}else{
					switch(enety){
					case 0	: mesBuffer[len++] = ("あなたの勝ちよ。さすがね！\n賞金"+ battleGold +"GOLDよ。"); break;
					case 1	: mesBuffer[len++] = ("さすがです！\nはい、賞金"+ battleGold +"GOLDです。"); break;
					case 2		: mesBuffer[len++] = ("君の勝ちだ！\n賞金"+ battleGold +"GOLDだよ。"); break;
					case 3		: mesBuffer[len++] = ("君の勝ちだな。\n"+ battleGold +"GOLDは君のものだ。"); break;
					case 4		: mesBuffer[len++] = ("負けちゃった。\n"+ battleGold +"GOLDは君のものだよ！"); break;
					case 6		: mesBuffer[len++] = ("なかなかやるじゃないか。\n"+ battleGold +"GOLDを渡そう。"); break;
					case 12		: mesBuffer[len++] = ("うっわー、強いなあ。\nそれじゃ、はい。\n賞金"+ battleGold +"GOLD。"); break;
					case 13		: mesBuffer[len++] = ("おお、やるじゃねえか。\n賞金わたしとくぜ、\n"+ battleGold +"GOLDな。"); break;
					case 14		: mesBuffer[len++] = ("うきゃー、負けでちー！\nえいっ、"+ battleGold +"GOLDでち！"); break;
					case 15		: mesBuffer[len++] = ("わたしの負けなの？\nそうなのねー、はい、\n賞金"+ battleGold +"GOLDー。"); break;
					case 16		: mesBuffer[len++] = ("負けました。\n勉強になります！ \nあ、賞金"+ battleGold +"GOLDです。"); break;
					case 17		: mesBuffer[len++] = ("どうでしょう、いい勝負\nでしたかね？\nでは、はい、賞金です。\n"+ battleGold +"GOLDですね。"); break;
					case 18		: mesBuffer[len++] = ("お強いですね。\n私もまだまだです。\nでは賞金"+ battleGold +"GOLDを\nお渡しします。"); break;
					case 19		: mesBuffer[len++] = ("ぬおぅっ！\n" +
					 "この漆黒の貴公子を\n"+ "打ち破るとは、おヌシ\n" + "ただ者ではあるまい……。"); 
					 					mesBuffer[len++] = ("まさかおヌシこそが\n"+
					 "ワシの永遠のライバル、\n" + "嵐のプリンスなのか……？");
					 					mesBuffer[len++] = ("いや、しかし……\n"+
					 "なに、話が長い？\n" + "仕方ないのう、ほれ\n"+ "賞金"+ battleGold +"GOLDじゃ。"); break;
					default: 
						battleItem = GameMain.abatList[abatEnemy * SIZEOF_ALI +5];	//5=賞品
						if(battleItem > 0 && GameMain.checkHaveSpace(battleItem) > 0){
							mesBuffer[len++] = "やりますね。\n賞金"+ battleGold +"GOLDです。\n賞品もありますよ。";
						}else{
							battleItem = -1;
							mesBuffer[len++] = "やりますね。\n賞金"+ battleGold +"GOLDです。";
						}
						break;
					}
				}
				len = addHappyAbat(len, true);
				if(battleItem > 0){
					mesBuffer[len++] = "cmd:JGL";
					mesBuffer[len++] = ("cmd:bar");
					mesBuffer[len++] = "\n\n\n"+ GameMain.getItemName(battleItem) +"を\n手に入れた！";
					GameMain.getItem(battleItem, 1);
				}
				mesBuffer[len++] = "cmd:end";
				goldBreak = GameMain.getGoldLim(battleGold);
			}
		}else{	//負けたとき
			// A loss also takes its price from getAbatPrice and subtracts it below.
			battleGold = GameMain.getAbatPrice(abatEnemy, tow, false, false, enety < 512);
			if(enety >= 512){
				len = makeMesBattleAdvBoss(enety, tow, 256 + len);
			}else if(enety >= 256){
				if((szsz & 0xFF00) == 256) {//ボス強い！
					switch(enety%4){
					case 0	 : mesBuffer[len++] = ("みたかよ！\nそんなんじゃボスが出る\nまでもないな！"); break;
					case 1	 : mesBuffer[len++] = ("ふん、その程度か。"); break;
					case 2: mesBuffer[len++] = ("はい、あなたの負けー！\n出直してくるのね。"); break;
					default			 : mesBuffer[len++] = ("思い知りました？\nさっさと帰りなさい！"); break;
					}
				}else{
					switch(enety%4){
					case 0	 : mesBuffer[len++] = ("みたかよ！\nいずれまたここは、\nオレたちが支配してやる\nからな！"); break;
					case 1	 : mesBuffer[len++] = ("いつまでも幸運は続かない\n……って事さ。\nもうさからうなよ。"); break;
					case 2: mesBuffer[len++] = ("見たか！\nやっぱりこうよね！"); break;
					default			 : mesBuffer[len++] = ("いつまでも負けては\nいないわよ。\n見てなさい！"); break;
					}
				}
			}else{	//Z情報負け
				switch(enety){
				case 0	: mesBuffer[len++] = ("あなたの負けよ。"); break;
				case 1	: mesBuffer[len++] = ("やったー、\n私の勝ちですよー！"); break;
				case 2		: mesBuffer[len++] = ("君の負けだ！"); break;
				case 3		: mesBuffer[len++] = ("私の勝ちだな。"); break;
				case 4		: mesBuffer[len++] = ("ぼくの勝ちだー！"); break;
				case 6		: mesBuffer[len++] = ("お前の負けだな。"); break;
				case 12		: mesBuffer[len++] = ("あはは、勝っちゃった。\nまたやろうね！"); break;
				case 13		: mesBuffer[len++] = ("今回は勝ったが、アンタも\nけっこうやるねえ。"); break;
				case 14		: mesBuffer[len++] = ("わーい、勝ちでち！"); break;
				case 15		: mesBuffer[len++] = ("わたしの勝ちなの？\n勝ちなのねー。"); break;
				case 16		: mesBuffer[len++] = ("わ！ 勝っちゃった！"); break;
				case 17		: mesBuffer[len++] = ("おお。勝ちました。\nまた今度戦いましょう。"); break;
				case 18		: mesBuffer[len++] = ("私の勝ちで、よろしい\nですね？"); break;
				case 19		: mesBuffer[len++] = ("くっくっ、\n漆黒の貴公子は無敵\nなのじゃ！");
									mesBuffer[len++] = ("そう、あれはいつだったか。\nあの嵐の夜に出会った\n謎の天使がワシにこの力を\n………");
									mesBuffer[len++] = "cmd:cc/";
									mesBuffer[len++] = ("話が長そうなので、そっと離れた。"); break;
				default				: mesBuffer[len++] = ("あなたの負けです。"); break;
				}
			}
			mesBuffer[len++] = "cmd:cc/";
			mesBuffer[len++] = (-battleGold+"GOLDを、失いました……");
			GameMain.logGold(UG_LOSE, 2, -battleGold, 1);
			GameMain.getGold(battleGold);
			mesBuffer[len++] = "cmd:end";
		}
		TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, enety);
		drawMoneyZukan();
	}

	//図鑑！　ハッピー貯めます
	private int addHappyAbat(int mep, bool sw){
		if(sw)mesBuffer[mep++] = "cmd:cc/";
		int i, ati, hap, haph=0;
		// Every fairy from the first to abatSerMy gets its own NEXP / 12 rounded up; the message
		// shows the unscaled total.
		for(i = 0; i <= abatSerMy; i++){			//最大３キャラ
			ati	= GameMain.abatHist[i] & 0xff;			//8bitずつ3種類
			hap = (zukanData[ati][ZUKAD_NEXP] + 11)/12;
			addEXP(ati, hap);
			haph += hap;
		}
		mesBuffer[mep++] = "cmd:JGL";
		mesBuffer[mep++] = ("cmd:hap");
		mesBuffer[mep++] = "\n\n\nハッピーポイントを合計"+ haph +"\nもらいました！";
		return mep;
	}

	//対戦バトル勝敗記録だとー
	private int makeVBatResMes(int mep){
		int		win = recordData[REC_VBATLOG+2];
		int		los = recordData[REC_VBATLOG+3];
		// Per-mille win rate shown to one decimal: 3 wins and 1 loss give 750, shown as 75%. The
		// caller has just added one result, so the divisor is at least 1.
		int 	ave = win * 1000 / (win + los);
		mesBuffer[mep++] = cvsVName +"との\nこれまでの戦績は、\n"+ win +"勝 "+ los +"敗よ。\n（勝率 "+ ave/10f +"%）";
		return mep;
	}

	//対戦相手ごとの戦績: REC_VBATLOG から 8 個ずつ（ID、時刻、勝ち、負け、名前 4）、件数は REC_VBATVOLM。
	//相手を先頭（512..519）に持ってくる。初めての相手は 0 勝 0 敗から
	private void setVBatLog(int vid){
		int n = recordData[REC_VBATVOLM], i;
		int[] tmp = new int[8];
		// After the scan, i is the opponent's index, or n if the opponent is new.
		i = 0;
		while(i < n && recordData[REC_VBATLOG + i * 8] != vid) i++;
		if(i == n){
			// A new opponent grows the count up to (REC_GUZAI - REC_VBATLOG) / 8 entries; when the
			// log is full, i = n - 1 and the last entry is dropped.
			if(n < (REC_GUZAI - REC_VBATLOG) / 8) recordData[REC_VBATVOLM] = ++n;
			i = n - 1;
			tmp[0] = vid;
		}else{
			System.Array.Copy(recordData, REC_VBATLOG + i * 8, tmp, 0, 8);
		}
		// Entries before i move up one slot, then tmp goes to the front.
		System.Array.Copy(recordData, REC_VBATLOG, recordData, REC_VBATLOG + 8, i * 8);
		System.Array.Copy(tmp, 0, recordData, REC_VBATLOG, 8);
	}

	//図鑑！ 一覧とバトル画面の所持金
	private void drawMoneyZukan(){
		// Redrawn into droid slot 43 of droZuka after each gold change.
		ExGraph.drawText(decoInt(recordData[REC_GOLD]) +"G", 620f, 60f, 1380f, 9, 28f, 32f, 16777215, macame, droZuka, 43);
	}
}
