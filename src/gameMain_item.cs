using System;
using UnityEngine;

// 持ち物、GOLD、GOLD の記録、必要な具材の一覧、アイコン
// 持ち物は id の小さい順に recordData[1024+i] = encoInt(id), recordData[2560+i] = encoCS(数)
// （-1 は無限）で、REC_ITEM_ALL 件。REC_FURI_ST は id 512 未満、REC_ZAKKA_ST は 768 未満の件数。
public partial class gameMain : GameContext
{
	private const int ITEM_STACK = 999;

	// Position of the item in the list, or -1.
	private int itemPos(int id)
	{
		for (int i = 0; i < recordData[REC_ITEM_ALL]; i++)
		{
			if (decoInt(recordData[REC_GUZAI + i]) == id)
				return i;
		}
		return -1;
	}

	// The recordData index of the item's count, or -1 when it is not held.
	public int searchItem(int id)
	{
		int i = itemPos(id);
		return i < 0 ? -1 : REC_GUZAIVOL + i;
	}

	// The count held: 0 when none, -1 when without limit.
	public int checkItemVolmZero(int id)
	{
		int i = itemPos(id);
		return i < 0 ? 0 : decoCS(recordData[REC_GUZAIVOL + i]);
	}

	public bool checkMugenItem(int id)
	{
		return checkItemVolmZero(id) < 0;
	}

	// Free places in the storage: REC_ITEM_MAX less the items that are counted.
	public int checkCatSpace()
	{
		int n = 0;

		for (int i = 0; i < recordData[REC_ITEM_ALL]; i++)
		{
			if (decoCS(recordData[REC_GUZAIVOL + i]) >= 0)
				n++;
		}
		return selMax(recordData[REC_ITEM_MAX] - n, 0);
	}

	// How many more of the item can be taken.
	public int checkHaveSpace(int id)
	{
		if (id < GU_BASE || (id & 0xFF00) == ITEM_RECIPE)
			return id == ITEM_SOUKO ? (SOUKO_MAX - recordData[REC_ITEM_MAX]) / ADD_SOUKO : 1;
		int v = checkItemVolmZero(id);
		if (v < 0)
			return ITEM_STACK;
		if (v == 0 && checkCatSpace() == 0)
			return 0;
		return ITEM_STACK - v;
	}

	//**********************************************
	// 持ち物を得る。id 256 未満は ITEM_HAPOI（ハッピー）、ITEM_SOUKO（倉庫を広げる）、
	// ITEM_GOLD_OFFSET から 8 つの GOLD（課金）。レシピは図鑑を開く
	//**********************************************
	public void getItem(int id, int vol)
	{
		int i, n;

		if (id < GU_BASE)
		{
			if (id == ITEM_HAPOI)
				recordData[REC_KHAPPY] = encoInt(decoInt(recordData[REC_KHAPPY]) + vol);
			else if (id == ITEM_SOUKO)
				recordData[REC_ITEM_MAX] = selMin(recordData[REC_ITEM_MAX] + ADD_SOUKO * vol, SOUKO_MAX);
			else if (id >= ITEM_GOLD_OFFSET && id < ITEM_GOLD_OFFSET + 8)
			{
				n = OscHelper.getGoldIID(id) * vol;
				getGold(n);
				recordData[REC_KGOLD] = encoInt(decoInt(recordData[REC_KGOLD]) + n);
			}
			return;
		}
		// A recipe opens its entry in the book.
		if ((id & 0xFF00) == ITEM_RECIPE)
		{
			zukanData[id & 0xFF][0] = selMax(zukanData[id & 0xFF][0], ZENA_OPEN);
			return;
		}
		if ((i = itemPos(id)) >= 0)
		{
			if ((n = decoCS(recordData[REC_GUZAIVOL + i])) >= 0)
				recordData[REC_GUZAIVOL + i] = encoCS(selMin(n + vol, ITEM_STACK));
			return;
		}
		n = recordData[REC_ITEM_ALL]++;
		for (i = n; i > 0 && decoInt(recordData[REC_GUZAI + i - 1]) > id; i--)
		{
			recordData[REC_GUZAI + i] = recordData[REC_GUZAI - 1 + i];
			recordData[REC_GUZAIVOL + i] = recordData[REC_GUZAIVOL - 1 + i];
		}
		recordData[REC_GUZAI + i] = encoInt(id);
		recordData[REC_GUZAIVOL + i] = encoCS(selMin(vol, ITEM_STACK));
		if (id < TOP_BASE)
			recordData[REC_FURI_ST]++;
		if (id < ZAKKA_BASE)
			recordData[REC_ZAKKA_ST]++;
	}

	// Used up, the item leaves the list.
	public void minusItem(int id, int vol)
	{
		int i = itemPos(id), n;

		if (i < 0 || (n = decoCS(recordData[REC_GUZAIVOL + i])) < 0)
			return;
		if (n > vol)
			recordData[REC_GUZAIVOL + i] = encoCS(n - vol);
		else
			delGuzai(REC_GUZAI + i);
	}

	// Removes the item whose id is at recordData[ad].
	public void delGuzai(int ad)
	{
		int p = ad - REC_GUZAI, n = --recordData[REC_ITEM_ALL];

		Array.Copy(recordData, ad + 1, recordData, ad, n - p);
		Array.Copy(recordData, ad + 1537, recordData, ad + 1536, n - p);
		recordData[REC_GUZAI + n] = encoInt(0);
		recordData[REC_GUZAIVOL + n] = encoCS(0);
		if (p < recordData[REC_FURI_ST])
			recordData[REC_FURI_ST]--;
		if (p < recordData[REC_ZAKKA_ST])
			recordData[REC_ZAKKA_ST]--;
	}

	public void eraseZeroItem()
	{
		for (int i = recordData[REC_ITEM_ALL] - 1; i >= 0; i--)
		{
			if (decoCS(recordData[REC_GUZAIVOL + i]) == 0)
				delGuzai(REC_GUZAI + i);
		}
	}

	//**********************************************
	// セーブデータの整合性: 持ち物を並べ直して件数を数え直し、範囲を直す
	//**********************************************
	public void seigousei()
	{
		int i, j, n = recordData[REC_ITEM_ALL] = clamp(recordData[REC_ITEM_ALL], 0, 1536);

		for (i = 1; i < n; i++)
		{
			for (j = i; j > 0 && decoInt(recordData[REC_GUZAI - 1 + j]) > decoInt(recordData[REC_GUZAI + j]); j--)
			{
				int a = recordData[REC_GUZAI + j], b = recordData[REC_GUZAIVOL + j];
				recordData[REC_GUZAI + j] = recordData[REC_GUZAI - 1 + j];
				recordData[REC_GUZAIVOL + j] = recordData[REC_GUZAIVOL - 1 + j];
				recordData[REC_GUZAI - 1 + j] = a;
				recordData[REC_GUZAIVOL - 1 + j] = b;
			}
		}
		recordData[REC_FURI_ST] = recordData[REC_ZAKKA_ST] = 0;
		for (i = 0; i < n; i++)
		{
			j = decoInt(recordData[REC_GUZAI + i]);
			if (j < TOP_BASE)
				recordData[REC_FURI_ST]++;
			if (j < ZAKKA_BASE)
				recordData[REC_ZAKKA_ST]++;
		}
		recordData[REC_ITEM_MAX] = clamp(recordData[REC_ITEM_MAX], FIRST_SOUKO, SOUKO_MAX);
		if (decoInt(recordData[REC_GOLD]) < 0)
			recordData[REC_GOLD] = encoInt(0);
		eraseZeroItem();
	}

	// Master list holding the id: (list << 16) | index, list 0 ingredients, 1 furniture, 2 items; -1.
	private int itemMaster(int id)
	{
		int i = -1;

		if ((i = Array.IndexOf(svguzai_ID, id, 0, svguzaiVolm)) >= 0)
			return i;
		if (svkagu_ID != null && (i = Array.IndexOf(svkagu_ID, id, 0, svkaguVolm)) >= 0)
			return 0x10000 | i;
		if ((i = Array.IndexOf(svitem_ID, id, 0, svitemVolm)) >= 0)
			return 0x20000 | i;
		return -1;
	}

	public string getItemName(int id)
	{
		int m = itemMaster(id), i = m & 0xFFFF;

		if (m >= 0)
			return m < 0x10000 ? svguzai_Name[i] : m < 0x20000 ? svkagu_Name[i] : svitem_Name[i];
		if ((id & 0xFF00) == ITEM_RECIPE)
			return Character.getCharaName(id & 0xFF) + "のレシピ";
		return id >= ITEM_GOLD_OFFSET && id < ITEM_GOLD_OFFSET + 8 ? OscHelper.getGoldIID(id) + "GOLD" : string.Empty;
	}

	// mode 0, 1: the price in GOLD, 2: in yen, 3 and up: what a sale gives.
	public int getItemPrice(int id, int mode)
	{
		int m = itemMaster(id), i = m & 0xFFFF;

		if (m < 0)
			return 0;
		if (m < 0x10000)
			return mode == 2 ? svguzai_Yen[i] : mode > 2 ? svguzai_Sel[i] : svguzai_Buy[i];
		if (m < 0x20000)
			return mode == 2 ? svkagu_Yen[i] : mode > 2 ? svkagu_Sel[i] : svkagu_Buy[i];
		return mode == 2 ? svitem_Yen[i] : mode > 2 ? svitem_Sel[i] : svitem_Buy[i];
	}

	// A furniture of the categories lo..hi (bases 256 apart) not held yet, at random; -1 if none.
	public int getSpecialItem(int lo, int hi)
	{
		int r = -1, n = 0, id;

		for (int i = 0; i < svkaguVolm; i++)
		{
			id = svkagu_ID[i];
			if (id > lo && id < hi + 256 && itemPos(id) < 0 && makeRandomInt(++n) == 0)
				r = id;
		}
		return r;
	}

	// One allowance a day: REC_GACHATIME keeps the day, REC_GACHASER how many were given.
	public int getGachaticket()
	{
		int d = GameSub.getNowMin() / 1440;

		if (recordData[REC_GACHATIME] != d)
		{
			recordData[REC_GACHATIME] = d;
			recordData[REC_GACHASER] = 0;
		}
		return recordData[REC_GACHASER] == 0 ? 1 : 0;
	}

	//**********************************************
	// GOLD（recordData[REC_GOLD] = encoInt）。REC_KGOLD は買った GOLD で、持っている分をこえない。
	// 上限は goldMax（encoInt、未受信の 0 なら 99999999）
	//**********************************************
	private int getGoldMax()
	{
		return goldMax == 0 ? 99999999 : decoInt(goldMax);
	}

	public void getGold(int v)
	{
		int g = clamp(decoInt(recordData[REC_GOLD]) + v, 0, 99999999);

		recordData[REC_GOLD] = encoInt(g);
		if (decoInt(recordData[REC_KGOLD]) > g)
			recordData[REC_KGOLD] = encoInt(g);
	}

	// Adds up to the limit; true when some was left over.
	public bool getGoldLim(int v)
	{
		int g = decoInt(recordData[REC_GOLD]), m = getGoldMax();

		if (v <= 0 || g + v <= m)
		{
			getGold(v);
			return false;
		}
		getGold(selMax(m - g, 0));
		return true;
	}

	public bool limitGold()
	{
		return decoInt(recordData[REC_GOLD]) >= getGoldMax();
	}

	//**********************************************
	// GOLD の記録: REC_USEGOLD から 4 つずつ（種類, 品, 値段（入るときは負）, 数）、
	// REC_UGVOLM 件（32 まで、あふれたら古いものから）。送ると REC_UGTID が進む。
	//**********************************************
	public void logGold(int kind, int item, int price, int volm)
	{
		int n = recordData[REC_UGVOLM];

		if (n >= 32)
		{
			Array.Copy(recordData, REC_USEGOLD + 4, recordData, REC_USEGOLD, 124);
			n = 31;
		}
		recordData[REC_USEGOLD + n * 4] = kind;
		recordData[REC_USEGOLD + n * 4 + 1] = item;
		recordData[REC_USEGOLD + n * 4 + 2] = price;
		recordData[REC_USEGOLD + n * 4 + 3] = volm;
		recordData[REC_UGVOLM] = n + 1;
	}

	public bool checkKlog()
	{
		return recordData[REC_UGVOLM] > 0;
	}

	// comuString[0] = "kind,item,price,volm/..."; sw puts the minute of sending in front ("min:").
	public void createKlogSend(bool sw)
	{
		string s = sw ? GameSub.getNowMin() + ":" : string.Empty;

		for (int i = 0; i < recordData[REC_UGVOLM]; i++)
			s += (i > 0 ? "/" : "") + string.Join(",", recordData[REC_USEGOLD + i * 4], recordData[REC_USEGOLD + i * 4 + 1], recordData[REC_USEGOLD + i * 4 + 2], recordData[REC_USEGOLD + i * 4 + 3]);
		comuString[0] = s;
	}

	// After a send that went through: the log empties; sw also saves it.
	public void closeKlog(bool sw)
	{
		recordData[REC_UGVOLM] = 0;
		recordData[REC_UGTID]++;
		if (sw)
			OscHelper.saveRecord(false);
	}

	//**********************************************
	// 必要な具材の一覧（idTGL/volTGL）。具材が topTGL まで、味付けがそのあと stackTGL まで
	//**********************************************
	public void resetTGL()
	{
		stackTGL = topTGL = 0;
	}

	public int searchTGL(int id)
	{
		return Array.IndexOf(idTGL, id, 0, stackTGL);
	}

	// Adds vol sets of the recipe of chr (evodata: ingredients at +31, toppings with counts at +40).
	public void addTGL(int chr, int vol)
	{
		int adr = Character.calEvoAdress(chr), i, it;

		for (i = 0; i < 4 && (it = evodata[adr + 31 + i]) < 128; i++)
			addTGLOne(it + GU_BASE, vol, true);
		for (i = 0; i < 4 && (it = evodata[adr + 40 + i * 2]) < 255; i++)
			addTGLOne(it + TOP_BASE, vol * evodata[adr + 41 + i * 2], false);
	}

	private void addTGLOne(int id, int vol, bool gu)
	{
		int p = searchTGL(id);

		if (p < 0)
		{
			p = gu ? topTGL++ : stackTGL;
			Array.Copy(idTGL, p, idTGL, p + 1, stackTGL - p);
			Array.Copy(volTGL, p, volTGL, p + 1, stackTGL - p);
			stackTGL++;
			idTGL[p] = id;
			volTGL[p] = 0;
		}
		volTGL[p] += vol;
	}

	public void makeTGL(int chr)
	{
		resetTGL();
		addTGL(chr, 1);
	}

	// svkagu_Idx orders the furniture by id; svkagu_Genre counts them by category.
	public void sortKagu()
	{
		svkagu_Idx = new int[svkaguVolm];
		fillArray(svkagu_Genre, 0);
		for (int i = 0; i < svkaguVolm; i++)
		{
			svkagu_Idx[i] = i;
			svkagu_Genre[(svkagu_ID[i] >> 8) - ICAT_KAGU]++;
		}
		Array.Sort(svkagu_Idx, (a, b) => svkagu_ID[a] - svkagu_ID[b]);
	}

	// The limited gacha records (REC_GENGAC_BUF: id, count) of gachas no longer listed, or of id
	// no when it is 0 or more, are cleared.
	public void checkSikomiGacha(int no)
	{
		for (int p = REC_GENGAC_BUF; p < REC_GENGEM; p += 2)
		{
			if (recordData[p] != 0 && (no < 0 ? Array.IndexOf(genGac, recordData[p], 0, genGacVolm) < 0 : recordData[p] == no))
				recordData[p] = recordData[p + 1] = 0;
		}
	}

	//**********************************************
	// アイコン。具材と味付けは MAB_GUZAI、ほかは MAB_GUZAI+1 の 64 角の升目。
	// レシピは妖精の顔、家具は drawMiniKagu
	//**********************************************
	public void drawItemIcon(int id, float x, float y, float z, float w, float h, int anc, GameObject oya, GameObject[] droray, int st)
	{
		int n = id & 0xFF, c = id >> 8;

		if ((id & 0xFF00) == ITEM_RECIPE)
			Character.drawCharaIcon(n, 1, 0, x, y, z, w, h, anc, oya, droray, st);
		else if (id >= KAGU_BASE && id <= KAGU_END)
			drawMiniKagu(id, 1, x, y, z, anc, oya, droray, st);
		else
			ExGraph.drawZoomImage(matbox[c == ICAT_GU || c == ICAT_TOP ? MAB_GUZAI : MAB_GUZAI + 1], x, y, z, (n & 15) * 64,
					((n >> 4) + (c == ICAT_TOP ? 8 : c == ICAT_ZAKKA ? 2 : c == ICAT_COSTU ? 4 : c >= ICAT_KAKERA ? 6 + c - ICAT_KAKERA : 0)) * 64,
					64, 64, anc, w, h, oya, droray, st);
	}

	// A furniture on its plate: st the plate, st+1 the furniture on it; mode 1 or 2 sizes it.
	public void drawMiniKagu(int id, int mode, float x, float y, float z, int anc, GameObject oya, GameObject[] droray, int st)
	{
		int n = id - KAGU_BASE - 1, s = 69 * (mode + 1);

		ExGraph.drawZoomImage(miniKaguMB, x, y, z, 0, 0, 0, 0, anc, s, s, oya, droray, st);
		ExGraph.drawZoomImage(miniKaguM, 0, 0, -1, (n & 15) * 64, ((n >> 8) * 3 + ((n & 0xFF) >> 4)) * 64, 64, 64, 0xC08A, s * .8f, s * .8f, droray[st], droray, st + 1);
	}

	// A seed-making score (frames, one fixed step each) as seconds.
	public string getTaneTime(int v)
	{
		v = (int)(v * Time.fixedDeltaTime * 100 + .5f);
		return v / 100 + "." + (v % 100).ToString("00") + "秒";
	}

	// The part-time job waits an hour after the last one (recordData[ad] keeps its minute).
	public bool checkArubaito(int ad)
	{
		return GameSub.getNowMin() - recordData[ad] >= 60;
	}

	public void setArubaito(int ad)
	{
		recordData[ad] = GameSub.getNowMin();
	}

	// Whether the top menu's kitchen piece n (droBase[10+n]) is drawn.
	public bool kitchko(int n)
	{
		return droBase[10 + n] != null;
	}

	// The fragment gacha is on and fragments are held.
	public bool isKakera()
	{
		return kakeraGacha && checkItemVolmZero(ITEM_KAKERA) > 0;
	}

	// The fairy gacha runs between svyoga_st and svyoga_en.
	public bool checkYoga()
	{
		int n = GameSub.getNowMin();
		return svyoga_st >= 0 && n >= svyoga_st && n < svyoga_en;
	}

	public void drawOnYoga()
	{
		int r = svyoga_en - GameSub.getNowMin();

		if (!checkYoga())
		{
			killDroid(droBase, 49, 1);
			return;
		}
		ExGraph.drawText("妖精ガチャ　のこり" + (r >= 1440 ? r / 1440 + "日" : r / 60 + "時間" + r % 60 + "分"), 320, 236 + tray, 25, 0x8002, 28, 32, DIMO_RED, droBase, 49);
	}
}
