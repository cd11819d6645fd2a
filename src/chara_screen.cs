/*
 * Runs the fairy detail screen of the picture book and the care room, and keeps the per-fairy
 * records in zukanData up to date. makeZukanCharaScreen builds the room, the status board, the
 * keys and the fairy model through metaChara, then fills either the decor list (makeKaguList) or
 * the record panel (makeRecipePanel and makeZukanUpRecipe), which passes recipes through the
 * shared TGL list. makeZukanBuy, drawZukanBuy and getZukanBuy handle the bulk purchase of a
 * fairy's food through shopArray and zukanBuy, while checkMissionSub judges missions and
 * getMissionText words them from the same evo record fields. Every evo or grow lookup goes through
 * calSerNumber, so guest slots read their kind's data, and fixGrowData must have run before
 * growSet, getRank or limitEvo. renewAllChara turns the minutes since setZukanTime into hunger,
 * mood, presents, mould and battle offers, then checkSikomiGem opens and closes the limited
 * missions that setGenMis defines.
 */
using System;
using UnityEngine;

public partial class chara : GameContext
{
	// 図鑑とおせわ画面の状態
	public int battlePhase;			// bootZukan の呼び出しモード（ZB_*）
	/// <summary>
	/// Animation number last given to the fairy by coroRemake, or by coroStepMake when its sw is
	/// true.
	/// </summary>
	public int defAnime;
	public int detailMode;			// きろく画面の頁（0 レシピ、1 成績）
	public int ikuCharaAct;			// おせわ画面の妖精アクト
	public int ikuMainAct;			// 図鑑アクト
	public int ikuMode;				// 0 元気、1 休眠、2 カビ、-1 育てていない
	public bool ikuParam;			// 状態表示の描き直し要求
	public int ikuScreen;			// 0 おしゃれ（インテリア）、1 きろく
	public int kaguCursor;			// インテリアの種類 0..5（5 は衣装）
	/// <summary>
	/// Size and facing selector passed to metaChara as sele: its low bit turns the model 180
	/// degrees and each step of sele &gt;&gt; 1 adds 30 to the base size of 200; the screen sets it
	/// to twice the skin, so the turn stays at 0.
	/// </summary>
	public int zo_sele;
	public int zukanGohan;			// 0 ごはんをしまっている、1 出している
	public int zukanTouch;			// 妖精をなでているフレーム数、-1 なし
	/// <summary>
	/// Colours picked by makeZukanUpRecipe, ten per sel: slots 0..4 of a block hold the left column
	/// rows and 5..9 the right column rows.
	/// </summary>
	public int[] colorLog = new int[40];
	/// <summary>
	/// Snapshot taken when the screen opens: indexes 0..5 hold the fairy's ZUKAD_KAGU entries and 6
	/// its skin.
	/// </summary>
	public int[] kaguOrg = new int[7];
	/// <summary>
	/// Sets to buy for each of the four rows of the bulk-buy panel; makeZukanBuy zeroes it when
	/// called with sw true.
	/// </summary>
	public int[] zukanBuy = new int[4];
	public GameObject[] droZuka = new GameObject[64];
	/// <summary>
	/// Index in kaguList of the entry shown in the first of the five cells.
	/// </summary>
	private int kaguTop;
	/// <summary>
	/// Entries in kaguList, counting the leading 0 for none.
	/// </summary>
	private int kaguVolm;
	/// <summary>
	/// Slot 0 is 0 (none), then every owned id from the kind's base + 1 up to base + 255, so at
	/// most 256 entries fill it.
	/// </summary>
	private int[] kaguList = new int[256];

	// makeDroidSetup の表（8 個で 1 つ）: 0 部屋、1..5 インテリア、6 キー台、7 状態板（8..10 が子）、11 一覧板、12 上帯
	public int[] OBT_ZUKAN_CHARA = new int[] {
		19, 320, 440, 1500, 0, (640<<16)|880, (640<<16)|880, 138,
		-1, 5, 0, 0, 0, 0, 0, 0,
		0x1000+DBOX_ROOM_BACK, 320, 905, 1300, 0, (640<<16)|130, 0, 138|ANC_GSIZE,
		0x1000+DBOX_ROOM_KBOX, 320, 632, 1300, 0, (600<<16)|100, 0, 138|ANC_GSIZE,
		-1, 3, 0, 0, 0, 0, 0, 0,
		0x1000+DBOX_ROOM_KBOX, 320, 770, 1300, 0, (620<<16)|150, 0, 138|ANC_GSIZE,
		0x1000+DBOX_ROOM_KTITLE, 7, 70, 1300, 0, (626<<16)|90, 0, 8
	};
	// 13..17 がインテリアの候補、18 がカーソル
	public int[] OBT_ZUKAN_CHARA_KAGU = new int[] {
		-1, 5, 0, 0, 0, 0, 0, 0,
		0x1000+DBOX_ROOM_KBOX_SEL, 80, 770, 1290, 0, (104<<16)|104, 0, 138|ANC_GSIZE
	};
	// 13..17 は使わず、18 がレシピ板（makeRecipePanel がその子を作る）
	public int[] OBT_ZUKAN_CHARA_RECIPE = new int[] {
		-1, 5, 0, 0, 0, 0, 0, 0,
		0x1000+DBOX_RECIPE_MIBACK, 320, 780, 1290, 0, (620<<16)|250, 0, 138|ANC_GSIZE
	};
	// キーの位置 x, y: 0 もどる、1 まとめ買い、2 Sショップ、3 作る、4 きろく/おしゃれ、5 名札、6 ごはん、7..12 インテリア、13 豆
	public int[] SOFTBL_POS_ZUKAN_CHARA = new int[] {
		90, 905, 260, 905, 450, 905, 540, 820, 390, 510, 60, 510, 60, 280,
		320, 180, 320, 180, 320, 180, 320, 180, 320, 180, 320, 180, 580, 280
	};
	// 0..3 は上と同じ、5..12 は各行の－と＋
	public int[] SOFTBL_POS_ZUKAN_BUY = new int[] {
		90, 905, 260, 905, 450, 905, 540, 820, 0, 1500,
		470, 492, 560, 492, 470, 587, 560, 587, 470, 682, 560, 682, 470, 777, 560, 777
	};
	// 焼き加減のヒント（evodata の EVD_HINT_BAKE）
	public string[] STB_YAKE_HINT = new string[] {
		"さっとみじかめに", "ややみじかめに", "ふつうに", "こんがりと", "しっかりと", "じっくり長く"
	};
	// 通し番号 → 顔絵の位置（上位 4 ビットが行、下位が列。10 行目からは 2 枚目）
	public int[] TBL_2DCHARA_CONV = new int[] {
		0,1,2,3,4,5,6,7,8,9,10,11,12,13,16,17,18,19,20,21,22,23,24,25,26,27,28,29,32,33,34,35,36,37,38,39,40,41,42,43,44,45,48,49,50,51,52,53,54,55,56,57,58,59,60,61,64,65,66,67,68,69,70,71,72,73,74,75,76,77,80,81,82,83,84,85,86,87,88,89,90,91,92,93,96,97,98,99,100,101,102,103,104,105,106,107,108,109,112,113,114,115,116,117,118,119,120,121,122,123,124,125,128,129,130,131,132,133,134,135,136,137,138,139,140,141,144,145,146,147,148,149,150,151,152,153,154,155,156,157,160,161,162,163,164,165,166,167,168,169,170,171,172,173,176,177,178,179,180,181,182,183,184,185,186,187,188,189,192,193,194,195,196,197,198,199,200,201,202,203,204,205,208,209,210,211,212,213,214,215,216,217,218,219,220,221,224,225,226,227,228,229,230,231,232,233,234,235,236,237,240,241
	};
	// 通し番号 → 声（TBL_TMP_SOUND_NAME の 8+声*3 から 3 つ）
	public int[] TBL_VOICE = new int[] {
		23,0,31,60,10,41,71,21,51,1,32,61,12,42,72,22,52,2,33,62,13,43,73,24,11,53,3,34,63,14,44,74,25,54,4,35,64,15,45,68,75,26,55,5,36,65,16,46,76,27,56,6,37,66,17,47,77,28,57,7,38,67,18,48,78,29,58,8,39,69,19,49,79,30,59,9,40,70,20,50,0,31,60,10,41,71,21,51,1,32,61,12,42,72,22,52,2,33,62,13,43,73,24,53,3,34,63,14,44,74,25,54,4,35,64,15,45,75,26,55,5,36,65,16,46,76,27,56,6,37,66,17,47,77,28,57,7,38,67,18,48,78,29,58,8,39,69,19,49,79,30,59,9,40,70,20,50,0,31,60,10,41,71,21,51,1,32,61,12,42,72,22,52,2,33,62,13,43,73,24,53,3,34,63,14,44,74,25,54,4,35,64,15,45,75,26,55,5,36,65,16,46,76,27,56,6,37,66,17,47,23,0
	};
	// 声ごとの名前。同じ声の 2 匹目からは STB_CHARA_PRE が付く
	private string[] STB_CHARA_NAME = new string[] {
		"ネココロ", "イヌコロ", "コロバット", "コロボー", "コロボクサー", "コロダイブツ", "コロダイク", "コロダンシャク",
		"コロギャル", "コロギュウ", "コロハニワ", "コロヒメ", "コロカゲ", "コロカニ", "コロキング", "コロマイコ",
		"コロマジョ", "コロンカメン", "コロオニ", "コロテモヤン", "コロポン", "コロモリ", "コロシーサー", "コロまる",
		"コロヤン", "コロゾンビ", "コロベニ", "コロダルマ", "コロサムライ", "コロタバン", "ナマハゲ", "コロヤスギ",
		"コロシンゲン", "コロザル", "コロジカ", "コロケンシン", "コロハナガサ", "コロボンサイ", "コロヨサコイ", "コロフジ",
		"コロフォックス", "ミトコロ", "コロウサ", "コロアワ", "コロッパチ", "コロイルカ", "コロカブキ", "コロカエル",
		"コロカイゾク", "コロカッパ", "コロカラス", "コロケンポウ", "コロキンギョ", "コロナイト", "コロコッコ", "コロコマチ",
		"コロアマ", "コロブー", "コロチョウ", "コロチュウ", "コロディアン", "コロエビ", "コロフグ", "コロヒーロー",
		"コロインコ", "コロクマ", "コロレオン", "コロリアン", "コロ魔王", "コロペン", "コロザウルス", "コロヤギ",
		"コロゾウ", "コロピエロ", "コロリキシ", "コロリョウマ", "コロテンシ", "コロトンボ", "コロワラシ", "コロズキン"
	};
	/// <summary>
	/// Picked by how many earlier serial numbers share the same voice, modulo 3: the first fairy of
	/// a voice gets no prefix, the second ネオ, the third キラ, the fourth none again.
	/// </summary>
	private string[] STB_CHARA_PRE = new string[] { "", "ネオ", "キラ" };
	// 図鑑が読む素材: 10..17 顔絵、18..20 部屋、21 図鑑、22 影、8, 9 アイテムの絵
	private int[] RLT_ZUKAN = new int[] {
		LOAD_IMAGE|(10<<12)|REM_CORO1, LOAD_IMAGE|(11<<12)|REM_CORO1_2, LOAD_IMAGE|(12<<12)|REM_CORO2, LOAD_IMAGE|(13<<12)|REM_CORO2_2, LOAD_IMAGE|(14<<12)|REM_CORO3, LOAD_IMAGE|(15<<12)|REM_CORO3_2, LOAD_IMAGE|(2<<20)|(16<<12)|REM_CORO1, LOAD_IMAGE|(2<<20)|(17<<12)|REM_CORO1_2,
		0x1001201F, 0x10013020, 0x10014021, 0x10015017, LOAD_IMAGE|(MAB_KAGE<<12)|REM_KAGE,
		LOAD_IMAGE|(MAB_GUZAI<<12)|REM_GUZAI, LOAD_IMAGE|((MAB_GUZAI+1)<<12)|REM_ITICON
	};

	/// <summary>
	/// Draws the deadline of a limited-time fairy into droZuka[drof + 20] under droZuka[drof]: the
	/// expired notice once the current minute is past ZUKAD_MISTIME, otherwise the date unpacked
	/// from ZUKAD_MISDD.
	/// </summary>
	private void drawKijitu(int chr, int drof)
	{
		if (GameSub.getNowMin() > zukanData[chr][ZUKAD_MISTIME])
		{
			ExGraph.drawText("期限を過ぎています", 200f, 196f, -2f, 16448, 24f, 28f, 0, droZuka[drof], droZuka, drof + 20);
			return;
		}
		// ZUKAD_MISDD holds the word packed by setGenMis: bits 0..6 the year minus 2000, 7..10 the
		// month, 11..15 the day, 16..20 the hour and 21..26 the minute.
		int limit = zukanData[chr][ZUKAD_MISDD];
		int year = limit & 0x7F;
		int month = (limit >> 7) & 0xF;
		int day = (limit >> 11) & 0x1F;
		int hour = (limit >> 16) & 0x1F;
		int minute = (limit >> 21) & 0x3F;
		// A minute of 0 leaves the minute part out, so the line ends at the hour.
		ExGraph.drawText("期限:" + (year + 2000) + "年 " + month + "月 " + day + "日 " + hour + ((minute != 0) ? ("時 " + minute + "分") : "時") + "まで", 200f, 196f, -2f, 16448, 24f, 28f, 0, droZuka[drof], droZuka, drof + 20);
	}

	/// <summary>
	/// Draws the ingredient list held in the shared TGL (the caller fills it, as makeRecipePanel
	/// does through addTGL) under droZuka[10 + sel * 25]; sel 1 gives root 35, the RECIPE object.
	/// Entries 0..topTGL-1 go to the left column and topTGL..stackTGL-1 to the right, 24 pixels per
	/// row, in child slots root + 10 + j and root + 15 + k. The bake hint is read for detailChara,
	/// not from the list.
	/// </summary>
	private void makeZukanUpRecipe(int sel)
	{
		int root = 10 + sel * 25;
		int logBase = sel * 10;
		// Ranking mode shows another player's recipe, so every row stays white instead of being
		// checked against the player's own stock.
		bool plainColor = battlePhase == ZB_RANKING;
		ExGraph.drawText("具材　　　焼き加減　　　味付け", 272f, 68f, -1f, 16448, 20f, 20f, 16777215, droZuka[root], droZuka, root + 5);
		int count = topTGL;
		for (int j = 0; j < count; j++)
		{
			int item = idTGL[j];
			ExGraph.drawText(GameMain.getItemName(item) + " x" + volTGL[j], 212f, 94 + j * 24, -1f, 16448, 20f, 20f, 20f, colorLog[logBase + j] = (plainColor ? 16777215 : getColorRecipe(item)), droZuka[root], droZuka, root + 10 + j);
		}
		count = stackTGL - topTGL;
		for (int k = 0; k < count; k++)
		{
			int item = idTGL[topTGL + k];
			ExGraph.drawText(GameMain.getItemName(item) + " x" + volTGL[topTGL + k], 468f, 94 + k * 24, -1f, 16448, 20f, 20f, 20f, colorLog[logBase + 5 + k] = (plainColor ? 16777215 : getColorRecipe(item)), droZuka[root], droZuka, root + 15 + k);
		}
		// A hint value of 128 or more draws neither the text nor the flame marks.
		int fire = evodata[calEvoAdress(detailChara) + EVD_HINT_BAKE];
		if (fire < 128)
		{
			ExGraph.drawText(STB_YAKE_HINT[fire], 374f, 94f, -1f, 16448, 20f, 22f, 16777215, droZuka[root], droZuka, root + 6);
			drawFireMark(fire, 370f, 122f, -1f, droZuka[root], droZuka, root + 7);
		}
	}

	/// <summary>
	/// Returns red (0xFF0000) only when the item is found in the TGL and the held count is
	/// non-negative and below the amount listed there; every other case is white. Example: the list
	/// needs 3 and the player holds 2, so the line turns red.
	/// </summary>
	private int getColorRecipe(int dt)
	{
		int pos = GameMain.searchTGL(dt);
		int have = GameMain.checkItemVolmZero(dt);
		if (pos < 0 || have < 0 || have >= volTGL[pos])
		{
			return 16777215;
		}
		return 16711680;
	}

	private int getBestFire(int chr)
	{
		// The best baking time is the short at offset 9 of the fairy's evo record; makeRecipePanel
		// multiplies it by Time.fixedDeltaTime to show seconds.
		int fire = readShort(evodata, calEvoAdress(chr) + 1 + 8);
		// A negative stored value is replaced by 1000.
		return (fire >= 0) ? fire : 1000;
	}

	/// <summary>
	/// Draws five flame marks as an image number: digit i takes frame 0 when i &lt;= dt and frame 1
	/// otherwise. dt 2 gives 0,0,0,1,1; any dt of 4 or more gives all five in frame 0.
	/// </summary>
	private void drawFireMark(int dt, float x, float y, float z, GameObject oya, GameObject[] droray, int st)
	{
		dt = ((dt > 5) ? 5 : dt);
		for (int i = 0; i < 5; i++)
		{
			convBuffer[i] = ((dt >= i) ? 0 : 1);
		}
		ExGraph.preSetNumber(matbox[5], 0, oya, droray, st, null, 0f, 0f);
		ExGraph.drawImageNumber(x, y, z, 256 + 5, -1, 38011216, 1310743, 1310743, 0f, -2f, 16384, droray, st);
	}

	/// <summary>
	/// Returns true only when all four mission entries pass checkMissionSub; each entry is three
	/// bytes at EVD_MISSION + i * 3, a one-byte id followed by a short of data. An unused entry
	/// holding EMIS_END passes.
	/// </summary>
	private bool checkMission(int chr, int ope)
	{
		int adr = calEvoAdress(chr);
		for (int i = 0; i < 4; i++)
		{
			// ope is handed on unchanged; among the branches only mission 207 reads the caller's
			// value, as the score.
			if (!checkMissionSub(chr, ope, i, evodata[adr + EVD_MISSION + i * 3], readShort(evodata, adr + EVD_MISSION + i * 3 + 1)))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Judges one mission: mi is the id, dt its data short and mp its slot 0..3. Ids not matched by
	/// a case, such as fairy numbers, fall to the default branch, which counts how many of that
	/// fairy were made.
	/// </summary>
	public bool checkMissionSub(int chr, int ope, int mp, int mi, int dt)
	{
		// A nonzero SEB[13] passes every mission.
		if (SEB[13] != 0)
		{
			return true;
		}
		switch (mi)
		{
		// Fails as soon as any completed fairy has a ZUKAD_PARF below dt; with no completed fairy
		// it passes.
		case 205:
			for (mi = 0; mi < ZUKAN_VOLM; mi++)
			{
				if (zukanData[mi][0] >= ZENA_DONE && zukanData[mi][ZUKAD_PARF] < dt)
				{
					return false;
				}
			}
			return true;
		case 206:
			for (mi = 0; mi < ZUKAN_VOLM; mi++)
			{
				if (zukanData[mi][0] >= ZENA_DONE && zukanData[mi][ZUKAD_LEVEL] < dt)
				{
					return false;
				}
			}
			return true;
		// These battle missions count only during battlePhase 3 and only when the recorded target
		// is this fairy and clearMission holds the same id.
		case 220:
		case 221:
			if (battlePhase != 3)
			{
				return false;
			}
			return recordData[REC_YOTARGET] == chr && clearMission == mi;
		case 225:
			// The item number is the high byte of dt plus 280.
			dt >>= 8;
			return GameMain.searchItem(dt + 280) >= 0;
		case 250:
			if (battlePhase != ZB_BATTLE_A)
			{
				return false;
			}
			return recordData[REC_YOTARGET] == chr && clearMission == mi;
		case EMIS_END:
			return true;
		// Needs at least (dt >> 8) & 0xFF fragments; a negative count from checkItemVolmZero also
		// fails, since the masked dt is never negative.
		case 208:
			dt = (dt >> 8) & 0xFF;
			if (GameMain.checkItemVolmZero(ITEM_KAKERA) < dt)
			{
				return false;
			}
			return true;
		case 207:
			// ope is the score given by the caller, compared with dt directly.
			return ope >= dt;
		// The low byte of dt names the fairy and the high byte the rate to reach; the fairy must
		// be completed first.
		case 215:
			ope = dt & 0xFF;
			dt = (dt >> 8) & 0xFF;
			if (zukanData[ope][0] < ZENA_DONE)
			{
				return false;
			}
			return zukanData[ope][ZUKAD_PARF] >= dt;
		case 216:
			ope = dt & 0xFF;
			dt = (dt >> 8) & 0xFF;
			if (zukanData[ope][0] < ZENA_DONE)
			{
				return false;
			}
			return zukanData[ope][ZUKAD_LEVEL] >= dt;
		default:
			// A negative ZUKAD_MISVOL entry marks the mission as already met, so it passes without
			// counting.
			if (zukanData[chr][ZUKAD_MISVOL + mp] < 0)
			{
				return true;
			}
			// The made count of fairy mi plus the stored offset for this slot; checkSikomiGem
			// zeroes the offsets when it opens a limited mission. Example: count 3, offset 0 and
			// dt 5 fail; once the count reaches 5 the offset becomes -1, so the mission stays met
			// from then on.
			ope = zukanData[mi][ZUKAD_COUNT] + zukanData[chr][ZUKAD_MISVOL + mp];
			if (ope >= dt)
			{
				// This write also happens when the call only draws the mission list, as
				// makeRecipePanel does.
				zukanData[chr][ZUKAD_MISVOL + mp] = -1;
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Builds the bulk-buy panel for detailChara. shopArray[0..3] receives up to four fairy numbers
	/// and shopArray[4..7] the price of one set of each; -1 ends the list and a price of 0 means
	/// the row cannot be bought. With sw true the chosen counts are cleared first, so a false call
	/// keeps them when the panel is rebuilt.
	/// </summary>
	private void makeZukanBuy(bool sw)
	{
		if (sw)
		{
			fillArray(zukanBuy, 0);
		}
		killDroid(droSete);
		killDroid(droZuka, 4, 1);
		skeyReset();
		OscHelper.skeySetVolm(SOFTBL_POS_ZUKAN_BUY, 0, -1);
		OscHelper.offsetSkey(0, 34, 0f, tray, 0f);
		OscHelper.offsetSkey(1, 34, 0f, tray, 0f);
		OscHelper.offsetSkey(2, 34, 0f, tray, 0f);
		OscHelper.offsetSkey(3, 34, 0f, tray, 0f);
		skeySet(0, SKEY_YAN_MODORU);
		skeySet(1, 67);
		skeySet(2, SKEY_YAN_GSHOP);
		checkZukanBuyKey();
		// A fairy whose recipe is known lists only itself.
		if (zukanData[detailChara][0] >= ZENA_OPEN)
		{
			shopArray[0] = detailChara;
			shopArray[1] = (shopArray[2] = (shopArray[3] = -1));
		}
		else
		{
			int count = 0;
			int adr = calEvoAdress(detailChara);
			// With EVD_CHAMIS 1 each mission id before EMIS_END except 200 is taken as it stands.
			if (evodata[adr + EVD_CHAMIS] == 1)
			{
				for (int i = 0; i < 4; i++)
				{
					int mission = evodata[adr + EVD_MISSION + i * 3];
					if (mission == EMIS_END)
					{
						break;
					}
					if (mission != 200)
					{
						shopArray[count++] = mission;
					}
				}
			}
			else
			{
				for (int j = 0; j < 4; j++)
				{
					int mission = evodata[adr + EVD_MISSION + j * 3];
					if (mission == EMIS_END)
					{
						break;
					}
					// Otherwise the score (207) and fragment (208) missions name no fairy; ids
					// 210..219 take the fairy from the byte at offset 2 of the entry, other ids of
					// 200 and up are skipped, and ids below 200 are used as fairy numbers.
					if (mission == 207 || mission == 208)
					{
						continue;
					}
					if (mission >= 210 && mission <= 219)
					{
						mission = evodata[adr + EVD_MISSION + j * 3 + 2];
					}
					else if (mission >= 200)
					{
						continue;
					}
					shopArray[count++] = mission;
				}
			}
			for (; count < 4; count++)
			{
				shopArray[count] = -1;
			}
		}
		for (int k = 0; k < 4; k++)
		{
			shopArray[k + 4] = 0;
			int chr = shopArray[k];
			// Only rows whose fairy has its recipe get a price; the others stay 0.
			if (chr != -1 && zukanData[chr][0] >= ZENA_OPEN)
			{
				shopArray[k + 4] = getCharaPrice(chr, 1);
			}
		}
		if (shopArray[0] < 0)
		{
			ExGraph.drawText("このミッションは妖精の指定がありません", 320f, 390f, 1445f, 2, 24f, 24f, 4202496, macame, droSete, 5);
		}
		else
		{
			ExGraph.drawText("妖精の具材をまとめて買えます！", 320f, 390f, 1445f, 2, 24f, 24f, 4202496, macame, droSete, 5);
			// drawZukanBuy(-1) draws every row and sets the minus and plus keys.
			drawZukanBuy(-1);
		}
	}

	/// <summary>
	/// Sums the price of one set of the fairy's food: each ingredient from EVD_GU (up to four,
	/// ending at a value of 128 or more) plus each topping from EVD_TOP times its count (up to four
	/// pairs, ending at 255). mod is the price mode handed to getItemPrice; 5 and 6 both use mode
	/// 4.
	/// </summary>
	public int getCharaPrice(int chr, int mod)
	{
		int total = 0;
		int adr = calEvoAdress(chr);
		int priceMode = ((mod == 5 || mod == 6) ? 4 : mod);
		// Fairy 0 has a fixed price instead: 0 for modes 0, 1 and 4, 10 for mode 5, 100 for any
		// other.
		if (chr == 0)
		{
			return mod switch
			{
				0 => 0, 
				1 => 0, 
				4 => 0, 
				5 => 10, 
				_ => 100, 
			};
		}
		for (int i = 0; i < 4; i++)
		{
			int item = evodata[adr + EVD_GU + 1 + i];
			if (item >= 128)
			{
				break;
			}
			// Ingredients in the legendary octopus range add nothing to the price.
			if (item < GUS_TAKOR || item > GUS_TAKORE)
			{
				item = GameMain.getItemPrice(item + GU_BASE, priceMode);
				total += item;
			}
		}
		for (int j = 0; j < 4; j++)
		{
			int item = evodata[adr + EVD_TOP + 1 + j * 2];
			if (item == 255)
			{
				break;
			}
			item = GameMain.getItemPrice(item + TOP_BASE, priceMode);
			int count = evodata[adr + EVD_TOP + 1 + j * 2 + 1];
			total += item * count;
		}
		// Mode 6 never returns less than 100. Example: ingredients of 30 and 20 plus a topping of
		// 10 times 3 give 80, raised to 100.
		if (mod == 6 && total < 100)
		{
			return 100;
		}
		return total;
	}

	/// <summary>
	/// Draws the bulk-buy rows; pt &lt; 0 draws all of them, sets their keys and draws the stock
	/// notes, while pt 0..3 redraws only that row's text. Either way selshAll is summed over every
	/// priced row, so the total always covers all rows. Row i uses droSete slots 20 + i * 5 to 20 +
	/// i * 5 + 4 and sits 95 pixels below the row before it.
	/// </summary>
	private void drawZukanBuy(int pt)
	{
		selshAll = 0;
		if (shopArray[0] < 0)
		{
			return;
		}
		for (int i = 0; i < 4; i++)
		{
			if (shopArray[i] < 0)
			{
				break;
			}
			if (i == pt || pt < 0)
			{
				int state = zukanData[shopArray[i]][0];
				if (state >= ZENA_DONE)
				{
					drawCharaIcon(shopArray[i], 0, -1, 60f, 465f + (float)i * 95f - 10f, 1445f, 80f, 80f, 138, macame, droSete, 20 + i * 5 + 3);
				}
				else if (state == ZENA_OPEN)
				{
					drawCharaIcon(shopArray[i], 1, 0, 60f, 465f + (float)i * 95f - 10f, 1445f, 80f, 80f, 138, macame, droSete, 20 + i * 5 + 3);
				}
				ExGraph.drawText(checkName(shopArray[i]) + "の具材", 105f, 445 + i * 95, 1445f, 64, 24f, 24f, 6316032, macame, droSete, 20 + i * 5);
			}
			if (shopArray[i + 4] == 0)
			{
				if (i == pt || pt < 0)
				{
					// A price of 0 for fairy 0 means its food is already there; for any other
					// fairy it means the recipe is missing.
					if (shopArray[i] == 0)
					{
						ExGraph.drawText("具材はあります", 340f, 445 + i * 95, 1445f, 64, 24f, 24f, 1081408, macame, droSete, 20 + i * 5 + 1);
					}
					else
					{
						ExGraph.drawText("レシピが不明です", 340f, 445 + i * 95, 1445f, 64, 24f, 24f, 1081408, macame, droSete, 20 + i * 5 + 1);
					}
				}
			}
			else
			{
				if (i == pt || pt < 0)
				{
					ExGraph.drawText(zukanBuy[i] + "匹ぶん", 380f, 445 + i * 95, 1445f, 64, 24f, 24f, 1081408, macame, droSete, 20 + i * 5 + 1);
					ExGraph.drawText(zukanBuy[i] * shopArray[i + 4] + "G", 610f, 445 + i * 95, 1445f, 1, 24f, 24f, 6316032, macame, droSete, 20 + i * 5 + 2);
				}
				selshAll += zukanBuy[i] * shopArray[i + 4];
				if (pt < 0)
				{
					// Keys 5 + i * 2 and 5 + i * 2 + 1 are the minus and plus for row i, at the
					// places set by SOFTBL_POS_ZUKAN_BUY.
					skeySet(5 + i * 2, 1055);
					skeySet(5 + i * 2 + 1, 1056);
				}
			}
		}
		if (pt < 0)
		{
			drawZukanBuyMax();
		}
		ExGraph.drawText("合計価格", 300f, 800f, 1445f, 64, 32f, 32f, 12615680, macame, droSete, 3);
		// The total turns red when the decoded gold is below it.
		ExGraph.drawText(selshAll + "G", 610f, 800f, 1445f, 1, 32f, 32f, (decoInt(recordData[REC_GOLD]) < selshAll) ? 16711680 : 6316032, macame, droSete, 4);
	}

	/// <summary>
	/// Key 3 gets 72 when at least one listed row has a price and a nonzero count, and 76 when none
	/// does.
	/// </summary>
	private void checkZukanBuyKey()
	{
		for (int i = 0; i < 4; i++)
		{
			if (shopArray[i] >= 0 && shopArray[i + 4] > 0 && zukanBuy[i] > 0)
			{
				skeySet(3, 72);
				return;
			}
		}
		skeySet(3, 76);
	}

	/// <summary>
	/// Under each row writes how many sets of its food the player already holds, from
	/// calConstruction. That call resets the shared TGL, so a list built there before is lost.
	/// </summary>
	private void drawZukanBuyMax()
	{
		for (int i = 0; i < 4; i++)
		{
			if (shopArray[i] < 0)
			{
				break;
			}
			// A status below 30 gets the recipe-unknown note and no stock check.
			if (zukanData[shopArray[i]][0] < 30)
			{
				ExGraph.drawText("（レシピが不明なので買えません）", 105f, 490 + i * 100, 1445f, 64, 20f, 20f, 16711680, macame, droSete, 20 + i * 5 + 4);
				continue;
			}
			int sets = calConstruction(shopArray[i]);
			if (sets < 0)
			{
				ExGraph.drawText("（具材を持っています）", 105f, 490 + i * 100, 1445f, 64, 20f, 20f, 4210752, macame, droSete, 20 + i * 5 + 4);
			}
			else if (sets == 0)
			{
				ExGraph.drawText("（具材を持っていません）", 105f, 490 + i * 100, 1445f, 64, 20f, 20f, 16711680, macame, droSete, 20 + i * 5 + 4);
			}
			else
			{
				ExGraph.drawText("（" + sets + "匹ぶんの具材を持っています）", 105f, 490 + i * 100, 1445f, 64, 20f, 20f, 4210752, macame, droSete, 20 + i * 5 + 4);
			}
		}
	}

	/// <summary>
	/// Returns how many whole sets of fairy dt's food the player holds: the smallest held / needed
	/// over all items, or 0 as soon as one item is missing or short. Items whose count comes back
	/// negative are left out, and when every item is such, -1 is returned. Example: needing 2 of A
	/// and 3 of B while holding 7 and 10 gives 7/2 = 3 and 10/3 = 3, so 3. The TGL is left filled
	/// with dt's list.
	/// </summary>
	public int calConstruction(int dt)
	{
		int sets = -1;
		GameMain.resetTGL();
		GameMain.addTGL(dt, 1);
		for (int i = 0; i < stackTGL; i++)
		{
			int have = GameMain.checkItemVolmZero(idTGL[i]);
			if (have >= 0)
			{
				if (have == 0 || volTGL[i] > have)
				{
					sets = 0;
					break;
				}
				have /= volTGL[i];
				if (sets < 0 || sets > have)
				{
					sets = have;
				}
			}
		}
		return sets;
	}

	/// <summary>
	/// Adds the food for every row with a price and a count: each ingredient times the count and
	/// each topping times the count times its amount. Endless items and legendary octopus
	/// ingredients are skipped. recordData is copied first; when one item lacks room the copy is
	/// written back, undoing every item already added, and -1 is returned. Gold is not touched
	/// here.
	/// </summary>
	private int getZukanBuy()
	{
		int result = 1;
		int catSpace = GameMain.checkCatSpace();
		int[] backup = new int[RECDATA_SIZE];
		Array.Copy(recordData, 0, backup, 0, RECDATA_SIZE);
		int i;
		for (i = 0; i < 4 && shopArray[i] >= 0; i++)
		{
			if (shopArray[i + 4] <= 0 || zukanBuy[i] == 0)
			{
				continue;
			}
			int adr = calEvoAdress(shopArray[i]);
			for (int j = 0; j < 4; j++)
			{
				int item = evodata[adr + EVD_GU + 1 + j];
				if (item >= 128)
				{
					break;
				}
				if (GameMain.checkMugenItem(item + GU_BASE))
				{
					continue;
				}
				if (item >= GUS_TAKOR && item <= GUS_TAKORE)
				{
					continue;
				}
				int space = GameMain.checkHaveSpace(item + GU_BASE);
				// An item is added only when its free space is positive and covers the whole
				// amount, so no partial amount is ever added.
				if (space > 0 && space >= zukanBuy[i])
				{
					GameMain.getItem(item + GU_BASE, zukanBuy[i]);
					continue;
				}
				// Setting i to 4 ends the outer loop after this break.
				i = 4;
				result = -1;
				break;
			}
			// Without this check the toppings of a failed row would still be added before the
			// outer loop ends.
			if (i == 4)
			{
				break;
			}
			for (int k = 0; k < 4; k++)
			{
				int item = evodata[adr + EVD_TOP + 1 + k * 2];
				if (item >= 255)
				{
					break;
				}
				if (!GameMain.checkMugenItem(item + TOP_BASE))
				{
					int count = evodata[adr + EVD_TOP + 1 + k * 2 + 1];
					int space = GameMain.checkHaveSpace(item + TOP_BASE);
					if (space > 0 && space >= zukanBuy[i] * count)
					{
						GameMain.getItem(item + TOP_BASE, zukanBuy[i] * count);
						continue;
					}
					i = 4;
					result = -1;
					break;
				}
			}
		}
		if (result < 0)
		{
			Array.Copy(backup, 0, recordData, 0, RECDATA_SIZE);
			return -1;
		}
		// 0 reports that the buy used up the last free cat space, which had room before; 1 is a
		// plain success.
		if (GameMain.checkCatSpace() == 0 && catSpace > 0)
		{
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Opens the care screen for detailChara with actor index ix. Resets the touch, food and
	/// record-page state, takes the kaguOrg snapshot, builds the room from OBT_ZUKAN_CHARA, then
	/// the decor list or the record panel by ikuScreen, the status rows, keys and food icons, and
	/// finally the fairy model through metaChara. With sw true the parts are moved off their places
	/// for the slide-in and touches are blocked.
	/// </summary>
	private void makeZukanCharaScreen(int ix, bool sw)
	{
		int status = AW_CHSTS[ix];
		zukanTouch = -1;
		zukanGohan = 1;
		ikuParam = false;
		detailMode = 0;
		// Twice the skin keeps the low bit clear, so the model keeps the 0 degree turn and a size
		// of 200 + skin * 30 before scaling.
		zo_sele = zukanData[detailChara][ZUKAD_SKIN] * 2;
		for (kaguCursor = 0; kaguCursor < 6; kaguCursor++)
		{
			kaguOrg[kaguCursor] = zukanData[detailChara][ZUKAD_KAGU + kaguCursor];
		}
		kaguOrg[6] = zukanData[detailChara][ZUKAD_SKIN];
		makeDroidSetup(droidOya, droZuka, 0, OBT_ZUKAN_CHARA);
		GameMain.drawCover(droidOya, 1109f, 1119f, 8f, -92f);
		if (ikuScreen == 0)
		{
			makeDroidSetup(droidOya, droZuka, 13, OBT_ZUKAN_CHARA_KAGU);
			makeKaguList(true);
		}
		else
		{
			makeDroidSetup(droidOya, droZuka, 13, OBT_ZUKAN_CHARA_RECIPE);
			makeRecipePanel(status, true);
		}
		OscHelper.initScrollBar(0, 65, 625f, 172f, 1135f, 10f, 375f, 0, macame, NazuDroids, 6);
		drawHeyaKagu(-1);
		drawCharaLevel(status);
		drawCharaCome(true);
		skeyReset();
		skeyDefZ = 300f;
		OscHelper.skeySetVolm(SOFTBL_POS_ZUKAN_CHARA, 0, -1);
		OscHelper.offsetSkey(0, 34, 0f, tray, 0f);
		OscHelper.offsetSkey(1, 34, 0f, tray, 0f);
		OscHelper.offsetSkey(2, 34, 0f, tray, 0f);
		OscHelper.offsetSkey(3, 34, 0f, tray, 0f);
		skeySet(0, SKEY_YAN_MODORU);
		// In ranking mode only the back key is shown: shop, food, bean and cook stay off.
		// battlePhase 1 also leaves out the cook key.
		if (battlePhase != ZB_RANKING)
		{
			skeySet(1, 67);
			skeySet(2, SKEY_YAN_GSHOP);
			skeySetM(6, 16461, "ごはん", 16f, 24f, 24f, 8404992, 8404992);
			skeySetM(13, 16718, "豆", 24f, 24f, 24f, 8404992, 8404992);
		}
		changeKaguKey(ikuScreen);
		if (battlePhase != 1 && battlePhase != ZB_RANKING)
		{
			skeySet(3, SKEY_YAN_COOK);
		}
		// Keys 7..12 get z offsets 5, 10, 15, 15, 10, 5, so the middle two sit furthest back.
		OscHelper.offsetSkey(7, 1, 0f, 0f, 5f);
		OscHelper.offsetSkey(8, 1, 0f, 0f, 10f);
		OscHelper.offsetSkey(9, 1, 0f, 0f, 15f);
		OscHelper.offsetSkey(10, 1, 0f, 0f, 15f);
		OscHelper.offsetSkey(11, 1, 0f, 0f, 10f);
		OscHelper.offsetSkey(12, 1, 0f, 0f, 5f);
		drawGohanMode();
		if (battlePhase != ZB_RANKING)
		{
			makeDetailEsa(detailChara & 0xFF);
		}
		makeDetailStatus(status);
		float xr;
		// detailChara values of 256 or more carry bits above the fairy number and are drawn at the
		// centre with no shadow.
		if (detailChara < 256)
		{
			if (zukanData[detailChara][ZUKAD_LEVEL] > 0)
			{
				xr = (float)zukanData[detailChara][ZUKAD_POSX];
				// A raised fairy with no stored position is put at the centre, and the centre is
				// written back to ZUKAD_POSX.
				if (xr == 0f)
				{
					xr = (float)(zukanData[detailChara][ZUKAD_POSX] = CHARA_DET_CEN_X);
				}
			}
			else
			{
				xr = CHARA_DET_CEN_X;
			}
			ExGraph.drawZoomImage(matbox[MAB_KAGE], xr, calCharaKageY(false), 1457f, 0f, 0f, 256f, 256f, 138, 110f, 35f, macame, droZuka, 19);
			// A fairy that is not raised gets its face picture; its model is still built, at y
			// 2000, out of sight.
			if (ikuMode < 0)
			{
				makeFailedChara();
			}
		}
		else
		{
			xr = CHARA_DET_CEN_X;
		}
		coutBase = new Color[1][];
		GameMain.makeCoutAct(1, 16);
		// In battlePhase 32 the last argument packs slot 2 (the rate, up to 100) plus slot 3 (the level) times 1000. In every
		// other phase it is -1.
		metaChara(zukanObject, zo_sele, detailChara, zukanData[detailChara][ZUKAD_SKIN], xr, (ikuMode < 0) ? 2000f : 400f, 1360f, 0.8f, zukanData[detailChara][ZUKAD_COSTU], 0, -1, (battlePhase == ZB_RANKING) ? (zukanData[detailChara][ZUKAD_PARF] % 1000 + zukanData[detailChara][3] * 1000) : (-1));
		AW_DIST[ix] = 1f;
		zukanObject[6] = new GameObject("TAKONOSIN");
		setObjectPos(zukanObject[6], 320f, 360f, 905f);
		// Rows 8..10 and 23..25 are made children of the status board, droZuka[7], so they move
		// with it.
		setOyakoDroid(droZuka, 7, droZuka, 8);
		setOyakoDroid(droZuka, 7, droZuka, 9);
		setOyakoDroid(droZuka, 7, droZuka, 10);
		setOyakoDroid(droZuka, 7, droZuka, 23);
		setOyakoDroid(droZuka, 7, droZuka, 24);
		setOyakoDroid(droZuka, 7, droZuka, 25);
		if (battlePhase == ZB_RANKING)
		{
			ExGraph.makeFreeWindow(10, 150f, 880f + tray, 27f, 480f, 70f, 0, macame, NazuDroids, 0);
			ExGraph.drawText(rankingName + "の持っているレシピです", 390f, 898f + tray, 25f, DEFD_WIDTH, 2, 24f, 24f, 28f, DIMO_COLOR, macame, NazuDroids, 1);
		}
		else
		{
			drawMoneyIkusei();
		}
		if (!sw)
		{
			return;
		}
		// Start of the slide-in: the status board, key stand, top band and list board (and the
		// recipe board on the record page) are moved off their places, and keys 0..3 are offset by
		// 640; noTouch blocks touches meanwhile.
		zdexStep1 = 25;
		zdexPos2 = 640f;
		overObjectPos(droZuka[7], 2, 0f, GameSub.calVero(-4f, 1f, 20f) + 632f + tray, 0f);
		overObjectPos(droZuka[6], 2, 0f, GAMESC_SIZEY, 0f);
		overObjectPos(droZuka[12], 4, zdexPos2 + 7f, 0f, 0f);
		overObjectPos(droZuka[11], 2, 0f, 1000f, 0f);
		if (ikuScreen != 0)
		{
			overObjectPos(droZuka[18], 2, 0f, 1000f, 0f);
		}
		eneOff(NazuDroids, 6, 2);
		noTouch = true;
		OscHelper.offsetSkey(0, 4, 640f, 0f, 0f);
		OscHelper.offsetSkey(1, 4, 640f, 0f, 0f);
		OscHelper.offsetSkey(2, 4, 640f, 0f, 0f);
		OscHelper.offsetSkey(3, 4, 640f, 0f, 0f);
	}

	// きろく/おしゃれの切り替えと、インテリアの種類のキー
	private void changeKaguKey(int sc)
	{
		// The switch and nameplate keys exist only for a fairy being raised outside ranking mode;
		// the six decor keys also need the decor page (sc 0).
		bool on = ikuMode >= 0 && battlePhase != ZB_RANKING;
		if (on)
		{
			skeySetM(4, 49, (sc == 0) ? "きろく" : "おしゃれ", 24f, 28f, DIMO_COLOR, DIMO_COLOR);
			skeySetM(5, 49, "名札", 24f, 28f, DIMO_COLOR, DIMO_COLOR);
		}
		else
		{
			skeySet(4, 0);
			skeySet(5, 0);
		}
		for (int i = 0; i < 6; i++)
		{
			// Keys 7..11 get 61..65 and key 12 wraps back to 61 through i % 5.
			skeySet(7 + i, (on && sc == 0) ? (61 + i % 5) : 0);
		}
	}

	// 妖精のひとこと（おなか、眠り、カビ）
	private void drawCharaCome(bool sw)
	{
		// The old bubble and its text are always removed, so with sw false or no message the fairy
		// shows none.
		killDroid(droZuka, 22, 1);
		killDroid(droZuka, 34, 1);
		// Sleep and mould come before hunger; the hungry line appears only for an awake fairy
		// whose stomach is 0.
		string come = (ikuMode == 1) ? "すやすや……" : ((ikuMode == 2) ? "カビカビ……" : ((ikuMode == 0 && zukanData[detailChara][ZUKAD_ONAKA] == 0) ? "おなかすいた～" : null));
		if (!sw || come == null)
		{
			return;
		}
		ExGraph.makeFreeWindow(DBOX_FUKI_SQ, 220f, 300f, 1350f, 240f, 56f, 138, macame, droZuka, 22);
		ExGraph.drawText(come, 220f, 300f, 1349f, 10, 24f, 28f, DIMO_COLOR, macame, droZuka, 34);
	}

	// 状態板の上の行: レベルとハッピーポイント（育てていない妖精は番号と名前）
	private void drawCharaLevel(int status)
	{
		int[] z = zukanData[detailChara];
		// Completed fairies show level and happy points; others show their number and name, and
		// slot 10 is cleared.
		if (status >= ZENA_DONE)
		{
			ExGraph.drawText("Lv." + z[ZUKAD_LEVEL], -285f, -38f, -2f, 16448, 28f, 32f, DIMO_COLOR, droZuka[7], droZuka, 8);
			ExGraph.drawText("ハッピー", -160f, -34f, -2f, 16448, 22f, 26f, DIMO_COLOR, droZuka[7], droZuka, 9);
			ExGraph.drawText(z[ZUKAD_EXP] + " / " + z[ZUKAD_NEXP], 40f, -38f, -2f, 16450, 28f, 32f, DIMO_COLOR, droZuka[7], droZuka, 10);
		}
		else
		{
			ExGraph.drawText(getCharaNumber(detailChara), -285f, -38f, -2f, 16448, 28f, 32f, DIMO_COLOR, droZuka[7], droZuka, 8);
			ExGraph.drawText(checkName(detailChara), -130f, -38f, -2f, 16448, 28f, 32f, DIMO_COLOR, droZuka[7], droZuka, 9);
			killDroid(droZuka, 10, 1);
		}
	}

	// 状態板の下の行、プレゼント、覚えた姿
	private void makeDetailStatus(int status)
	{
		// Slots 20..21 (present) and 57..59 (form icons) are cleared first; with a status below
		// ZENA_DONE only the status word is drawn and slots 24..25 are cleared.
		int[] z = zukanData[detailChara];
		killDroid(droZuka, 20, 2);
		killDroid(droZuka, 57, 3);
		if (status < ZENA_DONE)
		{
			ExGraph.drawText((status >= ZENA_OPEN) ? "レシピを持っています" : ((status >= ZENA_CLOSE) ? "レシピをさがしています" : "まだ見つかっていません"), -285f, 4f, -2f, 16448, 24f, 28f, DIMO_COLOR, droZuka[7], droZuka, 23);
			killDroid(droZuka, 24, 2);
			return;
		}
		ExGraph.drawText("おなか " + z[ZUKAD_ONAKA] + "/" + z[ZUKAD_ONAKA + 1], -285f, 4f, -2f, 16448, 24f, 28f, (z[ZUKAD_ONAKA] == 0) ? 16711680 : DIMO_COLOR, droZuka[7], droZuka, 23);
		ExGraph.drawText("きげん " + z[ZUKAD_KIGEN] + "/" + z[ZUKAD_KIGEN + 1], -80f, 4f, -2f, 16448, 24f, 28f, DIMO_COLOR, droZuka[7], droZuka, 24);
		drawRank(detailChara, 240f, 0f, -2f, 48f, 56f, 16394, droZuka[7], droZuka, 25);
		if (battlePhase == ZB_RANKING)
		{
			return;
		}
		// The present icon is grey (0x606060) while the count is 0 and white otherwise.
		ExGraph.drawZoomImage(matbox[18], 500f, 540f, 1340f, 620f, 0f, 80f, 80f, 138, 72f, 72f, macame, droZuka, 20);
		setImageColor(droZuka[20].GetComponent<Renderer>().material, (z[ZUKAD_OKURI] > 0) ? 0xFFFFFF : 0x606060, 255);
		ExGraph.drawText(z[ZUKAD_OKURI].ToString(), 530f, 565f, 1339f, 10, 24f, 28f, 0xFFFFFF, macame, droZuka, 21);
		// Forms learned so far; touching one changes to it.
		for (int k = (z[ZUKAD_EVOLIM] > 0) ? z[ZUKAD_EVOLIM] : -1; k >= 0; k--)
		{
			// With ZUKAD_EVOLIM 2 three icons are drawn, for forms 0..2 at x 380, 456 and 532; a
			// value of 0 or less draws none, since k starts at -1.
			drawCharaIcon(detailChara, 0, k, 380f + k * 76f, 280f, 1340f, 64f, 64f, 138, macame, droZuka, 57 + k);
		}
	}

	// ごはんの出し入れ
	private void drawGohanMode()
	{
		// Food icons live in slots 26..31 and are shown only while zukanGohan is nonzero.
		eneActive(droZuka, 26, 6, zukanGohan != 0);
		if (battlePhase != ZB_RANKING && ikuMode >= 0)
		{
			// The key reads しまう while the food is out and ごはん while it is put away.
			skeySetM(6, 16461, (zukanGohan != 0) ? "しまう" : "ごはん", 16f, 24f, 24f, 8404992, 8404992);
		}
	}

	// ごはん: たこ（GU_BASE）から 6 種。持っていないものは出さない
	private void makeDetailEsa(int chr)
	{
		// Lays the icons out two per row, 70 apart: item i sits at x 50 + (i % 2) * 70, y 360 + (i
		// / 2) * 70. Example: i 3 gives x 120, y 430. Only a count of exactly 0 hides an icon.
		for (int i = 0; i < 6; i++)
		{
			if (GameMain.checkItemVolmZero(GU_BASE + i) == 0)
			{
				killDroid(droZuka, 26 + i, 1);
				continue;
			}
			GameMain.drawItemIcon(GU_BASE + i, 50f + i % 2 * 70f, 360f + i / 2 * 70f, 1330f, 64f, 64f, 138, macame, droZuka, 26 + i);
			// The favourite food is drawn brighter than the rest.
			setImageColor(droZuka[26 + i].GetComponent<Renderer>().material, (i == evodata[calEvoAdress(chr) + EVD_ESASEL]) ? 0xFFFFFF : 0xA0A0A0, 255);
		}
		drawGohanMode();
	}

	// 育てていない妖精は、顔絵（レシピがなければ影）だけを置く
	private void makeFailedChara()
	{
		int st = zukanData[detailChara][0];
		// Mode 1 draws the silhouette; the face is shown once the recipe is known, or in ranking
		// mode.
		drawCharaIcon(detailChara, (st >= ZENA_OPEN || battlePhase == ZB_RANKING) ? 0 : 1, 0, 220f, 380f, 1350f, 200f, 200f, 138, macame, droZuka, 32);
		if (battlePhase != ZB_RANKING)
		{
			ExGraph.drawText((st >= ZENA_OPEN) ? "まだ作っていない妖精です" : "レシピがまだありません", 220f, 510f, 1349f, 10, 24f, 28f, DIMO_COLOR, macame, droZuka, 60);
		}
	}

	// インテリアの候補（なし＋持っている物）。5 つ目は続きがあれば「▶」
	private void makeKaguList(bool sw)
	{
		int bas = (kaguCursor < 5) ? (KAGU_BASE + kaguCursor * 256) : ITEM_COSTU;
		int cur = zukanData[detailChara][ZUKAD_KAGU + kaguCursor];
		if (sw)
		{
			kaguTop = 0;
		}
		kaguVolm = 0;
		kaguList[kaguVolm++] = 0;
		for (int id = bas + 1; id < bas + 256; id++)
		{
			if (GameMain.checkItemVolmZero(id) != 0)
			{
				kaguList[kaguVolm++] = id;
			}
		}
		// kaguTop is also reset when the list shrank below it.
		if (kaguTop >= kaguVolm)
		{
			kaguTop = 0;
		}
		eneOff(droZuka, 18, 1);
		for (int i = 0; i < 5; i++)
		{
			int n = kaguTop + i;
			float x = 80f + i * 120f;
			killDroid(droZuka, 13 + i, 1);
			// The fifth cell becomes an arrow whenever entries remain past it. Example: 7 entries
			// from kaguTop 0 show entries 0..3, and the arrow takes the fifth cell since 7 > 5.
			if (i == 4 && kaguVolm > n + 1)
			{
				ExGraph.drawText("→", x, 770f + tray, 1289f, 10, 40f, 40f, DIMO_COLOR, droZuka[11], droZuka, 17);
			}
			else if (n < kaguVolm && kaguList[n] == 0)
			{
				ExGraph.drawText("なし", x, 770f + tray, 1289f, 10, 28f, 32f, DIMO_COLOR, droZuka[11], droZuka, 13 + i);
			}
			else if (n < kaguVolm && kaguCursor < 5)
			{
				GameMain.drawMiniKagu(kaguList[n], 1, x, 770f + tray, 1289f, 138, droZuka[11], droZuka, 13 + i);
			}
			else if (n < kaguVolm)
			{
				GameMain.drawItemIcon(kaguList[n], x, 770f + tray, 1289f, 90f, 90f, 138, droZuka[11], droZuka, 13 + i);
			}
			// The cursor never sits over the arrow cell, and stays hidden when the current item is
			// not among the visible cells.
			if (n < kaguVolm && kaguList[n] == cur && !(i == 4 && kaguVolm > n + 1))
			{
				overObjectPos(droZuka[18], 4, x, 0f, 0f);
				eneActive(droZuka, 18, 1, true);
			}
		}
	}

	// きろく画面: レシピ（持っていなければミッション）か成績
	private void makeRecipePanel(int status, bool sw)
	{
		int[] z = zukanData[detailChara];
		string[] ln;
		killDroid(droZuka, 35, 22);
		ExGraph.makeGameObject("RECIPE", -300f, -120f, -1f, ANC_SLAVE, droZuka[18], droZuka, 35);
		if (sw)
		{
			detailMode = 0;
		}
		if (detailMode != 0)
		{
			ln = new string[] { "つくった数: " + z[ZUKAD_COUNT], "最高の完成度: " + z[ZUKAD_PARF] + "%", "ハイスコア: " + z[ZUKAD_SCORE], "バトル: " + z[ZUKAD_BAT_WIN] + "勝 / " + z[ZUKAD_BAT_COU] + "戦", "ランク: " + getRankString(detailChara) };
		}
		else if (status >= ZENA_OPEN || battlePhase == ZB_RANKING)
		{
			GameMain.resetTGL();
			GameMain.addTGL(detailChara, 1);
			makeZukanUpRecipe(1);
			// The stored best time counts fixed updates and is turned into rounded seconds.
			// Example: 330 with a fixed step of 0.02 gives 6.6, plus 0.5 is 7.1, shown as 7
			// seconds.
			ln = new string[] { "焼き時間の目安: " + (int)(getBestFire(detailChara) * Time.fixedDeltaTime + .5f) + "秒" };
		}
		else
		{
			int adr = calEvoAdress(detailChara) + EVD_MISSION;
			ln = new string[4];
			// Lines past the last mission stay null and are skipped when drawing. Each check can
			// write to ZUKAD_MISVOL through checkMissionSub's default branch.
			for (int i = 0; i < 4 && evodata[adr + i * 3] != EMIS_END; i++)
			{
				ln[i] = (checkMissionSub(detailChara, 0, i, evodata[adr + i * 3], readShort(evodata, adr + i * 3 + 1)) ? "済" : "・") + getMissionText(evodata[adr + i * 3], readShort(evodata, adr + i * 3 + 1));
			}
		}
		for (int i = 0; i < ln.Length; i++)
		{
			if (ln[i] != null)
			{
				// A single recipe-page line goes to y 226, under the ingredient columns; every
				// other line is placed 40 apart from y 40.
				ExGraph.drawText(ln[i], 30f, ((detailMode == 0 && ln.Length == 1) ? 226f : (40f + i * 40f)), -1f, 16448, 24f, 28f, DIMO_COLOR, droZuka[35], droZuka, 36 + i);
			}
		}
		// Limited-time fairies also get the deadline, which drawKijitu places in slot 55.
		if ((z[ZUKAD_EVENT] & ZEVE_GENTEI) != 0)
		{
			drawKijitu(detailChara, 35);
		}
	}

	/// <summary>
	/// Words one mission from the same id and data that checkMissionSub judges, splitting dt into
	/// high and low bytes the same way. Ids below ZUKAN_VOLM name a fairy to make dt times; any
	/// other unmatched id shows "？？？".
	/// </summary>
	private string getMissionText(int mi, int dt)
	{
		switch (mi)
		{
		case 205:
			return "すべての妖精の完成度を" + dt + "%に";
		case 206:
			return "すべての妖精をLv." + dt + "に";
		case 207:
			return "スコア" + dt + "以上で作る";
		case 208:
			return "宝のカケラを" + ((dt >> 8) & 0xFF) + "個集める";
		case 215:
			return checkName(dt & 0xFF) + "の完成度を" + ((dt >> 8) & 0xFF) + "%に";
		case 216:
			return checkName(dt & 0xFF) + "をLv." + ((dt >> 8) & 0xFF) + "に";
		case 225:
			return GameMain.getItemName(280 + (dt >> 8)) + "を手に入れる";
		case 220:
		case 221:
		case 250:
			return "この妖精とのバトルに勝つ";
		default:
			return (mi < ZUKAN_VOLM) ? (checkName(mi) + "を" + dt + "回作る") : "？？？";
		}
	}

	// チュートリアルの cur: インテリアの種類 n を選ぶ
	public void matchCursor(int n, bool sw)
	{
		// The list is rebuilt only when sw is true and the decor page is showing.
		kaguCursor = n;
		if (sw && ikuScreen == 0)
		{
			makeKaguList(true);
		}
	}

	// インテリア: 0 床、1 壁、2 窓、3,4 置物。matbox[20] の 128 角、行が種類
	private void drawHeyaKagu(int kind)
	{
		// kind -1 draws all five kinds; 0..4 draws just that one.
		for (int k = (kind < 0) ? 0 : kind; k < ((kind < 0) ? 5 : (kind + 1)); k++)
		{
			int id = zukanData[detailChara][ZUKAD_KAGU + k];
			// Source cell: column id & 7 and row k, each 128 square, so ids 8 apart share a
			// picture. Example: kind 1 with id 3 takes (384, 128) and is drawn at (320, 330) as
			// 640 by 560. Each kind sits 4 nearer than the one before it.
			ExGraph.drawZoomImage(matbox[20], TBL_HEYA_KAGU[k * 4], TBL_HEYA_KAGU[k * 4 + 1], 1495 - k * 4, (id & 7) * 128, k * 128, 128f, 128f, 138, TBL_HEYA_KAGU[k * 4 + 2], TBL_HEYA_KAGU[k * 4 + 3], droidOya, droZuka, 1 + k);
		}
	}

	/// <summary>
	/// Four values per decor kind: x, y, width and height on screen.
	/// </summary>
	private float[] TBL_HEYA_KAGU = new float[] {
		320f, 760f, 640f, 300f, 320f, 330f, 640f, 560f, 470f, 250f, 200f, 160f, 110f, 560f, 160f, 160f, 530f, 560f, 160f, 160f
	};

	private void drawMoneyIkusei()
	{
		// Gold is kept in recordData in a form that decoInt turns into the shown amount.
		ExGraph.drawText(decoInt(recordData[REC_GOLD]) + "G", 620f, 70f, 1290f, 9, 28f, 32f, 16777215, macame, droZuka, 33);
	}

	/// <summary>
	/// Rebuilds the fairy at the current place of actor ikuCharaAct with its skin and costume. Both
	/// counters of the main actor are set to 80, so the model is made at 80 percent of AW_DIST. It
	/// goes to z 1360 while the shadow droid is active and 860 otherwise.
	/// </summary>
	private void coroRemake(int ani)
	{
		killDroid(zukanObject, 0, 6);
		coutBase = new Color[1][];
		GameMain.makeCoutAct(1, 0);
		AW_COUNT2[ikuMainAct] = (AW_COUNT1[ikuMainAct] = 80);
		metaChara(zukanObject, zo_sele, detailChara, zukanData[detailChara][ZUKAD_SKIN], ActorPosX[ikuCharaAct], ActorPosY[ikuCharaAct], droZuka[19].activeSelf ? 1360f : 860f, AW_DIST[ikuMainAct] * (float)AW_COUNT1[ikuMainAct] / 100f, zukanData[detailChara][ZUKAD_COSTU], 0, ani, -1);
		defAnime = ani;
	}

	/// <summary>
	/// Builds the model for form rev: sele is rev * 2, so the size grows by 30 per form. With sw
	/// false the model goes to y 2000, out of sight, wears no costume and defAnime is kept.
	/// </summary>
	private void coroStepMake(int rev, int ani, bool sw)
	{
		coutBase = new Color[1][];
		GameMain.makeCoutAct(1, 0);
		metaChara(zukanObject, rev * 2, detailChara, rev, ActorPosX[ikuCharaAct], sw ? ActorPosY[ikuCharaAct] : 2000f, droZuka[19].activeSelf ? 1360f : 860f, 0.8f, sw ? zukanData[detailChara][ZUKAD_COSTU] : 0, 0, ani, -1);
		if (sw)
		{
			defAnime = ani;
		}
	}

	// 妖精を組み立てる: ob[0] 親、1 体、2 衣装、4 レベルと完成度（inf が 0 以上のとき）。
	// coutBase[0] に体・目・衣装の色を置く。ani は妖精アクトが最初に取る動き
	public void metaChara(GameObject[] ob, int sele, int chr, int skin, float x, float y, float z, float sz, int cos, int dir, int ani, int inf)
	{
		// Each channel of the masked sum is at most 0xBF, so adding 0x404040 keeps every channel
		// between 0x40 and 0xFF with no carry into the next; the eye colour is the complement of
		// the body colour.
		int col = 0x404040 + ((calSerNumber(chr, true) * 0x2F1B37 + skin * 0x203040) & 0xBFBFBF);
		coutBase[0] = new Color[] { makeColor(col, 255), makeColor(0xFFFFFF - col, 255), makeColor((cos * 0x1F3D5B) & 0xFFFFFF, (cos >= ITEM_COSTU) ? 255 : 0) };
		ob[0] = new GameObject("CORO");
		setObjectPos(ob[0], x, y, z);
		// The size is sz * (200 + (sele >> 1) * 30); sz 0.8 and sele 4 give 208. An odd sele or a
		// nonzero dir turns the model around.
		ExGraph.makeDirectGOB(ob, 1, "prefab/metafab", ob[0], 0f, 0f, 0f, ANC_SLAVE, sz * (200f + (sele >> 1) * 30f), Quaternion.Euler(0f, ((sele & 1) != 0 || dir != 0) ? 180f : 0f, 0f));
		setImageColor(ob[1].GetComponent<Renderer>().material, col, 255);
		// Only an id at or past ITEM_COSTU is a costume; below that the colour slot keeps alpha 0
		// and no costume child is made.
		if (cos >= ITEM_COSTU)
		{
			ExGraph.makeDirectGOB(ob, 2, "prefab/metafab", ob[0], 0f, -70f * sz, -2f, ANC_SLAVE, sz * 120f, quazero);
			setImageColor(ob[2].GetComponent<Renderer>().material, (cos * 0x1F3D5B) & 0xFFFFFF, 255);
		}
		if (inf >= 0)
		{
			ExGraph.drawText("Lv." + inf / 1000 + "  " + inf % 1000 + "%", 0f, 150f * sz, -4f, 16394, 24f, 28f, 16777215, ob[0], ob, 4);
		}
		// The animation is handed to the actor only when ikuCharaAct is above 0; its counter is
		// then set to 60.
		if (ani >= 0 && ikuCharaAct > 0)
		{
			AW_TYPENO[ikuCharaAct] = ani;
			AW_COUNT2[ikuCharaAct] = 60;
		}
	}

	private float calCharaKageY(bool sw)
	{
		// The shadow height is fixed; sw has no effect.
		return 477f;
	}

	/// <summary>
	/// Places the room keys for the slide animations. With sw above 0, keys 0..3 are offset by a
	/// quarter of zdexPos3 and the side keys by shares of it, along with the decor keys by zdexPos1
	/// (7..9) and zdexPos2 (10..12). Otherwise only the decor keys move, by smaller shares, and
	/// they are also scaled.
	/// </summary>
	private void moveRoomButton(int sw)
	{
		if (sw > 0)
		{
			OscHelper.offsetSkey(0, 2, 0f, zdexPos3 / 4f, 0f);
			OscHelper.offsetSkey(1, 2, 0f, zdexPos3 / 4f, 0f);
			OscHelper.offsetSkey(2, 2, 0f, zdexPos3 / 4f, 0f);
			OscHelper.offsetSkey(3, 2, 0f, zdexPos3 / 4f, 0f);
			OscHelper.offsetSkey(6, 4, -96f * zdexPos3 / 640f, 0f, 0f);
			OscHelper.offsetSkey(13, 4, 290f * zdexPos3 / 640f, 0f, 0f);
			OscHelper.offsetSkey(4, 4, 50f * zdexPos3 / 640f, 0f, 0f);
			OscHelper.offsetSkey(5, 4, -50f * zdexPos3 / 640f, 0f, 0f);
			OscHelper.offsetSkey(7, 4, -180f * zdexPos1 / 640f, 0f, 0f);
			OscHelper.offsetSkey(8, 4, -280f * zdexPos1 / 640f, 0f, 0f);
			OscHelper.offsetSkey(9, 4, -380f * zdexPos1 / 640f, 0f, 0f);
			OscHelper.offsetSkey(10, 4, 574f * zdexPos2 / 640f, 0f, 0f);
			OscHelper.offsetSkey(11, 4, 474f * zdexPos2 / 640f, 0f, 0f);
			OscHelper.offsetSkey(12, 4, 374f * zdexPos2 / 640f, 0f, 0f);
			return;
		}
		OscHelper.offsetSkey(7, 4, -84f * zdexPos1 / 640f, 0f, 0f);
		OscHelper.offsetSkey(8, 4, -184f * zdexPos1 / 640f, 0f, 0f);
		OscHelper.offsetSkey(9, 4, -284f * zdexPos1 / 640f, 0f, 0f);
		OscHelper.offsetSkey(10, 4, 284f * zdexPos2 / 640f, 0f, 0f);
		OscHelper.offsetSkey(11, 4, 184f * zdexPos2 / 640f, 0f, 0f);
		OscHelper.offsetSkey(12, 4, 84f * zdexPos2 / 640f, 0f, 0f);
		// The scale falls from 1 at position 0 to 0.75 at 160 and stays 0.75 beyond, so the two
		// branches meet at 160.
		if (zdexPos1 < 160f)
		{
			mesvec3.x = (mesvec3.y = 1f - zdexPos1 / 640f);
		}
		else
		{
			mesvec3.x = (mesvec3.y = 0.75f);
		}
		mesvec3.z = 1f;
		// Only keys with a nonzero softData entry are scaled; key 7 + n owns sob[28 + n * 4].
		if (softData[7] != 0)
		{
			sob[28].transform.localScale = mesvec3;
		}
		if (softData[8] != 0)
		{
			sob[32].transform.localScale = mesvec3;
		}
		if (softData[9] != 0)
		{
			sob[36].transform.localScale = mesvec3;
		}
		if (zdexPos2 < 160f)
		{
			mesvec3.x = (mesvec3.y = 1f - zdexPos2 / 640f);
		}
		else
		{
			mesvec3.x = (mesvec3.y = 0.75f);
		}
		mesvec3.z = 1f;
		if (softData[10] != 0)
		{
			sob[40].transform.localScale = mesvec3;
		}
		if (softData[11] != 0)
		{
			sob[44].transform.localScale = mesvec3;
		}
		if (softData[12] != 0)
		{
			sob[48].transform.localScale = mesvec3;
		}
	}

	/// <summary>
	/// Draws a fairy's face from the face sheets. TBL_2DCHARA_CONV gives the column in the low four
	/// bits and the row in the next four; rows 10 and up move to the second sheet. The sheet is
	/// matbox[(10 for faces, 16 for mode 1 silhouettes) + lv * 2 + second]. Example: serial 20 maps
	/// to 22, row 1 column 6, so mode 0 with lv 1 reads matbox[12] at (600, 100).
	/// </summary>
	public void drawCharaIcon(int dt, int mode, int lv, float x, float y, float z, float w, float h, int anc, GameObject oya, GameObject[] droray, int st)
	{
		int conv = TBL_2DCHARA_CONV[calSerNumber(dt, true)];
		// Silhouettes always use the first form; lv below 0 takes the fairy's current skin.
		if (mode == 1)
		{
			lv = 0;
		}
		else if (lv < 0)
		{
			lv = zukanData[dt][ZUKAD_SKIN];
		}
		int col = conv & 0xF;
		int row = (conv >> 4) & 0xF;
		if (row < 10)
		{
			conv = 0;
		}
		else
		{
			conv = 1;
			row -= 10;
		}
		ExGraph.drawZoomImage(matbox[((mode == 0) ? 10 : 16) + lv * 2 + conv], x, y, z, col * 100, row * 100, 100f, 100f, anc, w, h, oya, droray, st);
	}

	public int getRank(int chr)
	{
		// Ranks are stored offset by 10 in rankdata; fixGrowData must have run first.
		return rankdata[Character.calSerNumber(chr, true)] - 10;
	}

	public string getRankString(int chr)
	{
		return GameSub.STB_RANK[rankdata[Character.calSerNumber(chr, true)] - 10];
	}

	public void drawRank(int dt, float x, float y, float z, float w, float h, int anc, GameObject oya, GameObject[] droray, int st)
	{
		int rank = getRank(dt);
		// Rotates the rank by four, so rank 1 takes the first picture and rank 0 the fifth.
		// Example: rank 0 gives 4, read at x 948.
		rank = (rank + 4) % 5;
		ExGraph.drawZoomImage(matbox[18], x, y, z, rank * 62 + 700, 0f, 60f, 70f, anc, w, h, oya, droray, st);
	}

	public int calSerNumber(int chr, bool sw)
	{
		// Only the low eight bits name the slot; with sw true a guest slot is replaced by the kind
		// it holds.
		chr &= 0xFF;
		// The guest slots hold another player's fairy; its kind is in slot 1.
		if (sw && chr >= ZUKAN_GUEST)
		{
			return zukanData[chr][1];
		}
		return chr;
	}

	public int calEvoAdress(int chr)
	{
		return calSerNumber(chr, true) * SIZEOF_EVODATA;
	}

	// parout の 1 件は 45 個の short: 0..19 次のレベルまでのハッピーポイント、20..23 おなか、24..27 きげん、
	// 28..31 プレゼント、32..35 強さ（どれも 1..99 に等間隔の点）、36,37 進化形・超進化形を覚えるレベル、
	// 38 バトル HP、39 ランク、40 育ちきったレベル、41 ハッピーポイントの倍率（%）
	public int calGrowAdress(int chr)
	{
		// growdata holds shorts, so the record stride is half the byte size of an evo record.
		return calSerNumber(chr, true) * (SIZEOF_EVODATA / 2);
	}

	public void fixGrowData(byte[] dat)
	{
		// Converts the byte table into shorts through readShort, then copies short 39 of each
		// record, the rank, into rankdata.
		growdata = new short[dat.Length / 2];
		for (int i = 0; i < growdata.Length; i++)
		{
			growdata[i] = (short)readShort(dat, i * 2);
		}
		rankdata = new byte[growdata.Length / (SIZEOF_EVODATA / 2)];
		for (int i = 0; i < rankdata.Length; i++)
		{
			rankdata[i] = (byte)growdata[i * (SIZEOF_EVODATA / 2) + 39];
		}
	}

	public void fixEvoData()
	{
		// The records end with the limited-time block (type 2), preceded by the mission block (type 1).
		genStart = Math.Min(evoAll, ZUKAN_VOLM);
		// Walks back over the trailing type 2 records, then over the type 1 records before them.
		// Example: 100 records whose last 5 are type 2 and the 10 before those type 1 give
		// genStart 95 and tokuStart 85.
		while (genStart > 0 && evodata[(genStart - 1) * SIZEOF_EVODATA + EVD_TYPE] == 2)
		{
			genStart--;
		}
		tokuStart = genStart;
		while (tokuStart > 0 && evodata[(tokuStart - 1) * SIZEOF_EVODATA + EVD_TYPE] == 1)
		{
			tokuStart--;
		}
	}

	// vol points spread evenly over levels 1..99, read linearly at lv.
	private int growVal(int adr, int vol, int lv)
	{
		// The level is clamped to 1..99 and scaled by the point spacing. Example: vol 4 at level
		// 50 gives f 147, index 1 and remainder 49, halfway between points 1 and 2; level 99 gives
		// index 3, the last point as it stands.
		int f = (Math.Max(1, Math.Min(99, lv)) - 1) * (vol - 1);
		int v = growdata[adr + f / 98];
		return (f / 98 < vol - 1) ? (v + (growdata[adr + f / 98 + 1] - v) * (f % 98) / 98) : v;
	}

	/// <summary>
	/// Sets the level-dependent values of fairy chr from the grow record of kind src. The current
	/// values at ZUKAD_ONAKA through ZUKAD_OKURI, stepping by 4, are clamped to their new maximums,
	/// and with sw true the skin drops to the highest form the level allows.
	/// </summary>
	public void growSet(int chr, int src, int lv, bool sw)
	{
		int adr = calGrowAdress(src);
		int[] z = zukanData[chr];
		z[ZUKAD_NEXP] = growVal(adr, 20, lv);
		z[ZUKAD_ONAKA + 1] = growVal(adr + 20, 4, lv);
		z[ZUKAD_KIGEN + 1] = growVal(adr + 24, 4, lv);
		z[ZUKAD_OKURI + 1] = growVal(adr + 28, 4, lv);
		z[ZUKAD_STAMINA] = growVal(adr + 32, 4, lv);
		for (int i = ZUKAD_ONAKA; i <= ZUKAD_OKURI; i += 4)
		{
			z[i] = Math.Min(z[i], z[i + 1]);
		}
		// A form the level has not reached is taken back.
		if (sw)
		{
			z[ZUKAD_SKIN] = Math.Min(z[ZUKAD_SKIN], limitEvo(src, lv, 2));
		}
	}

	public int limitEvo(int chr, int lv, int max)
	{
		// Shorts 36 and 37 of the grow record are the learn levels; a value of 0 or less ends the
		// count. Example: learn levels 15 and 40 at level 20 give 1.
		int adr = calGrowAdress(chr) + 36;
		int n = 0;
		while (n < max && growdata[adr + n] > 0 && lv >= growdata[adr + n])
		{
			n++;
		}
		return n;
	}

	public bool checkNewTaco(int id)
	{
		return id >= GU_TAKOR && id <= GU_TAKORE;
	}

	public int needNewTaco(int chr)
	{
		int adr = calEvoAdress(chr) + EVD_GU + 1;
		// -1 means no legendary octopus is needed.
		int need = -1;
		// One legendary octopus gives its item id, two give 0xFF03.
		for (int i = 0; i < 4 && evodata[adr + i] < 128; i++)
		{
			if (checkNewTaco(evodata[adr + i] + GU_BASE))
			{
				need = (need < 0) ? (evodata[adr + i] + GU_BASE) : 0xFF03;
			}
		}
		return need;
	}

	// 0x400 in ZUKAD_EVENT marks a recipe the player has learned.
	public bool checkRecipeBit(int chr)
	{
		// A fairy whose status is ZENA_OPEN or higher counts as learned even without the bit.
		return (zukanData[chr][ZUKAD_EVENT] & 0x400) != 0 || zukanData[chr][0] >= ZENA_OPEN;
	}

	public void setRecipeBit(int chr)
	{
		zukanData[chr][ZUKAD_EVENT] |= 0x400;
		// The status is only raised, never lowered, and the new mark is set only when it was
		// raised.
		if (zukanData[chr][0] < ZENA_OPEN)
		{
			zukanData[chr][0] = ZENA_OPEN;
			zukanData[chr][ZUKAD_EVENT] |= ZEVE_NEW;
		}
	}

	public bool checkRecipeVolm(int st, int vol)
	{
		// True when at least vol fairies have a status of st or higher; the loop stops once vol is
		// reached, and a vol of 0 or less is true at once.
		for (int i = 0; i < ZUKAN_VOLM && vol > 0; i++)
		{
			if (zukanData[i][0] >= st)
			{
				vol--;
			}
		}
		return vol <= 0;
	}

	public string getCharaText(int chr, int kind)
	{
		int s = calSerNumber(chr, true);
		// Any nonzero kind returns the bake hint instead of the name.
		if (kind != 0)
		{
			return STB_YAKE_HINT[evodata[calEvoAdress(chr) + EVD_HINT_BAKE]];
		}
		int n = 0;
		// Counts earlier serial numbers with the same voice to choose the prefix. Example: serials
		// 1 and 80 both use voice 0, so 1 is ネココロ and 80 is ネオネココロ.
		for (int i = 0; i < s; i++)
		{
			if (TBL_VOICE[i] == TBL_VOICE[s])
			{
				n++;
			}
		}
		return STB_CHARA_PRE[n % STB_CHARA_PRE.Length] + STB_CHARA_NAME[TBL_VOICE[s]];
	}

	public string getCharaName(int chr)
	{
		string nm = GameSub.loadName(zukanData[chr & 0xFF], ZUKAD_MYNAME, CORONAME_AREA);
		// A name the player stored wins over the generated one.
		return (nm.Length > 0) ? nm : getCharaText(chr, 0);
	}

	public string getCharaNumber(int chr)
	{
		// The number counts from 1 with three digits: slot 0 gives No.001.
		return "No." + ((chr & 0xFF) + 1).ToString("000");
	}

	private string checkName(int chr)
	{
		return (zukanData[chr][0] >= ZENA_OPEN) ? getCharaName(chr) : "？？？";
	}

	public void loadCharaVoice(int chr)
	{
		// The three voice clips go to the first added sound slots, 34 to 36.
		cutGameSound(false);
		for (int i = 0; i < 3; i++)
		{
			// Each voice owns three clips starting at ADD_SOUND + 8 + voice * 3.
			filoSet(ADD_SOUND + TBL_VOICE[calSerNumber(chr, true)] * 3 + 8 + i);
		}
	}

	public void checkKaguUse()
	{
		// A furniture item placed in more rooms than are held goes back to none in the later rooms.
		for (int k = ZUKAD_KAGU; k <= ZUKAD_COSTU; k++)
		{
			// Rooms are checked in slot order, so the earlier rooms keep the item. Example:
			// holding 2 of an item placed in rooms 3, 7 and 9 clears it in room 9. A negative held
			// count is left alone.
			for (int i = 0; i < ZUKAN_VOLM; i++)
			{
				int id = zukanData[i][k];
				if (id == 0)
				{
					continue;
				}
				int n = 0;
				for (int j = 0; j <= i; j++)
				{
					n += (zukanData[j][k] == id) ? 1 : 0;
				}
				int have = GameMain.checkItemVolmZero(id);
				if (have >= 0 && n > have)
				{
					zukanData[i][k] = 0;
				}
			}
		}
	}

	public void setZukanTime()
	{
		timeBox[L_TIME_ZUKAN] = DateTime.Now.Ticks;
	}

	public void renewAllChara()
	{
		int now = GameSub.getNowMin();
		// old is the minute the stored time stood for, so now - old is the whole minutes elapsed;
		// the stored time is renewed before any other work.
		int old = now - (int)((DateTime.Now.Ticks - timeBox[L_TIME_ZUKAN]) / TimeSpan.TicksPerMinute);
		setZukanTime();
		// Less than a whole minute, or a clock set back, changes nothing.
		if (old >= now)
		{
			return;
		}
		for (int i = 0; i < ZUKAN_VOLM; i++)
		{
			int[] z = zukanData[i];
			if (z[0] != ZENA_DONE)
			{
				continue;
			}
			// EVD_TIME: minutes per point of hunger, of mood and of present, then hours before mould.
			int adr = calEvoAdress(i) + EVD_TIME;
			// While ZUKAD_KIKAN lies in the future, hunger and mood are held full.
			if (z[ZUKAD_KIKAN] > now)
			{
				z[ZUKAD_ONAKA] = z[ZUKAD_ONAKA + 1];
				z[ZUKAD_KIGEN] = z[ZUKAD_KIGEN + 1];
			}
			else
			{
				// Points drop once for each period boundary crossed, not per elapsed span.
				// Example: 30 minutes per point, old 95 and now 130 cross one boundary (130/30 -
				// 95/30 = 4 - 3), so one point goes.
				z[ZUKAD_ONAKA] = Math.Max(0, z[ZUKAD_ONAKA] - (now / readShort(evodata, adr) - old / readShort(evodata, adr)));
				z[ZUKAD_KIGEN] = Math.Max(0, z[ZUKAD_KIGEN] - (now / readShort(evodata, adr + 2) - old / readShort(evodata, adr + 2)));
			}
			if (z[ZUKAD_ONAKA] > 0)
			{
				// Each present period crossed adds 4 units, one whole present in chargeOkuri; a
				// fed fairy also clears the hunger clock.
				chargeOkuri(i, (now / readShort(evodata, adr + 4) - old / readShort(evodata, adr + 4)) * 4, false);
				z[ZUKAD_LTIME] = 0;
			}
			else if (z[ZUKAD_LTIME] == 0)
			{
				// The first pass with an empty stomach records the minute; once the mould time in
				// hours has passed at zero, the fairy's status becomes ZENA_OUT and it is marked
				// dead.
				z[ZUKAD_LTIME] = now;
			}
			else if (now - z[ZUKAD_LTIME] > readShort(evodata, adr + 6) * 60)
			{
				z[0] = ZENA_OUT;
				z[ZUKAD_EVENT] |= ZEVE_DEAD;
			}
			// Every 12 hours one fairy that is not waiting for a battle may be challenged.
			if ((now / 720 - old / 720) > 0 && (z[ZUKAD_EVENT] & ZEVE_BATTLE) == 0 && z[ZUKAD_ABAT_WAIT] <= now && makeRandomInt(8) == 0)
			{
				z[ZUKAD_EVENT] |= ZEVE_BATTLE | ZEVE_NEWBAT;
				z[ZUKAD_BAT_CHR] = TBL_BAT_TALE[makeRandomInt(TBL_BAT_TALE.Length)];
				z[ZUKAD_BAT_BSEL] = makeRandomInt(3);
				z[ZUKAD_BAT_ENE] = makeRandomInt(Math.Max(1, tokuStart));
				z[ZUKAD_BAT_DAY] = 12 + makeRandomInt(60);
				z[ZUKAD_BAT_SER] = makeRandomInt(5);
				z[ZUKAD_BAT_RES] = GU_BASE + 1 + makeRandomInt(GUS_TAKOR - 1);
				z[ZUKAD_BAT_PARF] = 50 + makeRandomInt(51);
			}
		}
		// Limited missions are then opened or closed for every fairy, with no message.
		checkSikomiGem(-1, 0);
	}

	// Presents fill by 4 units each; ZUKAD_OKURI holds the count, +1 the most, +2 the part so far.
	public void chargeOkuri(int chr, int vol, bool sw)
	{
		int[] z = zukanData[chr];
		// A full stock takes nothing, not even the partial units.
		if (z[ZUKAD_OKURI] >= z[ZUKAD_OKURI + 1])
		{
			return;
		}
		z[ZUKAD_OKURI + 2] += vol;
		// Example: count 2 of 5 with 3 units so far and vol 6 makes 9 units, count 4 and 1 unit
		// left.
		z[ZUKAD_OKURI] = Math.Min(z[ZUKAD_OKURI + 1], z[ZUKAD_OKURI] + z[ZUKAD_OKURI + 2] / 4);
		z[ZUKAD_OKURI + 2] %= 4;
		if (sw)
		{
			ikuParam = true;
			playSE(SE_KIRA, 1);
		}
	}

	// Empties the stomach of the fairy on screen, so that feeding can be shown.
	public void chargeSpaceGauge(bool sw)
	{
		zukanData[detailChara][ZUKAD_ONAKA] = 0;
		// sw true asks for the status redraw through ikuParam.
		if (sw)
		{
			ikuParam = true;
		}
	}

	// dat: 0 fairy number (from 1), 1 present item, 2..3 its least and most count, 4 its rate (%).
	public void setGenMis(int no, int[] dat, string st, string en)
	{
		// Slot numbers outside 0..GENTEI_MI_SIZE-1 are ignored.
		if (no < 0 || no >= GENTEI_MI_SIZE)
		{
			return;
		}
		genMis[no] = dat[0] - 1;
		genGemTimeS[no] = genMisTimeS[no] = GameSub.convTime(st, 0);
		genGemTimeE[no] = genMisTimeE[no] = GameSub.convTime(en, 0);
		// The end minute, counted from the code's base date and floored at 0, is packed into the
		// same layout drawKijitu unpacks.
		DateTime d = new DateTime(2000, 1, 1).AddMinutes(Math.Max(0, genMisTimeE[no]));
		genMisDDE[no] = (d.Year - 2000) | (d.Month << 7) | (d.Day << 11) | (d.Hour << 16) | (d.Minute << 21);
		genGem[no] = dat[1];
		genGemLow[no] = dat[2];
		// The most is never below the least.
		genGemMax[no] = Math.Max(dat[2], dat[3]);
		genGemRate[no] = dat[4];
		// The counts grow to cover the highest slot set and never shrink.
		genMisVolm = genGemVolm = Math.Max(genMisVolm, no + 1);
	}

	public bool checkGenteiOK()
	{
		int now = GameSub.getNowMin();
		for (int i = 0; i < genMisVolm; i++)
		{
			// A window includes its start minute and ends before its end minute.
			if (genMisTimeS[i] <= now && now < genMisTimeE[i])
			{
				return true;
			}
		}
		return false;
	}

	// Opens the limited missions now running (chr -1 for all) and closes the ended ones; mes 1 tells the player.
	public void checkSikomiGem(int chr, int mes)
	{
		int now = GameSub.getNowMin();
		int tm = -1;
		for (int i = 0; i < genMisVolm; i++)
		{
			int c = genMis[i];
			// Skips slots with no valid fairy, other fairies when chr is given, windows not
			// running now and fairies whose recipe is already known.
			if (c < 0 || c >= ZUKAN_VOLM || (chr >= 0 && c != chr) || now < genMisTimeS[i] || now >= genMisTimeE[i] || zukanData[c][0] >= ZENA_OPEN)
			{
				continue;
			}
			// The first opening raises the status to at least ZENA_HINT, clears the four mission
			// counters and appends the fairy to the table in recordData when room remains; the
			// deadline below is refreshed on every call.
			if ((zukanData[c][ZUKAD_EVENT] & ZEVE_GENTEI) == 0)
			{
				zukanData[c][ZUKAD_EVENT] |= ZEVE_GENTEI;
				zukanData[c][0] = Math.Max(zukanData[c][0], ZENA_HINT);
				fillArray(zukanData[c], ZUKAD_MISVOL, 4, 0);
				// The table may hold at most REC_GENTEI - REC_GENTABLE entries.
				if (recordData[REC_GENTEI] < REC_GENTEI - REC_GENTABLE)
				{
					recordData[REC_GENTABLE + recordData[REC_GENTEI]++] = c;
				}
				tm = TUME_GENTEI_ON;
			}
			zukanData[c][ZUKAD_MISTIME] = genMisTimeE[i];
			zukanData[c][ZUKAD_MISDD] = genMisDDE[i];
		}
		// Walks the table backwards so that removing an entry does not skip the next one.
		for (int i = recordData[REC_GENTEI] - 1; i >= 0; i--)
		{
			int c = recordData[REC_GENTABLE + i];
			if ((chr >= 0 && c != chr) || now <= zukanData[c][ZUKAD_MISTIME] || (zukanData[c][ZUKAD_EVENT] & ZEVE_GENTEI) == 0)
			{
				continue;
			}
			// A recipe won in time stays in the table.
			zukanData[c][ZUKAD_EVENT] &= ~ZEVE_GENTEI;
			if (zukanData[c][0] >= ZENA_OPEN)
			{
				continue;
			}
			zukanData[c][0] = ZENA_OFF;
			tm = TUME_GENTEI_OFF;
			// Removes entry i by shifting the later ones down one place. Example: count 3 with i 0
			// drops the count to 2 and moves entries 1 and 2 to 0 and 1.
			Array.Copy(recordData, REC_GENTABLE + i + 1, recordData, REC_GENTABLE + i, --recordData[REC_GENTEI] - i);
		}
		// When both an opening and a closing happened, the last one seen chooses the message.
		if (mes != 0 && tm >= 0)
		{
			TutorialFix.setTutoMesOther(null, tm, -1, 0f, RE_TUMY + tray, 0);
		}
	}
}
