using System;
using UnityEngine;

// 画面の切り替え、キッチンの親、データ・タネづくり・バトルの画面
public partial class gameMain : GameContext
{
	// Load lists of the kitchen: the cooking sheets, the griddle (MAB_TEPA) and the shadow while
	// cooking; the sauce, the falling toppings and the toppings on top while finishing; both the
	// item icons, since every screen change frees the slots from MAB_GAME up.
	public int[] RLT_COOK = new int[] {
		LOAD_IMAGE | (MAB_COOK << 12) | REM_COOK1, LOAD_IMAGE | ((MAB_COOK + 1) << 12) | REM_COOK2,
		LOAD_IMAGE | (MAB_TEPA << 12) | REM_TEPA, LOAD_IMAGE | ((MAB_TEPA + 1) << 12) | REM_COOK3,
		LOAD_IMAGE | (MAB_KAGE << 12) | REM_KAGE,
		LOAD_IMAGE | (MAB_GUZAI << 12) | REM_GUZAI, LOAD_IMAGE | ((MAB_GUZAI + 1) << 12) | REM_ITICON
	};
	public int[] RLT_SIAGE = new int[] {
		LOAD_IMAGE | (MAB_COOK << 12) | REM_COOK1, LOAD_IMAGE | ((MAB_COOK + 1) << 12) | REM_COOK2,
		LOAD_IMAGE | (MAB_TEPA << 12) | REM_TEPA, LOAD_IMAGE | ((MAB_TEPA + 1) << 12) | REM_COOK3,
		LOAD_IMAGE | (MAB_SOU2 << 12) | REM_SOU2,
		LOAD_IMAGE | (MAB_DROP_KATU << 12) | REM_DROP_KATU, LOAD_IMAGE | (MAB_DROP_NEGI << 12) | REM_DROP_NEGI,
		LOAD_IMAGE | (MAB_DROP_AO << 12) | REM_DROP_AO, LOAD_IMAGE | (MAB_DROP_CHEE << 12) | REM_DROP_CHEE,
		LOAD_IMAGE | (MAB_DROP_GOLD << 12) | REM_DROP_GOLD,
		LOAD_IMAGE | (MAB_TOP_AO << 12) | REM_TOP_AO, LOAD_IMAGE | (MAB_TOP_KATU << 12) | REM_TOP_KATU,
		LOAD_IMAGE | (MAB_TOP_NEGI << 12) | REM_TOP_NEGI, LOAD_IMAGE | (MAB_TOP_CHEE << 12) | REM_TOP_CHEE,
		LOAD_IMAGE | (MAB_TOP_GOLD << 12) | REM_TOP_GOLD,
		LOAD_IMAGE | (MAB_GUZAI << 12) | REM_GUZAI, LOAD_IMAGE | ((MAB_GUZAI + 1) << 12) | REM_ITICON
	};

	// Layout measures shared by the screens: BCA_Y_BT is the width of the wide windows (the close
	// key of a full-width window sits at that x), BCA_RY_ST the x of the first top-menu slot,
	// BCA_RZ_ST how far the confirm button sits above a window's bottom edge, BCA_VW_ST the inset
	// of a window's corner marks, BCA_VW_EN the left edge of a full-width text.
	public const float BCA_Y_BT		= 600f;
	public const float BCA_RY_ST	= 74f;
	public const float BCA_RZ_ST	= 60f;
	public const float BCA_VW_ST	= 8f;
	public const float BCA_VW_EN	= 48f;

	// Icons of the share keys 0, 1 and 3 (Image/...); key 2 is not used.
	public string[] STB_MUTICON = new string[] { "mutter_link", "mutter_msg", null, "mail" };

	private GameObject[] droCover = new GameObject[2];

	//**********************************************
	// キッチンの親と、画面の切り替え
	//**********************************************
	public void procGame(int ix, int pmode, int ph)
	{
		if (ph == PHP_ACTEND)
			return;
		if (pmode == GAME_MAIN)
		{
			switch (ph)
			{
			case 0:
				// The end-call flag makes nextProcess keep GAME_MAIN in baseOld while the settings
				// screen runs over the kitchen.
				AW_ASTS[ix] |= AD_WANTEND;
				gamePhase = GAP_GMAIN;
				playerAct = makeAct(GCONT_MAIN, 2, 0);
				makeAct(BACKJOB_MAIN, 3, 0);
				AW_PHASE[ix] = GAP_GMAIN;
				break;
			case GAP_GO_SET:
				// Back from the settings: the kitchen reloads once gamePhase is below GAP_GEND.
				gamePhase = GAP_GMAIN;
				AW_PHASE[ix] = GAP_GMAIN;
				break;
			case GAP_GMAIN:
				// The kitchen asks for a scene change by setting gamePhase to GAP_GEND or more.
				if (gamePhase < GAP_GEND)
					break;
				switch (gamePhase)
				{
				case GAP_GO_SIAGE:
					safeMemory(8000);
					gamePhase = GAP_GMAIN;
					break;
				case GAP_GO_SET:
					pushProc(GAME_MAIN);
					AW_PHASE[ix] = GAP_GO_SET;
					setePhase = 0;
					nextProcess(SETTEI_MAIN);
					break;
				case GAP_GO_REMAKE:
					nextProcess(GAME_AGAIN);
					break;
				default:
					// gamePhase stays as it is, so the top menu can show how the batch ended.
					pushProc(BASE_CLEAR | (gamePhase == GAP_GO_TITLE ? TITLE_MAIN_A : TOP_MENU));
					nextProcess(GAME_ESCAPE);
					break;
				}
				break;
			}
		}
		else if (pmode == GAME_AGAIN)
		{
			// Cooking again: the kitchen's acts and objects go, and GAME_MAIN starts them afresh.
			seniFix(true, true, false);
			AW_PHASE[ix] = 0;
			AW_ACTNO[ix] = GAME_MAIN;
		}
		else if (pmode >= GAME_ESCAPE)
		{
			// The caller has pushed where to go. The screen fades out (at once for the _I kinds),
			// its acts and objects go, on GAME_ESCAPE its materials too and, except for the _S
			// kinds, its music. The frame after, the pushed process takes over.
			int v = (pmode - GAME_ESCAPE) % 5;

			if (ph == GAME_ESCAPE_END)
			{
				popProc();
				return;
			}
			if (ph != GAME_ESCAPE)
			{
				if ((fadeFlag & 0x80) == 0)
					setFade(FADEOUT, (v & 2) != 0 ? -1 : 256, 0, -1);
				AW_PHASE[ix] = GAME_ESCAPE;
			}
			if (!checkFade(false))
				return;
			seniFix(true, true, pmode < NEXT_SCENE);
			if ((v & 1) == 0)
				cutGameSound(true);
			AW_PHASE[ix] = GAME_ESCAPE_END;
		}
	}

	//**********************************************
	// 画面の後始末
	//<in>sw1	ほかのアクションも消す
	//<in>sw2	画面の表示物、ソフトキー、ダイアログを消す
	//<in>sw3	画面の素材と追加サウンドを捨てる
	//**********************************************
	public void seniFix(bool sw1, bool sw2, bool sw3)
	{
		if (sw1)
		{
			delAllAct(-1);
			OscHelper.eraseEtcAct();
			TutorialFix.resetTuto();
		}
		if (sw2)
		{
			skeyReset();
			ExGraph.resetDialog();
			clearSlideText();
			OscHelper.endMegaPanel();
			killDroid(droBase);
			killDroid(drobal);
			killDroid(droList);
			killDroid(droSete);
			killDroid(NazuDroids, 0, 13);
			killDroid(zukanObject);
			killDroid(battleObject);
			killDroid(droCover);
		}
		if (sw3)
		{
			cutGameMaterial();
			cutGameSound(false);
		}
	}

	//**********************************************
	// データ（ランキング）画面。CUB[16]: bit0 週間, bit1 フレンド, bit2-3 種類
	//**********************************************
	public void procData(int ix, int pmode, int ph)
	{
		int i;

		switch (ph)
		{
		case 0:
			filoSetArray(new int[] { LOAD_IMAGE | (MAB_FRIEND << 12) | REM_FRIEND1, LOAD_IMAGE | ((MAB_FRIEND + 1) << 12) | REM_FRIEND2 });
			OscHelper.makePipe();
			AW_PHASE[ix] = 1;
			break;
		case 1:
			if (!checkLoad())
				break;
			OscHelper.banOn();
			skeyReset();
			OscHelper.skeySetVolm(null, 0, 4);
			skeySet(0, SKEY_YAN_MODORU);
			OscHelper.moveSkey(0, 6, 100, 880 + tray, 0);
			for (i = 1; i < 4; i++)
				OscHelper.moveSkey(i, 6, 80 + i * 120, 170 + tray, 0);
			makeDiaWindow(3, 320, 540 + tray, 30, BCA_Y_BT, 640, droBase, 40);
			playBGM(BGM_SELECT, 0);
			setFade(FADEIN, 512, 0, -1);
			goto case 16;
		case 16:
			i = (CUB[16] >> 2) & 3;
			killDroid(droBase, 0, 13);
			ExGraph.drawText(((CUB[16] & 1) != 0 ? "週間" : "デイリー") + ((CUB[16] & 2) != 0 ? "フレンド" : "") + (i == 0 ? "スコア" : i == 1 ? "ハッピー" : "タネづくり") + "ランキング",
					320, 80 + tray, 25, 0x8002, 36, 40, DIMO_COLOR, droBase, 0);
			ExGraph.drawText(userName + "　" + (rankJuni_MY == 0 ? "－－位　" : rankJuni_MY + "位　") + profScore(rankScore_MY), 320, 260 + tray, 25, 0x8002, 28, 32, DIMO_GREEN, droBase, 1);
			for (i = 0; i < rankVolm && i < 10; i++)
				ExGraph.drawText(rankJuni[i] + "位　" + rankName[i] + "　" + profScore(rankScore[i]), 60, 320 + i * 52 + tray, 25, 0x8040, 28, 32, DIMO_COLOR, droBase, 2 + i);
			skeySet(1, (CUB[16] & 1) != 0 ? SKEY_RA_WEEK : SKEY_RA_EDAY);
			skeySet(2, (CUB[16] & 2) != 0 ? SKEY_RA_FRIEND : SKEY_RA_ALLP);
			i = (CUB[16] >> 2) & 3;
			skeySet(3, i == 0 ? SKEY_RA_SCORE : i == 1 ? SKEY_RA_HAPPY : SKEY_RA_TANE);
			AW_PHASE[ix] = 256;
			break;
		case 256:
			if (checkST(0))
			{
				playSE(6);
				setFade(FADEOUT, 256, 0, -1);
				AW_PHASE[ix] = 512;
				break;
			}
			for (i = 1; i < 4; i++)
			{
				if (!checkST(i))
					continue;
				playSE(9);
				// Keys 1 and 2 flip their bit; key 3 steps through the three kinds.
				CUB[16] = i < 3 ? CUB[16] ^ i : (CUB[16] & ~12) | ((((CUB[16] >> 2) + 1) % 3) << 2);
				makeComuSeq(6);
				AW_PHASE[ix] = 264;
				break;
			}
			break;
		case 264:
			if (coseqAct > 0)
				break;
			goto case 16;
		case 512:
			if (!checkFade(true))
				break;
			seniFix(false, true, true);
			popProc();
			break;
		}
	}

	private string profScore(int v)
	{
		int t = (CUB[16] >> 2) & 3;
		return t == 0 ? v + "点" : t == 1 ? v + "HP" : getTaneTime(v);
	}

	//**********************************************
	// タネづくり。TANE_MAIN がボウルに小麦粉を TANE_COUNT 回入れ、TANE_MISSION が
	// できたタネを買い取って記録を送る。TANE_SUB は入れた粉の演出。
	//**********************************************
	public void procJoy(int ix, int pmode, int ph)
	{
		int i;

		if (pmode == TANE_SUB)
		{
			// The flour falls from where it was dropped into the bowl, then goes.
			if (ph == 0)
			{
				AW_DROID[ix] = new GameObject[1];
				ExGraph.drawZoomImage(matbox[MAB_TANE + 2], ActorPosX[ix], ActorPosY[ix], 20, 0, 0, 64, 64, 0x808A, 48, 48, uicame, AW_DROID[ix], 0);
				AW_PHASE[ix] = 1;
			}
			overObjectPos(AW_DROID[ix][0], 2, 0, ActorPosY[ix] += 12, 0);
			if (ActorPosY[ix] > 620 + tray)
				killAct(ix);
			return;
		}
		if (pmode == TANE_MISSION)
		{
			switch (ph)
			{
			case 0:
				// Within TANE_TIME the talk is message 62, past it 63, each with the time scored.
				TutorialFix.getTutoMes(TUME_TANE_MISSION + (AW_COUNT1[ix] * Time.fixedDeltaTime <= TANE_TIME ? 2 : 3));
				GameSub.swapString('_', getTaneTime(AW_COUNT1[ix]));
				TutorialFix.setTutoMes(mesBuffer, 0, -1, 260 + tray);
				getGold(TANEBUY_GOLDV);
				OscHelper.saveRecord(true);
				sndBuffer[0] = AW_COUNT1[ix];
				sndBuffer[1] = comuco.RANKSCORE_RESULTTANE;
				makeComuSeq(25);
				AW_PHASE[ix] = 1;
				break;
			case 1:
				if (tutoStop || coseqAct > 0)
					break;
				AW_ACTNO[ix] = TANE_MAIN;
				AW_PHASE[ix] = 512;
				break;
			}
			return;
		}
		switch (ph)
		{
		case 0:
			filoSetArray(new int[] { LOAD_IMAGE | (MAB_TANE << 12) | REM_TANE1, LOAD_IMAGE | ((MAB_TANE + 1) << 12) | REM_TANE2, LOAD_IMAGE | ((MAB_TANE + 2) << 12) | REM_TANEMIZU });
			OscHelper.makePipe();
			AW_PHASE[ix] = 1;
			break;
		case 1:
			if (!checkLoad())
				break;
			OscHelper.banOn();
			ExGraph.drawZoomImage(matbox[MAB_TANE], 0, tray, DLEV_BG, 0, 0, 640, 960, 0, 640, 960, macame, droBase, 0);
			ExGraph.drawZoomImage(matbox[MAB_TANE + 1], 320, 560 + tray, DLEV_BASE, 0, 0, 320, 240, 0x808A, 320, 240, macame, droBase, 1);
			skeyReset();
			OscHelper.skeySetVolm(null, 0, 1);
			skeySet(0, SKEY_YAN_MODORU);
			OscHelper.moveSkey(0, 6, 100, 880 + tray, 0);
			TutorialFix.setTutoMes(null, TUME_TANE, -1, 260 + tray);
			playBGM(BGM_SELECT, 0);
			setFade(FADEIN, 512, 0, -1);
			AW_COUNT0[ix] = AW_COUNT1[ix] = 0;
			goto case 16;
		case 16:
			ExGraph.drawText("小麦粉 " + AW_COUNT0[ix] + "/" + TANE_COUNT + "　" + getTaneTime(AW_COUNT1[ix]), 320, 760 + tray, 25, 0x8002, 32, 40, DIMO_COLOR, droBase, 2);
			AW_PHASE[ix] = AW_COUNT0[ix] < TANE_COUNT ? 256 : 0;
			break;
		case 256:
			if (tutoStop)
				break;
			if (checkST(0))
			{
				playSE(6);
				goto case 512;
			}
			// The clock runs from the first flour.
			if (AW_COUNT0[ix] > 0 && ++AW_COUNT1[ix] % 6 == 0)
				ExGraph.drawTextS("小麦粉 " + AW_COUNT0[ix] + "/" + TANE_COUNT + "　" + getTaneTime(AW_COUNT1[ix]), 320, 760 + tray, 25, 0, 0x8002, droBase, 2);
			if (!TAP_TON || !OscHelper.touchArea(160, 440 + tray, 320, 240))
				break;
			playSE(SE_TANE);
			i = makeAct(TANE_SUB, 3, ix);
			ActorPosX[i] = tuX;
			ActorPosY[i] = tuY;
			// The last flour is counted on screen, then the round ends with the time scored.
			if (++AW_COUNT0[ix] == TANE_COUNT)
				AW_ACTNO[ix] = TANE_MISSION;
			goto case 16;
		case 512:
			setFade(FADEOUT, 256, 0, -1);
			AW_PHASE[ix] = 513;
			break;
		case 513:
			if (!checkFade(true))
				break;
			seniFix(true, true, true);
			popProc();
			break;
		}
	}

	//**********************************************
	// バトル。BATTLE_MAIN がじゃんけんで HP を削り合い、終われば battleMode を
	// BMD_AFTER（対戦は BMD_VSAFTER）にしてロビーへ返す。BATTLE_CORO は打たれた側のゆれ。
	// battleData: [0] 自分, [2] 相手, [9]/[11] HP, [16]/[17] 出した手
	//**********************************************
	public void procBattle(int ix, int pmode, int ph)
	{
		int i, at, c;

		if (pmode == BATTLE_CORO)
		{
			GameObject o = AW_DROID[AW_MASTER[ix]] == null ? null : AW_DROID[AW_MASTER[ix]][1 + AW_TYPENO[ix]];

			overObjectPos(o, 4, (AW_TYPENO[ix] == 0 ? 170 : 470) + ((AW_COUNT0[ix] & 2) - 1) * AW_COUNT0[ix], 0, 0);
			if (--AW_COUNT0[ix] < 0)
				killAct(ix);
			return;
		}
		switch (ph)
		{
		case 0:
			// The fairies' sheets too (10..15): between lobby battles the zukan has let them go.
			filoSetArray(new int[] { LOAD_IMAGE | (MAB_BATTLE << 12) | REM_BATTLE, LOAD_IMAGE | (MAB_BG << 12) | (REM_LOBBY_BG01 + (townType & 7)),
				LOAD_IMAGE | (MAB_CORO << 12) | REM_CORO1, LOAD_IMAGE | ((MAB_CORO + 1) << 12) | REM_CORO1_2, LOAD_IMAGE | ((MAB_CORO + 2) << 12) | REM_CORO2,
				LOAD_IMAGE | ((MAB_CORO + 3) << 12) | REM_CORO2_2, LOAD_IMAGE | ((MAB_CORO + 4) << 12) | REM_CORO3, LOAD_IMAGE | ((MAB_CORO + 5) << 12) | REM_CORO3_2 });
			OscHelper.makePipe();
			AW_PHASE[ix] = 1;
			break;
		case 1:
			if (!checkLoad())
				break;
			// The caller has put the fairies in [0] and [2]; in the lobby the enemy's is its team's next.
			if (battleMode != BMD_SINGLE)
				battleData[2] = abatFairy[abatEnemy][abatSerEne * SIZEOF_ALF] % ZUKAN_VOLM;
			if (battleData[9] <= 0)
				battleData[9] = 1000;
			battleData[11] = 1000;
			AW_DROID[ix] = new GameObject[5];
			ExGraph.drawZoomImage(matbox[MAB_BG], 0, tray, DLEV_BG, 0, 0, 640, 960, 0, 640, 960, macame, AW_DROID[ix], 0);
			for (i = 0; i < 2; i++)
				Character.drawCharaIcon(battleData[i * 2], 0, -1, 170 + i * 300, 480 + tray, DLEV_BASE, 200, 200, i == 0 ? 0x809A : 0x808A, macame, AW_DROID[ix], 1 + i);
			playBGM(BGM_BATTLE, 0);
			setFade(FADEIN, 256, 0, -1);
			AW_COUNT0[ix] = 60;
			goto case 16;
		case 16:
			ExGraph.drawText("HP " + battleData[9] + "　　　　HP " + battleData[11], 320, 640 + tray, 25, 0x8002, 32, 40, DIMO_WHITE, AW_DROID[ix], 3);
			AW_PHASE[ix] = battleData[9] > 0 && battleData[11] > 0 ? 256 : 512;
			break;
		case 256:
			if (--AW_COUNT0[ix] > 0)
				break;
			AW_COUNT0[ix] = 40;
			// 0 rock, 1 scissors, 2 paper: a hand beats the one after it.
			battleData[16] = makeRandomInt(3);
			battleData[17] = makeRandomInt(3);
			i = (battleData[17] - battleData[16] + 3) % 3;
			if (i == 0)
				break;
			at = battleData[i == 1 ? 0 : 2];
			// The other side's fairy has the level the lobby lists; in a book battle, its level in the book.
			c = (i == 1 || battleMode == BMD_SINGLE) ? zukanData[at][ZUKAD_LEVEL] : abatList[abatEnemy * SIZEOF_ALI + 4];
			battleData[i == 1 ? 11 : 9] -= 150 + c * 10 + makeRandomInt(100);
			playSE(SE_HIT);
			c = makeAct(BATTLE_CORO, 3, ix);
			AW_TYPENO[c] = i == 1 ? 1 : 0;
			AW_COUNT0[c] = 12;
			if (battleData[9] > 0 && battleData[11] > 0)
				goto case 16;
			battleResult = battleData[9] > 0 ? 1 : 0;
			clearMission = battleResult > 0 ? 1 : -1;
			recordData[REC_ABAT_HP] = selMax(battleData[9], 0);
			playFan(battleResult > 0 ? JGL_BATTLE_WIN : JGL_BATTLE_LOSE);
			ExGraph.drawText(battleResult > 0 ? "かち！" : "まけ……", 320, 300 + tray, 25, 0x8002, 64, 64, DIMO_RED, AW_DROID[ix], 4);
			AW_COUNT0[ix] = 120;
			goto case 16;
		case 512:
			if (--AW_COUNT0[ix] > 0 && !TAP_TON)
				break;
			setFade(FADEOUT, 256, 0, -1);
			AW_PHASE[ix] = 513;
			break;
		case 513:
			if (!checkFade(true))
				break;
			battleMode = (battleMode & BMD_VS_BIT) != 0 ? BMD_VSAFTER : BMD_AFTER;
			killAct(ix);
			break;
		}
	}

	//**********************************************
	// ロビーのメインシナリオ。recordData[REC_ABAT_MAIN]: bit16- 段階, bit8-15 いまの町,
	// 0 で全部クリア。町の状態 recordData[REC_ABAT_TOWN+町] の bit8-15 が 3 でクリア。
	//**********************************************
	public void checkMainScenario()
	{
		int m = recordData[REC_ABAT_MAIN], t = (m >> 8) & 0xFF;

		if (m == 0)
		{
			// A new save opens the first town.
			if (recordData[REC_ABAT_TOWN] == 0)
			{
				recordData[REC_ABAT_TOWN] = 256;
				recordData[REC_ABAT_MAIN] = (3 << 16) | 1;
			}
			return;
		}
		if ((recordData[REC_ABAT_TOWN + t] & 0xFF00) < 768)
			return;
		if (++t >= ABAT_TOWN_VOLM)
		{
			recordData[REC_ABAT_MAIN] = 0;
			return;
		}
		recordData[REC_ABAT_MAIN] = (3 << 16) | (t << 8) | 1;
		recordData[REC_ABAT_TOWN + t] |= 256;
	}

	//**********************************************
	// 画面によらない物を作る（起動時）
	//**********************************************
	public void makeOtherObject()
	{
		calco1 = new GameObject("calco1");
		calco2 = new GameObject("calco2");
		calco1.transform.parent = calco2.transform.parent = droidOya.transform;
		coutPrefab = Resources.Load("prefab/metafab", typeof(GameObject)) as GameObject;
		miniKaguM = new Material(Shader.Find("Unlit/Transparent"));
		miniKaguM.mainTexture = Resources.Load("Image/system/minikagu", typeof(Texture)) as Texture;
		miniKaguMB = new Material(Shader.Find("Unlit/Transparent"));
		miniKaguMB.mainTexture = Resources.Load("Image/system/minikagu_back", typeof(Texture)) as Texture;
	}

	//**********************************************
	// 画面の外を埋める（MAB_UMEPA）。yb から下に hb、yt から上に hb
	//**********************************************
	public void drawCover(GameObject oya, float yb, float hb, float z, float yt)
	{
		ExGraph.drawZoomImage(matbox[MAB_UMEPA], 320, yb, z, 0, 0, 0, 0, 0x82, 640, hb, oya, droCover, 0);
		ExGraph.drawZoomImage(matbox[MAB_UMEPA], 320, yt, z, 0, 0, 0, 0, 0x86, 640, hb, oya, droCover, 1);
	}

	//**********************************************
	// アプリがあれば起動し、なければストアのページを開く
	//**********************************************
	public void LaunchApp2(string app, string url)
	{
		if (!PluginUtility.instance.CheckInstalledApp(app) || !PluginUtility.instance.LaunchApp(app))
			Application.OpenURL(url);
	}

	//**********************************************
	// 文字入力（TouchScreenKeyboard）。moveKeyIn: 0 入力中, 1 決定（intext）, -1 取り消し
	//**********************************************
	public void initKeyIn(string str)
	{
		intext = str;
		keyboard = TouchScreenKeyboard.Open(str);
	}

	public int moveKeyIn()
	{
		if (keyboard == null || keyboard.wasCanceled)
		{
			offKeyboard();
			return -1;
		}
		if (!keyboard.done)
			return 0;
		intext = keyboard.text;
		offKeyboard();
		return 1;
	}

	public void offKeyboard()
	{
		if (keyboard != null)
			keyboard.active = false;
		keyboard = null;
	}
}
