/*
 * Central Unity component of the game: Start resets shared state, loads settings, save and
 * purchase data, creates the helper components, cameras, fade overlay and the input, sound and
 * action systems, and FixedUpdate then drives every tick in a fixed order. Each tick converts
 * touch into game coordinates and one-shot events (press, release, tap, flick, pinch). The ripple
 * effect, the momentum panels, scrolling lists, soft keys and the prioritised action lists all
 * read those events. A clock check, banner timers, the BGM and SE state machines, FPS text and the
 * screen fade follow. The tick ends by draining a 64-slot ring of packed load commands for
 * materials, sounds and tables under a per-tick cost budget. Progress is stored in PlayerPrefs as
 * hex chunks, XOR-chained when written and migrated forward by save version, while pending
 * purchases go to a separate binary file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Zensatra.Ad;


/// <summary>
/// The fields below hold per-instance state for screen-to-game input conversion, the scroll bar,
/// the data update, the clock check, FPS counting and touch ripples.
/// </summary>
public class MainController : GameContext
{
// test
    public int watchAct;
    public int watchDroid;
    public int watchFPS;
    public int TestValue1, TestValue2;
    public float FloatTestValue1, FloatTestValue2;
    public int watchMega;
    public float watchMegaX;
    public float watchMegaY;

    /// <summary>
    /// Entry count of each of the two encoded arrays at REC_GUZAI and REC_GUZAIVOL; the version-33
    /// migration fills 2 × 1536 = 3072 of the 3584 ints it lifts out of recordData into them, and a
    /// new game fills both ranges with encoded zeros.
    /// </summary>
    private const int LIM_ISIG = 1536;

    /// <summary>
    /// Last sampled value of via.cameco; FixedUpdate subtracts it from the current value to get how
    /// far that counter advanced since the previous tick, then stores the new value.
    /// </summary>
    private int uicc;
    /// <summary>
    /// Target width-to-height ratio of the game area, set to 2:3 in Start and compared with tAsp to
    /// decide which axis gets border bands.
    /// </summary>
    private float gAsp;
    private float tAsp;
    /// <summary>
    /// Device screen size in pixels, read once in Start; touconX and touconY divide by these minus
    /// the borders, so a later resolution change is not picked up.
    /// </summary>
    private float reX;
    private float reY;
    /// <summary>
    /// Border width in pixels on each side of the game area, with only one axis non-zero. Example:
    /// on a 1080×1920 screen tAsp is 0.5625, below 2/3, so hoY = (1920 − 1080 / 0.6667) / 2 = 150
    /// and hoX = 0.
    /// </summary>
    private float hoX;
    private float hoY;
    /// <summary>
    /// Current touch point in game units centred on the screen, as produced by touconX/touconY
    /// before the geoMode mapping turns it into tuX/tuY.
    /// </summary>
    public float InputX;
    public float InputY;
    /// <summary>
    /// Raw screen pixel position of the touch chosen as the input this tick; with two fingers it is
    /// the one nearer to the previous input point.
    /// </summary>
    public float NearTouchX;
    public float NearTouchY;
    /// <summary>
    /// Sum of the clamped per-tick movements since the press began; release handling treats a total
    /// squared length under 200 as a tap.
    /// </summary>
    public float SwipeX;
    public float SwipeY;
    /// <summary>
    /// tuX/tuY as they were at the end of the previous tick; the delta against them feeds
    /// SwipeX/SwipeY and the flick history.
    /// </summary>
    private float tuXOld;
    private float tuYOld;
    /// <summary>
    /// Previous InputX/InputY in centred units, used with two fingers to keep following the finger
    /// closest to where the input was.
    /// </summary>
    private float inXOld;
    private float inYOld;
    /// <summary>
    /// Next write slot of the 16-entry ring histX/histY; it wraps from 15 back to 0.
    /// </summary>
    private int histPoi;
    /// <summary>
    /// Number of valid ring entries, capped at 15 and zeroed on release, so a flick only averages
    /// moves from the current press.
    /// </summary>
    private int histVolm;
    /// <summary>
    /// tuOn from the previous tick, −1 when nothing was pressed; the change from −1 to 0 or more
    /// raises EVT_DROP, and the change back runs the release handling.
    /// </summary>
    private int tuOnOld;
    /// <summary>
    /// Set as soon as two fingers are seen and held until every finger lifts; while set, release
    /// gives no tap or flick and soft keys neither light up nor fire.
    /// </summary>
    private bool tuMulti;
    /// <summary>
    /// Set on the release of a tap so that touch_display, called right after touch_refresh in the
    /// same tick, spawns a ripple at the release point.
    /// </summary>
    private bool VIS_UP;
    /// <summary>
    /// Finger distance at the last pinch step, −1 when there is no reference yet; it is reset
    /// whenever fewer than two fingers are down.
    /// </summary>
    private float pinWidth;

    // スクロールバー処理
    private float scrb_x;
    /// <summary>
    /// Scroll-bar geometry copied by initScrollBar: position, depth and size of the track, with the
    /// thumb drawn one unit nearer at z − 1.
    /// </summary>
    private float scrb_y;
    private float scrb_z;
    private float scrb_w;
    private float scrb_h;
    /// <summary>
    /// megaY value for which the thumb was last drawn; initScrollBar sets 9999 so the next
    /// moveScrollBar call draws even when sw is false.
    /// </summary>
    private float scrb_old;
    /// <summary>
    /// Window style id of the track; the thumb uses this id plus 5.
    /// </summary>
    private int scrb_box;
    /// <summary>
    /// Slot in scrb_ar holding the track; the thumb goes into slot scrb_st + 1.
    /// </summary>
    private int scrb_st;
    /// <summary>
    /// Mega panel whose vertical limits and position the bar reflects.
    /// </summary>
    private int scrb_page;
    private int scrb_anc;
    private GameObject scrb_oya;
    private GameObject[] scrb_ar;

    // データ更新処理
    private int duPhase;
    /// <summary>
    /// Index into holdVersion/getVersion currently being brought up to date by moveDataUpdate;
    /// duPhase holds that method's step.
    /// </summary>
    private int duNumber;
    private int duWait;
    /// <summary>
    /// Flag string from initDataUpdate; a '0' at index i, or an index past its end, leaves version
    /// entry i untouched.
    /// </summary>
    private string du_Usw;

    // ループ回旋処理
    private int timeTrap;
    /// <summary>
    /// Server time requests left before giving up; set to 4 on the first request, so at most three
    /// retries follow a failure.
    /// </summary>
    private int tcCount;
    /// <summary>
    /// Rotation angle of the spinner shown while waiting for the server time, stepped by −6 degrees
    /// per tick and kept within (−360, 360) by the modulo.
    /// </summary>
    private int tcKuru;
    /// <summary>
    /// Set when the app returns from pause; the clock check starts only while it is set and clears
    /// it once the check ends either way.
    /// </summary>
    private bool resumeTime;

    // 汎用
    private string snfile;
    private bool debcod;
    // 調理画面の状態（テスト用）
    public int tst1;
    public int tst2;

    // FPS検出
    private bool fpsDraw;
    /// <summary>
    /// Ticks counted during the current one-second window; copied to frate and zeroed each time a
    /// second passes.
    /// </summary>
    private int frateTmp;
    /// <summary>
    /// via.cameco advance summed over the last full second, shown as GF beside the tick count PF
    /// when the FPS display is on.
    /// </summary>
    private int grate;
    private int grateTmp;
    /// <summary>
    /// Time.time at which the current one-second counting window started.
    /// </summary>
    private float frateTime;

    // タッチ波紋用
    private int[] kitPhase = new int[3];
    /// <summary>
    /// Ring index 0–2 for the next ripple slot, so a fourth quick tap reuses the slot of the oldest
    /// ripple.
    /// </summary>
    private int kitIdx;
    /// <summary>
    /// Slot 0 holds the FPS text object.
    /// </summary>
    private GameObject[] droGra = new GameObject[2];
    /// <summary>
    /// Up to three growing ripple sprites, one per kitPhase entry; a null slot is idle.
    /// </summary>
    private GameObject[] droKit = new GameObject[3];

    /// <summary>
    /// Pairs of (type prefix, resource path): material number n reads its prefix at index 2n and
    /// its path at 2n + 1, so the trailing numbers are prefix indices and half of each is the
    /// material number. Example: n = 4 gives prefix FM- and path Image/system/takofont, which
    /// loadMaterial turns into a font material.
    /// </summary>
    private string[] TBL_MATERIAL_NAME = new string[] {
        "TT-","Image/system/corotan001",     // 0
        "TT-","Image/system/corotan002",     // 2
        "TT-","Image/system/corotan003",     // 4
        "TM-","Image/system/outside_cover",  // 6
        "FM-","Image/system/takofont",       // 8
        "TM-","Image/system/tk_shop",        // 10
        "TM-","Image/system/tk_icon",        // 12
        "TT-","Image/game/shadow",           // 14
        "TT-","guide/teacher",               // 16
        "TT-","guide/shop_1",                // 18
        "MT-","game/MAT_DROP_KATU",          // 20
        "MT-","game/MAT_DROP_NEGI",          // 22
        "MT-","game/MAT_DROP_AO",            // 24
        "MT-","game/MAT_DROP_CHEE",          // 26
        "MT-","game/MAT_DROP_GOLD",          // 28
        "MT-","game/MAT_TOP_AO",             // 30
        "MT-","game/MAT_TOP_KATU",           // 32
        "MT-","game/MAT_TOP_NEGI",           // 34
        "MT-","game/MAT_TOP_CHEE",           // 36
        "MT-","game/MAT_TOP_GOLD",           // 38
        "TM-","mellavik/00_common",            // 40
        "TM-","mellavik/01_kitchen01",         // 42
        "TM-","mellavik/01_kitchen02",         // 44
        "TT-","mellavik/02_recipe01",          // 46
        "TM-","mellavik/02_recipe02",          // 48
        "TM-","mellavik/02_recipe03",          // 50
        "TM-","mellavik/02_recipe04",          // 52
        "TM-","mellavik/03_cooking01",         // 54
        "TT-","mellavik/03_cooking02",         // 56
        "TM-","mellavik/03_cooking03",         // 58
        "TM-","mellavik/03_cooking04",         // 60
        "TM-","mellavik/04_room01",            // 62
        "TM-","mellavik/04_room02",            // 64
        "TM-","mellavik/04_room03",            // 66
        "TT-","mellavik/05_shop01",            // 68
        "TM-","mellavik/05_shop02",            // 70
        "TT-","mellavik/06_item01",            // 72
        "TM-","mellavik/06_item02",            // 74
        "TT-","mellavik/07_friend01",          // 76
        "TM-","mellavik/07_friend02",          // 78
        "TT-","mellavik/08_option01",          // 80
        "TM-","mellavik/08_option02",          // 82
        "TT-","mellavik/09_gacha01",           // 84
        "TM-","mellavik/09_gacha02",           // 86
        "TT-","mellavik/10_make01",            // 88
        "TM-","mellavik/10_make02",            // 90
        "TT-","mellavik/11_g_shop01",          // 92
        "TM-","mellavik/11_g_shop02",          // 94
        "TM-","mellavik/12_battle01",          // 96
        "TT-","mellavik/13_lobby01",           // 98
        "TM-","mellavik/13_lobby02",           // 100
        "TT-","mellavik/20_title01",           // 102
        "TM-","mellavik/20_title02",           // 104
        "TT-","guide/hachiro",               // 106
        "MT-","game/MAT_SOU2",               // 108
        "TT-","Image/game/tane02",           // 110
        "TM-","Image/system/gacha",          // 112
        "TT-","guide/face",                  // 114
        "TT-","Image/system/corotan001_2",   // 116
        "TT-","Image/system/corotan002_2",   // 118
        "TT-","Image/system/corotan003_2",   // 120
        "TT-","Image/b_bg01",                // 122
        "TT-","Image/b_bg02",                // 124
        "TT-","Image/b_bg03",                // 126
        "TT-","Image/b_bg04",                // 128
        "TT-","Image/b_bg05",                // 130
        "TT-","Image/b_bg06",                // 132
        "TT-","Image/b_bg07",                // 134
        "TT-","Image/b_bg01",                // 136
        "TM-","mellavik/14_window_01"          // 138
    };

    /// <summary>
    /// Prefix overrides for material loads: a load command carrying value p (1–6) in bits 20–27
    /// uses entry p − 1 instead of the table prefix, so the same texture can be loaded under
    /// another shader kind.
    /// </summary>
    private string[] TBL_OV_SHADER = new string[] {
        "TT-", "TD-",
        "TM-",
        "TL-",
        "TA-",
        "TK-"
    };

    /// <summary>
    /// Shared sound clips, loaded all together by load command 3 into soundData slots 0–31 from the
    /// sound/ resource folder.
    /// </summary>
    private string[] TBL_PAR_SOUND_NAME = new string[] {
        "fan_fight","fan_battle_lose",                                  // 0
        "fan_battle_win","fan_happy","fan_start","fan_win",             // 2
        "se_cancel",   "se_click",  "se_count",  "se_decide",           // 6
        "se_fire",     "se_happy",  "se_hit",    "se_hurikake",         // 10
        "se_jump",     "se_kirakira", "se_koro2","se_naderu3",          // 14
        "se_pon",      "se_potya",  "se_poyoyon", "se_register",        // 18
        "se_sara",     "se_scroll", "se_select",  "se_slide",           // 22
        "se_tane",     "se_tap",    "se_tarasu",  "se_turn",            // 26
        "SE_window",  "se_camera"                                       // 30
    };

    /// <summary>
    /// Sound clips loaded one at a time by table index through load commands 4 and 6 and loadSound;
    /// the trailing numbers give the index of the first name on each row.
    /// </summary>
    private string[] TBL_TMP_SOUND_NAME = new string[] {
        // BGM
        "bgm_battle7","bgm_game_takoyaki",                                                  // 0
        "bgm_select_takoyaki",       "bgm_shop",              "bgm_result",        "bgm_topping",
        "BGM_COROSONG_VO","BGM_COROSONG_NV",                                                // 6
        // ボイス
        "vo_cat01","vo_cat02","vo_cat03","vo_dog01","vo_dog02","vo_dog03",                                  // 8
        "vo_korobat01","vo_korobat02","vo_korobat03","vo_korobo01","vo_korobo02","vo_korobo03",              // 14
        "vo_korobokusa01","vo_korobokusa02","vo_korobokusa03","vo_korodaibutu01","vo_korodaibutu02","vo_korodaibutu03",	// 20
        "vo_korodaiku01","vo_korodaiku02","vo_korodaiku03","vo_korodansyaku01","vo_korodansyaku02","vo_korodansyaku03",	// 26
        "vo_korogyaru01","vo_korogyaru02","vo_korogyaru03","vo_korogyu01","vo_korogyu02","vo_korogyu03",	// 32
        "vo_korohaniwa01","vo_korohaniwa02","vo_korohaniwa03","vo_korohime01","vo_korohime02","vo_korohime03",	// 38
        "vo_korokage01","vo_korokage02","vo_korokage03","vo_korokani01","vo_korokani02","vo_korokani03",	// 44
        "vo_koroking01","vo_koroking02","vo_koroking03","vo_koromaiko01","vo_koromaiko02","vo_koromaiko03",	// 50
        "vo_koromajyo01","vo_koromajyo02","vo_koromajyo03","vo_koronkamen01","vo_koronkamen02","vo_koronkamen03",	// 56
        "vo_korooni01","vo_korooni02","vo_korooni03","vo_korootemoyan01","vo_korootemoyan02","vo_korootemoyan03",	// 62
        "vo_koropon01","vo_koropon02","vo_koropon03","vo_koromori01","vo_koromori02","vo_koromori03",	// 68
        "vo_korosisa01","vo_korosisa02","vo_korosisa03","vo_korotan01","vo_korotan02","vo_korotan03",	// 74
        "vo_koroyan01","vo_koroyan02","vo_koroyan03","vo_korozonbi01","vo_korozonbi02","vo_korozonbi03",	// 80
        "vo_korobeni01","vo_korobeni02","vo_korobeni03","vo_korodaruma01","vo_korodaruma02","vo_korodaruma03",	// 86
        "vo_korosamurai01","vo_korosamurai02","vo_korosamurai03","vo_korotaban01","vo_korotaban02","vo_korotaban03",	// 92
        "vo_namahage01","vo_namahage02","vo_namahage03","vo_koroyasugi01","vo_koroyasugi02","vo_koroyasugi03",	// 98
        "vo_korosingen01","vo_korosingen02","vo_korosingen03","vo_korozaru01","vo_korozaru02","vo_korozaru03", // 104
        "vo_korojika01","vo_korojika02","vo_korojika03","vo_korokenshin01","vo_korokenshin02","vo_korokenshin03",	// 110
        "vo_korohanagasa01","vo_korohanagasa02","vo_korohanagasa03","vo_korobonsai01","vo_korobonsai02","vo_korobonsai03",	// 116
        "vo_koroyosakoi01","vo_koroyosakoi02","vo_koroyosakoi03","vo_korohuji01","vo_korohuji02","vo_korohuji03",	// 122
        "vo_korofox01","vo_korofox02","vo_korofox03","vo_mitokoro03","vo_mitokoro02","vo_mitokoro01",	// 128
        "vo_korousa01","vo_korousa02","vo_korousa03","vo_koroawa01","vo_koroawa02","vo_koroawa03",// 134
        "vo_koroppachi01","vo_koroppachi02","vo_koroppachi03",			 // 140
        // ボイス２
        "vo2/iruka01","vo2/iruka02","vo2/iruka03","vo2/kabuki01","vo2/kabuki02","vo2/kabuki03",	// 143
        "vo2/kaeru01","vo2/kaeru02","vo2/kaeru03","vo2/kaizoku01","vo2/kaizoku02","vo2/kaizoku03",	// 149
        "vo2/kappa01","vo2/kappa02","vo2/kappa03","vo2/karasu01","vo2/karasu02","vo2/karasu03",	// 155
        "vo2/kenpou01","vo2/kenpou02","vo2/kenpou03","vo2/kingyo01","vo2/kingyo02","vo2/kingyo03",	// 161
        "vo2/knight01","vo2/knight02","vo2/knight03","vo2/kokko01","vo2/kokko02","vo2/kokko03",	// 167
        "vo2/komachi01","vo2/komachi02","vo2/komachi03","vo2/koroama01","vo2/koroama02","vo2/koroama03",	// 173
        "vo2/koroboo01","vo2/koroboo02","vo2/koroboo03","vo2/korocho01","vo2/korocho02","vo2/korocho03",	// 179
        "vo2/korochu01","vo2/korochu02","vo2/korochu03","vo2/korodian01","vo2/korodian02","vo2/korodian03",	// 185
        "vo2/koroebi01","vo2/koroebi02","vo2/koroebi03","vo2/korofugu01","vo2/korofugu02","vo2/korofugu03",	// 191
        "vo2/korohero01","vo2/korohero02","vo2/korohero03","vo2/koroinko01","vo2/koroinko02","vo2/koroinko03",// 197
        "vo2/korokuma01","vo2/korokuma02","vo2/korokuma03","vo2/koroleon01","vo2/koroleon02","vo2/koroleon03",	// 203
        "vo2/korolien01","vo2/korolien02","vo2/korolien03","vo2/koromaou01","vo2/koromaou02","vo2/koromaou03",	// 209
        "vo2/koropen01","vo2/koropen02","vo2/koropen03","vo2/korosaur01","vo2/korosaur02","vo2/korosaur03",	// 215
        "vo2/koroyagi01","vo2/koroyagi02","vo2/koroyagi03","vo2/korozou01","vo2/korozou02","vo2/korozou03",	// 221
        "vo2/pierrot01","vo2/pierrot02","vo2/pierrot03","vo2/rikishi01","vo2/rikishi02","vo2/rikishi03",	// 227
        "vo2/ryouma01","vo2/ryouma02","vo2/ryouma03","vo2/tenshi01","vo2/tenshi02","vo2/tenshi03",// 233
        "vo2/tonbo01","vo2/tonbo02","vo2/tonbo03","vo2/warashi01","vo2/warashi02","vo2/warashi03",	// 239
        "vo2/zukin01","vo2/zukin02","vo2/zukin03"	// 245
    };

    // 広告キャッチ
    private AdManager[] adCurrent = new AdManager[2];
    /// <summary>
    /// Becomes true for a banner slot once its ad manager reports a network; until then turnBanner
    /// re-arms the slot each tick.
    /// </summary>
    private bool[] banaActive = new bool[2];
    /// <summary>
    /// Ticks left before turnBanner applies the slot's on/off request; 0 means nothing is pending.
    /// </summary>
    private int[] banaWait = new int[2];

// 汎用アクションに渡すパラメータ
    public AnimationClip[] aclip = new AnimationClip[16];

// タッチのフリック用
    private float[] histX = new float[16];
        /// <summary>
        /// Per-tick clamped movement history of the current press, read newest-first by checkFlic.
        /// </summary>
        private float[] histY = new float[16];
        /// <summary>
        /// Flick threshold indexed by how many samples were averaged (1–12): fewer samples require
        /// a larger average movement. Example: with 3 samples the average must reach 8 units on
        /// either axis; index 0 is never read because checkFlic returns early with no samples.
        /// </summary>
        private float[] TBL_FLIC_LOW = new float[]{ 50f,20f,10f,8f,6f,5f,4f,3f,2f,2f,2f,2f,2f };

        /// <summary>
        /// Caps rendering at 40 frames per second; the game logic runs in FixedUpdate, so its rate
        /// follows the fixed timestep rather than this value.
        /// </summary>
        private void Awake()
        {
                Application.targetFrameRate = 40;
        }

    /// <summary>
    /// Initialisation order matters: bootApp resets counters and paths, the helper components must
    /// exist before bootApp2 calls into GameMain, Player, Character and ComuController, and the
    /// sound system must be set up before syncSaveData applies the loaded settings.
    /// </summary>
    void Start()		// 初期化処理
    {
        // Resets counters, fade state, game-progress flags and storage paths; it touches none of
        // the helper components added further down.
        bootApp();

        roya = gameObject;
        OscHelper = this;

        // Creates the AudioSource that carries BGM; turnSound and setDataBGM drive it through
        // osas.
        addCompBGM();

        // アセット取得
        prfdroid =Resources.Load("Prefab/droidPrefab",typeof(GameObject)) as GameObject;
        // Template for one SE emitter; SE_TRACK_VOLM copies are made below, one per SE track
        // processed in turnSound.
        prfSE =Resources.Load("Prefab/seObject",typeof(GameObject)) as GameObject;
        droidOya = this.gameObject;

        // カメラ取得
        macame = GameObject.Find("Main Camera");
        // Cameras are found by object name, so a renamed scene object leaves its field null and
        // the calls made on it below throw.
        uicame = GameObject.Find("UI Camera");
        bacame = GameObject.Find("Back Camera");
        sucame = GameObject.Find("Sub Camera");
        btcame = GameObject.Find("Battle Camera");
        maligh = GameObject.Find("Spot Light");
        maligh.SetActive(false);

        // SE発信器取得
        for( int i = 0; i < SE_TRACK_VOLM; i++ ) seo[i] = Instantiate(prfSE) as GameObject;

        // Helper components are added to this same object; bootApp2 and the rest of Start call
        // into them, so they must be created before that point.
        GameMain = gameObject.AddComponent<gameMain>();
        ExGraph = gameObject.AddComponent<exgraph>();
        GameSub = gameObject.AddComponent<gamesub>();
        Player = gameObject.AddComponent<player>();
        Character = gameObject.AddComponent<chara>();
        TutorialFix = gameObject.AddComponent<tutofix>();
        ComuController = gameObject.AddComponent<comuco>();

        // ビューポート調整
        reX = Screen.width;		// 端末解像度横
        reY = Screen.height;	// 端末解像度縦
        tAsp = reX / reY;		// 端末解像度比率
        // The main camera's ViewPortAdjuster supplies the cameco counter that FixedUpdate
        // differences for the per-second GF figure and for renTime.
        via = (ViewPortAdjuster)macame.GetComponent("ViewPortAdjuster");
        uicc = via.cameco;

        gAsp = 0.6666667f;		// ゲーム解像度比率
        // Screens taller than the game area get equal bands at top and bottom, wider ones get
        // equal bands left and right; hoX/hoY carry a worked example.
        if( tAsp <= gAsp ){	// 端末のが縦長
            hoY = (reY - (reX / gAsp)) / 2;
            hoX = 0;
        }
        else{				// ゲームのが縦長
            hoX = (reX - (reY * gAsp)) / 2;
            hoY = 0;
        }
        // Loads settings, purchase and save data; it has to follow the AddComponent calls above
        // because it calls into those helpers.
        bootApp2();

        // 描画系グローバル変数
        matbox[MAB_MONO] = Resources.Load("Materials/system/MAT_MONO",typeof(Material)) as Material;
        // −1 marks the slot as not holding a table material, so loadMaterial's texture-reuse
        // search cannot match it.
        mirbox[MAB_MONO]=-1;
        // matype 0 means neither a masked shader nor a material created in code, so cutMaterial
        // will not Destroy this loaded asset.
        matype[MAB_MONO]=0;
        maCamera = macame.GetComponent("Camera") as Camera;
        baCamera = bacame.GetComponent("Camera") as Camera;
        btCamera = btcame.GetComponent("Camera") as Camera;
        uiCamera = uicame.GetComponent("Camera") as Camera;
        setBackColor(0xffffff);

        // 背幕登場、フェード系
        wipMat = Resources.Load("Materials/system/MAT_wipe",typeof(Material)) as Material;
        // The wipe material starts opaque in the fade colour and sits on a full-size sprite under
        // the UI camera at z 10; the object stays hidden until a fade runs.
        wipMat.color = makeColor(COL_FADE1,255);
        wob[0] = Instantiate(prfdroid) as GameObject;
        wob[0].transform.parent = uicame.transform;
        wob[0].GetComponent<Renderer>().sharedMaterial = wipMat;
        wob[0].layer = UI_LAYER;
        wob[0].SetActive(false);
        wob[0].GetComponent<Renderer>().enabled = true;
        setSpriteTex(wob[0],WIPE_SIZEX,WIPE_SIZEY,WIPE_SIZEX,WIPE_SIZEY,0,0,WIPE_SIZEX,WIPE_SIZEY,true);
        setObjectDirectPos(wob[0],0,0,10f);
        // Sub and battle cameras start disabled; scaClip turns the sub camera on only while a clip
        // rectangle is set.
        sucame.SetActive(false);
        btcame.SetActive(false);
        // Starts in a fade state with colour white; FixedUpdate then animates wipMat's alpha from
        // fadeStep.
        setFade(FADEOUT,-1,0,0xffffff);

        // タッチシステム
        touch_init();
        initActSystem();
        pauseFlag = PAUSE_NONE;
        initDroidSystem();
        ExGraph.initDialogSystem();
        initSoundSystem();
        // Runs after initSoundSystem so the loaded volume settings and the ad mute flag reach the
        // freshly reset sound state.
        syncSaveData();
        // Root action created last; the clock-check teardown kills it together with all other
        // actions.
        baseAct=makeAct(512,1,0);
    }

// グラフィック表示

    void FixedUpdate()
    {

        // turnTime accumulates the fixed step and is zeroed at the end of the tick, so during the
        // tick it equals one fixed step; touch_refresh adds it to the press duration.
        turnTime+=Time.fixedDeltaTime;
        // Advance of the cameco counter since the previous tick, added both to the per-second GF
        // total and to renTime.
        int mili = via.cameco-uicc;
        uicc = via.cameco;
        grateTmp+=mili;
        renTime+=mili;      // 処理時間行動を加算
        frateTmp++;
        // Once per second the tick count and cameco total of the past second are published as
        // frate and grate and both counters restart.
        if((Time.time >= frateTime+1.0f)){
            frateTime = Time.time;
            frate = frateTmp;
            frateTmp = 0;
            grate = grateTmp;
            grateTmp = 0;
            fpsDraw = true;
        }

        // touch_refresh must come first so ripples, panels and actions all see this tick's touch
        // events, which it rebuilds from scratch on each call.
        touch_refresh();
        touch_display();        // タッチ波紋の表示処理
        moveMegaPanel();
        dTiming++;

        // dTiming2 advances only while pause bit 0x400 is set in pauseFlag; dTiming advances every
        // tick.
        if( (pauseFlag & 0x400) != 0 ) dTiming2++;		// タイマー
        // dSecond advances once every 60 ticks.
        if( ++dunders >= 60){
            dunders = 0;
            dSecond++;
        }

        // boot
        safeMemory(1);

        // ここから時計チェック
            switch(timeTrap){
                // Clock check, idle state: a server time request starts only when timeCheck is on,
                // no fade runs, the load queue is empty, comuResult is non-zero and the app has
                // just resumed. Starting it shows a spinner in NazuDroids slot 13 and returns,
                // skipping the rest of this tick.
                case 0:     // 時刻チェック
                    if( timeCheck && fadeFlag == 0 && fileRead == fileEnd &&  ComuController.comuResult != 0 && resumeTime ){
                        tcCount = 4;
                        ComuController.ConnectStart(CON_GET_TIME);    // GETTIME
                        ExGraph.drawZoomImage(matbox[MAB_YCOM2],320,480,8,694,72,152,152,32906,152,152,uicame,NazuDroids,13);
                        timeTrap++;
                        return;
                    }
                break;
                case 1:
                    mesvec3.x=mesvec3.y=0;
                    // Spins the indicator each tick and returns early while no answer has arrived,
                    // so actions, sound and the loader stay paused for the whole wait.
                    mesvec3.z=tcKuru=(tcKuru-6)%360;
                    NazuDroids[13].transform.rotation=Quaternion.Euler(mesvec3);
                    if( ComuController.comuResult2 == 0 ) return;
                    // Failure: the request is repeated until tcCount runs out, four attempts in
                    // all, then the spinner is removed, timeAlert is raised and the check ends
                    // without blocking the app.
                    if( ComuController.comuResult2 < 0 ){
                        if( --tcCount > 0 ){
                            ComuController.ConnectStart(CON_GET_TIME);    // GETTIME
                            return;
                        }
                        else{
                            killDroid(NazuDroids,13,1);
                            timeAlert = true;
                            timeTrap=0;
                            resumeTime=false;
                        }
                    }
                    else{
                        killDroid(NazuDroids,13,1);
                        // Success: the value from GameSub.getNowMin is compared with svtimeS
                        // converted by GameSub.convTime; a gap over 600 in either direction, in
                        // the units those helpers return, tears the game screen down.
                        int no = GameSub.getNowMin();
                        int lim = GameSub.convTime(svtimeS,0);
                        if( no < lim-600 || no > lim+600 ){
                            // Every screen object and action is destroyed so only the warning
                            // dialog created below remains; timeTrap 2 then waits on it.
                            skeyReset();
                            ExGraph.resetDialog();
                            killDroid(droBase);
                            killDroid(drobal);
                            killDroid(droPipe);
                            killDroid(droList);
                            killDroid(droSete);
                            killDroid(droSeli);
                            killDroid(NazuDroids);
                            killDroid(mesDroid);
                            killDroid(zukanObject);
                            killDroid(battleObject);
                            delAllAct(-1); killAct(baseAct); killAct(dipaAct); dipaAct=0;

                            mesBuffer = new string [2];
                            mesBuffer[0] = "時計が大きくずれたため、\nアプリを継続できません。\n確認後、アプリは終了します。";
                            mesBuffer[1] = "確認";
                            GameMain.makePlaneSelect(mesBuffer,320f,480f,20f,32f,32f,40f,0,256);
                            timeTrap=2;
                        }
                        else{
                            // Within range: clears the alert and returns to idle until the next
                            // resume.
                            timeAlert = false;
                            timeTrap = 0;
                            resumeTime=false;
                        }
                    }
                break;
                case 2:
                    // Waits while dipaAct is positive, then calls readyEnd; returning here each
                    // tick keeps everything else stopped.
                    if( dipaAct > 0 ) break;
                    readyEnd();
                    return;
            }

            // オールアクションから
        turnBanner();
            // Runs the action lists by priority: ab_FLink[p] is the head of priority p's list and
            // AW_FLINK links each entry to the next, ending at AB_KOSU or above. The next link is
            // read before moveAct so an action may remove itself, and an action runs only when its
            // status bits share a bit of AS_PROG_MASK with pauseFlag.
            nextAt=0;
            priAt=0;
            while(priAt<AB_KANRI){
                nextAt=ab_FLink[priAt];
                while(nextAt<AB_KOSU){
                    int at = nextAt;
                    nextAt=AW_FLINK[at]; // index+1のこと
                    if( (AW_ASTS[at] & AS_PROG_MASK & pauseFlag ) != 0 ){
                        moveAct(at, AW_ACTNO[at], AW_PHASE[at]);
                    }
                }
                priAt++;
            }

        // Sound runs after the actions so SE and BGM requests made this tick start in the same
        // tick.
        turnSound();

        // FPSタイマーが起動したら処理
        if( TESTSW && matbox[MAB_TFONT] != null && fpsDraw ){
            // SEB[SEB_FPS] switches the text on; when it is off the text object is removed
            // instead.
            if( SEB[SEB_FPS] != 0 ){
                ExGraph.setupWall(-1,1,0xffffff);
                ExGraph.drawText("GF:"+grate+"／PF:"+frate,0,920,9,0x8050,32,32,0xc000c0,uicame,droGra,0);
            }
            else{
                killDroid(droGra,0,1);
            }
        }

        // UI系エフェクト動作
        if( fadeFlag != FADEOFF ){
            // The overlay is shown for every fade state other than FADEOFF.
            wob[0].SetActive(true);
            fadeStep+=fadeSpeed;
            int alsp;
            // Shift binds looser than minus in C#, so the fade-in alpha is (OF12 − min(fadeStep,
            // OF12)) >> 4, falling as fadeStep grows; with bit 7 of fadeFlag set, the fade-out
            // alpha is fadeStep >> 4 rising to a cap of 256.
            if( (fadeFlag & 128) == 0 ){
                alsp = OF12-selMin(fadeStep,OF12) >> 4;
            }
            else{
                alsp = selMin(fadeStep >> 4,256);
            }
            // With fadeSpeed 0 the colour is left as it is; an alpha of 256 is clamped to 255.
            if( fadeSpeed != 0 ){
                if( alsp >= 256 ){
                    setMonoColor(wipMat,fadeColor,255);
                }
                else{
                    setMonoColor(wipMat,fadeColor,alsp);
                }
            }
            // At the end of a fade-in (bit 7 clear) the overlay is hidden and the fade ends; a
            // fade-out stops stepping and keeps covering the screen until another fade starts.
            if( fadeStep >= OF12 ){
                if( (fadeFlag & 128) == 0){
                    fadeFlag = FADEOFF;
                    wob[0].SetActive(false);
                }
                else{
                    fadeSpeed = 0;
                }
            }
        }

        // fileWait is a per-tick cost budget: each processed command adds its cost and the loop
        // stops at 100, so heavy loads spread over several ticks. A coroutine conflict sets 9999
        // to stop at once, and an empty queue with no coroutine running removes the loading
        // indicator.
        fileWait = 0;
        while( fileRead != fileEnd ){
            fileLoad();
            if( fileRead == fileEnd && coroBussy == 0 ){
                if( pipeVolm > 0 ){killDroid(droPipe); pipeVolm = 0;}
                break;
            }
            if( fileWait >= 100 ) break;
        }

        turnTime=0;
    }

// パイプ管理
    public void makePipe()
    {
        // Picks one of three packed animation entries whose high and low 16 bits are passed as
        // separate image coordinates, then draws the loading text and image into droPipe slots 0
        // and 1; pipeVolm 2 tells the loader to remove them when the queue empties.
        int pat = GameSub.ANITBL_PIPE[makeRandomInt(3)];
        ExGraph.drawText("---- 読み込み中 ----",320f,480f,9f,10,32f,32f,0xffffff,macame,droPipe,0);
        ExGraph.drawZoomImage(matbox[MAB_YCOMMON],320,400,9f,pat >> 16 & 0xffff,pat & 0xffff,104,104,138,104,104,macame,droPipe,1);
        pipeVolm = 2;
    }

    // デバイスによるポーズ
    void OnApplicationPause(bool pause)
    {
        // Only the resume event is handled: it flags the pause, arms the clock check for the next
        // idle tick, closes the soft keyboard when GameMain exists and zeroes svLast.
        if (!pause)
        {
            catchPause = true;
            resumeTime = true;
            if( GameMain != null ){
                GameMain.offKeyboard();
            }
            svLast = 0;
        }
    }
// オブジェクト直指定画像描画

    void setObjectDirectPos(GameObject obj,float x,float y,float z)
    {
        // Sets the local position, so coordinates are relative to the parent transform, such as
        // the UI camera for the fade overlay.
        obj.transform.localPosition = new Vector3(x, y, z);
    }

    void setSpriteSingle(GameObject obj,Flatdraw spt,float bx,float by,bool sw)
    {
        // Draws the whole texture at its own pixel size scaled by bx and by.
        float ox = obj.GetComponent<Renderer>().sharedMaterial.mainTexture.width;
        float oy = obj.GetComponent<Renderer>().sharedMaterial.mainTexture.height;
        setSpriteTex(obj,ox*bx,oy*by,ox,oy,0,0,ox,oy,sw);
    }

    void setSpriteRept(GameObject obj,Flatdraw spt,float bx,float by,float mx,float my,bool sw)
    {
        // Like setSpriteSingle, but the source size passed on is mx by my texture widths and
        // heights instead of one.
        float ox = obj.GetComponent<Renderer>().sharedMaterial.mainTexture.width;
        float oy = obj.GetComponent<Renderer>().sharedMaterial.mainTexture.height;
        setSpriteTex(obj,ox*bx,oy*by,ox,oy,0,0,ox*mx,oy*my,sw);
    }

// タッチコントローラ

    void touch_init()
    {
        // Clears all touch and soft-key state and re-initialises every mega panel, so any drag in
        // progress is dropped.
        touch_resetVar();
        pinWidth = -1;
        EVT_DOWN = false;
        tuMulti=false;
        tuTime=0;
        tuX=tuY=NearTouchX=NearTouchY=InputX=InputY=tuXOld=tuYOld=0;
        tuOnOld=-1;
        histPoi=histVolm=0;
        skeyReset();
        initMegaPanelSystem();
    }

    void touch_resetVar()
    {
        // These one-shot events are cleared at the start of every touch_refresh, so each is true
        // for exactly one tick; accX/accY are zeroed here so checkFlic's sums start from 0.
        EVT_DROP = EVT_FLIC = TAP_UP = TAP_TON = VIS_UP = false;
        EVT_PINCH = 0;
        accX = accY = 0;
    }

    float touconX(float x)
    {
        // Maps a screen pixel x to centred game units: the left edge of the game area (x = hoX)
        // gives −GAMESC_SIZEX_H and the right edge (x = reX − hoX) gives GAMESC_SIZEX −
        // GAMESC_SIZEX_H; touches in the border bands fall outside that range.
        float xx = (x - hoX) * GAMESC_SIZEX / (reX - hoX * 2) - GAMESC_SIZEX_H;
        return xx;
    }

    float touconY(float y)
    {
        // Same mapping for y; Unity screen y grows upward, so InputY does too. Example for the
        // 1080×1920 case: y = 150 gives −GAMESC_SIZEY_H and y = 1770 gives GAMESC_SIZEY −
        // GAMESC_SIZEY_H.
        float yy = (y - hoY) * GAMESC_SIZEY / (reY - hoY * 2) - GAMESC_SIZEY_H;
        return yy;
    }

        /// <summary>
        /// Removes all three ripple sprites at once.
        /// </summary>
        public void killHamon(){ killDroid(droKit); }

    void touch_display()
    {
        // Nothing is drawn until the ripple material slot MAB_ADDCOMO has been loaded.
        if( matbox[MAB_ADDCOMO] == null ) return;
        if( VIS_UP ){
            // Spawns a ripple at the release point in the next ring slot and restarts that slot's
            // phase.
            ExGraph.drawZoomImage(matbox[MAB_ADDCOMO],tuX,tuY,12f,912,0,48,48,138,16,16,uicame,droKit,kitIdx);
            kitPhase[kitIdx] = 0;
            kitIdx = ++kitIdx % 3;
        }
        for( int i = 0; i < 3; i++ ){
            if( droKit[i] != null ){
                // Each tick the phase grows by 4 and the sprite measures phase + 10 units; past
                // 128 it is removed, so a ripple lasts 32 ticks. Its tint is grey level (128 −
                // phase) / 2 on every channel, e.g. phase 64 gives 0x202020, fading toward black.
                int npx = (kitPhase[i]+=4);
                if( npx > 128 ){
                    killDroid(droKit,i,1);
                }
                else{
                    setSpriteSize(droKit[i],npx+10,npx+10);
                    npx = (128-npx) / 2;

                    droKit[i].GetComponent<Renderer>().material.SetColor("_TintColor",makeColor(npx * 0x10101, 128));
                }
            }
        }
    }

    void touch_refresh()
    {

        // Events are rebuilt from scratch every tick, and tuOn stays −1 unless a press is found
        // below.
        touch_resetVar();

        tuXOld = tuX;
        tuYOld = tuY;
        inXOld = InputX;
        inYOld = InputY;

        tuOn = -1;	// ここから抜けるときはOFF
        // 複数タッチ
        int count = Input.touchCount;
        if( count > 0 ){
            // With one finger the touch is read through Unity's mouse emulation: tuOn is 0 on the
            // tick the button goes down and 1 while held; if neither reports, tuOn stays −1 this
            // tick.
            if( count == 1 ){
                if( Input.GetMouseButtonDown(0) ){
                    tuOn=0;
                }
                else if( Input.GetMouseButton(0) ){
                    tuOn=1;
                }
                if( tuOn >= 0 ) {
                    NearTouchX = Input.mousePosition.x;
                    NearTouchY = Input.mousePosition.y;
                    InputX = touconX(NearTouchX);
                    InputY = touconY(NearTouchY);
                }
                pinWidth = -1;
            }
            else{
                // Two or more fingers: only the first two are read, tuMulti latches, and tuOn is 0
                // on every tick of the gesture.
                tuMulti = true;
                tuOn = 0;
                InputX = touconX(Input.GetTouch(0).position.x);
                InputY = touconY(Input.GetTouch(0).position.y);
                float fx = touconX(Input.GetTouch(1).position.x);
                float fy = touconY(Input.GetTouch(1).position.y);
                float w = InputX - fx;
                float h = InputY - fy;
                float nw = Mathf.Sqrt(w*w + h*h);
                // Pinch uses a 30-unit hysteresis: the first distance becomes the reference, and
                // EVT_PINCH is ±1 only on the tick the distance moves 30 beyond it, which also
                // resets the reference. Example: reference 100 and distance 131 give +1 and a new
                // reference of 131.
                if( pinWidth < 0 ){
                    pinWidth = nw;
                }
                else if( nw > pinWidth + 30 ){
                    EVT_PINCH = 1;
                    pinWidth = nw;
                }
                else if( nw < pinWidth - 30 ){
                    EVT_PINCH = -1;
                    pinWidth = nw;
                }
                // Squared distances from the previous input point to each finger; the closer
                // finger becomes the input, so a change in finger order does not make the pointer
                // jump.
                w = (inXOld - InputX) * (inXOld - InputX) + (inYOld - InputY) * (inYOld - InputY);
                h = (inXOld - fx) * (inXOld - fx) + (inYOld - fy) * (inYOld - fy);
                if( w <= h ){
                    NearTouchX = Input.GetTouch(0).position.x;
                    NearTouchY = Input.GetTouch(0).position.y;
                }
                else{
                    InputX = fx;
                    InputY = fy;
                    NearTouchX = Input.GetTouch(1).position.x;
                    NearTouchY = Input.GetTouch(1).position.y;
                }
            }
        }
        else{
            pinWidth = -1;
        }
        if( tuOn >= 0 ) {
            // geoMode picks the output frame: mode 0 keeps centred y-up units, mode 1 flips y, any
            // other mode shifts by the half-size constants and flips y.
            switch( geoMode ){
                case GEOMODE_0:
                    tuX = InputX;
                    tuY = InputY;
                    break;
                case GEOMODE_1:
                    tuX = InputX;
                    tuY = -InputY;
                    break;
                default:
                    tuX = InputX + GAMESC_SIZEX_H;
                    tuY = GAMESC_SIZEY_H - InputY;
                    break;
            }
            EVT_DOWN = true;

            // タッチの最初と最後に特殊効果
            if( tuOnOld < 0 ) {
                EVT_DROP = true;
                tuTime = 0;
                dltX = dltY = SwipeX = SwipeY = 0;
                tuXOld = tuX;
                tuYOld = tuY;
                inXOld = InputX;
                inYOld = InputY;
            }
            else{
                // Per-tick movement is clamped to ±40 units on each axis, so a sudden jump counts
                // at most 40. Example: a raw delta of 75 is stored as 40.
                dltX = tuX - tuXOld;
                dltY = tuY - tuYOld;
                if( Mathf.Abs(dltX) > 40 ) dltX = (dltX > 0) ? 40 : -40;
                if( Mathf.Abs(dltY) > 40 ) dltY = (dltY > 0) ? 40 : -40;
                SwipeX += dltX;
                SwipeY += dltY;

    // フリックの履歴を記録
                histX[histPoi] = dltX;
                histY[histPoi] = dltY;
                // Wraps the write index after slot 15; the stored count stops at 15 even though
                // the ring has 16 slots.
                if( ++histPoi > 15 ) histPoi = 0;
                histVolm = histVolm < 15 ? histVolm+1 : 15;
            }

            // タッチ時間
            tuTime += turnTime;

            // ソフトキーボード判定
            bool once = !tuMulti;
            // While pressed, only the first enabled key under the finger lights up (once goes
            // false after it); any key the finger is not on is marked OFF_SOFT, which stops it
            // lighting up again and stops it firing on release for the rest of this press.
            for( int i = skeyArea; i < skeyAreEn; i++ ){
                if( softData[i] != 0 ){
                    if( once && !softNoTouch[i] && arsoft(i) ){
                        if( !OFF_SOFT[i] && !ON_SOFT[i] ){
                            ON_SOFT[i] = true;
                            skeySetDraw(i,-1);
                        }
                        once = false;
                    }
                    else{
                        if( ON_SOFT[i] ){
                            ON_SOFT[i] = false;
                            skeySetDraw(i,-1);
                        }
                        OFF_SOFT[i] = true;
                    }
                }
            }
        }
        else{
            EVT_DOWN = false;
            if( tuOnOld >= 0 ) {
                // Tap and flick come only from single-finger presses.
                if( !tuMulti ){
                    if( checkFlic() ) EVT_FLIC = true;

                    // A total movement under √200 ≈ 14.1 units counts as a tap; TAP_TON also needs
                    // the press to have lasted under 0.5 s. Example: SwipeX 10 and SwipeY 9 give
                    // 181, a tap.
                    if( SwipeX * SwipeX + SwipeY * SwipeY < 200 ){
                        if( tuTime < 0.5 ) TAP_TON = true;
                        TAP_UP = VIS_UP = true;
                    }
                }

                // ソフトキーボード判定
                bool once = !tuMulti;
                // On release a key fires (TAP_SOFT and tapHold) only if the finger is on it and it
                // was never marked OFF_SOFT during the press; firing cancels TAP_TON and TAP_UP so
                // the generic tap handlers do not react too. OFF_SOFT is cleared on every key for
                // the next press.
                for(int i = skeyArea; i < skeyAreEn; i++ ){
                    if( softData[i] != 0 ){
                        if( once && !softNoTouch[i] && arsoft(i) ){
                            if( !OFF_SOFT[i] ){
                                TAP_SOFT[i] = true;
                                tapHold[i] = true;
                                TAP_TON = TAP_UP = false;
                            }
                            if( ON_SOFT[i] ){skeySetDraw(i,-1);ON_SOFT[i] = false;}
                            OFF_SOFT[i] = false;
                            once = false;
                        }
                        else{
                            if( ON_SOFT[i] ){
                                ON_SOFT[i] = false;
                                skeySetDraw(i,-1);
                            }
                            OFF_SOFT[i] = false;
                        }
                    }
                }
            }
            // Release ends the multi-finger latch and empties the flick history.
            tuMulti=false;
            histVolm=0;
        }

        tuOnOld = tuOn;

        // ソフトキー拡縮処理
        for( int i = 0; i < softData.Length; i++ ){
            // Drives each key's press-scale animation: soft_CSZ counts from 0 to 5 and then
            // becomes −1; keys with a target scale of 0 or a finished count are skipped.
            int sd = softData[i];
            if( sd == 0 ) continue;
            if( soft_TSZ[i] == 0 ) continue;
            if( soft_CSZ[i] < 0 ) continue;
            if( ++soft_CSZ[i] > 5 ) soft_CSZ[i] = -1;
            float kz = calKeyScale(sd,i);
            setKeyScale(sd,i*4,kz);
        }
    }

    private bool arsoft(int num)
    {
        // Keys are unreachable while noTouch or skeyTrans is set, and keys below index 15 also
        // while suspTime is set; the hit rectangle is inclusive on all sides in tuX/tuY units.
        if( noTouch || skeyTrans || (suspTime && num < 15) ) return false;
        if( tuX >= soft_SX[num] && tuX <= soft_EX[num] && tuY >= soft_SY[num] && tuY <= soft_EY[num] ){
            return true;
        }
        return false;
    }

    public bool touchArea(float x,float y,float w, float h)  // 左上基準の矩形判定
    {
        // Inclusive rectangle test from corner (x, y) toward larger x and y, in tuX/tuY units.
        if( tuX >= x && tuX <= x + w && tuY >= y && tuY <= y + h ){
            return true;
        }
        return false;
    }

    bool checkFlic()
    {
        // Averages up to the last 12 recorded deltas, walking backward from the write index,
        // leaves the averages in accX/accY for moveMegaPanel's fling, and compares them with
        // TBL_FLIC_LOW for that sample count. Example: deltas 10, 8 and 6 average 8, which meets
        // the threshold of 8 for three samples.
        if( histVolm < 1 ) return false;
        int pp = histPoi;
        int lo = histVolm > 12 ? 12 : histVolm;
            for(int i = 0; i < lo; i++ ){
                if( --pp < 0 ) pp = 15;
                accX += histX[pp];
                accY += histY[pp];
            }
        accX /= lo;
        accY /= lo;
        return( Mathf.Abs(accX) >= TBL_FLIC_LOW[lo] || Mathf.Abs(accY) >= TBL_FLIC_LOW[lo] );
    }

    public bool touchArea(int page)  // パネルのタッチエリア判定
    {
        // Panel area shrunk by the megaUnNot margins at the low sides and the megaOvNot margins at
        // the high sides, bounds inclusive.
        if( tuX >= megaAreaX[page]+megaUnNotX[page] && tuX <= megaAreaX[page]+megaAreaW[page]-megaOvNotX[page] &&
            tuY >= megaAreaY[page]+megaUnNotY[page] && tuY <= megaAreaY[page]+megaAreaH[page]-megaOvNotY[page] ){
            return true;
        }
        return false;
    }

    public bool touchCircle(float x,float y,float r)  // 円形判定
    {
        // Inclusive circle test on squared distances, so no square root is taken.
        float a = x - tuX;
        float b = y - tuY;
        if( a * a + b * b <= r * r ) return true;
        return false;
    }

// メガパネルシステム
    public void initMegaPanelSystem()
    {
        // Clears every panel's auto flag and ends it, then drops the focus, the claimed touch and
        // megaMat.
        for(int i = 0; i < MGP_VOLM; i++ ){
            megaAuto[i] = 0;
            endMegaPanel(i);
        }
        megaFocus = megaTouch = -1;
        megaMat = null;
    }

    public void endMegaPanel(int page)    // パネル解除
    {
        // Mode −1 makes moveMegaPanel ignore the page; the row-draw and hold callbacks are dropped
        // and any bar action is killed.
        megaMode[page] = -1;
        barOver[page] = null;
        changeHold[page] = null;
        if( barAct[page] > 0 ){killAct(barAct[page]);barAct[page]=0;}
    }

// メガパネルの制御

    public void initMegaPanel(int page,float ax,float ay,float aw,float ah,float x,float y,float lxun,float lyun,float lxov,float lyov,float brk,float ma,float os)
    {
        // Sets area, start position, limits, brake, overscroll margin and spring value; speeds and
        // touch-exclusion margins start at 0, and mode 1 makes the panel ready to be grabbed.
        megaAreaX[page] = ax; megaAreaY[page] = ay; megaAreaW[page] = aw; megaAreaH[page] = ah;   // タッチエリアX,Y,W,H
        megaX[page] = x; megaY[page] = y;               // メガX,Y初期値
        megaUnLimX[page] = lxun; megaUnLimY[page] = lyun;       // 下限値
        megaOvLimX[page] = lxov; megaOvLimY[page] = lyov;       // 上限値
        megaBrk[page] = brk;            // スピードを殺す値
        megaMarg[page] = ma;            // 上限値以下に余裕を持たせる値
        megaRet[page] = os;
        megaSpeX[page] = megaSpeY[page] = 0;    // 初速
        megaUnNotX[page] = megaUnNotY[page] = megaOvNotX[page] = megaOvNotY[page] = 0;
        megaMode[page] = 1;
    }

    public void setMegaLim(int page,float lxun,float lyun,float lxov,float lyov)
    {
        megaUnLimX[page] = lxun;
        megaUnLimY[page] = lyun;
        megaOvLimX[page] = lxov;
        megaOvLimY[page] = lyov;
    }

    public void initMegaPanel(int page,float ax,float ay,float aw,float ah,float brk,float ma,float os,bool sw)
    {
        // Short form with all limits 0, so the panel is held at 0 until setMegaLim or setUnderMega
        // sets real limits; sw true also moves it to 0, otherwise it keeps its position.
        initMegaPanel(page,ax,ay,aw,ah,sw ? 0 : megaX[page],sw ? 0 : megaY[page],0,0,0,0,brk,ma,os);
    }

    public void setUnderMega(int page,bool sw,float mep,float un1,float ov1,float un2,float ov2)
    {
        // Fits a list's scroll range; bit 4 of barSsw means horizontal. pad is the visible length
        // minus the content length (barMax × barDev) minus ov1. If the content fits (pad > un1),
        // both limits become un1 and nothing scrolls; otherwise the range is [pad, un1] and mep is
        // clamped into it. Example: height 600, 10 items of pitch 100, ov1 0 and un1 0 give pad
        // −400, range [−400, 0], and mep 50 becomes 0.
        bool flipper = (barSsw[page] & 4) != 0;
        float pad = flipper ? megaAreaW[page] : megaAreaH[page];    // パネルの表示幅
        pad -= barMax[page] * barDev[page] + ov1;     // 反転余裕で現在地を修正
        if( pad > un1 ){
            ov1 = un1;
            mep = un1;
        }
        else{
            ov1 = pad;
            if( mep > un1 ) mep = un1;
            else if( mep < ov1 ) mep = ov1;
        }

        if( flipper ){
            megaUnLimX[page] = ov1;megaOvLimX[page] = un1;megaX[page] = mep;megaUnNotX[page] = un2;megaOvNotX[page] = ov2;
        }
        else{
            megaUnLimY[page] = ov1;megaOvLimY[page] = un1;megaY[page] = mep;megaUnNotY[page] = un2;megaOvNotY[page] = ov2;
        }

        if( sw ) calBarOf(page,mep);
    }

    private void calBarOf(int page,float mep)
    {
        // First visible item is −mep / barDev cut toward zero and clamped to 0..barMax − 1; barOfd
        // is its slot in the ring of barDMax drawn rows. Example: mep −250, barDev 100, barDMax 5
        // give barOfs 2 and barOfd 2, and mep −50 gives 0. When barCub is set, the position is
        // also copied into that CUB entry.
        int old = (int)(-mep / barDev[page]);   // 何番パネルの下にいるか
        barOfs[page] = barMax[page] < 1 || old < 0 ? 0 : old > barMax[page] - 1 ? barMax[page]-1 : old;	// そのオフセット
        barOfd[page] = barOfs[page] % barDMax[page];    // 何表示だか
        if( barCub[page] >= 0 ) CUB[barCub[page]] = (int)mep;
    }

    public void setMegaLock(int page,float os)
    {
        // A negative value locks the panel: drags are ignored and the spring-back and coasting of
        // the free mode stop.
        megaRet[page] = os;
    }

    public void jumpMegaPanel(int page,float x,float y)
    {
        // Moves the panel at once and drops any coasting speed.
        megaX[page] = x;
        megaY[page] = y;
        megaSpeX[page] = megaSpeY[page] = 0;
        megaMode[page] = 1;
    }

    public void pauseMegaPanel(int page)
    {
        // Mode 0 is left as it is; any other mode becomes −1 on pause and 1 on resume.
        megaMode[page] = megaMode[page] == 0 ? 0 : -1;
    }

    public void resumeMegaPanel(int page)
    {
        megaMode[page] = megaMode[page] == 0 ? 0 : 1;
    }

    public void pauseMegaPanel()
    {
        for(int i = 0; i < MGP_VOLM; i++ ) megaMode[i] = megaMode[i] == 0 ? 0 : -1;
    }

    public void resumeMegaPanel()
    {
        for(int i = 0; i < MGP_VOLM; i++ ) megaMode[i] = megaMode[i] == 0 ? 0 : 1;
    }

    public void freeMegaPanel(int page)
    {
        // Mode 3 only springs back and coasts; it no longer picks up new touches.
        megaMode[page] = megaMode[page] != 0 ? 3 : 0;
    }

    public void freeMegaPanel()
    {
        for(int i = 0; i < MGP_VOLM; i++ ) megaMode[i] = megaMode[i] != 0 ? 3 : 0;
    }

    public void endMegaPanel()
    {
        initMegaPanelSystem();
    }

    public void moveMegaPanel()
    {
        // Panels are visited from the highest page down and only those with MGA_AUTO; the first to
        // claim the touch this tick sets megaTouch, which keeps the others from grabbing or
        // dragging, and becomes the focus.
        if( tutoStop ) return;
        megaTouch = -1;
        for(int i = MGP_VOLM-1; i >= 0; i-- ){
            if( (megaAuto[i] & MGA_AUTO) != 0 ) moveMegaPanel(i);
        }
        if( megaTouch >= 0 ) megaFocus = megaTouch;
    }

    public void moveMegaPanel(int page)
    {
        if( megaMode[page] <= 0 ) return;
        switch( megaMode[page] ){
            case 1:
                // Mode 1, ready: a fresh press inside the area claims the touch and records both
                // the touch point and the panel position as the drag anchor. Any unclaimed fresh
                // press stops coasting; without a press the panel falls through to the spring and
                // coasting code.
                if( megaTouch < 0 && EVT_DROP){
                    if( touchArea(page) ){
                        megaTouch = page;
                        megaMode[page] = 2;
                        megaTPX[page] = tuX; megaTPY[page] = tuY;
                        megaGPX[page] = megaX[page]; megaGPY[page] = megaY[page];
                    }
                    megaSpeX[page] = megaSpeY[page] = 0;
                    break;
                }
                goto case 3;
            case 3:
                if(megaRet[page] < 0 ) break;   // タッチロック中
                goto case 50;
            case 2:
                // Mode 2, dragging: the panel follows the finger's offset from the anchor. Past a
                // limit plus megaMarg it stops there and the anchor moves to the finger, so
                // reversing moves it back at once. Example: OvLimY 0, margin 40, anchor at touch
                // 100 with panel 0; finger at 160 gives 60, clamped to 40 with new anchor 160, and
                // finger back at 150 gives 30.
                if( megaTouch < 0 && EVT_DOWN ){
                    if(megaRet[page] >= 0 ){
                        // With MGA_AREA, leaving the area re-anchors the drag at the current
                        // finger and lets the spring code run this tick.
                        if( (megaAuto[page] & MGA_AREA) != 0 && !touchArea(page) ){
                            megaTPX[page] = tuX;megaGPX[page] = megaX[page];megaTPY[page] = tuY;megaGPY[page] = megaY[page];
                            megaTouch = page;
                            goto case 50;
                        }
                        float dlx = tuX - megaTPX[page];
                        megaX[page] = megaGPX[page] + dlx;
                        if( dlx > 0 && megaX[page] >= megaOvLimX[page]+megaMarg[page]){
                            megaX[page] = megaOvLimX[page]+megaMarg[page];
                            megaTPX[page] = tuX;
                            megaGPX[page] = megaX[page];
                        }
                        else if( dlx < 0 && megaX[page] <= megaUnLimX[page]-megaMarg[page] ){
                            megaX[page] = megaUnLimX[page]-megaMarg[page];
                            megaTPX[page] = tuX;
                            megaGPX[page] = megaX[page];
                        }
                        dlx = tuY - megaTPY[page];
                        megaY[page] = megaGPY[page] + dlx;
                        if( dlx > 0 && megaY[page] >= megaOvLimY[page]+megaMarg[page]){
                            megaY[page] = megaOvLimY[page]+megaMarg[page];
                            megaTPY[page] = tuY;
                            megaGPY[page] = megaY[page];
                        }
                        else if( dlx < 0 && megaY[page] <= megaUnLimY[page]-megaMarg[page] ){
                            megaY[page] = megaUnLimY[page]-megaMarg[page];
                            megaTPY[page] = tuY;
                            megaGPY[page] = megaY[page];
                        }
                    }
                    megaTouch = page;
                    break;
                }
                // On release after a flick, the averaged movement clamped to ±15 per tick becomes
                // the coasting speed; otherwise the panel stops. Either way it returns to mode 1.
                if( megaTouch < 0 && EVT_FLIC ){
                    if( (megaAuto[page] & MGA_AREA) == 0 || touchArea(page) ){
                        megaSpeX[page] = accX >= 15 ? 15 : accX <= -15 ? -15 : accX;
                        megaSpeY[page] = accY >= 15 ? 15 : accY <= -15 ? -15 : accY;
                    }
                    else{
                        megaSpeX[page] = megaSpeY[page] = 0;
                    }
                }
                else{
                    megaSpeX[page] = megaSpeY[page] = 0;
                }
                megaMode[page] = 1;
                break;
            case 50:
                // Beyond a limit, chuPos pulls the position back using megaRet, snapping to the
                // limit within 1 unit and dropping the speed. Between the limits the speed is
                // added and then reduced by megaBrk each tick, never passing limit plus margin.
                // Example: speed 15 with brake 1 moves 15 + 14 + … + 1 = 120 units over 15 ticks.
                if( megaX[page] < megaUnLimX[page] ){   // 下限値
                    megaX[page] = chuPos(megaX[page],megaUnLimX[page],megaRet[page]);
                    if( megaX[page] > megaUnLimX[page] - 1 ){
                        megaSpeX[page] = 0;
                        megaX[page] = megaUnLimX[page];
                    }
                }
                else if( megaX[page] > megaOvLimX[page] ){  // 上限値
                    megaX[page] = chuPos(megaX[page],megaOvLimX[page],megaRet[page]);
                    if( megaX[page] < megaOvLimX[page] + 1 ){
                        megaSpeX[page] = 0;
                        megaX[page] = megaOvLimX[page];
                    }
                }
                else if( megaSpeX[page] != 0 ){		// 自由度をもたせる
                    megaX[page] += megaSpeX[page];
                    if( megaSpeX[page] > 0 ){
                        if( megaX[page] >= megaOvLimX[page] + megaMarg[page]) megaX[page] = megaOvLimX[page] + megaMarg[page];
                        if( (megaSpeX[page] -= megaBrk[page]) <= 0 ) megaSpeX[page] = 0;
                    }
                    else{
                        if( megaX[page] <= megaUnLimX[page] - megaMarg[page] ) megaX[page] = megaUnLimX[page] - megaMarg[page];
                        if( (megaSpeX[page] += megaBrk[page]) >= 0 ) megaSpeX[page] = 0;
                    }
                }
                if( megaY[page] < megaUnLimY[page] ){   // 下限値
                    megaY[page] = chuPos(megaY[page],megaUnLimY[page],megaRet[page]);
                    if( megaY[page] > megaUnLimY[page] - 1 ){
                        megaSpeY[page] = 0;
                        megaY[page] = megaUnLimY[page];
                    }
                }
                else if( megaY[page] > megaOvLimY[page] ){  // 上限値
                    megaY[page] = chuPos(megaY[page],megaOvLimY[page],megaRet[page]);
                    if( megaY[page] < megaOvLimY[page] + 1 ){
                        megaSpeY[page] = 0;
                        megaY[page] = megaOvLimY[page];
                    }
                }
                else if( megaSpeY[page] != 0 ){		// 自由度をもたせる
                    megaY[page] += megaSpeY[page];
                    if( megaSpeY[page] > 0 ){
                        if( megaY[page] >= megaOvLimY[page] + megaMarg[page]) megaY[page] = megaOvLimY[page] + megaMarg[page];
                        if( (megaSpeY[page] -= megaBrk[page]) <= 0 ) megaSpeY[page] = 0;
                    }
                    else{
                        if( megaY[page] <= megaUnLimY[page] - megaMarg[page] ) megaY[page] = megaUnLimY[page] - megaMarg[page];
                        if( (megaSpeY[page] += megaBrk[page]) >= 0 ) megaSpeY[page] = 0;
                    }
                }
                break;
        }
    }

    // 範囲内x/yチェック
    public bool chuMegaX(int page)
    {
        // Inclusive test that the panel sits inside its horizontal limits, so no spring-back is
        // pending on that axis.
        return megaX[page] >= megaUnLimX[page] && megaX[page] <= megaOvLimX[page];
    }

    public bool chuMegaY(int page)
    {
        return megaY[page] >= megaUnLimY[page] && megaY[page] <= megaOvLimY[page];
    }

    // リスト管理
    public void initBarList(int page,int imax,int dmax,int[]idata,int iidx,int[]vdata,int vidx,int cub)
    {
        // Sets item count, drawn row count and data arrays; barManag records which item each row
        // slot shows, −1 meaning none, so renewGenList redraws every slot on its first pass.
        barMax[page] = imax;
        barDMax[page] = dmax;
        barManag[page] = new int[dmax];
        fillArray(barManag[page],-1);
        barArray[page] = idata;
        barPlus[page] = iidx;
        barVArray[page] = vdata;
        barVPlus[page] = vidx;
        barCub[page] = cub;
        barOfs[page] = 0;
        barPhase[page] = 0;
        barTouch[page] = -1;
        barCancel[page] = true;
    }

    /// <summary>
    /// barDev is the item pitch, barKlo..barKhi the touchable band inside an item, barOvm the
    /// movement that cancels a press, barDet the hold ticks before confirming, and barSsw holds
    /// flags: 4 horizontal, 8 keep the scroll bar updated, 16 tap sound.
    /// </summary>
    public void initBarList2(int page,float de,float klo,float khi,float max,int time,int sw)
    {
        barDev[page] = de;
        barKlo[page] = klo;
        barKhi[page] = khi;
        barOvm[page] = max;
        barDet[page] = time;
        barSsw[page] = sw;
        barHold[page] = -1;
    }

    public void resetGenTouch(int page)
    {
        // Clears the selection through changeGenHold, whose callback may veto it, and resets the
        // press tracker.
        changeGenHold(page,-1,false);
        barPhase[page] = 0;
        barTouch[page] = -1;
    }

    public void recordBarPos(int page,float mep)
    {
        // Remembers the panel position at selection time as the reference for movement checks.
        oldMega[page] = mep;
        barCancel[page] = true;
    }

    public bool checkHold(int page)
    {
        // 選択中の項目が表示範囲にあるか
        return barHold[page] >= barOfs[page] && barHold[page] < barOfs[page] + barDMax[page];
    }

    // 触れた位置を探す（選択肢じゃなくてもいい）
    public int selectBarList(int page)
    {
        // Press tracker returning 1 when a press is confirmed (at once if barDet is 0, else after
        // barDet ticks held without moving more than barOvm), 2 on release or quick tap, −1 when a
        // confirmed press moves too far or leaves the area, and 0 otherwise. Phases: 0 and 16
        // idle, 1 waiting, 2 confirmed, 3 cancelled until the finger lifts.
        float mx = (barSsw[page] & 4) != 0 ? megaX[page] : megaY[page];
        calBarOf(page,mx);
        switch(barPhase[page]){
            case 0:
            case 16:
                if( EVT_DOWN && touchArea(page) ){
                    oldMega[page] = mx;
                    barTime[page] = 0;
                    if( barDet[page] == 0 ){
                        barPhase[page] = 2;
                        return 1;
                    }
                    barPhase[page] = 1;
                }
                break;
            case 1:
                // A quick tap before the hold time ends also reports 2; phase 16 then marks that
                // it ended inside the area.
                if( TAP_TON ){
                    if( touchArea(page) ){
                        barPhase[page] = 16;
                    }
                    else{
                        barPhase[page] = 0;
                    }
                    return 2;
                }
                if( EVT_DOWN ){
                    if( touchArea(page) ){
                        if( mx > oldMega[page] + barOvm[page] || mx < oldMega[page] - barOvm[page] ){
                            barPhase[page] = 3;
                            break;
                        }
                        if( ++barTime[page] >= barDet[page] ){
                            barPhase[page] = 2;
                            return 1;
                        }
                        break;
                    }
                    barPhase[page] = 3;
                    break;
                }
                // Release while still waiting reports 2 as well.
                barPhase[page] = 16;
                return 2;
            case 2:
                if( EVT_DOWN ){
                    if( touchArea(page) ){
                        if( mx > oldMega[page] + barOvm[page] || mx < oldMega[page] - barOvm[page] ){
                            barPhase[page] = 3;
                            return -1;
                        }
                        break;
                    }
                    barPhase[page] = 3;
                    return -1;
                }
                barPhase[page] = 16;
                return 2;
            case 3:
                if( !EVT_DOWN ) barPhase[page] = 0;
                break;
        }
        return 0;
    }

    public void syncBarList(int page)
    {
        // Axis values follow bit 4 of barSsw as in selectBarList.
        float mx = (barSsw[page] & 4) != 0 ? megaX[page] : megaY[page];
        float un = (barSsw[page] & 4) != 0 ? megaUnLimX[page] : megaUnLimY[page];
        float ov = (barSsw[page] & 4) != 0 ? megaOvLimX[page] : megaOvLimY[page];
        calBarOf(page,mx);
        // barCancel is cleared while the panel has moved more than barOvm from the reference (the
        // reference then follows) or is overscrolled past a limit by more than barOvm; it is set
        // again when no touch or tap is active.
        if( !EVT_DOWN && !TAP_UP ) barCancel[page] = true;
        if( mx > oldMega[page] + barOvm[page] || mx < oldMega[page] - barOvm[page] ){
            barCancel[page] = false;
            oldMega[page] = mx;
        }
        else if( mx < un - barOvm[page] || mx > ov + barOvm[page] ){
            barCancel[page] = false;
        }
    }

    public void initScrollBar(int page,int box,float x,float y,float z,float w,float h,int anc,GameObject oya,GameObject[]droray,int st)
    {
        scrb_page = page;
        scrb_x = x;
        scrb_y = y;
            scrb_z = z;
            scrb_w = w;
        scrb_h = h;
        scrb_box = box;
        scrb_ar = droray;
        scrb_st = st;
        // Forces the next moveScrollBar call to draw.
        scrb_old = 9999;
        scrb_anc = anc;
        scrb_oya = oya;

        // A bar is drawn only when the lower limit is below the upper, so the content can scroll;
        // otherwise both the track and thumb slots are removed.
        if( megaUnLimY[page] < megaOvLimY[page] ){      // 上下アリ
            ExGraph.makeFreeWindow(box,x,y,z,w,h,anc & ANC_UI,oya,droray,st);
        }
        else{
            killDroid(droray,st,2);
        }
    }

    public bool isScrollMega(int page)
    {
        // Same scrollability test that initScrollBar and moveScrollBar use.
        return( megaUnLimY[page] < megaOvLimY[page] );
    }

    public void moveScrollBar(bool sw)
    {
        if( megaUnLimY[scrb_page] < megaOvLimY[scrb_page] ){      // 上下アリ
            if( sw || scrb_old != megaY[scrb_page] ){
                // Thumb height is the track height scaled by visible / (visible + scroll range),
                // and its offset is the fraction of the way from the upper limit to the lower.
                // Example: height 400 and range 600 give a thumb of 160; at megaY equal to the
                // upper limit the offset is 0, at the lower limit it is 240.
                float bh = scrb_h / (scrb_h + (megaOvLimY[scrb_page] - megaUnLimY[scrb_page]))*scrb_h;     // バーの高さ
                float py = (scrb_h - bh) * ((megaY[scrb_page] - megaOvLimY[scrb_page])/(megaUnLimY[scrb_page] - megaOvLimY[scrb_page]));
                if( py < 0 ) py = 0;
                else if( py > scrb_h - bh ){
                    py = scrb_h - bh;
                }
                ExGraph.makeFreeWindow(scrb_box+5,scrb_x,scrb_y + py,scrb_z-1,scrb_w,bh,scrb_anc & ANC_UI,scrb_oya,scrb_ar,scrb_st+1);
                scrb_old = megaY[scrb_page];
            }
        }
    }

    public void moveGenList(int page,bool sw)
    {
        // With sw false the list takes no input: the press state is reset and the selection
        // cleared. A confirmed press and a release both select the touched item, −1 clears the
        // selection, and rows are redrawn in every case.
        int ret = selectBarList(page);
        if( sw ){
            switch(ret){
                case 1:
                    int pos = calGenSelPos(page);
                    changeGenHold(page,pos,false);
                break;
                case 2:
                    pos = calGenSelPos(page);
                    changeGenHold(page,pos,false);
                break;
                case -1:
                    changeGenHold(page,-1,false);
                break;
            }
        }
        else{
            barPhase[page] = 0;
            changeGenHold(page,-1,false);
        }
        renewGenList(page);
    }

    public int calGenSelPos(int page)
    {
        if( touchArea(page) ){
            // Converts the touch to an item index along the scroll axis relative to the panel
            // offset, then accepts it only if that item is in the drawn window, below barMax, and
            // the touch lies within barKlo..barKhi of the item start. Example: area y 100, megaY
            // −250, pitch 100, touch 230 give item 3 starting at 150; with band 10..90 the touch
            // is inside 160..240 and 3 is returned.
            int pos =(barSsw[page] & 4) != 0 ?     // 横スクロールかどうか
                (int)((tuX-megaX[page]-megaAreaX[page])/barDev[page]) :
                (int)((tuY-megaY[page]-megaAreaY[page])/barDev[page]);
            if( pos >= barOfs[page] && pos <= barOfs[page] + barDMax[page] - 1 && pos < barMax[page] ){
                // 項目の有効範囲内に触れたときだけ選択
                if((barSsw[page] & 4) != 0 ){
                    float mx = megaAreaX[page] + pos * barDev[page] + megaX[page];
                    if( tuX >= mx + barKlo[page] && tuX <= mx + barKhi[page] ){
                        return pos;
                    }
                }
                else{
                    float my = megaAreaY[page] + pos * barDev[page] + megaY[page];
                    if( tuY >= my + barKlo[page] && tuY <= my + barKhi[page] ){
                        return pos;
                    }
                }
            }
        }
        return -1;
    }

    public bool changeGenHold(int page,int num,bool sw)
    {
        // An optional callback can veto the change, and the same index returns false. Row slots
        // showing the old and new item are reset to −1 so renewGenList redraws both with state 1.
        if( changeHold[page] != null && !changeHold[page](page,barHold[page],num,sw) ) return false;
        if( barHold[page] == num ) return false;
        int mgp;
        if( barHold[page] >= 0 ){
            mgp = barHold[page] % barDMax[page];
            if( barManag[page][mgp] == barHold[page] ) barManag[page][mgp] = -1;
        }
        if( num >= 0 ){
            mgp = num % barDMax[page];
            if( barManag[page][mgp] == num ) barManag[page][mgp] = -1;
            // A new selection records the panel position and plays the tap sound when bit 16 of
            // barSsw is set.
            recordBarPos(page,(barSsw[page] & 4) != 0 ? megaX[page] : megaY[page]);
            if( (barSsw[page] & 16) != 0 ) playSE(SE_TAP,0,-1);
        }
        barHold[page] = num;
        return true;
    }

    public void renewGenList(int page)
    {
        // Walks the barDMax row slots from the first visible item and its ring slot, calling
        // barOver with −1 for rows past the end or outside the area, 1 when the slot needs new
        // content, and 0 when it already shows that item. Example: barDMax 5 and first item 7 in
        // slot 2 handle items 7–11 in slots 2, 3, 4, 0, 1.
        int ofs = barOfs[page];
        int ofd = barOfd[page];
        for(int i = 0; i < barDMax[page]; i++ ){
            if( ofs >= barMax[page] || !checkInMega(page,ofs) ){
                barOver[page](page,-1,ofd,ofs);

                barManag[page][ofd] = -1;
            }
            else if( barManag[page][ofd] != ofs ){
                barOver[page](page,1,ofd,ofs);
                barManag[page][ofd] = ofs;
            }
            else{
                barOver[page](page,0,ofd,ofs);
            }
            ofs++;
            ofd = ++ofd % barDMax[page];
        }
        // Bit 8 of barSsw keeps the scroll bar in step with the list.
        if( (barSsw[page] & 8) != 0 ) moveScrollBar(false);
    }

    public bool checkInMega(int page,int ofs)
    {
        // An item counts as inside when its touchable band overlaps the panel area along the
        // scroll axis; the item start is left in mesvec2.
        if( (barSsw[page] & 4) != 0 ){		// 横スクロール
            mesvec2.x = megaAreaX[page] + ofs * barDev[page] + megaX[page];
            return( mesvec2.x + barKlo[page] <= megaAreaX[page] + megaAreaW[page] && mesvec2.x >= megaAreaX[page] - barKhi[page] );
        }
        else{
            mesvec2.y = megaAreaY[page] + ofs * barDev[page] + megaY[page];
            return( mesvec2.y + barKlo[page] <= megaAreaY[page] + megaAreaH[page] && mesvec2.y >= megaAreaY[page] - barKhi[page] );
        }
    }

    public void skeySetVolm(int[] sdata,int st,int vol)
    {
        skeySetVolm(sdata,st,vol,skeyDefZ);
    }
        public void skeySetVolm(int[] sdata,int st,int vol,float defz)
        {
                // A negative count means every slot from st to VOLM_SKEY when there is no position
                // data, otherwise one key per (x, y) pair in sdata; keys without data are placed
                // at (0, 1500) at depth defz.
                if( vol < 0 ){
                        if( sdata==null ){
                                vol = VOLM_SKEY - st;
                        }
                        else{
                                vol = sdata.Length/2;
                        }
                }

                resetSkeyBuf(st,vol);
                for(int i = 0; i < vol; i++ ){
                        soft_TZ[i+st] = soft_CZ[i+st] = defz;
                        soft_TX[i+st] = soft_CX[i+st] = sdata==null ? 0 : sdata[i*2];
                        soft_TY[i+st] = soft_CY[i+st] = sdata==null ? 1500 : sdata[i*2+1];
                }
                makeSkeyCheck();
        }

        public void resetSkeyBuf(int st,int vol)
        {
                for(int i = st; i < st+vol; i++ ){
                        softData[i] = 0;
                        // OFF_SOFT starts as EVT_DOWN, so a finger already down when a key appears
                        // cannot press it until lifted; each key's four objects are removed.
                        TAP_SOFT[i] = ON_SOFT[i] = false; OFF_SOFT[i] = EVT_DOWN; tapHold[i] = false;
                        softNoTouch[i] = false;   // 触れるかどうか
                        killDroid(sob,i*4,4);
                }
        }
    public void getSkeyPos(int pt)
    {
        // Returns the key's current position through the shared mesvec3.
        mesvec3.x = soft_CX[pt];
        mesvec3.y = soft_CY[pt];
        mesvec3.z = soft_CZ[pt];
    }

        // ソフトキーの描画を作り直す
        public void skeySetDraw(int pt,int nsw)
        {
                int sd = softData[pt];
                if( sd == 0 ){killDroid(sob,pt*4,4); return;}
                // nsw above 0 ends the scale animation, below 0 restarts it from step 0, and 0
                // leaves it.
                if( nsw > 0 ){
                    soft_CSZ[pt] = -1;
                }
                else if( nsw < 0 ){
                    soft_CSZ[pt] = 0;
                }
                // Each key owns four sob slots from pt × 4, base at +0 and front at +1. The low
                // byte of softData picks a 1-based 40-int record in softDD[pt]: ints 0–8 describe
                // the front and 9–17 the base in the normal look, 18–35 the same for the pressed
                // look, 36–39 the hit rectangle.
                GameObject cma = ( sd & SKA_NOUI ) == 0 ? uicame : macame;
                // グラフィック
                int[] data = softDD[pt];
                int no = ((sd & 0xff)-1)*40;
                int idx,tmp;
                float yz = 0;
                float sz = soft_TSZ[pt] == 0 ? 1.0f : calKeyScale(sd,pt);
                bool sw = false;
                // The hit rectangle is refreshed first, so it follows the key's position even when
                // the key has no graphics.
                soft_SX[pt] = soft_CX[pt] + (float)(data[no+36]);
                soft_EX[pt] = soft_CX[pt] + (float)(data[no+38]);
                soft_SY[pt] = soft_CY[pt] + (float)(data[no+37]);
                soft_EY[pt] = soft_CY[pt] + (float)(data[no+39]);
                // A negative base entry means the key has no graphics: its objects are removed and
                // drawing stops.
                if(data[no+11] < 0 ){
                    killDroid(sob,pt*4,4);
                    return;
                }

                // テキスト作成
                if( soft_STR[pt] != null ){
                    // Front slot: text keys use it as text (kind 1) or as an image when the string
                    // is empty; image keys without a front image drop it.
                    tuneDroid(cma,sob,pt*4+1, soft_STR[pt].Length == 0 ? 0 : 1);
                }
                else if( data[no+2] < 0 ){
                    killDroid(sob,pt*4+1,1);

                }
                else{
                    tuneDroid(cma,sob,pt*4+1,0);
                }

                // 基底部
                if( data[no+11] < 0x1000 ){
                    // Base values below 0x1000 are matbox sprites and larger ones are windows,
                    // which need different object kinds.
                    tuneDroid(cma,sob,pt*4,0);
                }
                else{
                    tuneDroid(cma,sob,pt*4,2);
                }
                // Pressed keys use the look 18 ints further on and are raised by soft_AT.
                sw = ON_SOFT[pt] || tapHold[pt];
                no += sw ? 18 : 0;
                if( ON_SOFT[pt] || tapHold[pt] ){
                    yz = soft_AT[pt];
                }

                idx = data[no+11];
                soft_OBX[pt] = data[no+9];
                soft_OBY[pt] = data[no+10] + yz;
                // Pressed parts move one unit nearer on z (base −1, front −2), and the front is
                // always one unit nearer than the base.
                soft_OBZ[pt] = sw ? -1 : 1;
                // Base value ranges: below 0x1000 a matbox sprite, 0x1000–0x1FFF a dialog window
                // of style value − 0x1000, 0x2000 and up a filled window of style value − 0x2000;
                // tmp ends as the material index used by the tint tests.
                if( idx < 0x1000 ){
                    tmp = idx;
                    sob[pt*4].GetComponent<Renderer>().sharedMaterial = matbox[tmp];
                    setObjectPos(sob[pt*4],soft_CX[pt]+soft_OBX[pt],soft_CY[pt]+soft_OBY[pt],soft_CZ[pt]+soft_OBZ[pt]);
                    setKeyScale(sd,pt*4,sz);
                    setSpriteTex(sob[pt*4],data[no+16],data[no+17],matbox[data[no+11]].mainTexture.width,matbox[data[no+11]].mainTexture.height,
                        data[no+12],data[no+13],data[no+14],data[no+15],true);
                    if( (sd & SKA_NOUI) == 0 ) sob[pt*4].layer = UI_LAYER;
                    sob[pt*4].SetActive(true);
                }
                else if( idx < 0x2000 ){    // 簡易ダイアログ
                    ExGraph.makeFreeWindow(idx - 0x1000,soft_CX[pt]+soft_OBX[pt],soft_CY[pt]+soft_OBY[pt],soft_CZ[pt]+soft_OBZ[pt],data[no+16],data[no+17],138 + ((sd & SKA_NOUI) == 0 ? ANC_UI : 0),cma,sob,pt*4);
                    setKeyScale(sd,pt*4,sz);
                    tmp = GameSub.DIALOG_BOX[idx - 0x1000];
                }
                else{    // 簡易塗りウィンドウ
                    ExGraph.makeFillWindow(idx - 0x2000,-1,soft_CX[pt]+soft_OBX[pt],soft_CY[pt]+soft_OBY[pt],soft_CZ[pt]+soft_OBZ[pt],data[no+16],data[no+17],138 + ((sd & SKA_NOUI) == 0 ? ANC_UI : 0),cma,sob,pt*4);
                    setKeyScale(sd,pt*4,sz);
                    tmp = GameSub.DIALOG_BOX[idx - 0x2000];
                }
                // Tinting checks matype value 2 of that material, which loadMaterial sets for
                // masked, animated and colour shaders.
                if( (sd & SKA_DARK) != 0 ) setImageColor(sob[pt*4].GetComponent<Renderer>().material,0x404040,0xfe,(matype[tmp] & 2) != 0);
                if( skeyTrans ) setImageColor(sob[pt*4].GetComponent<Renderer>().material,0x606060,128,(matype[tmp] & 2) != 0);

                // 前景部
                idx = data[no+2];
                soft_OFX[pt] = data[no+0];
                soft_OFY[pt] = data[no+1] + yz;
                soft_OFZ[pt] = sw ? -2 : 0;
                if( soft_STR[pt] == null ){
                    if( idx < 0 ) return;
                    tmp = data[no+2];
                    sob[pt*4+1].GetComponent<Renderer>().sharedMaterial = matbox[tmp];
                    setObjectPos(sob[pt*4+1],soft_CX[pt]+soft_OFX[pt],soft_CY[pt]+soft_OFY[pt],soft_CZ[pt]+soft_OFZ[pt]);
                    setKeyScale(sd,pt*4+1,sz);
                    setSpriteTex(sob[pt*4+1],data[no+7],data[no+8],matbox[tmp].mainTexture.width,matbox[tmp].mainTexture.height,
                        data[no+3],data[no+4],data[no+5],data[no+6],true);
                    if( (sd & SKA_NOUI) == 0 ) sob[pt*4+1].layer = UI_LAYER;
                    if( (sd & SKA_DARK) != 0 ) setImageColor(sob[pt*4].GetComponent<Renderer>().material,0x404040,0xfe,(matype[tmp] & 2) != 0);
                    if( skeyTrans ) setImageColor(sob[pt*4+1].GetComponent<Renderer>().material,0x606060,128,(matype[tmp] & 2) != 0);
                    sob[pt*4+1].SetActive(true);
                }
                else if( soft_STR[pt].Length > 0){
                    // Text is shifted down by a quarter of its font height at the current scale.
                    soft_OFY[pt] = data[no+1] + yz - soft_FSY[pt]*0.25f * sz;
                    if( (sd & SKA_WALL) == 0 ){
                        tmp = sw ? soft_COL2[pt] : soft_COL[pt];
                    }
                    else{   // 反転
                        tmp = soft_COL[pt];
                        ExGraph.setupWall(1,1.0f,soft_COL2[pt]);
                    }
                    if( (sd & SKA_DARK) != 0 ){
                        // Halves each colour channel; masking with 0xfefefe first clears each
                        // channel's low bit so the shift cannot carry into the channel below.
                        // Example: 0xffffff becomes 0x7f7f7f.
                        tmp = (tmp & 0xfefefe) >> 1;
                        if( (sd & SKA_WALL) != 0 ){
                            ExGraph.setupWall(1,1.0f,(soft_COL2[pt] & 0xfefefe) >> 1);
                        }
                    }

                    // Text mode word: 10, plus ANC_UI for UI keys, plus 16 for the inverted wall
                    // style.
                    int sm = 10 + ((sd & SKA_NOUI) == 0 ? ANC_UI : 0) + ((sd & SKA_WALL) == 0 ? 0 : 16);
                    ExGraph.setupText(soft_FSX[pt],soft_FSY[pt],soft_CR[pt],tmp,sm,cma,sob,pt*4+1);
                    ExGraph.drawTextS(soft_STR[pt],soft_CX[pt]+soft_OFX[pt],soft_CY[pt]+soft_OFY[pt],soft_CZ[pt]+soft_OFZ[pt],soft_XM[pt],sm,sob,pt*4+1);
                    setKeyScale(sd,pt*4+1,sz);
                    if( skeyTrans ) setImageColor(sob[pt*4+1].GetComponent<Renderer>().material,(tmp & 0xfefefe)>>1,128,true);
                }
                else{
                    // An empty string shows an image instead: soft_COL2 is the material slot,
                    // soft_COL packs width << 16 | height, and the font fields are reused as the
                    // source rectangle.
                    tmp = soft_COL2[pt];
                    sob[pt*4+1].GetComponent<Renderer>().sharedMaterial = matbox[tmp];
                    setObjectPos(sob[pt*4+1],soft_CX[pt]+soft_OFX[pt],soft_CY[pt]+soft_OFY[pt],soft_CZ[pt]+soft_OFZ[pt]);
                    setKeyScale(sd,pt*4+1,sz);
                    setSpriteTex(sob[pt*4+1],soft_COL[pt] >> 16,soft_COL[pt] & 0xffff,matbox[tmp].mainTexture.width,matbox[tmp].mainTexture.height,
                        soft_FSX[pt],soft_FSY[pt],soft_CR[pt],soft_XM[pt],true);
                    if( (sd & SKA_NOUI) == 0 ) sob[pt*4+1].layer = UI_LAYER;
                    if( (sd & SKA_DARK) != 0 ) setImageColor(sob[pt*4].GetComponent<Renderer>().material,0x404040,0xfe,(matype[tmp] & 2) != 0);
                    if( skeyTrans ) setImageColor(sob[pt*4+1].GetComponent<Renderer>().material,0x606060,128,(matype[tmp] & 2) != 0);
                    sob[pt*4+1].SetActive(true);
                }
                // Parenting the front under the base makes scaling and moving the base carry the
                // front along.
                sob[pt*4+1].transform.parent = sob[pt*4].transform;
        }

        // 拡縮
        private float calKeyScale(int sd,int pt)
        {
            int crs = soft_CSZ[pt];

            // Pressed keys ease from 1 toward soft_TSZ and released keys ease back, using the
            // value GameSub.calVeroDev gives for step 5 − crs of 5; once the counter is −1 the end
            // scale is returned directly.
            if( ON_SOFT[pt] || tapHold[pt] ){
                if( crs < 0 ) return soft_TSZ[pt];
                return 1.0f + (soft_TSZ[pt]-1.0f) * (1.0f - GameSub.calVeroDev(0,1.0f,5-crs,5));
            }
            if( crs < 0 ) return 1.0f;
            return 1.0f + (soft_TSZ[pt]-1.0f) * GameSub.calVeroDev(0,1.0f,5-crs,5);
        }

        public void setKeyScale(int sd,int pt,float sz)
        {
            if( sob[pt] == null ) return;
            // SKA_FLIP mirrors the key on x; scale 1 without flip uses Vector3.one.
            if( (sd & SKA_FLIP) == 0){
                if( sz == 1.0f ){
                    sob[pt].transform.localScale = Vector3.one;
                }
                else{
                    sob[pt].transform.localScale = new Vector3(sz,sz,sz);
                }
            }
            else{
                sob[pt].transform.localScale = new Vector3(-sz,sz,sz);
            }
        }

        public void skeyTouch(int pt,int vol,bool sw)
        {
            // sw true makes the keys touchable, false excludes them from hit tests.
            for(int i = pt; i < pt+vol; i++ ) softNoTouch[i] = !sw;
        }

        public void skeyAddSet(int pt,int da,float sz)
        {
            // da is the pressed lift added to y and sz the pressed target scale; 0 disables the
            // scale animation.
            soft_AT[pt] = da;
            soft_TSZ[pt] = sz;
        }

        public void offsetSkey(int pt,int sw,float x,float y,float z)
        {
            possetSkey(pt,sw,soft_TX[pt]+x,soft_TY[pt]+y,soft_TZ[pt]+z);
            // Relative move: bits 4/2/1 pick the axes moved, and bits 64/32/16 also make the new
            // position the key's home on x/y/z.
            if( (sw & 64) != 0 ) soft_TX[pt] = soft_CX[pt];
            if( (sw & 32) != 0 ) soft_TY[pt] = soft_CY[pt];
            if( (sw & 16) != 0 ) soft_TZ[pt] = soft_CZ[pt];
        }

        public void moveSkey(int pt,int sw,float x,float y,float z)
        {
            possetSkey(pt,sw,x,y,z);
            // Absolute move; bits 4/2/1 both pick the axes and make the new position the home.
            if( (sw & 4) != 0 ) soft_TX[pt] = soft_CX[pt];
            if( (sw & 2) != 0 ) soft_TY[pt] = soft_CY[pt];
            if( (sw & 1) != 0 ) soft_TZ[pt] = soft_CZ[pt];
        }

        private void possetSkey(int pt,int sw,float x,float y,float z)
        {
            // Only changed axes count, and with no change nothing is redrawn; the hit rectangle
            // and base object follow, and the front follows through its parent.
            bool upd = false;
            if( (sw & 4) != 0 ){if( soft_CX[pt] != x ){soft_CX[pt] = x;upd = true;}}
            if( (sw & 2) != 0 ){if( soft_CY[pt] != y ){soft_CY[pt] = y;upd = true;}}
            if( (sw & 1) != 0 ){if( soft_CZ[pt] != z ){soft_CZ[pt] = z;upd = true;}}
            if( !upd ) return;
            makeSkeyArea(pt);
            if( sob[pt*4] != null ) overObjectPos(sob[pt*4],sw,x+soft_OBX[pt],y+soft_OBY[pt],z+soft_OBZ[pt]);
        }

        private void makeSkeyArea(int pt)
        {
            // Hit rectangle from record ints 36–39 added to the current position; keys with no
            // data are skipped.
            int sd = softData[pt];
            if( sd == 0 ) return;
            int[] data = softDD[pt];
            int no = ((sd & 0xff)-1)*40;
            soft_SX[pt] = soft_CX[pt] + (float)(data[no+36]);
            soft_EX[pt] = soft_CX[pt] + (float)(data[no+38]);
            soft_SY[pt] = soft_CY[pt] + (float)(data[no+37]);
            soft_EY[pt] = soft_CY[pt] + (float)(data[no+39]);
        }

        // 内部リニューアルだけを行う
        public void skeyRenew()
        {
                // Redraws every live key with nsw 1, which also ends any scale animation.
                for(int i = 0; i < softData.Length; i++ ){
                        if( softData[i] != 0 ) skeySetDraw(i,1);
                }

        }

// クリップ表示
        public void scaClip(float bb,float x,float y,float w,float h)
        {
            // A zero or negative size turns the sub camera off; otherwise it renders only the
            // given rectangle through its ViewPortAdjuster.
            if( w <= 0 || h <= 0 ){
                sucame.SetActive(false);
                return;
            }
            sucame.SetActive(true);
            ViewPortAdjuster vs = sucame.GetComponent(typeof(ViewPortAdjuster)) as ViewPortAdjuster;
            vs.setClip(bb,x,y,w,h);
        }

        // クリップモードを終了
        public void scaClip()
        {
            // Ends clipping by switching the sub camera off.
            sucame.SetActive(false);
        }

// ファイル読み込み---------------------------------------

    void fileLoad()
    {
        if( fileRead == fileEnd ) return;
        int pp = fileRead;
        // Load commands are packed ints in a 64-slot ring: the top 4 bits give the kind, and for
        // materials bits 12–19 the matbox slot, bits 20–27 a shader override and the CUT_MATERIAL
        // bits the table number.
        int cm = fileBuffer[fileRead++];
        // The read index wraps at 64.
        fileRead &= 63;

        switch( cm >> 28 ){
            case 1:       // マテリアル読み込み
                int pt = (cm >> 12) & 0xff;
                int num = cm & CUT_MATERIAL;
                // A filled slot is released first; a table number equal to CUT_MATERIAL means
                // release only.
                if( matbox[pt] != null ){
                    cutMaterial(pt);
                    fileWait+=5;
                }
                if( num == CUT_MATERIAL ) break;
                // While a file texture coroutine runs, the command is put back and fileWait is set
                // to 9999 so FixedUpdate stops loading for this tick.
                if( coroBussy != 0 ){
                    fileWait=9999;
                    fileRead=pp;
                    return;
                }
                // Override value p selects TBL_OV_SHADER[p − 1]; 0 uses the material's own table
                // prefix.
                pp = (cm >> 20) & 0xff;
                if( pp > 0 ){
                    loadMaterial(pt,num,TBL_OV_SHADER[pp-1]);
                }
                else{
                    loadMaterial(pt,num,TBL_MATERIAL_NAME[num*2]);
                }
                break;
            // Loads all shared clips; the counters then start two past the last index, so slots 32
            // and 33 are not filled by this command and command 6 appends from 34.
            case 3:
                pp = 0;
                for(;pp<TBL_PAR_SOUND_NAME.Length;pp++){
                    soundData[pp] = Resources.Load("sound/"+TBL_PAR_SOUND_NAME[pp]) as AudioClip;
                }
                pp+=2;
                parsouVolm = pp;        // 親でもあるのでここにセット
                totsouVolm = pp;
                fileWait+=100;
                break;
            case 4:       // サウンド読み込み
                pt = (cm >> 12) & 0xff;
                num = cm & CUT_MATERIAL;
                // For the BGM slots the table number is remembered so setDataBGM can skip
                // reloading the same clip.
                soundData[pt] = Resources.Load("sound/"+TBL_TMP_SOUND_NAME[num]) as AudioClip;
                if( pt == BGM_1 ){
                    BGM_Buffer[0] = num;
                }
                else if( pt == BGM_2 ){
                    BGM_Buffer[1] = num;
                }
                fileWait+=20;
                break;
            // Appends a clip after the shared ones and advances totsouVolm.
            case 6:
                num = cm & CUT_MATERIAL;
                soundData[totsouVolm++] = Resources.Load("sound/"+TBL_TMP_SOUND_NAME[num]) as AudioClip;
                fileWait+=20;
                break;
            // Loads the data tables: one parsed by ExGraph, the grow table and the evolution
            // records, whose count is the byte length divided by SIZEOF_EVODATA.
            case 2:
                TextAsset lan;
                byte[] dat;
                lan = Resources.Load("taftbl") as TextAsset;
                dat = lan.bytes;
                ExGraph.tafRead(dat);

                lan = Resources.Load("parout") as TextAsset;
                evodata = lan.bytes;
                Character.fixGrowData(evodata);

                lan = Resources.Load("evout") as TextAsset;
                evodata = lan.bytes;
                evoAll = evodata.Length / SIZEOF_EVODATA;
                Character.fixEvoData();
                fileWait += 50;
                break;
        }
        // barStep counts processed commands.
        ++barStep;
        if( fileRead == fileEnd && pipeVolm > 0 ){killDroid(droPipe); pipeVolm = 0;}
    }

    // マテリアルを作成します。
    public void loadMaterial(int buf,int num,string gat)	// gat[1]はシェーダ種別
    {
        // gat is a three-char type: char 0 picks the source (M material asset, F font, T texture
        // resource, others a file from dataPath via localTex), char 1 the shader, and char 2 D or
        // E appends a Di or De suffix to the path.
        string dest = TBL_MATERIAL_NAME[num*2+1];
        int old = -1;
        // For T or D sources the slots are scanned for one already holding the same table number,
        // so its texture and mask can be shared instead of loaded again.
        if( gat[0] == 'T' || gat[0] == 'D' ){		// 既読み込みのテクスチャを使う場合
            for(int i = 0; i < mirbox.Length; i++ ){
                if( mirbox[i] == num ){
                    old = i;
                    break;
                }
            }
        }

        mirbox[buf]=num;			// 各バッファの中身を記録
        // matype value 2 marks masked, lit-masked, animated and colour shaders for tinting, and
        // value 1 added below marks a material created here, which cutMaterial must Destroy;
        // assets from Resources.Load keep value 1 clear.
        matype[buf]=gat[1] == 'M' || gat[1] == 'L' || gat[1] == 'A' || gat[1] == 'C' ? 2 : 0;

        if( gat[0] == 'M' ){		// マテリアルの読み込み
            matbox[buf] = Resources.Load("Materials/" + dest,typeof(Material)) as Material;
            fileWait+=5;
            return;
        }
        else if( gat[0] == 'F' ){	// フォント
            matype[buf]++;
            matbox[buf] = new Material(Shader.Find("Custom/FontOnly"));
            matbox[buf].mainTexture = Resources.Load(dest,typeof(Texture)) as Texture;
            fileWait+=30;
            return;
        }
        else{
            matype[buf]++;
            switch( gat[1] ){
                case 'T':   // 透過通常
                    matbox[buf] = new Material(Shader.Find("Unlit/Transparent"));
                    break;
                case 'D':   // 透過してライト接続
                    matbox[buf] = new Material(Shader.Find("Transparent/Diffuse"));
                    break;
                case 'M':   // マスク付き
                    matbox[buf] = new Material(Shader.Find("Custom/SpriteWithMask"));
                    break;
                case 'C':   // 単色のみ
                    matbox[buf] = new Material(Shader.Find("Custom/TransparentColor"));
                    break;
                case 'A':   // アニメーション
                    matbox[buf] = new Material(Shader.Find("Custom/SpriteAnime"));
                    break;
                case 'K':   // 加算乗算
                    matbox[buf] = new Material(Shader.Find("Particles/~Additive-Multiply"));
                    break;
                default:    // ライト接続してマスク
                    matbox[buf] = new Material(Shader.Find("Custom/DiffuseWithMask"));
                    break;
            }

            if( gat[2] == 'D' || gat[2] == 'E'){
                if( old < 0 ){
                    matbox[buf].mainTexture = Resources.Load(dest+(gat[2]=='D' ? "Di" : "De"),typeof(Texture)) as Texture;
                    fileWait+=30;
                }
                else{
                    matbox[buf].mainTexture = matbox[old].mainTexture;
                    fileWait+=5;
                }
            }
            else if( old < 0 ){
                if( gat[0] == 'T' ){
                    matbox[buf].mainTexture = Resources.Load(dest,typeof(Texture)) as Texture;
                    fileWait+=3;
                }
                else{
                    // File textures load asynchronously: the material is assigned now and receives
                    // its texture when the coroutine finishes, with clamp wrapping for a C source.
                    StartCoroutine( localTex(GameSub.insertFileName(dest,null)+".png",matbox[buf],gat[0] == 'C') );
                    fileWait+=10;
                }
            }
            else{
                matbox[buf].mainTexture = matbox[old].mainTexture;
                fileWait+=5;
            }
        }
        // マスクテクスチャ付け替え
        if( gat[1] == 'M' || gat[1] == 'L' ){
                // Masked shaders also get the mask texture named by inserting M into the path, or
                // share the mask of the reused slot.
                if( old < 0 ){
                    Texture matte = Resources.Load(GameSub.insertFileName(dest,"M"),typeof(Texture)) as Texture;
                    matbox[buf].SetTexture("_MaskTex",matte);
                    fileWait+=30;
                }
                else{
                    matbox[buf].SetTexture("_MaskTex",matbox[old].GetTexture("_MaskTex"));
                }
        }
    }

        // ローカルの画像を読み込む
        IEnumerator localTex(string name,Material mat,bool csw)
        {
            // Waits one frame if coroBussy equals 0x3fffffff.
            if( coroBussy == 0x3fffffff ) yield return null;
            // coroBussy has one bit per running file load; the lowest clear bit among 0–29 is
            // claimed here and released when the request ends. Example: coroBussy 0b011 gives rb
            // 2.
            int rb = 0;
            while(rb < 30 ){
                if( (coroBussy & (1 << rb)) == 0 ) break;
                rb++;
            }
            coroBussy |= (1 << rb);
            WWW www = new WWW("file://"+dataPath+"/"+name);
            yield return www;
            if( mat != null ){
                mat.mainTexture = www.textureNonReadable;
                if( csw ) mat.mainTexture.wrapMode = TextureWrapMode.Clamp;
            }
            coroBussy &= ~(1 << rb);
        }

        // マテリアルを削除します
    public void cutMaterial(int pt)
    {
        if( matbox[pt] == null ) return;
        // Only materials created in loadMaterial (matype value 1 set) are destroyed; loaded assets
        // are just dropped.
        if( (matype[pt] & 1) != 0 ) Destroy(matbox[pt]);
        mirbox[pt]=-1;
        matbox[pt] = null;
    }

// サウンドシステム
    public void loadSound(int buf,int num)
    {
        // Loads table clip num into slot buf; for the two BGM slots the number is cached for
        // setDataBGM.
        soundData[buf] = Resources.Load("sound/"+TBL_TMP_SOUND_NAME[num]) as AudioClip;
        if( buf == BGM_1 ){
            BGM_Buffer[0] = num;
        }
        else if( buf == BGM_2 ){
            BGM_Buffer[1] = num;
        }
    }

    // 起動時の変数セット
    private void bootApp()
    {
        // Boot-time reset of counters, fade, progress flags, shared vectors and the bake and zukan
        // arrays, plus storage paths and device info.
        pipeVolm=barStep=barAll=fileEnd=fileRead=frate=frateTmp=dTiming2=dTiming=procSP=0;
        turnTime=0;
        timeCheck = false;
        timeAlert = false;
        geoMode = GEOMODE_0;    // スプライトモード

        fadeFlag = fadeStep = 0;
        fadeColor = COL_FADE1;

        // ゲーム進行
        gticket = 0;
        clearMission=0;
        zukanTarget=-1;
        tutoStop = false;
        skeyTrans = false;
        TMFirst = 0;
        holdTime = 0;

        eraseEtcAct();
        noTouch = false;
        mesIndex = mesLength = 0;
        mesDroid[0] = null;
        fillArray(mirbox,-1);
        fillArray(intLocal,0);
        fillArray(CUB,0);
        countStatus=countCheck=0;
        osiraseVolm=komesVolm=0;
        kakeraGacha=false;

        frateTime = Time.time;

        cvsTID = 0;
        timeTrap = 0;
        resumeTime=false;
        catchPause = false;

        mesvec2 = new Vector2(0,0);
        mesvec3 = new Vector3(0,0,0);
        tmpvec3 = new Vector3(0,0,0);
        quazero = Quaternion.Euler(0,0,0);
        mesqua = Quaternion.Euler(0,0,0);

        // たこ焼きの初期化
        for(int i = 0; i < 6; i++ ){
            recordBake[i] = new int[16];
            takoHeat[i] = new int[16];
        }

        // 図鑑初期化
        for(int i = 0; i < 212; i++ ) zukanData[i] = new int[SIZEOF_ZUKAD];
        chEnable = 0;   // 前回のキャラ達成状態（記録用）

        // oldPath comes from the platform files directory, while saves use persistentDataPath
        // through basePath and dataPath.
        oldPath = getAppDataPath();
        basePath = Application.persistentDataPath;
        dataPath = basePath;

        termID = SystemInfo.deviceUniqueIdentifier;
        // Name of the binary save file under basePath; startSaveData reads it only when no
        // PlayerPrefs save exists and deletes it after moving it into PlayerPrefs at boot.
        snfile = "/taksa.dat";

        string pure = SystemInfo.operatingSystem;
        // Keeps the word after the 11-char Android OS prefix up to the next space; other systems
        // get NK: plus the full string.
        if( pure.IndexOf("Android OS ") == 0 ){
            int i = 12;
            for( ; i < pure.Length; i++ ){
                if( pure[i] == ' ' ) break;
            }
            osver = pure.Substring(11,i-11);
        }
        else{
            osver = "NK:"+pure;
        }

        // Server base address chosen by the NETTEST switch.
        DOMAIN_COROTAN = NETTEST ? "https://dev.game-server.example/" : "https://app.game-server.example/";
    }

    // 端末によっては通常ルートのデータディレクトリを外部アクセスが不能なように壊す
    // （アプリ削除によってデータも消せなくなる）ことがあるので、
    // その対策として、androidの以下のメソッドによるディレクトリの取得を試みる
    // （端末全体や他アプリからはデータへのアクセスは不能なまま）
    // Context.getFilesDir().getAbsolutePath()
    private string getAppDataPath()
    {
        AndroidJavaClass jcPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
        AndroidJavaObject upcActivity = jcPlayer.GetStatic<AndroidJavaObject>( "currentActivity" );
        AndroidJavaObject dataDir = upcActivity.Call<AndroidJavaObject>( "getFilesDir" );
        return dataDir.Call<String>( "getAbsolutePath" );
    }

    // 起動時の変数セット２
    private void bootApp2()
    {

        // ゲームデータ
        genReset(15);
        fillArray(holdVersion,0);

        // 乱数
        Player.setRandomSeed(makeRandomInt(0x7fffffff));

        // 課金データを事前処理
        startKakinData();
        // Purchase data is read before the save data because startSaveData may call saveRecord,
        // which rewrites the purchase file from sitBuffer.
        initKakinFix();

        // セーブデータ処理
        startSaveData(0);
        // Debug settings are cleared after the save is loaded unless TESTSW is on.
        limitSave();

        GameMain.seigousei();

        // ストアコンストラクト
        Store.CreateInstance();
        GameMain.makeGachaTable();  // ガチャ基礎値登録

        // 初期化
        ComuController.comuResult = -1;	// 通信テストもしていない

    }

    public void eraseEtcAct()
    {
        dipaAct=contAct=tutoAct=coseqAct=0;
    }

    // ゲーム進行上のリセット
    public void genReset(int sw)
    {
        // Bit 1 clears the miss and gem counts, bit 2 the gacha count, bit 8 the range start and
        // end; bit 4 has no effect here.
        if( (sw & 1) != 0 ){	// ハズレデータ
            genMisVolm = 0;
            genGemVolm = 0;
        }
        if( (sw & 2) != 0 ){	// ガチャ
            genGacVolm = 0;
        }
            if( (sw & 8) != 0 ){
                    svyoga_st = -1;
                    svyoga_en = -1;
            }
    }

    // ゲームデータを強制更新
    public int initDataUpdate(string usw)
    {
        // Returns 1 when any entry enabled by usw is behind getVersion and is one of the listed
        // kinds, else 0, and resets moveDataUpdate to start from entry 0.
        int retN = 0;
        du_Usw = usw;
        duPhase = 0;
        for(int i = 0; i < holdVersion.Length; i++ ){
            if( i >= usw.Length || usw[i] == '0' ) continue;
            if( holdVersion[i] < getVersion[i] ){
                switch( i ){
                    case RV_GUZAI:
                    case RV_KAGU:
                    case RV_GACHA:
                    case RV_GACHAITEM:
                    case RV_ITEM:
                    case RV_SHOP:
                    case RV_GENMIS:
                    case RV_OSIRASE:
                    case RV_GENSHOP:
                        if( retN < 1 ) retN = 1;
                        break;
                }
            }
        }
        return retN;
    }

    public bool moveDataUpdate()
    {
    // Call every tick until it returns false. duPhase steps: 0 start, 1 pick the next entry, 10
    // wait for the request, 80 apply, 100 advance, 110 done. Entries 0–2, disabled entries and
    // current ones are skipped; the others start request sequence 11 with their ids in
    // comuString[0].
    ghost:
        switch( duPhase ){
            case 0:
                duNumber = 0;
                duWait = 0;
                duPhase = 1;
                goto case 1;
            case 1:
                if( duNumber >= du_Usw.Length || du_Usw[duNumber] == '0' ) goto case 100;
                if( holdVersion[duNumber] == getVersion[duNumber] ) goto case 100;	// 最新に追いついている
                if( duNumber <= 2 ) goto case 100;	// 個別通信
                switch( duNumber ){
                    case RV_GUZAI:
                    case RV_KAGU:
                        comuString[0] = string.Empty + duNumber;
                        GameMain.makeComuSeq(11);
                        duPhase = 10;
                        return true;
                    case RV_ITEM:
                        comuString[0] = string.Empty + duNumber;
                        GameMain.makeComuSeq(11);
                        duPhase = 10;
                        return true;
                    case RV_SHOP:
                    case RV_GENSHOP:
                        comuString[0] = string.Empty + duNumber;
                        GameMain.makeComuSeq(11);
                        duPhase = 10;
                        return true;
                    // The three gacha entries go out as one request listing only the ids that
                    // differ, e.g. 6,7 when the first two are behind; a changed third entry also
                    // clears the gacha count.
                    case RV_GACHA:
                    case RV_GACHAITEM:
                    case RV_GENGACHA:
                        tmpstr = null;
                        if( holdVersion[RV_GACHA] != getVersion[RV_GACHA] ){tmpstr=string.Empty+6;}
                        if( holdVersion[RV_GACHAITEM] != getVersion[RV_GACHAITEM] ){if( tmpstr == null ) tmpstr=string.Empty+7;else tmpstr+=","+7;}
                        if( holdVersion[RV_GENGACHA] != getVersion[RV_GENGACHA] ){if( tmpstr == null ) tmpstr=string.Empty+18;else tmpstr+=","+18;genReset(2);}
                        comuString[0] = tmpstr;
                        GameMain.makeComuSeq(11);
                        duPhase = 10;
                        return true;
                    case RV_GENMIS:
                        genReset(1);
                        comuString[0] = string.Empty + 12;
                        GameMain.makeComuSeq(11);
                        duPhase = 10;
                        return true;

                    // Kinds with no request are skipped by re-entering the switch at step 100
                    // through ghost.
                    default:
                        duPhase = 100;
                        goto ghost;
                }
            case 10:
                if( duWait > 0) duWait--;
                // Waits while the request sequence runs; a failure goes back to step 1 with the
                // same entry, so it is requested again.
                if( coseqAct > 0 ) return true;
                if( ComuController.comuResult < 0 ) goto case 1;
                goto case 80;
            case 80:
                switch( duNumber ){
                    case RV_KAGU:
                        GameMain.sortKagu();
                        break;
                    case RV_GENMIS:
                        Character.checkSikomiGem(-1, 0);
                        break;
                    case RV_GACHA:
                    case RV_GACHAITEM:
                    case RV_GENGACHA:
                        // The gacha entries are marked current together, so the others of the
                        // group are skipped when step 1 reaches them.
                        if( holdVersion[RV_GENGACHA] != getVersion[RV_GENGACHA] ) GameMain.checkSikomiGacha(-1);
                        holdVersion[RV_GACHA] = getVersion[RV_GACHA];
                        holdVersion[RV_GACHAITEM] = getVersion[RV_GACHAITEM];
                        holdVersion[RV_GENGACHA] = getVersion[RV_GENGACHA];
                        break;
                }
                holdVersion[duNumber] = getVersion[duNumber];
                goto case 100;
            case 100:
                // After the last entry the soft keys are re-enabled and redrawn and dialogs reset.
                if( ++duNumber == holdVersion.Length ){
                    skeyTrans = false;
                    skeyRenew();
                    ExGraph.resetDialog();
                    duPhase=110;
                    return false;
                }
                goto case 1;
            case 110:
                return false;
        }

        return true;
    }

    public bool startSaveData(int sw)	// 開始時にセーブデータ全体をチェックして、あればロード
    {
        // PlayerPrefs data takes precedence over the file. At boot (sw 0) a good load raises the
        // boot count, is written back to PlayerPrefs and deletes the file; a bad or empty load
        // sets saveBreak and starts a new game written without forcing PlayerPrefs.Save.
        BinaryReader busy = null;
        int txno = 0;
        int bins;
        bool enable = false;
        saveBreak = false;

        if( checkSave() ){     // 保管されているセーブデータがある
            byte[] ret = replayPrefs();
            MemoryStream mori = new MemoryStream(ret);
            busy = new BinaryReader(mori);
            txno = 1;
        }
        else if( File.Exists(basePath + snfile) ){    // 外部のデータがある
            FileStream mori = new FileStream(basePath + snfile, FileMode.Open, FileAccess.Read);
            busy = new BinaryReader(mori);
            txno = 2;
        }
        if( txno > 0 ){
            // An empty stream counts as broken.
            bins = (int)busy.BaseStream.Length;     // データ量を確認
            if( bins > 0 && loadStream(busy) ){
                enable = true;
                if( sw == 0 ) recordData[REC_BOOT_COUNT]++;
                tutoPhase = recordData[REC_TUTO];
                userID = recordData[REC_USERID];
                userName = GameSub.loadName(recordData,REC_NAME,USERNAME_AREA);
            }
            else{
                saveBreak = true;
            }
            busy.Close();
        }
        // Without a good load, fresh settings and game data are written; the method reports true
        // either way.
        if( !enable ){
            initSettingSave();
                initScenarioSave();
            saveRecord(false);
            return true;
        }
        if( sw == 0 ) saveRecord(true);
        if( sw == 0 && txno == 2 ) File.Delete(basePath + snfile);
        return true;
    }

    // 保存データに制限を加える
    public void limitSave()
    {
            if( TESTSW ) return;
            SEB[SEB_TST1] = 0;
            SEB[SEB_TST2] = 0;
            SEB[SEB_TST3] = 0;
            SEB[SEB_TST4] = 0;
            SEB[SEB_TST5] = 0;
            SEB[SEB_TST6] = 0;
            SEB[SEB_ADVBACK] = 0;
            SEB[SEB_FPS] = 0;
            SEB[SEB_LITEST] = 0;
    }

    // ロード実行

    public bool loadStream(BinaryReader inB)
    {
        int i,j,ov,wi;
        int deckey = 0;
        int spkey = 0;
        int length = recordData.Length;
        int alt = ZUKAN_VOLM;
        bool secretKey = false;

        ov = inB.ReadInt32();       // バージョンを確認
        // Only versions from SAVED_VER_H_SUB to SAVED_VER_H are read. Layout: version, then keys
        // and two reserved ints (two int64s before version 29), timeBox, SEB, recordData,
        // zukanData, six bake blocks of 16 + 16 ints and 4 floats, then the Player's data.
        if( ov <= SAVED_VER_H && ov >= SAVED_VER_H_SUB ){   // restore save data
              try{
                if( ov < 29 ){
                    secretKey = false;
                    inB.ReadInt64();inB.ReadInt64();
                }
                else{
                    deckey = inB.ReadInt32();
                    spkey = inB.ReadInt32();
                    // A first key of 25700 marks an unencoded save; saveStream never produces that
                    // value for an encoded one.
                    if( deckey == 25700 ){
                        secretKey = false;
                    }
                    else{
                        secretKey = true;
                        // Decoding chain: each stored word w yields value w ^ key, the next key is
                        // w ^ spkey, and spkey grows by a fixed step, the exact reverse of
                        // saveStream.
                        deckey ^= spkey;
                        spkey += 597055511;
                    }
                    inB.ReadInt32();inB.ReadInt32();         // 保存予定箇所
                }

                for(i = 0;i < timeBox.Length; i++)timeBox[i] = inB.ReadInt64();

                // Before version 31 recordData was 512 ints shorter: its tail is zeroed and not
                // read.
                if( ov < 31 ){
                    fillArray(recordData,length-512,512,0); length-=512;
                 }

                // Up to version 35 only 200 zukan records were stored.
                if( ov <= 35 ){ alt = 200; }

                if( secretKey ){
                    for(i = 0;i < SEB.Length; i++){
                        wi = inB.ReadInt32(); SEB[i] = wi ^ deckey;
                        deckey = wi ^ spkey; spkey += 1477911446; }

                    for(i = 0;i < length; i++){
                        wi = inB.ReadInt32(); recordData[i] = wi ^ deckey;
                        deckey = wi ^ spkey; spkey += 1477911446; }
                    for(i = 0;i < alt; i++){
                        for(j = 0;j < SIZEOF_ZUKAD; j++){
                            wi = inB.ReadInt32(); zukanData[i][j] = wi ^ deckey;
                            deckey = wi ^ spkey; spkey += 1477911446;
                        }
                    }
                }
                else{
                    for(i = 0;i < SEB.Length; i++) SEB[i] = inB.ReadInt32();
                    for(i = 0;i < length; i++) recordData[i] = inB.ReadInt32();
                    for(i = 0;i < alt; i++)for(j = 0;j < SIZEOF_ZUKAD; j++) zukanData[i][j] = inB.ReadInt32();
                }

                for(i = 0;i < 6; i++){
                    for(j = 0;j < 16; j++){
                        recordBake[i][j] = inB.ReadInt32();
                    }
                    for(j = 0;j < 16; j++){
                        takoHeat[i][j] = inB.ReadInt32();
                    }
                    for(j = 0;j < 4; j++){
                        takoAngle[i*4+j] = inB.ReadSingle();
                    }
                }
                Player.loadSiage(inB); // 鉄板の状況

              }catch(EndOfStreamException){
                // A truncated stream counts as a failed load.
                return false;
            }
            // Older layouts are upgraded in place before use.
            convSaveData(ov);
            return true;
        }
        return false;
    }

    // セーブデータのバージョンアップ処理などを行う
    public void convSaveData(int ov)
    {
        // Steps run in sequence, each moving ov up by one, so an old save passes every later step
        // in order; 30 is handled as 31.
        if( ov == 30 ) ov = 31;
        if( ov == 31 ){
            // Version 31 stored the gold fields raw; they are encoded here.
            recordData[REC_GOLD] = encoInt(recordData[REC_GOLD]);
            recordData[REC_KHAPPY] = encoInt(recordData[REC_KHAPPY]);
            ov = 32;
        }
        if( ov == 32 ){
            // Gold is reset to 1000 and the two other money fields to 0 when the upper 16 bits of
            // the decoded gold are at least 1526.
            if( ((decoInt(recordData[REC_GOLD]) >> 16) & 0xffff) >= 1526 ){
                recordData[REC_GOLD] = encoInt(1000);	// リセット
                recordData[REC_KHAPPY] = encoInt(0);	// リセット
                recordData[REC_KGOLD] = encoInt(0);	// リセット
            }
            ov = 33;
        }
        if( ov == 33 ){
            // Lifts the 3584 ints after index 512 out, clears them, puts the last 512 back at 512
            // and re-encodes the first 1536 into REC_GUZAI and the next 1536 into REC_GUZAIVOL.
            int[] nya = new int[3584];
                Array.Copy(recordData,512,nya,0,3584);
                Array.Clear(recordData,512,3584);
                Array.Copy(nya,3072,recordData,512,512);
                for(int i = 0; i < LIM_ISIG; i++ ){
                    recordData[REC_GUZAI+i] = encoInt(nya[i]);
                    recordData[REC_GUZAIVOL+i] = encoCS(nya[LIM_ISIG+i]);
                }
                ov = 34;
        }
        if( ov == 34 ){
            // Keeps 16 ints from 112, moves the 30 ints at 156 down to 112, puts the kept 16 at
            // 156, clears 224–255 and clears bit 0x2000 of recordData[6].
            int[] nya = new int[16];
            Array.Copy(recordData,112,nya,0,16);
            Array.Clear(recordData,112,40);
            Array.Copy(recordData,152+4,recordData,112,26+4);
            Array.Clear(recordData,156,30);
            Array.Copy(nya,0,recordData,156,16);
            Array.Clear(recordData,224,32);
            recordData[6] &= ~0x2000;
            ov = 35;
        }
        if( ov == 35 ){     // 図鑑の追加領域を初期化
            // Zukan records from 200 up were not stored before version 36 and are zeroed.
            int i = 200;
            for(;i < ZUKAN_VOLM; i++ ) {fillArray(zukanData[i],0);zukanData[i][0]=0;}
            ov = 36;
        }
    }

    public void saveRecord(bool sw)
    {
        // Serialises encoded into memory, stores it in PlayerPrefs with the REC_SVER value, forces
        // PlayerPrefs.Save only when sw is true, and rewrites the purchase file on every call.
        recordData[REC_TUTO] = tutoPhase;
        MemoryStream miru = new MemoryStream();
        BinaryWriter busy = new BinaryWriter(miru);
        saveStream(busy,true);
        busy.Flush();
        busy.Close();
        miru.Flush();
        byte[] getlow = miru.ToArray();
        miru.Close();
        recordPrefs(getlow,recordData[REC_SVER]);
        if( sw ) UnityEngine.PlayerPrefs.Save();
        saveKakin();
    }

    public void saveStream(BinaryWriter outB,bool ango)
    {
       int i,j;
          int deckey = 0;
          int spkey = 0;
          outB.Write(SAVED_VER_H);
          if( ango ){
                // Random first key, moved past 25700 so an encoded save can never carry the plain
                // marker; both keys are written and then combined exactly as loadStream does.
                deckey = makeRandomInt(0x7ffffffe);
              if( deckey >= 25700 ) deckey += 1;
              spkey = makeRandomInt(0x7fffffff);
              outB.Write(deckey);
              outB.Write(spkey);
              deckey = deckey ^ spkey;
              spkey += 597055511;
            }
            else{
                outB.Write(25700);
                outB.Write(0);
            }
        // Two reserved ints, read and skipped by loadStream.
        outB.Write(0);
        outB.Write(0);  // 保存予定箇所
        for(i = 0;i < timeBox.Length; i++) outB.Write(timeBox[i]);
          if( ango ){
               // Encoding chain: key ^= value is written, then key ^= spkey and spkey grows by the
               // fixed step.
               for(i = 0;i < SEB.Length; i++){deckey ^= SEB[i];outB.Write(deckey);deckey ^= spkey;spkey += 1477911446;}
               for(i = 0;i < recordData.Length; i++){deckey ^= recordData[i];outB.Write(deckey);deckey ^= spkey;spkey += 1477911446;}
               // Writes the full current recordData and ZUKAN_VOLM records, so the shorter counts
               // in loadStream apply only to older versions.
               for(i = 0;i < ZUKAN_VOLM; i++){
                for(j = 0;j < SIZEOF_ZUKAD; j++){deckey ^= zukanData[i][j];outB.Write(deckey);deckey ^= spkey;spkey += 1477911446;}
            }
        }
        else{
               for(i = 0;i < SEB.Length; i++) outB.Write(SEB[i]);
               for(i = 0;i < recordData.Length; i++) outB.Write(recordData[i]);
               for(i = 0;i < ZUKAN_VOLM; i++) for(j = 0;j < SIZEOF_ZUKAD; j++) outB.Write(zukanData[i][j]);
        }
          for(i = 0;i < 6; i++){
               for(j = 0;j < 16; j++){
                  outB.Write(recordBake[i][j]);
              }
              for(j = 0;j < 16; j++){
                  outB.Write(takoHeat[i][j]);
              }
              for(j = 0;j < 4; j++){
                  outB.Write(takoAngle[i*4+j]);
              }
          }
        Player.saveSiage(outB);
    }

        // セーブデータの設定を反映
        public void syncSaveData()
        {
        setSoundVolume(3);

        // Ads are muted when the BGM volume setting is 0.
        Zensatra.Ad.AdManager.instance.isMute = ( SEB[SEB_SOUND_VOLM] == 0 );
        }

    // データセーブの道具。配列の出し入れ

    public void saveIntArray(int[] ar,BinaryWriter outB)
    {
        // No length is written, so the reader must pass an array of the same length.
        for(int i = 0, mx = ar.Length; i < mx; i++) outB.Write(ar[i]);
    }

    public void loadIntArray(int[] ar,BinaryReader inB)
    {
        for(int i = 0, mx = ar.Length; i < mx; i++) ar[i] = inB.ReadInt32();
    }

    public void killFinal()
    {
        // Deletes every save key from PlayerPrefs and flushes to disk.
        recordPrefs(null,0);
        UnityEngine.PlayerPrefs.Save();
    }

        // いまあるか？
        private bool checkSave()
        {
            // Chunk 0 exists whenever a save has been written.
            return UnityEngine.PlayerPrefs.HasKey("CoR0");
        }

        // セーブデータの書き込み
        private void recordPrefs(byte[] data,int sver)
        {
            // Stores data as 256-byte chunks, each a 512-char hex string under CoR plus the chunk
            // index in hex, with the byte total in CoR_Z and the version in CoR_V. Example: 1000
            // bytes give full chunks CoR0–CoR2 and CoR3 with 232 bytes (464 chars). Null data
            // deletes the keys instead.
            int all = data == null ? 0 : data.Length;
            int bv = all / 256;
            int ed = all & 255;
            int i;

            if( all == 0 ){
                all = UnityEngine.PlayerPrefs.GetInt("CoR_Z",0);
                bv = all / 256;
                ed = all & 255;
                if( all > 0 ){
                    // The chunk count comes from the stored total; with no total recorded, keys
                    // CoR0 to CoR1ff are deleted.
                    bv = ed > 0 ? ++bv : bv;
                    for(i = 0; i < bv; i++ ) UnityEngine.PlayerPrefs.DeleteKey("CoR"+Convert.ToString(i,16));
                }
                else{
                    for(i = 0; i < 512; i++ ) UnityEngine.PlayerPrefs.DeleteKey("CoR"+Convert.ToString(i,16));
                }
                UnityEngine.PlayerPrefs.DeleteKey("CoR_V");
                UnityEngine.PlayerPrefs.DeleteKey("CoR_Z");
            }
            else{
                UnityEngine.PlayerPrefs.SetInt("CoR_V",sver);
                UnityEngine.PlayerPrefs.SetInt("CoR_Z",all);
                for(i = 0; i < bv; i++ ) {
                    UnityEngine.PlayerPrefs.SetString("CoR"+Convert.ToString(i,16),BitConverter.ToString(data,i*256,256).Replace("-",string.Empty));
                }
                if( ed > 0 ) UnityEngine.PlayerPrefs.SetString("CoR"+Convert.ToString(i,16),BitConverter.ToString(data,i*256,ed).Replace("-",string.Empty));
            }
        }

        // セーブデータの取得
        private byte[] replayPrefs()
        {
            // Rebuilds the bytes from the chunks, two hex chars per byte; with no stored total it
            // returns null.
            int all = UnityEngine.PlayerPrefs.GetInt("CoR_Z",0);
            int bv = all / 256;
            int ed = all & 255;
            int i,j;
            if( all == 0 ) return null;
            string fumi;
            byte[] yomi = new byte[all];
            for(i = 0; i < bv; i++ ) {
                fumi = UnityEngine.PlayerPrefs.GetString("CoR"+Convert.ToString(i,16));
                if( fumi == null ) return null;
                for(j = 0; j < 256; j++ ) yomi[i*256 + j] = (byte)Convert.ToInt32(fumi.Substring(j*2,2),16);
            }
            if( ed > 0 ){
                fumi = UnityEngine.PlayerPrefs.GetString("CoR"+Convert.ToString(i,16));
                if( fumi == null ) return null;
                for(j = 0; j < ed; j++ ) yomi[i*256 + j] = (byte)Convert.ToInt32(fumi.Substring(j*2,2),16);
            }
            return yomi;
        }

    // 各イニシャライズ

    public void initSettingSave()
    {
            // 全部共通
        fillArray(SEB,0);
        // Defaults for a new install: both volumes 6, several options on, and SEB entries 29–31
        // set to 1.
        SEB[SEB_SOUND_VOLM] = 6;  // BGM
        SEB[SEB_SE_VOLM] = 6;  // SE
        SEB[SEB_LIGHT] = 1;
        SEB[SEB_VIB] = 1;
        SEB[SEB_VOCAL] = 1;
        SEB[SEB_CHILD] = 1;
        SEB[SEB_FIRE] = 50;
        SEB[SEB_EXP1] = 1;
        SEB[29] = 1;
        SEB[30] = 1;
        SEB[31] = 1;
    }

    public void initScenarioSave()
    {
        // New game: start times, zeroed records, tutorial phase 1, 1000 gold, encoded zero items
        // and two entries preset at the start of the REC_GUZAI range; only zukan record 0 starts
        // open.
        timeBox[0] = System.DateTime.Now.Ticks;
        timeBox[2] = System.DateTime.Now.Ticks;

        // 共通記憶
        fillArray(recordData,0);
        recordData[REC_USERID] = userID = 0;	// ユーザーID
        recordData[REC_TUTO] = tutoPhase = 1;	// チュートリアルの進行度
        recordData[REC_BOOT_COUNT] = 1;
        userName = string.Empty;
        GameSub.storeName(userName,recordData,REC_NAME,USERNAME_AREA);

        recordData[REC_KHAPPY] = encoInt(0);
        recordData[REC_KGOLD] = encoInt(0);
        recordData[REC_GOLD] = encoInt(1000);
        recordData[8] = 3;
        fillArray(recordData,REC_GUZAI,LIM_ISIG,encoInt(0));
        fillArray(recordData,REC_GUZAIVOL,LIM_ISIG,encoCS(0));

        // たこやき
        recordData[32] = 20;
        recordData[33] = 2;
        recordData[34] = 1;
        recordData[35] = 2;

        // 家具設置予約済み
        recordData[REC_GUZAI] = encoInt(256);
        recordData[REC_GUZAIVOL] = encoCS(-1);
        recordData[REC_GUZAI+1] = encoInt(512);
        recordData[REC_GUZAIVOL+1] = encoCS(-1);

            // たこやき
            for(int i = 0; i < 6; i++ ) recordBake[i][0] = 0;

            // 図鑑を消す
        for(int i = 0; i < ZUKAN_VOLM;i++) fillArray(zukanData[i],0);
        for(int i = 0; i < ZUKAN_VOLM;i++ ) zukanData[i][ZUKAD_ENABLE] = i == 0 ? ZENA_OPEN : ZENA_OFF;
        Character.checkKaguUse();

            // 設定値を整えておく
        CUB[4] = 0;
        CUB[6] = 0;
        CUB[11] = 0;
    }

        // 課金データ読み込み
        public void startKakinData()
        {
            int i,j,sp;

            bool enable = false;

            // File layout: int 102, all sitBuffer ints, an int16 byte count, then the receipt in
            // UTF-16. A file of 126 bytes or less, or with another first int, is ignored and the
            // buffer is cleared.
            if( File.Exists(basePath + "/takin.dat") ){
                FileStream mori = new FileStream(basePath + "/takin.dat", FileMode.Open, FileAccess.Read);
                BinaryReader busy = new BinaryReader(mori);
                sp = (int)busy.BaseStream.Length;
                if( sp > 126 && busy.ReadInt32() == 102 ){
                    for(i = 0; i < sitBuffer.Length; i++ ) sitBuffer[i] = busy.ReadInt32();
                    j = busy.ReadInt16();
                    byte[] dat = busy.ReadBytes(j);
                    iabReceipt = Encoding.Unicode.GetString(dat,0,j);
                    busy.Close();
                    enable = true;
                    sibVolm = 0;
                    // Records are 10 ints with the phase first; the count stops at the first
                    // record with phase 0. Example: phases 20, 30, 0 give sibVolm 2.
                    while( sibVolm < sitBuffer.Length / 10 ){
                        if( sitBuffer[sibVolm*10] == 0 ) break;
                        sibVolm++;
                    }
                }
                else{
                    busy.Close();
                }
            }

            if( !enable ) initKakinData();
        }

        // 課金データ初期化
        public void initKakinData()
        {
            fillArray(sitBuffer,0);
            sibVolm = 0;
        }

        // 課金情報のクリア
        private void initKakinFix()
        {
            buyLife = 0;	// 課金総額
            buyBusy[0] = buyBusy[1] = 0;
        }

        public void saveKakin()
        {
            int i;
            // Written in the format startKakinData reads; a missing receipt is stored as a fixed
            // placeholder string.
            FileStream mori = new FileStream(basePath + "/takin.dat", FileMode.Create, FileAccess.Write);
            BinaryWriter busy = new BinaryWriter(mori);
            busy.Write(102);
            for(i = 0; i < sitBuffer.Length; i++ ) busy.Write(sitBuffer[i]);
            byte[] dat = Encoding.Unicode.GetBytes(iabReceipt == null ? "recdummy" : iabReceipt);
            busy.Write((Int16)dat.Length);
            busy.Write(dat);
            busy.Flush();
            busy.Close();
        }

        // 購入アイテムの予約
        public void addSib(int iid,int tid)
        {
            // Record layout: int 0 phase, int 2 item id, int 4 second id; new records start in
            // phase 20.
            sitBuffer[sibVolm*10]   = 20;
            sitBuffer[sibVolm*10+2] = iid;
            sitBuffer[sibVolm*10+4] = tid;
            sibVolm++;
        }

        // ポジションを探す
        public int checkSibPhase(int iid,int pha)
        {
            // Returns the first record with that item and phase, or −1.
            for(int i = 0; i < sibVolm; i++ ){
                if( sitBuffer[i*10+2] == iid && sitBuffer[i*10] == pha ) return i;
            }
            return -1;
        }

        public void setSibPhase(int pt,int pha)
        {
            sitBuffer[pt*10] = pha;
        }

        public int checkSibPhase(int pha)
        {
            for(int i = 0; i < sibVolm; i++ ){
                if( sitBuffer[i*10] == pha ) return i;
            }
            return -1;
        }

        public void delSib(int pt)
        {
                // A negative position is ignored, so a −1 from checkSibPhase can be passed in
                // directly.
                if( pt < 0) return;

                // Later records move down one place and the freed last record is zeroed.
                if( sibVolm > 1 && pt < sibVolm - 1 ){
                        Array.Copy(sitBuffer,(pt+1) * 10,sitBuffer,pt * 10,(sibVolm - 1) * 10);
                }
                sibVolm--;
                Array.Clear(sitBuffer,sibVolm * 10,10);
        }

    public int getPosIID(int iid)
    {
        return shlist_ID.IndexOf(iid);   //-1で見つからず
    }

    public int getGoldIID(int iid)
    {
        // Price from the shlist_Gold entry at the item's position in shlist_ID.
        int pt = shlist_ID.IndexOf(iid);

        if( pt >= 0 ){
            return shlist_Gold[pt];
        }
        return 0;   // 課金で購入できない
    }

    // 理由を問わずに課金アイテムを回収する
    public bool transSit()
    {
        int i;
        bool br = false;
        for(i = 0; i < sibVolm; i++ ){
            // Grants every phase-30 record whose item has room and removes it; i-- revisits the
            // same index because removal shifts the next record into it.
            if( sitBuffer[i*10] == 30 && GameMain.checkHaveSpace(sitBuffer[i*10+2]) > 0 ){
                transSit(i);
                i--;
                br = true;
            }
        }
        return br;
    }

    public void transSit(int pt)
    {
        // The item id is read before delSib shifts the records.
        int num = sitBuffer[pt*10+2];
        delSib(pt);
            GameMain.getItem(num,1);
    }

// 広告管理

    public void bannerInit()
    {
        // Index 0 uses the default ad manager instance and index 1 a second named instance; slot 0
        // is switched on after one tick and slot 1 stays off.
        AdConfig.Init("korotan",PluginUtility.BundleVersion);
        banaActive[0] = banaActive[1] = false;
        adCurrent[0] = AdManager.instance;
        adCurrent[1] = AdManager.GetInstance("zensatra");
        adCurrent[0].GetAdNetwork();
        adCurrent[1].GetAdNetwork();
        bannerOn(0,1);
        bannerOff(1);
    }

    public void bannerOff(int num)
    {
        // Only a banner that is on is scheduled for removal, one tick later.
        if( banaFlag[num]){
            banaFlag[num] = false;
            banaWait[num] = 1;
        }
    }

    public void bannerOn(int num,int wa)
    {
        banaFlag[num] = true;
        // wa is the delay in ticks, with 0 treated as 1.
        banaWait[num] = wa == 0 ? 1 : wa;
    }

    public void bannerRef(int num)
    {
        adCurrent[num].Reload();
    }

        public void banOn()
        {
            // Skipped when via reports its own banner area; the top banner then appears after 180
            // ticks.
            if( !via.bannerArea ) bannerOn(0,180);
        }

        public void banOff()
        {
            if( !via.bannerArea ) bannerOff(0);
        }

    private void turnBanner()
    {
        for(int i = 0; i < 2; i++ ){
            if( banaWait[i] == 0 ) continue;
            // When a slot's countdown reaches 0 it waits, re-arming for the next tick, until its
            // manager has a network, then creates the banner at the top for slot 0 or the bottom
            // for slot 1, or destroys it.
            if( --banaWait[i] == 0 ){
                if( !banaActive[i] ){
                    if( (adCurrent[i].adNetworkCurrent == null) ){
                        banaWait[i] = 1;
                        continue;
                    }
                    else{
                        banaActive[i] = true;
                    }
                }
                if( banaFlag[i] ){
                    adCurrent[i].CreateBanner(i == 0 ? AdPlugin.Position.Top : AdPlugin.Position.Bottom);
                }
                else{
                    adCurrent[i].DestroyBanner();
                }
            }
        }
    }

    public void startMovie()
    {
        // con_movieResult is 0 while waiting and is then set by the callbacks: 1 success, 2
        // failure.
        con_movieResult = 0;
        AdManager.instance.ShowMovie(movieResult);
    }

    public void readyInste()
    {
        con_movieResult = 0;
        AdManager.instance.ReadyInterstitial(movieResult);
    }

    public void startInste()
    {
        con_movieResult = 0;
        AdManager.instance.ShowInterstitial(insteResult);
    }

    private void insteResult()
    {
        // An interstitial reports completion only, so its callback sets 1.
        con_movieResult = 1;
    }

    private void movieResult(bool result)
    {
        if(result){
            con_movieResult = 1;
        }
        else{
            con_movieResult = 2;
        }
    }

// サウンド

    private void initSoundSystem()
    {
        BGM_Now = -1;
        BGM_Next = -1;
        BGM_Req = -1;
        BGM_Phase = 0;
        BGM_Data = -1;
        BGM_Playing = false;
        delayBGM = -1;

        fillArray(BGM_Buffer,-1);

        fillArray(SE_Now,-1);
        fillArray(SE_Req,-1);
        fillArray(SE_Phase,0);
        fillArray(SE_Data,-1);
        Array.Clear(SE_Loop,0,SE_Loop.Length);
        Array.Clear(SE_Playing,0,SE_Playing.Length);

        jglMode=0;
        foDown=0;

        resetSound();
    }

    public void addCompBGM()
    {
        // An earlier BGM source is destroyed before the new one is added.
        if( osas != null ){
            Destroy(gameObject.GetComponent<AudioSource>());
            osas = null;
        }
        osas = gameObject.AddComponent<AudioSource>();
    }

    private void turnSound()
    {
        // soundLock skips sound processing for exactly one tick.
        if( soundLock ){
            soundLock = false;
            return;
        }

        // ディレイBGM制御
        if( delayBGM >= 0 ){
            // A delayed BGM starts once delayCount runs out.
            if( --delayCount <= 0 ){
                playBGM(delayBGM,delayLoop);
                delayBGM = -1;
            }
        }

        // BGM制御
        if( !osas.isPlaying ){           // BGMが再生中ではない
            // BGM phases: 0 idle, 1 just started, 2 playing, 3 stop with an optional request in
            // BGM_Req. Phase 1 becomes 2 one tick after the source reports playing, so a silent
            // source in phase 2 means the clip ended.
            if( BGM_Phase == 3 ){  // 停止中
                if( BGM_Req >= 0 ){   // 演奏要求あり
                    if( BGM_Volm > 0 && SEB[SEB_SOUND_VOLM] > 0 ){// サウンドボリュームが生きている
                        // A requested track uses BGM_Loop only when it is also BGM_Next and
                        // otherwise plays once; with volume 0 nothing starts.
                        setDataBGM(BGM_Req,BGM_Req == BGM_Next ? BGM_Loop : 1);
                        BGM_Phase = 1;
                    }
                    else{
                        BGM_Phase = 0;
                        BGM_Playing = false;
                    }
                    // With a play-once setting BGM_Next is cleared, so when the clip ends phase 2
                    // stops instead of starting it again.
                    if( BGM_Loop != 0 ) BGM_Next = -1;
                    BGM_Req = -1;
                }
                else{
                    BGM_Phase = 0;
                    BGM_Playing = false;
                }
            }
            else if( BGM_Phase == 2 ){     // 再演奏必要なはず
                if( BGM_Next >= 0 ){       // 必要なBGMがある
                    BGM_Now = BGM_Next;
                    if( BGM_Volm > 0 && SEB[SEB_SOUND_VOLM] > 0 ){    //ボリューム0ではない
                        setDataBGM(BGM_Next,BGM_Loop);
                        BGM_Phase = 1;
                    }
                    else{
                        BGM_Phase = 0;
                        BGM_Playing = false;
                    }
                    if( BGM_Loop != 0 ) BGM_Next = -1;
                }
                else{
                    BGM_Now = -1;
                    BGM_Phase = 0;
                    BGM_Playing = false;
                }
            }
        }
        else if( BGM_Phase == 1 ){
            BGM_Phase = 2;
        }

        // SE制御
        for(int i = 0; i < SE_TRACK_VOLM; i++ ){
            // Each SE track runs the same phases as BGM on its own emitter, with SE_Volm[i] naming
            // the SEB volume setting checked.
            if( !seo[i].GetComponent<AudioSource>().isPlaying ){           // SEが再生中ではない
                if( SE_Phase[i] == 3 ){     // 停止中で次がある
                    if( SE_Req[i] >= 0 ){       // 需要がある
                        if( SEB[SE_Volm[i]] > 0 ){    //ボリューム0ではない
                            setDataSE(SE_Req[i],i,SE_Loop[i]);
                            SE_Phase[i] = 1;
                        }
                        else{
                            SE_Phase[i] = 0;
                            SE_Playing[i] = false;
                        }
                        // Non-looping sounds clear SE_Now so they play once.
                        if( !SE_Loop[i] ) SE_Now[i] = -1;
                        SE_PriNow[i] = SE_Pri[i];
                        SE_Req[i] = -1;
                    }
                    else{
                        SE_Phase[i] = 0;
                        SE_Playing[i] = false;
                    }
                }
                else if( SE_Phase[i] == 2 ){    // 再演奏の必要あり
                    if( SE_Now[i] >= 0 ){       // 必要なSEがある
                        if( SEB[SE_Volm[i]] > 0 ){    //ボリューム0ではない
                            setDataSE(SE_Now[i],i,SE_Loop[i]);
                            SE_Phase[i] = 1;
                        }
                        else{
                            SE_Phase[i] = 0;
                            SE_Playing[i] = false;
                        }
                        if( !SE_Loop[i] ) SE_Now[i] = -1;
                    }
                    else{
                        SE_Phase[i] = 0;
                        SE_Playing[i] = false;
                    }
                }
            }
            else if( SE_Phase[i] == 1 ){
                SE_Phase[i] = 2;
            }
        }

        // Jingle ducking: while jglMode is negative BGM is silent; once channel jglCH no longer
        // holds jglNum, jglMode becomes 60 and counts down, silent above 40 and fading in over the
        // last 40 ticks. Example: jglMode 20 gives half volume.
        if( jglMode != 0 ){
            if( jglMode < 0 ){
                if( SE_Now[jglCH] != jglNum && SE_Req[jglCH] != jglNum)jglMode = 60;
            }
            else{
                jglMode--;
                setBGMVolume();
            }
        }
        else if( foDown < 0 ){
            // Otherwise foDown steps foVolm each tick, clamped to 0..1 and stopped at either end.
            foVolm += foDown;
            if( foVolm <= 0 ){foDown = 0;foVolm = 0;}
            setBGMVolume(foVolm);
        }
        else if( foDown > 0 ){
            foVolm += foDown;
            if( foVolm >= 1.0f ){foDown = 0;foVolm = 1.0f;}
            setBGMVolume(foVolm);
        }
    }

    private void setDataSE(int num,int tr,bool sw)
    {
        seo[tr].GetComponent<AudioSource>().volume=SEB[SEB_SE_VOLM];
        // The low 8 bits of num index soundData.
        seo[tr].GetComponent<AudioSource>().clip = soundData[num & 0xff];
        seo[tr].GetComponent<AudioSource>().loop = sw;
        seo[tr].GetComponent<AudioSource>().Play();
        SE_Data[tr] = num;
    }

    private void setDataBGM(int num,int loop)
    {
        setBGMVolume();

        // SF_BUFFER plays a table clip through slot BGM_1, loading it only when that slot does not
        // already hold it.
        if( (num & SF_BUFFER) != 0 ){
            if( BGM_Buffer[0] != (num & 0xff) ){
                cutSound(BGM_1);
                loadSound(BGM_1,(num & 0xff));
            }
            osas.clip = soundData[BGM_1];
        }
        else{
            osas.clip = soundData[num];
        }
        // Loop value 0 means loop forever; any other value plays once.
        osas.loop = loop == 0;
        osas.Play();
        BGM_Data = num;
    }

    public void setBGMVolume()
    {
        // Volume is the BGM setting, silenced during a jingle and scaled as jglMode counts down.
        if( jglMode == 0 ){
            osas.volume = SEB[SEB_SOUND_VOLM];
        }
        else if( jglMode < 0 ){
            osas.volume = 0;
        }
        else{
            osas.volume = (jglMode >= 40 ? 0 : (40-jglMode)/40f) * SEB[SEB_SOUND_VOLM];
        }
    }

    public void setBGMVolume(float vo)
    {
        // vo is the fade factor applied to the BGM setting.
        osas.volume = vo * SEB[SEB_SOUND_VOLM];
    }
}
