/*
 * Holds the game's shared state in static fields and named integer codes, and supplies the helper
 * routines the scene handlers call through this one component. An actor table of AB_KOSU slots
 * runs each scene or effect as a numbered routine: makeAct links a slot into one of AB_KANRI
 * priority levels, moveAct sends the slot's number to the gameMain, chara, player or tutofix
 * handler for its group, and killAct and clearAct release the slot with its display objects.
 * Display objects are pooled from one prefab by tuneDroid and placed through coordinate
 * conversions chosen by geoMode. Soft keys, sliding text, fades, a 64-entry load queue, four
 * sound-effect channels and one BGM source keep their state in these static arrays, so every
 * caller reads and changes the same values.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class GameContext : MonoBehaviour {

	/// <summary>
	/// Static rather than const, so TESTSW and NETTEST below read its value once, when the class's
	/// static fields are first initialised; changing it later at run time does not update them.
	/// </summary>
	public static bool IS_RELEASE = true;
	/// <summary>
	/// C# runs static field initializers in text order, so IS_RELEASE has to stay declared above
	/// this line; declared below, it would still hold its default false here and TESTSW would come
	/// out true.
	/// </summary>
	public static bool TESTSW = (!IS_RELEASE);

	public static bool NETTEST = (!IS_RELEASE);
	/// <summary>
	/// An instance field, so the choice between the two addresses is made each time a GameContext
	/// is constructed, from NETTEST as it stands at that moment.
	/// </summary>
	public string resurl = (NETTEST) ?
		"https://dev.assets.example/AssetBundles/Android/U5.6" :
		"https://res.assets.example/AssetBundles/Android/U5.6";

	public const bool SPLASH_SKIP = false;
	public const bool IKU_PARF	= false;
	public const bool OPDEMO		= false;

	public const bool SVERR_OFF	= false;

	public const bool MGOLD_FREE	= false;

	public static bool ABAT_QUICK	= false;
	public static bool ABAT_SHORT	= false;

	public static int OVER_ID	= 0;
	public static bool SOUND_ACTIVE	= true;

	public const int PROG_VER_H			= 178;

	public const int SAVED_VER_H		= 36;
	public const int SAVED_VER_H_SUB	= 30;
	public const int SAVER_Y200			= 35;
	public const int SAVED_VER_KAKIN		= 102;
	public const int SAVED_VER_BAT		= 3;
	public const int SAVED_VER_BAT_SUB	= 3;
	public const int OSEWA_DATE			= 10;

	public const int CORONAME_AREA		= 12;
	public const int USERNAME_AREA		= 16;

	public const int ZUKAN_TOKUSEN		= 50;
	public const int ZUKAN_GENTEI		= 170;
	public const int ZUKAN_NAZO			= 40;

	public const int ZUKAN_CUT			= 40;

	public const int FIRST_SOUKO		= 20;
	public const int ADD_SOUKO			= 8;
	public const int SOUKO_MAX			= 228;

	public const int MOTI_IOS			= 26;

	public const int GUZVOL				= 4;
	public const int KCAT_VOLM			= 6;
	public const int ICAT_TOTAL			= 0;
	public const int ITEM_TOTAL			= 0;

	public const int ITEM_HAPOI			= 3;
	public const int ITEM_SOUKO			= 5;
	public const int ITEM_RESTORE		= 6;
	/// <summary>
	/// Refers to ITEM_GOLD_OFFSET on the next line; a constant may name one declared later, so both
	/// are 16.
	/// </summary>
	public const int ITEM_GOLD			= ITEM_GOLD_OFFSET;
	public const int ITEM_GOLD_OFFSET	= 16;

	public const int ICAT_GU			= 1;
	/// <summary>
	/// Item codes keep the category number in the bits above the low byte: each category base here
	/// is its ICAT value times 256, so GU_BASE 256 is ICAT_GU 1 times 256, and a code shifted right
	/// by 8 gives its category.
	/// </summary>
	public const int GU_BASE			= 256;
	public const int GU_TAKO			= GU_BASE;
	public const int GU_TAKOR			= GU_BASE+24;
	public const int GU_TAKORE			= GU_BASE+27;
	/// <summary>
	/// The GUS values are the GU codes with GU_BASE taken off, e.g. GU_TAKOR 280 minus 256 gives
	/// GUS_TAKOR 24.
	/// </summary>
	public const int GUS_TAKO			= 0;
	public const int GUS_TAKOR			= 24;
	public const int GUS_TAKORE			= 27;

	public const int ICAT_TOP			= 2;
	public const int TOP_BASE			= 512;
	/// <summary>
	/// Worked example of the layout: 512 + 13 = 525, and 525 &gt;&gt; 8 = 2, which is ICAT_TOP.
	/// </summary>
	public const int ITEM_AONORI		= TOP_BASE+13;
	public const int TOP_RAYER			= 7;

	public const int ICAT_ZAKKA			= 3;
	public const int ZAKKA_BASE			= 768;
	/// <summary>
	/// ITEM_TICKET is index 0 of the ICAT_ZAKKA block (768 = 3 * 256); the next five codes count up
	/// from it.
	/// </summary>
	public const int ITEM_TICKET		= ZAKKA_BASE;
	public const int ITEM_TICKET_M		= ZAKKA_BASE+1;
	public const int ITEM_OSEWA			= ZAKKA_BASE+2;
	public const int ITEM_SODATI		= ZAKKA_BASE+3;
	public const int ITEM_HAPPY			= ZAKKA_BASE+4;
	public const int ITEM_KANSEI		= ZAKKA_BASE+5;

	public const int ICAT_KAGU			= 5;
	public const int KAGU_BASE			= 1280;
	/// <summary>
	/// 2559 is 10 * 256 - 1, so the KAGU range runs from 1280 up to the code just below ITEM_COSTU
	/// and spans category numbers 5 to 9.
	/// </summary>
	public const int KAGU_END			= 2559;

	public const int ICAT_COSTU			= 10;
	/// <summary>
	/// 2560 = 10 * 256, matching ICAT_COSTU; the RECIPE, KAKERA, KZANGAI and TAKARA bases below
	/// follow the same rule, e.g. 5632 = 22 * 256 for ICAT_TAKARA.
	/// </summary>
	public const int ITEM_COSTU			= 2560;

	public const int ICAT_RECIPE		= 11;
	public const int ITEM_RECIPE		= 2816;

	public const int ICAT_KAKERA		= 16;
	public const int ITEM_KAKERA		= 4096;

	public const int ICAT_KZANGAI		= 21;
	public const int ITEM_KZANGAI		= 5376;

	public const int ICAT_TAKARA		= 22;
	public const int ITEM_TAKARA		= 5632;

	public const int TAKARA_KAKERA		= 50;

	public const int FIRST_GOLDV		= 1000;
	public const int OKOZUKAI_GOLDV		= 300;
	public const int TANESEL_GOLDV		= 150;
	public const int TANEBUY_GOLDV		= 25;
	public const int REVIEW_GOLDV		= 1000;
	public const int TUBUYAKI_GOLDV		= 300;
	public const int KOSEWA_GOLDV		= 3;
	public const int ABAT_RESULT_BOSS	= 2000;

	public const int TANE_COUNT			= 50;
	public const int TANE_TIME			= 30;	// タネづくりの制限時間（秒）
	public const int KOMUGI_LIMIT		= 30;
	
	public const int CHARA_DET_CEN_X	= 220;
	public const int CHARA_DET_CEN_Y	= 400;
	public const int IKAGU_BASE_X		= 15;
	public const int IKAGU_BASE_Y		= 152;

	public const int O_GRADE4			= 4;

	public const int COROONI			= 8;
	public const int COROHIME			= 24;
	public const int COROMAO			= 39;

	public const int GTAKO_MIS1			= 25;
	public const int GTAKO_MIS2			= 35;

	/// <summary>
	/// Callback signatures stored per bar in barOver and changeHold below; the bodies come from
	/// whatever code fills those arrays.
	/// </summary>
	public delegate void barOverF(int page, int mode, int ofs, int ofd);
	public delegate bool changeHoldF(int page, int old, int num, bool sw);

	/// <summary>
	/// Every array in this group has four entries, so a bar number from 0 to 3 addresses the same
	/// bar's callbacks, limits, offsets, touch state and flags across all of them.
	/// </summary>
	public static GameContext.barOverF[] barOver		= new GameContext.barOverF[4];
	public static GameContext.changeHoldF[] changeHold	= new GameContext.changeHoldF[4];
	/// <summary>
	/// Jagged arrays: the inner arrays start null and must be assigned before a bar at that index
	/// is read.
	/// </summary>
	public static int[][] barArray			= new int[4][];
	public static int[][] barVArray			= new int[4][];
	public static int[][] barManag			= new int[4][];
	public static int[] barMax			= new int[4];
	public static int[] barDMax			= new int[4];
	public static int[] barPlus			= new int[4];
	public static int[] barVPlus		= new int[4];
	public static int[] barOfs			= new int[4];
	public static int[] barOfd			= new int[4];
	public static int[] barHold			= new int[4];
	public static int[] barPhase		= new int[4];
	public static int[] barTime			= new int[4];
	public static int[] barTouch		= new int[4];
	public static int[] barCub			= new int[4];
	public static int[] barDet			= new int[4];
	public static int[] barSsw			= new int[4];
	public static int[] barAct			= new int[4];
	public static float[] barMega		= new float[4];
	public static float[] oldMega		= new float[4];
	public static float[] memoMegaX		= new float[4];
	public static float[] memoMegaY		= new float[4];
	public static float[] barDev		= new float[4];
	public static float[] barKlo		= new float[4];
	public static float[] barKhi		= new float[4];
	public static float[] barOvm		= new float[4];
	public static bool[] barCancel		= new bool[4];

	/// <summary>
	/// The logical screen is 640 by 960; the _H halves are what transGamePos, transUnityPos and the
	/// GEOMODE_2 branches add or subtract to move between a top-left origin and a centred one.
	/// </summary>
	public const float GAMESC_SIZEX = 640f;
	public const float GAMESC_SIZEY = 960f;
	public const float GAMESC_SIZEX_H = 320f;
	public const float GAMESC_SIZEY_H = 480f;
	public const float SAPSC_SIZEX = 640f;
	public const float SAPSC_SIZEY = 1412f;
	public const float CAM_SIZE = 480f;

	/// <summary>
	/// Wipe sizes match the 1412-tall SAPSC area rather than the 960-tall game screen; WIPE_SIZEY_H
	/// is 1412 / 2 = 706.
	/// </summary>
	public const float WIPE_SIZEX	= 640f;
	public const float WIPE_SIZEY	= 1412f;
	public const float WIPE_SIZEX_H	= 320f;
	public const float WIPE_SIZEY_H	= 706f;

	public const float CLICAM_X	= 3000f;

	public const int UI_LAYER			= 10;

	/// <summary>
	/// Colours are packed 0xRRGGBB for makeColor, which splits them into bytes: DIMO_COLOR 0x603000
	/// gives red 96, green 48, blue 0.
	/// </summary>
	public const int DIMO_COLOR			= 0x603000;
	public const int DIMO_WHITE			= 0xFFFFFF;
	public const int DIMO_RED			= 0xE00000;
	public const int DIMO_GREEN			= 0x006000;
	public const int TOCOL_SHADOW		= 0;
	/// <summary>
	/// Alpha values on the 0 to 255 scale: 128 + 24 = 152 and 32 + 48 = 80.
	/// </summary>
	public const int TOCOL_ALPHA		= (128+24);
	public const int TOCOL_ALPHA2		= (32+48);
	public const int DBUT_COLOR_N		= 0xFFFFFF;
	public const int DBUT_COLOR_P		= 0xC06000;

	/// <summary>
	/// One GameObject per sound-effect channel; resetSE, removeSE, setSoundVolume and playSELow
	/// fetch each channel's AudioSource from it by channel number 0 to SE_TRACK_VOLM - 1.
	/// </summary>
	public static UnityEngine.GameObject[] seo	= new UnityEngine.GameObject[SE_TRACK_VOLM];
	/// <summary>
	/// wob[0] is the object setFade and checkFade hide when a fade-in is ended.
	/// </summary>
	public static UnityEngine.GameObject[] wob	= new UnityEngine.GameObject[2];

	/// <summary>
	/// Indexed by the MAB constants; MATERIAL_MAX is 33, so MAB_TOP_GOLD at 32 is the last valid
	/// slot, and mirbox and matype have the same length.
	/// </summary>
	public static UnityEngine.Material[] matbox	= new UnityEngine.Material[MATERIAL_MAX];
	public static int[] mirbox					= new int[MATERIAL_MAX];
	public static int[] matype					= new int[MATERIAL_MAX];
	public static UnityEngine.Color[] focol		= new UnityEngine.Color[20];
	public static float[] fbpos					= new float[20];
	public static int[] fbret					= new int[10];

	/// <summary>
	/// Running total for safeMemory, which unloads unused assets once it reaches 8000 and sets it
	/// back to 0, as cutGameMaterial also does.
	/// </summary>
	public static int unuseCount = 0;

	public static UnityEngine.TouchScreenKeyboard keyboard;
	public static string intext;
	public static int svsWait = 0;

	public const int BCHR_SEN		= 0;
	public const int BCHR_YAE		= 1;
	public const int BCHR_NYO		= 2;
	public const int BCHR_GAK		= 3;
	public const int BCHR_BOY		= 4;
	public const int BCHR_HAT		= 6;
	public const int BCHR_KOG		= 7;
	public const int BCHR_BLA		= 8;
	public const int BCHR_ABAD		= 12;

	public const int PRIM_BUY		= 0;
	public const int PRIM_BUYDIS	= 1;
	public const int PRIM_YEN		= 2;
	public const int PRIM_SEL		= 3;
	public const int PRIM_POW		= 4;
	public const int PRIM_POWBOU	= 5;
	public const int PRIM_POW100	= 6;

	public const int UG_SHOP		= 10;
	public const int UG_OSHOP		= 11;
	public const int UG_MATOME		= 12;
	public const int UG_GACHA		= 20;
	public const int UG_YGACHA		= 21;
	public const int UG_LOSE		= 30;
	public const int UG_OSEWA		= 31;
	public const int UG_REF			= 32;
	public const int UG_BUY			= 40;

	public const int REM_CORO1		= 0;
	public const int REM_CORO2		= 1;
	public const int REM_CORO3		= 2;
	public const int REM_OCOVER		= 3;
	public const int REM_TFONT		= 4;
	public const int REM_GUZAI		= 5;
	public const int REM_ITICON		= 6;
	public const int REM_KAGE		= 7;
	public const int REM_SENSEI		= 8;
	public const int REM_TENIN		= 9;
	public const int REM_DROP_KATU	= 10;
	public const int REM_DROP_NEGI	= 11;
	public const int REM_DROP_AO	= 12;
	public const int REM_DROP_CHEE	= 13;
	public const int REM_DROP_GOLD	= 14;
	public const int REM_TOP_AO		= 15;
	public const int REM_TOP_KATU	= 16;
	public const int REM_TOP_NEGI	= 17;
	public const int REM_TOP_CHEE	= 18;
	public const int REM_TOP_GOLD	= 19;
	public const int REM_YCOMMON	= 20;
	public const int REM_KITCH1		= 21;
	public const int REM_KITCH2		= 22;
	public const int REM_RECIPE1	= 23;
	public const int REM_RECIPE2	= 24;
	public const int REM_RECIPE3	= 25;
	public const int REM_RECIPE4	= 26;
	public const int REM_TEPA		= 27;
	public const int REM_COOK1		= 28;
	public const int REM_COOK2		= 29;
	public const int REM_COOK3		= 30;
	public const int REM_ROOM1		= 31;
	public const int REM_ROOM2		= 32;
	public const int REM_ROOM3		= 33;
	public const int REM_SHOP1		= 34;
	public const int REM_SHOP2		= 35;
	public const int REM_REFRI1		= 36;
	public const int REM_REFRI2		= 37;
	public const int REM_FRIEND1	= 38;
	public const int REM_FRIEND2	= 39;
	public const int REM_OPTION1	= 40;
	public const int REM_OPTION2	= 41;
	public const int REM_GACHA1		= 42;
	public const int REM_GACHA2		= 43;
	public const int REM_TANE1		= 44;
	public const int REM_TANE2		= 45;
	public const int REM_GSHOP1		= 46;
	public const int REM_GSHOP2		= 47;
	public const int REM_BATTLE		= 48;
	public const int REM_LOBBY1		= 49;
	public const int REM_LOBBY2		= 50;
	public const int REM_TITLE1		= 51;
	public const int REM_TITLE2		= 52;
	public const int REM_HACHI		= 53;
	public const int REM_SOU2		= 54;
	public const int REM_TANEMIZU	= 55;
	public const int REM_GMACHINE	= 56;

	public const int REM_ABAT_FACE	= 57;

	public const int REM_CORO1_2	= 58;
	public const int REM_CORO2_2	= 59;
	public const int REM_CORO3_2	= 60;
	public const int REM_LOBBY_BG01	= 61;

	public const int REM_YCOM2	= 69;

	public const int CUT_MATERIAL		= 0xFFF;

	/// <summary>
	/// Capacity of the load ring buffer fileBuffer; filoSet wraps its write index with &amp; 0x3F,
	/// which equals FILELOAD_MAX - 1 only while this stays 64.
	/// </summary>
	public const int FILELOAD_MAX		= 64;
	/// <summary>
	/// These tags differ only in the top hex digit, 0x1 to 0x6 followed by seven zeros.
	/// </summary>
	public const int LOAD_IMAGE			= 0x10000000;
	public const int LOAD_TABLE			= 0x20000000;
	public const int BASE_SOUND			= 0x30000000;
	public const int LOAD_SOUND			= 0x40000000;
	public const int ERASE_SOUND		= 0x50000000;
	public const int ADD_SOUND			= 0x60000000;

	public const int OVS_TRNS			= 0x100000;
	public const int OVS_TRDF			= 0x200000;
	public const int OVS_SPMASK			= 0x300000;
	public const int OVS_DFMASK			= 0x400000;
	public const int OVS_ANIME			= 0x500000;
	public const int OVS_MULTI			= 0x600000;

	/// <summary>
	/// Slot numbers into matbox. Several names share a value, such as MAB_KITCH through MAB_BATTLE
	/// all at 18, so only one of those materials can occupy that slot at a time.
	/// </summary>
	public const int MAB_BASE			= 0;
	public const int MAB_MONO			= 0;
	public const int MAB_YCOM2			= 1;
	public const int MAB_ADDCOMO		= 2;
	public const int MAB_UMEPA			= 3;
	public const int MAB_TFONT			= 4;
	public const int MAB_YCOMMON		= 5;
	public const int MAB_SENSEI			= 6;
	public const int MAB_TENIN			= 7;
	public const int MAB_GUZAI			= 8;
	public const int MAB_CORO			= 10;
	public const int MAB_CORO_T			= 16;
	public const int MAB_KITCH			= 18;
	public const int MAB_COOK			= 18;
	public const int MAB_GACHA			= 18;
	public const int MAB_TANE			= 18;
	public const int MAB_SHOP			= 18;
	public const int MAB_ROOM			= 18;
	public const int MAB_OPTION			= 18;
	public const int MAB_FRIEND			= 18;
	public const int MAB_BATTLE			= 18;
	public const int MAB_TEPA			= 20;
	public const int MAB_ABAT_FACE		= 20;
	public const int MAB_ABAT_BACK		= 21;
	/// <summary>
	/// MAB_KAGE and MAB_SOU2 are both 22, MAB_ABAT_BACK, MAB_ZUKAN and MAB_BG all 21, and MAB_TEPA
	/// and MAB_ABAT_FACE both 20.
	/// </summary>
	public const int MAB_KAGE			= 22;
	public const int MAB_ZUKAN			= 21;
	public const int MAB_BG				= 21;
	public const int MAB_SOU2			= 22;
	public const int MAB_DROP_KATU		= 23;
	public const int MAB_DROP_NEGI		= 24;
	public const int MAB_DROP_AO		= 25;
	public const int MAB_DROP_CHEE		= 26;
	public const int MAB_DROP_GOLD		= 27;
	public const int MAB_TOP_AO			= 28;
	public const int MAB_TOP_KATU		= 29;
	public const int MAB_TOP_NEGI		= 30;
	public const int MAB_TOP_CHEE		= 31;
	public const int MAB_TOP_GOLD		= 32;
	/// <summary>
	/// cutGameMaterial releases slots from this index (7) up to MATERIAL_MAX - 1, so slots 0 to 6
	/// survive it; 7 is also MAB_TENIN's slot and is released with the rest.
	/// </summary>
	public const int MAB_GAME			= 7;
	public const int MATERIAL_MAX		= 33;

	/// <summary>
	/// Number of priority levels for actors; ab_FLink and ab_BLink hold AB_KANRI + 1 = 9 level
	/// markers, and delAllAct walks levels 0 to 7.
	/// </summary>
	public const int AB_KANRI			= 8;
	/// <summary>
	/// Total actor slots: slot 0 is never handed out, 1 to AB_NORMAL - 1 (35) come from the free
	/// list, and AB_NORMAL to AB_KOSU - 1 (36 to 40) serve AK_HEAVY requests.
	/// </summary>
	public const int AB_KOSU			= 41;
	public const int AB_NORMAL			= 36;
	/// <summary>
	/// A makeAct priority at or above this value asks for one of the reserved slots; the low byte
	/// of the priority is then used as the ordinary priority code.
	/// </summary>
	public const int AK_HEAVY			= 768;

	public const int SFR_VOLM			= 20;
	public const int SFR0				= 0;
	public const int SFR1				= 1;
	public const int SFR2				= 2;
	public const int SFR3				= 3;
	public const int SFR4				= 4;
	public const int SFR5				= 5;
	public const int SFR6				= 6;
	public const int SFR7				= 7;
	public const int SFR8				= 8;
	public const int SFR9				= 9;

	public const int TASK_LEV0			= 0;
	public const int TASK_LEV1			= 1;
	public const int TASK_LEV2			= 2;
	public const int TASK_LEV3			= 3;
	public const int TASK_LEV4			= 4;
	public const int TASK_LEV5			= 5;
	public const int TASK_LEV6			= 6;
	public const int TASK_LEV7			= 7;

	public static int coroBussy		= 0;
	public static int asseBussy		= 0;
	/// <summary>
	/// Ring buffer of queued load values, filled at fileEnd by filoSet; checkLoad treats it as
	/// drained when fileRead equals fileEnd.
	/// </summary>
	public static int[] fileBuffer	= new int[FILELOAD_MAX];

	public static int barAll		= 0;
	public static int barStep		= 0;

	public static UnityEngine.GameObject[] droDia = new UnityEngine.GameObject[20];
	public static int droDiaIX			= 0;

	/// <summary>
	/// Sliding-text state: mesIndex counts characters of mesString shown so far out of mesLength,
	/// mesPitch is the frames per character and mesWait the countdown to the next one.
	/// </summary>
	public static int mesLength		= 0;
	public static int mesIndex		= 0;
	public static string[] mesBuffer;
	public static string mesString;
	public static int mesPitch;
	public static int mesWait;
	/// <summary>
	/// A one-entry array, so the text routines can hand it to the array-based droid helpers with
	/// index 0.
	/// </summary>
	public static UnityEngine.GameObject[] mesDroid = new UnityEngine.GameObject[1];
	public static bool mojiError;
	public static bool mojiCommand;

	public static float textLimW	= 0f;
	public static int textWall;
	public static float textWSize;
	public static UnityEngine.Color textWColor;
	public static int[] intBuffer;

	public static UnityEngine.Material miniKaguM;
	public static UnityEngine.Material miniKaguMB;

	public static UnityEngine.Material fayMaterial;
	public static UnityEngine.Quaternion calqua;

	/// <summary>
	/// Shared scratch values: the position helpers write mesvec3 and gobou leaves its result in
	/// mesvec2, so a caller must read them before the next such call.
	/// </summary>
	public static Vector2 mesvec2	= new Vector2(0f,0f);
	public static Vector3 mesvec3	= new Vector3(0f,0f,0f);
	public static Vector3 tmpvec3	= new Vector3(0f,0f,0f);
	public static string tmpstr;

	/// <summary>
	/// Frame counter read by vive and vive2 to drive their triangle waves.
	/// </summary>
	public static int dTiming		= 0;
	public static int dTiming2		= 0;
	public static int dSecond		= 0;
	public static int dunders		= 0;

	public static int autoSave		= 0;
	public static int pauseFlag		= 0;
	public static int frate			= 0;

	/// <summary>
	/// Index of the next free entry in procStack: pushProc writes and then increments it, popProc
	/// and cancelProc decrement it.
	/// </summary>
	public static int procSP		= 0;
	/// <summary>
	/// PROCESS_STACK gives 16 entries; pushProc checks no bound, so a seventeenth push indexes past
	/// the end and throws.
	/// </summary>
	public static int[] procStack	= new int[PROCESS_STACK];

	public static int[] posBuf;
	public static int[] intLocal	= new int[4];
	public static float[] floatLocal= new float[4];

	public static int wideCR;
	public static int screenMode;
	/// <summary>
	/// Chooses how the position helpers read coordinates: GEOMODE_0 passes them through, GEOMODE_1
	/// negates y, and GEOMODE_2 converts from a top-left origin with y down to the centred y-up
	/// space.
	/// </summary>
	public static int geoMode;
	/// <summary>
	/// Last colour given to setBackColor; setFade uses it when called with colour -2.
	/// </summary>
	public static int backColor;
	public static int fadeColor;
	/// <summary>
	/// fadeFlag holds FADEIN, FADEOUT or FADEOFF, fadeStep the progress with OF12 meaning complete,
	/// and fadeSpeed the rate given to setFade, which is set to 0 when a fade is ended early.
	/// </summary>
	public static int fadeType;
	public static int fadeFlag;
	public static int fadeStep;
	public static int fadeSpeed;

	/// <summary>
	/// convBCD writes its eight decimal digits into entries 0 to 7, most significant first; the
	/// other entries are left as they were.
	/// </summary>
	public static int[] convBuffer	= new int[40];

	/// <summary>
	/// CUB_VOLM (32) entries addressed by the CUB constants near the end of the class.
	/// </summary>
	public static int[] CUB = new int[CUB_VOLM];
	
	public static Quaternion quazero	= new Quaternion(0f,0f,0f,0f);
	public static Quaternion mesqua		= new Quaternion(0f,0f,0f,0f);
	public static GameObject calco1, calco2;
	
	public static GameObject prfdroid, prfSE;
	/// <summary>
	/// Countdown consumed by hanWait.
	/// </summary>
	public static int hanCount	= 0;
	/// <summary>
	/// Count of live display objects: tuneDroid adds one per Instantiate and killDroid subtracts
	/// one per Destroy.
	/// </summary>
	public static int dallVolm	= 0;
	
	public static GameObject droidOya;
	public static GameObject[] droList;
	
	public const int TAKO_VOLM			= 6;
	public const int TAKO_BASEX			= 164;
	public const int TAKO_STEPX			= 312;
	public const int TAKO_BASEY			= 315;
	public const int TAKO_STEPY			= 170;
	public const int TAKO_STEPZ			= 400;
	public const int DLEV_KAGU			= (1280+320);
	public const int DLEV_BASE			= (1280+220);
	public const int DLEV_BG			= (1280+180);
	public const int DLEV_BACK			= (1280+140);
	public const int DLEV_FRONT			= (150-0);
	public const int DLEV_LAP			= (100-0);
	public const int DLEV_DIALOG		= (70-0);
	public const int DLEV_TUTO			= (30 - 0);
	public const int DLEV_SYSTEM		= (20 - 0);
	public const int DLEV_WIPE			= (10 - 0);
	public const int DLEV_TAKO			= 1200;
	public const int DLEV_TAKOM			= 1150;
	public const int DLEV_TAKOH			= 150;
	public const int DLEV_FIRE			= 270;
	public const int COMPO_SPRITE		= 0;
	public const int COMPO_NUMBER		= 1;
	public const int COMPO_VARWIN		= 2;
	public const int COMPO_FREE			= 3;
	public const int COMPO_MOJIDA		= 4;
	/// <summary>
	/// Byte total of the listed fields: 2+2+4+4+32+4+3+4+4+2 = 61, plus twelve single bytes, gives
	/// 73.
	/// </summary>
	public const int SIZEOF_GROWDATA_O	= (2+2+4+4+32+4+3+4+4+2+1+1+1+1+1+1+1+1+1+1+1+1);
	/// <summary>
	/// The shorter totals: 2+2+4+4+32+4 = 48 here and 2+2+4 = 8 for SIZEOF_GROWDATA_L.
	/// </summary>
	public const int SIZEOF_GROWDATA	= (2+2+4+4+32+4+0);
	public const int SIZEOF_GROWDATA_L	= (2+2+4);
	public const int SYNCOU				= (10*6);

	public const int TANIME_DEF_IDLE	= 0;
	public const int TANIME_LJUMP		= 4;
	public const int TANIME_EX_IDLE		= 8;
	public const int TANIME_CHANGE		= 20;
	public const int TANIME_TOUCH		= 32;
	public const int TANIME_WALK		= 44;
	public const int TANIME_STROKE		= 48;
	public const int TANIME_LEVUP		= 52;
	public const int TANIME_COSCHE		= 56;
	public const int TANIME_HARAHERI	= 60;
	public const int TANIME_PRE			= 64;
	public const int TANIME_TURN_R		= 68;
	public const int TANIME_TURN_L		= 72;
	public const int TANIME_EAT			= 76;
	public const int TANIME_EATUP		= 80;
	public const int TANIME_FULLH		= 84;

	public const int FASET_AUTO			= 0x100000;
	public const int FASET_AUTO2		= 0x100001;
	public const int FASET_NORMAL		= 0;
	public const int FASET_YOROKOBI		= 0x11111;
	public const int FASET_IKARI			= 0x22002;
	public const int FASET_IYA			= 0x22222;
	public const int FASET_WARAI		= 0x11113;
	public const int FASET_YANCHA		= 0x220;
	public const int FASET_KETUI		= 0x22111;
	public const int FASET_IYOKU		= 0x11002;
	public const int FASET_EGAO			= 0x11223;
	/// <summary>
	/// Same value as FASET_IYA, so once stored the two cannot be told apart.
	/// </summary>
	public const int FASET_HEKOMI		= 0x22222;
	public const int FASET_EAT1			= 0x223;
	public const int FASET_EAT2			= 0x221;

	/// <summary>
	/// Count of filled soundData entries; delPlusSound clears entries from here down to parsouVolm
	/// and then sets this back to parsouVolm.
	/// </summary>
	public static int totsouVolm		= 0;
	public static int parsouVolm		= 0;

	/// <summary>
	/// Values step by 5, and the TCOM and YCOM groups both reuse 0, 5, 10 and 15.
	/// </summary>
	public const int DBOX_TCOM_BUTTON	= 0;
	public const int DBOX_TCOM_BUTTON_S	= 5;
	public const int DBOX_FUKI_CI		= 10;
	public const int DBOX_FUKI_SQ		= 15;
	public const int DBOX_YCOM_BUTTON	= 0;
	public const int DBOX_YCOM_BUTTON_S	= 5;
	public const int DBOX_YCOM_BOXY		= 10;
	public const int DBOX_YCOM_BOX		= 15;
	public const int DBOX_YCOM_RANKBOX	= 20;
	public const int DBOX_YCOM_IOS_UP	= 25;
	public const int DBOX_YCOM_IOS_DOWN	= 30;
	public const int DBOX_RECIPE_SBB	= 35;
	public const int DBOX_RECIPE_SBF	= 40;
	public const int DBOX_RECIPE_DARK	= 45;
	public const int DBOX_RECIPE_MIBACK	= 50;
	public const int DBOX_RECIPE_GENTEI	= 55;
	public const int DBOX_RECIPE_TOKUSEN= 60;
	public const int DBOX_ROOM_SBB		= 65;
	public const int DBOX_ROOM_SBF		= 70;
	public const int DBOX_ROOM_RTITLE	= 75;
	public const int DBOX_ROOM_KTITLE	= 80;
	public const int DBOX_ROOM_KTITLE_N	= 85;
	public const int DBOX_ROOM_KBOX		= 90;
	public const int DBOX_ROOM_KBOX_SEL	= 95;
	public const int DBOX_ROOM_KBOX_UNSEL=100;
	public const int DBOX_ROOM_BACK		=105;
	public const int DBOX_SHOP_SBB		= 110;
	public const int DBOX_SHOP_SBF		= 115;
	public const int DBOX_COOK_KIJI		= 120;
	public const int DBOX_OPTION_SBB	= 125;
	public const int DBOX_OPTION_SBF	= 130;
	public const int DBOX_TANE_O		= 135;
	public const int DBOX_TANE_I		= 140;
	public const int DBOX_FRIEND_SBB	= 145;
	public const int DBOX_FRIEND_SBF	= 150;
	public const int DBOX_KITCHEN_BACK	= 155;
	public const int DBOX_BATTLE_BBACK	= 160;
	public const int DBOX_BATTLE_BFRONT	= 165;
	public const int DBOX_BATTLE_HP_G	= 170;
	public const int DBOX_BATTLE_HP_R	= 175;
	public const int DBOX_ABAT_FRAME	= 180;
	public const int DBOX_FRIEND_NAME	= 185;
	public const int DBOX_TITLE_BACK	= 190;
	public const int DBOX_MONEY_BACK	= 195;
	public const int DBOX_RANK_BACK		= 200;
	public const int DBOX_MIDASI0		= 205;
	public const int DBOX_MIDASI1		= 210;
	public const int DBOX_KITGRA		= 215;
	public const int DBOX_COOK_MIDA		= 220;
	public const int DBOX_ND_ABACK		= 225;
	public const int FBOX_ND_ASIMA		= 230;
	public const int DBOX_ND_AWAKU		= 235;
	public const int DBOX_ND_BBACK		= 240;
	public const int DBOX_ND_BWAKU		= 245;
	public const int DBOX_ND_MIDASI		= 250;
	public const int DBOX_ND_PANEL		= 255;
	public const int FBOX_ND_SIMA		= 260;
	public const int DBOX_ND_CWAKU		= 265;
	public const int FBOX_ND_NABO		= 270;
	public const int DBOX_ND_TEKA		= 275;
	public const int DBOX_NBAT_WAKU		= 280;
	public const int DBOX_NBAT_BCOL1	= 285;
	public const int DBOX_NBAT_BCOL2	= 290;
	public const int DBOX_NBAT_BCOL3	= 295;
	public const int DBOX_NBAT_NCOL1	= 300;
	public const int DBOX_NBAT_NCOL2	= 305;
	public const int DBOX_NBAT_NCOL3	= 310;

	public static string DOMAIN_COROTAN;
	public static string basePath;
	public static string dataPath;
	public static string oldPath;
	public static int tutoco;


	public static int tafVolm		= 0;
	public static int tafJvol		= 0;
	public static int[] tafComp	= null;
	public static int[] tafCode	= null;
	public static float[] tafTeX	= null;
	public static float[] tafTeY	= null;
	public static float[] tafSzX	= null;
	public static float[] tafSzY	= null;
	public static float[] tafOfX	= null;
	public static float[] tafOfY	= null;
	public static float[] tafXad	= null;

	/// <summary>
	/// Four slots (MGP_VOLM) for the mega arrays below, each array indexed by MGP0 to MGP3.
	/// </summary>
	public const int MGP0	= 0;
	public const int MGP1	= 1;
	public const int MGP2	= 2;
	public const int MGP3	= 3;
	public const int MGP_VOLM	= 4;
	public const int MGA_AUTO	= 1;
	public const int MGA_AREA	= 2;
	public static int megaTouch		= 0;
	public static int megaFocus		= 0;
	public static Material[] megaMat;
	public static float[] megaX	= new float[MGP_VOLM];
	public static float[] megaY	= new float[MGP_VOLM];
	public static float[] megaUnLimX	= new float[MGP_VOLM];
	public static float[] megaUnLimY	= new float[MGP_VOLM];
	public static float[] megaOvLimX	= new float[MGP_VOLM];
	public static float[] megaOvLimY	= new float[MGP_VOLM];
	public static float[] megaUnNotX	= new float[MGP_VOLM];
	public static float[] megaUnNotY	= new float[MGP_VOLM];
	public static float[] megaOvNotX	= new float[MGP_VOLM];
	public static float[] megaOvNotY	= new float[MGP_VOLM];
	public static float[] megaSpeX	= new float[MGP_VOLM];
	public static float[] megaSpeY	= new float[MGP_VOLM];
	public static float[] megaAreaX	= new float[MGP_VOLM];
	public static float[] megaAreaY	= new float[MGP_VOLM];
	public static float[] megaAreaW	= new float[MGP_VOLM];
	public static float[] megaAreaH	= new float[MGP_VOLM];
	public static float[] megaBrk	= new float[MGP_VOLM];
	public static float[] megaTPX	= new float[MGP_VOLM];
	public static float[] megaTPY	= new float[MGP_VOLM];
	public static float[] megaGPX	= new float[MGP_VOLM];
	public static float[] megaGPY	= new float[MGP_VOLM];
	public static float[] megaMarg	= new float[MGP_VOLM];
	public static float[] megaRet	= new float[MGP_VOLM];
	public static int[] megaMode	= new int[MGP_VOLM];
	public static int[] megaAuto	= new int[MGP_VOLM];

	public static int[] kaguUse;

	public static float turnTime;
	public static int setePhase;
	public static int chEnable;
	public static int seteMode;

	public static UnityEngine.GameObject[] droSete = new UnityEngine.GameObject[100];
	public static int droSeteIX;
	public static UnityEngine.GameObject[] droSeli;
	public static int charaTarget;
	public static int stackTGL;
	public static int topTGL;
	public static int[] idTGL		= new int[20];
	public static int[] volTGL		= new int[20];

	/// <summary>
	/// Single-bit values that can be combined with |; DIPAW_SKIP below is the same bit as
	/// DIPAW_BAT.
	/// </summary>
	public const int DIPAW_TOP		= 4;
	public const int DIPAW_BOTTOM	= 8;
	public const int DIPAW_SHADOW	= 256;
	public const int DIPAW_MIDAN	= 512;
	public const int DIPAW_BAT		= 1024;
	public const int DIPAW_TAP		= 2048;
	public const int DIPAW_YOKOS	= 4096;
	public const int DIPAW_YOKO3	= 8192;
	public const int DIPAW_LEFT		= 16384;
	public const int DIPAW_PLUS		= 65536;
	public const int DIPAW_SKEY		= 131072;
	public const int DIPAW_OTOSO	= 262144;
	public const int DIPAW_WIIN		= 524288;
	public const int DIPAW_SIZE		= 1048576;
	public const int DIPAW_EXT		= 268435456;
	public const int DIPAW_SKIP		= DIPAW_BAT;
	public const int DIPAWS_SKEY	= 1073741824;
	public const int COSEQW_TRANS	= 2048;
	public const float DEFD_WIDTH	= 440f;

	public static int dipaRet		= 0;
	public static int dipaAct		= 0;

	public const int DIPAA_OFF		= 1;
	public const int DIPAA_OTO		= 2;
	public const int DIPAA_FONT		= 4;

	public static int contAct		= 0;
	public static int coseqAct		= 0;
	public static int coutAct		= 0;
	public const int DOPARES_VOLM	= 23;
	public const int DOPA_OYA		= 1;
	public const int DOPA_MIDASI	= 6;
	public const int DOPA_TEXT		= 11;
	public const int DOPA_TAP		= 12;
	public const int DOPA_RES		= 13;

	public static Color[][] coutBase;
	public static int[] coverList;
	public static int[] coutRet		= new int[6];
	public static GameObject coutPrefab;
	public static Texture2D[] coutTex = new Texture2D[3];
	public static int comawari = 0;

	/// <summary>
	/// Jingle state: playSELow with its jingle argument records the channel and number and sets
	/// jglMode to -1, and offJGL sets all three back to 0.
	/// </summary>
	public static int jglMode;
	public static int jglCH;
	public static int jglNum;
	public static float foVolm;
	public static float foDown;
	/// <summary>
	/// Loaded clips indexed by sound number, SDATABUF_VOLM (55) entries; cutSound nulls an entry
	/// after stopping whatever plays it.
	/// </summary>
	public static AudioClip[] soundData	= new AudioClip[SDATABUF_VOLM];
	/// <summary>
	/// cutGameSound sets both entries to -1 when it drops BGM_1 and BGM_2.
	/// </summary>
	public static int[] BGM_Buffer		= new int[2];
	/// <summary>
	/// Pending delayed BGM id, -1 when none; playDelay sets it along with a frame count in
	/// delayCount, and playBGM_W, resetSound and removeBGM cancel it.
	/// </summary>
	public static int delayBGM;
	public static int delayCount;
	public static int delayLoop;
	public static int BGM_Now;
	public static int BGM_Next;
	public static int BGM_Req;
	public static int BGM_Loop;
	public static int BGM_Volm;
	/// <summary>
	/// Every stop path in this class writes phase 3, and playBGM_W treats phases 0 and 3 as not
	/// playing when deciding whether a request repeats the current track.
	/// </summary>
	public static int BGM_Phase;
	/// <summary>
	/// soundData index loaded in the BGM source; removeBGM sets -2, and cutSound compares against
	/// it.
	/// </summary>
	public static int BGM_Data;
	public static bool soundLock;
	public static bool BGM_Playing;

	/// <summary>
	/// Per-channel sound-effect state, one entry per channel; SE_Now and SE_Req hold -1 when the
	/// channel is idle.
	/// </summary>
	public static int[] SE_Now		= new int[SE_TRACK_VOLM];
	public static int[] SE_Req		= new int[SE_TRACK_VOLM];
	/// <summary>
	/// Priority of a channel's pending request; playSELow accepts a new request only at equal or
	/// higher priority.
	/// </summary>
	public static int[] SE_Pri		= new int[SE_TRACK_VOLM];
	public static int[] SE_PriNow	= new int[SE_TRACK_VOLM];
	public static int[] SE_Phase	= new int[SE_TRACK_VOLM];
	public static int[] SE_Data		= new int[SE_TRACK_VOLM];
	/// <summary>
	/// Holds an SEB index, SEB_SOUND_VOLM or SEB_SE_VOLM, chosen per sound by playSELow; SEB at
	/// that index is the volume setting that applies.
	/// </summary>
	public static int[] SE_Volm		= new int[SE_TRACK_VOLM];
	public static bool[] SE_Loop	= new bool[SE_TRACK_VOLM];
	public static bool[] SE_Playing	= new bool[SE_TRACK_VOLM];

	/// <summary>
	/// Priority playSE and playLoopSE use when given a negative one.
	/// </summary>
	public const int DEFPRI_SE		= 5;
	/// <summary>
	/// Nine bits: keeps the sound index and the SF_BUFFER bit but drops SF_FORCE, e.g. BGM_GAME |
	/// SF_FORCE = 769 masks to 257.
	/// </summary>
	public const int SF_NUM_MASK	= 0x1FF;
	/// <summary>
	/// Eight bits: drops SF_BUFFER as well, e.g. BGM_SHOP 259 &amp; 0xFF = 3.
	/// </summary>
	public const int SF_DATA_MASK	= 0xFF;
	/// <summary>
	/// playSELow puts any number carrying this bit on the BGM volume setting, SEB_SOUND_VOLM.
	/// </summary>
	public const int SF_BUFFER		= 256;
	/// <summary>
	/// Makes playBGM_W restart a track even when that track is already playing.
	/// </summary>
	public const int SF_FORCE		= 512;

	/// <summary>
	/// Number of sound-effect channels; seo and every SE_ array are sized by it.
	/// </summary>
	public const int SE_TRACK_VOLM	= 4;
	public const int SECH0			= 0;
	public const int SECH1			= 1;
	public const int SECH2			= 2;
	public const int SECH3			= 3;

	/// <summary>
	/// BGM ids are SF_BUFFER (256) plus a small index, so they stay apart from the sound-effect
	/// numbers, which are all below 256.
	/// </summary>
	public const int BGM_BATTLE		=SF_BUFFER+0;
	public const int BGM_GAME		=SF_BUFFER+1;
	public const int BGM_SELECT		=SF_BUFFER+2;
	public const int BGM_SHOP		=SF_BUFFER+3;
	public const int BGM_RESULT		=SF_BUFFER+4;
	public const int BGM_TOPPING	=SF_BUFFER+5;
	public const int BGM_UTA		=SF_BUFFER+6;
	public const int BGM_UTA_NV		=SF_BUFFER+7;
	public const int D_BGMVOLM		=8;

	public const int JGL_FIGHT		=0;
	public const int JGL_BATTLE_LOSE=1;
	public const int JGL_BATTLE_WIN	=2;
	public const int JGL_HAPPY		=3;
	public const int JGL_START		=4;
	public const int JGL_WIN		=5;

	/// <summary>
	/// Sound-effect numbers begin at 6, so SE_CANCEL is 6 and SE_CAMERA 31; BGM_1 and BGM_2 follow
	/// at 32 and 33 and the voice entries at 34 to 36, all below SDATABUF_VOLM.
	/// </summary>
	public const int SDBASE_SE		= 6;
	public const int SE_CANCEL		=0+SDBASE_SE;
	public const int SE_CLICK		=1+SDBASE_SE;
	public const int SE_COUNT		=2+SDBASE_SE;
	public const int SE_DECIDE		=3+SDBASE_SE;
	public const int SE_FIRE		=4+SDBASE_SE;
	public const int SE_HAPPY		=5+SDBASE_SE;
	public const int SE_HIT			=6+SDBASE_SE;
	public const int SE_HURIKAKE	=7+SDBASE_SE;
	public const int SE_JUMP		=8+SDBASE_SE;
	public const int SE_KIRA		=9+SDBASE_SE;
	public const int SE_KORO		=10+SDBASE_SE;
	public const int SE_NADERU3		=11+SDBASE_SE;
	public const int SE_PON			=12+SDBASE_SE;
	public const int SE_POTYA		=13+SDBASE_SE;
	public const int SE_POYOYON		=14+SDBASE_SE;
	public const int SE_REGI		=15+SDBASE_SE;
	public const int SE_SARA		=16+SDBASE_SE;
	public const int SE_SCROLL		=17+SDBASE_SE;
	public const int SE_SELECT		=18+SDBASE_SE;
	public const int SE_SLIDE		=19+SDBASE_SE;
	public const int SE_TANE		=20+SDBASE_SE;
	public const int SE_TAP			=21+SDBASE_SE;
	public const int SE_TARASU		=22+SDBASE_SE;
	public const int SE_TURN		=23+SDBASE_SE;
	public const int SE_WINDOW		=24+SDBASE_SE;
	public const int SE_CAMERA		=25+SDBASE_SE;

	/// <summary>
	/// cutGameSound releases these two entries when told to drop the game BGM.
	/// </summary>
	public const int BGM_1			=26+SDBASE_SE;
	public const int BGM_2			=27+SDBASE_SE;
	public const int VOIBASE		=28+SDBASE_SE;

	public const int VO_01			=28+SDBASE_SE;
	public const int VO_02			=29+SDBASE_SE;
	public const int VO_03			=30+SDBASE_SE;

	/// <summary>
	/// SOUPAR_ALL shares the value 34 with VOIBASE, VO_01 and VOICE_BASE.
	/// </summary>
	public const int SOUPAR_ALL		=28+SDBASE_SE;
	public const int VOICE_BASE		=VOIBASE;

	public const int SDATABUF_VOLM	=55;

	/// <summary>
	/// Soft-key tables, one entry per key slot, VOLM_SKEY (31) slots in all; softData holds the key
	/// code in each slot, 0 meaning empty.
	/// </summary>
	public static int[][] softDD	= new int[GameContext.VOLM_SKEY][];
	public static int[] softData	= new int[GameContext.VOLM_SKEY];
	/// <summary>
	/// Two saved values, one per overlay level, so skeyOverStart can stack twice and skeyOverEnd
	/// restore each level in turn.
	/// </summary>
	public static float[] keepDefZ	= new float[2];
	public static int[] keyfuwa		= new int[1];
	public static bool[] keepNT		= new bool[2];
	/// <summary>
	/// Per-key touch flags: checkTouchNoSoft tests ON_SOFT, checkST consumes TAP_SOFT, and
	/// skeySetRoot clears TAP_SOFT, ON_SOFT and tapHold whenever a slot's code changes.
	/// </summary>
	public static bool[] ON_SOFT	= new bool[GameContext.VOLM_SKEY];
	public static bool[] OFF_SOFT	= new bool[GameContext.VOLM_SKEY];
	public static bool[] TAP_SOFT	= new bool[GameContext.VOLM_SKEY];
	public static bool[] tapHold	= new bool[GameContext.VOLM_SKEY];
	public static bool[] softNoTouch		= new bool[GameContext.VOLM_SKEY];
	public static float[] soft_CX	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_CY	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_CZ	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_TX	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_TY	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_TZ	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_OFX	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_OFY	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_OFZ	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_OBX	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_OBY	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_OBZ	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_TSZ	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_NSZ	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_SX	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_SY	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_EX	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_EY	= new float[GameContext.VOLM_SKEY];
	public static int[] soft_AT		= new int[GameContext.VOLM_SKEY];
	public static int[] soft_CSZ	= new int[GameContext.VOLM_SKEY];
	public static int[] soft_COL	= new int[GameContext.VOLM_SKEY];
	public static int[] soft_COL2	= new int[GameContext.VOLM_SKEY];
	public static float[] soft_FSX	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_FSY	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_CR	= new float[GameContext.VOLM_SKEY];
	public static float[] soft_XM	= new float[GameContext.VOLM_SKEY];
	/// <summary>
	/// Text label for a key slot; skeySetM fills it and skeySet clears it.
	/// </summary>
	public static string[] soft_STR = new string[GameContext.VOLM_SKEY];

	public static int tuOn;

	public static float tuX;
	public static float tuY;
	public static float dltX;
	public static float dltY;
	public static float accX;
	public static float accY;

	public static int EVT_PINCH;
	public static float tuTime;
	/// <summary>
	/// Touch-down flag; skeySetRoot copies it into OFF_SOFT for a slot whose code changes, and
	/// checkTouchNoSoft returns false without it.
	/// </summary>
	public static bool EVT_DOWN;
	public static bool EVT_DROP;
	public static bool EVT_FLIC;
	public static bool TAP_UP;
	/// <summary>
	/// checkFade ends a running fade when this is set and its caller allows it.
	/// </summary>
	public static bool TAP_TON;
	/// <summary>
	/// Saved into keepNT by skeyOverStart and restored by skeyOverEnd; skeyReset clears it.
	/// </summary>
	public static bool noTouch;
	public static bool suspTime;
	public static bool skeyTrans;

	/// <summary>
	/// Draw table that skeySet and skeySetM pass to skeySetRoot, which stores it in softDD for the
	/// slot.
	/// </summary>
	public static int[] skeyDrawD;
	public static float skeyDefZ;
	/// <summary>
	/// Active soft-key range [skeyArea, skeyAreEn) and, inside it, the scan window [skeyCheSt,
	/// skeyCheEn) that checkTouchNoSoft walks.
	/// </summary>
	public static int skeyArea;
	public static int skeyAreEn;
	public static int skeyCheSt;
	public static int skeyCheEn;

	public static UnityEngine.GameObject[] sob = new UnityEngine.GameObject[124];

	public static UnityEngine.GameObject roya;
	public static MainController OscHelper;
	public static UnityEngine.AudioSource osas;
	public static UnityEngine.GameObject uicame;
	public static UnityEngine.GameObject macame;
	public static UnityEngine.GameObject bacame;
	public static UnityEngine.GameObject btcame;
	public static UnityEngine.GameObject sucame;
	public static UnityEngine.GameObject maligh;
	public static UnityEngine.GameObject sbligh;

	public static UnityEngine.Camera uiCamera;
	public static UnityEngine.Camera maCamera;
	public static UnityEngine.Camera baCamera;
	public static UnityEngine.Camera btCamera;

	/// <summary>
	/// Source of tOrtho, the orthographic size that setOrtho scales.
	/// </summary>
	public static ViewPortAdjuster via;
	public static float gaOrtho;
	/// <summary>
	/// makeDroidSetup adds this to y for records flagged ANC_GSIZE.
	/// </summary>
	public static float tray;

	public static gameMain GameMain;
	public static exgraph ExGraph;
	public static gamesub GameSub;

	public static player Player;
	public static chara Character;
	public static tutofix TutorialFix;
	public static comuco ComuController;

	/// <summary>
	/// Material of the wipe; setFade recolours it from fadeColor.
	/// </summary>
	public static UnityEngine.Material wipMat;

	/// <summary>
	/// Actor fields, one entry per slot, AB_KOSU (41) slots; AW_ACTNO holds the routine number that
	/// moveAct dispatches on.
	/// </summary>
	public static int[] AW_ACTNO	= new int[AB_KOSU];
	/// <summary>
	/// Status bits from the AS and AD constants; makeAct starts a slot at AS_SYSTEM, adding
	/// AS_EFFECT for effect actors, and clearAct puts it back to AS_SYSTEM.
	/// </summary>
	public static int[] AW_ASTS		= new int[AB_KOSU];
	public static int[] AW_PHASE	= new int[AB_KOSU];
	public static float[] ActorPosX	= new float[AB_KOSU];
	public static float[] ActorPosY	= new float[AB_KOSU];
	public static float[] AW_PZ		= new float[AB_KOSU];
	public static float[] AW_DX		= new float[AB_KOSU];
	public static float[] AW_DY		= new float[AB_KOSU];
	public static float[] AW_SCX	= new float[AB_KOSU];
	public static float[] AW_SCY	= new float[AB_KOSU];
	public static float[] AW_SDX	= new float[AB_KOSU];
	public static float[] AW_SDY	= new float[AB_KOSU];
	public static int[] AW_CHRNO	= new int[AB_KOSU];
	public static int[] AW_TYPENO	= new int[AB_KOSU];
	public static float[] AW_ANGLE	= new float[AB_KOSU];
	public static float[] AW_DIST	= new float[AB_KOSU];
	public static int[] AW_COUNT0	= new int[AB_KOSU];
	public static int[] AW_COUNT1	= new int[AB_KOSU];
	public static int[] AW_COUNT2	= new int[AB_KOSU];
	public static int[] AW_COUNT3	= new int[AB_KOSU];
	public static int[] AW_COUNT4	= new int[AB_KOSU];
	public static int[] AW_CHSTS	= new int[AB_KOSU];
	/// <summary>
	/// Set from makeAct's hand argument.
	/// </summary>
	public static int[] AW_MASTER	= new int[AB_KOSU];
	public static int[] AW_SLAVE	= new int[AB_KOSU];
	public static int[] AW_SHARE	= new int[AB_KOSU];
	public static int[][] AW_CHILD	= new int[AB_KOSU][];
	public static int[] AW_ANINUM	= new int[AB_KOSU];
	public static int[] AW_ANIKEEP	= new int[AB_KOSU];
	public static int[] AW_FACEKEEP	= new int[AB_KOSU];
	/// <summary>
	/// Objects owned by a slot; clearAct destroys every object in AW_DROID[ix] and in each inner
	/// array of AW_DRORAY[ix] before nulling them.
	/// </summary>
	public static GameObject[][] AW_DROID		= new GameObject[AB_KOSU][];
	public static GameObject[][][] AW_DRORAY	= new GameObject[AB_KOSU][][];
	public static string[][] AW_STRING		= new string[AB_KOSU][];
	public static int[][] AW_ARRAY			= new int[AB_KOSU][];
	public static int[][][] AW_WARRAY		= new int[AB_KOSU][][];
	public static float[][] AW_FARRAY		= new float[AB_KOSU][];
	public static float[][][] AW_WFARRAY	= new float[AB_KOSU][][];

	/// <summary>
	/// Level markers for the actor lists. Any link value of AB_KOSU + i stands for marker i rather
	/// than a slot, so level i's actors are the slots found walking forward from marker i until the
	/// next marker.
	/// </summary>
	public static int[] ab_FLink	= new int[AB_KANRI+1];
	public static int[] ab_BLink	= new int[AB_KANRI+1];
	/// <summary>
	/// Per-slot forward and back links; AW_FLINK also chains free normal slots from ab_AkiLink, and
	/// an AW_BLINK of 0 marks a slot as not in use.
	/// </summary>
	public static int[] AW_FLINK	= new int[AB_KOSU];
	public static int[] AW_BLINK	= new int[AB_KOSU];

	public const int COD_WAIT			= 90;
	public static bool timeAlert		= false;
	public static bool timeCheck		= false;

	public const int CORET_NONE			= 0;
	public const int CORET_GOOD			= 1;
	public const int CORET_DATA_BAD		= 2;

	public const int CORET_OK_WORD		= 10;
	public const int CORET_RES_GOOD		= 20;

	/// <summary>
	/// CORET_ERROR1 to CORET_ERROR4 share -11 to -14 with CORET_NO_USER, CORET_USED_NAME,
	/// CORET_PASS_ERROR and CORET_OS_ERROR, so a stored code cannot tell the two name sets apart.
	/// </summary>
	public const int CORET_ERROR1		= -11;
	public const int CORET_ERROR2		= -12;
	public const int CORET_ERROR3		= -13;
	public const int CORET_ERROR4		= -14;

	public const int CORET_NO_USER		= -11;
	public const int CORET_USED_NAME	= -12;
	public const int CORET_PASS_ERROR	= -13;
	public const int CORET_OS_ERROR		= -14;
	public const int CORET_NO_TARGET	= -20;
	public const int CORET_SAVE_LIMIT	= -21;
	public const int CORET_NG_WORD		= -22;
	public const int CORET_BAN_USER		= -30;

	public const int CORET_ERROR		= -100;
	public const int CORET_SV_MENTE		= -200;
	public const int CORET_SV_ERROR		= -300;
	public static int sibVolm;
	public static int outItem;
	public static string iabReceipt;
	public static string termID;
	public static string osver;
	public static int userID;
	public static string con_rescode;
	public static string con_token;
	public static int con_movieResult	= 0;
	public static int con_movieScene	= 0;
	public static Texture2D banaTex		= null;
	public static bool[] banaFlag		= new bool[2];
	public static int osiraseVolm		= 0;
	public static int komesVolm			= 0;
	public static int miniosiVolm		= 0;
	public static int[] osiraseTime		= null;
	public static int[] osiraseRead		= null;
	public static int[] osiraseStart	= null;
	public static int[] osiraseEnd		= null;
	public static string[] osiraseTitle	= null;
	public static string[] osirase		= null;
	public static int[] komesTime		= null;
	public static int[] komesRead		= null;
	public static int[] komesID			= null;
	public static string[] komesTitle	= null;
	public static string[] komes		= null;
	public static string[] miniosi		= null;
	public static int rpreVolm			= 0;
	public static int[] rpreEnd			= null;
	public static int[] rpreID			= null;
	public static int[] rpreAite		= null;
	public static int[] rpreType		= null;
	public static int[] rpreItem		= null;
	public static int[] rpreStack		= null;
	public static int[] rpreTime		= null;

	/// <summary>
	/// Request kinds; the numbering skips 16, 28 and 36, so the values do not form a dense index.
	/// </summary>
	public const int CON_USER_INIT		= 0;
	public const int CON_PRESENT_CODE	= 1;
	public const int CON_SELF_RANKING	= 2;
	public const int CON_SND_RECIPE		= 3;
	public const int CON_ADD_FRIEND		= 4;
	public const int CON_DEL_FRIEND		= 5;
	public const int CON_GET_RANKING	= 6;
	public const int CON_GET_RECIPE		= 7;
	public const int CON_GET_USER		= 8;
	public const int CON_ADD_FRIEND_NAME= 9;
	public const int CON_NEW_NAME		= 10;
	public const int CON_MASTER			= 11;
	public const int CON_RESOURCE		= 12;
	public const int CON_PUT_PRESENT	= 13;
	public const int CON_INVITE			= 14;
	public const int CON_GET_PDATA		= 15;
	public const int CON_GET_FLIST		= 17;
	public const int CON_GET_TIME		= 18;
	public const int CON_GET_PRESENT	= 19;
	public const int CON_MONEY_START	= 20;
	public const int CON_MONEY_END		= 21;
	public const int CON_MONEY_CANCEL	= 22;
	public const int CON_SAVE_USER		= 23;
	public const int CON_LOAD_USER		= 24;
	public const int CON_SND_SCORE		= 25;
	public const int CON_RCV_SIRASE		= 26;
	public const int CON_HELP			= 27;
	public const int CON_BOOT_COMU		= 29;
	public const int CON_GET_ENEMY		= 30;
	public const int CON_KIDOKU			= 31;
	public const int CON_NG_WORD		= 32;
	public const int CON_ABAT_LIST		= 33;
	public const int CON_ABAT_RCV		= 34;
	public const int CON_VBAT_RCV		= 35;
	public const int CON_VSBAT			= 37;
	public const int CON_UGLOG_SND		= 38;
	public const int CON_GET_FID		= 39;
	public const int CON_GET_RESCODE	= 40;
	public const int CON_ADD_FRIEND_FID	= 41;
	public const int CON_USER_INIT2		= 42;
	public const int CON_LOAD_USER2		= 43;
	public const int CON_NEW_NAME2		= 44;
	public const int CON_MOVIE_START	= 45;
	public const int CON_MOVIE_END		= 46;
	public const int CON_GET_VERSION	= 47;
	public static int netFriend		= 0;
	public static int ukeFriend;
	public static string svtimeN		= string.Empty;
	public static string svtimeS		= string.Empty;
	public static int[] sndBuffer		= new int[5];
	public static int[] rcvBuffer		= new int[5];
	public static string[] comuString	= new string[2];
	public static int goldMax			= 0;
	public static int[] friendID		= new int[10];

	public static bool inTitle;
	public static bool saveBreak	= false;
	public static bool coroReview;
	public static int pipeVolm		= 0;

	public static int gticket			= 0;
	public static int subPreT		= 0;
	public static int subPreV		= 0;
	public static int subPreG		= 0;

	public static int rcvUVol			= 0;
	public static int rcvTID			= 0;

	public static int[] getVersion		= new int[100];
	public static int[] holdVersion		= new int[100];

	public static int gbanner		= 0;
	public static int gbanTime		= 0;
	public static int gbanPos		= 0;
	public static int gbanPhase	= 0;
	public static int timeKgold		= 0;
	public static int movePhase;
	public static int svLast;
	public static int minaLast;

	public static string battlePass		= string.Empty;
	public static int[] cvsData			= new int[16];
	public static int cvsTID		= 0;
	public static int cvsSubFix		= 0;
	public static int cvsVID		= 0;
	public static int cvsCWait		= 0;
	public static int cvsWin		= 0;
	public static int cvsSerial	= 0;

	public static bool co_Break		= false;
	public static bool cvsOya		= false;
	public static bool cvsRule		= false;
	public static string cvsVName;
	public const int CON_VSBAT_RESET	= 0;
	public const int CON_VSBAT_INIT		= 1;
	public const int CON_VSBAT_WAIT		= 2;
	public const int CON_VSBAT_WRITE	= 3;
	public const int CON_VSBAT_READ		= 4;
	public const int CON_VSBAT_RESULT	= 5;
	public const int CON_VSBAT_END		= 6;

	public const int RV_PROG			= 2;
	public const int RV_GUZAI			= 4;
	public const int RV_KAGU			= 5;
	public const int RV_GACHA			= 6;
	public const int RV_GACHAITEM		= 7;
	public const int RV_ITEM			= 8;
	public const int RV_SHOP			= 10;
	public const int RV_TEXT			= 11;
	public const int RV_GENMIS			= 12;
	public const int RV_OSIRASE			= 13;
	public const int RV_BANNER			= 16;
	public const int RV_GENGACHA		= 18;
	public const int RV_GENSHOP			= 19;
	public const int RV_REVIEW			= 22;
	public const int RV_OKOZUKAI		= 24;
	public const int RV_MONEY_LIM		= 25;
	public const int RV_MAX_GOLD		= 28;
	public const int RV_REVIEW_2		= 30;
	public const int RV_MUTTER			= 32;
	public const int RV_OSETIC			= 34;
	public const int RV_MOVIE			= 36;
	public const int RV_GTAKO			= 40;
	public const int RV_GTAKO_S			= 44;
	public const int RV_GTAKO_B			= 46;
	public const int RV_SSER			= 51;
	public const int RV_SHOPSW			= 52;
	public const int RV_NICOSW			= 54;
	public const int UNDER_REVREV		= 100;

	public static int[] minaType			= new int[4];
	public static int[] minaSelf			= new int[4];
	public static int[] minaOther		= new int[4];
	public static int[] minaNorma		= new int[4];
	public static int[] rankJuniP		= new int[4];
	public static int[] rankScoreP		= new int[4];
	public static string[] minaName		= new string[40];
	public static int[] minaResult		= new int[44];
	public static int rankVolm			= 0;
	public static int[] rankJuni			= null;
	public static int[] rankJuniBF		= null;
	public static int[] rankScore		= null;
	public static int[] rankID			= null;
	public static string[] rankName		= null;
	public static int rankJuni_MY		= 0;
	public static int rankJuniBF_MY		= 0;
	public static int rankScore_MY		= 0;
	public static int rankID_MY			= 0;
	public static int minaVolm			= 0;

	public const int GENTEI_MI_SIZE		= 20;
	public const int GENTEI_GA_SIZE		= 20;
	public const int GENTEI_SH_SIZE		= 20;

	public static int[] genMis			= new int[GENTEI_MI_SIZE];
	public static int[] genMisTimeS		= new int[GENTEI_MI_SIZE];
	public static int[] genMisTimeE		= new int[GENTEI_MI_SIZE];
	public static int[] genMisDDE		= new int[GENTEI_MI_SIZE];
	public static int genMisVolm		= 0;

	public static int[] genGem			= new int[GENTEI_GA_SIZE];
	public static int[] genGemLow		= new int[GENTEI_GA_SIZE];
	public static int[] genGemMax		= new int[GENTEI_GA_SIZE];
	public static int[] genGemRate		= new int[GENTEI_GA_SIZE];
	public static int[] genGemTimeS		= new int[GENTEI_GA_SIZE];
	public static int[] genGemTimeE		= new int[GENTEI_GA_SIZE];
	public static int genGemVolm		= 0;

	public static int[] genGac			= new int[GENTEI_GA_SIZE];
	public static int[] genGacItem		= new int[GENTEI_GA_SIZE];
	public static int[] genGacLow		= new int[GENTEI_GA_SIZE];
	public static int[] genGacMax		= new int[GENTEI_GA_SIZE];
	public static int[] genGacTimeS		= new int[GENTEI_GA_SIZE];
	public static int[] genGacTimeE		= new int[GENTEI_GA_SIZE];
	public static int genGacVolm		= 0;

	public static int[] gaprice			= new int[3];
	public static int nGachaVolm		= 0;
	public static int sGachaVolm		= 0;
	public static int yGachaVolm		= 0;
	public static int nGachaRate		= 0;
	public static int sGachaRate		= 0;
	public static int yGachaRate		= 0;
	public static int mGachaPos			= 0;

	public static int[] gact_ID;
	public static int[] gact_Min;
	public static int[] gact_Max;
	public static int[] gact_Rate;
	public static int[] gact_RTo;
	public static bool kakeraGacha		= false;

	public static int svkaguVolm			= 0;
	public static string[] svkagu_Name		= null;
	public static int[] svkagu_Idx			= null;
	public static int[] svkagu_ID			= null;
	public static int[] svkagu_Buy			= null;
	public static int[] svkagu_Yen			= null;
	public static int[] svkagu_Sel			= null;
	public static int[] svkagu_P1G			= null;
	public static int[] svkagu_P1			= null;
	public static int[] svkagu_P2G			= null;
	public static int[] svkagu_P2			= null;
	public static int[] svkagu_Genre		= new int[7];
	public static int[][] svkagu_Map		= null;

	public static int svguzaiVolm			= 0;
	public static string[] svguzai_Name		= null;
	public static int[] svguzai_ID			= null;
	public static int[] svguzai_Pow			= null;
	public static int[] svguzai_Buy			= null;
	public static int[] svguzai_Yen			= null;
	public static int[] svguzai_Sel			= null;

	public static int recipeGoal		= 0;

	public static int svitemVolm			= 0;
	public static string[] svitem_Name		= null;
	public static int[] svitem_ID			= null;
	public static int[] svitem_Buy			= null;
	public static int[] svitem_Yen			= null;
	public static int[] svitem_Sel			= null;

	public static int svnshopVolm			= 0;
	public static int svsshopVolm			= 0;
	public static int[] svnshop_ID			= null;
	public static int[] svnshop_Dis			= null;
	public static int[] svsshop_ID			= null;
	public static int[] svsshop_Dis			= null;

	public static int svgenShopVolm		= 0;
	public static int svgenNSVolm			= 0;
	public static int svgenSSVolm			= 0;
	public static int[] svgenSH_Type		= null;
	public static int[] svgenSH_ID			= null;
	public static int[] svgenSH_Dis			= null;
	public static int[] svgenSH_Rest		= null;
	public static int[] svgenSH_ST			= null;
	public static int[] svgenSH_EN			= null;
	public static int[] svgenSH_Idx			= null;

	public static int svyoga_st			= 0;
	public static int svyoga_en			= 0;
	public static int renTime;
	public static bool goldBreak;

	public static int gachaSer;
	public static int[] gachaTable;
	public static int takaraLimit		= 0;
	public static int takaraPar;

	/// <summary>
	/// ZUKAN_GUEST equals ZUKAN_VOLM, 210, and zukanData has 212 rows, so index 210 and one beyond
	/// it both exist.
	/// </summary>
	public const int ZUKAN_VOLM			= 210;
	public const int ZUKAN_GUEST		= 210;

	/// <summary>
	/// ZUKAD_VBAT_WAIT, the largest ZUKAD value, is 103, below this 128.
	/// </summary>
	public const int SIZEOF_ZUKAD		= 128;
	public const int ZUKAD_ENABLE		= 0;
	public const int ZENA_OFF		= 0;
	public const int ZENA_DUMMY		= 5;
	public const int ZENA_CLOSE		= 10;
	public const int ZENA_HINT		= 20;
	public const int ZENA_OPEN		= 30;
	public const int ZENA_DONE		= 40;
	public const int ZENA_SLEEP		= 50;
	public const int ZENA_OUT		= 60;
	public const int ZUKAD_COUNT		= 1;
	public const int ZUKAD_PARF			= 2;
	public const int ZUKAD_NAMA			= 3;
	public const int ZUKAD_SCORE		= 4;
	public const int ZUKAD_BAKE			= 5;
	public const int ZUKAD_GOLD			= 6;
	public const int ZUKAD_TIME			= 7;
	public const int ZUKAD_EVENT		= 8;
	/// <summary>
	/// ZEVE values are single bits from 0x1 to 0x200 and can be combined with |.
	/// </summary>
	public const int ZEVE_NEW			= 0x1;
	public const int ZEVE_LUP			= 0x2;
	public const int ZEVE_WATCH			= 0x4;
	public const int ZEVE_DEAD			= 0x8;
	public const int ZEVE_BATTLE		= 0x10;
	public const int ZEVE_NEWBAT		= 0x20;
	public const int ZEVE_BATDSP		= 0x40;
	public const int ZEVE_GENTEI		= 0x80;
	public const int ZEVE_OSYARE		= 0x100;
	public const int ZEVE_BUY			= 0x200;
	public const int ZUKAD_SAVED		= 10;
	public const int ZUKAD_LTIME		= 11;
	public const int ZUKAD_MISVOL		= 12;
	public const int ZUKAD_MISTIME		= 16;
	public const int ZUKAD_MISDD		= 17;
	/// <summary>
	/// ZUKAD_GU repeats 12, the value of ZUKAD_MISVOL.
	/// </summary>
	public const int ZUKAD_GU			= 12;
	public const int ZUKAD_TOP			= 22;
	public const int ZUKAD_LEVEL		= 32;
	public const int ZUKAD_EXP			= 33;
	public const int ZUKAD_NEXP			= 34;
	public const int ZUKAD_POSX			= 35;
	public const int ZUKAD_ONAKA		= 36;
	public const int ZUKAD_KIGEN		= 40;
	public const int ZUKAD_OKURI		= 44;
	public const int ZUKAD_STAMINA		= 48;
	public const int ZUKAD_KIKAN		= 49;
	public const int ZUKAD_SKIN			= 50;
	public const int ZUKAD_KAGU			= 51;
	public const int ZUKAD_COSTU		= 56;
	public const int ZUKAD_MYNAME		= 58;
	public const int ZUKAD_BIRTH		= 61;
	public const int ZUKAD_EVOLIM		= 62;
	public const int ZUKAD_SODATE		= 63;
	public const int ZUKAD_GRADE		= 64;
	public const int ZUKAD_OG_SLE		= 69;
	public const int ZUKAD_OG_ONA		= 70;
	public const int ZUKAD_OG_KIG		= 72;
	public const int ZUKAD_OG_GEM		= 74;
	public const int ZUKAD_OG_ESA		= 75;
	public const int ZUKAD_BAT_CHR		= 80;
	public const int ZUKAD_BAT_BSEL		= 81;
	public const int ZUKAD_BAT_ENE		= 82;
	public const int ZUKAD_BAT_DAY		= 83;
	public const int ZUKAD_BAT_SER		= 84;
	public const int ZUKAD_BAT_RES		= 85;
	public const int ZUKAD_BAT_PARF		= 86;
	public const int ZUKAD_BAT_EMASE	= 87;
	public const int ZUKAD_BAT_COU		= 88;
	public const int ZUKAD_BAT_WIN		= 89;
	public const int ZUKAD_BAT_ENAME	= 90;
	public const int ZUKAD_BAT_EMAST	= 93;
	public const int ZUKAD_ABAT_WAIT	= 98;
	public const int ZUKAD_OKUHIS		= 99;
	public const int ZUKAD_VBAT_WAIT	= 103;

	public static int[] zukadSub;
	public static int holdTime		= 0;

	public const int L_TIME_GOLD		= 0;
	public const int L_TIME_ZUKAN		= 2;
	public const int SIBSIZE			= 3;
	public const int SIB_PHASE			= 0;
	public const int SIP_NONE			= 0;
	public const int SIP_START			= 10;
	public const int SIP_BEFORE			= 20;
	public const int SIP_AFTER			= 30;
	public const int SIP_WAIT			= 40;
	public const int SIP_END			= 50;
	public const int SIB_SIT			= 1;
	public const int SIBSIT_SOUKO		= 0;
	public const int SIB_ID				= 2;
	public const int SIB_TIME			= 3;
	public const int SIB_TID			= 4;

	/// <summary>
	/// recordBake has BAKE_VOLM rows; the BAKED offsets reach 14, below BAKEDATA_SIZE 16.
	/// </summary>
	public const int BAKE_VOLM			= 6;
	public const int BAKEDATA_SIZE		= 16;
	public const int BAKED_YAKI			= 0;
	public const int BAKED_GUVOL		= 1;
	public const int BAKED_GUTYPE		= 2;
	public const int BAKED_TAP			= 12;
	public const int BAKED_TIME			= 13;
	public const int BAKED_INDEX		= 14;
	public const int ZB_NORMAL			= 0;
	public const int ZB_INGAME			= 1;
	public const int ZB_COOKGO			= 2;
	public const int ZB_TANE			= 3;
	public const int ZB_BATTLE_A		= 4;
	public const int ZB_BATTLE_B		= 5;
	public const int ZB_BATSEL			= 8;
	public const int ZB_RESULT			= 15;
	public const int ZB_RANKING			= 32;
	public const int ZB_ABATTLE			= 48;

	public const int IKI_KONLY			= 0;
	public const int ICO_NORMAL			= 0;
	public const int ICO_VSB_ONE		= 100;
	public const int ICO_VSB_TURN		= 200;
	public const int ICO_VSB_FONE		= 300;
	public const int ICO_VSB_FTURN		= 400;
	public const int ICO_VSB_BREAKQ		= 800;

	public const int EVD_TYPE			= 0;
	public const int EVD_ALLBAKE		= 1;
	public const int EVD_BAKE			= 11;
	public const int EVD_HINT_BAKE		= 29;
	public const int EVD_GU				= 30;
	public const int EVD_NG_GU			= 36;
	public const int EVD_TOP			= 39;
	public const int EVD_NG_TOP			= 50;
	public const int EVD_POPITEM		= 53;
	public const int EVD_KAKERA			= 58;
	public const int EVD_TIME			= 59;
	public const int EVD_SCORE			= 67;
	public const int EVD_TBONUS			= 68;
	public const int EVD_PNORMA			= 70;
	public const int EVD_ATR			= 71;
	public const int EVD_ESASEL			= 72;
	public const int EVD_EVO			= 73;
	public const int EVD_CHAMIS			= 77;
	public const int EVD_MISSION		= 78;
	public const int EMIS_COM			= 200;
	public const int EMIS_END			= 255;
	public const int SIZEOF_EVODATA		= 90;

	public static int evoAll;
	public static int tokuStart;
	public static int genStart;
	public static byte[] evodata		= null;
	public static byte[] rankdata		= null;
	public static short[] growdata		= null;

	public static int shopBusy			= 0;
	public static int shopTarget		= 0;
	public static int shopMode			= 0;
	public static int shopVolm			= 0;
	public static int selshItem			= 0;
	public static int selshStack		= 0;
	public static int selshPrice		= 0;
	public static int selshAll			= 0;
	public static int selshVolm			= 0;
	public static int selshMax			= 0;
	public static int selshRept			= 0;
	public static int selshReptF		= 0;
	public static int selshSit			= 0;
	public static int[] shopArray		= new int[200];
	public static int[] shopVArray		= new int[200];
	public static int[] shopAtr			= new int[200];
	public static List<int> shlist_ID	= new List<int>();
	public static List<int> shlist_Gold	= new List<int>();
	public static List<string> shlist_Code= new List<string>();

	public static int midaReq			= 0;
	public static int midaHand			= 0;

	public const int ZO_MAIN			= 0;
	public const int ZO_SIN				= 6;
	public const int ZO_ESA				= 7;
	public static int detailChara		= 0;
	public static int battleChara		= 0;
	public static int zukanBusy			= 0;
	public static int changeChara		= 0;
	public static bool zukanFirst		= false;
	public static int metaGold			= 0;
	public static int metaSucv			= 0;
	public static int metaSyurui		= 0;
	public static int metaEXP			= 0;
	public static int metaMAX			= 0;
	public static int[] metaResult		= new int[6];
	public static int[] metaNew			= new int[6];
	public static int chaResult			= 0;
	public static int zukanResult		= 0;
	public static int zukanResultNum	= 0;
	public static int zukanResultCur	= 0;
	public static int zukanResultSer	= 0;
	public static int zukanResultStep	= 0;
	public static int zukanTarget		= 0;
	public static float zdexPos1		= 0f;
	public static float zdexPos2		= 0f;
	public static float zdexPos3		= 0f;
	public static int zdexStep1			= 0;
	public static int zdexStep2			= 0;
	public static int zdexStep3			= 0;
	public static UnityEngine.GameObject[] zukanObject = new UnityEngine.GameObject[8];
	public static UnityEngine.GameObject[] battleObject= new UnityEngine.GameObject[8];

	public static int chapan			= 0;
	public static int chaStep			= 0;
	public static float chaY			= 0f;
	public static float chaAngle		= 0f;
	
	public const int MUT_NADE			= 0;
	public const int MUT_GOHAN			= 4;
	public const int MUT_TOUCH			= 9;
	public const int MUT_OFF_SLEEP		= 12;
	public const int MUT_OFF_KABI		= 13;
	public const int MUT_TIME_STATE		= 14;
	public const int MUT_TIME_OTHER		= 17;
	public const int MUT_TIME_ETC		= 19;

	public const int TUME_BOOT			= 0;
	public const int TUME_BOOT2			= 1;
	public const int TUME_IN_KIJI		= 2;
	public const int TUME_NG_KIJI		= 3;
	public const int TUME_IN_GU			= 4;
	public const int TUME_NG_GU			= 5;
	public const int TUME_SETU_FIRE		= 6;
	public const int TUME_WANT_TURN		= 7;
	public const int TUME_TURN_AFTER	= 8;
	public const int TUME_FUNE_MADA		= 9;
	public const int TUME_FUNE			= 10;
	public const int TUME_YAKETA		= 11;
	public const int TUME_FUNE_MADA2	= 12;
	public const int TUME_FUNE_SPACE	= 14;
	public const int TUME_SIAGE_TOP		= 15;
	public const int TUME_SIAGE_2ND		= 16;
	public const int TUME_RESULT_NG		= 17;
	public const int TUME_TOP_NG		= 18;
	public const int TUME_RESULT_OK		= 20;
	public const int TUME_RESULT_CTAN	= 25;
	public const int TUME_WARN_FULLD	= 28;
	public const int TUME_OSEWA_GO		= 29;
	public const int TUME_WARN_GUV		= 30;
	public const int TUME_WARN_TOPV		= 31;
	public const int TUME_SIAGE_NG		= 32;
	public const int TUME_GUIN_NG		= 33;
	public const int TUME_WARN_FULL1	= 34;
	public const int TUME_WARN_FULL2	= 35;
	public const int TUME_WARN_PRESENT	= 36;
	public const int TUME_SLEEP_CORO	= 38;
	public const int TUME_DEAD_CORO		= 39;
	public const int TUME_NEED_SAVE		= 40;
	public const int TUME_OKOZUKAI		= 41;
	public const int TUME_TANE_EMPTY	= 42;
	public const int TUME_OKOZUKAI_NG	= 46;
	public const int TUME_GUZAI_INSU	= 48;
	public const int TUME_INGAME_RECIPE	= 50;
	public const int TUME_ZUKAN_BUY_NOMONEY	= 52;
	public const int TUME_ZUKAN_BUY_FULL	= 53;
	public const int TUME_GET_TAKARA	= 54;
	public const int TUME_TANE_REVIEW	= 55;
	public const int TUME_BOOT_MES		= 58;
	public const int TUME_SEL_TARGET_NG	= 59;
	public const int TUME_TANE_MISSION	= 60;
	public const int TUME_EXP_SETUMEI	= 64;
	public const int TUME_EXP_NGTARGET	= 65;
	public const int TUME_IKUSEI_TMES	= 70;
	public const int TUME_IKUSEI_NG_RET	= 80;
	public const int TUME_IKUSEI_NG_SHOP	= 81;
	public const int TUME_IKUSEI_NG_GOHAN	= 82;
	public const int TUME_IKUSEI_NG_MAME	= 83;
	public const int TUME_IKUSEI_NG_KIROKU	= 84;
	public const int TUME_IKUSEI_NG_COOK	= 85;
	public const int TUME_OODAKO		= 86;
	public const int TUME_KAGUGET		= 88;
	public const int TUME_KAGUSET		= 90;
	public const int TUME_SKINSET		= 91;
	public const int TUME_FIRST_BATTLE	= 92;
	public const int TUME_NG_BATTLE		= 93;
	public const int TUME_KABI_BATTLE	= 94;
	public const int TUME_BATTLE_NGTARGET	= 95;
	public const int TUME_MAME_START	= 100;
	public const int TUME_TANE			= 102;
	public const int TUME_NAZO			= 105;
	public const int TUME_MIS_INGAME	= 106;
	public const int TUME_NO_RECIPE		= 107;
	public const int TUME_GENTEI_OFF	= 108;
	public const int TUME_GENTEI_ON		= 109;
	public const int TUME_BATTLE_HINT	= 110;
	public const int TUME_COROHIME_MAKE	= 115;
	public const int TUME_INFO_SWA_PARF	= 116;
	public const int TUME_MAME_KANSEI	= 118;
	public const int TUME_MINAMI		= 120;
	public const int TUME_GACHA_OSEWA_MAME	= 123;
	public const int TUME_GACHA_SODATI_MAME	= 124;
	public const int TUME_GACHA_KANSEI_MAME	= 125;
	public const int TUME_BUY_RECIPE	= 126;
	public const int TUME_MUT_NEW_CORO	= 128;
	public const int TUME_MUT_BOSS		= 129;
	public const int TUME_YOGA_START	= 130;
	public const int TUME_YOGA_END		= 131;
	public const int TUME_YOGA_NOT		= 132;
	public const int TUME_YOGA_TIMEUP	= 133;
	public const int TUME_ABAT_NOT		= 134;
	public const int TUME_ABAT_OPEN		= 135;
	public const int TUME_ABAT_ITEM		= 136;
	public const int TUME_ABAT_STEP		= 137;
	public const int TUME_BUTTON_MIYA	= 138;
	public const int TUME_BUTTON_SLEEP	= 139;
	public const int TUME_OKOZUKAI_FG	= 140;
	public const int TUME_MUT_NEW_CORO_FG	= 141;
	public const int TUME_MUT_BOSS_FG	= 142;
	public const int TUME_WARN_PRESENT_FG	= 143;
	public const int TUME_TANE_MISSION_FG	= 144;
	public const int TUME_REVIEW_NEW_CORO	= 148;
	public const int TUME_COROMAO_MAKE	= 149;

	/// <summary>
	/// GAP_GEND is 256 and the GO_ names below are offsets from it, e.g. GAP_GO_SIAGE = 256 + 40 =
	/// 296, while GAP_GO_RESULT, GAP_GO_FAILED and GAP_GO_REMAKE sit at 512, 528 and 544.
	/// </summary>
	public const int GAP_INIT		= 0;
	public const int GAP_TOP		= 32;
	public const int GAP_GMAIN		= 64;
	public const int GAP_GEND		= 256;
	public const int GAP_GO_TOP		= GAP_GEND;
	public const int GAP_GO_TOP2	= GAP_GEND+1;
	public const int GAP_GO_TITLE	= GAP_GEND+4;
	public const int GAP_GO_SET		= GAP_GEND+16;
	public const int GAP_GO_SIAGE	= GAP_GEND+40;
	public const int GAP_GO_RESULT	= 512;
	public const int GAP_GO_FAILED	= 528;
	public const int GAP_GO_REMAKE	= 544;

	public static int gamePhase		= 0;
	public static int bakePhase		= 0;
	public static int playerAct		= 0;
	public static int countStatus	= 0;
	public static int countCheck	= 0;

	public static int tutoAct		= 0;
	public static int tutoPhase		= 0;
	public static int tutoComm		= 0;
	public static bool tutoStop		= false;

	public static int stampX		= 0;
	public static int stampY		= 0;

	public static int talkType		= 0;
	public static int[] menuLabel;
	public static int[] menuAtrib;
	public static int[] menuDance;
	public static int keepPhase		= 0;
	public static int clearMission	= 0;
	public static int resultMission	= 0;
	public static int battleGold	= 0;
	public static int battleResult	= 0;
	public static int battleItem	= 0;
	public static int TMFirst;
	public static float menuXPos	= 0f;
	public static float menuXTou	= 0f;
	public static float menuXVer	= 0f;

	public static int baseAct;
	public static int baseOld;
	public static int battleMode;
	public static int battleAdd;
	public const int BMD_SINGLE		= 0;
	public const int BMD_LOBBY		= 0x100;
	public const int BMD_TOWN		= 0x200;
	public const int BMD_SELECT		= 0x300;
	public const int BMD_MULTI		= 0x400;
	public const int BMD_AFTER		= 0x500;
	/// <summary>
	/// (mode &amp; BMD_VS_BIT) != 0 holds for BMD_VSLOBBY through BMD_VSAFTER (0x2100 to 0x2400)
	/// and for none of the modes above.
	/// </summary>
	public const int BMD_VS_BIT		= 0x2000;
	public const int BMD_VSLOBBY	= 0x2100;
	public const int BMD_VSSELECT	= 0x2200;
	public const int BMD_VSBATTLE	= 0x2300;
	public const int BMD_VSAFTER	= 0x2400;
	public static int townType;
	public static int abatEnemy;
	public static int abatSerial;
	public static int abatVolMy;
	public static int abatVolEne;
	public static int abatSerMy;
	public static int abatSerEne;
	public static int abat1P;
	public const int SIZEOF_ALI		= 8;
	public const int SIZEOF_ALF		= 8;
	public static int abatComVolm;
	public static int abatComGend;
	public static int[] abatComBuf;
	public const int SIZEOF_ACB		= 12;

	public static int[] buyBusy		= new int[2];
	public static int[] buySit		= new int[2];
	public static int[] buyTid		= new int[2];
	public static int buyLife		= 0;

	/// <summary>
	/// Number of soft-key slots, equal to RAYKEY_3; the SKEY_ codes reach 109, so they cannot serve
	/// as slot indices.
	/// </summary>
	public const int VOLM_SKEY			= 31;
	public const int SKEY_NULL			= 0;
	public const int SKEY_BASE			= 1;
	public const int SKEY_SPACE			= 1;
	public const int SKEY_TM_ZUKAN		= 2;
	public const int SKEY_TM_TANE=3;
	public const int SKEY_TM_FRIEND=4;
	public const int SKEY_TM_GACHA=5;
	public const int SKEY_TM_REFRI=6;
	public const int SKEY_TM_SHOP=7;
	public const int SKEY_TM_OPTION=8;
	public const int SKEY_TM_GSHOP=9;
	public const int SKEY_TM_YGACHA		= 10;
	public const int SKEY_TM_ABATTLE	= 11;
	public const int SKEY_TEP_MENU		=12;
	/// <summary>
	/// Several SKEY names share a code: 1, 12, 13, 66, 67 and 68 each have two names.
	/// </summary>
	public const int SKEY_YAN_GRB		=12;
	public const int SKEY_TEP_YAKETA	=13;
	public const int SKEY_YAN_GRS		=13;
	public const int SKEY_TEP_RECIPE	=14;
	public const int SKEY_TEP_MADA		=15;
	public const int SKEY_SI_KANSEI		=17;

	public const int SKEY_TUBU			=18;

	public const int SKEY_BIG_MENU		=19;

	public const int SKEY_TMO_YGACHA	=23;

	public const int SKEY_ABAT_YMIRU	=24;
	public const int SKEY_ABAT_ENEMY	=25;
	public const int SKEY_ABAT_MIYA		=26;
	public const int SKEY_ABAT_KOUSAN	=27;

	public const int SKEY_SH_MINUS		=31;
	public const int SKEY_SH_PLUS		=32;
	public const int SKEY_SH_JUMP1		=33;
	public const int SKEY_SH_JUMP2		=34;

	public const int SKEY_LITEST		=35;

	public const int SKEY_GA_NOR		=37;
	public const int SKEY_GA_SPE		=38;
	public const int SKEY_GA_NOR2		=39;
	public const int SKEY_GA_SPE2		=40;
	public const int SKEY_GA_LEFT		=41;
	public const int SKEY_GA_RIGHT		=42;
	public const int SKEY_GA_LEFT2		=43;
	public const int SKEY_GA_RIGHT2		=44;
	public const int SKEY_GA_GO			=45;

	public const int SKEY_STR_BUTTON	=46;
	public const int SKEY_STR_BUTTON_NAR=48;
	public const int SKEY_STR_BUTTON_NAR2=49;
	public const int SKEY_STR_BUTTON_MID=50;
	public const int SKEY_RA_TANE		=54;
	public const int SKEY_RA_ALLP		=55;
	public const int SKEY_RA_FRIEND		=56;
	public const int SKEY_RA_WEEK		=57;
	public const int SKEY_RA_EDAY		=58;
	public const int SKEY_RA_SCORE		=59;
	public const int SKEY_RA_HAPPY		=60;

	public const int SKEY_ROOM_R		=61;
	public const int SKEY_ROOM_B		=62;
	public const int SKEY_ROOM_Y		=63;
	public const int SKEY_ROOM_P		=64;
	public const int SKEY_ROOM_G		=65;
	public const int SKEY_YAN_BIG		=66;
	public const int SKEY_YAN_COOK		=66;
	public const int SKEY_YAN_MID		=67;
	public const int SKEY_YAN_SHOP		=67;
	public const int SKEY_YAN_MIDO		=68;
	public const int SKEY_YAN_GSHOP		=68;
	public const int SKEY_YAN_SMA		=69;
	public const int SKEY_YAN_MIN		=70;
	public const int SKEY_YAN_MINB		=71;
	public const int SKEY_YAN_SEISAN	=72;
	public const int SKEY_YAN_KITCHIN	=73;
	public const int SKEY_YAN_MODORU	=74;
	public const int SKEY_YAN_MOTI		=75;
	public const int SKEY_YAN_NEXT		=76;
	public const int SKEY_ROOM_GOHAN	=77;
	public const int SKEY_ROOM_MAME		=78;
	public const int SKEY_YAN_KETTEI	=79;
	public const int SKEY_YAN_KONA		=80;
	public const int SKEY_ZDETAIL		=83;
	public const int SKEY_DIA_CLOSE		=84;
	public const int SKEY_DIA_BUT		=85;
	public const int SKEY_DIA_BUT2		=86;
	public const int SKEY_DIA_BUT3		=87;
	public const int SKEY_OSI_CEN		=88;
	public const int SKEY_OSI_BACK		=89;
	public const int SKEY_OSI_NEXT		=90;
	public const int SKEY_OVS_BUY		=91;
	public const int SKEY_OVS_ACT		=92;
	public const int SKEY_OVS_SEL		=93;
	public const int SKEY_OVS_DST		=94;
	public const int SKEY_OVS_GO		=95;
	public const int SKEY_OVS_BAT		=96;
	public const int SKEY_OVS_RET		=97;
	public const int SKEY_TITLE_STA		=98;
	public const int SKEY_TITLE_GAM		=99;
	public const int SKEY_TITLE_MOV		=100;
	public const int SKEY_NR_COOK		=102;
	public const int SKEY_NR_OSEWA		=103;
	public const int SKEY_NR_BAT		=104;
	public const int SKEY_NR_HIKI		=105;
	public const int SKEY_NR_SLEEP		=106;
	public const int SKEY_NR_SLOFF		=107;
	public const int SKEY_NR_TANE		=108;
	public const int SKEY_NR_MASK		=109;

	public const int SKEYP_0	=	0;
	public const int SKEYP_1	=	1;
	public const int SKEYP_2	=	2;
	public const int SKEYP_3	=	3;
	public const int SKEYP_4	=	4;
	public const int SKEYP_5	=	5;
	public const int SKEYP_6	=	6;
	public const int SKEYP_7	=	7;
	public const int SKEYP_8	=	8;
	public const int SKEYP_9	=	9;
	public const int SKEYP_10	=	10;
	public const int SKEYP_11	=	11;
	public const int SKEYP_12	=	12;
	public const int SKEYP_13	=	13;
	public const int SKEYP_14	=	14;
	
	/// <summary>
	/// Soft-key levels: slots 0 to 14 form the base, 15 to 22 the first overlay and 23 to 30 the
	/// second, eight slots for each overlay.
	/// </summary>
	public const int RAYKEY_0	=	0;
	public const int RAYKEY_1	=	15;
	public const int RAYKEY_2	=	23;
	public const int RAYKEY_3	=	31;
	
	/// <summary>
	/// skeySetRoot reads SKA_STOP and SKA_DOWN and strips them before storing a code; the other SKA
	/// bits stay in softData, and SKA_BIG, being 0, adds nothing.
	/// </summary>
	public const int SKA_FLIP			= 0x100;
	public const int SKA_WALL			= 0x200;
	public const int SKA_STOP			= 0x400;
	public const int SKA_BIG			= 0;
	public const int SKA_DOWN			= 0x800;
	public const int SKA_DARK			= 0x1000;
	public const int SKA_NOUI			= 0x4000;
	public const float RE_TUMY			= 570f;

	/// <summary>
	/// OF12 (0x1000) is the fadeStep value that setFade and checkFade take to mean a finished fade.
	/// </summary>
	public const int OF16				= 0x10000;
	public const int OF12				= 0x1000;
	/// <summary>
	/// Bit 0x80 separates FADEOUT (0x81) from FADEIN (1); setFade and checkFade test only that bit.
	/// </summary>
	public const int FADEIN				= 1;
	public const int FADEOUT			= 0x81;
	public const int FADEOFF			= 0;
	public const int FTYPE_UD			= 0;
	public const int FTYPE_LR			= 1;
	public const int GEOMODE_0			= 0;
	public const int GEOMODE_1			= 1;
	public const int GEOMODE_2			= 2;

	/// <summary>
	/// Length of recordData; REC_GUZAIVOL at 2560 is the highest REC_ index.
	/// </summary>
	public const int RECDATA_SIZE		= 4096;
	public const int REC_TUTO			= 0;
	public const int REC_BOOT_COUNT		= 1;
	public const int REC_TUTOBIT		= 2;
	public const int BIT_TUTO_SASA3		= 2;
	public const int BIT_TUTO_SPACE		= 3;
	public const int BIT_TUTO_COROHIME	= 6;
	public const int BIT_TUTO_COROMAO	= 7;
	public const int BIT_TUTO_SAU		= 8;
	public const int BIT_TUTO_SLEEP		= 11;
	public const int BIT_TUTO_TARGET	= 12;
	public const int BIT_TUTO_LEVEL		= 13;
	public const int BIT_TUTO_DEAD		= 14;
	public const int BIT_TUTO_SWA_PARF	= 15;
	public const int BIT_TUTO_EXP		= 16;
	public const int BIT_TUTO_KABI		= 17;
	public const int BIT_TUTO_TANE_IN	= 18;
	public const int BIT_TUTO_TANE_OUT	= 19;
	public const int BIT_TUTO_MINAMI	= 20;
	public const int BIT_TUTO_SAVE		= 28;
	public const int REC_USERID			= 3;
	public const int REC_TEPS			= 4;
	public const int REC_GOLD			= 5;
	public const int REC_HINTBIT		= 6;
	public const int BIT_HINT_MAME_OSEWA	= 0;
	public const int BIT_HINT_MAME_SODATI	= 1;
	public const int BIT_HINT_MAME_KANSEI	= 2;
	public const int BIT_HINT_BUTTON_MIYA	= 3;
	public const int BIT_HINT_BUTTON_SLEEP	= 4;
	public const int BIT_HINT_TICKET_MIYA	= 5;
	public const int BIT_HINT_INGA_RECIPE	= 8;
	public const int BIT_HINT_INGA_RECIPE2	= 9;
	public const int BIT_HINT_GUZAI_INSU	= 10;
	public const int BIT_HINT_GUZAI_INSU2	= 11;
	public const int BIT_HINT_ABATTLE	= 12;
	public const int BIT_HINT_FULLD		= 13;
	public const int BIT_HINT_YOGA		= 14;
	public const int BIT_HINT_YOGABOT	= 15;
	public const int BIT_HINT_OODAKO	= 16;
	public const int BIT_HINT_KAGET		= 17;
	public const int BIT_HINT_SKIN		= 18;
	public const int BIT_HINT_KAGTUT	= 19;
	public const int BIT_HINT_SKITUT	= 20;
	public const int BIT_HINT_FULLDM	= 21;
	public const int BIT_HINT_ABAT_STEP	= 23;
	public const int BIT_HINT_BHINT		= 24;
	public const int BIT_HINT_TAKARA	= 29;
	public const int REC_REVIEW_VER		= 7;
	public const int REC_KIJI			= 8;
	public const int REC_KIJITIME		= 9;
	public const int REC_KIJIS			= 10;
	public const int REC_SIKOMI			= 12;
	public const int REC_SVBACK			= 13;
	public const int REC_GACHASER		= 14;
	public const int REC_GACHATIME		= 15;
	public const int REC_GBUFFER		= 16;
	public const int REC_TOKUS_VER		= 23;
	public const int REC_TANETA			= 24;
	public const int REC_YOTARGET		= 25;
	public const int REC_TANEMIS		= 26;
	public const int REC_BATSIZE		= 27;
	public const int REC_BATTIME		= 28;
	public const int REC_BATCOUNT		= 29;
	public const int REC_BATREW			= 30;
	public const int REC_VBATVOLM		= 31;
	public const int REC_ITEM_MAX		= 32;
	public const int REC_ITEM_ALL		= 33;
	public const int REC_FURI_ST		= 34;
	public const int REC_ZAKKA_ST		= 35;
	public const int REC_TICKM_COU		= 39;
	public const int REC_GTAKO_COU		= 40;
	public const int REC_GTAKOBIT		= 44;
	public const int BIT_GTAKO_HAVE		= 0;
	public const int BIT_GTAKO_RECIPE	= 4;
	public const int BIT_GTAKO_POP		= 8;
	public const int REC_SVER			= 46;
	public const int REC_COSW			= 47;
	public const int REC_THIST			= 48;
	public const int REC_ABAT_SELT		= 70;
	public const int REC_ABAT_VAR		= 71;
	public const int REC_ABAT_SER		= 72;
	public const int REC_ABAT_CUR		= 75;
	public const int REC_ABAT_HP		= 76;
	public const int REC_ABAT_ITEM		= 77;
	public const int REC_NAME			= 80;
	public const int REC_HISCORE		= 85;
	public const int REC_HAPPY			= 86;
	public const int REC_SEX			= 87;
	public const int REC_SNDMAP			= 88;
	public const int REC_KHAPPY			= 95;
	public const int REC_BATHIST		= 96;
	public const int REC_GACHACOU		= 106;
	public const int REC_TAKARA			= 108;
	public const int REC_YGDOUBLE		= 110;
	public const int REC_FG_LOG			= 111;
	public const int REC_GENTABLE		= 112;
	public const int REC_REVIEW2_V		= 153;
	public const int REC_FID			= 154;
	public const int REC_GENTEI			= 155;
	public const int REC_ABAT_TOWN		= 156;
	public const int REC_UPDATEV		= 184;
	public const int REC_UPDATEM		= 185;
	public const int REC_KGOLD			= 186;
	public const int REC_KGTID			= 187;
	public const int REC_ABAT_MAIN		= 188;
	public const int REC_ABAT_TMAP		= 192;
	public const int ABAT_TOWN_VOLM		= 16;
	public const int REC_GENGAC			= 256;
	public const int REC_GENGAC_BUF		= 258;
	public const int REC_GENGEM			= 288;
	public const int REC_GENGEM_BUF		= 289;
	public const int REC_UGTID			= 317;
	public const int REC_UGVOLM			= 318;
	public const int REC_GENSHOP		= 319;
	public const int REC_GENSHOP_BUF	= 320;
	public const int REC_ABAT_HIST		= 352;
	public const int REC_USEGOLD		= 384;
	public const int REC_VBATLOG		= 512;
	public const int REC_GUZAI			= 1024;
	public const int REC_GUZAIVOL		= 2560;

	public static int[] recordData		= new int[RECDATA_SIZE];
	public static int[][] recordBake	= new int[BAKE_VOLM][];
	/// <summary>
	/// 212 rows whose inner arrays start null.
	/// </summary>
	public static int[][] zukanData		= new int[212][];
	public static int[][] takoHeat		= new int[6][];
	public static float[] takoAngle		= new float[24];
	public static long[] timeBox		= new long[8];
	public static int[] sitBuffer		= new int[30];

	public const int COL_WHITE			= 0xFFFFFF;
	public const int COL_BLACK			= 0;
	public const int COL_FADE1			= 0x041804;
	public const int COL_NDIA_IN		= 0x206030;
	public const int COL_NDIA_OUT		= 0x206030;

	/// <summary>
	/// Anchor flags combine with |: ANC_HVCENTER 10 is ANC_HCENTER 2 | ANC_VCENTER 8, ANC_HVFLIP 48
	/// is 16 | 32, and ANC_ALLCENTER 138 is 128 | 8 | 2.
	/// </summary>
	public const int ANC_NULL			= 0;
	public const int ANC_LEFT			= 0;
	public const int ANC_RIGHT			= 1;
	public const int ANC_HCENTER		= 2;
	public const int ANC_TOP			= 0;
	public const int ANC_BOTTOM			= 4;
	public const int ANC_VCENTER		= 8;
	public const int ANC_HVCENTER		= 10;
	public const int ANC_HFLIP			= 16;
	public const int ANC_VFLIP			= 32;
	public const int ANC_HVFLIP			= 48;
	public const int ANC_ROT180			= 48;
	public const int ANC_ROT90			= 64;
	public const int ANC_FROT90			= 80;
	public const int ANC_ROT270			= 96;
	public const int ANC_FROT270		= 112;
	public const int ANC_CENTER			= 128;
	public const int ANC_AOFF			= 4096;
	public const int ANC_SLAVE			= 16384;
	public const int ANC_UI				= 32768;
	public const int ANC_ALLCENTER		= 138;
	public const int ANC_GSIZE			= 256;
	/// <summary>
	/// Later names reuse earlier bits, such as ANC_MINI, ANC_NOSIZE and ANC_PCENTER at 64 like
	/// ANC_ROT90, so a bit's meaning depends on the routine that reads it.
	/// </summary>
	public const int ANC_MINI			= 64;
	public const int ANC_HALL			= 256;
	public const int ANC_WALL			= 16;
	public const int ANC_COLOR			= 32;
	public const int ANC_NOSIZE			= 64;
	public const int ANC_SLIDE			= 128;
	public const int ANC_OUTY			= 32;
	public const int ANC_PCENTER		= 64;
	public const int ANC_UPICK			= 128;
	public const int ANC_UV2			= 16;

	public const int TEXOM_TRACE		= 200;
	public const int TEXOM_MULTIA		= 100;
	public const int TEXOM_OVER			= 0;
	public const int TEXOM_TRANS		= -1;
	public const int TEXOM_ADD			= -2;
	public const int TEXOM_HALF			= -3;
	public const int TEXOM_DARK			= -4;
	public const int TEXOM_LIGHT		= -5;
	public const int TEXOM_ALPHA		= -6;
	public const int TEXOM_MULTI		= -7;

	public const int DONA_MONEY			= 0;
	public const int DONA_REFRI			= 2;
	public const int DONA_TANE			= 4;
	public const int DONA_SCRBAR		= 6;
	public const int DONA_MASK			= 10;
	public const int DONA_SUSP			= 13;

	/// <summary>
	/// makeRandom can return max itself, so that case is moved to max - 1, keeping results in 0 to
	/// max - 1; a max of 0 yields -1.
	/// </summary>
	public static int makeRandomInt(int max)	{ int a = (int)GameContext.makeRandom(max); return (a != max) ? a : a-1; }
	/// <summary>
	/// Random.value lies in 0 to 1 inclusive, so the result lies in 0 to max inclusive.
	/// </summary>
	public static float makeRandom(float max) { return Random.value*max; }

	/// <summary>
	/// Splits a number into eight decimal digits in convBuffer[0..7], most significant first: 1234
	/// gives 0,0,0,0,1,2,3,4.
	/// </summary>
	public void convBCD(int i){
		// Negative and over-eight-digit values both become 99999999, so the digits are all 9
		// instead of a wrapped or signed form.
		if (i < 0 || i > 99999999) i = 99999999;
		convBuffer[0] = (byte)(i/10000000);		i = i%10000000;
		convBuffer[1] = (byte)(i/1000000);		i = i%1000000;
		convBuffer[2] = (byte)(i/100000);		i = i%100000;
		convBuffer[3] = (byte)(i/10000);		i = i%10000;
		convBuffer[4] = (byte)(i/1000);			i = i%1000;
		convBuffer[5] = (byte)(i/100);			i = i%100;
		convBuffer[6] = (byte)(i/10);			i = i%10;
		convBuffer[7] = (byte)(i);
	}

	/// <summary>
	/// Angle in degrees from the first point to the second, from 0 up to but not including 360;
	/// Atan2 gives -180 to 180 and the second branch lifts the negative half.
	/// </summary>
	public float setDIR(float x1, float y1, float x2, float y2) {
		float	a = Mathf.Atan2(y2-y1, x2-x1);
		if (a >= 0.0f) return a*180.0f/Mathf.PI;
		// For a negative angle a, (a + PI) in degrees plus 180 equals a + 360: a = -PI/2 gives 90
		// + 180 = 270.
		return (a + Mathf.PI)*180.0f/Mathf.PI + 180.0f;
	}
	
	/// <summary>
	/// Square root truncated toward zero, e.g. SQR(10) = 3.
	/// </summary>
	public int SQR(int i){ return (int)Mathf.Sqrt((float)i); }
	
	/// <summary>
	/// Bounds v to low..high; when low exceeds high the second test wins and high comes back
	/// whatever v is.
	/// </summary>
	public static int clamp(int v, int low, int high) {
		if (v < low) v = low;
		if (v > high) v = high;
		return v;
	}

	/// <summary>
	/// Absolute difference of the two ints, e.g. sabun(3, 8) = 5.
	/// </summary>
	public int sabun(int i1,int i2) { return (i1 > i2) ? (i1 - i2) : (i2 - i1); }
	public static int selMax(int a, int b) { return (a > b) ? a : b; }
	public static int selMin(int a, int b) { return (a < b) ? a : b; }
	
	/// <summary>
	/// Steps i1 toward i2 by at most lim: i1 = 10, i2 = 3, lim = 4 gives 6; with i2 = 8 the gap of
	/// 2 is within lim and 8 is returned.
	/// </summary>
	public int limitABS(int i1, int i2, int lim) {
		if (i1 == i2) return i1;
	    if (i1 < i2) {
	        if ((i1 + lim) < i2) return (i1 + lim);
	        return i2;
	    }
	    if ((i1 - lim) > i2) return (i1 - lim);
    	return i2;
	}

	/// <summary>
	/// Fills the whole array; dt 0 takes the Array.Clear path, which leaves the same zeros the loop
	/// would.
	/// </summary>
	public void fillArray(int[] ar, int dt) {
		if (dt == 0) System.Array.Clear(ar,0, ar.Length);
		else for (int i = 0; i < ar.Length; i++) ar[i] = dt;
	}
	/// <summary>
	/// Fills vol entries from st with dt, trimming vol at the array's end and doing nothing if st
	/// is already past it: length 10, st 8, vol 5 fills indexes 8 and 9.
	/// </summary>
	public void fillArray(int[] ar, int st, int vol, int dt) {
		if ((st+vol) > ar.Length) {
			if (st >= ar.Length) return;
			vol = ar.Length - st;
		}
		if (dt == 0) System.Array.Clear(ar, st, vol);
		else for (int i = st; i < (st+vol); i++) ar[i] = dt;
	}
	
	/// <summary>
	/// Swaps each entry of st..st+vol-1 with an entry of the same range picked by
	/// makeRandomInt(vol), so values are only rearranged, never lost; vol 0 leaves the array alone.
	/// </summary>
	public void shuffleArray(int[] ar, int st, int vol) {
		int ii, nn, en = st+vol;
		for (int i = st; i < en; i++) {
			ii = makeRandomInt(vol);
			nn = ar[st+ii];	ar[st+ii] = ar[i];	ar[i] = nn;
		}
	}

	/// <summary>
	/// Same exchange pass for float arrays.
	/// </summary>
	public void shuffleArray(float[] ar, int st, int vol) {
		int ii, en = st+vol;
		float nn;
		for (int i = st; i < en; i++) {
			ii = makeRandomInt(vol);
			nn = ar[st+ii];	ar[st+ii] = ar[i];	ar[i] = nn;
		}
	}

	/// <summary>
	/// Reads a signed big-endian 16-bit value at pt and pt + 1: the first byte is sign-extended and
	/// shifted up, the second added unsigned, so bytes 0xFF, 0xFE give (-1 &lt;&lt; 8) + 254 = -2.
	/// </summary>
	public int readShort(byte[] buf,int pt) {
		int	ns = buf[pt];	if (ns >= 0x80) ns -= 256;
		ns = (ns<<8) + (buf[pt+1]&0xFF);
		return ns;
	}
	
	/// <summary>
	/// Sixteen-entry nibble tables, read by encoSub and decoSub respectively.
	/// </summary>
	private int[] TBL_ENCO = new int[] {5,9,1,8,3,6,12,2,15,0,14,7,10,4,13,11};
	private int[] TBL_DECO = new int[] { 9,2,7,4,13,0,5,11,3,1,12,15,6,14,10,8};
	
	/// <summary>
	/// Rotates the four bytes so the lowest moves to the top and the others shift down one place,
	/// each passed through encoSub: byte order a b c d becomes d a b c.
	/// </summary>
	public int encoInt(int dt) {
		int a = (dt>>24)&0xFF;
		int b = (dt>>16)&0xFF;
		int c = (dt>>8)&0xFF;
		int d = (dt>>0)&0xFF;
		return (encoSub(d)<<24) | (encoSub(a)<<16) | (encoSub(b)<<8) | (encoSub(c)<<0);
	}
	/// <summary>
	/// Reads the bytes in the rotated order encoInt writes, runs each through decoSub, and puts the
	/// top byte back at the bottom and the others up one place.
	/// </summary>
	public int decoInt(int dt) {
		int a = (dt>>24)&0xFF;
		int b = (dt>>16)&0xFF;
		int c = (dt>>8)&0xFF;
		int d = (dt>>0)&0xFF;
		return (decoSub(b)<<24) | (decoSub(c)<<16) | (decoSub(d)<<8) | (decoSub(a)<<0);
	}
	/// <summary>
	/// Looks up each nibble of one byte in the table and swaps their places: the high nibble's
	/// entry becomes the low nibble and the low nibble's entry the high one. Entries are 0 to 15,
	/// so the result stays within a byte.
	/// </summary>
	private int encoSub(int dt) { return TBL_ENCO[(dt>>4)&0xF] + (TBL_ENCO[dt&0xF]<<4); }
	private int decoSub(int dt) { return TBL_DECO[(dt>>4)&0xF] + (TBL_DECO[dt&0xF]<<4); }
	
	/// <summary>
	/// Keeps only the low 24 bits of dt, adds a check byte equal to the sum of those three bytes
	/// modulo 256, and stores the four bytes reordered and passed through encoSub as one int; bits
	/// 24 to 31 of the input are discarded.
	/// </summary>
	public int encoCS(int dt) {
		int aa = (dt>>16) &0xFF;
		int bb = (dt>>8) &0xFF;
		int cc = (dt>>0) &0xFF;
		int dd = (aa+bb+cc)&0xFF;
		return (encoSub(cc)<<24) | (encoSub(dd)<<16) | (encoSub(aa)<<8) | (encoSub(bb)<<0);
	}
	/// <summary>
	/// Reverses the byte layout of encoCS after decoSub; the second stored byte is the check value
	/// and is compared below with the sum of the other three modulo 256.
	/// </summary>
	public int decoCS(int dt) {
		int aa = decoSub((dt>>24)&0xFF);
		int bb = decoSub((dt>>16)&0xFF);
		int cc = decoSub((dt>>8) &0xFF);
		int dd = decoSub((dt>>0) &0xFF);
		// A mismatched check makes the method return 0.
		if (bb != ((cc+dd+aa) &0xFF)) return 0;
		// Rebuilds the 24-bit value and fills the top byte with 0 or 255 by testing cc, the byte
		// that becomes bits 16 to 23, against 128, so a value with bit 23 set comes back negative.
		bb = (cc<128) ? 0: 255;
		return (bb<<24) | (cc<<16) | (dd<<8) | (aa);
	}

	/// <summary>
	/// Triangle wave from dTiming: rises 0..w and falls back, one step every t frames, period 2 * w
	/// * t frames; w = 3, t = 2 gives 0,0,1,1,2,2,3,3,2,2,1,1 and repeats.
	/// </summary>
	public int vive(int w, int t) {
		int	a = w*2;
		t = (dTiming/t)%a;	return (t <= w) ? t : (a-t);
	}
	/// <summary>
	/// Same wave shifted by z steps; a shift of w starts the wave at its peak.
	/// </summary>
	public int vive2(int w, int t,int z){
		int	a = w*2;
		t = ((dTiming/t)+z)%a;	return (t <= w) ? t : (a-t);
	}
	/// <summary>
	/// Triangle wave over a counter g supplied by the caller instead of dTiming.
	/// </summary>
	public int viveOut(int g,int w, int t) {
		int	a = w*2;
		t = (g/t)%a;	return (t <= w) ? t : (a-t);
	}
	/// <summary>
	/// Shifted form of viveOut, the counter counterpart of vive2.
	/// </summary>
	public int vive2Out(int g,int w, int t,int z){
		int	a = w*2;
		t = ((g/t)+z)%a;	return (t <= w) ? t : (a-t);
	}
	
	/// <summary>
	/// Leaves in mesvec2 a unit direction that jumps among five angles as g / t grows, in the order
	/// 0, 2, 4, 1, 3 fifths of a turn, turned further by z turns; with z = 0 and g / t = 1 the
	/// angle is 2/5 of a turn, 144 degrees.
	/// </summary>
	public void gobou(int g, int t,float z) {
		float x = (((((g/t)%5)*2)%5)/5f + z)*3.141592653f*2f;
		mesvec2.x = Mathf.Cos(x);
		mesvec2.y = Mathf.Sin(x);
	}

	public static void DEBUG_PRINT(string str) {
	}

////////////
public static int nextAt	= 0;
public static int priAt;
/// <summary>
/// Live actor count: makeAct adds one and killAct removes one.
/// </summary>
public static int actVolm;
/// <summary>
/// Head and length of the free list of normal slots; initActSystem starts them at slot 1 and 35.
/// </summary>
public static int ab_AkiLink;
public static int ab_AkiVolm;
/// <summary>
/// Flags ORed into a routine number for nextProcess: ACT_DELETE removes the other actors and
/// BASE_CLEAR clears the base actor first; nextProcess strips both before storing the number.
/// </summary>
public const int ACT_DELETE	= 0x20000000;
public const int BASE_CLEAR	= 0x10000000;
/// <summary>
/// Marks an actor type as an effect: makeAct gives it AS_EFFECT status, refuses it when no normal
/// slot is free, and may evict an existing effect to make room for a non-effect.
/// </summary>
public const int EFFECT_ACT	= 0x40000000;
/// <summary>
/// Clears bits 30 and 31, so EFFECT_ACT is removed from the stored routine number.
/// </summary>
public const int MASK_ACTFIX= 0x3FFFFFFF;
/// <summary>
/// Picks the handler group from a routine number for moveAct: GAME_ESCAPE 0x20F0 masks to 0x2000,
/// ACTNO_GAME.
/// </summary>
public const int MASK_ACTNO	= 0xFF00;
public const int MASK_ACTPHASE	= 0xFF;
public const int PROCESS_STACK	= 16;
public const int PL_LOCAL0	= 0;
public const int PL_LOCAL1	= 1;
public const int PL_LOCAL2	= 2;
public const int PL_LOCAL3	= 3;
public const int PHP_SUBCALL	= 0xF000;
/// <summary>
/// Phase that clearAct passes to moveAct so a routine flagged AD_WANTEND gets a last call before
/// its slot is cleared.
/// </summary>
public const int PHP_ACTEND	= 0xFFFF;

	/// <summary>
	/// In routine numbers the part under MASK_ACTNO names the handler group and the rest is the
	/// entry: TOP_MENU = 512 + 40 = 0x228, whose 0xFF00 part 0x200 is ACTNO_TITLE.
	/// </summary>
	public const int AGROUP_0		= 0x100;
	public const int TINIT_MAIN	= (ACTNO_TITLE+0);
	public const int TITLE_MAIN_A = (ACTNO_TITLE+10);
	public const int TITLE_MAIN = (ACTNO_TITLE+30);
	public const int TOP_MENU	= (ACTNO_TITLE+40);
	public const int TOP_MENU_NOFX	=(ACTNO_TITLE+41);
	public const int ACTNO_TITLE	= 512;
	public const int ACTNO_MENU	= 1024;

	public const int AGROUP_1		= 0x2000;
	public const int GAME_MAIN	= (AGROUP_1|10);
	public const int GAME_AGAIN	= (AGROUP_1|20);
	public const int GAME_ESCAPE	= (AGROUP_1|240);
	public const int GAME_ESCAPE_S	= (AGROUP_1|241);
	public const int GAME_ESCAPE_I	= (AGROUP_1|242);
	public const int GAME_ESCAPE_IS	= (AGROUP_1|243);
	public const int NEXT_SCENE	= (AGROUP_1|245);
	public const int NEXT_SCENE_S	= (AGROUP_1|246);
	public const int NEXT_SCENE_I	= (AGROUP_1|247);
	public const int NEXT_SCENE_IS	= (AGROUP_1|248);
	/// <summary>
	/// ACTNO_SUB + 248 = 0x2FF8, so this routes to procSub, not to procGame like the GAME_ESCAPE
	/// codes above.
	/// </summary>
	public const int GAME_ESCAPE_END	= (ACTNO_SUB+248);
	public const int DIALOG_TIME	= (ACTNO_SUB+10);
	public const int DIALOG_SELECT	= (ACTNO_SUB+11);
	public const int DIALOG_ERASE	= (ACTNO_SUB+12);
	public const int DIALOG_WIIN	= (ACTNO_SUB+13);
	public const int RECODE_MAIN	= (ACTNO_SUB+20);
	public const int COMUSEQ_MAIN	= (ACTNO_SUB+30);
	public const int OSIRASE_MAIN	= (ACTNO_SUB+40);
	public const int TUBUYAKI_MAIN	= (ACTNO_SUB+50);
	public const int COUT_MAIN		= (ACTNO_SUB+80);

	public const int ACTNO_GAME	= (AGROUP_1|0);
	public const int ACTNO_ZUKAN	= (AGROUP_1|512);
	public const int ACTNO_DATA	= (AGROUP_1|1024);
	public const int ACTNO_CONF	= (AGROUP_1|1536);
	/// <summary>
	/// SETTEI_MAIN equals ACTNO_CONF and PROF_MAIN equals ACTNO_DATA, so these routine numbers
	/// coincide with their group bases.
	/// </summary>
	public const int SETTEI_MAIN	= (AGROUP_1|1536);
	public const int TAKIRO_MAIN	= (AGROUP_1|1546);
	public const int PROF_MAIN	= (AGROUP_1|1024);
	public const int ZUKAN_MAIN	= (ACTNO_ZUKAN+10);
	public const int ZUKAN_RANKING	= (ACTNO_ZUKAN+20);
	public const int ZUKAN_ABAT		= (ACTNO_ZUKAN+30);
	public const int ZUKAN_CHARA	= (ACTNO_ZUKAN+60);
	public const int IKUSEI_CHARA	= (ACTNO_ZUKAN+100);
	public const int IKUSEI_SURVE	= (ACTNO_ZUKAN+110);
	public const int IKUSEI_PRESENT	= (ACTNO_ZUKAN+120);
	public const int IKUSEI_HART	= (ACTNO_ZUKAN+130);
	public const int IKUSEI_NAME	= (ACTNO_ZUKAN+140);
	public const int MIYA_PRECO		= (ACTNO_ZUKAN+150);
	public const int ACTNO_SHOP	= (AGROUP_1|2048);
	public const int ACTNO_JOY	= (AGROUP_1|2560);
	public const int ACTNO_BATTLE	= (AGROUP_1|3072);
	public const int ACTNO_ABAT	= (AGROUP_1|3584);
	public const int ACTNO_SUB=(AGROUP_1|3840);

	public const int AGROUP_2		= 0x4000;
	public const int ACTNO_GCONT	= (AGROUP_2|0);
	public const int GCONT_MAIN	= (AGROUP_2|0);
	public const int ACTNO_EFFECT	= (AGROUP_2|512);
	public const int EFFECT_JOUKI	= (ACTNO_EFFECT+0);
	public const int EFFECT_MIDASI	= (ACTNO_EFFECT+10);
	public const int EFFECT_MOTION	= (ACTNO_EFFECT+20);
	public const int EVO_TAKOYAKI	= (ACTNO_EFFECT+40);
	public const int EVO_CHARABAR	= (ACTNO_EFFECT+50);
	public const int DANCE_TAKO	= (ACTNO_EFFECT+60);
	public const int ACTNO_CHARA	= (AGROUP_2|1024);
	public const int BACKJOB_MAIN	= (ACTNO_GCONT+10);

	public const int SHOP_MAIN	= (ACTNO_SHOP+0);
	public const int REFRI_MAIN	= (ACTNO_SHOP+10);
	public const int GSHOP_MAIN	= (ACTNO_SHOP+20);
	public const int GACHA_MAIN	= (ACTNO_SHOP+40);

	public const int LOBBY_MAIN	= (ACTNO_ABAT+0);
	public const int ABAT_MAIN	= (ACTNO_ABAT+10);
	public const int LOBBY_VSBAT= (ACTNO_ABAT+20);

	public const int TANE_MAIN	= (ACTNO_JOY+0);
	public const int TANE_MISSION= (ACTNO_JOY+1);
	public const int TANE_SUB	= (ACTNO_JOY+10);

	public const int BATTLE_MAIN	= (ACTNO_BATTLE);
	public const int BATTLE_CORO	= (ACTNO_BATTLE+10);


	/// <summary>
	/// ORs 0x4000 with 0x5000, which already has that bit, so ACTNO_TUTO is 0x5000.
	/// </summary>
	public const int ACTNO_TUTO	= (AGROUP_2|0x5000);
	public const int TUTO_MAIN	= (ACTNO_TUTO+0);

public const int PAUSE_NONE	= 0xFF00;
public const int PAUSE_SYSTEM	= 0x1100;
public const int PAUSE_WINDOW	= 0x7300;
/// <summary>
/// AS_PROG_MASK covers the AS_SYSTEM, AS_WINDOW and AS_CHARA bits 0x100 to 0x400, AS_DRAW_MASK the
/// _D bits 0x1000 to 0x4000, and each _W value joins one bit from each.
/// </summary>
public const int AS_PROG_MASK	= 0xF00;
public const int AS_DRAW_MASK	= 0xF000;
/// <summary>
/// Slots with this status bit survive delLevelAct and delAllAct.
/// </summary>
public const int AS_SKEEP		= 0x40;
public const int AS_EFFECT		= 0x80;
public const int AS_SYSTEM		= 0x100;
public const int AS_WINDOW		= 0x100 << 1;
public const int AS_CHARA		= 0x100 << 2;
public const int AS_SYSTEM_D	= 0x100 << 4;
public const int AS_WINDOW_D	= 0x100 << 5;
public const int AS_CHARA_D		= 0x100 << 6;
public const int AS_SYSTEM_W	= AS_SYSTEM | AS_SYSTEM_D;
public const int AS_WINDOW_W	= AS_WINDOW | AS_WINDOW_D;
public const int AS_CHARA_W		= AS_CHARA | AS_CHARA_D;
public const int AS_BIT_DTASK	= 0xF000;
/// <summary>
/// Status bit that makes clearAct call the PHP_ACTEND phase; nextProcess also uses it to record the
/// base actor's previous routine in baseOld.
/// </summary>
public const int AD_WANTEND		= 0x10000;

	/// <summary>
	/// Resets the actor table: clears status, position and phase of every slot, strings slots 1 to
	/// 35 into the free list in order, and links the level markers to one another so every level
	/// starts empty.
	/// </summary>
	public void initActSystem() {
		int i;
		for (i = 0; i < AB_KOSU; i++) {
			AW_ASTS[i] = 0;
			ActorPosX[i] = 0f;
			ActorPosY[i] = 0f;
			AW_PHASE[i] = 0;
			// Slot 0 keeps its links; the back-link reset and free-list chaining start at 1.
			if (i == 0) continue;
			AW_BLINK[i] = 0;
			// Slots 36 to 40 get back link 0, marking them unused, but never join the free list.
			if (i >= AB_NORMAL) continue;
			AW_FLINK[i] = i+1;
		}
		// Ends the free list at slot 35 with 0.
		AW_FLINK[AB_NORMAL-1] = 0;
		ab_AkiLink = 1;
		ab_AkiVolm = AB_NORMAL-1;
		actVolm = 0;
		// Marker i's forward link is marker i + 1 and, for i of 1 or more, its back link is marker
		// i - 1, so each level's span between two markers starts with nothing in it.
		for (i = 0; i < AB_KANRI+1; i++) {
			ab_FLink[i] = AB_KOSU+i+1;
			ab_BLink[i] = AB_KOSU+i-1;
		}
	}

	/// <summary>
	/// Takes a slot, stores the routine number, status and hand, links it by pri and returns it, or
	/// 0 when no slot could be had. pri below 0x80 appends to level pri, 0x80 to 0xFF puts it first
	/// in level pri &amp; 0x7F, 0x100 to 0x1FF inserts after slot pri &amp; 0x7F, and higher values
	/// insert before slot pri &amp; 0x7F; e.g. 3 appends to level 3, 0x83 heads level 3.
	/// </summary>
	public int makeAct(int type, int pri, int hand) {
		int link, ix;
		// Reserved request: the low byte becomes the ordinary pri code and the slot is the first
		// of 36 to 39 with back link 0; when none of those is free the loop leaves ix at 40.
		if (pri >= AK_HEAVY) {
			pri &= 0xFF;
			for (ix = AB_NORMAL; ix < AB_KOSU-1; ix++) {
				if (AW_BLINK[ix] == 0) break;
			}
		} else {
			// No free normal slot: an effect request fails at once, while any other request evicts
			// the first effect actor in slots 1 to 35 and fails with 0 if there is none.
			if (ab_AkiVolm == 0) {
				if ((type & EFFECT_ACT) != 0) return 0;
				for (link = 1; link < AB_NORMAL; link++) {
					if ((AW_ASTS[link] & AS_EFFECT) != 0) {
						killAct(link);
						break;
					}
				}
				if (link >= AB_NORMAL) return 0;
			}
			// After an eviction, killAct has put the freed slot at the head of the free list, so
			// this picks it up.
			ix = ab_AkiLink;
		}
		// MASK_ACTFIX drops EFFECT_ACT from the stored number; the effect marking survives as
		// AS_EFFECT in the status.
		AW_ACTNO[ix] = type & MASK_ACTFIX;
		AW_ASTS[ix] = ((type & EFFECT_ACT) != 0) ? (AS_SYSTEM|AS_EFFECT) : AS_SYSTEM;
		AW_MASTER[ix] = hand;
		// Only normal slots come from the free list, so only they advance its head and lower its
		// count.
		if (ix < AB_NORMAL) {
			ab_AkiLink = AW_FLINK[ix];
			ab_AkiVolm--;
		}
		actVolm++;
		// Appends to level pri: the slot goes between the level's last member, found as the back
		// link of marker pri + 1, and that marker; a neighbour at or above AB_KOSU is a marker and
		// is updated through ab_FLink instead of AW_FLINK.
		if (pri < 0x80) {
			link = AW_BLINK[ix] = ab_BLink[pri+1];
			ab_BLink[pri+1] = ix;
			AW_FLINK[ix] = pri+AB_KOSU+1;
			if (link < AB_KOSU) AW_FLINK[link] = ix;
			else ab_FLink[link-AB_KOSU] = ix;
			return ix;
		}
		// Inserts right after marker pri, making the slot the level's first member.
		if (pri < 0x100) {
			pri &= 0x7F;
			link = AW_FLINK[ix] = ab_FLink[pri];
			ab_FLink[pri] = ix;
			AW_BLINK[ix] = pri+AB_KOSU;
			if (link < AB_KOSU) AW_BLINK[link] = ix;
			else ab_BLink[link-AB_KOSU] = ix;
			return ix;
		}
		// Inserts right after actor slot pri.
		if (pri < 0x200) {
			pri &= 0x7F;
			link = AW_FLINK[ix] = AW_FLINK[pri];
			AW_FLINK[pri] = ix;
			AW_BLINK[ix] = pri;
			if (link < AB_KOSU) AW_BLINK[link] = ix;
			else ab_BLink[link-AB_KOSU] = ix;
			return ix;
		}
		// The remaining codes insert right before actor slot pri.
		pri &= 0x7F;
		link = AW_BLINK[ix] = AW_BLINK[pri];
		AW_FLINK[ix] = pri;
		AW_BLINK[pri] = ix;
		if (link < AB_KOSU) AW_FLINK[link] = ix;
		else ab_FLink[link-AB_KOSU] = ix;
		return ix;
	}

	/// <summary>
	/// Unlinks and frees a slot once clearAct has released its objects and run any end phase; slot
	/// 0 and slots with back link 0 are ignored, so a second kill of the same slot returns at once.
	/// </summary>
	public void killAct(int ix) {
		if (ix == 0 || AW_BLINK[ix] == 0) return;
		clearAct(ix);
		// nextAt is moved to the removed slot's successor before that link is overwritten.
		if (nextAt == ix) nextAt = AW_FLINK[ix];
		int link;
		// Joins the two neighbours to each other, writing through ab_BLink or ab_FLink when a
		// neighbour is a level marker.
		if ((link = AW_FLINK[ix]) < AB_KOSU) AW_BLINK[link] = AW_BLINK[ix];
		else ab_BLink[link-AB_KOSU] = AW_BLINK[ix];
		if ((link = AW_BLINK[ix]) < AB_KOSU) AW_FLINK[link] = AW_FLINK[ix];
		else ab_FLink[link-AB_KOSU] = AW_FLINK[ix];
		// Normal slots go back to the head of the free list; reserved slots 36 to 40 are freed
		// only by the back link of 0 set below.
		if (ix < AB_NORMAL) {
			AW_FLINK[ix] = ab_AkiLink;
			ab_AkiLink = ix;
			ab_AkiVolm++;
		}
		AW_BLINK[ix] = 0;
		actVolm--;
	}

	/// <summary>
	/// Kills every actor on levels low to high inclusive except baseAct and slots with AS_SKEEP.
	/// </summary>
	public void delLevelAct(int low, int high) {
		for (; low <= high; low++) {
			int next;
			for (int ix = ab_FLink[low]; ix < AB_KOSU; ix = next) {
				// The successor is read before killAct, which overwrites AW_FLINK of a normal slot
				// with the free-list link.
				next = AW_FLINK[ix];
				if (ix != baseAct && (AW_ASTS[ix] & AS_SKEEP) == 0) killAct(ix);
			}
		}
	}

	/// <summary>
	/// Kills actors on levels 0 to AB_KANRI - 1, sparing baseAct, the slot keep and AS_SKEEP slots;
	/// a keep of -1 spares no extra slot.
	/// </summary>
	public void delAllAct(int keep) {
		for (int lv = 0; lv < AB_KANRI; lv++) {
			int next;
			for (int ix = ab_FLink[lv]; ix < AB_KOSU; ix = next) {
				next = AW_FLINK[ix];
				if (ix != baseAct && ix != keep && (AW_ASTS[ix] & AS_SKEEP) == 0) killAct(ix);
			}
		}
	}

	/// <summary>
	/// Releases what a slot owns without unlinking it: runs the end phase when AD_WANTEND is set,
	/// destroys its display objects, drops its arrays and strings and resets position, phase, slave
	/// and status.
	/// </summary>
	public void clearAct(int ix) {
		// The end phase runs first, while the slot's objects and arrays still exist for the
		// routine to use.
		if ((AW_ASTS[ix] & AD_WANTEND) != 0) moveAct(ix, AW_ACTNO[ix], PHP_ACTEND);
		if (AW_DROID[ix] != null) {
			killDroid(AW_DROID[ix]);
			AW_DROID[ix] = null;
		}
		if (AW_DRORAY[ix] != null) {
			for (int i = AW_DRORAY[ix].Length-1; i >= 0; i--) {
				if (AW_DRORAY[ix][i] != null) {
					killDroid(AW_DRORAY[ix][i]);
					AW_DRORAY[ix][i] = null;
				}
			}
			AW_DRORAY[ix] = null;
		}
		AW_WFARRAY[ix] = null;
		AW_FARRAY[ix] = null;
		AW_WARRAY[ix] = null;
		AW_ARRAY[ix] = null;
		AW_CHILD[ix] = null;
		AW_STRING[ix] = null;
		ActorPosX[ix] = ActorPosY[ix] = 0f;
		AW_PHASE[ix] = AW_SLAVE[ix] = 0;
		// Setting AS_SYSTEM clears AD_WANTEND, so a second clearAct does not call the end phase
		// again.
		AW_ASTS[ix] = AS_SYSTEM;
	}

	/// <summary>
	/// Runs one step of a slot's routine with its current phase.
	/// </summary>
	public void driveAct(int ix) {
		moveAct(ix, AW_ACTNO[ix], AW_PHASE[ix]);
	}

	/// <summary>
	/// Routes by the routine's group (id &amp; 0xFF00) to the matching handler, passing slot, full
	/// routine number and phase; numbers outside every listed group do nothing.
	/// </summary>
	public void moveAct(int ix, int id, int ph) {
		switch (id & MASK_ACTNO) {
			case ACTNO_TITLE:	GameMain.procTitle(ix, id, ph);		break;
			case ACTNO_GAME:	GameMain.procGame(ix, id, ph);		break;
			case ACTNO_ZUKAN:	Character.procZukan(ix, id, ph);	break;
			case ACTNO_DATA:	GameMain.procData(ix, id, ph);		break;
			case ACTNO_CONF:	GameMain.procConf(ix, id, ph);		break;
			case ACTNO_SHOP:	GameMain.procShop(ix, id, ph);		break;
			case ACTNO_ABAT:	GameMain.procAbat(ix, id, ph);		break;
			case ACTNO_JOY:		GameMain.procJoy(ix, id, ph);		break;
			case ACTNO_BATTLE:	GameMain.procBattle(ix, id, ph);	break;
			case ACTNO_SUB:		GameMain.procSub(ix, id, ph);		break;
			case ACTNO_GCONT:	Player.procGcont(ix, id, ph);		break;
			case ACTNO_CHARA:	Character.procChara(ix, id, ph);	break;
			case ACTNO_EFFECT:	Player.procEffect(ix, id, ph);		break;
			case ACTNO_TUTO:	TutorialFix.procTuto(ix, id, ph);	break;
		}
	}

	/// <summary>
	/// Saves a routine number; popProc later switches the base actor to it through nextProcess, and
	/// cancelProc discards it.
	/// </summary>
	public void pushProc(int proc) { procStack[procSP++] = proc; }
	public void clearProc() { procSP = 0; }
	/// <summary>
	/// Pops and switches in one step; with an empty stack procSP would go to -1 and the read
	/// throws.
	/// </summary>
	public void popProc() { nextProcess(procStack[--procSP]); }
	public void cancelProc() { procSP--; }

	/// <summary>
	/// Switches the base actor to a new routine number. BASE_CLEAR clears the base actor first,
	/// phase included; ACT_DELETE then kills the other actors on levels 0 to 7, sparing AS_SKEEP
	/// ones, and calls eraseEtcAct; only after that is the number stored. The phase stays as it was
	/// unless BASE_CLEAR reset it.
	/// </summary>
	public int nextProcess(int mode) {
		int act = mode & ~(ACT_DELETE|BASE_CLEAR);
		if ((mode & BASE_CLEAR) != 0) clearAct(baseAct);
		if ((mode & ACT_DELETE) != 0) {
			delAllAct(-1);
			OscHelper.eraseEtcAct();
		}
		// baseOld records the previous number only while the base still has AD_WANTEND; a
		// BASE_CLEAR above has already reset the status, so then baseOld keeps its old value.
		if ((AW_ASTS[baseAct] & AD_WANTEND) != 0) baseOld = AW_ACTNO[baseAct];
		AW_ACTNO[baseAct] = act;
		return act;
	}

	/// <summary>
	/// Resets only the live-object count; objects already made are not touched.
	/// </summary>
	public void initDroidSystem() {
		dallVolm = 0;
	}

	/// <summary>
	/// Prepares vol consecutive entries from st through tuneDroid and returns st + vol, the next
	/// index, so calls can follow one another along one array.
	/// </summary>
	public int makeDroid(GameObject obj, GameObject[] droray, int st, int vol) {
		int i;
		for (i = 0; i < vol; i++) tuneDroid(obj, droray, st+i, 0);
		return st+i;
	}
	public int makeDroid(GameObject obj, GameObject[] droray, int st, int vol, int comp) {
		int i;
		for (i = 0; i < vol; i++) tuneDroid(obj, droray, st+i, comp);
		return st+i;
	}

	/// <summary>
	/// Activates a range with their renderers off, so the objects are active but draw nothing until
	/// a renderer is enabled again.
	/// </summary>
	public void coreSet(GameObject[] droray, int st, int vol) {
		for (int i = st; i < st+vol; i++) {
			droray[i].GetComponent<Renderer>().enabled = false;
			droray[i].SetActive(true);
		}
	}

	/// <summary>
	/// Readies droray[st] for reuse or creates it: an object whose Flatdraw useComp equals comp is
	/// reparented when oya is given, reset and kept, while one with a different or missing
	/// component is destroyed and replaced by a new instance of prfdroid. Either way the object
	/// ends inactive.
	/// </summary>
	public void tuneDroid(GameObject oya, GameObject[] droray, int st, int comp) {
		if (droray[st] != null) {
			droray[st].SetActive(false);
			Flatdraw fd = droray[st].GetComponent<Flatdraw>();
			// A component type mismatch rules out reuse, so the object is destroyed and control
			// falls through to create a new one.
			if (fd == null || fd.useComp != comp) {
				killDroid(droray, st, 1);
			} else {
				if (oya != null) {
					droray[st].transform.parent = oya.transform;
					droray[st].transform.localRotation = quazero;
					droray[st].transform.localScale = Vector3.one;
				}
				// The reused object loses its previous material, gets its renderer enabled, and
				// has its custom component reinitialised.
				droray[st].GetComponent<Renderer>().sharedMaterial = null;
				droray[st].GetComponent<Renderer>().enabled = true;
				if (comp > 0) resetCustomComp(droray[st], comp);
				return;
			}
		}
		// A new object copies the parent's world rotation before being parented, when oya is
		// given.
		droray[st] = Instantiate<GameObject>(prfdroid);
		if (oya != null) {
			droray[st].transform.rotation = oya.transform.rotation;
			droray[st].transform.parent = oya.transform;
		}
		if (comp > 0) {
			Flatdraw fd = droray[st].GetComponent<Flatdraw>();
			addCustomComp(droray[st], comp);
			fd.useComp = comp;
		}
		// Created inactive and counted in dallVolm; the reuse branch returns before this count.
		droray[st].SetActive(false);
		dallVolm++;
	}

	/// <summary>
	/// Adds the component for comp and initialises it; COMPO_SPRITE and any other code add nothing.
	/// </summary>
	public void addCustomComp(GameObject drp, int comp) {
		switch (comp) {
			case COMPO_NUMBER:	drp.AddComponent<Number>().initComp();	break;
			case COMPO_VARWIN:	drp.AddComponent<Varwin>().initComp();	break;
			case COMPO_FREE:	drp.AddComponent<freemesh>().initComp();	break;
			case COMPO_MOJIDA:	drp.AddComponent<Mojida>().initComp();	break;
		}
	}

	/// <summary>
	/// Reinitialises the existing component of that type on a reused object.
	/// </summary>
	public void resetCustomComp(GameObject drp, int comp) {
		switch (comp) {
			case COMPO_NUMBER:	drp.GetComponent<Number>().initComp();	break;
			case COMPO_VARWIN:	drp.GetComponent<Varwin>().initComp();	break;
			case COMPO_FREE:	drp.GetComponent<freemesh>().initComp();	break;
			case COMPO_MOJIDA:	drp.GetComponent<Mojida>().initComp();	break;
		}
	}

	/// <summary>
	/// Destroys every object of the array.
	/// </summary>
	public void killDroid(GameObject[] droray) {
		if (droray == null) return;
		killDroid(droray, 0, droray.Length);
	}
	public void killDroid(GameObject[] droray, int st, int vol) {
		if (droray == null) return;
		// Walks down from the last index, destroying non-null entries, nulling them and lowering
		// dallVolm for each; null entries are skipped and a null array returns at once.
		for (int i = st+vol-1; i >= st; i--) {
			if (droray[i] != null) {
				Destroy(droray[i]);
				droray[i] = null;
				dallVolm--;
			}
		}
	}

	/// <summary>
	/// True only for an object carrying a ParticleSystem that is still alive; a null object or one
	/// without the component gives false.
	/// </summary>
	public bool isLifePar(GameObject po) {
		if (po == null) return false;
		ParticleSystem ps = po.GetComponent<ParticleSystem>();
		if (ps == null) return false;
		return ps.IsAlive();
	}

	/// <summary>
	/// Builds from every record of obt at eight ints per record, starting at slot st, with sw true
	/// so ANC_AOFF is not added.
	/// </summary>
	public int makeDroidSetup(GameObject obj, GameObject[] droray, int st, int[] obt) {
		return makeDroidSetup(obj, droray, st, obt, 0, obt.Length/8, true);
	}
	/// <summary>
	/// Creates objects from records idx to idx + vol - 1 of obt, each of eight ints: code, x, y, z,
	/// a packed pair for drawZoomImage, width &lt;&lt; 16 | height, a second packed pair, and the
	/// anchor. Returns the slot after the last one used, so setups can follow one another in one
	/// array.
	/// </summary>
	public int makeDroidSetup(GameObject obj, GameObject[] droray, int st, int[] obt, int idx, int vol, bool sw) {
		float x, y, z, w, h;
		for (int n = idx; n < idx+vol; n++) {
			x = obt[n*8+1];
			y = obt[n*8+2];
			z = obt[n*8+3];
			w = obt[n*8+5] >> 16;
			h = obt[n*8+5] & 0xFFFF;
			int anc = obt[n*8+7];
			// ANC_GSIZE is removed from the anchor and tray is added to y.
			if ((anc & ANC_GSIZE) != 0) {
				anc -= ANC_GSIZE;
				y += tray;
			}
			int code = obt[n*8];
			// Codes from 0x1000 up build a free window numbered by the code minus 0x2000 or 0x1000
			// (0x2005 gives window 5), codes 0 to 0xFFF draw the material matbox[code], and
			// negative codes mark a gap.
			if (code >= 0x2000) {
				ExGraph.makeFreeWindow(code-0x2000, x, y, z, w, h, anc | (sw ? 0 : ANC_AOFF), obj, droray, st++);
			} else if (code >= 0x1000) {
				ExGraph.makeFreeWindow(code-0x1000, x, y, z, w, h, anc | (sw ? 0 : ANC_AOFF), obj, droray, st++);
			} else if (code >= 0) {
				ExGraph.drawZoomImage(matbox[code], x, y, z, obt[n*8+4] >> 16, obt[n*8+4] & 0xFFFF, w, h, anc | (sw ? 0 : ANC_AOFF), obt[n*8+6] >> 16, obt[n*8+6] & 0xFFFF, obj, droray, st++);
			} else {
				// In a gap record, field 1 is a count of slots to destroy and skip, so the records
				// after it keep their slot positions.
				code = obt[n*8+1];
				killDroid(droray, st, code);
				st += code;
			}
		}
		return st;
	}

	/// <summary>
	/// Reparents one object: a null parent array puts it under droidOya, while a null parent entry
	/// or a null child leaves it alone.
	/// </summary>
	public void setOyakoDroid(GameObject[] oyaray, int oyapo, GameObject[] koray, int kopo) {
		if (koray[kopo] == null) return;
		if (oyaray == null) {
			koray[kopo].transform.parent = droidOya.transform;
			return;
		}
		if (oyaray[oyapo] == null) return;
		koray[kopo].transform.parent = oyaray[oyapo].transform;
	}
	/// <summary>
	/// Reparents every non-null object of koray under oyaray[oyapo].
	/// </summary>
	public void setOyakoDroid(GameObject[] oyaray, int oyapo, GameObject[] koray) {
		if (koray == null) return;
		for (int i = 0; i < koray.Length; i++) {
			if (koray[i] != null) koray[i].transform.parent = oyaray[oyapo].transform;
		}
	}

	/// <summary>
	/// Switches a range on or off, touching only objects whose state differs and skipping null
	/// entries and null arrays.
	/// </summary>
	public void eneActive(GameObject[] droray, int st, int vol, bool sw) {
		if (sw) eneOn(droray, st, vol);
		else eneOff(droray, st, vol);
	}
	public void eneOn(GameObject[] droray, int st, int vol) {
		if (droray == null) return;
		for (int i = st; i < st+vol; i++) {
			if (droray[i] != null && !droray[i].activeSelf) droray[i].SetActive(true);
		}
	}
	public void eneOff(GameObject[] droray, int st, int vol) {
		if (droray == null) return;
		for (int i = st; i < st+vol; i++) {
			if (droray[i] != null && droray[i].activeSelf) droray[i].SetActive(false);
		}
	}

	/// <summary>
	/// Centred y-up position to the top-left y-down game screen: x + 320 and 480 - y, so (0, 0)
	/// maps to (320, 480), the middle of the 640 by 960 screen.
	/// </summary>
	public Vector3 transGamePos(Vector3 ichi) {
		ichi.x = ichi.x + GAMESC_SIZEX_H;
		ichi.y = GAMESC_SIZEY_H - ichi.y;
		return ichi;
	}
	/// <summary>
	/// Game-screen position to centred y-up: x - 320 and 480 - y, so the top-left corner (0, 0)
	/// becomes (-320, 480).
	/// </summary>
	public Vector3 transUnityPos(Vector3 ichi) {
		ichi.x = ichi.x - GAMESC_SIZEX_H;
		ichi.y = GAMESC_SIZEY_H - ichi.y;
		return ichi;
	}

	/// <summary>
	/// Sets the local position after converting x and y by geoMode; z passes through.
	/// </summary>
	public void setObjectPos(GameObject obj, float x, float y, float z) {
		mesvec3.z = z;
		switch (geoMode) {
			case GEOMODE_0:	mesvec3.x = x;	mesvec3.y = y;	break;
			case GEOMODE_1:	mesvec3.x = x;	mesvec3.y = -y;	break;
			default:		mesvec3.x = x-GAMESC_SIZEX_H;	mesvec3.y = GAMESC_SIZEY_H-y;	break;
		}
		obj.transform.localPosition = mesvec3;
	}
	/// <summary>
	/// Same conversion, applied to the world position.
	/// </summary>
	public void setObjectPosRoot(GameObject obj, float x, float y, float z) {
		mesvec3.z = z;
		switch (geoMode) {
			case GEOMODE_0:	mesvec3.x = x;	mesvec3.y = y;	break;
			case GEOMODE_1:	mesvec3.x = x;	mesvec3.y = -y;	break;
			default:		mesvec3.x = x-GAMESC_SIZEX_H;	mesvec3.y = GAMESC_SIZEY_H-y;	break;
		}
		obj.transform.position = mesvec3;
	}
	/// <summary>
	/// Local position with y flipped outside GEOMODE_0 and no centre offset in any mode.
	/// </summary>
	public void setObjectPosSlave(GameObject obj, float x, float y, float z) {
		mesvec3.z = z;
		mesvec3.x = x;
		mesvec3.y = (geoMode == GEOMODE_0) ? y : -y;
		obj.transform.localPosition = mesvec3;
	}
	public void setObjectPos(GameObject obj, float x, float y, float z, bool sw) {
		if (sw) setObjectPosSlave(obj, x, y, z);
		else setObjectPosRoot(obj, x, y, z);
	}

	/// <summary>
	/// Anchors for overObjectPos that move one axis alone: MIGIUE sets x, MIGISITA sets y.
	/// </summary>
	public static class ZAHYO {
		public const int MIGIUE = 4;
		public const int MIGISITA = 2;
	}

	/// <summary>
	/// Overwrites chosen axes of a position and keeps the rest: bit 8 picks the local position
	/// instead of the world one, bits 4, 2 and 1 pick x, y and z. World mode converts x and y by
	/// geoMode, local mode only flips y; sw 6 in GEOMODE_2 with x 320 and y 480 sets world x and y
	/// to 0 and keeps z.
	/// </summary>
	public void overObjectPos(GameObject obj, int sw, float x, float y, float z) {
		if (obj == null) return;
		if ((sw & 8) == 0) {
			mesvec3 = obj.transform.position;
			if (geoMode == GEOMODE_1) y = -y;
			else if (geoMode == GEOMODE_2) { x -= GAMESC_SIZEX_H;	y = GAMESC_SIZEY_H-y; }
		} else {
			mesvec3 = obj.transform.localPosition;
			if (geoMode != GEOMODE_0) y = -y;
		}
		if ((sw & 4) != 0) mesvec3.x = x;
		if ((sw & 2) != 0) mesvec3.y = y;
		if ((sw & 1) != 0) mesvec3.z = z;
		if ((sw & 8) == 0) obj.transform.position = mesvec3;
		else obj.transform.localPosition = mesvec3;
	}

	/// <summary>
	/// Moves the chosen x and y a fraction mode of the way to the target and returns true once the
	/// remaining distance is within dlt; the test uses both targets even when only one axis moves.
	/// From 0 toward 100 with y already on target, mode 0.5 and dlt 1, the seventh call leaves 0.78
	/// and returns true. A null object counts as arrived.
	/// </summary>
	public bool traceObject(GameObject obj, int sw, float x, float y, float dlt, float mode) {
		if (obj == null) return true;
		if ((sw & 8) == 0) {
			mesvec3 = obj.transform.position;
			if (geoMode == GEOMODE_1) y = -y;
			else if (geoMode == GEOMODE_2) { x -= GAMESC_SIZEX_H;	y = GAMESC_SIZEY_H-y; }
		} else {
			mesvec3 = obj.transform.localPosition;
			if (geoMode != GEOMODE_0) y = -y;
		}
		if ((sw & 4) != 0) mesvec3.x = chuPos(mesvec3.x, x, mode);
		if ((sw & 2) != 0) mesvec3.y = chuPos(mesvec3.y, y, mode);
		if ((sw & 8) == 0) obj.transform.position = mesvec3;
		else obj.transform.localPosition = mesvec3;
		// The distance is measured after the move, in the converted coordinates.
		x -= mesvec3.x;
		y -= mesvec3.y;
		return (x*x + y*y) <= dlt*dlt;
	}

	/// <summary>
	/// Linear interpolation: mode 0 keeps gp, 1 gives mp, 0.5 the midpoint.
	/// </summary>
	public float chuPos(float gp, float mp, float mode) { return gp + (mp-gp)*mode; }

	/// <summary>
	/// Writes size, texture size and texture rectangle unconditionally and lets
	/// Flatdraw.reactionData rebuild.
	/// </summary>
	public void setSpriteTexOver(GameObject drp, float vx, float vy, float tx, float ty, float cx, float cy, float cw, float ch, bool sw) {
		Flatdraw fd = drp.GetComponent<Flatdraw>();
		fd.size.x = vx;
		fd.size.y = vy;
		fd.texSize.x = tx;
		fd.texSize.y = ty;
		fd.texCoord.x = cx;
		fd.texCoord.y = cy;
		fd.texCoord.width = cw;
		fd.texCoord.height = ch;
		fd.reactionData(sw);
	}

	/// <summary>
	/// Compares before writing, so UpdateUV runs only when the texture size or rectangle changed
	/// and UpdateCenter only when the size or centre mode changed.
	/// </summary>
	public void setSpriteTex(GameObject drp, float vx, float vy, float tx, float ty, float cx, float cy, float cw, float ch, bool sw) {
		Flatdraw fd = drp.GetComponent<Flatdraw>();
		int change = 0;
		if (fd.texSize.x != tx || fd.texSize.y != ty) {
			fd.texSize.x = tx;
			fd.texSize.y = ty;
			change++;
		}
		if (fd.texCoord.x != cx || fd.texCoord.y != cy || fd.texCoord.width != cw || fd.texCoord.height != ch) {
			fd.texCoord.x = cx;
			fd.texCoord.y = cy;
			fd.texCoord.width = cw;
			fd.texCoord.height = ch;
			change++;
		}
		if (change > 0) fd.UpdateUV();
		// A size change calls UpdateCenter with sw, which also applies any new centre mode, so the
		// separate mode check below is skipped.
		if (fd.size.x != vx || fd.size.y != vy) {
			fd.size.x = vx;
			fd.size.y = vy;
			fd.UpdateCenter(sw);
			return;
		}
		if (fd.centerMode != sw) fd.UpdateCenter(sw);
	}

	/// <summary>
	/// A cx or vx of 9999 skips the rectangle or the size part respectively; otherwise this works
	/// like setSpriteTex without the texture size.
	/// </summary>
	public void setSpriteArea(GameObject drp, float vx, float vy, float cx, float cy, float cw, float ch, bool sw) {
		Flatdraw fd = drp.GetComponent<Flatdraw>();
		if (cx != 9999f) {
			if (fd.texCoord.x != cx || fd.texCoord.y != cy || fd.texCoord.width != cw || fd.texCoord.height != ch) {
				fd.texCoord.x = cx;
				fd.texCoord.y = cy;
				fd.texCoord.width = cw;
				fd.texCoord.height = ch;
				fd.UpdateUV();
			}
		}
		if (vx != 9999f) {
			if (fd.size.x != vx || fd.size.y != vy) {
				fd.size.x = vx;
				fd.size.y = vy;
				fd.UpdateCenter(sw);
				return;
			}
		}
		if (fd.centerMode != sw) fd.UpdateCenter(sw);
	}

	/// <summary>
	/// Resizes and re-centres with the sprite's current centre mode, only when the size differs.
	/// </summary>
	public void setSpriteSize(GameObject drp, float vx, float vy) {
		Flatdraw fd = drp.GetComponent<Flatdraw>();
		if (fd.size.x != vx || fd.size.y != vy) {
			fd.size.x = vx;
			fd.size.y = vy;
			fd.UpdateCenter(fd.centerMode);
		}
	}

	/// <summary>
	/// A cw of 0 moves only the rectangle's origin and keeps its width and height; any other cw
	/// replaces the whole rectangle.
	/// </summary>
	public void setSpriteCoord(GameObject drp, float cx, float cy, float cw, float ch) {
		Flatdraw fd = drp.GetComponent<Flatdraw>();
		if (cw == 0f) {
			if (fd.texCoord.x != cx || fd.texCoord.y != cy) {
				fd.texCoord.x = cx;
				fd.texCoord.y = cy;
				fd.UpdateUV();
			}
		} else if (fd.texCoord.x != cx || fd.texCoord.y != cy || fd.texCoord.width != cw || fd.texCoord.height != ch) {
			fd.texCoord.x = cx;
			fd.texCoord.y = cy;
			fd.texCoord.width = cw;
			fd.texCoord.height = ch;
			fd.UpdateUV();
		}
	}

	/// <summary>
	/// tec[pt] packs the texture x in the upper 16 bits and y in the lower 16, so 0x00200010 gives
	/// x 32 and y 16; the rectangle's size is kept.
	/// </summary>
	public void animeSelXY(int pt, GameObject[] droray, int st, int[] tec) {
		setSpriteCoord(droray[st], (tec[pt] >> 16) & 0xFFFF, tec[pt] & 0xFFFF, 0f, 0f);
	}

	/// <summary>
	/// Drops the materials of a range without destroying the objects.
	/// </summary>
	public void cutDroidMaterial(GameObject[] droray, int st, int vol) {
		for (int i = st; i < st+vol; i++) {
			if (droray[i] != null) droray[i].GetComponent<Renderer>().sharedMaterial = null;
		}
	}

	/// <summary>
	/// Alpha 255 uses the Diffuse shader with the colour; anything less switches to Particles/Alpha
	/// Blended and sets _TintColor with alpha (al + 2) / 2, so al 128 gives 65 of 255.
	/// </summary>
	public void setMonoColor(Material mat, int rgb, int al) {
		if (al == 255) {
			mat.shader = Shader.Find("Diffuse");
			mat.color = makeColor(rgb, al);
		} else {
			mat.shader = Shader.Find("Particles/Alpha Blended");
			mat.SetColor("_TintColor", makeColor(rgb, (al+2)/2));
		}
	}
	/// <summary>
	/// Same split as setMonoColor, with Unlit/Transparent for the opaque case.
	/// </summary>
	public void setImageColor(Material mat, int rgb, int al) {
		if (al == 255) {
			mat.shader = Shader.Find("Unlit/Transparent");
			mat.color = makeColor(rgb, al);
		} else {
			mat.shader = Shader.Find("Particles/Alpha Blended");
			mat.SetColor("_TintColor", makeColor(rgb, (al+2)/2));
		}
	}
	/// <summary>
	/// sw true changes only mat.color, with the halved alpha, and keeps the material's current
	/// shader.
	/// </summary>
	public void setImageColor(Material mat, int rgb, int al, bool sw) {
		if (sw) mat.color = makeColor(rgb, (al+2)/2);
		else setImageColor(mat, rgb, al);
	}

	/// <summary>
	/// Unpacks 0xRRGGBB and an alpha of 0 to 255 into a Color: 0xC06000 with 255 gives (192, 96, 0,
	/// 255) / 255.
	/// </summary>
	public Color makeColor(int col, int al) {
		return new Color(((col>>16)&0xFF)/255f, ((col>>8)&0xFF)/255f, (col&0xFF)/255f, al/255f);
	}
	/// <summary>
	/// Scales each channel by mul and caps it at 255 before repacking, so r 0.6 with mul 2 gives
	/// 306, stored as 255.
	/// </summary>
	public int getColorRGB(Color col, float mul) {
		int r = (int)(col.r*255f*mul);
		int g = (int)(col.g*255f*mul);
		int b = (int)(col.b*255f*mul);
		return (((r > 255) ? 255 : r) << 16) + (((g > 255) ? 255 : g) << 8) + ((b > 255) ? 255 : b);
	}
	public int getColorAlpha(Color col, float mul) {
		int a = (int)(col.a*255f*mul);
		return (a > 255) ? 255 : a;
	}

	/// <summary>
	/// Starts or ends a fade. A type below 0 keeps fadeType, colour -2 takes backColor and -1 keeps
	/// fadeColor. A speed other than -1 restarts from step 0; -1 finishes at once: a fade-in
	/// switches off and hides wob[0], while a fade-out (bit 0x80) stays as a solid colour at step
	/// OF12.
	/// </summary>
	public void setFade(int mode, int speed, int type, int color) {
		fadeFlag = mode;
		if (type >= 0) fadeType = type;
		if (color == -2) color = backColor;
		if (color != -1) fadeColor = color;
		wipMat.color = makeColor(fadeColor, 255);
		if (speed != -1) {
			fadeStep = 0;
			fadeSpeed = speed;
		} else if ((fadeFlag & 0x80) == 0) {
			fadeFlag = FADEOFF;
			wob[0].SetActive(false);
		} else {
			// Finished fade-out: the wipe material turns opaque in the fade colour and the step is
			// parked at OF12 with speed 0.
			setMonoColor(wipMat, fadeColor, 255);
			fadeStep = OF12;
			fadeSpeed = 0;
		}
	}

	/// <summary>
	/// True when no fade runs or the current one has reached OF12. With sw set, a tap ends it, a
	/// fade-in by switching off and hiding wob[0] and a fade-out by jumping to OF12, and true is
	/// returned.
	/// </summary>
	public bool checkFade(bool sw) {
		if (fadeFlag == FADEOFF) return true;
		if (fadeStep >= OF12) return true;
		if (sw && TAP_TON) {
			if ((fadeFlag & 0x80) == 0) {
				fadeFlag = FADEOFF;
				wob[0].SetActive(false);
			} else {
				fadeStep = OF12;
				fadeSpeed = 0;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// True while hanCount is still above zero after one decrement: 3 gives true, true, false, and
	/// 0 stays false without going negative.
	/// </summary>
	public bool hanWait() {
		if (hanCount == 0 || --hanCount == 0) return false;
		return true;
	}

	/// <summary>
	/// Puts the main camera at the origin with no rotation, turns its light off and restores the
	/// CAM_SIZE zoom.
	/// </summary>
	public void resetCamera() {
		macame.transform.position = Vector3.zero;
		macame.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		maligh.SetActive(false);
		setOrtho(CAM_SIZE);
	}
	/// <summary>
	/// Scales via.tOrtho by oo / CAM_SIZE: 480 gives tOrtho itself and 240 half of it, which
	/// doubles the on-screen size.
	/// </summary>
	public void setOrtho(float oo) {
		gaOrtho = oo;
		maCamera.orthographicSize = via.tOrtho * oo / CAM_SIZE;
	}
	public void setCamera(float x, float y, float z) {
		mesvec3.x = x;
		mesvec3.y = y;
		mesvec3.z = z;
		macame.transform.position = mesvec3;
		maligh.SetActive(false);
	}
	/// <summary>
	/// Records the colour in backColor for later fades and sets baCamera's clear colour.
	/// </summary>
	public void setBackColor(int col) {
		Color c = makeColor(col, 255);
		backColor = col;
		baCamera.backgroundColor = c;
	}
	public void resetBG(int col) {
		resetCamera();
		setBackColor(col);
	}

	/// <summary>
	/// Releases material slots from the last one down to MAB_GAME through OscHelper.cutMaterial,
	/// then unloads unused assets and resets the safeMemory total.
	/// </summary>
	public void cutGameMaterial() {
		for (int i = matbox.Length-1; i >= MAB_GAME; i--) OscHelper.cutMaterial(i);
		Resources.UnloadUnusedAssets();
		unuseCount = 0;
	}
	/// <summary>
	/// Adds cou to the running total and unloads unused assets once it reaches 8000: three calls of
	/// 3000 trigger on the third and set the total back to 0.
	/// </summary>
	public void safeMemory(int cou) {
		if ((unuseCount += cou) >= 8000) {
			Resources.UnloadUnusedAssets();
			unuseCount = 0;
		}
	}
	/// <summary>
	/// Kills the base actor (running its end phase if flagged), calls GameMain.seniFix, unloads
	/// unused assets and quits, in that order.
	/// </summary>
	public void readyEnd() {
		killAct(baseAct);
		GameMain.seniFix(true, true, true);
		Resources.UnloadUnusedAssets();
		Application.Quit();
	}

	/// <summary>
	/// Sets a slot's key code. A slot with a text label has the label cleared and, when non-empty,
	/// its stored code moved to dt + 1 so the equal-code test in skeySetRoot does not skip the
	/// redraw.
	/// </summary>
	public void skeySet(int pt, int dt) {
		if (soft_STR[pt] != null) {
			if (softData[pt] != 0) softData[pt] = dt+1;
			soft_STR[pt] = null;
		}
		skeySetRoot(pt, dt, skeyDrawD);
	}

	/// <summary>
	/// Stores a key code in slot pt and asks OscHelper to redraw it; an unchanged code returns at
	/// once. SKA_STOP zeroes soft_TSZ, SKA_DOWN also sets soft_AT to 2, otherwise soft_TSZ becomes
	/// 1.2, and both flags are stripped before storing. Touch flags are reset, and inside the
	/// active area the scan window is widened or narrowed.
	/// </summary>
	public void skeySetRoot(int pt, int sd, int[] sdr) {
		if (sd == softData[pt]) return;
		soft_AT[pt] = 0;
		soft_TSZ[pt] = 1.2f;
		if ((sd & SKA_STOP) != 0) {
			soft_TSZ[pt] = 0f;
		} else if ((sd & SKA_DOWN) != 0) {
			soft_AT[pt] = 2;
			soft_TSZ[pt] = 0f;
		}
		sd &= ~(SKA_STOP|SKA_DOWN);
		int old = softData[pt];
		softData[pt] = sd;
		TAP_SOFT[pt] = false;
		ON_SOFT[pt] = false;
		OFF_SOFT[pt] = EVT_DOWN;
		tapHold[pt] = false;
		softDD[pt] = sdr;
		OscHelper.skeySetDraw(pt, 1);
		// Slots outside [skeyArea, skeyAreEn) change only their own data; the scan window tracks
		// the active area alone.
		if (pt < skeyArea || pt >= skeyAreEn) return;
		// A newly set key widens the window to include it: window [3, 6) and a key at 8 give [3,
		// 9). Empty slots inside the wider window are harmless because checkTouchNoSoft skips zero
		// codes.
		if (sd != 0 && old == 0) {
			if (pt < skeyCheSt) skeyCheSt = pt;
			else if (pt >= skeyCheEn) skeyCheEn = pt+1;
			return;
		}
		// A removed key at either edge narrows the window by one; a removal inside it leads to a
		// full rescan.
		if (sd == 0 && old != 0) {
			if (pt == skeyCheEn-1) skeyCheEn--;
			else if (pt == skeyCheSt) skeyCheSt++;
			else makeSkeyCheck();
		}
	}

	/// <summary>
	/// Stores a text label and its drawing values in the soft_ tables; a non-empty slot is first
	/// moved to sd + 1 so skeySetRoot redraws even when the code is the same.
	/// </summary>
	public void skeySetM(int pt, int sd, string str, float fsx, float fsy, float cr, float xm, int col, int col2) {
		soft_STR[pt] = str;
		soft_FSX[pt] = fsx;
		soft_FSY[pt] = fsy;
		soft_CR[pt] = cr;
		soft_COL[pt] = col;
		soft_COL2[pt] = col2;
		soft_XM[pt] = xm;
		if (softData[pt] != 0) softData[pt] = sd+1;
		skeySetRoot(pt, sd, skeyDrawD);
	}
	/// <summary>
	/// Same size on both axes; reaches the full form with xm 0 through the overload below.
	/// </summary>
	public void skeySetM(int pt, int sd, string str, float fs, float cr, int col, int col2) {
		skeySetM(pt, sd, str, fs, fs, cr, col, col2);
	}
	public void skeySetM(int pt, int sd, string str, float fsx, float fsy, float cr, int col, int col2) {
		skeySetM(pt, sd, str, fsx, fsy, cr, 0f, col, col2);
	}

	/// <summary>
	/// Resets all slots as one area: clears noTouch and skeyTrans, empties the scan window, sets
	/// the default z to 100 and has OscHelper reset the key buffers of every slot.
	/// </summary>
	public void skeyReset() { skeyReset(0, VOLM_SKEY); }
	public void skeyReset(int st, int en) {
		noTouch = skeyTrans = false;
		skeyArea = skeyCheEn = skeyCheSt = st;
		skeyAreEn = en;
		skeyDefZ = 100f;
		OscHelper.resetSkeyBuf(0, softData.Length);
	}

	/// <summary>
	/// Moves the active area to [st, en). sw1 2 resets the old area's buffers, 1 cancels its taps
	/// and holds, other values leave it; sw2 rescans the new area, otherwise the scan window starts
	/// empty at st.
	/// </summary>
	public void changeSkeyMask(int st, int en, int sw1, bool sw2) {
		if (sw1 == 2) {
			OscHelper.resetSkeyBuf(skeyArea, skeyAreEn);
		} else if (sw1 == 1) {
			for (int i = skeyAreEn-1; i >= skeyArea; i--) skeyAgain(i);
		}
		skeyArea = st;
		skeyAreEn = en;
		if (sw2) makeSkeyCheck();
		else skeyCheSt = skeyCheEn = skeyArea;
	}

	/// <summary>
	/// Sets the scan window from the first to the last non-empty slot of the active area: keys at 2
	/// and 9 in area [0, 15) give [2, 10), and an area with no keys gives an empty window at
	/// skeyArea.
	/// </summary>
	public void makeSkeyCheck() {
		int i;
		for (i = skeyArea; i < skeyAreEn; i++) if (softData[i] != 0) break;
		if (i == skeyAreEn) {
			skeyCheSt = skeyArea;
			skeyCheEn = skeyArea;
			return;
		}
		skeyCheSt = i;
		// The downward search stops at skeyCheSt, which is known to be set, so the window spans at
		// least one slot.
		for (i = skeyAreEn-1; i > skeyCheSt; i--) if (softData[i] != 0) break;
		skeyCheEn = i+1;
	}

	/// <summary>
	/// Empties every slot of the active area through skeySet.
	/// </summary>
	public void skeyClear() {
		for (int i = skeyArea; i < skeyAreEn; i++) skeySet(i, 0);
	}
	public void skeySetFill(int pos, int sd, int vol) {
		for (int i = 0; i < vol; i++) skeySet(pos+i, sd);
	}
	/// <summary>
	/// Drops a pending tap or hold on one key and redraws it with -1.
	/// </summary>
	public void skeyAgain(int pt) {
		if (tapHold[pt] || TAP_SOFT[pt]) {
			tapHold[pt] = false;
			TAP_SOFT[pt] = false;
			OscHelper.skeySetDraw(pt, -1);
		}
	}
	/// <summary>
	/// Consumes a tap: true once for a tapped key, then false until it is tapped again; a negative
	/// pt gives false.
	/// </summary>
	public bool checkST(int pt) {
		if (pt >= 0 && TAP_SOFT[pt]) {
			skeyAgain(pt);
			return true;
		}
		return false;
	}
	public void skeyCancel() {
		for (int i = 0; i < VOLM_SKEY; i++) skeyAgain(i);
	}

	/// <summary>
	/// Opens the next key level: the current default z and noTouch are saved for the level being
	/// left, the new z is set, touch is allowed, and the active area moves to slots 15 to 22 or 23
	/// to 30 without touching the keys below. At the top level it does nothing.
	/// </summary>
	public void skeyOverStart(float nz) {
		// skeyArea above 15 means the second overlay is already open.
		if (skeyArea > RAYKEY_1) return;
		int lv = (skeyArea == RAYKEY_0) ? 0 : 1;
		keepDefZ[lv] = skeyDefZ;
		keepNT[lv] = noTouch;
		skeyDefZ = nz;
		noTouch = false;
		if (lv == 0) changeSkeyMask(RAYKEY_1, RAYKEY_2, 0, false);
		else changeSkeyMask(RAYKEY_2, RAYKEY_3, 0, false);
	}
	/// <summary>
	/// Closes the top level: restores the z and noTouch saved for the level below, empties the
	/// level's eight slots and moves the area back with a rescan; sw also resets the dialog. At the
	/// base level only that reset happens.
	/// </summary>
	public void skeyOverEnd(bool sw = false) {
		if (sw) ExGraph.resetDialog();
		if (skeyArea == RAYKEY_0) return;
		int lv = (skeyArea == RAYKEY_1) ? 0 : 1;
		skeyDefZ = keepDefZ[lv];
		noTouch = keepNT[lv];
		if (lv == 0) {
			// Slots 15 to 22 are emptied while they are still the active area, so the scan window
			// is kept in step.
			skeySetFill(RAYKEY_1, 0, 8);
			changeSkeyMask(RAYKEY_0, RAYKEY_1, 0, true);
		} else {
			skeySetFill(RAYKEY_2, 0, 8);
			changeSkeyMask(RAYKEY_1, RAYKEY_2, 0, true);
		}
	}

	/// <summary>
	/// True when a touch went down and no set key inside the scan window reports ON_SOFT, meaning
	/// the press landed off every active key.
	/// </summary>
	public bool checkTouchNoSoft() {
		if (!EVT_DOWN) return false;
		for (int i = skeyCheSt; i < skeyCheEn; i++) {
			if (softData[i] != 0 && ON_SOFT[i]) return false;
		}
		return true;
	}

	/// <summary>
	/// Starts revealing str: with pit above 0 the object starts empty and drawSlideText adds one
	/// character every pit frames; otherwise the whole text shows at once and the reveal counts as
	/// done. ANC_NOSIZE skips the size pass.
	/// </summary>
	public void setSlideText(string str, float x, float y, float z, int anc, int pit) {
		if ((anc & ANC_NOSIZE) == 0) ExGraph.setSizeText(str, mesDroid, 0);
		mesString = str;
		mesLength = str.Length;
		mesPitch = pit;
		// mesWait 1 makes the first drawSlideText call draw the first character.
		mesWait = 1;
		if (pit > 0) {
			ExGraph.drawTextS(string.Empty, x, y, z, 0f, anc | ANC_NOSIZE, mesDroid, 0);
			mesIndex = 0;
		} else {
			ExGraph.drawTextS(str, x, y, z, 0f, anc | ANC_NOSIZE, mesDroid, 0);
			mesIndex = mesLength;
		}
	}
	public void setupSlide(float fsx, float fsy, float csz, int col, int anc) {
		ExGraph.setupText(fsx, fsy, csz, col, anc, uicame, mesDroid, 0);
	}
	public bool checkSlideText() {
		return mesDroid[0] == null || mesIndex == mesLength || mesString == null;
	}
	/// <summary>
	/// Advances the reveal one step and returns true when done; sw shows the rest at once. For "ab"
	/// with pitch 3 the calls go: draw "a", wait, wait, draw "ab" and return true. An empty string
	/// is done from the start.
	/// </summary>
	public bool drawSlideText(bool sw) {
		if (mesDroid[0] == null || mesIndex == mesLength || mesString == null) return true;
		if (sw) {
			ExGraph.drawTextS(mesString, 0f, 0f, 0f, 0f, ANC_SLIDE, mesDroid, 0);
			mesIndex = mesLength;
			return true;
		}
		// Counts down the frames of the current pitch, returning false until it reaches 0.
		if (--mesWait > 0) return false;
		// A newline adds nothing visible, so the redraw is skipped, but the character still takes
		// one pitch.
		if (mesString[mesIndex] != '\n') {
			ExGraph.drawTextS(mesString.Substring(0, mesIndex+1), 0f, 0f, 0f, 0f, ANC_SLIDE, mesDroid, 0);
		}
		mesWait = mesPitch;
		return (++mesIndex == mesLength);
	}
	public void clearSlideText() {
		killDroid(mesDroid, 0, 1);
		mesString = null;
		mesIndex = mesLength = 0;
	}

	/// <summary>
	/// Queues every value of ar in order.
	/// </summary>
	public void filoSetArray(int[] ar) { for (int i = 0; i < ar.Length; i++) filoSet(ar[i]); }
	public void filoSet(int i) {
		// The write index wraps with & 0x3F; 64 entries queued without reads would bring fileEnd
		// back onto fileRead, which checkLoad reads as empty, so at most 63 pending entries can be
		// told apart.
		fileBuffer[fileEnd++] = i; fileEnd &= 0x3F;
		barAll++;
	}
	public static int fileRead	= 0;
	public static int fileEnd	= 0;
	public static int fileWait	= 0;
	
	/// <summary>
	/// Loading is done when the queue is empty and coroBussy is 0.
	/// </summary>
	public bool checkLoad() { return (fileRead == fileEnd) && (coroBussy == 0);}

	/// <summary>
	/// Stops BGM and every SE channel, clears requests, cancels a delayed BGM and sets soundLock.
	/// </summary>
	public void resetSound() {
		osas.Stop();
		BGM_Req = BGM_Next = BGM_Now = -1;
		BGM_Phase = 3;
		resetSE();
		delayBGM = -1;
		soundLock = true;
	}
	public void resetSE() {
		for (int ch = 0; ch < SE_TRACK_VOLM; ch++) {
			seo[ch].GetComponent<AudioSource>().Stop();
			SE_Now[ch] = -1;
			SE_Req[ch] = -1;
			SE_Phase[ch] = 3;
		}
		offJGL();
	}
	/// <summary>
	/// Stops BGM and detaches its clip; BGM_Data becomes -2, which matches no soundData index in
	/// cutSound.
	/// </summary>
	public void removeBGM() {
		osas.Stop();
		BGM_Req = BGM_Next = BGM_Now = -1;
		BGM_Phase = 3;
		osas.clip = null;
		BGM_Data = -2;
		delayBGM = -1;
	}
	/// <summary>
	/// Stops and empties one SE channel; if that channel carried the jingle (jglMode below 0), the
	/// jingle state is released too.
	/// </summary>
	public void removeSE(int ch) {
		seo[ch].GetComponent<AudioSource>().Stop();
		SE_Now[ch] = SE_Req[ch] = -1;
		SE_Phase[ch] = 3;
		seo[ch].GetComponent<AudioSource>().clip = null;
		SE_Data[ch] = -1;
		if (jglMode < 0 && jglCH == ch) offJGL();
	}
	/// <summary>
	/// Clears the jingle state and has OscHelper recompute the BGM volume, as playSELow does when a
	/// jingle starts.
	/// </summary>
	private void offJGL() {
		jglCH = jglNum = jglMode = 0;
		OscHelper.setBGMVolume();
	}

	/// <summary>
	/// Drops the extra sounds above parsouVolm; sw also drops the two game BGM entries and marks
	/// both BGM buffer entries -1.
	/// </summary>
	public void cutGameSound(bool sw) {
		delPlusSound();
		if (sw) {
			cutSound(BGM_2);
			cutSound(BGM_1);
			BGM_Buffer[0] = BGM_Buffer[1] = -1;
		}
	}
	/// <summary>
	/// Walks from the highest loaded entry down to parsouVolm so anything playing one of them stops
	/// before the entry is nulled.
	/// </summary>
	private void delPlusSound() {
		if (totsouVolm == 0) return;
		for (int i = totsouVolm-1; i >= parsouVolm; i--) {
			if (soundData[i] != null) cutSound(i);
		}
		totsouVolm = parsouVolm;
	}
	/// <summary>
	/// Stops whatever uses the clip before nulling it: the BGM source if it is the current BGM,
	/// otherwise the first SE channel whose SE_Data matches; an empty entry is ignored.
	/// </summary>
	public void cutSound(int pt) {
		if (soundData[pt] == null) return;
		if (BGM_Data == pt) {
			removeBGM();
		} else {
			for (int ch = 0; ch < SE_TRACK_VOLM; ch++) {
				if (SE_Data[ch] == pt) {
					removeSE(ch);
					break;
				}
			}
		}
		soundData[pt] = null;
	}

	/// <summary>
	/// Bit 1 refreshes the BGM volume through OscHelper; bit 2 copies the SE setting to all four SE
	/// sources.
	/// </summary>
	public void setSoundVolume(int sw) {
		if ((sw & 1) != 0) OscHelper.setBGMVolume();
		if ((sw & 2) != 0) {
			for (int ch = 0; ch < SE_TRACK_VOLM; ch++) {
				// The int setting is assigned as the volume, so 0 silences and 1 is full.
				seo[ch].GetComponent<AudioSource>().volume = (float)SEB[SEB_SE_VOLM];
			}
		}
	}

	/// <summary>
	/// SF_NUM_MASK keeps SF_BUFFER but drops SF_FORCE, so the stored track number is the same with
	/// or without forcing.
	/// </summary>
	public void playBGM(int id, int loop) { playBGM_W(id, id & SF_NUM_MASK, loop); }
	/// <summary>
	/// Plays id with the current BGM_Next and BGM_Loop as its follow-on track and loop value.
	/// </summary>
	public void playFan(int id) { playBGM_W(id, BGM_Next, BGM_Loop); }
	public void playFan(int id1, int id2) { playBGM_W(id1, id2, 0); }
	public void playFan(int id1, int id2, int loop) { playBGM_W(id1, id2, loop); }

	/// <summary>
	/// Starts BGM id with id2 recorded as the track to follow. Any fade-down and delayed start are
	/// cancelled first; nothing happens while SOUND_ACTIVE is false; the same track in an active
	/// phase is not restarted; and a negative id only stops.
	/// </summary>
	public void playBGM_W(int id, int id2, int loop) {
		foDown = 0f;
		delayBGM = -1;
		if (!SOUND_ACTIVE) return;
		int num = id & SF_NUM_MASK;
		// The restart is skipped only when all hold: id not negative, no SF_FORCE, sound setting
		// on, phase neither 0 nor 3, no follow-on track (id == id2) and the same track number
		// already current.
		if (id >= 0 && (id & SF_FORCE) == 0 && SEB[SEB_SOUND_VOLM] != 0 && BGM_Phase != 0 && BGM_Phase != 3 && id == id2 && BGM_Now == num) return;
		osas.Stop();
		BGM_Phase = 3;
		if (id < 0) {
			BGM_Now = BGM_Next = -1;
			return;
		}
		BGM_Now = BGM_Req = num;
		BGM_Next = id2;
		BGM_Loop = (loop >= 0) ? loop : 0;
		BGM_Volm = SEB[SEB_SOUND_VOLM];
		// With the BGM setting at 0 nothing plays, and a follow-on track takes the requested one's
		// place in BGM_Now and BGM_Req right away.
		if (BGM_Volm > 0) {
			BGM_Playing = true;
		} else {
			BGM_Playing = false;
			if (id != id2) BGM_Now = BGM_Req = id2;
		}
	}

	/// <summary>
	/// Delay in frames at 60 per second, truncated: 1.5 seconds gives 90.
	/// </summary>
	public void playDelay(float tim, int id, int loop) {
		delayCount = (int)(60f*tim);
		delayBGM = id;
		delayLoop = loop;
	}

	/// <summary>
	/// A negative pri takes DEFPRI_SE (5); the channel defaults to 0.
	/// </summary>
	public void playSE(int num, int tr = 0, int pri = -1) {
		pri = (pri >= 0) ? pri : DEFPRI_SE;
		playSELow(num, tr, pri, false, false);
	}

	/// <summary>
	/// sw true starts num looping on channel tr. sw false drops a pending looped request for num,
	/// then stops the channel only if num is what it has now.
	/// </summary>
	public void playLoopSE(int num, int tr, int pri, bool sw) {
		pri = (pri >= 0) ? pri : DEFPRI_SE;
		if (sw) {
			playSELow(num, tr, pri, true, false);
			return;
		}
		if (SE_Req[tr] == num && SE_Loop[tr]) SE_Req[tr] = -1;
		if (SE_Now[tr] != num) return;
		AudioSource src = seo[tr].GetComponent<AudioSource>();
		if (src.isPlaying) {
			if (SE_Phase[tr] != 3) src.Stop();
		} else if (SE_Phase[tr] == 1 || SE_Phase[tr] == 2) {
			src.Stop();
		}
		SE_Playing[tr] = false;
		SE_Now[tr] = -1;
	}

	/// <summary>
	/// Requests sound num on channel tr. A pending request blocks it unless pri is at least that
	/// request's priority and num differs, and a playing sound with a higher current priority also
	/// blocks it. With num 10 pending at pri 5, num 10 at pri 8 is refused, num 12 at pri 3 is
	/// refused, and num 12 at pri 5 passes this test.
	/// </summary>
	public void playSELow(int num, int tr, int pri, bool sw, bool jg) {
		if (!SOUND_ACTIVE) return;
		// A loop already current on the channel is not restarted.
		if (sw && SE_Now[tr] == num) return;
		if (!(SE_Req[tr] < 0 || (pri >= SE_Pri[tr] && num != SE_Req[tr]))) return;
		if (SE_Playing[tr] && pri < SE_PriNow[tr]) return;
		AudioSource src = seo[tr].GetComponent<AudioSource>();
		if (src.isPlaying) {
			if (SE_Phase[tr] != 3) src.Stop();
		} else if (SE_Phase[tr] == 1 || SE_Phase[tr] == 2) {
			src.Stop();
		}
		SE_Now[tr] = SE_Req[tr] = num;
		SE_Phase[tr] = 3;
		SE_Pri[tr] = pri;
		SE_Loop[tr] = sw;
		// Numbers with SF_BUFFER follow the BGM setting and others the SE setting, so BGM_UTA 262
		// uses SEB_SOUND_VOLM.
		SE_Volm[tr] = ((num & SF_BUFFER) != 0) ? SEB_SOUND_VOLM : SEB_SE_VOLM;
		if (SEB[SE_Volm[tr]] > 0) {
			SE_Playing[tr] = true;
			// Jingle request: records channel and number and sets jglMode to -1 before OscHelper
			// recomputes the BGM volume.
			if (jg) {
				jglNum = num;
				jglCH = tr;
				jglMode = -1;
				OscHelper.setBGMVolume();
			}
		} else {
			SE_Playing[tr] = false;
		}
	}

	/// <summary>
	/// Stores the fade-down rate and starts foVolm at 0 for a rate of 0 or more, at 1 for a
	/// negative one.
	/// </summary>
	public void setBGMFO(float down) {
		foDown = down;
		foVolm = (down >= 0f) ? 0f : 1f;
	}

	/// <summary>
	/// Vibrates only when the SEB_VIB setting is non-zero.
	/// </summary>
	public void VibrateDevice() {
		if (SEB[SEB_VIB] != 0) Handheld.Vibrate();
	}
	
	/// <summary>
	/// Setting slots in SEB, 32 entries; SEB_TWIT shares index 28 with SEB_EXP1.
	/// </summary>
	public const int SEB_VOLM			= 32;
	public const int SEB_SOUND_VOLM		= 0;
	public const int SEB_SE_VOLM		= 1;
	public const int SEB_LIGHT			= 2;
	public const int SEB_VIB			= 3;
	public const int SEB_FIRE			= 4;
	public const int SEB_SIAUTO			= 5;
	public const int SEB_INPEI			= 6;
	public const int SEB_MATOME			= 7;
	public const int SEB_TST1			= 8;
	public const int SEB_TST2			= 9;
	public const int SEB_TST3			= 10;
	public const int SEB_TST4			= 11;
	public const int SEB_TST5			= 12;
	public const int SEB_TST6			= 13;
	public const int SEB_ADVBACK		= 14;
	public const int SEB_FPS			= 15;
	public const int SEB_VOCAL			= 16;
	public const int SEB_CHILD			= 17;
	public const int SEB_LITEST			= 18;
	public const int SEB_EXP1			= 28;
	public const int SEB_TWIT			= SEB_EXP1+0;

	public static int[] SEB				= new int[SEB_VOLM];

	/// <summary>
	/// Each CUB index is derived from the one before, so inserting one shifts all later ones: GUSEL
	/// 4, GUMAX 5, FURISEL 6, FURIMAX 7, HELP 8, then SIASEL 10 after a two-slot step, up to ZDEB6
	/// at 29, all below CUB_VOLM 32.
	/// </summary>
	public const int CUB_VOLM			= 32;
	public const int CUB_GUSEL			= 4;
	public const int CUB_GUMAX			= CUB_GUSEL+1;
	public const int CUB_FURISEL		= CUB_GUMAX+1;
	public const int CUB_FURIMAX		= CUB_FURISEL+1;
	public const int CUB_HELP			= CUB_FURIMAX+1;
	public const int CUB_SIASEL			= CUB_HELP+2;
	public const int CUB_GACHA			= CUB_SIASEL+1;
	public const int CUB_SHOP			= CUB_GACHA+1;
	public const int CUB_ZUKAN			= CUB_SHOP+1;
	public const int CUB_RZUKAN			= CUB_ZUKAN+1;
	public const int CUB_KAGU			= CUB_RZUKAN+1;
	public const int CUB_RANKPAGE		= CUB_KAGU+1;
	public const int CUB_RANKPOS		= CUB_RANKPAGE+1;
	/// <summary>
	/// CUB_RANKPAGE + 2 = 18, the slot just after CUB_RANKPOS 17, so the two do not overlap.
	/// </summary>
	public const int CUB_KITCH			= CUB_RANKPAGE+2;
	public const int CUB_SETE			= CUB_KITCH+1;
	public const int CUB_LITEST			= CUB_SETE+1;
	/// <summary>
	/// CUB_LITEST + 3 leaves 21 and 22 between CUB_LITEST 20 and CUB_TESTGET 23.
	/// </summary>
	public const int CUB_TESTGET		= CUB_LITEST+3;
	public const int CUB_ZDEB1			= CUB_TESTGET+1;
	public const int CUB_ZDEB2			= CUB_ZDEB1+1;
	public const int CUB_ZDEB3			= CUB_ZDEB2+1;
	public const int CUB_ZDEB4			= CUB_ZDEB3+1;
	public const int CUB_ZDEB5			= CUB_ZDEB4+1;
	public const int CUB_ZDEB6			= CUB_ZDEB5+1;

	public static UnityEngine.GameObject[] drobal	= new UnityEngine.GameObject[100];
	public static UnityEngine.GameObject[] droPipe	= new UnityEngine.GameObject[5];
	public static UnityEngine.GameObject[] NazuDroids	= new UnityEngine.GameObject[14];

	public static int nicoBaku	= 0;

	public static UnityEngine.GameObject[] kasumo	= new UnityEngine.GameObject[2];
	public static UnityEngine.Vector3[] kasuPos		= new UnityEngine.Vector3[2];
	public static int[] battleData					= new int[30];
	public static UnityEngine.GameObject[] droBase	= new UnityEngine.GameObject[50];
	
	public static string userName = string.Empty, rankingName = string.Empty, userPass = string.Empty, inviteID = string.Empty, inviteName = string.Empty;

	public static bool catchPause		= false;
}
