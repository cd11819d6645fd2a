using UnityEngine;

public partial class player : GameContext
{
    //-----------------------------------------------------------------------------------------------------------
    // 演出
    //-----------------------------------------------------------------------------------------------------------

    // The kitchen's effect acts. Each runs its animation and ends itself (killAct) when done.
    public void procEffect(int ix, int pmode, int ph)
    {
        switch (pmode)
        {
            case EFFECT_JOUKI:
                // Steam over each cell, or each plate off the griddle (see yugeStart); AW_COUNT0 pauses it.
                if (AW_COUNT0[ix] != 0) return;
                int[] ym = AW_ARRAY[ix];
                float[] yv = AW_FARRAY[ix];
                for (int k = 0; k < 6; k++)
                {
                    if (ym[k] == -2 && (yv[k] -= 0.25f) <= 0f)
                    {
                        yv[k] = ym[k] = 0;
                        killDroid(yugeObject, k, 1);
                    }
                    else if (ym[k] > 0 && --ym[k] == 0)
                        yv[k] = 10f;
                    if (yv[k] <= 0f) continue;
                    float x = bakePhase == 1 ? takoPX[k] : TBL_POS_FUNE_SIAGE[k * 3];
                    float y = (bakePhase == 1 ? takoPY[k] : TBL_POS_FUNE_SIAGE[k * 3 + 1]) + tray, rise = (dTiming + k * 7) % 30;
                    if (yugeObject[k] == null)
                        ExGraph.drawZoomImage(matbox[MAB_COOK], x, y, 1100f, 896f, 0f, 128f, 128f, 138, 64f, 64f, droidOya, yugeObject, k);
                    overObjectPos(yugeObject[k], 6, x + vive2(4, 3, k) - 2f, y - 50f - rise - yv[6 + k], 0f);
                    setSpriteSize(yugeObject[k], yv[k] * 5f, yv[k] * 5f + rise);
                }
                break;
            case EFFECT_MIDASI:
                // A mark rises over cell AW_MASTER when its piece is done.
                int mk = AW_MASTER[ix];
                if (ph == 0)
                {
                    AW_DROID[ix] = new GameObject[1];
                    ExGraph.drawZoomImage(matbox[MAB_COOK], takoPX[mk], takoPY[mk] + tray, 140f, 768f, 0f, 128f, 64f, 138, 96f, 48f, droidOya, AW_DROID[ix], 0);
                    playSE(SE_KIRA, 2);
                    AW_COUNT0[ix] = 40;
                    AW_PHASE[ix] = 1;
                }
                overObjectPos(AW_DROID[ix][0], 2, 0f, takoPY[mk] - 110f + AW_COUNT0[ix] + tray, 0f);
                if (--AW_COUNT0[ix] <= 0) killAct(ix);
                break;
            case EFFECT_MOTION:
                // The ingredient dropped on piece AW_MASTER falls into it over takoGuIn frames.
                int mp = AW_MASTER[ix], mc = tatep[mp];
                if (dropObject[1 + mp] == null || --takoGuIn[mp] <= 0)
                {
                    takoGuIn[mp] = 0;
                    // The tutorial's filling lesson goes on once the filling is in.
                    if (tutoPhase == 0x112) tutoPhase = 0x120;
                    killDroid(dropObject, 1 + mp, 1);
                    killAct(ix);
                    break;
                }
                traceObject(dropObject[1 + mp], 6, takoPX[mc], takoPY[mc] + tray, 1f, 0.3f);
                break;
            case EVO_TAKOYAKI:
                // Plate AW_MASTER: once phase 1089 sets siageFlag the piece jumps and spins, shows
                // what it became at the top, and clears siageFlag. It stays until the piece is gone.
                int ei = AW_MASTER[ix];
                GameObject et = takoObject[ei];
                if (et == null)
                {
                    killAct(ix);
                    break;
                }
                if (ph == 0)
                {
                    if (siageFlag[ei] <= 0) return;
                    AW_COUNT0[ix] = 0;
                    AW_PHASE[ix] = 1;
                }
                else if (ph != 1)
                    break;
                int ec = ++AW_COUNT0[ix];
                float ey = TBL_POS_FUNE_SIAGE[ei * 3 + 1] + tray, jump = GameSub.calVero(12f, -0.8f, ec);
                overObjectPos(et, 2, 0f, ey - (jump > 0f ? jump : 0f), 0f);
                et.transform.Rotate(new Vector3(0f, 24f, 0f));
                if (ec == 15)
                {
                    playSE(SE_POYOYON, 2);
                    AW_DROID[ix] = new GameObject[1];
                    ExGraph.drawText(Character.getCharaName(metaResult[ei]), TBL_POS_FUNE_SIAGE[ei * 3], ey - 80f, 1000f, 2, 22f, 24f, DIMO_COLOR, drobal[12], AW_DROID[ix], 0);
                }
                if (ec < 30) break;
                siageFlag[ei] = 0;
                if (metaNew[ei] == 18) makeAct(DANCE_TAKO, 5, ei);
                AW_PHASE[ix] = 2;
                break;
            case DANCE_TAKO:
                // A first-time result hops on its plate until the piece is taken away.
                int di = AW_MASTER[ix];
                if (takoObject[di] == null)
                    killAct(ix);
                else
                    overObjectPos(takoObject[di], 2, 0f, TBL_POS_FUNE_SIAGE[di * 3 + 1] + tray - viveOut(dTiming + di * 5, 10, 2), 0f);
                break;
            case EVO_CHARABAR:
                // Result row AW_MASTER: after phase 1096 sets siageFlag it slides in (rows one by one),
                // then sets siageFlag to -1. A first-time result blinks NEW while siageFlag holds its id.
                int ci = AW_MASTER[ix];
                switch (ph)
                {
                    case 0:
                        if (siageFlag[ci] <= 0) return;
                        AW_COUNT0[ix] = ci * 6;
                        AW_PHASE[ix] = 1;
                        break;
                    case 1:
                        if (AW_COUNT0[ix]-- > 0) return;
                        AW_PHASE[ix] = 3;
                        if (ci >= funeVol)
                        {
                            siageFlag[ci] = -1;
                            break;
                        }
                        float cy = 240f + ci * 84f + tray;
                        AW_DROID[ix] = new GameObject[4];
                        ExGraph.makeFreeWindow(DBOX_COOK_MIDA, 460f, cy - 36f, 1000f, 520f, 72f, 0, droidOya, AW_DROID[ix], 0);
                        GameObject cb = AW_DROID[ix][0];
                        ExGraph.drawText(Character.getCharaName(metaResult[ci]), 490f, cy, 995f, 8, 24f, 26f, DIMO_COLOR, cb, AW_DROID[ix], 1);
                        ExGraph.drawText(metaParf[ci] + "%", 950f, cy, 995f, 9, 24f, 26f, DIMO_COLOR, cb, AW_DROID[ix], 2);
                        if (metaNew[ci] == 18)
                            ExGraph.drawText("NEW", 490f, cy - 30f, 990f, 8, 20f, 22f, DIMO_RED, cb, AW_DROID[ix], 3);
                        AW_COUNT1[ix] = 20;
                        AW_PHASE[ix] = 2;
                        break;
                    case 2:
                        overObjectPos(AW_DROID[ix][0], 4, 60f + GameSub.calVero(0f, 2f, --AW_COUNT1[ix]), 0f, 0f);
                        if (AW_COUNT1[ix] > 0) break;
                        siageFlag[ci] = -1;
                        AW_PHASE[ix] = 3;
                        break;
                    case 3:
                        // The rows go once phase 1280's fade-out (backEffect 64) has covered the screen.
                        if ((backEffect & 64) != 0 && checkFade(false))
                            killAct(ix);
                        else if (AW_DROID[ix] != null && AW_DROID[ix][3] != null)
                            AW_DROID[ix][3].SetActive(siageFlag[ci] < 0 || (dTiming & 16) != 0);
                        break;
                }
                break;
        }
    }

    //-----------------------------------------------------------------------------------------------------------
    // 結果
    //-----------------------------------------------------------------------------------------------------------

    // What each plated piece became (metaResult, 0xFFFF for no piece), its rate (metaParf), the
    // total score and the number of kinds. The character whose recipe asks the most of the piece
    // wins; the target (REC_YOTARGET) wins a tie, other ties are drawn; a piece no recipe takes is
    // character 0. A first result (the first plate of it) sets the character up at level 1 (metaNew 18,
    // else 2, 1 for a further plate of a character); setSeikaKey marks it made, once phases 1090 and 1138 have seen it new.
    public void checkEvoTako()
    {
        metaTotal = metaSyurui = 0;
        fillArray(metaResult, 0xFFFF);
        fillArray(metaNew, 0);
        fillArray(metaParf, 0);
        int tg = recordData[REC_YOTARGET];
        for (int j = 0; j < funeVol; j++)
        {
            int g0 = yakiGrade(takoHeat[j][0]), g1 = yakiGrade(takoHeat[j][1]), best = 0, bn = -1;
            for (int c = 0; c < ZUKAN_VOLM; c++)
            {
                int n = matchEvo(j, c, g0, g1);
                if (n > bn || n == bn && n >= 0 && best != tg && (c == tg || takoRand(2) == 0))
                {
                    best = c;
                    bn = n;
                }
            }
            // Each side in the bake its recipe asks (EVD_BAKE, good for any bake) is 100%; each grade off costs 15.
            int adr = Character.calEvoAdress(best), hi = evodata[adr + EVD_BAKE + 1], lo = hi > 0 ? evodata[adr + EVD_BAKE] : 2;
            if (hi == 0) hi = 2;
            int pf = 100 - 15 * (sabun(g0, System.Math.Clamp(g0, lo, hi)) + sabun(g1, System.Math.Clamp(g1, lo, hi)));
            metaParf[j] = pf < 10 ? 10 : pf;
            metaResult[j] = best;
            metaTotal += (evodata[adr + EVD_SCORE] + 10) * metaParf[j] / 10;
            if (checkYoTarget(best, 0) == 1) metaSyurui++;
            zukanData[best][ZUKAD_COUNT]++;
            metaNew[j] = 2;
            // One plate of each character tells a better rate (phase 1138): the best of its plates, the others are 1.
            int k;
            for (k = 0; k < j && (metaResult[k] != best || metaNew[k] == 1); k++) ;
            if (k < j)
            {
                if (metaNew[k] == 2 && metaParf[k] < metaParf[j]) metaNew[k] = 1;
                else metaNew[j] = 1;
                continue;
            }
            if (zukanData[best][0] >= ZENA_DONE) continue;
            zukanData[best][ZUKAD_PARF] = metaParf[j];
            zukanData[best][ZUKAD_LEVEL] = 1;
            Character.growSet(best, best, 1, true);
            metaNew[j] = 18;
        }
    }

    // How many of character c's recipe conditions piece j meets, or -1 when one fails. The evo
    // record gives: EVD_BAKE low and high grade for both sides (high 0 for any bake), EVD_GU+1..4
    // ingredients (item - 256, 128 and up ends), EVD_NG_GU three ingredients left out (128 and up
    // none), EVD_TOP+1.. four pairs of topping (item - 512) and least count (255 ends), EVD_NG_TOP
    // three toppings left out (255 none).
    private int matchEvo(int j, int c, int g0, int g1)
    {
        int adr = Character.calEvoAdress(c), n = 0, i, v;
        if ((v = evodata[adr + EVD_BAKE + 1]) > 0)
        {
            i = evodata[adr + EVD_BAKE];
            if (g0 < i || g1 < i || g0 > v || g1 > v) return -1;
            n++;
        }
        for (i = 0; i < 4 && (v = evodata[adr + EVD_GU + 1 + i]) < 128; i++, n++)
            if (!hasGu(j, v + GU_BASE)) return -1;
        for (i = 0; i < 3; i++)
            if ((v = evodata[adr + EVD_NG_GU + i]) < 128 && hasGu(j, v + GU_BASE)) return -1;
        for (i = 0; i < 4 && (v = evodata[adr + EVD_TOP + 1 + i * 2]) != 255; i++, n++)
            if (topCount(j, v + TOP_BASE) < evodata[adr + EVD_TOP + 2 + i * 2]) return -1;
        for (i = 0; i < 3; i++)
            if ((v = evodata[adr + EVD_NG_TOP + i]) != 255 && topCount(j, v + TOP_BASE) > 0) return -1;
        return n;
    }

    private bool hasGu(int j, int it)
    {
        for (int i = 0; i < recordBake[j][BAKED_GUVOL]; i++)
            if (recordBake[j][BAKED_GUTYPE + i] == it) return true;
        return false;
    }

    private int topCount(int j, int it)
    {
        for (int t = 0; t < 4; t++)
            if (furiData[j * 8 + t * 2] == it) return furiData[j * 8 + t * 2 + 1];
        return 0;
    }

    // How many plates from st on became character chr.
    public int checkYoTarget(int chr, int st)
    {
        int n = 0;
        for (int i = st; i < 6; i++)
            if (metaResult[i] == chr) n++;
        return n;
    }

    // A mission character's four missions (EVD_MISSION, type and 16-bit value each) all pass;
    // the batch's score is what type 207 compares.
    public bool checkMissionCook(int chr)
    {
        int adr = Character.calEvoAdress(chr) + EVD_MISSION;
        for (int i = 0; i < 4; i++)
            if (!Character.checkMissionSub(chr, metaTotal, i, evodata[adr + i * 3], readShort(evodata, adr + i * 3 + 1))) return false;
        return true;
    }

    // The cooking history, newest first, in the 22 ints from REC_THIST.
    public void addHist(int v)
    {
        System.Array.Copy(recordData, REC_THIST, recordData, REC_THIST + 1, 21);
        recordData[REC_THIST] = v;
    }

    // The results: heading and ribbons (moved in by phases 1104 to 1106), the total panel on its
    // carrier (swung in by 1107), and a row act for each plate.
    public void makeSeikaScreen()
    {
        ExGraph.makeFreeWindow(DBOX_MIDASI1, 176f, -700f, 1010f, 288f, 72f, 0, droidOya, drobal, DORES_MIDASI);
        ExGraph.drawText("けっか", 320f, -664f, 1005f, 10, 32f, 32f, DIMO_COLOR, drobal[DORES_MIDASI], drobal, DORES_MIDASI + 3);
        ExGraph.drawZoomImage(matbox[MAB_TEPA], 40f, -700f, 1020f, 0f, 860f, 170f, 160f, 130, 170f, 360f, droidOya, drobal, DORES_RIBON);
        ExGraph.drawZoomImage(matbox[MAB_TEPA], 600f, -700f, 1020f, 170f, 860f, 170f, 160f, 130, 170f, 360f, droidOya, drobal, DORES_RIBON + 1);
        ExGraph.makeGameObject("total", -152f, 1230f + tray, 1000f, 0, droidOya, drobal, DORES_TOTAL + 1);
        ExGraph.drawZoomImage(matbox[MAB_TEPA], -152f, 1050f + tray, 1005f, 344f, 860f, 320f, 110f, 138, 320f, 110f, drobal[DORES_TOTAL + 1], drobal, DORES_TOTAL);
        for (int i = 0; i < 6; i++) makeAct(EVO_CHARABAR, 5, i);
    }

    // The results are final here: a first result is made, better rates and the batch's score go into
    // the character book, the score is the happy points the book hands out (none in the tutorial),
    // the batch is saved, and the one key leads on.
    public void setSeikaKey()
    {
        for (int i = 0; i < 6; i++)
        {
            if (metaNew[i] == 0) continue;
            int[] z = zukanData[metaResult[i]];
            if (metaNew[i] == 18) z[0] = ZENA_DONE;
            else if (z[ZUKAD_PARF] < metaParf[i]) z[ZUKAD_PARF] = metaParf[i];
            if (z[ZUKAD_SCORE] < metaTotal) z[ZUKAD_SCORE] = metaTotal;
        }
        metaEXP = tutoPhase > 0 ? 0 : metaTotal;
        OscHelper.saveRecord(false);
        skeyReset();
        OscHelper.skeySetVolm(null, 0, 1);
        OscHelper.moveSkey(0, 6, 320f, 900f + tray, 0f);
        skeySetM(0, SKEY_STR_BUTTON, "つぎへ", 28f, 32f, DIMO_WHITE, DIMO_WHITE);
    }
}
