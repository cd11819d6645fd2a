using System;
using UnityEngine;

public partial class chara : GameContext
{
	private void drawKijitu(int chr, int drof)
	{
		// A deadline already past is reported and the packed date in slot 17 is never decoded.
		if (GameSub.getNowMin() > zukanData[chr][16])
		{
			ExGraph.drawText("期限を過ぎています", 200f, 196f, -2f, 16448, 24f, 28f, 0, droZuka[drof], droZuka, drof + 20);
			return;
		}
		// Slot 17 packs the deadline into bit fields: bits 0-6 year offset, 7-10 month, 11-15 day,
		// 16-20 hour, 21-26 minute. For example, year 5, month 3, day 14, hour 9, minute 30 packs
		// to 5 + (3<<7) + (14<<11) + (9<<16) + (30<<21) = 63533445.
		int limit = zukanData[chr][17];
		int year = limit & 0x7F;
		int month = (limit >> 7) & 0xF;
		int day = (limit >> 11) & 0x1F;
		int hour = (limit >> 16) & 0x1F;
		int minute = (limit >> 21) & 0x3F;
		// The minute part is left out when it is zero, so a deadline on the hour reads as just the
		// hour.
		ExGraph.drawText("期限:" + (year + ABAT_RESULT_BOSS) + "年 " + month + "月 " + day + "日 " + hour + ((minute != 0) ? ("時 " + minute + "分") : "時") + "まで", 200f, 196f, -2f, 16448, 24f, 28f, 0, droZuka[drof], droZuka, drof + 20);
	}

	private void makeZukanUpRecipe(int sel)
	{
		// Each selection owns a block of 25 droZuka slots starting at 10 and a block of 10
		// colorLog entries. Within that block, left-column lines use root+10..14 and colors 0..4,
		// and right-column lines use root+15..19 and colors 5..9, so each column holds at most 5
		// rows.
		int root = 10 + sel * 25;
		int logBase = sel * 10;
		// In battlePhase 32 every line is drawn white and the shortage coloring is skipped.
		bool plainColor = battlePhase == 32;
		ExGraph.drawText("具材　　　焼き加減　　　味付け", 272f, 68f, -1f, 16448, 20f, 20f, 16777215, droZuka[root], droZuka, root + 5);
		int count = topTGL;
		for (int j = 0; j < count; j++)
		{
			int item = idTGL[j];
			// The chosen color is stored in colorLog as well as used for drawing, so the same
			// color can be reused later without recomputing it.
			ExGraph.drawText(GameMain.getItemName(item) + " x" + volTGL[j], 212f, 94 + j * 24, -1f, 16448, 20f, 20f, 20f, colorLog[logBase + j] = (plainColor ? 16777215 : getColorRecipe(item)), droZuka[root], droZuka, root + 10 + j);
		}
		// Entries from topTGL up to stackTGL form the second column; the entries below topTGL form
		// the first.
		count = stackTGL - topTGL;
		for (int k = 0; k < count; k++)
		{
			int item = idTGL[topTGL + k];
			ExGraph.drawText(GameMain.getItemName(item) + " x" + volTGL[topTGL + k], 468f, 94 + k * 24, -1f, 16448, 20f, 20f, 20f, colorLog[logBase + 5 + k] = (plainColor ? 16777215 : getColorRecipe(item)), droZuka[root], droZuka, root + 15 + k);
		}
		int fire = evodata[calEvoAdress(detailChara) + 29];
		// Values of 128 and above mean no cooking hint, so neither the hint text nor the flame
		// mark is drawn.
		if (fire < 128)
		{
			ExGraph.drawText(STB_YAKE_HINT[fire], 374f, 94f, -1f, 16448, 20f, 22f, 16777215, droZuka[root], droZuka, root + 6);
			drawFireMark(fire, 370f, 122f, -1f, droZuka[root], droZuka, root + 7);
		}
	}

	private int getColorRecipe(int dt)
	{
		int pos = GameMain.searchTGL(dt);
		int have = GameMain.checkItemVolmZero(dt);
		// White is returned when the item is not in the list, when the held count is negative, or
		// when enough is held. Red is returned only when a positive need is not met.
		if (pos < 0 || have < 0 || have >= volTGL[pos])
		{
			return 16777215;
		}
		return 16711680;
	}

	private int getBestFire(int chr)
	{
		int fire = readShort(evodata, calEvoAdress(chr) + 1 + 8);
		// A negative stored value is turned into 1000, so callers always receive a non-negative
		// number.
		return (fire >= 0) ? fire : 1000;
	}

	private void drawFireMark(int dt, float x, float y, float z, GameObject oya, GameObject[] droray, int st)
	{
		// The value is capped at 5. For i from 0 to 4, digit i becomes 0 when i ≤ dt and 1
		// otherwise, so dt 2 gives 0,0,0,1,1.
		dt = ((dt > 5) ? 5 : dt);
		for (int i = 0; i < 5; i++)
		{
			convBuffer[i] = ((dt >= i) ? 0 : 1);
		}
		ExGraph.preSetNumber(matbox[5], 0, oya, droray, st, null, 0f, 0f);
		ExGraph.drawImageNumber(x, y, z, BGM_TOPPING, -1, 38011216, 1310743, 1310743, 0f, -2f, 16384, droray, st);
	}

	private bool checkMission(int chr, int ope)
	{
		int adr = calEvoAdress(chr);
		for (int i = 0; i < 4; i++)
		{
			// Each of the 4 mission entries is 3 bytes long: a type byte followed by a 16-bit
			// parameter. Every entry must pass, so the first failure ends the check.
			if (!checkMissionSub(chr, ope, i, evodata[adr + 78 + i * 3], readShort(evodata, adr + 78 + i * 3 + 1)))
			{
				return false;
			}
		}
		return true;
	}

	public bool checkMissionSub(int chr, int ope, int mp, int mi, int dt)
	{
		// While SEB[13] is nonzero, every mission counts as passed.
		if (SEB[13] != 0)
		{
			return true;
		}
		switch (mi)
		{
		case 205:
			// Both of these cases reuse mi as the loop index over the 210 zukan entries. Only
			// entries with a state of 40 or more are compared against dt.
			for (mi = 0; mi < 210; mi++)
			{
				if (zukanData[mi][0] >= 40 && zukanData[mi][2] < dt)
				{
					return false;
				}
			}
			return true;
		case 206:
			for (mi = 0; mi < 210; mi++)
			{
				if (zukanData[mi][0] >= 40 && zukanData[mi][32] < dt)
				{
					return false;
				}
			}
			return true;
		case 220:
		case 221:
			if (battlePhase != 3)
			{
				return false;
			}
			return recordData[25] == chr && clearMission == mi;
		case 225:
			// Only the high byte of the parameter is used, as an offset from item 280.
			dt >>= 8;
			return GameMain.searchItem(dt + 280) >= 0;
		case 250:
			if (battlePhase != 4)
			{
				return false;
			}
			return recordData[25] == chr && clearMission == mi;
		case 255:
			return true;
		case 208:
			// Byte 1 of the parameter holds the count of item 4096 that must be held.
			dt = (dt >> 8) & 0xFF;
			if (GameMain.checkItemVolmZero(4096) < dt)
			{
				return false;
			}
			return true;
		case 207:
			return ope >= dt;
		case 215:
			// Byte 0 of the parameter selects the zukan entry and byte 1 holds the threshold. The
			// entry's state must be at least 40 before its value is compared.
			ope = dt & 0xFF;
			dt = (dt >> 8) & 0xFF;
			if (zukanData[ope][0] < 40)
			{
				return false;
			}
			return zukanData[ope][2] >= dt;
		case 216:
			ope = dt & 0xFF;
			dt = (dt >> 8) & 0xFF;
			if (zukanData[ope][0] < 40)
			{
				return false;
			}
			return zukanData[ope][32] >= dt;
		default:
			// A negative value in slot 12+mp means this mission slot has already been satisfied.
			if (zukanData[chr][12 + mp] < 0)
			{
				return true;
			}
			ope = zukanData[mi][1] + zukanData[chr][12 + mp];
			if (ope >= dt)
			{
				// Once the goal is met, the slot is latched to -1, so later checks pass without
				// recomputing the sum.
				zukanData[chr][12 + mp] = -1;
				return true;
			}
			return false;
		}
	}

	private void makeZukanBuy(bool sw)
	{
		if (sw)
		{
			// Zeroes the per-slot purchase counts only when the screen is rebuilt from scratch; a
			// redraw with sw false keeps the counts the player already chose.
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
		skeySet(0, 74);
		skeySet(1, 67);
		skeySet(2, 68);
		checkZukanBuyKey();
		// A recipe that is known (state 30 or more) fills only slot 0, with the character itself.
		// Otherwise the slots are filled from the mission list.
		if (zukanData[detailChara][0] >= 30)
		{
			shopArray[0] = detailChara;
			shopArray[1] = (shopArray[2] = (shopArray[3] = -1));
		}
		else
		{
			int count = 0;
			int adr = calEvoAdress(detailChara);
			// When byte 77 is 1, every mission type except 200 is listed directly. The list stops
			// at the 255 terminator.
			if (evodata[adr + 77] == 1)
			{
				for (int i = 0; i < 4; i++)
				{
					int mission = evodata[adr + 78 + i * 3];
					if (mission == 255)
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
					int mission = evodata[adr + 78 + j * 3];
					if (mission == 255)
					{
						break;
					}
					if (mission == 207 || mission == 208)
					{
						continue;
					}
					// Types 210 to 219 take the character from the third byte of the entry. Other
					// types of 200 and above are skipped, as are 207 and 208.
					if (mission >= 210 && mission <= 219)
					{
						mission = evodata[adr + 78 + j * 3 + 2];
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
		// shopArray[4..7] holds the unit price of slots 0..3. A price of 0 marks a slot that
		// cannot be bought.
		for (int k = 0; k < 4; k++)
		{
			shopArray[k + 4] = 0;
			int chr = shopArray[k];
			if (chr != -1 && zukanData[chr][0] >= 30)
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
			drawZukanBuy(-1);
		}
	}

	public int getCharaPrice(int num, int mod)
	{
		int total = 0;
		int adr = calEvoAdress(num);
		int priceMode = ((mod == 5 || mod == 6) ? 4 : mod);
		// Entry 0 skips the ingredient tables and returns a fixed price for each mode.
		if (num == 0)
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
			int item = evodata[adr + 30 + 1 + i];
			if (item >= 128)
			{
				break;
			}
			// Items 24 to 27 are not counted in the total.
			if (item < 24 || item > 27)
			{
				item = GameMain.getItemPrice(item + 256, priceMode);
				total += item;
			}
		}
		for (int j = 0; j < 4; j++)
		{
			int item = evodata[adr + 39 + 1 + j * 2];
			if (item == 255)
			{
				break;
			}
			item = GameMain.getItemPrice(item + 512, priceMode);
			int count = evodata[adr + 39 + 1 + j * 2 + 1];
			total += item * count;
		}
		// Mode 6 never returns less than 100.
		if (mod == 6 && total < 100)
		{
			return 100;
		}
		return total;
	}

	private void drawZukanBuy(int pt)
	{
		// The total is recomputed from zero on every call. pt draws a single row, and a negative
		// pt redraws every row and also sets the +/- keys.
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
				if (state >= 40)
				{
					drawCharaIcon(shopArray[i], 0, -1, 60f, 465f + (float)i * 95f - 10f, 1445f, 80f, 80f, 138, macame, droSete, 20 + i * 5 + 3);
				}
				else if (state == 30)
				{
					drawCharaIcon(shopArray[i], 1, 0, 60f, 465f + (float)i * 95f - 10f, 1445f, 80f, 80f, 138, macame, droSete, 20 + i * 5 + 3);
				}
				ExGraph.drawText(checkName(shopArray[i]) + "の具材", 105f, 445 + i * 95, 1445f, 64, 24f, 24f, 6316032, macame, droSete, 20 + i * 5);
			}
			if (shopArray[i + 4] == 0)
			{
				if (i == pt || pt < 0)
				{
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
				// The total is summed across all priced rows, even when only one row is redrawn.
				selshAll += zukanBuy[i] * shopArray[i + 4];
				if (pt < 0)
				{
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
		// The total turns red when it is more than the money held, which is read through decoInt.
		ExGraph.drawText(selshAll + "G", 610f, 800f, 1445f, 1, 32f, 32f, (decoInt(recordData[5]) < selshAll) ? 16711680 : 6316032, macame, droSete, 4);
	}

	private void checkZukanBuyKey()
	{
		for (int i = 0; i < 4; i++)
		{
			// The buy key is enabled only while some priced slot has a nonzero count.
			if (shopArray[i] >= 0 && shopArray[i + 4] > 0 && zukanBuy[i] > 0)
			{
				skeySet(3, 72);
				return;
			}
		}
		skeySet(3, 76);
	}

	private void drawZukanBuyMax()
	{
		for (int i = 0; i < 4; i++)
		{
			if (shopArray[i] < 0)
			{
				break;
			}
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

	public int calConstruction(int dt)
	{
		// The result is -1 when no ingredient has a tracked count, 0 when any ingredient is
		// missing or short, and otherwise the smallest number of full sets. For example, holding 7
		// and 4 against needs of 2 and 1 gives min(3,4) = 3.
		int sets = -1;
		// This rebuilds the shared TGL list, so whatever it held before is lost.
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

	private int getZukanBuy()
	{
		int result = 1;
		int catSpace = GameMain.checkCatSpace();
		// recordData is snapshotted so that a purchase which cannot fully fit can be rolled back
		// completely, with no partial grants.
		int[] backup = new int[4096];
		Array.Copy(recordData, 0, backup, 0, 4096);
		int i;
		for (i = 0; i < 4 && shopArray[i] >= 0; i++)
		{
			int chr = shopArray[i];
			if (shopArray[i + 4] <= 0 || zukanBuy[i] == 0)
			{
				continue;
			}
			int adr = calEvoAdress(chr);
			for (int j = 0; j < 4; j++)
			{
				int item = evodata[adr + 30 + 1 + j];
				if (item >= 128)
				{
					break;
				}
				if (GameMain.checkMugenItem(item + 256))
				{
					continue;
				}
				if (item >= 24 && item <= 27)
				{
					continue;
				}
				int space = GameMain.checkHaveSpace(item + 256);
				if (space > 0 && space >= zukanBuy[i])
				{
					GameMain.getItem(item + 256, zukanBuy[i]);
					continue;
				}
				// Setting i to 4 ends both the inner and the outer loops and marks the purchase as
				// failed.
				i = 4;
				result = -1;
				break;
			}
			if (i == 4)
			{
				break;
			}
			for (int k = 0; k < 4; k++)
			{
				int item = evodata[adr + 39 + 1 + k * 2];
				if (item >= 255)
				{
					break;
				}
				if (!GameMain.checkMugenItem(item + 512))
				{
					int count = evodata[adr + 39 + 1 + k * 2 + 1];
					int space = GameMain.checkHaveSpace(item + 512);
					if (space > 0 && space >= zukanBuy[i] * count)
					{
						GameMain.getItem(item + 512, zukanBuy[i] * count);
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
			Array.Copy(backup, 0, recordData, 0, 4096);
			return -1;
		}
		// The result is 0 when this purchase used up the last free space in the cat slots, -1 when
		// the purchase was rolled back, and 1 otherwise.
		if (GameMain.checkCatSpace() == 0 && catSpace > 0)
		{
			return 0;
		}
		return 1;
	}

	private void makeZukanCharaScreen(int ix, bool sw)
	{
		int status = AW_CHSTS[ix];
		int esaChara = detailChara & 0xFF;
		zukanTouch = -1;
		zukanGohan = 1;
		ikuParam = false;
		detailMode = 0;
		// zo_sele is always twice slot 50. coroStepMake follows the same rule when it passes
		// rev*2.
		zo_sele = zukanData[detailChara][50] * 2;
		for (kaguCursor = 0; kaguCursor < 6; kaguCursor++)
		{
			kaguOrg[kaguCursor] = zukanData[detailChara][51 + kaguCursor];
		}
		kaguOrg[6] = zukanData[detailChara][50];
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
		skeySet(0, 74);
		if (battlePhase != 32)
		{
			skeySet(1, 67);
			skeySet(2, 68);
			skeySetM(6, 16461, "ごはん", 16f, 24f, 24f, 8404992, 8404992);
			skeySetM(13, 16718, "豆", 24f, 24f, 24f, 8404992, 8404992);
		}
		changeKaguKey(ikuScreen);
		if (battlePhase != 1 && battlePhase != 32)
		{
			skeySet(3, 66);
		}
		OscHelper.offsetSkey(7, 1, 0f, 0f, 5f);
		OscHelper.offsetSkey(8, 1, 0f, 0f, 10f);
		OscHelper.offsetSkey(9, 1, 0f, 0f, 15f);
		OscHelper.offsetSkey(10, 1, 0f, 0f, 15f);
		OscHelper.offsetSkey(11, 1, 0f, 0f, 10f);
		OscHelper.offsetSkey(12, 1, 0f, 0f, 5f);
		drawGohanMode();
		if (battlePhase != 32)
		{
			makeDetailEsa(esaChara);
		}
		makeDetailStatus(status);
		float xr;
		if (detailChara < 256)
		{
			if (zukanData[detailChara][32] > 0)
			{
				xr = (float)zukanData[detailChara][35];
				// A stored x of 0 is replaced by 220, and the 220 is written back into slot 35.
				if (xr == 0f)
				{
					xr = (float)(zukanData[detailChara][35] = 220);
				}
			}
			else
			{
				xr = 220f;
			}
			ExGraph.drawZoomImage(matbox[22], xr, calCharaKageY(false), 1457f, 0f, 0f, 256f, 256f, 138, 110f, 35f, macame, droZuka, 19);
			if (ikuMode < 0)
			{
				makeFailedChara();
			}
		}
		else
		{
			xr = 220f;
		}
		coutBase = new Color[1][];
		GameMain.makeCoutAct(1, 16);
		// In battlePhase 32 the last argument packs slot 2 mod 100 plus slot 3 times 100. In every
		// other phase it is -1.
		metaChara(zukanObject, zo_sele, detailChara, zukanData[detailChara][50], xr, (ikuMode < 0) ? 2000f : 400f, 1360f, 0.8f, zukanData[detailChara][56], 0, -1, (battlePhase == 32) ? (zukanData[detailChara][2] % 100 + zukanData[detailChara][3] * 100) : (-1));
		AW_DIST[ix] = 1f;
		zukanObject[6] = new GameObject("TAKONOSIN");
		setObjectPos(zukanObject[6], 320f, 360f, 905f);
		setOyakoDroid(droZuka, 7, droZuka, 8);
		setOyakoDroid(droZuka, 7, droZuka, 9);
		setOyakoDroid(droZuka, 7, droZuka, 10);
		setOyakoDroid(droZuka, 7, droZuka, 23);
		setOyakoDroid(droZuka, 7, droZuka, 24);
		setOyakoDroid(droZuka, 7, droZuka, 25);
		if (battlePhase == 32)
		{
			ExGraph.makeFreeWindow(10, 150f, 880f + tray, 27f, 480f, 70f, 0, macame, NazuDroids, 0);
			ExGraph.drawText(rankingName + "の持っているレシピです", 390f, 898f + tray, 25f, DEFD_WIDTH, 2, 24f, 24f, 28f, DIMO_COLOR, macame, NazuDroids, 1);
		}
		else
		{
			drawMoneyIkusei();
		}
		// The remaining steps place the panels and keys off screen at their start positions for
		// the slide-in. They run only when sw is true.
		if (!sw)
		{
			return;
		}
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

	private void coroRemake(int ani)
	{
		killDroid(zukanObject, 0, 6);
		coutBase = new Color[1][];
		GameMain.makeCoutAct(1, 0);
		AW_COUNT2[ikuMainAct] = (AW_COUNT1[ikuMainAct] = 80);
		metaChara(zukanObject, zo_sele, detailChara, zukanData[detailChara][50], ActorPosX[ikuCharaAct], ActorPosY[ikuCharaAct], droZuka[19].activeSelf ? 1360f : 860f, AW_DIST[ikuMainAct] * (float)AW_COUNT1[ikuMainAct] / 100f, zukanData[detailChara][56], 0, ani, -1);
		defAnime = ani;
	}

	private void coroStepMake(int rev, int ani, bool sw)
	{
		coutBase = new Color[1][];
		GameMain.makeCoutAct(1, 0);
		metaChara(zukanObject, rev * 2, detailChara, rev, ActorPosX[ikuCharaAct], sw ? ActorPosY[ikuCharaAct] : 2000f, droZuka[19].activeSelf ? 1360f : 860f, 0.8f, sw ? zukanData[detailChara][56] : 0, 0, ani, -1);
		if (sw)
		{
			defAnime = ani;
		}
	}

	private float calCharaKageY(bool sw)
	{
		return 477f;
	}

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
		// Below 160 the scale shrinks linearly, from 1 at position 0 to 0.75 at 160; from 160 on
		// it holds at 0.75.
		if (zdexPos1 < 160f)
		{
			mesvec3.x = (mesvec3.y = 1f - zdexPos1 / 640f);
		}
		else
		{
			mesvec3.x = (mesvec3.y = 0.75f);
		}
		mesvec3.z = 1f;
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

	public void drawCharaIcon(int dt, int mode, int lv, float x, float y, float z, float w, float h, int anc, GameObject oya, GameObject[] droray, int st)
	{
		int conv = TBL_2DCHARA_CONV[calSerNumber(dt, true)];
		if (mode == 1)
		{
			lv = 0;
		}
		else if (lv < 0)
		{
			lv = zukanData[dt][50];
		}
		int col = conv & 0xF;
		int row = (conv >> 4) & 0xF;
		// The high nibble picks both the sheet and the row: rows 0-9 are on the first sheet and
		// rows 10-15 on the second, shifted back by 10. The low nibble is the column, in cells of
		// 100 px.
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
		return rankdata[Character.calSerNumber(chr, true)] - 10;
	}

	public string getRankString(int chr)
	{
		return GameSub.STB_RANK[rankdata[Character.calSerNumber(chr, true)] - 10];
	}

	public void drawRank(int dt, float x, float y, float z, float w, float h, int anc, GameObject oya, GameObject[] droray, int st)
	{
		int rank = getRank(dt);
		// This rotates the rank so that rank 1 maps to cell 0 and rank 0 maps to cell 4, with
		// cells 62 px apart starting at x 700.
		rank = (rank + 4) % 5;
		ExGraph.drawZoomImage(matbox[18], x, y, z, rank * 62 + 700, 0f, 60f, 70f, anc, w, h, oya, droray, st);
	}
}
