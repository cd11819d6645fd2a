using System;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Shops, storage, gacha and in-app purchase, played from the top menu of a player who registered through the title.
/// The shops' and the gacha's rows come from the server's master data (stubs/GameServer/master.json).
/// </summary>
public class JobsDTests : GameTest {

	/// <summary>Steps (tapping at the point, when given, to move talk on) until the text is on screen; the screen then.</summary>
	string Until(string text, string tap = null) {
		string shown = Dump();
		for (int i = 0; i < 60 && !shown.Contains(text); i++) shown = Play(tap == null ? "wait 10" : "tap " + tap, "wait 10", "dump");
		Assert.Contains(text, shown);
		return shown;
	}

	static int Gold { get { return GameContext.OscHelper.decoInt(GameContext.recordData[GameContext.REC_GOLD]); } }
	static int Held(int id) { return GameContext.GameMain.checkItemVolmZero(id); }

	/// <summary>
	/// A new player registers through the title and stands at the top menu with 1000 G. The shops open once the
	/// kitchen lesson is over, and so is it here, as the lesson's end leaves it (tutorial phase 0).
	/// </summary>
	void ToTopMenu() {
		Play("wait 450");
		Until("スタートをタッチしてね！");
		Play("tap 320 780");
		Until("新しくはじめる");
		Play("tap 320 350");
		Until("あなたの名前を入れてください", "320 480");
		Play("tap 320 583", "wait 30");
		Assert.True(Host.KeyIn("たこ"));
		Until("ひみつ");
		Play("tap 320 593");
		Until("これでいいですか");
		Play("tap 320 518");
		Until("復活コード", "320 480");
		Play("wait 30", "tap 320 638");
		Until("さあ、用意はいいかしら？", "320 480");
		GameContext.tutoPhase = 0;
		Assert.Equal(1000, Gold);
	}

	/// <summary>Top menu slot 5, then its icon (180 the gold shop, 320 the premium shop, 460 storage).</summary>
	string OpenShop(int icon, string greeting) {
		Play("tap 484 573", "wait 30", "tap " + icon + " 790", "wait 5", "tap " + icon + " 790");
		return Until(greeting);
	}

	/// <summary>Holds a row of the list.</summary>
	string Select(int row) { return Play("tap 320 " + (560 + row * 80), "wait 30", "dump"); }

	/// <summary>The buy or sell key, the question, then はい.</summary>
	string Confirm(string ask) {
		Play("tap 500 470");
		Until(ask);
		return Play("tap 200 740", "wait 60", "dump");
	}

	string serverState { get { return Path.Combine(dataPath, "server", "state.json"); } }
	JsonElement Server { get { return JsonDocument.Parse(File.ReadAllText(serverState)).RootElement; } }

	[Fact]
	public void TheGoldShopSellsForGoldAndStorageBuysBack() {
		ToTopMenu();
		Assert.Contains("\"72G\"", OpenShop(180, "ほしい物にさわってね"));   // いか at 10% off
		Select(0);
		Play("tap 510 390", "wait 10");                          // + to 2
		Assert.Contains("ありがとうございました！", Confirm("いかを2個、\\n144GOLDで買いますか？"));
		Assert.Equal(856, Gold);
		Assert.Equal(2, Held(257));
		Assert.EndsWith(":10,257,72,2", Server.GetProperty("goldLogs")[0].GetProperty("log").GetString());   // kind, item, price, count
		Play("tap 330 905");                                     // key 2: over to storage
		Until("持ち物をあずかったり");
		Assert.Contains("売値 40G", Select(1));
		Confirm("いかを1個、\\n40GOLDで売りますか？");
		Assert.Equal(896, Gold);
		Assert.Equal(1, Held(257));
		Select(1);
		Confirm("いかを1個");                                     // the last one takes the row away
		Assert.Equal(936, Gold);
		Assert.Equal(0, Held(257));
		Assert.DoesNotContain("\"いか\"", Dump());
	}

	[Fact]
	public void StorageShowsNoCountForAnEndlessItemAndSaysItCannotBeSold() {
		ToTopMenu();
		Assert.DoesNotContain("×-1", OpenShop(460, "持ち物をあずかったり"));
		string shown = Select(0);
		Assert.Contains("\"たこは\\n売れません。\"", shown);
		Assert.DoesNotContain("\"売る\"", shown);
	}

	[Fact]
	public void TheGoldShopSellsNoMoreThanTheGoldPays() {
		ToTopMenu();
		OpenShop(180, "ほしい物にさわってね");
		Select(1);                                               // ガチャチケット at 300 G: 3 at most
		Play("tap 510 390", "tap 510 390", "wait 10");
		Assert.Contains("\"×3\"", Dump());
		Play("tap 510 390", "wait 10");
		Assert.Contains("\"×1\"", Dump());
		Play("tap 390 390", "wait 10");
		Assert.Contains("\"×3\"", Dump());
		Confirm("ガチャチケットを3個、\\n900GOLDで買いますか？");
		Assert.Equal(100, Gold);
		Assert.Equal(3, Held(GameContext.ITEM_TICKET));
		string shown = Select(1);
		Assert.Contains("ガチャチケットは\\nGOLDが足りないようです。", shown);
		Assert.DoesNotContain("\"買う\"", shown);
	}

	/// <summary>The settings hold the child lock; the premium shop refuses to sell while it is on.</summary>
	string PremiumShop(bool childLock) {
		GameContext.SEB[GameContext.SEB_CHILD] = childLock ? 1 : 0;
		return OpenShop(320, "ほしい物にさわってね");
	}

	[Fact]
	public void ThePremiumShopChargesNothingWhenBillingAnswersUnpaid() {
		ToTopMenu();
		Assert.Contains("\"120円\"", PremiumShop(false));
		Select(0);
		Confirm("100GOLDを\\n120円で買いますか？");
		Until("100GOLDを\\n購入できませんでした。");
		Assert.Equal(1000, Gold);
		Assert.Equal(0, GameContext.sibVolm);
		Assert.Equal("cancel", Server.GetProperty("purchases")[0].GetProperty("state").GetString());
		Assert.Equal(0, Server.GetProperty("users")[0].GetProperty("paidGold").GetInt32());
	}

	[Fact]
	public void ThePremiumShopAddsTheGoldOfAPaidPurchase() {
		ToTopMenu();
		PremiumShop(false);
		Select(0);
		IABPlugin.Instance.PayNext();
		Confirm("120円で買いますか？");
		Until("100GOLDを\\n購入できました。");
		Play("tap 320 523");
		Until("ありがとうございました！");
		Assert.Equal(1100, Gold);
		Assert.Equal("done", Server.GetProperty("purchases")[0].GetProperty("state").GetString());
		Assert.Equal(100, Server.GetProperty("users")[0].GetProperty("paidGold").GetInt32());
		Assert.False(IABPlugin.Instance.consumeProduct("gold100"));   // the game consumed it
		Play("tap 70 905");                                            // leaving backs the save up
		Until("さあ、なにをするのかしら？", "320 480");
		Assert.Equal(JsonValueKind.String, Server.GetProperty("users")[0].GetProperty("save").ValueKind);
	}

	[Fact]
	public void ThePremiumShopSellsNothingUnderTheChildLock() {
		ToTopMenu();
		PremiumShop(true);
		Select(0);
		Play("tap 500 470", "wait 60");
		Assert.Contains("チャイルドロックがかかっています！", Dump());
		Assert.Equal(0, Server.GetProperty("purchases").GetArrayLength());
	}

	/// <summary>Top menu slot 3, its first icon: the ordinary machine, after the data update.</summary>
	void OpenGacha() {
		Play("tap 320 573", "wait 30", "tap 240 790", "wait 5", "tap 240 790");
		Until("コロガチャ　1回 100G");
		Play("wait 100");
	}

	[Fact]
	public void TheGachaDrawsForGoldFragmentsFirstWithItsEffect() {
		ToTopMenu();
		OpenGacha();
		Play("tap 320 880", "wait 20");
		Assert.Contains("case_model (320, 480, 650)", Dump());   // the machine's draw effect
		Assert.Equal(900, Gold);
		Until("かけらが\\n 3個！");                             // the crowd gacha's prize: 3 fragments
		Play("wait 80", "tap 320 480", "wait 100");
		Assert.Equal(3, Held(GameContext.ITEM_KAKERA));
		Assert.True(GameContext.GameMain.isKakera());
		Play("tap 320 880");
		Until("が 6個！");                                       // then an ordinary row, three times 2
		Play("wait 80", "tap 320 480", "wait 100");
		Assert.Equal(800, Gold);
		Assert.Equal(6, Held(257) + Held(513));
	}

	/// <summary>
	/// The recipe machine is in its period and gives the two recipes by turns; the ninth fairy's opens the battle lobby.
	/// </summary>
	[Fact]
	public void TheRecipeGachaGivesTheNinthFairysRecipeThatOpensTheBattleLobby() {
		ToTopMenu();
		OpenGacha();
		Play("tap 470 340", "wait 200");
		Until("妖精レシピガチャ　1回 300G");
		for (int i = 0; i < 2; i++) {
			Play("tap 320 880");
			Until("のレシピ\"");
			Play("wait 80", "tap 320 480", "wait 100");
		}
		Assert.Equal(400, Gold);
		Assert.Equal(GameContext.ZENA_OPEN, GameContext.zukanData[2][0]);
		Assert.Equal(GameContext.ZENA_OPEN, GameContext.zukanData[8][0]);
		Play("tap 70 905");
		Until("ついにチームバトルができるように", "320 480");
	}

	[Fact]
	public void TheGachaTakesATicketBeforeGold() {
		ToTopMenu();
		OpenShop(180, "ほしい物にさわってね");
		Select(1);
		Confirm("ガチャチケットを1個");
		Assert.Equal(700, Gold);
		Play("tap 70 905");
		Until("さあ、なにをするのかしら？", "320 480");
		OpenGacha();
		Assert.Contains("\"×1\"", Dump());
		Play("tap 320 880");
		Until("かけらが");
		Assert.Equal(700, Gold);
		Assert.Equal(0, Held(GameContext.ITEM_TICKET));
	}
}
