using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>Boot and splash, the title, registration and restore.</summary>
public class JobsATests : GameTest {
	HttpListener served;

	public override void Dispose() {
		served?.Close();
		base.Dispose();
	}

	string ServerFile(string name) { return Path.Combine(dataPath, "server", name); }

	JsonObject Stored() { return JsonNode.Parse(File.ReadAllText(ServerFile("state.json"))).AsObject(); }

	/// <summary>Edits what the server stand-in keeps, and serves the edited state from a server stand-in started on it.</summary>
	void Serve(Action<JsonObject> edit) {
		JsonObject st = Stored();
		edit(st);
		File.WriteAllText(ServerFile("state.json"), st.ToJsonString());
		served?.Close();
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		served = GameServer.Start(port, Path.Combine(dataPath, "server"));
		// Requests the game makes from now on go to the new port.
		Environment.SetEnvironmentVariable("UNITY_EXAMPLE_HOSTS", "127.0.0.1:" + port);
	}

	/// <summary>The app quits and starts again on the device of that data folder ("" this one, another name a new device).</summary>
	void Launch(string device) {
		// Saved before the reset so the quitting app's preferences are on disk for the next boot.
		PlayerPrefs.Save();
		Host.Reset();
		Host.LogToConsole = false;
		// Path.Combine(dataPath, "") is dataPath itself, so Launch("") reopens this device, while
		// "other" or "third" is a folder with no save.
		Host.DataPath = Path.Combine(dataPath, device);
		Start.Boot(640, 960);
		Host.Step();
	}

	/// <summary>From the title of a fresh device: new start, the teacher's talk, and the name prompt confirmed.</summary>
	void ToNameEntry() {
		ToChoice();
		Play("tap 320 347", "wait 200", "tap 320 480", "wait 60", "tap 320 480", "wait 60", "tap 320 583", "wait 30");
	}

	/// <summary>Registers a player of that name (gender: female) and backs the save up to the server as the settings do.</summary>
	void Register(string name) {
		ToNameEntry();
		// Tap 503 picks the gender the confirmation shows as female, and 518 confirms.
		Play("type " + name, "wait 30", "tap 320 503", "wait 30", "tap 320 518", "wait 100");
		// makeComuSeq(23) starts the backup with sndBuffer[0] cleared first. The assert fails if
		// users[0] still has no save after the wait.
		GameContext.sndBuffer[0] = 0;
		GameContext.GameMain.makeComuSeq(23);
		Play("wait 30");
		Assert.NotNull(Stored()["users"][0]["save"]);
	}

	/// <summary>From the title of a device with no player: start, which asks how to begin.</summary>
	void ToChoice() { Play("wait 450", "tap 320 780", "wait 100"); }

	/// <summary>From the choice how to begin: the restore, the way chosen and its first prompt confirmed.</summary>
	void ToRestore(int way) {
		// Way 1 taps 413 then 523, the restore by transfer code. Any other value taps 503 then
		// 543, the restore by name and password.
		Play("tap 320 437", "wait 30", "tap 320 " + (way == 1 ? 413 : 503), "wait 30", "tap 320 " + (way == 1 ? 523 : 543), "wait 30");
	}

	// ---- 1. Boot and splash

	[Fact]
	public void TheSplashAsksToRetryTheCoverUntilItComesThenChecksTheDataVersion() {
		// With the cover moved out of assets/ the splash fetch fails. Clearing getVersion makes
		// the later check prove the version was fetched again.
		File.Move(ServerFile("assets/cover.txt"), ServerFile("cover.bak"));
		Array.Clear(GameContext.getVersion);
		Launch("fresh");
		string shown = Play("wait 200", "dump");
		Assert.Contains("\"通信に失敗しました。\\nやり直しますか？\\n（いいえならアプリを終了します）\"", shown);
		Assert.DoesNotContain("スタート", shown);

		// Tap 498 retries once the file is back; the cover is then copied into the device folder.
		File.Move(ServerFile("cover.bak"), ServerFile("assets/cover.txt"));
		Assert.Contains("\"スタートをタッチしてね！\"", Play("tap 320 498", "wait 300", "dump"));
		Assert.True(File.Exists(Path.Combine(dataPath, "fresh", "cover.txt")));
		// 178 is the value the version test writes back into settings 2 as the current one.
		Assert.Equal(178, GameContext.getVersion[2]);
		Assert.False(Host.QuitRequested);
	}

	[Fact]
	public void NoToTheCoverRetryEndsTheApp() {
		// The file exists but holds a line the splash does not take, so the retry prompt still
		// appears.
		File.WriteAllText(ServerFile("assets/cover.txt"), "2000/01/01 00:00,x\n");
		Launch("fresh");
		Assert.Contains("やり直しますか？", Play("wait 200", "dump"));
		// 588 answers no, which asks the host to quit instead of retrying.
		Play("tap 320 588", "wait 30");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void ABrokenSaveIsReportedAtTheTitleAndTheGameBeginsAfresh() {
		Directory.CreateDirectory(Path.Combine(dataPath, "broken"));
		// The file holds only the four bytes of the int 36, the value a real save starts with, and
		// nothing after it.
		File.WriteAllBytes(Path.Combine(dataPath, "broken", "taksa.dat"), BitConverter.GetBytes(36));
		Launch("broken");
		Assert.Contains("\"セーブデータが壊れていました。\"", Play("wait 450", "dump"));
		// tutoPhase 1 is a device with no player; 762 closes the notice.
		Assert.Equal(1, GameContext.tutoPhase);
		Assert.Contains("えらんでください", Play("tap 320 762", "wait 30", "tap 320 780", "wait 100", "dump"));
	}

	// ---- 2. Title

	[Fact]
	public void ARegisteredPlayersTitleShowsTheDailyRankingAndStartGoesThroughBootDataAndNewsToTheTopMenu() {
		Register("たこ");
		GameContext.GameMain.logGold(1, 2, 300, 1);
		GameContext.OscHelper.saveRecord(true);
		// One news item, one category-4 master row, and a score of 600 by user 1 today for each
		// type 1 to 3, so the title ranking puts the player first.
		Serve(st => {
			st["news"] = JsonNode.Parse("[{\"id\":1,\"title\":\"おしらせ\",\"body\":\"あたらしい妖精が来たよ\",\"time\":\"2024-01-01T00:00:00\",\"start\":\"2024-01-01T00:00:00\",\"end\":\"2099-01-01T00:00:00\"}]");
			st["master"] = JsonNode.Parse("{\"4\":[[1,\"ソース\",5,1,100,50]]}");
			st["scores"] = new JsonArray();
			for (int type = 1; type <= 3; type++) st["scores"].AsArray().Add(new JsonObject { ["user"] = 1, ["type"] = type, ["score"] = 600, ["time"] = DateTime.Today.ToString("s") });
		});
		Launch("");
		string title = Play("wait 450", "dump");
		Assert.Contains("ランキング\"", title);
		Assert.Contains("\"たこ\"", title);
		Assert.Contains("\"1位\"", title);
		Assert.Contains("\"前回：　－－位\"", title);
		// Any of the three forms passes, whichever score type the title shows.
		Assert.Matches("\"(600点|600HP|12.00秒)\"", title);

		string news = Play("tap 320 780", "wait 200", "dump");
		Assert.Contains("\"おしらせ\"", news);
		Assert.Contains("\"あたらしい妖精が来たよ\"", news);

		Play("tap 320 802", "wait 100");
		Assert.Equal(GameContext.TOP_MENU, GameContext.AW_ACTNO[GameContext.baseAct]);
		Assert.Equal(1, GameContext.svguzaiVolm);
		Assert.Equal("ソース", GameContext.svguzai_Name[0]);
		Assert.Equal(GameContext.getVersion[4], GameContext.holdVersion[4]);
		// The gold logged before the restart was sent at start.
		Assert.EndsWith(":1,2,300,1", (string)Stored()["goldLogs"][0]["log"]);
		Assert.Equal(0, GameContext.recordData[GameContext.REC_UGVOLM]);
	}

	[Fact]
	public void TheBootDataEndsTheAppForANewerRequiredVersionOrABannedUser() {
		Register("たこ");
		// One above 178, so the boot data calls for a newer app. 762 confirms, opening the store
		// page and quitting.
		Serve(st => st["settings"]["2"] = 179);
		Launch("");
		Assert.Contains("\"アプリのバージョンが最新では\\nありません。\\nアプリを更新してください。\\n（確認後、アプリは一度終了します）\"", Play("wait 450", "tap 320 780", "wait 200", "dump"));
		Play("tap 320 762", "wait 30");
		Assert.Contains(Host.OpenedUrls, u => u.StartsWith("market://details?id="));
		Assert.True(Host.QuitRequested);

		// Version back to 178 but the user banned, which gives a different notice confirmed at
		// 543.
		Serve(st => { st["settings"]["2"] = 178; st["users"][0]["banned"] = true; });
		Launch("");
		Assert.Contains("\"あなたのユーザー登録が\\n無効になっています。\\n確認後にアプリを終了します。\"", Play("wait 450", "tap 320 780", "wait 200", "dump"));
		Play("tap 320 543", "wait 30");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void TheTitlesBrowserPromptOpensWhatItOffers() {
		Play("wait 450");
		// 568 answers no and opens nothing; 478 answers yes.
		Assert.Contains("\"ブラウザを起動します。\\nよろしいですか？\"", Play("tap 170 890", "wait 30", "dump"));
		Play("tap 320 568", "wait 30");
		Assert.Empty(Host.OpenedUrls);
		Play("tap 170 890", "wait 30", "tap 320 478", "wait 30");
		Assert.Equal(new[] { "https://www.gamestudio.example/sp/products.html" }, Host.OpenedUrls);
		Assert.Contains("えらんでください", Play("tap 320 780", "wait 100", "dump"));
		Assert.Contains("えらんでください", Play("tap 320 527", "wait 60", "dump"));
		Assert.StartsWith("mailto:", Host.OpenedUrls[^1]);
	}

	[Fact]
	public void TheBackKeyAsksBeforeEndingTheApp() {
		Play("wait 450");
		Assert.Contains("\"アプリを終了します。よろしいですか？\"", Play("back", "wait 30", "dump"));
		// 470 is no and 170 is yes; no leaves the app running at the title, so a fresh Launch
		// tests yes.
		Play("tap 470 503", "wait 30");
		Assert.False(Host.QuitRequested);
		Assert.Contains("えらんでください", Play("tap 320 780", "wait 100", "dump"));
		Launch("");
		Play("wait 450", "back", "wait 30", "tap 170 503", "wait 30");
		Assert.True(Host.QuitRequested);
	}

	// ---- 3. Registration and restore

	[Fact]
	public void ANewPlayerRegistersANameAndRestoresItOnAnotherDeviceByTransferCode() {
		ToNameEntry();
		// Gender female is stored as 2.
		Assert.Contains("\"名前：たこ\\n(性別：女性)\\nこれでいいですか？\"", Play("type たこ", "wait 30", "tap 320 503", "wait 30", "dump"));
		Play("tap 320 518", "wait 100");
		JsonNode user = Stored()["users"][0];
		Assert.Equal("たこ", (string)user["name"]);
		Assert.Equal(2, (int)user["gender"]);
		Assert.Equal((int)user["id"], GameContext.userID);
		Assert.Equal(128, GameContext.recordData[0]);
		string code = (string)user["transCode"];
		// The next screen shows the code the server issued, then the backup runs as in Register so
		// another device has a save to fetch.
		Assert.Contains("\"" + code + "\"", Play("tap 320 480", "wait 60", "dump"));
		GameContext.sndBuffer[0] = 0;
		GameContext.GameMain.makeComuSeq(23);
		Play("wait 30");

		Launch("other");
		ToChoice();
		ToRestore(1);
		Assert.Contains("\"復活に成功しました！\"", Play("type " + code, "wait 100", "dump"));
		Assert.Equal((int)user["id"], GameContext.userID);
		Assert.Equal("たこ", GameContext.userName);
		Assert.Equal(128, GameContext.tutoPhase);

		// Three restores stamped now fill the daily limit, so the third device is refused and
		// userID stays 0.
		Serve(st => st["users"][0]["restores"] = new JsonArray(DateTime.Now.ToString("s"), DateTime.Now.ToString("s"), DateTime.Now.ToString("s")));
		Launch("third");
		ToChoice();
		ToRestore(1);
		Assert.Contains("\"セーブデータの復活は\\n一日３回までです。\\n翌日までお待ちください。\"", Play("type " + code, "wait 100", "dump"));
		Assert.Equal(0, GameContext.userID);
	}

	[Fact]
	public void ASaveOfAVersionTheGameCannotReadIsNotRestored() {
		Register("たこ");
		string code = (string)Stored()["users"][0]["transCode"];
		// The kept save becomes only the int 99, a header other than the 36 a real save begins
		// with.
		Serve(st => st["users"][0]["save"] = Convert.ToBase64String(BitConverter.GetBytes(99)));
		Launch("other");
		ToChoice();
		ToRestore(1);
		Assert.Contains("\"このバージョンの\\nセーブデータは\\n使えません。\"", Play("type " + code, "wait 100", "dump"));
		Assert.Equal(0, GameContext.userID);
	}

	[Fact]
	public void RegistrationRefusesALongNameAnUnknownCharacterAndANameTheServerFindsNg() {
		ToNameEntry();
		// Nine characters break the 1 to 8 limit and the emoji is refused; both are caught before
		// sending. 478 answers yes to type again.
		Assert.Contains("\"1～8文字で入力してください。\\n再入力しますか？\"", Play("type たこやきやさんです", "wait 30", "dump"));
		Assert.Contains("\"使えない文字が混じっています。\\n再入力しますか？\"", Play("tap 320 478", "wait 30", "type たこ😀", "wait 30", "dump"));
		// The name passes the local checks and the server refuses it after 518 confirms, so no
		// user is stored.
		Play("tap 320 478", "wait 30", "type admin", "wait 30", "tap 320 503", "wait 30", "tap 320 518");
		Assert.Contains("\"その名前は使えません。\\n申し訳ありませんが、他の名前に\\n変えてください。\"", Play("wait 100", "dump"));
		Assert.Empty(Stored()["users"].AsArray());
		Assert.Equal(0, GameContext.userID);
		Assert.Contains("あなたの名前を入れてください。", Play("tap 320 543", "wait 30", "dump"));
	}

	[Fact]
	public void ARestoreByNameAndPasswordNeedsBothToMatch() {
		Register("たこ");
		Serve(st => st["users"][0]["password"] = "pass1234");
		Launch("other");
		ToChoice();
		ToRestore(2);
		Play("type たこ", "wait 30", "tap 320 543", "wait 30");
		Assert.Contains("\"パスワードが違います\"", Play("type pass9999", "wait 100", "dump"));
		Assert.Equal(0, GameContext.userID);

		// 503 closes the error and returns to the choice, so ToRestore can start over.
		Play("tap 320 503", "wait 30");
		ToRestore(2);
		Play("type いか", "wait 30", "tap 320 543", "wait 30");
		Assert.Contains("\"データが見つかりません。\"", Play("type pass1234", "wait 100", "dump"));

		Play("tap 320 503", "wait 30");
		ToRestore(2);
		Play("type たこ", "wait 30", "tap 320 543", "wait 30");
		Assert.Contains("\"復活に成功しました！\"", Play("type pass1234", "wait 100", "dump"));
		Assert.Equal((int)Stored()["users"][0]["id"], GameContext.userID);
	}

	[Fact]
	public void ARestoreCodeMustHaveTwelveCharactersAndBeKnown() {
		ToChoice();
		ToRestore(1);
		// Three characters fail locally, while twelve pass the length check and reach the server,
		// which does not know the code.
		Assert.Contains("\"12文字ではありません。\\n再入力しますか？\"", Play("type ABC", "wait 30", "dump"));
		Assert.Contains("\"復活コードが違います。\"", Play("tap 320 478", "wait 30", "type ABCDEFGHJKLM", "wait 100", "dump"));
		Assert.Equal(0, GameContext.userID);
		Assert.Contains("えらんでください", Play("tap 320 503", "wait 30", "dump"));
	}
}
