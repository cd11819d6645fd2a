using UnityEngine.StandIn;
using Xunit;

/// <summary>Kitchen paths found by exploring (job 5).</summary>
public class ExploreCTests : GameTest {

	void TapUntil(string text) {
		for (int i = 0; i < 40 && !Dump().Contains(text); i++) Play("tap 320 300", "wait 40");
		Assert.Contains(text, Dump());
	}

	/// <summary>A new player registers and, the lesson left out, cooks No. 10's recipe from the book.</summary>
	void RegisterAndCook() {
		Play("wait 450", "tap 320 780", "wait 100", "tap 320 347", "wait 60");
		TapUntil("名前を入れてください");
		Play("tap 320 583", "wait 30");
		Assert.True(Host.KeyIn("たこ"));
		Play("wait 60", "tap 320 593", "wait 60", "tap 320 518", "wait 100");
		TapUntil("復活コード");
		Play("tap 320 638", "wait 60");
		TapUntil("用意はいいかしら");
		GameContext.tutoPhase = 0;
		GameContext.GameMain.getItem(GameContext.ITEM_RECIPE + 9, 1);
		Play("tap 320 790", "wait 30", "tap 320 790", "wait 250", "tap 544 340", "wait 40", "tap 320 503", "wait 250");
		for (int i = 0; i < 40 && GameContext.tutoStop; i++) Play("tap 320 300", "wait 30");
	}

	[Fact]
	public void TheTitleReachedByQuittingTheKitchenStartsAgainAndOffersTheBatch() {
		RegisterAndCook();
		Play("tap 164 315", "wait 25");
		// Left through the menu while baking: the title, where start draws the cover fairy's icon.
		Play("tap 90 50", "wait 40", "tap 320 572", "wait 40", "tap 170 523", "wait 200");
		Assert.Contains("スタートをタッチしてね", Dump());
		Play("tap 320 780", "wait 200");
		Assert.Contains("調理中の記録があります", Dump());
	}
}
