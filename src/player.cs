/*
 * Runs the kitchen game as a phase machine. procGcont is called each frame with the actor index, a
 * mode and the current phase: GCONT_MAIN runs the foreground steps, and BACKJOB_MAIN runs the
 * per-frame effects picked by the bits of backEffect. A batch starts with six pieces poured and
 * baked on the griddle. takoState holds each cell's state, tepa and tatep link cells and pieces,
 * and takoHeat holds the heat of each side. The pieces are then plated in fune order, seasoned
 * from a topping list (furiData, siageFlag) and scored on a result screen. recordData[4] keeps the
 * stage (0 fresh, 1 baking, 2 topping, 3 scoring), so phase 1 can resume a saved batch at the
 * right screen, and saveSiage and loadSiage write and read the batch fields in one fixed order.
 * Sub screens (menu, settings, shop, recipe book) suspend the current screen, wait for the other
 * job, then rebuild the screen from the kept state.
 */
using UnityEngine;
using System.IO;

public partial class player : GameContext
{
    //-----------------------------------------------------------------------------------------------------------
    // 鉄板と盛り付けの状態
    //-----------------------------------------------------------------------------------------------------------

    // Result screen slots in drobal: the heading (its text at +3), the two ribbons, and the total
    // panel (+0), its carrier (+1), the best score (+2) and the variety mark (+3 to +5).
    public const int DORES_MIDASI = 26;
    public const int DORES_RIBON = 27;
    public const int DORES_TOTAL = 30;
    // Width of one slot of the ingredient and topping lists.
    public const float FULPO_Y = 120f;
    /// <summary>
    /// Phase of the recipe book opened from the topping screen; phases 3073 to 3075 follow it, and
    /// 3075 returns to 1056.
    /// </summary>
    public const int PHP_SIAGE_ZUKAN = 3072;

    // Keys of the topping screen, x and y pairs: 0 menu, 1 finish, 2 recipe.
    public static readonly int[] SOFTBL_POS_SIAGE = { 90, 50, 540, 900, 390, 50 };
    // Keys of the griddle: 0 menu, 1 done baking, 2 recipe, 3 back to baking, 4 finish plating.
    static readonly int[] SOFTBL_POS_TEPPAN = { 100, 905, 550, 50, 390, 50, 90, 50, 540, 790 };
    /// <summary>
    /// Key identifiers that setTepKey lays on the five griddle key slots, in the same order as the
    /// position pairs of SOFTBL_POS_TEPPAN.
    /// </summary>
    static readonly int[] TBL_TEP_SKEY = { SKEY_TEP_MENU, SKEY_TEP_YAKETA, SKEY_TEP_RECIPE, SKEY_TEP_MADA, SKEY_SI_KANSEI };
    // Walking range of the small figures on each step of the shelf.
    public static readonly float[] TBL_CHIBI_LIMX_L = { 40f, 340f };
    /// <summary>
    /// chibiStep (0 or 1) picks the pair, so a figure on step 1 stays between x 340 and 600;
    /// makeChibi and the respawn of BACKJOB phase 64 both draw from it.
    /// </summary>
    public static readonly float[] TBL_CHIBI_LIMX_R = { 300f, 600f };
    // The six plates of the topping screen: x, y and z of each.
    public static readonly float[] TBL_POS_FUNE_SIAGE = { 140f, 450f, 1200f, 320f, 450f, 1200f, 500f, 450f, 1200f,
        140f, 640f, 1200f, 320f, 640f, 1200f, 500f, 640f, 1200f };
    // Intro: the list icon that falls with each of the five tray parts, for 1 to 5 rows; 10 is none.
    public static readonly int[] TBL_TEPON_DEMOS = { 0, 10, 10, 10, 10, 0, 1, 10, 10, 10, 0, 1, 2, 10, 10, 0, 1, 2, 3, 10, 0, 1, 2, 3, 4 };
    // Intro: landing delay of the five tray parts, left first, or right first for 2 and 4 rows.
    public static readonly int[] TBL_TEPON_DEMOY = { 8, 6, 4, 2, 0, 0, 2, 4, 6, 8 };
    // Heat at which a side becomes set, good, dark and burnt (grades 1 to 4).
    static readonly int[] TBL_YAKI = { 12000, 20000, 32000, 44000 };
    // Colour of a side by its grade, from raw batter to burnt.
    static readonly int[] TBL_YAKI_COL = { 0xF0E0A0, 0xE8C070, 0xC88838, 0x805020, 0x302018 };
    // Griddle screen: background, griddle, heat slider, knob, flame (drobal 0-4), plate boat and
    // top board (12, 13), batter bar and its frame (24, 25). Each entry: slot, x, y, z, u|v, w|h, tw|th, anchor.
    static readonly int[] OBT_TEPPAN = {
        MAB_COOK, 320, 480, DLEV_BG, 0, 640 << 16 | 960, 640 << 16 | 1412, 394,
        MAB_TEPA, 320, 485, 1300, 0, 1024 << 16 | 860, 640 << 16 | 540, 394,
        MAB_COOK, 396, 915, 1250, 960, 320 << 16 | 64, 300 << 16 | 60, 394,
        MAB_COOK, 374, 915, 1240, 320 << 16 | 960, 64 << 16 | 64, 56 << 16 | 56, 394,
        MAB_COOK, 320, 760, 1320, 384 << 16 | 960, 256 << 16 | 64, 520 << 16 | 60, 394,
        MAB_COOK, 320, 120, 1250, 640, 640 << 16 | 160, 620 << 16 | 150, 394,
        MAB_COOK, 320, -20, 1210, 480, 640 << 16 | 140, 640 << 16 | 140, 386,
        MAB_COOK, 0, 820, 1240, 640 << 16 | 960, 240 << 16 | 40, 240 << 16 | 40, 392,
        MAB_COOK, -223, 820, 1245, 640 << 16 | 896, 280 << 16 | 56, 280 << 16 | 56, 392 };
    // Topping screen: background, plate boat (12), header (2) and top board (13).
    static readonly int[] OBT_SIAGE = {
        MAB_COOK, 320, 480, DLEV_BG, 0, 640 << 16 | 960, 640 << 16 | 1412, 394,
        MAB_COOK, 320, 545, 1250, 640, 640 << 16 | 360, 600 << 16 | 380, 394,
        MAB_COOK, 320, 0, 1205, 0, 640 << 16 | 100, 640 << 16 | 100, 386,
        MAB_COOK, 320, 100, 1210, 480, 640 << 16 | 140, 640 << 16 | 140, 386 };
    // List parts: the two arrows (drobal 15, 16), then the five tray parts (19-23).
    static readonly int[] OBT_LIST = {
        MAB_COOK, 30, 190, 1185, 960 << 16, 64 << 16 | 96, 48 << 16 | 72, 394,
        MAB_COOK, 610, 190, 1185, 960 << 16 | 96, 64 << 16 | 96, 48 << 16 | 72, 394,
        MAB_COOK, 64, 184, 1195, 800, 128 << 16 | 128, 128 << 16 | 120, 394,
        MAB_COOK, 192, 184, 1195, 128 << 16 | 800, 128 << 16 | 128, 128 << 16 | 120, 394,
        MAB_COOK, 320, 184, 1195, 256 << 16 | 800, 128 << 16 | 128, 128 << 16 | 120, 394,
        MAB_COOK, 448, 184, 1195, 384 << 16 | 800, 128 << 16 | 128, 128 << 16 | 120, 394,
        MAB_COOK, 576, 184, 1195, 512 << 16 | 800, 128 << 16 | 128, 128 << 16 | 120, 394 };

    // Pieces (takoyaki) 0-5 and their steam, the intro effect (dropObject 0) with the falling
    // ingredient or topping of each piece (1-6), and the topping powder of each plate.
    public GameObject[] takoObject = new GameObject[6];
    public GameObject[] yugeObject = new GameObject[6];
    public GameObject[] dropObject = new GameObject[7];
    public GameObject[] konaObject = new GameObject[6];
    /// <summary>
    /// konapa[k] is the particle system that goTopping adds to konaObject[k]. checkTopClose and
    /// takoReset drop it, and the menu and book phases pause and replay it only where konaObject[k]
    /// still exists.
    /// </summary>
    public ParticleSystem[] konapa = new ParticleSystem[6];
    // By cell: state, the piece in it, a frame count, its plate on the way there, its position
    // and two work values (the last touch, the turn target, or the flight start).
    public int[] takoState = new int[6], tepa = new int[6], takoSlide = new int[6], takoBaDlt = new int[6];
    /// <summary>
    /// takoPY holds the cell centre without tray; each screen use adds tray at that point, as
    /// touchTako, calTakoZ and dropLiquid do.
    /// </summary>
    public float[] takoPX = new float[6], takoPY = new float[6], takoPZ = new float[6], takoTmpX = new float[6], takoTmpY = new float[6];
    // By piece: its cell, the ingredients put in, and the frames left of a falling ingredient.
    public int[] tatep = new int[6], takoGu = new int[6], takoGuIn = new int[6];
    // Plated pieces in plate order; toppings of each plate as four pairs of item and count.
    public int[] fune = new int[6];
    /// <summary>
    /// Plate k owns furiData[k*8] to [k*8+7]. Pair t holds the item at +2t and its sprinkle count
    /// at +2t+1, so 6 plates × 4 pairs × 2 ints fill the 48.
    /// </summary>
    int[] furiData = new int[48];
    /// <summary>
    /// siageFlag changes role by phase. In topping it counts a sprinkle's frames down from 40, and
    /// 1 marks a seasoned plate. In scoring it is set per plate and waited on, and 1152 finally
    /// fills it with a result to show or -1. metaParf is each plate's percentage, compared with the
    /// book's value in phase 1138.
    /// </summary>
    public int[] siageFlag = new int[6], metaParf = new int[6];
    /// <summary>
    /// Per figure: chibiCou is the frame counter of its current step, chibiPhase is its step in the
    /// BACKJOB figure machine, and chibiStep is the shelf step it walks on.
    /// </summary>
    public int[] chibiCou = new int[6], chibiPhase = new int[6], chibiStep = new int[6];
    /// <summary>
    /// chibiCen is where the figure is drawn now, and chibiDlt is its velocity while knocked away.
    /// </summary>
    public float[] chibiCenX = new float[6], chibiCenY = new float[6], chibiDltX = new float[6], chibiDltY = new float[6];
    /// <summary>
    /// chibiOrg is the figure's home point, which it falls back to (y) and walks back to (x) after
    /// being knocked away.
    /// </summary>
    public float[] chibiOrgX = new float[6], chibiOrgY = new float[6];
    /// <summary>
    /// funeVol is the number of plated pieces and so the next free plate. guliMode is 1 while the
    /// ingredient list is open. tepMode is 0 while baking, 1 while plating, and 2 once every flight
    /// to the plates has landed. toMode is the cell held by the finger (-1 for none), and hirota is
    /// the cell lifted in plating. backEffect bits pick the BACKJOB work: 1 baking and batter bar,
    /// 2 ingredient cursor, 4 heat slider, 16 topping cursor, 128 figures.
    /// </summary>
    public int funeVol, guliMode, tepMode, toMode = -1, hirota, curMode, curReturn, backEffect, otojuu, kijiBarX;
    /// <summary>
    /// metaCount counts the made results of a batch and metaTotal is its score. tepSubAct is the
    /// steam act made by makeJouki, chibiVolm is the number of figures, and chibiTapT is the frames
    /// left for a shelf tap to hit a figure.
    /// </summary>
    public int metaCount, metaTotal, tepSubAct, chibiVolm, chibiTapT;
    /// <summary>
    /// chibiTapX and Y hold where the shelf was tapped; lastCurX and Y hold where a held item was
    /// picked, the spot a blinking cursor can be taken up from again.
    /// </summary>
    public float chibiTapX, chibiTapY, lastCurX, lastCurY;
    /// <summary>
    /// emptyGu lets its message show once per entry. kijiUse keeps kijiAction sliding the batter
    /// bar until it arrives. cookResult is set when any result equals the target.
    /// </summary>
    public bool emptyGu, kijiUse, cookResult;
    /// <summary>
    /// State of the generator in takoRand; saveSiage writes it first so a resumed batch continues
    /// the same sequence.
    /// </summary>
    int randSeed;

    //-----------------------------------------------------------------------------------------------------------
    // ゲーム　キッチン
    //-----------------------------------------------------------------------------------------------------------

    public void procGcont(int ix, int pmode, int ph)
    {
        // ph is the actor's current AW_PHASE. Each call does one frame of that phase, and most
        // cases either return to wait or move AW_PHASE on.
        if (pmode == GCONT_MAIN)
        { // アクティブ
            // The actor is ending, so its pieces, effects and the steam act go away.
            if (ph == PHP_ACTEND)
            {
                takoReset();
                return;
            }
            switch (ph)
            {
                case 0:
                    // Bit 64 of AW_ASTS stays set for the whole kitchen game; the exit phases
                    // 1296, 1297 and 2562 clear it.
                    AW_ASTS[ix] |= 64;
                    // Stages 0 and 1 load the griddle resources and stages 2 and 3 the topping
                    // ones; phase 1 waits on checkLoad before building anything.
                    if (recordData[4] < 2)
                    {
                        filoSetArray(GameMain.RLT_COOK);
                    }
                    else
                    {
                        filoSetArray(GameMain.RLT_SIAGE);
                    }
                    OscHelper.makePipe();
                    AW_PHASE[ix] += 1;
                    break;
                case 1: // 準備１…読み込み待ち
                    if (!checkLoad()) return;
                    OscHelper.banOff();
                    AW_ASTS[ix] |= 65536;
                    CUB[CUB_GUSEL] = 0;
                    CUB[CUB_FURISEL] = 0;
                    funeVol = 0;
                    // emptyGu needs all of these: no tutorial, flag 2048 of recordData[6] not set,
                    // the target open in the book, and calConstruction giving 0. Phase 544 then
                    // shows message 49 once and sets that same flag.
                    if (tutoPhase == 0 && (recordData[6] & 2048) == 0 && zukanData[recordData[REC_YOTARGET]][0] >= ZENA_OPEN
                        && Character.calConstruction(recordData[REC_YOTARGET]) == 0)
                    {
                        emptyGu = true;
                    }
                    else
                        emptyGu = false;
                    // A fresh batch gets six pours of batter and heat 40, and the griddle is built
                    // empty for the intro. Stage 1 is saved before the intro (phases 16 to 18)
                    // runs.
                    if (recordData[4] == 0)
                    {
                        recordData[REC_KIJIS] = 6;
                        bakePhase = 1;
                        SEB[SEB_FIRE] = 40;
                        makeTeppan(ix, -1);
                        recordData[4] = 1;
                        OscHelper.saveRecord(false);
                        AW_PHASE[ix] = 16;
                        setFade(1, -1, 0, -1);
                    }
                    else if (recordData[4] == 1)
                    {
                        // Stage 1 resumes baking: makeTeppan(ix, 0) rebuilds the cells, and
                        // tepSetMode inside it sets the phase.
                        bakePhase = 1;
                        makeTeppan(ix, 0);
                        backEffect = 135;
                        setFade(1, 512, 0, -1);
                        // A tutorial resumed between lessons moves on to the next one instead of
                        // waiting in the step it stopped at.
                        if (tutoPhase == 0x102)
                            tutoPhase = 0x110;
                        else if (tutoPhase == 0x112)
                            tutoPhase = 0x120;
                        if (tutoPhase == 0x100)
                            TutorialFix.setTutoMes(null, TUME_IN_KIJI, 0x101, 260f + tray);
                        playBGM(BGM_GAME, 0);
                    }
                    else if (recordData[4] == 2)
                    {
                        // Stage 2 resumes the topping screen straight in play (mode 2), skipping
                        // the intro of 1040 to 1044.
                        bakePhase = 2;
                        setDirectSiage(ix, 2);
                        setFade(1, 512, 0, -1);
                        AW_PHASE[ix] = 1056;
                        playBGM(BGM_TOPPING, 0);
                        return;
                    }
                    else
                    {
                        // Stage 3 resumes at the scoring. otojuu is 1 here, so the gold grant of
                        // 1090 and the gold message of 1138 pass only when SEB[11] is nonzero.
                        bakePhase = 3;
                        setDirectSiage(ix, 3);
                        otojuu = 1;
                        overObjectPos(drobal[13], 2, 0f, -20f, 0f);
                        setFade(1, 512, 0, -1);
                        AW_PHASE[ix] = 1088;
                        playBGM(BGM_TOPPING, 0);
                        return;
                    }
                    // Phase 16 holds the intro back until renTime, reset here, reaches 10.
                    renTime = 0;
                    break;
                case 16:
                    if (renTime < 10) return;
                    // The cooking animation plays in dropObject[0]; phase 17 waits for it to stop
                    // and removes it.
                    playFan(4, BGM_GAME);
                    ExGraph.makeDirectGOB(dropObject, 0, "ANIME/cooking/effect_cooking", droidOya, 320f, 480f, 150f, 1f, quazero);
                    AW_PHASE[ix] += 1;
                    break;
                case 17:
                    if (dropObject[0].GetComponent<UnityEngine.Animation>().isPlaying) return;
                    killDroid(dropObject, 0, 1);
                    AW_PHASE[ix]++;
                    // The tray parts drop into place over 25 frames.
                    zdexStep1 = 25;
                    break;
                case 18:
                    zdexStep1--;
                    // guntu, clamped to 5, picks the row of both intro tables. For example, with
                    // guntu 3 the delays come from TBL_TEPON_DEMOY 0 to 4 (8, 6, 4, 2, 0).
                    // TBL_TEPON_DEMOS 10 to 14 (0, 1, 2, 10, 10) gives list icons 0 to 2 to the
                    // first three parts and none to the other two.
                    int guntu = recordData[REC_ZAKKA_ST];
                    guntu = guntu < 5 ? guntu : 5;
                    for (int gi = 0; gi < 5; gi++)
                    {
                        int pa;
                        if (guntu == 2 || guntu == 4)
                        {
                            pa = zdexStep1 - TBL_TEPON_DEMOY[gi + 5];
                        }
                        else
                        {
                            pa = zdexStep1 - TBL_TEPON_DEMOY[gi];
                        }
                        // dy uses each part's own frame count pa, so a part with a larger delay
                        // trails behind; its icon is placed 1 lower than the part.
                        float dy = GameSub.calVero(-3f, 2f, pa);
                        overObjectPos(drobal[19 + gi], 2, 0f, 184f - dy + tray, 0f);
                        pa = TBL_TEPON_DEMOS[guntu * 5 - 5 + gi];
                        if (pa < 10)
                        {
                            overObjectPos(drobal[70 + pa], 2, 0f, 185f - dy + tray, 0f);
                        }
                    }
                    // The batter bar frame slides left and stops at -223, where phases 512 and 768
                    // expect it.
                    float wf = -GameSub.calVero(0f, 0.8f, 25 - zdexStep1);
                    if (wf <= -223f)
                    {
                        wf = -223f;
                    }
                    overObjectPos(drobal[25], 4, wf, 0f, 0f);
                    // Once the parts are down, parts 20 to 23 are hung on part 19 so that later
                    // moves of 19 carry the whole tray. The second decrement leaves zdexStep1 at
                    // -1, so the keys get one offset and baking starts in the same frame.
                    if (zdexStep1 > 0) break;
                    setOyakoDroid(drobal, 19, drobal, 20);
                    setOyakoDroid(drobal, 19, drobal, 21);
                    setOyakoDroid(drobal, 19, drobal, 22);
                    setOyakoDroid(drobal, 19, drobal, 23);
                    zdexStep1--;
                    OscHelper.offsetSkey(0, 2, 0f, GameSub.calVero(-3f, 1.5f, zdexStep1), 0f);
                    OscHelper.offsetSkey(1, 2, 0f, -GameSub.calVero(-3f, 1.5f, zdexStep1), 0f);
                    OscHelper.offsetSkey(2, 2, 0f, -GameSub.calVero(-3f, 1.5f, zdexStep1 - 4), 0f);
                    if (zdexStep1 > 0) break;
                    OscHelper.skeyTouch(0, 3, true);
                    backEffect = 135;
                    // tepSetMode(ix, 0) moves the phase to 544 and adds the list cursor and
                    // figures to backEffect 135.
                    tepSetMode(ix, 0);
                    if (tutoPhase == 0x100)
                    {
                        TutorialFix.setTutoMes(null, TUME_IN_KIJI, 0x101, 260f + tray);
                        suspYuge();
                    }
                    break;
                // Back to baking from plating, over 30 frames. The boat slides off to the left
                // while the list or the top board comes back and the keys swap; at 0 the boat is
                // parked at -240.
                case 512:
                    zdexStep1--;
                    ActorPosX[ix] = -GameSub.calVero(0f, 3f, 30 - zdexStep1);
                    overObjectPos(drobal[12], 4, 320f + ActorPosX[ix], 0f, 0f);
                    // Without the list, the top board rises by up to 120; with it, the list icons,
                    // tray and arrows drop back to their line.
                    if (guliMode == 0)
                    {
                        float dy = GameSub.calVero(-3f, 1.5f, 30 - zdexStep1);
                        dy = dy >= 120f ? 120f : dy;
                        overObjectPos(drobal[13], 2, 0f, 100f - dy + tray, 0f);
                    }
                    else
                    {
                        float dy = GameSub.calVero(-3f, 3f, zdexStep1);
                        for (int i = 0; i < barDMax[0]; i++)
                        {
                            if (barManag[0][i] >= 0 && drobal[70 + i] != null && drobal[70 + i].activeSelf)
                                overObjectPos(drobal[70 + i], 2, 0f, 185f - dy + tray, 0f);
                        }
                        overObjectPos(drobal[19], 2, 0f, 184f - dy + tray, 0f);
                        overObjectPos(drobal[15], 2, 0f, 190f - dy + tray, 0f);
                        overObjectPos(drobal[16], 2, 0f, 190f - dy + tray, 0f);
                    }
                    // The batter bar comes back only while batter is left.
                    if (recordData[REC_KIJIS] > 0)
                    {
                        kijiUse = false;
                        // The bar sits 34 to the left per pour used: 6 left puts it at 0, 3 left
                        // at -102, and none at -204.
                        kijiBarX = recordData[REC_KIJIS] * 34 - 204;
                        float dy = GameSub.calVero(-3f, 2f, zdexStep1);
                        overObjectPos(drobal[25], 4, -223f - dy, 0f, 0f);
                        overObjectPos(drobal[24], 4, kijiBarX - dy, 0f, 0f);
                    }
                    OscHelper.offsetSkey(0, 2, 0f, GameSub.calVero(-3f, 1.5f, zdexStep1), 0f);
                    OscHelper.offsetSkey(1, 2, 0f, -GameSub.calVero(-3f, 1.5f, zdexStep1), 0f);
                    OscHelper.offsetSkey(2, 2, 0f, -GameSub.calVero(-3f, 1.5f, zdexStep1 - 4), 0f);
                    OscHelper.offsetSkey(3, 6, -GameSub.calVero(-3f, 1.5f, 30 - zdexStep1), 0f, 0f);
                    if (zdexStep1 == 0)
                    {
                        backEffect |= 2;
                        overObjectPos(drobal[12], 4, -240f, 0f, 0f);
                        // Plated pieces ride the boat, which is off screen while baking, so they
                        // are hidden; tepSetMode(ix, 1) shows them again.
                        for (int i = 0; i < funeVol; i++)
                        {
                            takoObject[fune[i]].SetActive(false);
                        }
                        OscHelper.skeyTouch(0, 3, true);
                        OscHelper.skeyTouch(3, 2, false);
                        tepSetMode(ix, 0);
                    }
                    break;
                // Closes the list once no cell needs it any more. The board and icons slide for 60
                // frames, then the list is erased and baking goes on without it.
                case 528:
                    zdexStep1--;
                    float sy = GameSub.calVero(-1f, 0.5f, 60 - zdexStep1);
                    sy = sy >= 120f ? 120f : sy;
                    overObjectPos(drobal[13], 2, 0f, 100f - sy + tray, 0f);
                    for (int i = 0; i < barDMax[0]; i++)
                    {
                        if (barManag[0][i] >= 0)
                        {
                            overObjectPos(drobal[70 + i], 2, 0f, 185f - sy + tray, 0f);
                        }
                    }
                    overObjectPos(drobal[19], 2, 0f, 184f - sy + tray, 0f);
                    if (zdexStep1 == 0)
                    {
                        guliMode = 0;
                        eraseGuList();
                        OscHelper.skeyTouch(0, 3, true);
                        tepSetMode(ix, 0);
                    }
                    break;
                case 544: // 調理中
                    // While a tutorial message is up, nothing on the griddle takes input.
                    if (tutoStop) return;
                    // Tutorial chain. Each lesson passes on a following tutoPhase value, which the
                    // input code and bakeAction test later (0x111 for the ingredient on cell 4,
                    // 0x131 for the turn). 0x130 waits until cell 4's first bottom has set (state
                    // 8 or more) before asking for the turn.
                    if (tutoPhase == 0x110)
                    {
                        TutorialFix.setTutoMes(null, TUME_IN_GU, 0x111, 260f + tray);
                        suspYuge();
                        break;
                    }
                    else if (tutoPhase == 0x120)
                    {
                        TutorialFix.setTutoMes(null, TUME_SETU_FIRE, 0x130, 260f + tray);
                        suspYuge();
                        break;
                    }
                    else if (tutoPhase == 0x130)
                    {
                        if (takoState[4] >= 8)
                        {
                            TutorialFix.setTutoMes(null, TUME_WANT_TURN, 0x131, 260f + tray);
                            suspYuge();
                            break;
                        }
                    }
                    else if (tutoPhase == 0x140)
                    {
                        TutorialFix.setTutoMes(null, TUME_TURN_AFTER, 0x141, 260f + tray);
                        suspYuge();
                        break;
                    }
                    else if (tutoPhase == 0x141 && takoState[4] == 24)
                    {
                        // The turned piece has browned a little on its second side: the done-baking key.
                        TutorialFix.setTutoMes(null, TUME_YAKETA, 0x142, 260f + tray);
                        suspYuge();
                        break;
                    }
                    else if (tutoPhase == 0)
                    {
                        // Outside the tutorial, the recipe hint shows only on the first visit,
                        // marked by bit 0x100 of recordData[6].
                        if ((recordData[6] & 0x100) == 0)
                        {
                            recordData[6] |= 0x100;
                            TutorialFix.setTutoMes(null, TUME_INGAME_RECIPE, -1, 260f + tray);
                            suspYuge();
                            break;
                        }
                        else if (emptyGu)
                        {
                            emptyGu = false;
                            recordData[6] |= 0x800;
                            TutorialFix.setTutoMes(null, 49, -1, 260f + tray);
                            suspYuge();
                            break;
                        }
                    }
                    resumeYuge();
                    // A handled key ends the griddle input for this frame.
                    if (checkTepKey(ix)) break;
                    OscHelper.tst1 = curMode;
                    OscHelper.tst2 = barCancel[0] ? 1 : 0;
                    // With no piece held, this branch handles list drag and drop, the heat slider,
                    // shelf taps, pouring and grabbing; a held piece goes to the else branch.
                    if (toMode < 0)
                    {
                        if (guliMode > 0)
                        {
                            OscHelper.moveMegaPanel(0);
                        }
                        if (guliMode > 0 && EVT_DROP)
                        {
                            // curMode 2 blinks where the item was let go. Touching that spot
                            // again, or a cell that can take an ingredient, picks the item up
                            // again as curMode 3.
                            if (curMode == 2)
                            {
                                if (OscHelper.touchCircle(lastCurX, lastCurY, 60f))
                                {
                                    curMode = 3;
                                }
                                else
                                {
                                    for (int k = 0; k < 6; k++)
                                    {
                                        // A cell takes an ingredient in state 2 (poured) or 8 to
                                        // 10 (first bottom set, not yet turned), provided no
                                        // earlier ingredient is still falling into it.
                                        if (takoState[k] == 2 || takoState[k] >= 8 && takoState[k] <= 10)
                                        {
                                            if (takoGuIn[tepa[k]] <= 0 && touchTako(k, 80f))
                                            {
                                                curMode = 3;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (barCancel[0] &&
                                OscHelper.touchArea(0f, 125f + tray, 640f, 120f))
                            {
                                // The slot under the finger is x minus the panel offset, the
                                // scroll and the 20 margin, divided by the 120 slot width. For
                                // example, tuX 275 with no offset or scroll gives (275 - 20) / 120
                                // = 2 after truncation.
                                int gux0 = (int)((tuX - megaX[0] - 20f - barMega[0]) / FULPO_Y);
                                // The slot must be on the visible page, inside the list, and not
                                // the one already held.
                                if (gux0 >= barOfs[0] && gux0 <= barOfs[0] + barDMax[0] - 1 && gux0 < barMax[0] && gux0 != barHold[0])
                                {
                                    // The item code must be below 512 and its stock nonzero; a
                                    // negative stock counts as unlimited and passes.
                                    if ((decoInt(barArray[0][barPlus[0] + gux0]) < 512 &&
                                        decoCS(barVArray[0][barVPlus[0] + gux0]) != 0))
                                    {
                                        playSE(7, 1, 10);
                                        changeGuHold(gux0, true);
                                        guCursorOn();
                                        lastCurX = tuX;
                                        lastCurY = tuY;
                                    }
                                }
                            }
                            // A drop that picked nothing up ends the blinking hold.
                            if (curMode == 2)
                            {
                                changeGuHold(-1, true);
                            }
                        }
                        if (guliMode > 0) syncGuList();
                        if (EVT_DOWN)
                        {
                            // The heat slider inverts contTepFire's knob position 286 + 2.2 per
                            // step. For example, tuX 396 gives (396 - 286) / 2.2 = 50; touches
                            // left of 286 give 0 and right of 506 give 100.
                            if (OscHelper.touchArea(246f, 870f + tray, 300f, 90f))
                            {
                                int gu1 = (int)((tuX - 106f - 180f) / 2.2f);
                                int gu2 = SEB[SEB_FIRE];
                                SEB[SEB_FIRE] = gu1 < 0 ? 0 : gu1 > 100 ? 100 : gu1;
                                // Crossing 75 from below vibrates the device and plays the fire
                                // sound; moving around above 75 does not repeat it.
                                if (gu2 < 75 && SEB[SEB_FIRE] >= 75)
                                {
                                    VibrateDevice();
                                    playSE(SE_FIRE, 2, -1);
                                }
                            }
                            // With the list closed, a touch on the shelf opens a 10-frame window
                            // in which the BACKJOB figures check for a hit.
                            if (guliMode == 0 && OscHelper.touchArea(0f, 125f + tray, 640f, 120f))
                            {
                                chibiTapT = 10;
                                chibiTapX = tuX;
                                chibiTapY = tuY;
                            }
                        }
                        else if (guliMode > 0)
                        {
                            // The finger is up while an item follows it. A cell that can take the
                            // item receives it; otherwise a quick tap leaves the item blinking
                            // (2), and any other release sends it back to its slot.
                            if (curMode == 1 || curMode == 3)
                            {
                                for (int k = 0; k < 6; k++)
                                {
                                    if (takoState[k] == 2 || takoState[k] >= 8 && takoState[k] <= 10)
                                    {
                                        if (takoGuIn[tepa[k]] <= 0 && touchTako(k, 80f))
                                        {
                                            // In the tutorial only cell 4 is accepted; another
                                            // cell shows a warning and sends the item home.
                                            if (tutoPhase == 0x111)
                                            {
                                                if (k == 4)
                                                    tutoPhase++;
                                                else
                                                {
                                                    TutorialFix.setTutoMes(null, TUME_NG_GU, -1, 260f + tray);
                                                    suspYuge();
                                                    curReturn = barHold[0];
                                                    curMode = -1;
                                                    changeGuHold(-1, false);
                                                    return;
                                                }
                                            }
                                            else if (takoGu[tepa[k]] >= 10)
                                            {
                                                // A piece takes ten ingredients at most; the
                                                // eleventh is refused with a warning and flies back.
                                                TutorialFix.setTutoMes(null, TUME_WARN_GUV, -1, 260f + tray);
                                                suspYuge();
                                                curReturn = barHold[0];
                                                curMode = -1;
                                                changeGuHold(-1, false);
                                                return;
                                            }
                                            playSE(19, 1, -1);
                                            dropGuStart(k);
                                            // bt2 keeps the held slot across the let-go so its
                                            // stock can still be lowered.
                                            int bt2 = barHold[0];
                                            changeGuHold(-1, true);
                                            barVolmDown(bt2, 0);
                                            return;
                                        }
                                    }
                                }
                                if (TAP_TON)
                                {
                                    curMode = 2;
                                    return;
                                }
                                curReturn = barHold[0];
                                curMode = -1;
                                changeGuHold(-1, false);
                                return;
                            }
                            else if (curMode != 2)
                            {
                                changeGuHold(-1, true);
                            }
                        }
                        if (curMode <= 0)
                        {
                            // Nothing held: a tap on an empty cell pours batter there while any is
                            // left. The piece number is 6 minus the batter left, so with 6 left
                            // piece 0 is poured and with 1 left piece 5; pieces are numbered in
                            // pour order.
                            if (TAP_UP)
                            {
                                for (int k = 0; k < 6; k++)
                                {
                                    if (takoState[k] == 0 && recordData[REC_KIJIS] > 0
                                        && touchTako(k, 120f))
                                    {
                                        if (tutoPhase == 0x101)
                                        {
                                            if (k == 4)
                                                tutoPhase++;
                                            else
                                            {
                                                TutorialFix.setTutoMes(null, TUME_NG_KIJI, -1, 260f + tray);
                                                suspYuge();
                                                return;
                                            }
                                        }
                                        // otojuu alternates the pour sound between variants 1 and
                                        // 2.
                                        playSE(SE_TANE, 1 + (otojuu++ & 1), -1);
                                        dropLiquid(k, 6 - recordData[REC_KIJIS], 0);
                                        yugeStart(k, 0, 10f, 0f);
                                        recordData[REC_KIJIS]--;
                                        break;
                                    }
                                }
                            }
                            else if (EVT_DOWN)
                            {
                                for (int k = 0; k < 6; k++)
                                {
                                    // A low nibble of 8 or more selects states 8, 9, 10 and 24: a
                                    // set but unturned piece or a finished one. State 16, turned
                                    // but not yet set, cannot be grabbed.
                                    if ((takoState[k] & 15) >= 8 && touchTako(k, 120f))
                                    {
                                        // In the tutorial, before the turn lesson, cell 4 must get
                                        // its ingredient before it can be grabbed.
                                        if (tutoPhase > 0 && tutoPhase < 0x140 && k == 4 &&
                                            takoState[k] < 16 && takoGu[tepa[k]] == 0)
                                        {
                                            TutorialFix.setTutoMes(null, TUME_GUIN_NG, -1, 260f + tray);
                                            suspYuge();
                                            break;
                                        }
                                        // Grabbing ends any earlier hold on the cell and starts
                                        // the roll from the touched depth; each grab counts in
                                        // BAKED_TAP.
                                        float zing = calTakoZ(k, tuX, tuY);
                                        tacoEnd(k);
                                        tacoStart(k, 1, tuX, tuY, zing);
                                        toMode = k;
                                        recordBake[tepa[k]][BAKED_TAP]++;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // While held, the drag keeps rolling the piece as long as the finger stays
                        // within 150 of the cell; otherwise the piece is let go.
                        if (EVT_DOWN && touchTako(toMode, 150f))
                        {
                            float zing = calTakoZ(toMode, tuX, tuY);
                            tacoMove(toMode, 1, tuX, tuY, zing);
                            // Only an unturned piece (below 16) can turn, and the turn is taken
                            // once its first bottom faces up far enough.
                            if (takoState[toMode] < 16 && checkTurn(toMode))
                            {
                                playSE(SE_TURN, 1 + (otojuu++ & 1), -1);
                                // State 4 lets bakeAction ease the piece to 180 degrees over 10
                                // frames. checkYakare with 1 sounds how the first bottom came out.
                                makeTakoTarget(toMode, true);
                                takoState[toMode] = 4;
                                checkYakare(toMode, 1);
                                yugeStart(toMode, 300, 20f, 0f);
                                toMode = -1;
                                // After a turn, if no cell needs the list any more, it slides away
                                // in phase 528 with the upper keys off.
                                if (!checkNeedGuList())
                                {
                                    zdexStep1 = 60;
                                    OscHelper.skeyTouch(0, 3, false);
                                    AW_PHASE[ix] = 528;
                                }
                            }
                        }
                        else
                        {
                            offHoldTako();
                        }
                    }
                    break;
                // Done baking, the mirror of 512. Over 30 frames the boat slides in, the list or
                // board and the batter bar leave, and the plating keys come in; at 0 phase 800
                // starts.
                case 768: // 調理終了
                    zdexStep1--;
                    ActorPosX[ix] = -GameSub.calVero(0f, 3f, zdexStep1);
                    overObjectPos(drobal[12], 4, 320f + ActorPosX[ix], 0f, 0f);
                    if (guliMode == 0)
                    {
                        float dy = GameSub.calVero(-3f, 1.5f, zdexStep1);
                        dy = dy >= 120f ? 120f : dy;
                        overObjectPos(drobal[13], 2, 0f, 100f - dy + tray, 0f);
                    }
                    else
                    {
                        float dy = GameSub.calVero(-3f, 3f, 30 - zdexStep1);
                        for (int i = 0; i < barDMax[0]; i++)
                        {
                            if (barManag[0][i] >= 0)
                            {
                                overObjectPos(drobal[70 + i], 2, 0f, 185f - dy + tray, 0f);
                            }
                        }
                        overObjectPos(drobal[19], 2, 0f, 184f - dy + tray, 0f);
                        overObjectPos(drobal[15], 2, 0f, 190f - dy + tray, 0f);
                        overObjectPos(drobal[16], 2, 0f, 190f - dy + tray, 0f);
                    }
                    if (recordData[REC_KIJIS] > 0)
                    {
                        kijiUse = false;
                        kijiBarX = recordData[REC_KIJIS] * 34 - 204;
                        float dy = GameSub.calVero(-3f, 2f, 30 - zdexStep1);
                        overObjectPos(drobal[25], 4, -223f - dy, 0f, 0f);
                        overObjectPos(drobal[24], 4, kijiBarX - dy, 0f, 0f);
                    }
                    OscHelper.offsetSkey(0, 2, 0f, GameSub.calVero(-3f, 1.5f, 30 - zdexStep1), 0f);
                    OscHelper.offsetSkey(1, 2, 0f, -GameSub.calVero(-3f, 1.5f, 30 - zdexStep1), 0f);
                    OscHelper.offsetSkey(2, 2, 0f, -GameSub.calVero(-3f, 1.5f, 30 - zdexStep1 - 4), 0f);
                    OscHelper.offsetSkey(3, 6, -GameSub.calVero(-3f, 1.5f, zdexStep1), 0f, 0f);
                    if (zdexStep1 == 0)
                    {
                        OscHelper.skeyTouch(0, 3, false);
                        OscHelper.skeyTouch(3, 2, true);
                        tepSetMode(ix, 1);
                        // In the tutorial the plating hint shows once, marked by bit 0x04 of
                        // recordData[2].
                        if (tutoPhase > 0 && (recordData[2] & 0x04) == 0)
                        {
                            recordData[2] |= 0x04;
                            TutorialFix.setTutoMes(null, TUME_FUNE, -1, 260f + tray);
                            suspYuge();
                            break;
                        }
                    }
                    break;
                case 800: // ひっくり返しモード
                    if (tutoStop) return;
                    resumeYuge();
                    if (checkTepKey(ix)) break;
                    // Plating: dropping on a finished piece (24) while a plate is free lifts it.
                    // Its steam stops at once and phase 816 carries it.
                    if (EVT_DROP)
                    {
                        for (int k = 0; k < 6; k++)
                        {
                            if (funeVol < 6 && takoState[k] == 24 && touchTako(k, 100f))
                            {
                                hirota = k;
                                tacoEnd(k);
                                takoState[k] = 32;
                                takoSlide[k] = 0;
                                yugeStart(k, -1, 0f, 0f);
                                AW_PHASE[ix] = 816;
                                return;
                            }
                        }
                    }
                    if (EVT_DOWN && OscHelper.touchArea(246f, 870f + tray, 300f, 90f))
                    {
                        int gu1 = (int)((tuX - 106f - 180f) / 2.2f);
                        int gu2 = SEB[SEB_FIRE];
                        SEB[SEB_FIRE] = gu1 < 0 ? 0 : gu1 > 100 ? 100 : gu1;
                        if (gu2 < 75 && SEB[SEB_FIRE] >= 75)
                        {
                            VibrateDevice();
                            playSE(SE_FIRE, 2, -1);
                        }
                    }
                    break;
                case 816: // ひっくり返し中
                    if (tutoStop) return;
                    resumeYuge();
                    // Each frame the finger stays down lifts the piece 10 higher. After 10 frames
                    // it is off the griddle at depth 150 and follows the finger in 817. Letting go
                    // earlier sends it back as state 34.
                    if (EVT_DOWN)
                    {
                        takoSlide[hirota]++;
                        setObjectPos(takoObject[tepa[hirota]], takoPX[hirota], takoPY[hirota] - takoSlide[hirota] * 10f + tray, takoPZ[hirota]);
                        if (takoSlide[hirota] == 10)
                        {
                            setObjectPos(takoObject[tepa[hirota]], takoPX[hirota], takoPY[hirota] - 100f + tray, 150f);
                            AW_PHASE[ix] += 1;
                        }
                    }
                    else
                    {
                        takoState[hirota] = 34;
                        AW_PHASE[ix] = 800;
                    }
                    break;
                case 817: // ひっくり返し完了
                    if (tutoStop) return;
                    resumeYuge();
                    if (EVT_DOWN)
                    {
                        traceHaveTako();
                    }
                    else
                    {
                        // A drop on the top 240 of the screen sends the piece flying from the drop
                        // point to plate funeVol (state 49). The plate order and the piece's plate
                        // index are recorded at once.
                        if (OscHelper.touchArea(0f, 0f + tray, 640f, 240f))
                        {
                            playSE(SE_SARA, 1, -1);
                            takoState[hirota] = 49;
                            takoSlide[hirota] = 0;
                            takoBaDlt[hirota] = funeVol;
                            takoTmpX[hirota] = tuX;
                            takoTmpY[hirota] = tuY - 20f;
                            fune[funeVol] = tepa[hirota];
                            recordBake[tepa[hirota]][BAKED_INDEX] = funeVol++;
                            AW_PHASE[ix] = 800;
                            // The tutorial's first piece carried to the plate: its cell is free for another.
                            if (tutoPhase > 0 && (recordData[2] & 0x08) == 0)
                            {
                                recordData[2] |= 0x08;
                                TutorialFix.setTutoMes(null, TUME_FUNE_SPACE, -1, 260f + tray);
                                suspYuge();
                            }
                        }
                        else
                        {
                            // A drop elsewhere lets an empty cell within 80 take the piece, which
                            // glides there as state 33; anywhere else the piece glides back to its
                            // own cell.
                            bool jnsw = false;
                            for (int i = 0; i < 6; i++)
                            {
                                if (i == hirota) continue;
                                else if (takoState[i] == 0 && touchTako(i, 80f))
                                {
                                    playSE(16, 1, -1);
                                    // The piece now belongs to cell i: tepa and tatep are both
                                    // moved and its old cell is emptied.
                                    recordBake[tepa[hirota]][BAKED_INDEX] = i;
                                    takoState[i] = 33;
                                    tepa[i] = tepa[hirota];
                                    tatep[tepa[hirota]] = i;
                                    takoState[hirota] = 0;
                                    AW_PHASE[ix] = 800;
                                    jnsw = true;
                                    break;
                                }
                            }
                            if (!jnsw)
                            {
                                takoState[hirota] = 33;
                                AW_PHASE[ix] = 800;
                            }
                        }
                    }
                    break;
                case 832:
                    // Waits for bakeAction to end plating mode once no piece is in flight; the
                    // tutorial then moves to its topping lesson (512 is 0x200).
                    if (tepMode == 1) return;
                    if (tutoPhase > 0)
                        tutoPhase = 512;
                    // After 30 frames of rest, the boat slides right until it passes 560, and the
                    // screen fades toward the topping load.
                    AW_COUNT0[ix] = 30;
                    AW_PHASE[ix] += 1;
                    break;
                case 833:
                    AW_COUNT0[ix]--;
                    if (AW_COUNT0[ix] > 0) return;
                    zdexStep1 = 0;
                    AW_PHASE[ix] += 1;
                    break;
                case 834:
                    zdexStep1++;
                    ActorPosX[ix] = GameSub.calVero(0f, 3f, zdexStep1);
                    overObjectPos(drobal[12], 4, 320f + ActorPosX[ix], 0f, 0f);
                    if (ActorPosX[ix] >= 560f)
                    {
                        setFade(129, 256, 0, -1);
                        AW_PHASE[ix] = 1024;
                        noTouch = false;
                    }
                    break;
                // Recipe book from the griddle: everything is let go, the steam pauses and the
                // screen fades.
                case 1536:
                    offHoldTako();
                    changeGuHold(-1, true);
                    suspYuge();
                    backEffect = 0;
                    setFade(129, 512, 0, -1);
                    AW_PHASE[ix] += 1;
                    break;
                case 1537:
                    if (!checkFade(true)) return;
                    // The save and the kept angles are written before the griddle objects are
                    // removed.
                    gameSave();
                    suspTeppan(false);
                    killDroid(droDia);
                    GameMain.seniFix(false, true, false);
                    // The target index plus 0x1000 goes to bootZukan; phase 1538 waits until
                    // zukanBusy drops below 256.
                    Character.bootZukan(recordData[REC_YOTARGET] + 0x1000, 1);
                    AW_PHASE[ix] += 1;
                    break;
                case 1538:
                    if (zukanBusy >= 256)
                        return;
                    OscHelper.banOff();
                    filoSetArray(GameMain.RLT_COOK);
                    OscHelper.makePipe();
                    AW_PHASE[ix] += 1;
                    break;
                case 1539:
                    if (!checkLoad()) return;
                    playBGM(BGM_GAME, 0);
                    // makeTeppan(ix, 2) rebuilds the griddle, and tepSetMode inside it sets the
                    // phase, so no phase is set here.
                    makeTeppan(ix, 2);
                    setFade(1, 512, 0, -1);
                    resumeYuge();
                    break;
                case 1024:
                    // Into topping. The pieces are unhooked and their rotations kept in takoAngle
                    // before initFuriData reorders records, heat and angles into plate order.
                    // saveAllTakoImage then reads each plate's colour from object fune[j]. Stage 2
                    // is saved before takoReset removes the objects.
                    if (!checkFade(true)) return;
                    OscHelper.makePipe();
                    for (int i = 0; i < 6; i++)
                    {
                        takoObject[i].transform.parent = null;
                        takoAngle[i * 4 + 0] = takoObject[i].transform.rotation.x;
                        takoAngle[i * 4 + 1] = takoObject[i].transform.rotation.y;
                        takoAngle[i * 4 + 2] = takoObject[i].transform.rotation.z;
                        takoAngle[i * 4 + 3] = takoObject[i].transform.rotation.w;
                    }
                    initFuriData(true);
                    saveAllTakoImage();
                    recordData[4] = 2;
                    OscHelper.saveRecord(true);
                    takoReset();
                    backEffect = 0;
                    safeMemory(3600);
                    // GAP_GO_SIAGE hands control to another job; phase 1028 waits until gamePhase
                    // is back below GAP_GEND.
                    gamePhase = GAP_GO_SIAGE;
                    AW_PHASE[ix] = 1028;
                    break;
                case 1028:
                    if (gamePhase >= GAP_GEND)
                        return;
                    filoSetArray(GameMain.RLT_SIAGE);
                    AW_PHASE[ix] += 1;
                    break;
                case 1029:
                    if (!checkLoad()) return;
                    // Builds the topping screen in mode 0 with the board parked up; the intro of
                    // 1040 to 1044 then slides the list in.
                    AW_ASTS[ix] |= 65536;
                    funeVol = 0;
                    bakePhase = 2;
                    setDirectSiage(ix, 0);
                    AW_PHASE[ix] = 1040;
                    setFade(1, 256, 0, -1);
                    break;
                case 1040:
                    if (!checkFade(true)) return;
                    playFan(4, BGM_TOPPING);
                    ExGraph.makeDirectGOB(dropObject, 0, "ANIME/topping/effect_topping", droidOya, 320f, 480f, 150f, 1f, quazero);
                    AW_PHASE[ix] += 1;
                    break;
                case 1041:
                    if (dropObject[0].GetComponent<UnityEngine.Animation>().isPlaying)
                        return;
                    killDroid(dropObject, 0, 1);
                    // The board and list slide in over 20 frames; jumping straight to 1044 runs
                    // the first frame at once.
                    zdexStep1 = 20;
                    AW_PHASE[ix] = 1044;
                    goto case 1044;
                case 1044:
                    zdexStep1--;
                    float yt1 = GameSub.calVero(-3f, 2f, zdexStep1);
                    overObjectPos(drobal[13], 2, 0f, 100f - (yt1 > 120f ? 120f : yt1) + tray, 0f);
                    for (int i = 0; i < 5; i++)
                    {
                        overObjectPos(drobal[19], 2, 0f, 184f - yt1 + tray, 0f);
                        if (barManag[0][i] >= 0)
                        {
                            overObjectPos(drobal[70 + i], 2, 0f, 185f - yt1 + tray, 0f);
                        }
                    }
                    if (zdexStep1 > 0) break;
                    setSiageSkey();
                    // The topping keys are set, and backEffect 16 runs the topping cursor.
                    backEffect = 16;
                    AW_PHASE[ix] = 1056;
                    break;
                case 1056: // ふりかける モード中
                    if (tutoStop) return;
                    resumeYuge();
                    // The tutorial shows its first topping message; outside it a hint shows once,
                    // marked by bit 0x200 of recordData[6].
                    if (tutoPhase == 0x200)
                    {
                        TutorialFix.setTutoMes(null, TUME_SIAGE_TOP, 0x201, 260f + tray);
                        suspYuge();
                        break;
                    }
                    else if (tutoPhase == 0)
                    {
                        if ((recordData[6] & 0x200) == 0)
                        {
                            recordData[6] |= 0x200;
                            TutorialFix.setTutoMes(null, 51, -1, 260f + tray);
                            suspYuge();
                            break;
                        }
                    }
                    // Menu: steam and powder pause, the batch is saved, and 2816 opens the menu
                    // with the keys off.
                    if (checkST(0))
                    {
                        playSE(SE_SCROLL, 1, -1);
                        skeyReset();
                        changeTopHold(-1, true);
                        suspYuge();
                        for (int i = 0; i < 6; i++)
                        {
                            if (konaObject[i] != null)
                                konapa[i].Pause(true);
                        }
                        backEffect = 0;
                        gameSave();
                        OscHelper.banOn();
                        AW_PHASE[ix] = 2816;
                        break;
                    }
                    else if (checkST(1))
                    {
                        // In the tutorial, a finish with no seasoned plate is refused once with a
                        // hint; bit 0x100 of recordData[2] lets a second press through.
                        if (tutoPhase == 0x201 && (recordData[2] & 0x100) == 0)
                        {
                            int sflag;
                            for (sflag = 0; sflag < 6; sflag++)
                            {
                                if (siageFlag[sflag] > 0)
                                {
                                    break;
                                }
                            }
                            if (sflag == 6)
                            {
                                recordData[2] |= 0x100;
                                skeyAgain(1);
                                TutorialFix.setTutoMes(null, TUME_SIAGE_NG, -1, 260f + tray);
                                suspYuge();
                                break;
                            }
                        }
                        playSE(SE_DECIDE, 0, -1);
                        if (tutoPhase > 0)
                            tutoPhase = 0x300;
                        skeyReset();
                        // tepMode 0 lets actionTopping clear the seasoned marks. Phase 1072 waits
                        // until every plate's flag is 0, so sprinkles still falling land first.
                        tepMode = 0;
                        changeTopHold(-1, true);
                        syncFuriList();
                        zdexStep1 = 60;
                        for (int i = 0; i < 6; i++)
                        {
                            yugeStart(i, -2, 0f, 0f);
                        }
                        AW_PHASE[ix] = 1072;
                        break;
                    }
                    else if (checkST(2))
                    {
                        AW_PHASE[ix] = PHP_SIAGE_ZUKAN;
                        break;
                    }
                    OscHelper.moveMegaPanel(0);
                    if (EVT_DROP)
                    {
                        int can = 0;
                        // curMode 2 (blinking) or 5 (chosen, cursor at home): touching the let-go
                        // point picks the topping up as 3, and touching a plate as 4.
                        if (curMode == 2 || curMode == 5)
                        {
                            if (OscHelper.touchCircle(lastCurX, lastCurY, 60f))
                            {
                                curMode = 3;
                                can++;
                            }
                            else
                            {
                                for (int k = 5; k >= 0; k--)
                                {
                                    if (OscHelper.touchCircle(TBL_POS_FUNE_SIAGE[k * 3 + 0], TBL_POS_FUNE_SIAGE[k * 3 + 1] + tray, 80f))
                                    {
                                        curMode = 4;
                                        can++;
                                        break;
                                    }
                                }
                            }
                        }
                        if (can == 0)
                        {
                            // Nothing was resumed, so a touch on the list (from y 114) picks a
                            // slot with stock. The held slot can be picked again only when curMode
                            // is 0.
                            if (barCancel[0] && OscHelper.touchArea(0f, 114f + tray, 640f, 120f))
                            {
                                int gux0 = (int)((tuX - megaX[0] - 20f - barMega[0]) / FULPO_Y);
                                if (gux0 >= barOfs[0] && gux0 <= barOfs[0] + barDMax[0] - 1 && gux0 < barMax[0])
                                {
                                    if (gux0 != barHold[0] || curMode == 0)
                                    {
                                        if (decoCS(barVArray[0][barVPlus[0] + gux0]) != 0)
                                        {
                                            playSE(7, 1, 10);
                                            changeTopHold(gux0, true);
                                            lastCurX = tuX;
                                            lastCurY = tuY;
                                            can++;
                                        }
                                    }
                                }
                            }
                            if (can == 0)
                            {
                                // A drop on neither the list nor a plate sends the cursor home
                                // over the chosen slot.
                                homeFuriCursor();
                            }
                        }
                    }
                    syncFuriList();
                    if (!EVT_DOWN)
                    {
                        // Finger up while following: over a plate, the plate gets a sprinkle.
                        // Elsewhere, a quick tap leaves the topping blinking, a plate hold (4)
                        // goes home, and any other hold flies back to its slot.
                        if (curMode == 1 || curMode == 3 || curMode == 4)
                        {
                            int k;
                            for (k = 5; k >= 0; k--)
                            {
                                if (OscHelper.touchCircle(TBL_POS_FUNE_SIAGE[k * 3 + 0], TBL_POS_FUNE_SIAGE[k * 3 + 1] + tray, 80f))
                                {
                                    goTopping(k);
                                    homeFuriCursor();
                                    break;
                                }
                            }
                            if (k < 0)
                            {
                                if (TAP_TON)
                                {
                                    curMode = 2;
                                    break;
                                }
                                if (curMode == 4)
                                {
                                    homeFuriCursor();
                                    break;
                                }
                                curReturn = barHold[0];
                                curMode = -1;
                                break;
                            }
                        }
                        else if (barHold[0] >= 0 && TAP_UP)
                        {
                            // A topping stays chosen after a sprinkle, so a tap on another plate
                            // seasons it too without picking from the list again.
                            for (int k = 5; k >= 0; k--)
                            {
                                if (OscHelper.touchCircle(TBL_POS_FUNE_SIAGE[k * 3 + 0], TBL_POS_FUNE_SIAGE[k * 3 + 1] + tray, 80f))
                                {
                                    goTopping(k);
                                    homeFuriCursor();
                                    break;
                                }
                            }
                        }
                    }
                    actionTopping();
                    break;
                // Waits until every sprinkle has landed and every seasoned mark has cleared
                // (tepMode is 0 after the finish key).
                case 1072:
                    actionTopping();
                    int rest;
                    for (rest = 0; rest < 6; rest++)
                    {
                        if (siageFlag[rest] > 0)
                        {
                            break;
                        }
                    }
                    if (rest < 6)
                        return;
                    zdexStep1 = 60;
                    AW_PHASE[ix]++;
                    goto case 1073;
                case 1073:
                    // The board, list and arrows slide out over 60 frames; once the slide passes
                    // 120, the header follows.
                    if (zdexStep1 > 0)
                    {
                        zdexStep1--;
                        float yt2 = GameSub.calVero(-1f, 0.5f, 60 - zdexStep1);
                        overObjectPos(drobal[13], 2, 0f, 100f - yt2 + tray, 0f);
                        if (yt2 > 120f)
                        {
                            overObjectPos(drobal[2], 2, 0f, 120f - yt2 + tray, 0f);
                        }
                        for (int i = 0; i < barDMax[0]; i++)
                        {
                            if (barManag[0][i] >= 0)
                            {
                                overObjectPos(drobal[70 + i], 2, 0f, 185f - yt2 + tray, 0f);
                            }
                        }
                        overObjectPos(drobal[19], 2, 0f, 184f - yt2 + tray, 0f);
                        overObjectPos(drobal[15], 2, 0f, 190f - yt2 + tray, 0f);
                        overObjectPos(drobal[16], 2, 0f, 190f - yt2 + tray, 0f);
                    }
                    if (zdexStep1 > 0) break;
                    // Stage 3 is saved. otojuu 0 marks a pass through topping for the gold grant,
                    // and the board and header are removed.
                    for (int i = 0; i < 6; i++)
                    {
                        checkTopClose(i);
                    }
                    bakePhase = 3;
                    recordData[4] = 3;
                    OscHelper.saveRecord(false);
                    otojuu = 0;
                    backEffect = 32;
                    eraseGuList();
                    killDroid(drobal, 13, 2);
                    killDroid(drobal, 2, 1);
                    safeMemory(3600);
                    goto case 1088;
                case 1088:
                    OscHelper.banOff();
                    // AW_COUNT2 keeps the target's book state as read before checkEvoTako runs;
                    // phase 1122 picks its messages by it.
                    int fu1 = recordData[REC_YOTARGET];
                    AW_COUNT2[ix] = zukanData[fu1][0];
                    checkEvoTako();
                    cookResult = false;
                    // cookResult is set when any of the six results equals the target.
                    for (int i = 0; i < 6; i++)
                    {
                        if (metaResult[i] == fu1)
                        {
                            cookResult = true;
                            break;
                        }
                    }
                    for (int i = 0; i < 6; i++)
                    {
                        yugeStart(i, -2, 0f, 0f);
                    }
                    // One EVO_TAKOYAKI act is made per plate and each plate's flag is cleared;
                    // 1089 waits until every plate's coutRet is nonzero.
                    coutBase = new Color[6][];
                    GameMain.makeCoutAct(6, 1);
                    zdexStep1 = 0;
                    for (int i = 0; i < funeVol; i++)
                    {
                        makeAct(EVO_TAKOYAKI, 5, i);
                        siageFlag[i] = 0;
                    }
                    AW_DROID[ix] = new GameObject[1];
                    GameMain.drawComuKuru(AW_DROID[ix], 0);
                    AW_PHASE[ix] = 1089;
                    break;
                case 1089:
                    GameMain.actionComuKuru(AW_DROID[ix], 0);
                    for (int i = 0; i < funeVol; i++)
                    {
                        if (coutRet[i] == 0)
                        {
                            return;
                        }
                    }
                    killDroid(AW_DROID[ix], 0, 1);
                    AW_DROID[ix] = null;
                    // Each plate's flag is set to 1, and 1090 waits until all plated ones are back
                    // to 0.
                    for (int i = 0; i < funeVol; i++)
                    {
                        siageFlag[i] = 1;
                    }
                    AW_PHASE[ix] = 1090;
                    break;
                case 1090:
                    for (int i = 0; i < funeVol; i++)
                    {
                        if (siageFlag[i] > 0)
                        {
                            return;
                        }
                    }
                    killAct(coutAct);
                    // Gold is granted at most once per batch, and only on a pass that came through
                    // topping, where otojuu was reset to 0, or when SEB[11] is nonzero.
                    if (otojuu == 0 || SEB[11] != 0)
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            if (metaResult[i] < 256 && SEB[28] != 0 && getVersion[32] >= 100)
                            {
                                if (SEB[11] != 0 || (metaResult[i] >= 5 && zukanData[metaResult[i]][0] < ZENA_DONE))
                                {
                                    GameMain.getGoldLim(300);
                                    OscHelper.saveRecord(true);
                                    break;
                                }
                            }
                        }
                    }
                    // coroReview is set when SEB[11] is nonzero, or when any result below 256 is 2
                    // or more and not yet done in the book.
                    coroReview = false;
                    for (int i = 0; i < 6; i++)
                    {
                        if (metaResult[i] < 256)
                        {
                            if (SEB[11] != 0 || (metaResult[i] >= 2 && zukanData[metaResult[i]][0] < ZENA_DONE))
                            {
                                coroReview = true;
                                break;
                            }
                        }
                    }
                    // Each result below 256 counts and goes into the history; if it is already
                    // done in the book, its book value at index 50 times 256 is added.
                    metaCount = 0;
                    for (int i = 0; i < 6; i++)
                    {
                        if (metaResult[i] < 256)
                        {
                            metaCount++;
                            addHist(metaResult[i] + (zukanData[metaResult[i]][0] < ZENA_DONE ? 0 : zukanData[metaResult[i]][50] * 256));
                        }
                    }
                    // mi counts the successes that decide the finish. The tutorial and plain
                    // targets take every result, an open target needs checkYoTarget, and a mission
                    // target needs checkMissionCook. None means a 30-frame wait; any means the
                    // finish animation and 144 frames.
                    int mi = 0;
                    fu1 = recordData[REC_YOTARGET];
                    if (tutoPhase > 0)
                    {
                        mi = metaCount;
                    }
                    else if (zukanData[fu1][0] >= ZENA_OPEN)
                    {
                        if (checkYoTarget(fu1, 0) > 0)
                        {
                            mi++;
                        }
                    }
                    else if (evodata[Character.calEvoAdress(fu1) + EVD_CHAMIS] == 1)
                    {
                        if (checkMissionCook(fu1))
                        {
                            mi++;
                        }
                    }
                    else
                        mi = metaCount;
                    if (mi == 0)
                    {
                        playFan(1, BGM_RESULT);
                        AW_COUNT0[ix] = 30;
                        AW_PHASE[ix] = 1096;
                    }
                    else
                    {
                        ExGraph.makeDirectGOB(dropObject, 0, "ANIME/finish/effect_finish", droidOya, 320f, 480f, 150f, 1f, quazero);
                        playFan(5, BGM_RESULT);
                        AW_COUNT0[ix] = 144;
                        AW_PHASE[ix] = 1096;
                    }
                    break;
                // Ends the finish, the steam and its act, and builds the result screen. Every
                // siageFlag is set to 1, and 1108 waits until all of them have gone negative.
                case 1096:
                    if (--AW_COUNT0[ix] > 0)
                        return;
                    killDroid(dropObject, 0, 1);
                    killDroid(yugeObject, 0, 6);
                    killAct(tepSubAct);
                    cutGameSound(false);
                    makeSeikaScreen();
                    zdexStep1 = 30;
                    fillArray(siageFlag, 1);
                    AW_PHASE[ix] = 1104;
                    break;
                // The heading and both ribbons drop in over 30 frames.
                case 1104:
                    zdexStep1--;
                    float ay = GameSub.calVero(-4f, 2f, zdexStep1);
                    overObjectPos(drobal[DORES_MIDASI], 2, 0, 90f - ay + tray, 0f);
                    overObjectPos(drobal[DORES_RIBON], 2, 0, 40f - ay + tray, 0f);
                    overObjectPos(drobal[DORES_RIBON + 1], 2, 0, 40f - ay + tray, 0f);
                    if (zdexStep1 > 0) break;
                    zdexStep1 = 0;
                    AW_PHASE[ix] += 1;
                    break;
                case 1105:
                    // The ribbons stretch from 360 each frame until they reach GAMESC_SIZEY; the
                    // overshoot past 820 becomes the amplitude of the wobble.
                    float dha = 360f + GameSub.calVero(0f, 0.5f, ++zdexStep1);
                    setSpriteSize(drobal[DORES_RIBON], 170, dha);
                    setSpriteSize(drobal[DORES_RIBON + 1], 170, dha);
                    if (dha < GAMESC_SIZEY) break;
                    zdexPos1 = (int)dha - 820;
                    zdexStep1 = 0;
                    AW_PHASE[ix] += 1;
                    break;
                // Wobble: the angle steps 20 degrees a frame while the amplitude falls by 10, so
                // an overshoot of 180 settles in 18 frames.
                case 1106:
                    zdexStep1 = (zdexStep1 + 20) % 360;
                    zdexPos1 -= 10;
                    if (zdexPos1 <= 0f) zdexPos1 = 0f;
                    dha = 820f + Mathf.Cos(zdexStep1 * Mathf.PI / 180f) * zdexPos1;
                    setSpriteSize(drobal[DORES_RIBON], 170, dha);
                    setSpriteSize(drobal[DORES_RIBON + 1], 170, dha);
                    if (zdexPos1 > 0f) break;
                    AW_COUNT0[ix] = 108;
                    zdexStep1 = 30;
                    AW_PHASE[ix] += 1;
                    break;
                // After 108 frames the boat slides right and the total's carrier swings in from
                // the lower right over 30 frames. At 0, setOyakoDroid is called on the panel and
                // the carrier is removed, which frees slot DORES_TOTAL+1 for the total text of
                // 1110.
                case 1107:
                    if (AW_COUNT0[ix] > 0)
                    {
                        AW_COUNT0[ix] -= 1;
                        break;
                    }
                    zdexStep1--;
                    float grn = GameSub.calVero(0f, 4f, 30 - zdexStep1);
                    overObjectPos(drobal[12], 4, 320f + grn, 0f, 0f);
                    overObjectPos(drobal[DORES_TOTAL + 1], 6, 448f - zdexStep1 * 20f, 990f + zdexStep1 * 8 + tray, 0f);
                    float roe = GameSub.calVero(-1.5f, 0.5f, zdexStep1, 5f);
                    drobal[DORES_TOTAL + 1].transform.rotation = Quaternion.Euler(0f, 0f, roe);
                    if (zdexStep1 > 0) break;
                    setOyakoDroid(null, 0, drobal, DORES_TOTAL + 0);
                    killDroid(drobal, DORES_TOTAL + 1, 1);
                    AW_PHASE[ix] = 1108;
                    break;
                // Waits until every siageFlag has gone negative.
                case 1108:
                    for (int i = 0; i < 6; i++)
                    {
                        if (siageFlag[i] >= 0) return;
                    }
                    OscHelper.banOn();
                    AW_COUNT1[ix] = 0;
                    AW_COUNT0[ix] = 30;
                    AW_PHASE[ix] = 1110;
                    break;
                // The count-up runs in 80 steps after 30 frames, and step n shows metaTotal * n /
                // 80; for example, a total of 400 shows 100 at step 20. The loop sound runs from
                // the first step to the last, and a beaten high score is then replaced.
                case 1110:
                    if (--AW_COUNT0[ix] > 0)
                        return;
                    if (AW_COUNT1[ix] == 0)
                    {
                        playLoopSE(SE_COUNT, 0, -1, true);
                    }
                    AW_COUNT0[ix] = 1;
                    AW_COUNT1[ix]++;
                    ExGraph.drawText("" + metaTotal * AW_COUNT1[ix] / 80, 570f, 810f + tray, 1454f, 1, 48f, 48f, 10506240, macame, drobal, DORES_TOTAL + 1); // 合計
                    if (AW_COUNT1[ix] < 80) break;
                    playLoopSE(SE_COUNT, 0, -1, false);
                    if (metaTotal > recordData[REC_HISCORE])
                    {
                        recordData[REC_HISCORE] = metaTotal;
                    }
                    ExGraph.drawText(recordData[REC_HISCORE] + "点", 610f, 785f + tray, 1454f, 1, 24f, 24f, 10506240, macame, drobal, DORES_TOTAL + 2);
                    AW_COUNT0[ix] = 48;
                    AW_PHASE[ix]++;
                    break;
                case 1111:
                    if (--AW_COUNT0[ix] > 0) return;
                    // Fewer than two kinds skips the variety mark; otherwise its digit image moves
                    // 52 along the atlas for each kind above 2.
                    if (metaSyurui < 2)
                        goto case 1118;
                    ExGraph.drawZoomImage(matbox[MAB_TEPA], 2000f, 845f, 153f, 344f, 552f, 314f, 110f, 138, 314f, 110f, macame, drobal, DORES_TOTAL + 3);
                    ExGraph.drawZoomImage(matbox[MAB_TEPA], -140f, -46f, -1f, 396f + (metaSyurui - 2) * 52f, 490f, 50f, 60f, ANC_SLAVE, 25f, 30f, drobal[DORES_TOTAL + 3], drobal, DORES_TOTAL + 4);
                    ExGraph.drawZoomImage(matbox[MAB_TEPA], 40f, -20f, -1f, 396f + (metaSyurui - 2) * 52f, 490f, 50f, 60f, ANC_SLAVE, 50f, 60f, drobal[DORES_TOTAL + 3], drobal, DORES_TOTAL + 5);
                    zdexStep1 = 20;
                    AW_PHASE[ix]++;
                    break;
                case 1112:
                    // The mark slides in over 20 frames, then the total is multiplied by the
                    // number of kinds (400 with 3 kinds becomes 1200), and the high score is
                    // checked again.
                    zdexStep1--;
                    overObjectPos(drobal[DORES_TOTAL + 3], 4, 240f - GameSub.calVero(-10f, 2f, zdexStep1), 0f, 0f);
                    if (zdexStep1 > 0) break;
                    playFan(3);
                    metaTotal *= metaSyurui;
                    ExGraph.drawText("" + metaTotal, 570f, 810f + tray, 1454f, 1, 48f, 48f, 10506240, macame, drobal, DORES_TOTAL + 1); // 合計
                    if (metaTotal > recordData[REC_HISCORE])
                    {
                        recordData[REC_HISCORE] = metaTotal;
                        ExGraph.drawText(recordData[REC_HISCORE] + "点", 610f, 785f + tray, 1454f, 1, 24f, 24f, 10506240, macame, drobal, DORES_TOTAL + 2);
                    }
                    AW_COUNT0[ix] = 240;
                    AW_PHASE[ix] += 1;
                    break;
                case 1113:
                    AW_COUNT0[ix]--;
                    // During the first 80 of the 240 frames, sin(tn × 90°) cycles 0, 1, 0, -1, so
                    // the total jolts by up to tn × 0.2 with a shrinking jolt; it rests for the
                    // last 160 frames. The mark's three slots are then removed.
                    int tn = AW_COUNT0[ix] - 160;
                    if (tn < 0) tn = 0;
                    overObjectPos(drobal[DORES_TOTAL + 1], 2, 0f, 810f + Mathf.Sin(tn * 90 * Mathf.PI / 180) * tn * 0.2f + tray, 0f);
                    if (AW_COUNT0[ix] > 0) break;
                    killDroid(drobal, DORES_TOTAL + 3, 3);
                    goto case 1118;
                case 1118:
                    // Outside the tutorial the total goes out through makeComuSeq(25), and 1120
                    // waits for it to finish.
                    if (tutoPhase > 0)
                        goto case 1122;
                    sndBuffer[0] = metaTotal;
                    sndBuffer[1] = 1;
                    GameMain.makeComuSeq(25);
                    AW_PHASE[ix] = 1120;
                    break;
                case 1120:
                    if (coseqAct > 0)
                        return;
                    goto case 1122;
                case 1122:
                    // chaResult stays -1 except after a mission success, where it takes the
                    // target's low byte.
                    chaResult = -1;
                    fu1 = recordData[REC_YOTARGET];
                    if (tutoPhase > 0)
                    {
                        // The tutorial result passes 1024 or 1152 as the following tutoPhase; 1296
                        // sends 1152 to the failed exit.
                        if (metaCount > 0)
                            TutorialFix.setTutoMes(null, TUME_RESULT_OK, 1024, 600f + tray);
                        else
                            TutorialFix.setTutoMes(null, TUME_RESULT_NG, 1152, 600f + tray);
                        AW_PHASE[ix] = 1136;
                        break;
                    }
                    int evoAdr = Character.calEvoAdress(fu1);
                    // An open target gets a hit or miss message. Targets 24 and 39 and SEB[8] get
                    // their own messages instead; the last two lead to the dialog of 1160.
                    if (AW_COUNT2[ix] >= ZENA_OPEN)
                    {
                        if (checkYoTarget(fu1, 0) > 0)
                        {
                            if (fu1 == 24 && (recordData[2] & 0x40) == 0)
                            {
                                recordData[2] |= 0x40;
                                TutorialFix.getTutoMes(TUME_COROHIME_MAKE);
                            }
                            else
                            {
                                if (SEB[8] != 0)
                                {
                                    TutorialFix.getTutoMes(TUME_COROMAO_MAKE);
                                    TutorialFix.setTutoMes(null, TUME_COROMAO_MAKE, -1, 600f + tray);
                                    AW_PHASE[ix] = 1160;
                                    break;
                                }
                                if (fu1 == 39 && (recordData[2] & 0x80) == 0)
                                {
                                    recordData[2] |= 0x80;
                                    TutorialFix.getTutoMes(TUME_COROMAO_MAKE);
                                    TutorialFix.setTutoMes(null, TUME_COROMAO_MAKE, -1, 600f + tray);
                                    AW_PHASE[ix] = 1160;
                                    break;
                                }
                                mesBuffer = new string[1];
                                // Before the target is done in the book, the message names both
                                // its number and its name; after that, only its name.
                                if (AW_COUNT2[ix] < ZENA_DONE)
                                {
                                    mesBuffer[0] = "お見事！狙い通りに\n" + Character.getCharaNumber(fu1) + "を作れたわね！\nこの子は「" + Character.getCharaText(fu1, 0) + "」\nという名前なのよ。";
                                }
                                else
                                {
                                    mesBuffer[0] = "お見事！狙い通りに\n" + Character.getCharaText(fu1, 0) + "を作れたわね！";
                                }
                            }
                            TutorialFix.setTutoMes(mesBuffer, 0, -1, 600f + tray);
                        }
                        else
                        {
                            mesBuffer = new string[2];
                            if (AW_COUNT2[ix] < ZENA_DONE)
                            {
                                mesBuffer[0] = Character.getCharaNumber(fu1) + "を作るのは\n失敗したようね。";
                            }
                            else
                            {
                                mesBuffer[0] = Character.getCharaText(fu1, 0) + "を作るのは\n失敗したようね。";
                            }
                            mesBuffer[1] = "大丈夫、腕が上がれば\n狙った妖精を確実に\n作れるようになるわ。\nがんばってね。";
                            TutorialFix.setTutoMes(mesBuffer, 0, -1, 600f + tray);
                        }
                        AW_PHASE[ix] = 1136;
                        break;
                    }
                    // A mission target gets a success message, with the recipe handed over through
                    // chaResult, or an encouraging failure message.
                    if (evodata[evoAdr + EVD_CHAMIS] == 1)
                    {
                        if (checkMissionCook(fu1))
                        {
                            chaResult = fu1 & 0xff;
                            mesBuffer = new string[1];
                            mesBuffer[0] = "ミッション成功よ！\n秘密のレシピ" + Character.getCharaNumber(fu1) + "を\n渡すわね。";
                            TutorialFix.setTutoMes(mesBuffer, 0, -1, 600f + tray);
                        }
                        else
                        {
                            mesBuffer = new string[1];
                            mesBuffer[0] = "残念、ミッション失敗ね。\nでも次はきっとうまく\nいくわ、あきらめないで。";
                            TutorialFix.setTutoMes(mesBuffer, 0, -1, 600f + tray);
                        }
                        AW_PHASE[ix] = 1136;
                        break;
                    }
                    AW_PHASE[ix] = 1136;
                    goto case 1136;
                case 1136:
                    if (tutoStop) return;
                    zukanResultSer = 0;
                    AW_COUNT0[ix] = 30;
                    AW_PHASE[ix] = 1138;
                    goto case 1138;
                // After 30 frames the results are checked from zukanResultSer on. A new kind
                // (metaNew 2) beating its recorded percentage gets a message with its name and the
                // new and old percentages; the first such message uses the info text (bit 0x8000
                // of recordData[2]). zukanResultSer moves past it, and 18 frames pass before the
                // next check.
                case 1138:
                    if (AW_COUNT0[ix] > 0)
                    {
                        AW_COUNT0[ix] -= 1;
                        return;
                    }
                    if (tutoStop) return;
                    int ri;
                    for (ri = zukanResultSer; ri < 6; ri++)
                    {
                        if (metaNew[ri] == 2 && zukanData[metaResult[ri] & 255][ZUKAD_PARF] < metaParf[ri])
                        {
                            break;
                        }
                    }
                    if (ri < 6)
                    {
                        if ((recordData[2] & 0x8000) == 0)
                        {
                            recordData[2] |= 0x8000;
                            TutorialFix.getTutoMes(TUME_INFO_SWA_PARF);
                        }
                        else
                            TutorialFix.getTutoMes(117);
                        GameSub.swapString('_', Character.getCharaName(metaResult[ri]));
                        GameSub.swapString('^', metaParf[ri] + "%");
                        GameSub.swapString('=', zukanData[metaResult[ri]][ZUKAD_PARF] + "%");
                        TutorialFix.setTutoMes(mesBuffer, 0, -1, 600f + tray);
                        zukanResultSer = ri + 1;
                        AW_COUNT0[ix] = 18;
                        break;
                    }
                    // The gold message follows the same rule as the grant of 1090 and names the
                    // first result that earned it.
                    if (otojuu != 0 && SEB[11] == 0)
                        goto case 1152;
                    int mr;
                    for (mr = 0; mr < 6; mr++)
                    {
                        if (metaResult[mr] < 256 && SEB[28] != 0 && getVersion[32] >= 100
                            && (SEB[11] != 0 || metaResult[mr] >= 5 && zukanData[metaResult[mr]][0] < ZENA_DONE))
                        {
                            break;
                        }
                    }
                    if (mr == 6)
                        goto case 1152;
                    intLocal[0] = metaResult[mr];
                    // limitGold picks which of the two messages is used.
                    if (!GameMain.limitGold())
                        TutorialFix.getTutoMes(TUME_MUT_NEW_CORO);
                    else
                        TutorialFix.getTutoMes(TUME_MUT_NEW_CORO_FG);
                    GameSub.swapString('_', Character.getCharaName(metaResult[mr]));
                    TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY + tray, 1);
                    AW_PHASE[ix] = 1144;
                    break;
                case 1144:
                    if (tutoStop) return;
                    // After the message, initMutSel is called with the name; 1145 waits for its
                    // dialog to close.
                    GameMain.initMutSel(Character.getCharaName(intLocal[0]) + "ができたよ！", 300, 0);
                    AW_PHASE[ix] += 1;
                    break;
                case 1145:
                    if (dipaAct > 0) return;
                    goto case 1152;
                case 1152:
                    // The result keys are set, and each plate's flag holds its result when metaNew
                    // is 18, otherwise -1.
                    setSeikaKey();
                    fillArray(siageFlag, -1);
                    for (int i = 0; i < 6; i++)
                    {
                        siageFlag[i] = metaNew[i] == 18 ? metaResult[i] : -1;
                    }
                    AW_PHASE[ix] = 1280;
                    break;
                case 1160:
                    if (tutoStop) return;
                    // A dialog with the player's name, then back to 1136.
                    GameMain.makePlaneDialog("なんと、" + userName + "は、\nあの\u3000コロ魔王（まおう）までも\n手なずけてしまったのでした！", 320f, 480f, 20f, 32f, 32f, 48f, -2, 0, 526592);
                    AW_PHASE[ix] = 1161;
                    break;
                case 1161:
                    if (dipaAct > 0) return;
                    goto case 1136;
                case 1280:
                    // The menu key ends the results with a fade.
                    if (checkST(0))
                    {
                        playSE(SE_DECIDE, 0, -1);
                        setFade(129, -1, 0, -1);
                        AW_PHASE[ix] = 1296;
                        backEffect |= 64;
                    }
                    break;
                case 1296:
                    // The plates are cleared and the kitchen reset. A tutorial that ended failed
                    // (1152) exits through GAP_GO_FAILED; otherwise the book opens.
                    if (!checkFade(true)) return;
                    skeyReset();
                    OscHelper.makePipe();
                    for (int i = 0; i < 6; i++)
                        eraseTako(i);
                    takoReset();
                    if (tutoPhase == 1152)
                    {
                        AW_ASTS[ix] &= ~64;
                        gamePhase = GAP_GO_FAILED;
                        AW_PHASE[ix] = 4096;
                        break;
                    }
                    GameMain.seniFix(true, true, false);
                    Character.bootZukan(-1, 15);
                    AW_PHASE[ix] += 1;
                    break;
                case 1297:
                    // After the book, stage 0 is saved for the next batch. zukanBusy 2 asks for a
                    // remake, which takes one from recordData[8].
                    if (zukanBusy >= 256) return;
                    OscHelper.banOff();
                    AW_ASTS[ix] &= ~64;
                    gamePhase = 257;
                    recordData[4] = 0;
                    OscHelper.saveRecord(false);
                    AW_PHASE[ix] = 4096;
                    if (zukanBusy == 2)
                    {
                        recordData[8]--;
                        gamePhase = GAP_GO_REMAKE;
                    }
                    break;
                // Griddle menu: the tutorial leaves out the shop item, so the list has 3 entries
                // instead of 4.
                case 2048:
                    safeMemory(1000);
                    mesBuffer = new string[tutoPhase > 0 ? 3 : 4];
                    mesBuffer[0] = "メニュー";
                    mesBuffer[1] = "設定";
                    int midx = 2;
                    if (tutoPhase == 0)
                    {
                        mesBuffer[midx++] = "ショップ";
                    }
                    mesBuffer[midx] = "中断して終了";
                    GameMain.makePlaneSelect(mesBuffer, 320f, 480f, 80f, 32f, 32f, 40f, 0, 1793);
                    AW_PHASE[ix] += 1;
                    break;
                case 2049:
                    // dipaRet 0 resumes play. In the tutorial, answers above 1 shift up by one so
                    // that 2 leads to quit as 3 does in the full menu. Otherwise 1 leads to
                    // settings, 2 to the shop and 3 to quit.
                    if (dipaAct > 0) return;
                    if (dipaRet == 0)
                        goto case 2176;
                    if (tutoPhase > 0 && dipaRet > 1)
                        dipaRet++;
                    if (dipaRet == 1)
                    {
                        setFade(129, 512, 0, -1);
                        AW_PHASE[ix] = 2080;
                    }
                    else if (dipaRet == 2)
                    {
                        setFade(129, 512, 0, -1);
                        AW_PHASE[ix] = 2096;
                    }
                    else
                    {
                        AW_PHASE[ix] = 2560;
                    }
                    break;
                // Settings: the griddle is suspended, another job runs under GAP_GO_SET, then the
                // resources are reloaded and the griddle rebuilt.
                case 2080:
                    if (!checkFade(true)) return;
                    suspTeppan(false);
                    killDroid(droDia);
                    GameMain.seniFix(false, true, false);
                    gamePhase = GAP_GO_SET;
                    AW_PHASE[ix] += 1;
                    break;
                case 2081:
                    if (gamePhase >= GAP_GEND)
                        return;
                    filoSetArray(GameMain.RLT_COOK);
                    OscHelper.makePipe();
                    AW_PHASE[ix] += 1;
                    break;
                case 2082:
                    if (!checkLoad()) return;
                    // makeTeppan sets a phase through tepSetMode, but 2176 then restores
                    // keepPhase.
                    makeTeppan(ix, 1);
                    setFade(1, 512, 0, -1);
                    goto case 2176;
                // The shop (2096) or gacha (2112) over the griddle; ph picks which main and
                // argument bootShop gets.
                case 2096:
                case 2112:
                    if (!checkFade(true)) return;
                    OscHelper.saveRecord(true);
                    suspTeppan(false);
                    killDroid(droDia);
                    GameMain.seniFix(false, true, false);
                    shopTarget = recordData[REC_YOTARGET];
                    GameMain.bootShop((ph == 2096) ? SHOP_MAIN : GACHA_MAIN, (ph == 2096) ? 1 : 0);
                    AW_PHASE[ix] = 2097;
                    break;
                case 2097:
                    if (shopBusy >= 256)
                        return;
                    filoSetArray(GameMain.RLT_COOK);
                    OscHelper.makePipe();
                    AW_PHASE[ix] += 1;
                    break;
                case 2098:
                    if (!checkLoad()) return;
                    makeTeppan(ix, 1);
                    setFade(1, 512, 0, -1);
                    goto case 2176;
                // Back in play: 69888 is 0x11100, the baking key mask of setTepKey. The phase kept
                // by checkTepKey is restored, and the griddle jobs and steam run again.
                case 2176:
                    OscHelper.banOff();
                    setTepKey(true, 69888);
                    AW_PHASE[ix] = keepPhase;
                    playBGM(BGM_GAME, 0);
                    backEffect = 135;
                    resumeYuge();
                    break;
                // Quit confirmation.
                case 2560:
                    mesBuffer = new string[3];
                    mesBuffer[0] = "中断してタイトルに戻ります。\nよろしいですか？";
                    mesBuffer[1] = "はい";
                    mesBuffer[2] = "いいえ";
                    GameMain.makePlaneSelect(mesBuffer, 320f, 480f, 80f, 32f, 32f, 40f, 0, 4354);
                    AW_PHASE[ix] += 1;
                    break;
                case 2561:
                    if (dipaAct > 0) return;
                    // Yes stores the time and sends the decoded recordData[95] through sequence
                    // 23; no returns to the menu of the stage in play.
                    if (dipaRet == 1)
                    {
                        recordData[13] = GameSub.getNowMin();
                        sndBuffer[0] = decoInt(recordData[95]);
                        GameMain.makeComuSeq(23);
                        AW_PHASE[ix] += 1;
                    }
                    else
                    {
                        AW_PHASE[ix] = bakePhase == 1 ? 2048 : 2816;
                    }
                    break;
                case 2562:
                    if (coseqAct > 0) return;
                    // A failed send clears the stored time and goes back to the menu; a good one
                    // clears recordData[95] and leaves for the title.
                    if (ComuController.comuResult < 0)
                    {
                        recordData[13] = 0;
                    }
                    else
                    {
                        recordData[95] = encoInt(0);
                    }
                    OscHelper.saveRecord(true);
                    if (ComuController.comuResult < 0)
                    {
                        AW_PHASE[ix] = bakePhase == 1 ? 2048 : 2816;
                    }
                    else
                    {
                        AW_ASTS[ix] &= ~64;
                        gamePhase = GAP_GO_TITLE;
                        AW_PHASE[ix] = 4096;
                    }
                    break;
                // Topping menu, with the same entries and answers as 2048.
                case 2816:
                    safeMemory(1000);
                    mesBuffer = new string[tutoPhase > 0 ? 3 : 4];
                    mesBuffer[0] = "メニュー";
                    mesBuffer[1] = "設定";
                    int didx = 2;
                    if (tutoPhase == 0)
                    {
                        mesBuffer[didx++] = "ショップ";
                    }
                    mesBuffer[didx] = "中断して終了";
                    GameMain.makePlaneSelect(mesBuffer, 320f, 480f, 80f, 32f, 32f, 40f, 0, 1793);
                    AW_PHASE[ix] += 1;
                    break;
                case 2817:
                    if (dipaAct > 0) return;
                    if (dipaRet == 0)
                        goto case 2944;
                    if (tutoPhase > 0 && dipaRet > 1)
                        dipaRet++;
                    if (dipaRet == 1)
                    {
                        setFade(129, 512, 0, -1);
                        AW_PHASE[ix] = 2848;
                    }
                    else if (dipaRet == 2)
                    {
                        setFade(129, 512, 0, -1);
                        AW_PHASE[ix] = 2864;
                    }
                    else
                    {
                        AW_PHASE[ix] = 2560;
                    }
                    break;
                // Settings from topping: suspSiage ends the sprinkles and keeps the angles before
                // the screen goes.
                case 2848:
                    if (!checkFade(true)) return;
                    suspSiage();
                    killDroid(droDia);
                    gamePhase = GAP_GO_SET;
                    AW_PHASE[ix] += 1;
                    break;
                case 2849:
                    if (gamePhase >= GAP_GEND)
                        return;
                    filoSetArray(GameMain.RLT_SIAGE);
                    OscHelper.makePipe();
                    AW_PHASE[ix] += 1;
                    break;
                case 2850:
                    if (!checkLoad()) return;
                    // resumeSiage rebuilds in mode 1, and 2944 restores the keys and the topping
                    // jobs.
                    resumeSiage(ix);
                    setFade(1, 512, 0, -1);
                    goto case 2944;
                case 2864:
                case 2880:
                    if (!checkFade(true)) return;
                    suspSiage();
                    killDroid(droDia);
                    shopTarget = recordData[REC_YOTARGET];
                    GameMain.bootShop((ph == 2864) ? SHOP_MAIN : GACHA_MAIN, (ph == 2864) ? 1 : 0);
                    AW_PHASE[ix] = 2865;
                    break;
                case 2865:
                    if (shopBusy >= 256)
                        return;
                    filoSetArray(GameMain.RLT_SIAGE);
                    OscHelper.makePipe();
                    AW_PHASE[ix] += 1;
                    break;
                case 2866:
                    if (!checkLoad()) return;
                    resumeSiage(ix);
                    setFade(1, 512, 0, -1);
                    goto case 2944;
                // Back to topping: the keys are rebuilt at the tray offset, powder resumes on
                // plates that still have it, and the phase returns to 1056.
                case 2944:
                    OscHelper.banOff();
                    skeyReset();
                    OscHelper.skeySetVolm(SOFTBL_POS_SIAGE, 0, -1);
                    OscHelper.offsetSkey(0, 34, 0f, tray, 0f);
                    OscHelper.offsetSkey(1, 34, 0f, tray, 0f);
                    OscHelper.offsetSkey(2, 34, 0f, tray, 0f);
                    setSiageSkey();
                    AW_PHASE[ix] = 1056;
                    backEffect = 16;
                    resumeYuge();
                    for (int i = 0; i < 6; i++)
                    {
                        if (konaObject[i] != null)
                            konapa[i].Play(true);
                    }
                    playBGM(BGM_TOPPING, 0);
                    break;
                // Recipe book from topping: the topping is let go, steam and powder pause, and the
                // screen fades.
                case PHP_SIAGE_ZUKAN:
                    changeTopHold(-1, true);
                    suspYuge();
                    for (int i = 0; i < 6; i++)
                    {
                        if (konaObject[i] != null)
                            konapa[i].Pause(true);
                    }
                    backEffect = 0;
                    setFade(129, 512, 0, -1);
                    AW_PHASE[ix] += 1;
                    break;
                case 3073:
                    if (!checkFade(true)) return;
                    suspSiage();
                    killDroid(droDia);
                    GameMain.seniFix(false, true, false);
                    Character.bootZukan(recordData[REC_YOTARGET] + 0x1000, 1);
                    AW_PHASE[ix] += 1;
                    break;
                case 3074:
                    if (zukanBusy >= 256)
                        return;
                    filoSetArray(GameMain.RLT_SIAGE);
                    OscHelper.makePipe();
                    AW_PHASE[ix] += 1;
                    break;
                // After the book, the same rebuild as 2944 runs, plus the fade in.
                case 3075:
                    if (!checkLoad()) return;
                    resumeSiage(ix);
                    playBGM(BGM_TOPPING, 0);
                    OscHelper.banOff();
                    skeyReset();
                    OscHelper.skeySetVolm(SOFTBL_POS_SIAGE, 0, -1);
                    OscHelper.offsetSkey(0, 34, 0f, tray, 0f);
                    OscHelper.offsetSkey(1, 34, 0f, tray, 0f);
                    OscHelper.offsetSkey(2, 34, 0f, tray, 0f);
                    setSiageSkey();
                    setFade(1, 512, 0, -1);
                    AW_PHASE[ix] = 1056;
                    backEffect = 16;
                    resumeYuge();
                    for (int i = 0; i < 6; i++)
                    {
                        if (konaObject[i] != null)
                            konapa[i].Play(true);
                    }
                    break;
            }
        }
        else if (pmode == BACKJOB_MAIN)
        { // バックジョブ
            switch (ph)
            {
                // Runs every frame while the game is on and no tutorial message is up. Bits 1, 2,
                // 4 and 16 (mask 23) gate the whole job, so the figures (128) never run on their
                // own.
                case 0: // 演出共通処理
                    if (tutoStop) return;
                    if (gamePhase >= GAP_GEND)
                        return;
                    if ((backEffect & 23) == 0)
                        break;
                    if ((backEffect & 1) != 0)
                    {
                        // Baking, with the batter bar sliding while kijiUse is set.
                        bakeAction(ix);
                        if (kijiUse)
                        {
                            kijiAction();
                        }
                    }
                    if ((backEffect & 2) != 0 && guliMode > 0)
                    {
                        // The list arrows sway by vive(8, 1); a list shorter than the visible row
                        // puts them off screen at 1000.
                        float dh = vive(8, 1);
                        overObjectPos(drobal[15], 4, (barMax[0] < barDMax[0] ? 1000f : 30f) - dh, 0f, 0f);
                        overObjectPos(drobal[16], 4, (barMax[0] < barDMax[0] ? 1000f : 610f) + dh, 0f, 0f);
                        actionGuCursor();
                    }
                    if ((backEffect & 4) != 0)
                    {
                        contTepFire();
                    }
                    if ((backEffect & 16) != 0)
                    {
                        float dh = vive(8, 1);
                        overObjectPos(drobal[15], 4, (barMax[0] < barDMax[0] ? 1000f : 30f) - dh, 0f, 0f);
                        overObjectPos(drobal[16], 4, (barMax[0] < barDMax[0] ? 1000f : 610f) + dh, 0f, 0f);
                        actionFuriCursor();
                    }
                    // The figures run only outside the tutorial with the list closed.
                    if ((backEffect & 128) != 0 && tutoPhase == 0 && guliMode == 0)
                    {
                        if (chibiTapT > 0)
                        {
                            chibiTapT--;
                        }
                        for (int i = 0; i < chibiVolm; i++)
                        {
                            switch (chibiPhase[i])
                            {
                                // Idle: the figure waits (100 to 899) * 60 / 100 frames, which is
                                // 60 to 539, before a hop.
                                case 0:
                                    chibiCou[i] = (makeRandomInt(800) + 100) * 60 / 100;
                                    chibiPhase[i] = 16;
                                    break;
                                case 16:
                                    // A tap inside the window knocks the figure away instead of
                                    // letting it wait.
                                    if (chibiTapT > 0 && checkChibiHara(i)) break;
                                    if (--chibiCou[i] == 0)
                                    {
                                        chibiPhase[i] = 32;
                                        overObjectPos(drobal[40 + i], 6, chibiCenX[i], chibiCenY[i], 0f);
                                        setSpriteSize(drobal[40 + i], 80, 80);
                                    }
                                    break;
                                case 32:
                                    // Hop: the offset is kept at or below 0, and when it returns
                                    // to 0 a 16-frame squash of up to 10 follows.
                                    float dlt = GameSub.calVero(-4, 0.3f, ++chibiCou[i]);
                                    dlt = dlt > 0 ? 0 : dlt;
                                    overObjectPos(drobal[40 + i], 2, 0, chibiCenY[i] + dlt, 0);
                                    if (dlt == 0)
                                    {
                                        chibiPhase[i] = 34;
                                        chibiCou[i] = 16;
                                    }
                                    break;
                                case 34:
                                    chibiCou[i]--;
                                    dlt = Mathf.Sin(chibiCou[i] * Mathf.PI / 16) * 10;
                                    overObjectPos(drobal[40 + i], 2, 0, chibiCenY[i] + dlt / 2f, 0);
                                    setSpriteSize(drobal[40 + i], 80, 80f - dlt);
                                    if (chibiCou[i] == 0)
                                    {
                                        chibiPhase[i] = 0;
                                    }
                                    break;
                                // Knocked away, the figure moves by its velocity with 0.3 gravity.
                                // Past the screen edges or below 360, it respawns 150 above a
                                // random point of its step's range after 120 to 479 frames.
                                case 64:
                                    chibiCenX[i] += chibiDltX[i];
                                    chibiCenY[i] += chibiDltY[i];
                                    chibiDltY[i] += 0.3f;
                                    overObjectPos(drobal[40 + i], 6, chibiCenX[i], chibiCenY[i], 0);
                                    if (chibiCenX[i] < -60f || chibiCenX[i] > 700 || chibiCenY[i] > 360 + tray)
                                    {
                                        drobal[40 + i].transform.rotation = quazero;
                                        dlt = TBL_CHIBI_LIMX_R[chibiStep[i]] - TBL_CHIBI_LIMX_L[chibiStep[i]];
                                        chibiCenX[i] = makeRandom(dlt) + TBL_CHIBI_LIMX_L[chibiStep[i]];
                                        chibiCenY[i] = chibiOrgY[i] - 150;
                                        chibiCou[i] = (makeRandomInt(600) + 200) * 60 / 100;
                                        chibiPhase[i] = 80;
                                    }
                                    break;
                                case 80:
                                    if (--chibiCou[i] > 0)
                                        break;
                                    chibiDltY[i] = 0;
                                    chibiPhase[i]++;
                                    break;
                                case 81:
                                    // The figure falls back to its home height under gravity, then
                                    // lands with a 16-frame squash of up to 20.
                                    if ((chibiCenY[i] += chibiDltY[i]) >= chibiOrgY[i])
                                    {
                                        chibiCenY[i] = chibiOrgY[i];
                                    }
                                    chibiDltY[i] += 0.3f;
                                    overObjectPos(drobal[40 + i], 6, chibiCenX[i], chibiCenY[i], 0);
                                    if (chibiCenY[i] == chibiOrgY[i])
                                    {
                                        chibiPhase[i]++;
                                        chibiCou[i] = 16;
                                    }
                                    break;
                                case 82:
                                    chibiCou[i]--;
                                    dlt = Mathf.Sin(chibiCou[i] * Mathf.PI / 16) * 20;
                                    overObjectPos(drobal[40 + i], 2, 0, chibiCenY[i] + dlt / 2f, 0);
                                    setSpriteSize(drobal[40 + i], 80, 80f - dlt);
                                    if (chibiCou[i] == 0)
                                    {
                                        // After the squash the figure waits 30 to 149 frames ((50
                                        // to 249) * 60 / 100), then walks home.
                                        chibiCou[i] = (makeRandomInt(200) + 50) * 60 / 100;
                                        chibiPhase[i] = 96;
                                    }
                                    break;
                                case 96:
                                    if (chibiTapT > 0 && checkChibiHara(i)) break;
                                    if (--chibiCou[i] > 0)
                                        break;
                                    chibiPhase[i] += 1;
                                    break;
                                case 97:
                                    if (chibiTapT > 0 && checkChibiHara(i)) break;
                                    // The figure walks home 1 a frame, bobbing on bit 3 of
                                    // dTiming; once there it returns to full size and goes idle.
                                    if (chibiCenX[i] > chibiOrgX[i])
                                    {
                                        chibiCenX[i]--;
                                        if (chibiCenX[i] <= chibiOrgX[i])
                                            chibiCenX[i] = chibiOrgX[i];
                                        else
                                        {
                                            overObjectPos(drobal[40 + i], 6, chibiCenX[i], chibiCenY[i] + (dTiming & 0x08) / 2f, 0);
                                            setSpriteSize(drobal[40 + i], 80, 80f - (dTiming & 0x08));
                                            break;
                                        }
                                    }
                                    else if (chibiCenX[i] < chibiOrgX[i])
                                    {
                                        chibiCenX[i]++;
                                        if (chibiCenX[i] >= chibiOrgX[i])
                                            chibiCenX[i] = chibiOrgX[i];
                                        else
                                        {
                                            overObjectPos(drobal[40 + i], 6, chibiCenX[i], chibiCenY[i] + (dTiming & 0x08) / 2f, 0);
                                            setSpriteSize(drobal[40 + i], 80, 80f - (dTiming & 0x08));
                                            break;
                                        }
                                    }
                                    overObjectPos(drobal[40 + i], 6, chibiCenX[i], chibiCenY[i], 0);
                                    setSpriteSize(drobal[40 + i], 80, 80f);
                                    chibiPhase[i] = 0;
                                    break;
                            }
                        }
                    }
                    break;
            }
        }
    }

    //-----------------------------------------------------------------------------------------------------------
    // 鉄板
    //-----------------------------------------------------------------------------------------------------------

    // Builds the griddle screen. mode -1 starts a fresh batch for the intro of phases 16 to 18; 0 and
    // above rebuild it from the live state (after a load or a sub screen) and put it back in play.
    public void makeTeppan(int ix, int mode)
    {
        // playerAct lets bakeAction check this actor's phase.
        playerAct = ix;
        killDroid(drobal);
        takoReset();
        OscHelper.endMegaPanel(0);
        barHold[0] = -1;
        curMode = 0;
        kijiUse = false;
        for (int k = 0; k < 6; k++)
        {
            // The cells form two columns of three rows: k & 1 is the column and k >> 1 the row, so
            // cell 3 is column 1, row 1.
            takoPX[k] = TAKO_BASEX + (k & 1) * TAKO_STEPX;
            takoPY[k] = TAKO_BASEY + (k >> 1) * TAKO_STEPY;
            takoPZ[k] = DLEV_TAKO;
        }
        if (mode < 0)
        {
            // A fresh batch: every cell empty, nothing plated, the ingredient list open.
            fillArray(takoState, 0);
            funeVol = tepMode = 0;
            guliMode = 1;
            for (int p = 0; p < 6; p++)
            {
                fillArray(recordBake[p], 0);
                fillArray(takoHeat[p], 0);
            }
        }
        // A rebuild during the end of plating (tepMode 2) comes back as plating.
        tepMode = tepMode > 1 ? 1 : tepMode;
        // Builds griddle parts 0 to 4, the boat and board at 12 and 13, and the batter bar and
        // frame at 24 and 25.
        makeDroidSetup(droidOya, drobal, 0, OBT_TEPPAN, 0, 5, true);
        makeDroidSetup(droidOya, drobal, 12, OBT_TEPPAN, 5, 2, true);
        makeDroidSetup(droidOya, drobal, 24, OBT_TEPPAN, 7, 2, true);
        makeJouki();
        for (int k = 0; k < 6; k++)
        {
            // Moves cut off by leaving the screen are finished at once.
            int s = takoState[k];
            if (s == 4) putAngle(tepa[k], Quaternion.Euler(180f, 0f, 0f));
            // 1 (pouring) becomes 2. 4 (turning) becomes 16, its angle set flipped first. 32 to 48
            // (lifted or gliding) go back to 24. 49 (flying) becomes 0, since the piece was
            // already put on its plate.
            takoState[k] = s == 1 ? 2 : s == 4 ? 16 : s >= 32 && s < 49 ? 24 : s == 49 ? 0 : s;
            // Each used cell gets light steam again.
            if (takoState[k] != 0) yugeStart(k, 0, 10f, 0f);
        }
        for (int p = 0; p < 6; p++)
        {
            // A piece is in its cell, or rides on plate j of the boat, which waits off screen while baking.
            int k = tatep[p], j = System.Array.IndexOf(fune, p, 0, funeVol);
            // A piece is drawn in its cell only when the cell still points back to it. An unplated
            // piece that is in no cell gets j -1 and stays hidden.
            if (takoState[k] != 0 && tepa[k] == p)
                makeTako(p, takoPX[k], takoPY[k] + tray, takoPZ[k], true);
            else
                makeTako(p, 70f + j * 100f, 120f + tray, DLEV_TAKOM, j >= 0 && tepMode != 0);
            // A plated piece hangs on the boat so it moves with it.
            if (j >= 0) takoObject[p].transform.parent = drobal[12].transform;
            tint(p);
        }
        // While baking, the boat is parked off screen.
        if (tepMode == 0) overObjectPos(drobal[12], 4, -240f, 0f, 0f);
        if (guliMode > 0 || tepMode != 0) overObjectPos(drobal[13], 2, 0f, 100f + tray, 0f);
        // Rebuilds (mode 0 and up) hook the tray parts at once; a fresh batch leaves that to the
        // end of the intro.
        if (guliMode > 0) makeList(false, mode >= 0);
        kijiBarX = recordData[REC_KIJIS] * 34 - 204;
        overObjectPos(drobal[24], 4, kijiBarX, 0f, 0f);
        // Figures are remade each time, so their positions are new after every rebuild.
        makeChibi();
        contTepFire();
        if (mode < 0)
        {
            // The keys wait off screen until the intro has dropped the list in.
            setTepKey(true, 0);
            OscHelper.offsetSkey(0, 2, 0f, 300f, 0f);
            OscHelper.offsetSkey(1, 2, 0f, -300f, 0f);
            OscHelper.offsetSkey(2, 2, 0f, -300f, 0f);
            overObjectPos(drobal[25], 4, 0f, 0f, 0f);
            backEffect = 0;
            return;
        }
        // 0x11100 enables keys 0 to 2 for baking and 0x00011 keys 3 and 4 for plating.
        setTepKey(true, tepMode == 0 ? 0x11100 : 0x00011);
        // backEffect 5 is baking plus the heat slider; tepSetMode adds the list cursor and the
        // figures when baking.
        backEffect = 5;
        tepSetMode(ix, tepMode);
    }

    // The small figures are the characters already made, walking on the shelf above the griddle.
    private void makeChibi()
    {
        chibiVolm = 0;
        // Takes characters from 1 upward that are done in the book, six at most. Even figures go
        // on step 0 and odd ones on step 1, and the sprite column comes from c & 7.
        for (int c = 1; c < ZUKAN_VOLM && chibiVolm < 6; c++)
        {
            if (zukanData[c][0] < ZENA_DONE) continue;
            int i = chibiVolm++, st = i & 1;
            chibiStep[i] = st;
            chibiCenX[i] = chibiOrgX[i] = TBL_CHIBI_LIMX_L[st] + makeRandom(TBL_CHIBI_LIMX_R[st] - TBL_CHIBI_LIMX_L[st]);
            chibiCenY[i] = chibiOrgY[i] = 200f + tray;
            chibiPhase[i] = 0;
            ExGraph.drawZoomImage(matbox[MAB_COOK], chibiCenX[i], chibiCenY[i], 1215f, (c & 7) * 80f, 880f, 80f, 80f, 138, 80f, 80f, droidOya, drobal, 40 + i);
        }
    }

    // The steam act (tepSubAct): AW_ARRAY holds each steam's mode, AW_FARRAY its size and offset.
    private void makeJouki()
    {
        // AW_FARRAY holds six sizes then six offsets, as yugeStart writes them at k and 6 + k;
        // AW_COUNT0 is 1 while the steam is paused.
        tepSubAct = makeAct(EFFECT_JOUKI, 6, 0);
        AW_ARRAY[tepSubAct] = new int[6];
        AW_FARRAY[tepSubAct] = new float[12];
        AW_COUNT0[tepSubAct] = 0;
    }

    // tepSubAct is killed by phase 1096 without being cleared, so it counts only while it is still the steam act.
    private int yugeAct()
    {
        // Outside that case the steam calls do nothing.
        return tepSubAct > 0 && AW_BLINK[tepSubAct] != 0 && AW_ACTNO[tepSubAct] == EFFECT_JOUKI ? tepSubAct : 0;
    }

    private void makeTako(int p, float x, float y, float z, bool on)
    {
        // The rotation comes back from takoAngle; on decides whether the piece is shown.
        ExGraph.makeDirectGOB(takoObject, p, "prefab/metafab", droidOya, x, y, z, 1f, new Quaternion(takoAngle[p * 4], takoAngle[p * 4 + 1], takoAngle[p * 4 + 2], takoAngle[p * 4 + 3]));
        takoObject[p].SetActive(on);
    }

    // Rotation q (world) makes side 0, the first bottom, face down by 1 - 2(x^2 + y^2).
    private static float downSide(Quaternion q)
    {
        // For example, identity gives 1 (side 0 fully down), Euler(180, 0, 0) gives -1, and a
        // piece lying on its side gives 0.
        return 1f - 2f * (q.x * q.x + q.y * q.y);
    }

    // A piece shows the colour of the side facing up.
    private void tint(int p)
    {
        // downSide above 0 means side 0 is down, so side 1's heat colours the piece. Heat 21000
        // gives grade 2 and the third colour.
        takoObject[p].GetComponent<Renderer>().material.color = makeColor(TBL_YAKI_COL[yakiGrade(takoHeat[p][downSide(takoObject[p].transform.rotation) > 0f ? 1 : 0])], 255);
    }

    private static int yakiGrade(int h)
    {
        // Counts the thresholds passed: 11999 gives 0, 25000 gives 2, and 44000 or more gives 4.
        int g = 0;
        while (g < 4 && h >= TBL_YAKI[g]) g++;
        return g;
    }

    private void putAngle(int p, Quaternion q)
    {
        // Four floats per piece in takoAngle (x, y, z, w), read back by makeTako and getAngle.
        takoAngle[p * 4] = q.x;
        takoAngle[p * 4 + 1] = q.y;
        takoAngle[p * 4 + 2] = q.z;
        takoAngle[p * 4 + 3] = q.w;
    }

    private Quaternion getAngle(int p)
    {
        return new Quaternion(takoAngle[p * 4], takoAngle[p * 4 + 1], takoAngle[p * 4 + 2], takoAngle[p * 4 + 3]);
    }

    private void keepAngles()
    {
        // Copies the live rotations before the objects are removed, so a rebuild shows the pieces
        // as they were.
        for (int p = 0; p < 6; p++)
            if (takoObject[p] != null) putAngle(p, takoObject[p].transform.rotation);
    }

    private static Quaternion qmul(Quaternion a, Quaternion b)
    {
        // Hamilton product a·b. As a rotation b applies first, then a, so in tacoMove the drag
        // turns the piece about the screen axes after its current turn.
        return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    // From a toward b by f (0 to 1) along the shorter way.
    private static Quaternion nlerp(Quaternion a, Quaternion b, float f)
    {
        // f 0 gives a and f 1 gives b. A negative dot product flips b's sign so the blend takes
        // the shorter arc, and a zero-length blend returns b.
        float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -f : f;
        f = 1f - f;
        Quaternion q = new Quaternion(a.x * f + b.x * s, a.y * f + b.y * s, a.z * f + b.z * s, a.w * f + b.w * s);
        float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return n > 0f ? new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n) : b;
    }

    // Removes the pieces and the effects of the griddle or the plates, and stops the background
    // jobs that move them; the batch state stays.
    public void takoReset()
    {
        backEffect = 0;
        // backEffect 0 comes first so that no background job touches the objects about to go.
        killDroid(takoObject);
        killDroid(yugeObject);
        killDroid(dropObject);
        killDroid(konaObject);
        System.Array.Clear(konapa, 0, 6);
        // The steam act is killed only while it is still the steam act.
        if (yugeAct() > 0) killAct(tepSubAct);
        tepSubAct = 0;
        toMode = -1;
    }

    // Leaves the griddle for another screen; sw also writes the save.
    public void suspTeppan(bool sw)
    {
        // Angles are kept before the objects go, so makeTako can restore them.
        keepAngles();
        killDroid(drobal);
        takoReset();
        OscHelper.endMegaPanel(0);
        skeyReset();
    }

    public void gameSave()
    {
        // The live rotations go into takoAngle before the record is written.
        keepAngles();
        OscHelper.saveRecord(true);
    }

    // Mode 0 bakes (phase 544), mode 1 plates (phase 800); the figures and the list cursor run only while baking.
    public void tepSetMode(int ix, int mode)
    {
        tepMode = mode;
        toMode = -1;
        AW_PHASE[ix] = mode == 0 ? 544 : 800;
        // Key 4 (finish plating) moves 400 to the right while baking and comes back when plating.
        OscHelper.offsetSkey(4, 4, mode == 0 ? 400f : 0f, 0f, 0f);
        if (mode == 0)
        {
            backEffect |= 130;
            return;
        }
        // Plating drops the list cursor and the figures (130 is 2 + 128) and shows the plated
        // pieces on the boat.
        backEffect &= ~130;
        for (int i = 0; i < funeVol; i++) takoObject[fune[i]].SetActive(true);
    }

    // sw rebuilds the five keys, those of the other mode off screen. mask holds one nibble a key,
    // key 0 highest: 0x11100 lets keys 0 to 2 be touched, 0x00011 keys 3 and 4.
    public void setTepKey(bool sw, int mask)
    {
        if (sw)
        {
            skeyReset();
            OscHelper.skeySetVolm(SOFTBL_POS_TEPPAN, 0, -1);
            // Each key is put at the tray offset and given its identifier; the keys of the other
            // mode are then moved away.
            for (int k = 0; k < 5; k++)
            {
                OscHelper.offsetSkey(k, 34, 0f, tray, 0f);
                skeySet(k, TBL_TEP_SKEY[k]);
            }
            if (tepMode == 0)
            {
                OscHelper.offsetSkey(3, 4, -400f, 0f, 0f);
                OscHelper.offsetSkey(4, 4, 400f, 0f, 0f);
            }
            else
            {
                OscHelper.offsetSkey(0, 2, 0f, 300f, 0f);
                OscHelper.offsetSkey(1, 2, 0f, -300f, 0f);
                OscHelper.offsetSkey(2, 2, 0f, -300f, 0f);
            }
        }
        // Key k's bit sits at 16 - 4k: 0x00011 enables keys 3 and 4, and 0x11100 enables keys 0 to
        // 2.
        for (int k = 0; k < 5; k++)
            OscHelper.skeyTouch(k, 1, ((mask >> (16 - k * 4)) & 1) != 0);
    }

    // The griddle keys; true when one was handled this frame.
    public bool checkTepKey(int ix)
    {
        if (checkST(1))
        {
            // Plating needs a finished piece on the griddle or one already plated.
            if (funeVol + sendFune(false) == 0)
            {
                TutorialFix.setTutoMes(null, TUME_FUNE_MADA, -1, 260f + tray);
                suspYuge();
                return true;
            }
            playSE(SE_DECIDE, 0);
            offHoldTako();
            changeGuHold(-1, true);
            zdexStep1 = 30;
            // Phase 768 slides the plating screen in over 30 frames.
            AW_PHASE[ix] = 768;
        }
        else if (checkST(0))
        {
            // The menu pauses the griddle; phase 2176 starts it again.
            playSE(SE_SCROLL, 1);
            offHoldTako();
            changeGuHold(-1, true);
            suspYuge();
            backEffect = 0;
            // keepPhase lets 2176 return to this phase after the menu.
            keepPhase = AW_PHASE[ix];
            AW_PHASE[ix] = 2048;
        }
        else if (checkST(2))
        {
            playSE(SE_DECIDE, 0);
            keepPhase = AW_PHASE[ix];
            // 1536 opens the recipe book; 1539 rebuilds the griddle afterwards.
            AW_PHASE[ix] = 1536;
        }
        else if (checkST(3))
        {
            // Back to baking: batter left and an empty cell need the ingredient list again.
            playSE(SE_CANCEL, 0);
            if (guliMode == 0 && recordData[REC_KIJIS] > 0 && System.Array.IndexOf(takoState, 0) >= 0)
            {
                guliMode = 1;
                makeList(false, true);
            }
            zdexStep1 = 30;
            AW_PHASE[ix] = 512;
        }
        else if (checkST(4))
        {
            if (funeVol + sendFune(false) == 0)
            {
                TutorialFix.setTutoMes(null, TUME_FUNE_MADA2, -1, 260f + tray);
                suspYuge();
                return true;
            }
            // Every finished piece still on the griddle flies to the plate; bakeAction ends
            // plating mode once they have landed.
            playSE(SE_DECIDE, 0);
            sendFune(true);
            OscHelper.skeyTouch(3, 2, false);
            AW_PHASE[ix] = 832;
        }
        else
            return false;
        return true;
    }

    // Counts the finished pieces (state 24); with go they all set off for the next free plates.
    private int sendFune(bool go)
    {
        int n = 0;
        for (int k = 0; k < 6; k++)
        {
            if (takoState[k] != 24) continue;
            n++;
            if (!go) continue;
            takoState[k] = 49;
            takoSlide[k] = 0;
            takoTmpX[k] = takoPX[k];
            takoTmpY[k] = takoPY[k] + tray;
            // The plate slot is noted before funeVol grows, and the flight starts from the cell
            // centre.
            takoBaDlt[k] = funeVol;
            fune[funeVol] = tepa[k];
            recordBake[tepa[k]][BAKED_INDEX] = funeVol++;
            yugeStart(k, -1, 0f, 0f);
        }
        return n;
    }

    public bool touchTako(int k, float r)
    {
        // The touch test is a circle of radius r around the cell centre.
        return OscHelper.touchCircle(takoPX[k], takoPY[k] + tray, r);
    }

    // Depth of the touch on the ball of cell k (radius 70), 0 off the ball.
    public float calTakoZ(int k, float x, float y)
    {
        // Depth of a ball of radius 70 at the touch: for example, dx 42 and dy 0 give sqrt(4900 -
        // 1764) = 56.
        float dx = x - takoPX[k], dy = y - takoPY[k] - tray, d = 4900f - dx * dx - dy * dy;
        return d > 0f ? Mathf.Sqrt(d) : 0f;
    }

    // The piece of cell k is taken up by the finger; mode lifts it toward the camera.
    public void tacoStart(int k, int mode, float x, float y, float z)
    {
        takoTmpX[k] = x;
        takoTmpY[k] = y;
        // The piece comes 50 nearer for each unit of mode while held.
        overObjectPos(takoObject[tepa[k]], 1, 0f, 0f, takoPZ[k] - 50f * mode);
    }

    // The drag rolls the ball about the screen axes, faster when it is held near its edge (small z).
    public void tacoMove(int k, int mode, float x, float y, float z)
    {
        GameObject t = takoObject[tepa[k]];
        // 57.3 turns radians into degrees, so a drag of d at depth z turns d / z radians. For
        // example, at z 56 a drag of 10 turns about 10.2 degrees; depths below 20 count as 20.
        float s = 57.3f * mode / (z > 20f ? z : 20f);
        t.transform.rotation = qmul(Quaternion.Euler((y - takoTmpY[k]) * s, (x - takoTmpX[k]) * s, 0f), t.transform.rotation);
        takoTmpX[k] = x;
        takoTmpY[k] = y;
    }

    public void tacoEnd(int k)
    {
        // The piece goes back to cell depth and its angle is kept for the next roll or save.
        overObjectPos(takoObject[tepa[k]], 1, 0f, 0f, takoPZ[k]);
        putAngle(tepa[k], takoObject[tepa[k]].transform.rotation);
    }

    public void offHoldTako()
    {
        // Nothing held, nothing to end.
        if (toMode < 0) return;
        tacoEnd(toMode);
        toMode = -1;
    }

    // A turn counts once the first bottom faces up by more than 120 degrees.
    public bool checkTurn(int k)
    {
        // -0.5 is the cosine of 120 degrees.
        return downSide(takoObject[tepa[k]].transform.rotation) < -0.5f;
    }

    // Sets where the piece of cell k settles: flipped (sw) or upright; bakeAction eases it there as state 4.
    public void makeTakoTarget(int k, bool sw)
    {
        tacoEnd(k);
        // takoTmpX is reused as the target angle about x. State 4 eases from the angle tacoEnd
        // kept, counting frames in takoSlide.
        takoTmpX[k] = sw ? 180f : 0f;
        takoSlide[k] = 0;
    }

    // A turn shows how side n came out: a sparkle when good, a splutter when burnt.
    public void checkYakare(int k, int n)
    {
        // n 1 means side index 0, the first bottom.
        int g = yakiGrade(takoHeat[tepa[k]][n - 1]);
        if (g == 2) playSE(SE_KIRA, 2);
        else if (g >= 4) playSE(SE_POTYA, 2);
    }

    // The lifted piece follows the finger, 20 above it.
    public void traceHaveTako()
    {
        traceObject(takoObject[tepa[hirota]], 6, tuX, tuY - 20f, 1f, 0.5f);
    }

    // Batter goes into cell k as piece p; t is the frame the pour starts from (of 20).
    public void dropLiquid(int k, int p, int t)
    {
        // Links cell and piece both ways. State 1 grows the piece from scale 0 over 20 frames,
        // starting at t.
        tepa[k] = p;
        tatep[p] = k;
        takoState[k] = 1;
        takoSlide[k] = t;
        takoGu[p] = takoGuIn[p] = 0;
        fillArray(recordBake[p], 0);
        fillArray(takoHeat[p], 0);
        // BAKED_YAKI 1 marks the record as in use; BAKED_INDEX is the cell now and the plate
        // later.
        recordBake[p][BAKED_YAKI] = 1;
        recordBake[p][BAKED_INDEX] = k;
        GameObject o = takoObject[p];
        o.transform.rotation = Quaternion.identity;
        putAngle(p, Quaternion.identity);
        setObjectPos(o, takoPX[k], takoPY[k] + tray, takoPZ[k], false);
        o.transform.localScale = Vector3.zero;
        o.SetActive(true);
        tint(p);
        kijiUse = true;
    }

    // The held ingredient falls into the piece of cell k (EFFECT_MOTION carries it down).
    public void dropGuStart(int k)
    {
        // Ingredient kinds are stored in order from BAKED_GUTYPE, and the count goes to
        // BAKED_GUVOL.
        int p = tepa[k], it = decoInt(barArray[0][barPlus[0] + barHold[0]]);
        recordBake[p][BAKED_GUTYPE + takoGu[p]] = it;
        recordBake[p][BAKED_GUVOL] = ++takoGu[p];
        // While takoGuIn is above 0, phase 544 refuses another ingredient on this piece.
        takoGuIn[p] = 15;
        GameMain.drawItemIcon(it, tuX, tuY - 40f, 140f, 60f, 60f, 138, droidOya, dropObject, 1 + p);
        makeAct(EFFECT_MOTION, 6, p);
    }

    // One of list slot n on page pg is used; a count below 0 is unlimited.
    public void barVolmDown(int n, int pg)
    {
        // A negative stock is left as it is (unlimited), and 0 stays 0.
        int a = barVPlus[pg] + n, v = decoCS(barVArray[pg][a]);
        if (v > 0) barVArray[pg][a] = encoCS(v - 1);
        // When display row n % barDMax shows slot n, that row's link is cleared.
        if (barManag[pg][n % barDMax[pg]] == n) barManag[pg][n % barDMax[pg]] = -1;
    }

    // The griddle, every frame from BACKJOB: pouring, turning, settling, flying to the plate, and
    // baking the side that faces down at the heat of the slider (SEB_FIRE).
    public void bakeAction(int ix)
    {
        // fly counts the pieces in flight to a plate this frame.
        int fly = 0;
        for (int k = 0; k < 6; k++)
        {
            int s = takoState[k], p = tepa[k];
            GameObject t = takoObject[p];
            switch (s)
            {
                case 1:
                    // Batter grows to full size over 20 frames.
                    float sc = ++takoSlide[k] / 20f;
                    t.transform.localScale = new Vector3(sc, sc, sc);
                    if (takoSlide[k] < 20) break;
                    takoState[k] = 2;
                    // The tutorial's pour lesson goes on once the batter has settled.
                    if (tutoPhase == 0x102) tutoPhase = 0x110;
                    break;
                case 4:
                    // Eases from the kept angle toward the target over 10 frames, then keeps the
                    // new angle.
                    t.transform.rotation = nlerp(getAngle(p), Quaternion.Euler(takoTmpX[k], 0f, 0f), ++takoSlide[k] / 10f);
                    if (takoSlide[k] < 10) break;
                    takoState[k] = 16;
                    putAngle(p, t.transform.rotation);
                    // The tutorial's turn lesson goes on once the piece has turned.
                    if (tutoPhase == 0x131) tutoPhase = 0x140;
                    break;
                case 33:
                case 34:
                    // A gliding piece drops back to cell depth, and it is finished again (24) once
                    // traceObject returns true.
                    overObjectPos(t, 1, 0f, 0f, takoPZ[k]);
                    if (traceObject(t, 6, takoPX[k], takoPY[k] + tray, 2f, 0.3f)) takoState[k] = 24;
                    break;
                case 49:
                    // 15 frames in an arc to plate slot takoBaDlt; the cell is free once it lands.
                    fly++;
                    float f = ++takoSlide[k] / 15f;
                    overObjectPos(t, 7, chuPos(takoTmpX[k], 70f + takoBaDlt[k] * 100f, f), chuPos(takoTmpY[k], 120f + tray, f) - Mathf.Sin(f * Mathf.PI) * 80f, DLEV_TAKOM);
                    if (takoSlide[k] < 15) break;
                    // The landed piece hangs on the boat, and state 0 frees the cell.
                    t.transform.parent = drobal[12].transform;
                    takoState[k] = 0;
                    playSE(SE_SARA, 1);
                    break;
            }
            // Heat applies only to pieces lying in a cell (2, 8 to 10, 16 and 24), judged by the
            // state at the start of the frame.
            if (s != 2 && (s < 8 || s > 10) && s != 16 && s != 24) continue;
            float c = downSide(t.transform.rotation);
            // The down side gets the slider heat times how squarely it faces down, rounded. For
            // example, at heat 50 a flat piece gains 50 a frame, so side 0 sets (12000) after 240
            // frames.
            takoHeat[p][c > 0f ? 0 : 1] += (int)(SEB[SEB_FIRE] * Mathf.Abs(c) + 0.5f);
            recordBake[p][BAKED_TIME]++;
            // Before the turn side 0's grade decides the state, after it side 1's grade. Grade 0
            // gives 2, grades 1 to 3 give 8 to 10, and grade 4 stays at 10.
            int g = yakiGrade(takoHeat[p][s < 16 ? 0 : 1]);
            // Before the turn the grade of the first bottom gives 2 or 8 to 10; after it, 24 once set.
            if (s < 16)
                takoState[k] = g == 0 ? 2 : g > 3 ? 10 : 7 + g;
            else if (g > 0 && s == 16)
            {
                takoState[k] = 24;
                // A finished piece gets its EFFECT_MIDASI act on the frame it turns 24.
                makeAct(EFFECT_MIDASI, 6, k);
            }
            tint(p);
        }
        // Phase 832 waits while plating mode (1) lasts: it ends once nothing is left in flight.
        if (tepMode == 1 && fly == 0 && AW_PHASE[playerAct] == 832) tepMode = 2;
    }

    // A figure hit within the tap window is knocked away from the finger (BACKJOB phase 64).
    public bool checkChibiHara(int i)
    {
        // 2025 is 45 squared, the hit radius.
        float dx = chibiCenX[i] - chibiTapX, dy = chibiCenY[i] - chibiTapY;
        if (dx * dx + dy * dy > 2025f) return false;
        chibiTapT = 0;
        // The figure flies away from the finger: a figure left of it goes left at 6, and every
        // knocked figure starts upward at 9, tilted 30 degrees.
        chibiDltX[i] = dx < 0f ? -6f : 6f;
        chibiDltY[i] = -9f;
        chibiPhase[i] = 64;
        drobal[40 + i].transform.rotation = Quaternion.Euler(0f, 0f, dx < 0f ? 30f : -30f);
        setSpriteSize(drobal[40 + i], 80, 80);
        playSE(SE_POYOYON, 2);
        return true;
    }

    // The batter bar slides to what is left (34 a pour).
    public void kijiAction()
    {
        // 204 is 6 × 34, so a full bar sits at 0.
        kijiBarX = recordData[REC_KIJIS] * 34 - 204;
        if (traceObject(drobal[24], 4, kijiBarX, 820f + tray, 1f, 0.25f)) kijiUse = false;
    }

    // Heat slider knob and flame follow SEB_FIRE (0 to 100).
    public void contTepFire()
    {
        // The knob runs from 286 at heat 0 to 506 at 100.
        overObjectPos(drobal[3], 4, 286f + SEB[SEB_FIRE] * 2.2f, 0f, 0f);
        // The flame grows from 30 to 110 with the heat, plus a small jitter.
        setSpriteSize(drobal[4], 520f, 30f + SEB[SEB_FIRE] * 0.8f + vive(3, 2));
    }

    // Steam k: mode above 0 is strong steam for that many frames, 0 light steam, -1 off at once,
    // -2 fading out. vol is its size and ofs a lift above the piece.
    public void yugeStart(int k, int mode, float vol, float ofs)
    {
        int a = yugeAct();
        if (a == 0) return;
        if (mode == -1)
        {
            AW_FARRAY[a][k] = 0f;
            killDroid(yugeObject, k, 1);
            return;
        }
        AW_ARRAY[a][k] = mode;
        // -2 keeps the size, so the steam fades from where it was.
        if (mode == -2) return;
        AW_FARRAY[a][k] = vol;
        AW_FARRAY[a][6 + k] = ofs;
    }

    public void suspYuge()
    {
        // AW_COUNT0 1 marks the steam as paused.
        if (yugeAct() > 0) AW_COUNT0[tepSubAct] = 1;
        eneOff(yugeObject, 0, 6);
    }

    public void resumeYuge()
    {
        // Only a paused steam is resumed, so calling this every frame does nothing further.
        if (yugeAct() == 0 || AW_COUNT0[tepSubAct] == 0) return;
        AW_COUNT0[tepSubAct] = 0;
        eneOn(yugeObject, 0, 6);
    }

    // Random numbers of the kitchen, kept in the save so a resumed batch draws the same.
    public void setRandomSeed(int seed)
    {
        randSeed = seed;
    }

    private int takoRand(int max)
    {
        // Linear congruential step using the constants of the classic C rand; the multiply wraps
        // in C#'s default unchecked arithmetic.
        randSeed = randSeed * 1103515245 + 12345;
        // Bits 16 to 30 give 0 to 32767, which is then reduced mod max; max must be above 0.
        return ((randSeed >> 16) & 0x7FFF) % max;
    }

    // The batch after the bake records of the save: seed, plated count, list mode, griddle mode,
    // then for each cell its state, its piece, that piece's cell and plate j's piece, then the
    // 48 topping ints. loadSiage reads the same order.
    public void saveSiage(BinaryWriter w)
    {
        w.Write(randSeed);
        w.Write(funeVol);
        w.Write(guliMode);
        w.Write(tepMode);
        for (int k = 0; k < 6; k++)
        {
            w.Write(takoState[k]);
            w.Write(tepa[k]);
            w.Write(tatep[k]);
            w.Write(fune[k]);
        }
        OscHelper.saveIntArray(furiData, w);
    }

    public void loadSiage(BinaryReader r)
    {
        randSeed = r.ReadInt32();
        funeVol = r.ReadInt32();
        guliMode = r.ReadInt32();
        tepMode = r.ReadInt32();
        for (int k = 0; k < 6; k++)
        {
            takoState[k] = r.ReadInt32();
            tepa[k] = r.ReadInt32();
            tatep[k] = r.ReadInt32();
            fune[k] = r.ReadInt32();
            // takoGu is rebuilt from the bake records, which must already be loaded, by piece
            // index k.
            takoGu[k] = recordBake[k][BAKED_GUVOL];
        }
        OscHelper.loadIntArray(furiData, r);
    }

    //-----------------------------------------------------------------------------------------------------------
    // 具材とトッピングのリスト（ページ 0）
    //-----------------------------------------------------------------------------------------------------------

    // Ingredients are the stored items before REC_FURI_ST, toppings those up to REC_ZAKKA_ST.
    // join hangs tray parts 20-23 on part 19 (the intro does that itself when it ends).
    private void makeList(bool furi, bool join)
    {
        // For example, recordData[REC_FURI_ST] 8 and recordData[REC_ZAKKA_ST] 12 give 8
        // ingredients from 0, or 4 toppings starting at stored index 8.
        int st = furi ? recordData[REC_FURI_ST] : 0, cub = furi ? CUB_FURISEL : CUB_GUSEL;
        OscHelper.initMegaPanel(0, 0f, 125f + tray, 640f, 120f, 1f, 40f, 0.25f, true);
        // Five slots show at once, and the CUB entry keeps the list position between visits.
        OscHelper.initBarList(0, recordData[furi ? REC_ZAKKA_ST : REC_FURI_ST] - st, 5, recordData, REC_GUZAI + st, recordData, REC_GUZAIVOL + st, cub);
        OscHelper.initBarList2(0, FULPO_Y, 0f, FULPO_Y, 16f, 0, 4);
        OscHelper.setUnderMega(0, true, CUB[cub], 0f, 40f, 0f, 0f);
        barMega[0] = 0f;
        barHold[0] = -1;
        // drawList draws each slot as the list scrolls.
        barOver[0] = drawList;
        makeDroidSetup(droidOya, drobal, 15, OBT_LIST, 0, 2, true);
        makeDroidSetup(droidOya, drobal, 19, OBT_LIST, 2, 5, true);
        // Only parts 20 to 23 are hung; part 19 carries them.
        for (int i = 20; join && i < 24; i++) setOyakoDroid(drobal, 19, drobal, i);
        OscHelper.renewGenList(0);
    }

    private float slotX(int n)
    {
        // Centre of slot n. For example, slot 2 with no offset or scroll is at 20 + 2.5 × 120 =
        // 320.
        return 20f + (n + 0.5f) * FULPO_Y + megaX[0] + barMega[0];
    }

    // Display slot ofd shows item ofs with its count (drobal 70+ and 80+): mode -1 hides it, 1
    // draws it, 0 follows the scroll. The held item and used-up stock are shown dark.
    private void drawList(int page, int mode, int ofd, int ofs)
    {
        // Each icon's count text sits 10 slots after it.
        int st = 70 + ofd;
        if (mode < 0)
        {
            eneOff(drobal, st, 1);
            return;
        }
        if (mode > 0)
        {
            int it = decoInt(barArray[0][barPlus[0] + ofs]), v = decoCS(barVArray[0][barVPlus[0] + ofs]);
            GameMain.drawItemIcon(it, slotX(ofs), 185f + tray, 1190f, 90f, 90f, 138, droidOya, drobal, st);
            // A negative stock is unlimited and shows no number.
            if (v < 0) killDroid(drobal, st + 10, 1);
            else ExGraph.drawText("" + v, 40f, 30f, -1f, ANC_SLAVE | ANC_RIGHT, 24f, 24f, DIMO_WHITE, drobal[st], drobal, st + 10);
            // The held item and used-up stock are darkened to 0x606060.
            if (ofs == barHold[0] || v == 0) setImageColor(drobal[st].GetComponent<Renderer>().material, 0x606060, 255, true);
        }
        overObjectPos(drobal[st], 4, slotX(ofs), 0f, 0f);
    }

    public void syncGuList()
    {
        // The list is synced and then its slots redrawn.
        OscHelper.syncBarList(0);
        OscHelper.renewGenList(0);
    }

    public void syncFuriList()
    {
        // The topping list uses the same panel 0 as the ingredient list.
        syncGuList();
    }

    public void eraseGuList()
    {
        // Removes 70 to 84 (icons and counts), the tray parts, the arrows and the cursor.
        killDroid(drobal, 70, 15);
        killDroid(drobal, 19, 5);
        killDroid(drobal, 15, 2);
        killDroid(drobal, 10, 1);
        OscHelper.endMegaPanel(0);
        barHold[0] = -1;
        // barMax and barDMax at 0 mean the list is empty.
        barMax[0] = barDMax[0] = 0;
    }

    // The list stays open while it is closed already or a cell can still take batter or an ingredient.
    public bool checkNeedGuList()
    {
        if (guliMode == 0) return true;
        for (int k = 0; k < 6; k++)
        {
            int s = takoState[k];
            // A cell needs the list while it is empty with batter left, pouring (1), or able to
            // take an ingredient (2, 8 to 10).
            if (s == 0 && recordData[REC_KIJIS] > 0 || s == 1 || s == 2 || s >= 8 && s <= 10) return true;
        }
        return false;
    }

    // Holds list slot num (curMode 1) or lets go: sw drops the cursor, otherwise it flies back (curMode -1).
    public void changeGuHold(int num, bool sw)
    {
        // The hold itself lives in panel 0; curMode follows it.
        OscHelper.changeGenHold(0, num, false);
        if (num >= 0)
            curMode = 1;
        else if (sw)
        {
            curMode = 0;
            killDroid(drobal, 10, 1);
        }
    }

    public void changeTopHold(int num, bool sw)
    {
        // A topping hold also draws the cursor at once.
        changeGuHold(num, sw);
        if (num >= 0) guCursorOn();
    }

    // The cursor (drobal 10) shows the held item under the finger.
    public void guCursorOn()
    {
        // The cursor is drawn 40 above the finger.
        GameMain.drawItemIcon(decoInt(barArray[0][barPlus[0] + barHold[0]]), tuX, tuY - 40f, 140f, 100f, 100f, 138, droidOya, drobal, 10);
    }

    // curMode 1, 3 and 4 follow the finger, 2 blinks where it was let go, 5 waits over the held
    // slot, -1 flies back to slot curReturn and then lets go.
    public void actionGuCursor()
    {
        GameObject c = drobal[10];
        if (c == null) return;
        switch (curMode)
        {
            case 1:
            case 3:
            case 4:
                c.SetActive(true);
                overObjectPos(c, 6, tuX, tuY - 40f, 0f);
                break;
            case 2:
                // Blinks 8 frames on and 8 off.
                c.SetActive((dTiming & 8) != 0);
                break;
            case 5:
                c.SetActive(true);
                traceObject(c, 6, slotX(barHold[0]), 90f + tray, 1f, 0.3f);
                break;
            case -1:
                // Flies back fast, and once traceObject returns true the hold is dropped.
                if (traceObject(c, 6, slotX(curReturn), 185f + tray, 8f, 0.3f)) changeGuHold(-1, true);
                break;
            default:
                killDroid(drobal, 10, 1);
                break;
        }
    }

    public void actionFuriCursor()
    {
        // The topping cursor uses the same modes as the ingredient cursor.
        actionGuCursor();
    }

    // After a sprinkle the topping stays chosen (5) and the cursor goes home over its slot.
    public void homeFuriCursor()
    {
        curMode = barHold[0] >= 0 ? 5 : 0;
    }

    //-----------------------------------------------------------------------------------------------------------
    // 盛り付け（トッピング）
    //-----------------------------------------------------------------------------------------------------------

    // Builds the topping screen. mode 0 comes from the griddle (the list slides in at 1044), 1
    // rebuilds after a sub screen, 2 resumes a saved topping in play, 3 resumes at the scoring.
    public void setDirectSiage(int ix, int mode)
    {
        playerAct = ix;
        killDroid(drobal);
        takoReset();
        OscHelper.endMegaPanel(0);
        barHold[0] = -1;
        curMode = 0;
        // funeVol counts leading records with BAKED_YAKI set; initFuriData fills plates 0 to
        // funeVol - 1 and eraseTako clears them.
        for (funeVol = 0; funeVol < 6 && recordBake[funeVol][BAKED_YAKI] != 0; funeVol++) ;
        makeDroidSetup(droidOya, drobal, 0, OBT_SIAGE, 0, 1, true);
        makeDroidSetup(droidOya, drobal, 12, OBT_SIAGE, 1, 1, true);
        makeJouki();
        for (int j = 0; j < 6; j++)
        {
            // All six pieces are made on the boat, but only the plated ones are shown; their
            // colour comes from recordBake[j][15].
            makeTako(j, TBL_POS_FUNE_SIAGE[j * 3], TBL_POS_FUNE_SIAGE[j * 3 + 1] + tray, TBL_POS_FUNE_SIAGE[j * 3 + 2], j < funeVol);
            takoObject[j].transform.parent = drobal[12].transform;
            takoObject[j].GetComponent<Renderer>().material.color = makeColor(recordBake[j][15], 255);
            // drawTopping redraws any seasoning and marks that plate seasoned.
            drawTopping(j);
            if (j < funeVol) yugeStart(j, 0, 10f, 0f);
        }
        skeyReset();
        // Mode 3 stops before the board, header, list and keys.
        if (mode == 3) return;
        makeDroidSetup(droidOya, drobal, 2, OBT_SIAGE, 2, 1, true);
        makeDroidSetup(droidOya, drobal, 13, OBT_SIAGE, 3, 1, true);
        // Mode 0 parks the board up at -20 for the slide of 1044.
        if (mode == 0) overObjectPos(drobal[13], 2, 0f, -20f + tray, 0f);
        makeList(true, true);
        OscHelper.skeySetVolm(SOFTBL_POS_SIAGE, 0, -1);
        for (int i = 0; i < 3; i++) OscHelper.offsetSkey(i, 34, 0f, tray, 0f);
        if (mode != 2) return;
        // Mode 2 goes straight into play; modes 0 and 1 leave the keys to the caller.
        setSiageSkey();
        backEffect = 16;
    }

    public void resumeSiage(int ix)
    {
        // Mode 1 leaves the keys and the cursor job to 2850, 2866 or 3075.
        setDirectSiage(ix, 1);
    }

    public void suspSiage()
    {
        // The sprinkles are ended so no falling icon or powder outlives the screen.
        for (int i = 0; i < 6; i++) checkTopClose(i);
        suspTeppan(false);
    }

    public void setSiageSkey()
    {
        // Only three keys on this screen: menu, finish, recipe.
        skeySet(0, SKEY_TEP_MENU);
        skeySet(1, SKEY_SI_KANSEI);
        skeySet(2, SKEY_TEP_RECIPE);
    }

    // The toppings start empty. sw also puts the plated pieces' records, heat and angles into
    // plate order, record j being plate j, with BAKED_YAKI the bake (heat / 100) and 0 for no piece.
    public void initFuriData(bool sw)
    {
        // The toppings and flags are cleared either way.
        fillArray(furiData, 0);
        fillArray(siageFlag, 0);
        if (!sw) return;
        int[][] rb = new int[6][], th = new int[6][];
        float[] an = new float[24];
        for (int j = 0; j < 6; j++)
        {
            rb[j] = new int[16];
            th[j] = new int[16];
            // Plates past funeVol keep zero arrays, so setDirectSiage stops counting there.
            if (j >= funeVol) continue;
            int p = fune[j];
            System.Array.Copy(recordBake[p], rb[j], 16);
            System.Array.Copy(takoHeat[p], th[j], 16);
            System.Array.Copy(takoAngle, p * 4, an, j * 4, 4);
            // For example, heats 30000 and 25000 give 551; the + 1 keeps even an unheated piece
            // nonzero.
            rb[j][BAKED_YAKI] = (th[j][0] + th[j][1]) / 100 + 1;
            rb[j][BAKED_INDEX] = j;
        }
        for (int j = 0; j < 6; j++)
        {
            // The new arrays replace the old ones, so record j is now plate j.
            recordBake[j] = rb[j];
            takoHeat[j] = th[j];
        }
        System.Array.Copy(an, takoAngle, 24);
    }

    // Keeps each plated piece's look, the colour it shows, in recordBake[j][15] for the topping screen.
    public void saveAllTakoImage()
    {
        // Must run after initFuriData(true), which made record j plate j.
        for (int j = 0; j < funeVol; j++)
            recordBake[j][15] = getColorRGB(takoObject[fune[j]].GetComponent<Renderer>().material.color, 1f);
    }

    // The held topping goes on plate k: at most ten sprinkles of four kinds a plate.
    public void goTopping(int k)
    {
        // b is plate k's base in furiData.
        int it = decoInt(barArray[0][barPlus[0] + barHold[0]]), b = k * 8, n = 0, t;
        // A plate beyond the plated ones, or a topping with no stock, is refused.
        if (k >= funeVol || decoCS(barVArray[0][barVPlus[0] + barHold[0]]) == 0)
        {
            playSE(SE_CANCEL, 1);
            return;
        }
        // n is the plate's total sprinkles.
        for (t = 0; t < 4; t++) n += furiData[b + t * 2 + 1];
        // t becomes the pair already holding this topping, or the first empty one among the first
        // three. For example, with pairs (A 3, B 2), B gives t 1 and C gives t 2; when three other
        // kinds are present, t is 3.
        for (t = 0; t < 3 && furiData[b + t * 2 + 1] > 0 && furiData[b + t * 2] != it; t++) ;
        // The plate is refused at ten sprinkles, or when the fourth pair holds another kind.
        if (n >= 10 || furiData[b + t * 2 + 1] > 0 && furiData[b + t * 2] != it)
        {
            TutorialFix.setTutoMes(null, TUME_WARN_TOPV, -1, 260f + tray);
            suspYuge();
            return;
        }
        furiData[b + t * 2] = it;
        furiData[b + t * 2 + 1]++;
        barVolmDown(barHold[0], 0);
        playSE(SE_HURIKAKE, 1);
        // The sprinkle falls for 40 frames.
        siageFlag[k] = 40;
        float x = TBL_POS_FUNE_SIAGE[k * 3], y = TBL_POS_FUNE_SIAGE[k * 3 + 1] + tray;
        // The falling image is picked by (item - TOP_BASE) % 5.
        ExGraph.drawZoomImage(matbox[MAB_DROP_KATU + (it - TOP_BASE) % 5], x, y - 100f, 1100f, 0f, 0f, 0f, 0f, 138, 80f, 80f, droidOya, dropObject, 1 + k);
        // The powder object is made once per plate and replayed on later sprinkles.
        if (konaObject[k] == null)
        {
            ExGraph.makeGameObject("kona", x, y - 60f, 1100f, 0, droidOya, konaObject, k);
            konapa[k] = konaObject[k].AddComponent<ParticleSystem>();
        }
        konapa[k].Play(true);
        // When the stock runs out, the hold is dropped.
        if (decoCS(barVArray[0][barVPlus[0] + barHold[0]]) == 0) changeTopHold(-1, true);
        // The tutorial's first seasoning: the finish key next.
        if (tutoPhase == 0x201)
        {
            TutorialFix.setTutoMes(null, TUME_SIAGE_2ND, 0x202, 260f + tray);
            suspYuge();
        }
    }

    // Sprinkles under way fall onto their pieces; siageFlag counts their frames down to 1, which a
    // seasoned plate keeps (drawTopping) until the finish key (tepMode 0) lets phase 1072 go on.
    public void actionTopping()
    {
        for (int k = 0; k < 6; k++)
        {
            // After the finish key, a seasoned mark is cleared so phase 1072 can see every plate
            // at 0.
            if (siageFlag[k] == 1 && tepMode == 0) siageFlag[k] = 0;
            if (siageFlag[k] <= 1) continue;
            // The icon falls from 100 above the plate at flag 40 to 5 above at flag 2.
            overObjectPos(dropObject[1 + k], 2, 0f, TBL_POS_FUNE_SIAGE[k * 3 + 1] - siageFlag[k] * 2.5f + tray, 0f);
            if (--siageFlag[k] > 1) continue;
            checkTopClose(k);
            drawTopping(k);
        }
    }

    // Ends what is left of plate i's sprinkle.
    public void checkTopClose(int i)
    {
        // The flag, the falling icon and the powder are all cleared.
        siageFlag[i] = 0;
        killDroid(dropObject, 1 + i, 1);
        killDroid(konaObject, i, 1);
        konapa[i] = null;
    }

    // The first topping kind of plate k shows on its piece (drobal 50+), and the plate counts as seasoned.
    private void drawTopping(int k)
    {
        // Only the first pair's kind is drawn.
        if (furiData[k * 8 + 1] == 0) return;
        siageFlag[k] = 1;
        ExGraph.drawZoomImage(matbox[MAB_TOP_AO + (furiData[k * 8] - TOP_BASE) % 5], TBL_POS_FUNE_SIAGE[k * 3], TBL_POS_FUNE_SIAGE[k * 3 + 1] - 20f + tray, 1100f, 0f, 0f, 0f, 0f, 138, 100f, 60f, drobal[12], drobal, 50 + k);
    }

    // Plate i is cleared at the end of the results.
    public void eraseTako(int i)
    {
        checkTopClose(i);
        killDroid(takoObject, i, 1);
        killDroid(drobal, 50 + i, 1);
        // BAKED_YAKI 0 makes the plate count as empty for the next batch.
        recordBake[i][BAKED_YAKI] = 0;
    }
}
