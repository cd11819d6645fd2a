using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text.Json.Nodes;
using net.jp.zensatra.util;
using UnityEngine.StandIn;
using Xunit;

/// <summary>Dialogs and sub-processes (procSub), the tutorial, and the Android plug-in calls.</summary>
public class JobsFTests : GameTest {
	static readonly FieldInfo serverField = typeof(GameTest).GetField("server", BindingFlags.Instance | BindingFlags.NonPublic);
	string ServerFolder => Path.Combine(dataPath, "server");

	public JobsFTests() {
		UtilPlugin.Installed.Clear();
	}

	void StopServer() { ((HttpListener)serverField.GetValue(this)).Close(); }

	/// <summary>The operator edits what the stopped server keeps, then starts it again on the same port.</summary>
	void RestartServer(Action<JsonObject> edit = null) {
		// Not while the boot's first download (cover.txt) is under way.
		if (Host.Frame < 30) Play("wait 30");
		StopServer();
		string file = Path.Combine(ServerFolder, "state.json");
		JsonObject st = JsonNode.Parse(File.ReadAllText(file)).AsObject();
		edit?.Invoke(st);
		File.WriteAllText(file, st.ToJsonString());
		int port = int.Parse(Environment.GetEnvironmentVariable("UNITY_EXAMPLE_HOSTS").Split(':')[1]);
		serverField.SetValue(this, GameServer.Start(port, ServerFolder));
	}

	/// <summary>A new player from the title: the teacher asks the name, it is typed and confirmed, and the first records
	/// dialog (the transfer code) is left open.</summary>
	string Register() {
		Play("wait 450", "tap 320 780", "wait 100", "tap 320 350", "wait 300", "tap 320 700", "wait 100", "tap 320 700", "wait 100",
			"tap 320 583", "wait 20", "type たろう", "wait 60", "tap 320 413", "wait 60", "tap 320 518", "wait 200", "tap 320 700", "wait 100");
		return Dump();
	}

	/// <summary>Taps the middle of the screen until the teacher's lines are through (nothing there takes a tap).</summary>
	void TapThrough(int taps) {
		for (int i = 0; i < taps; i++) Play("tap 320 480", "wait 5", "tap 320 480", "wait 5");
	}

	/// <summary>Taps the top edge, where nothing takes a tap, to move a talk on by a line.</summary>
	void Next(int taps) {
		for (int i = 0; i < taps; i++) Play("tap 320 40", "wait 5");
	}

	static int Act(string name) { return Game<int>(name); }

	[Fact]
	public void TheRecordsDialogShowsTheTransferCodeAndSavesAScreenshotThroughThePlugin() {
		string shown = Register();
		Assert.Contains("\"あなたの復活コードです。", shown);
		Assert.Contains("\"" + Game<string>("con_rescode") + "\"", shown);
		Assert.Equal(12, Game<string>("con_rescode").Length);

		// The camera key captures the screen; the dialog's own keys wait until the plug-in has answered.
		Play("tap 440 365", "wait 5", "tap 320 638", "wait 30");
		Assert.True(Act("dipaAct") > 0);
		Play("wait 400");
		Assert.Single(Directory.GetFiles(Path.Combine(dataPath, "Pictures")));
		Assert.False(File.Exists(Path.Combine(dataPath, "tmp.png")));
		Assert.DoesNotContain("失敗しました", Dump());

		// The mail key writes the code into a mail; 確認 closes the dialog and the teacher goes on.
		Play("tap 200 365", "wait 5");
		Assert.Contains(Host.OpenedUrls, u => u.StartsWith("mailto:") && u.Contains(Game<string>("con_rescode")));
		shown = Play("tap 320 638", "wait 60", "tap 320 700", "wait 30", "dump");
		Assert.Equal(0, Act("dipaAct"));
		Assert.Contains("\"ではさっそくだけど、おいしい\\nたこやきのつくり方を伝授するわ。\"", shown);
	}

	[Fact]
	public void TheTutorialLeadsANewPlayerFromTheTeacherThroughTheGriddleLessons() {
		Register();
		Play("tap 320 638", "wait 60", "tap 320 700", "wait 30", "tap 320 700", "wait 100");
		Assert.Equal(128, Game<int>("tutoPhase"));
		Assert.Equal(128, Game<int[]>("recordData")[0]);
		// In the tutorial only the kitchen and the last tab of the menu open.
		Assert.Contains("\"まだそれは使えないわ。\\nまた、そのうちね。\"", Play("tap 320 573", "wait 60", "dump"));
		Play("tap 320 700", "wait 30");
		Assert.Contains("\"さあ、用意はいいかしら？\"", Dump());

		Play("tap 320 790", "wait 300");
		Assert.Equal(256, Game<int>("tutoPhase"));
		Assert.Contains("\"たこやきは６個つくって", Dump());
		TapThrough(8);
		// Batter goes only into the bottom-left cell, then the pour settles before the next lesson.
		Assert.Contains("\"そこじゃないわ。", Play("tap 164 315", "wait 60", "dump"));
		TapThrough(2);
		Play("tap 164 655", "wait 60");
		Assert.Contains("\"それでいいわ。次は\\n具を入れましょうか。\"", Dump());
		TapThrough(6);
		Assert.Equal(0x111, Game<int>("tutoPhase"));

		// The octopus is dragged from the list into the same cell.
		Play("press 80 185", "press 80 185", "move 120 400", "move 164 600", "move 164 655", "move 164 655", "release", "wait 60");
		Assert.Contains("\"その調子よ。\"", Dump());
		TapThrough(5);
		Play("wait 600");
		Assert.Contains("\"そろそろ左下のタネが\\nひっくり返せそうよ。\"", Dump());
		TapThrough(4);
		Play("press 164 780");
		for (int y = 760; y >= 540; y -= 20) Play("move 164 " + y);
		Play("release", "wait 40");
		Assert.Contains("\"それでいいわ。\"", Dump());
		TapThrough(8);
		Assert.Equal(0x141, Game<int>("tutoPhase"));

		// Baked, plated, seasoned with the sauce and finished: the first fairy, then the book, where the teacher's last
		// talk ends the tutorial, and the top menu as after it (the shops open).
		// Browned a little on its second side, the teacher points at the done-baking key; on the plate its cell is free.
		Assert.Contains("\"少し焼けてきたわね。\"", Play("wait 310", "dump"));
		TapThrough(3);
		Play("tap 550 50", "wait 40");
		TapThrough(10);
		Assert.Contains("\"それでいいわ。\"", Play("press 164 655", "wait 12", "move 164 400", "move 164 150", "release", "wait 40", "dump"));
		TapThrough(4);
		Play("tap 540 790", "wait 300");
		Assert.Contains("\"仕上げといきましょうか。\"", Dump());
		TapThrough(10);
		Play("press 80 185", "move 110 300", "move 140 450", "release", "wait 80", "tap 540 900", "wait 60");
		TapThrough(3);
		Play("tap 540 900", "wait 400");
		TapThrough(8);
		Play("wait 300");
		TapThrough(18);
		Assert.Equal(1024, Game<int>("tutoPhase"));
		Assert.Contains("\"つぎへ\"", Dump());
		Play("tap 320 900", "wait 300");
		Assert.Contains("\"さて、話と言うのは……\\nあら、誰か来たみたいね？\"", Dump());
		Next(40);
		Assert.Equal(1025, Game<int>("tutoPhase"));
		// The teacher sends the player to care for the fairy; Miyacchi's lessons there stop what they have not taught.
		Assert.Contains("\"今はまず「おせわ」に", Play("tap 90 905", "wait 30", "dump"));
		Next(2);
		Play("tap 96 190", "wait 40", "tap 320 368", "wait 200");
		Assert.Contains("\"さあて、まずは基本だよ。", Dump());
		Next(20);
		Assert.Contains("\"あ、まだだよ。", Play("tap 90 905", "wait 20", "dump"));
		Next(2);
		Assert.Contains("\"うまくいったね。", Play("tap 50 360", "wait 200", "dump"));
		Next(12);
		Play("press 150 360");
		for (int i = 0; i < 120; i++) Play("move " + (150 + i % 2 * 10) + " 360");
		Assert.Contains("\"うん、そんな感じだよ。\"", Play("release", "wait 100", "dump"));
		Next(44);
		Assert.Equal(1028, Game<int>("tutoPhase"));
		Play("tap 500 540", "wait 30");
		Next(2);
		Assert.Contains("\"ほら、もらえただろ？\"", Play("wait 20", "dump"));
		Next(14);
		Assert.Contains("\"いまはまだ待って。", Play("tap 540 820", "wait 20", "dump"));
		Next(3);
		Assert.Contains("\"切り替わっただろ？\"", Play("tap 390 510", "wait 30", "dump"));
		Next(18);
		Assert.Contains("\"名札が出たろ？", Play("tap 60 510", "wait 30", "dump"));
		Next(14);
		Assert.Equal(1031, Game<int>("tutoPhase"));
		// Back in the book the teacher gives a recipe not seen yet, the thanks in gold and a gacha ticket, and the tutorial ends.
		Assert.Contains("\"1000G\"", Dump());
		Assert.Contains("\"おかえりなさい。", Play("wait 200", "tap 90 905", "wait 200", "dump"));
		Assert.Equal(0, Game<int>("tutoPhase"));
		Assert.Equal(0, Game<int[]>("recordData")[0]);
		Assert.Equal(30, Game<int[][]>("zukanData")[1][0]);
		Assert.Equal(1, Game<gameMain>("GameMain").checkItemVolmZero(GameContext.ITEM_TICKET));
		string talk = "";
		for (int i = 0; i < 50; i++) talk += Play("tap 320 40", "wait 5", "dump");
		Assert.Contains("\"それから、はい。\\n100GOLD。\\n妖精をつくったお礼よ。\"", talk);
		Assert.Contains("\"1100G\"", talk);
		Assert.Contains("\"NEW\"", Dump());
		Play("tap 90 905", "wait 300");
		TapThrough(4);
		Assert.Contains("\"さあ、なにをするのかしら？\"", Play("wait 30", "dump"));
		Assert.Equal(0, Game<int[]>("recordData")[0]);
		Assert.DoesNotContain("まだそれは使えないわ", Play("tap 484 573", "wait 30", "dump"));
	}

	[Fact]
	public void TheInviteDialogSharesThroughALinkOrIsDeclined() {
		Register();
		Play("tap 320 638", "wait 60", "tap 320 700", "wait 30", "tap 320 700", "wait 100", "tap 566 573", "wait 60", "tap 460 790", "wait 30");
		string shown = Dump();
		Assert.Contains("\"友だち招待\"", shown);
		Assert.Contains("のことを\\nたろうのお友だちにも\\n広めてもらえませんか？\"", shown);
		Play("tap 160 630", "wait 5");
		Assert.Equal(0, Act("dipaAct"));
		Assert.Single(Host.OpenedUrls);
		Assert.StartsWith("https://twitter.example/intent/tweet?text=", Host.OpenedUrls[0]);

		Play("wait 30", "tap 460 790", "wait 30", "tap 320 760", "wait 5");
		Assert.Equal(0, Act("dipaAct"));
		Assert.Equal(4, Act("dipaRet"));
		Assert.Single(Host.OpenedUrls);
	}

	[Fact]
	public void TheReversiDialogLaunchesTheInstalledAppOrOpensItsStorePage() {
		Play("wait 450", "tap 470 890", "wait 60");
		Assert.Contains("\"戦国リバーシ\"", Dump());
		Assert.Equal("url market://details?id=net.jp.zensatra.senrev\n", Play("tap 200 739", "wait 30").Replace("\r", ""));
		Assert.Equal(1, Act("dipaRet"));

		UtilPlugin.Installed.Add("net.jp.zensatra.senrev");
		Assert.Equal("launch net.jp.zensatra.senrev\n", Play("tap 470 890", "wait 60", "tap 200 739", "wait 30").Replace("\r", ""));

		Assert.Equal("", Play("tap 470 890", "wait 60", "tap 440 739", "wait 30"));
		Assert.Equal(2, Act("dipaRet"));
		Assert.Contains("\"スタートをタッチしてね！\"", Dump());
	}

	[Fact]
	public void NewsIsPagedAndConfirmedOnlyOnceEveryPageIsSeen() {
		RestartServer(st => {
			string body = "";
			for (int i = 1; i <= 12; i++) body += (i > 1 ? "\n" : "") + i + "行目のお知らせ";
			st["news"] = new JsonArray(
				new JsonObject { ["id"] = 1, ["title"] = "メンテナンスのお知らせ", ["body"] = body, ["time"] = "2024-01-01T00:00:00", ["start"] = "2024-01-01T00:00:00", ["end"] = "2099-01-01T00:00:00" },
				new JsonObject { ["id"] = 2, ["title"] = "ガチャのお知らせ", ["body"] = "pic:002", ["time"] = "2024-01-01T00:00:00", ["start"] = "2024-01-01T00:00:00", ["end"] = "2099-01-01T00:00:00" });
		});
		string shown = Play("wait 450", "tap 320 780", "wait 100", "dump");
		Assert.Contains("\"メンテナンスのお知らせ\"", shown);
		Assert.Contains("\"(1/2)\"", shown);
		Assert.Contains("\\n10行目のお知らせ\"", shown);
		Assert.DoesNotContain("\"確認\"", shown);
		Assert.Contains("\"(1/2)\"", Play("tap 320 802", "wait 20", "dump"));

		shown = Play("tap 570 800", "wait 20", "dump");
		Assert.Contains("\"11行目のお知らせ\\n12行目のお知らせ\"", shown);
		Assert.Contains("\"確認\"", shown);
		Assert.Equal(new[] { Game<int[]>("holdVersion")[13], 0 }, Game<int[]>("osiraseRead"));

		// A banner notice whose image the server does not have is skipped, and stays unread.
		shown = Play("tap 320 802", "wait 40", "dump");
		Assert.Contains("\"ガチャのお知らせ\"", shown);
		Assert.Contains("\"通信に失敗しました。\\nこのお知らせをスキップします。\\nのちほど、あらためてご確認下さい。\"", shown);
		Assert.Equal(0, Game<int[]>("osiraseRead")[1]);
		Assert.Contains("\"新しくはじめる\"", Play("tap 320 802", "wait 40", "dump"));
	}

	[Fact]
	public void AFailedRequestOffersARetryThatConnectsAgain() {
		Play("wait 450");
		StopServer();
		string shown = Play("tap 320 780", "wait 100", "dump");
		Assert.Contains("\"通信に失敗しました。\\nやり直しますか？\\n（いいえならアプリを終了します）\"", shown);
		Assert.True(Act("coseqAct") > 0);

		RestartServer();
		Play("tap 320 520", "wait 60");
		Assert.True(Act("coseqAct") > 0);
		Assert.Contains("\"新しくはじめる\"", Play("wait 100", "dump"));
		Assert.Equal(0, Act("coseqAct"));
		Assert.False(Host.QuitRequested);
	}
}
