using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The top menu (job 4), saves and their restore (job 13) and the server comms as comuco parses them (job 14).</summary>
public class JobsBTests : GameTest {
	HttpListener own;

	public override void Dispose() {
		own?.Close();
		base.Dispose();
	}

	/// <summary>
	/// The phase TapUntil waits for.
	/// </summary>
	static int Phase { get { return GameContext.AW_PHASE[GameContext.baseAct]; } }
	string Prefs { get { return Path.Combine(dataPath, "PlayerPrefs.json"); } }

	/// <summary>Taps the teacher's talk on until the base act reaches the phase.</summary>
	void TapUntil(int phase) {
		// At most 40 taps, so a stuck flow fails the assert instead of looping.
		for (int i = 0; i < 40 && Phase != phase; i++) Play("tap 320 480", "wait 30");
		Assert.Equal(phase, Phase);
	}

	/// <summary>A new player at the title: 新しくはじめる, the teacher, the name by the keyboard, 男性, はい, the restore code.</summary>
	void Register(string name) {
		Play("wait 450", "tap 320 780", "wait 100", "tap 320 350", "wait 100");
		TapUntil(1571);
		Play("tap 320 583", "wait 30");
		// The assert fails if Host.KeyIn does not take the name.
		Assert.True(Host.KeyIn(name));
		// 413 picks the gender, not the 503 that JobsA taps. 518 says yes, and 638 moves past the
		// restore-code screen.
		Play("wait 30", "tap 320 413", "wait 30", "tap 320 518", "wait 200", "tap 320 480", "wait 60", "tap 320 638", "wait 60");
		TapUntil(256);
	}

	/// <summary>The app is closed (its PlayerPrefs written, as start/ does on quit, unless it is killed) and opened again.</summary>
	void Restart(bool quit = true) {
		// With quit false nothing is saved on the way out, as on a kill, so only what the game
		// already wrote survives.
		if (quit) PlayerPrefs.Save();
		Host.Reset();
		Host.DataPath = dataPath;
		Start.Boot(640, 960);
		Host.Step();
	}

	/// <summary>A registered player past the tutorial (as the test menu's ちゅうとりある復元 leaves the save) back at the top menu.</summary>
	void Home() {
		Register("たこ");
		// Saved with tutoPhase 0 so the restart loads a player past the tutorial.
		GameContext.tutoPhase = 0;
		GameContext.OscHelper.saveRecord(true);
		Restart();
		Play("wait 450", "tap 320 780", "wait 300");
		TapUntil(256);
	}

	/// <summary>Double-taps the function icon at x under the tab.</summary>
	string Open(int tab, int x) {
		// Tab buttons sit 82 apart from x 74 at y 573, so tab 5 is at 484 and tab 6 at 566. The
		// icon at y 790 is tapped twice before the dump.
		return Play("tap " + (74 + 82 * tab) + " 573", "wait 30", "tap " + x + " 790", "wait 10", "tap " + x + " 790", "wait 200", "dump");
	}

	/// <summary>The server stand-in on a port of its own, starting from the state given (state.json of its data folder).</summary>
	void Serve(string state) {
		string folder = Path.Combine(dataPath, "seeded");
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "state.json"), state);
		int port = FreePort();
		own = GameServer.Start(port, folder);
		Environment.SetEnvironmentVariable("UNITY_EXAMPLE_HOSTS", "127.0.0.1:" + port);
	}

	static int FreePort() {
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>One request through comuco as the game makes it; its comuResult.</summary>
	static int Connect(int no) {
		// Steps the host while comuBusy is set, at most 200 times; a request still busy after that
		// fails the assert.
		GameContext.ComuController.ConnectStart(no);
		for (int i = 0; i < 200 && GameContext.ComuController.comuBusy; i++) Host.Step();
		Assert.False(GameContext.ComuController.comuBusy);
		return GameContext.ComuController.comuResult;
	}

	/// <summary>A server time "yyyy/MM/dd HH:mm:ss" that is now.</summary>
	static void IsNow(string t) {
		// Parsed with the invariant culture and accepted within one minute either side of the
		// local clock.
		Assert.InRange((DateTime.ParseExact(t, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) - DateTime.Now).TotalMinutes, -1, 1);
	}

	/// <summary>
	/// Whole minutes after the base DateTime; a time one day later gives 1440.
	/// </summary>
	static int Minutes(int y, int mo, int d, int h, int mi) { return (int)(new DateTime(y, mo, d, h, mi, 0) - new DateTime(2000, 1, 1)).TotalMinutes; }

	// ---- 4. top menu

	[Fact]
	public void TheTopMenuShowsMoneyAndTheTeacherAndLeadsToEachScreenAndBack() {
		// Home leaves 1000 G. Each Open returns the dump of the screen it reached, and 70 905 goes
		// back from the shop and the settings.
		Home();
		string top = Dump();
		Assert.Contains("\"1000 G\"", top);
		Assert.Contains("\"さあ、なにをするのかしら？\"", top);
		Assert.Contains("(420, 330, 1445)", top);	// the teacher's bubble, upright where the talk is written
		Assert.Contains("\"いらっしゃいませ！\\nほしい物にさわってね。\"", Open(5, 180));
		// Checked anywhere in AW_ACTNO, not only at baseAct.
		Assert.Contains(GameContext.SHOP_MAIN, GameContext.AW_ACTNO);
		Assert.Contains("\"さあ、なにをするのかしら？\"", Play("tap 70 905", "wait 200", "dump"));
		Assert.Contains("\"設定\"", Open(6, 180));
		Assert.Equal(GameContext.SETTEI_MAIN, GameContext.AW_ACTNO[GameContext.baseAct]);
		Play("tap 70 905", "wait 200");
		Assert.Equal(GameContext.TOP_MENU, GameContext.AW_ACTNO[GameContext.baseAct]);
		Assert.Contains("\"妖精ずかん　1 / 210\"", Open(0, 320));
		Play("tap 90 905", "wait 200");
		Assert.Equal(256, Phase);
		Play("tap 590 785", "wait 30");	// the right arrow: the next tab
		Assert.Equal(1, GameContext.CUB[GameContext.CUB_KITCH]);
	}

	[Fact]
	public void TheTeacherKeepsLockedPlacesShut() {
		Register("いか");
		Assert.Equal(128, GameContext.tutoPhase);	// in the tutorial only the kitchen and the last tab open
		// 484 is tab 5, refused while tutoPhase is 128.
		Assert.Contains("\"まだそれは使えないわ。\\nまた、", Play("tap 484 573", "wait 30", "dump"));
		Assert.Equal(GameContext.TOP_MENU, GameContext.AW_ACTNO[GameContext.baseAct]);
		TapUntil(256);
		// With the tutorial cleared, tab 2 (238) is refused for its own condition.
		GameContext.tutoPhase = 0;
		Assert.Contains("\"そこは、あなたがある条件を\\nク", Play("tap 238 573", "wait 30", "dump"));	// the battle lobby wants fairy 8
		TapUntil(256);
		Assert.Contains("\"あら、あなたはGOLDをけっこう\\nもってるじゃない。\"", Open(1, 400));	// part-time work only when short of gold
		// Gold is kept encoded, and decoInt reads the 1000 the refusal speaks of.
		Assert.Equal(1000, GameContext.OscHelper.decoInt(GameContext.recordData[GameContext.REC_GOLD]));
	}

	[Fact]
	public void ThePartTimeWorksRewardShowsWithItsGoldIcon() {
		Home();
		// Gold of 200 lets the work run; its 300 brings the total to 500.
		GameContext.recordData[GameContext.REC_GOLD] = GameContext.OscHelper.encoInt(200);
		Assert.Contains("\"300G をプレゼント！\"", Play("tap 156 573", "wait 30", "tap 400 790", "wait 60", "dump"));
		Assert.Contains("\"300GOLDを\\n\u3000受け取りました！\u3000\"", Play("tap 160 630", "wait 90", "dump"));
		Assert.Contains("\"500 G\"", Play("tap 320 600", "wait 60", "dump"));
	}

	[Fact]
	public void SeedMakingCountsTheLastFlourAndTheTalkTellsTheTimeScored() {
		Home();
		Play("tap 156 573", "wait 30", "tap 240 790", "wait 10", "tap 240 790", "wait 200");
		// tutoStop holds input while the teacher talks, and up to 40 taps clear it.
		for (int i = 0; i < 40 && GameContext.tutoStop; i++) Play("tap 320 300", "wait 20");
		string shown = "";
		for (int i = 0; i < 80 && !shown.Contains("小麦粉 50/50"); i++) shown = Play("tap 320 560", "dump");
		string talk = Play("wait 120", "dump");
		string time = GameContext.GameMain.getTaneTime(GameContext.sndBuffer[0]);	// the score sent to the seed ranking
		Assert.Contains("\"小麦粉 50/50\u3000" + time + "\"", shown);
		Assert.Contains("\"おつかれさまでした。\\n" + time + "ですね、\\nどうにか時間内に\\n間に合いました！\"", talk);
	}

	// ---- 13. save and restore

	static byte[] SaveBytes(JsonElement prefs) {
		// CoR_Z holds the total, and a chunk is read while i * 256 stays below it. For 600 that
		// reads CoR0, CoR1 and CoR2. Chunks are named by i in lowercase hex, so the eleventh is
		// CoRa. The joined hex is decoded to bytes.
		int all = prefs.GetProperty("CoR_Z").GetInt32();
		var hex = new StringBuilder();
		for (int i = 0; i * 256 < all; i++) hex.Append(prefs.GetProperty("CoR" + Convert.ToString(i, 16)).GetString());
		return Convert.FromHexString(hex.ToString());
	}

	[Fact]
	public void TheSaveIsMirroredEncodedInPlayerPrefsAndBringsThePlayerBack() {
		Register("たこ");
		PlayerPrefs.Save();
		byte[] save = SaveBytes(JsonDocument.Parse(File.ReadAllText(Prefs)).RootElement);
		// A save begins with 36, the value JobsA writes alone as a broken save.
		Assert.Equal(36, BitConverter.ToInt32(save, 0));
		Assert.NotEqual(25700, BitConverter.ToInt32(save, 4));	// masked, not the plain marker
		Assert.Equal(102, BitConverter.ToInt32(File.ReadAllBytes(Path.Combine(dataPath, "takin.dat")), 0));
		// Cleared in memory, so the values after Restart can only come from disk.
		GameContext.userID = 0;
		GameContext.userName = "";
		Restart();
		Assert.Equal(1, GameContext.userID);
		Assert.Equal("たこ", GameContext.userName);
		Assert.Equal(128, GameContext.tutoPhase);
		Play("wait 450", "tap 320 780", "wait 300");
		Assert.Equal(GameContext.TOP_MENU, GameContext.AW_ACTNO[GameContext.baseAct]);
		Assert.NotEqual(1568, Phase);	// no name asked again
	}

	[Fact]
	public void ASaveInTaksaDatIsTakenIntoPlayerPrefsAndTheFileGoes() {
		Register("たこ");
		PlayerPrefs.Save();
		// recordData[1] must be one higher after the next boot.
		int launches = GameContext.recordData[1];
		string taksa = Path.Combine(dataPath, "taksa.dat");
		// The prefs save is moved into taksa.dat and the prefs file removed; the restart writes no
		// prefs on its way out.
		File.WriteAllBytes(taksa, SaveBytes(JsonDocument.Parse(File.ReadAllText(Prefs)).RootElement));
		File.Delete(Prefs);
		GameContext.userID = 0;
		Restart(false);
		Assert.Equal(1, GameContext.userID);
		Assert.Equal(launches + 1, GameContext.recordData[1]);
		// The file is gone and the prefs the game wrote hold the CoR0 chunk.
		Assert.False(File.Exists(taksa));
		Assert.Contains("\"CoR0\"", File.ReadAllText(Prefs));
	}

	[Fact]
	public void APendingPurchaseAndItsReceiptOutliveAKillInTakinDat() {
		Register("たこ");
		GameContext.OscHelper.addSib(1234, 56);	// as Store books a paid item
		GameContext.iabReceipt = "{\"orderId\":\"o1\"}";
		GameContext.OscHelper.saveKakin();
		// Cleared in memory, leaving takin.dat as the only copy.
		Array.Clear(GameContext.sitBuffer);
		GameContext.sibVolm = 0;
		GameContext.iabReceipt = null;
		Restart(false);	// killed: the save that loads after it must not write the purchases over
		Assert.Equal(1, GameContext.sibVolm);
		Assert.Equal(0, GameContext.OscHelper.checkSibPhase(1234, 20));
		Assert.Equal(56, GameContext.sitBuffer[4]);
		Assert.Equal("{\"orderId\":\"o1\"}", GameContext.iabReceipt);
	}

	[Fact]
	public void ABrokenSaveIsReportedAndTheGameStartsAfresh() {
		Register("たこ");
		PlayerPrefs.Save();
		// The old length moves under key x so the JSON still parses, while CoR_Z now claims 300.
		File.WriteAllText(Prefs, File.ReadAllText(Prefs).Replace("\"CoR_Z\":", "\"CoR_Z\":300,\"x\":"));	// cut short
		Restart(false);
		Assert.Contains("\"セーブデータが壊れていました。\"", Play("wait 450", "dump"));
		Assert.Equal(0, GameContext.userID);
		Assert.Equal(1, GameContext.tutoPhase);
		Assert.Contains("\"新しくはじめる\"", Play("tap 320 762", "wait 30", "tap 320 780", "wait 100", "dump"));
	}

	[Fact]
	public void SaveToTitleBacksUpToTheServerAndTheCodeRestoresItOnANewDevice() {
		Home();
		// Twelve characters, the length the restore screen requires.
		string code = GameContext.con_rescode;
		Assert.Equal(12, code.Length);
		Assert.Contains("\"保存してタイトルに戻ります。\\nよろしいですか？\"", Open(6, 320));
		// 170 478 confirms saving and leaving for the title.
		Play("tap 170 478", "wait 400");
		Assert.Equal(GameContext.TITLE_MAIN, GameContext.AW_ACTNO[GameContext.baseAct]);
		// With prefs and takin.dat gone the device boots as new, with tutoPhase 1.
		File.Delete(Prefs);
		File.Delete(Path.Combine(dataPath, "takin.dat"));
		GameContext.userID = 0;
		Restart(false);
		Assert.Equal(1, GameContext.tutoPhase);
		// 437 opens the restore, 413 picks the code way and 523 confirms its prompt, as
		// ToRestore(1) does in JobsA.
		Play("wait 450", "tap 320 780", "wait 100", "tap 320 437", "wait 30", "tap 320 413", "wait 30", "tap 320 523", "wait 40");
		Assert.True(Host.KeyIn(code));
		Assert.Contains("\"復活に成功しました！\"", Play("wait 200", "dump"));
		Assert.Equal(1, GameContext.userID);
		// tutoPhase 0 comes back from the server copy, the value Home saved.
		Assert.Equal(0, GameContext.tutoPhase);
		Assert.Equal("たこ", GameContext.userName);
	}

	[Fact]
	public void OnResumeTheServerClockIsAskedAndFourFailuresRaiseTheAlert() {
		Serve("{}");
		Play("wait 450");
		// Cleared so the check below proves the resume asked the server again.
		GameContext.svtimeS = "";
		Play("pause", "resume", "wait 10");
		IsNow(GameContext.svtimeS);
		Assert.False(GameContext.timeAlert);
		Assert.Contains("\"スタートをタッチしてね！\"", Dump());
		own.Close();
		Play("pause", "resume", "wait 30");
		Assert.True(GameContext.timeAlert);
		Assert.Equal(GameContext.TITLE_MAIN, GameContext.AW_ACTNO[GameContext.baseAct]);
	}

	[Fact]
	public void OnResumeAClockFarFromTheServersEndsTheApp() {
		Play("wait 450");
		int port = FreePort();
		// A bare listener that answers a single request. It sends a two-byte length in the
		// machine's byte order, then the time as UTF-8, eleven hours ahead.
		own = new HttpListener();
		own.Prefixes.Add("http://127.0.0.1:" + port + "/");
		own.Start();
		own.BeginGetContext(r => {	// get_time.php: eleven hours ahead
			HttpListenerContext c = own.EndGetContext(r);
			byte[] t = Encoding.UTF8.GetBytes(DateTime.Now.AddHours(11).ToString("yyyy/MM/dd HH:mm:ss"));
			c.Response.OutputStream.Write(BitConverter.GetBytes((ushort)t.Length));
			c.Response.OutputStream.Write(t);
			c.Response.Close();
		}, null);
		Environment.SetEnvironmentVariable("UNITY_EXAMPLE_HOSTS", "127.0.0.1:" + port);
		// The app quits only after the notice's button at 543.
		Assert.Contains("\"時計が大きくずれたため、\\nアプリを継続できません。\\n確認後、アプリは終了します。\"", Play("pause", "resume", "wait 10", "dump"));
		Assert.DoesNotContain("スタートをタッチしてね！", Dump());
		Assert.False(Host.QuitRequested);
		Play("tap 320 543", "wait 30");
		Assert.True(Host.QuitRequested);
	}

	// ---- 14. server comms

	[Fact]
	public void BootDataIsParsedIntoVersionsNewsMessagesAndGifts() {
		// With userID 1 only the message to user 1 is taken, and that user's paidGold of 120 ends
		// up encoded in recordData[186].
		Serve(@"{""settings"":{""2"":178,""25"":500,""28"":90000},
			""users"":[{""id"":1,""name"":""たこ"",""paidGold"":120},{""id"":2,""name"":""いか""}],
			""news"":[{""id"":5,""title"":""お知らせ"",""body"":""本文"",""time"":""2026-01-02T03:04:00"",""start"":""2000-01-01T00:00:00"",""end"":""2099-01-01T00:00:00""}],
			""messages"":[{""id"":7,""to"":1,""title"":""手紙"",""body"":""やあ"",""time"":""2020-05-06T07:08:00""},{""id"":8,""to"":2,""title"":""x"",""body"":""y"",""time"":""2020-01-01T00:00:00""}],
			""gifts"":[{""id"":3,""to"":1,""from"":2,""type"":4,""trigger"":1,""item"":16,""count"":2,""time"":""2020-01-01T00:00:00""}]}");
		GameContext.userID = 1;
		// Request 29 fetches the boot data; 1 is success.
		Assert.Equal(1, Connect(29));
		Assert.Equal(500, GameContext.getVersion[25]);
		Assert.Equal(90000, GameContext.OscHelper.decoInt(GameContext.goldMax));
		Assert.NotEqual(0, GameContext.getVersion[13]);	// the notices' version
		IsNow(GameContext.svtimeN);
		Assert.Equal(1, GameContext.osiraseVolm);
		Assert.Equal(("お知らせ", "本文"), (GameContext.osiraseTitle[0], GameContext.osirase[0]));
		Assert.Equal(Minutes(2026, 1, 2, 3, 4), GameContext.osiraseTime[0]);
		Assert.Equal(Minutes(2099, 1, 1, 0, 0), GameContext.osiraseEnd[0]);
		Assert.Equal(1, GameContext.komesVolm);
		Assert.Equal((7, "手紙", "やあ"), (GameContext.komesID[0], GameContext.komesTitle[0], GameContext.komes[0]));
		Assert.Equal(Minutes(2020, 5, 6, 7, 8), GameContext.komesTime[0]);
		Assert.Equal(1, GameContext.rpreVolm);
		// Id, sender, type, item and count follow the gift's fields.
		Assert.Equal((3, 2, 4, 16, 2), (GameContext.rpreID[0], GameContext.rpreAite[0], GameContext.rpreType[0], GameContext.rpreItem[0], GameContext.rpreStack[0]));
		Assert.Equal(120, GameContext.OscHelper.decoInt(GameContext.recordData[186]));
	}

	[Fact]
	public void MasterDataIsParsedCategoryByCategory() {
		Serve(@"{""users"":[{""id"":1,""name"":""たこ""}],""master"":{
			""4"":[[100,""ソース"",3,50,0,25]],
			""6"":[[1,300,1,0,"""",""""],[2,0,0,40,"""",""""],[3,500,7,25,""2026/01/01 00:00"",""2026/02/01 00:00""]],
			""7"":[[1,0,1234,0,1,2,60],[2,0,1500,0,1,1,100],[1,0,1300,0,1,1,40]],
			""8"":[[200,""たまご"",10,0,5,1,120,""egg""],[201,""こむぎ"",20,0,8,0,0,""""]]}}");
		GameContext.userID = 1;
		// Comma-separated categories for request 11.
		GameContext.comuString[0] = "4,6,7,8";
		Assert.Equal(1, Connect(11));
		Assert.Equal((100, "ソース", 3, 50, 25), (GameContext.svguzai_ID[0], GameContext.svguzai_Name[0], GameContext.svguzai_Pow[0], GameContext.svguzai_Buy[0], GameContext.svguzai_Sel[0]));
		// Kind 1's 300 lands in gaprice[0] and kind 3's 500 in gaprice[2]. Kind 2 gives recipeGoal
		// 40, and kind 3 also gives 7, 25 and its period.
		Assert.Equal((300, 500), (GameContext.gaprice[0], GameContext.gaprice[2]));
		Assert.True(GameContext.kakeraGacha);
		Assert.Equal((40, 7, 25), (GameContext.recipeGoal, GameContext.takaraLimit, GameContext.takaraPar));
		Assert.Equal((Minutes(2026, 1, 1, 0, 0), Minutes(2026, 2, 1, 0, 0)), (GameContext.svyoga_st, GameContext.svyoga_en));
		Assert.Equal((2, 1), (GameContext.nGachaVolm, GameContext.sGachaVolm));
		Assert.Equal(new[] { 1234, 1300, 1500 }, GameContext.gact_ID);	// the normal draws first, then the special
		Assert.Equal((100, 60, 100), (GameContext.nGachaRate, GameContext.gact_RTo[1], GameContext.sGachaRate));
		Assert.Equal(2, GameContext.svitemVolm);
		// Only items with a code join the shop list, though both count in svitemVolm.
		Assert.Equal(new[] { "egg" }, GameContext.shlist_Code);
		Assert.Equal(120, GameContext.shlist_Gold[0]);

		// A kind-3 row with no period still sends its end date, and the row after it is read whole.
		Serve(@"{""users"":[{""id"":1,""name"":""たこ""}],""master"":{""6"":[[3,500,7,25,"""",""""],[2,0,0,41,"""",""""]]}}");
		GameContext.comuString[0] = "6";
		Assert.Equal(1, Connect(11));
		// Empty dates give -1 for both ends.
		Assert.Equal((-1, -1, 41), (GameContext.svyoga_st, GameContext.svyoga_en, GameContext.recipeGoal));
	}

	[Fact]
	public void ErrorAnswersGiveTheirCodes() {
		Serve(@"{""users"":[{""id"":1,""name"":""たこ""}]}");
		GameContext.userID = 9;
		Assert.Equal(GameContext.CORET_SV_ERROR, Connect(39));	// no such user
		GameContext.userID = 1;
		GameContext.comuString[0] = "admin";
		Assert.Equal(-22, Connect(44));	// an NG name
		// The twelve-character code that request 43 looks up.
		GameContext.userPass = "XXXXXXXXXXXX";
		Assert.Equal(-13, Connect(43));	// no such restore code
		GameContext.userName = "たこ";
		Assert.Equal(-13, Connect(24));	// a wrong password (the name's user has none)
		GameContext.userName = "いか";
		Assert.Equal(-11, Connect(24));	// no such name
		// Request 18 must write only comuResult2 and the time, leaving the 5 in comuResult.
		GameContext.ComuController.comuResult = 5;
		GameContext.svtimeS = "";
		GameContext.ComuController.ConnectStart(18);
		for (int i = 0; i < 200 && GameContext.ComuController.comuBusy; i++) Host.Step();
		Assert.Equal(1, GameContext.ComuController.comuResult2);	// the clock has a result of its own
		Assert.Equal(5, GameContext.ComuController.comuResult);
		IsNow(GameContext.svtimeS);
	}

	[Fact]
	public void MaintenanceIsParsedAndAtBootEndsTheAppAfterTheNotice() {
		Serve(@"{""maintenance"":true,""maintenanceEnd"":""2099-01-01T10:00:00""}");
		Assert.Equal(GameContext.CORET_SV_MENTE, Connect(47));
		// The end time comes back with slashes and seconds.
		Assert.Equal("2099/01/01 10:00:00", GameContext.ComuController.menteTime);
		// Booting meets the same answer, and the app quits only once 563 confirms the notice.
		Assert.Contains("サーバーメンテナンスです。\\n確認後にアプリを終了します。\"", Play("wait 400", "dump"));
		Assert.False(Host.QuitRequested);
		Play("tap 320 563", "wait 60");
		Assert.True(Host.QuitRequested);
	}
}
