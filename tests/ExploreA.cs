using UnityEngine.StandIn;
using Xunit;
using G = GameContext;

/// <summary>Paths off the main ones from the top menu, where the game once threw or stalled.</summary>
public class ExploreATests : GameTest {
	static int Phase { get { return G.AW_PHASE[G.baseAct]; } }

	void TapUntil(int phase) {
		for (int i = 0; i < 40 && Phase != phase; i++) Play("tap 320 480", "wait 30");
		Assert.Equal(phase, Phase);
	}

	/// <summary>A new player, the tutorial skipped, at the top menu.</summary>
	void Home() {
		Play("wait 450", "tap 320 780", "wait 100", "tap 320 350", "wait 100");
		TapUntil(1571);
		Play("tap 320 583", "wait 30");
		Assert.True(Host.KeyIn("たこ"));
		Play("wait 30", "tap 320 413", "wait 30", "tap 320 518", "wait 200", "tap 320 480", "wait 60", "tap 320 638", "wait 60");
		TapUntil(256);
		G.tutoPhase = 0;
	}

	/// <summary>Double-taps the function icon at x under the tab.</summary>
	string Open(int tab, int x) {
		return Play("tap " + (74 + 82 * tab) + " 573", "wait 30", "tap " + x + " 790", "wait 10", "tap " + x + " 790", "wait 200", "dump");
	}

	[Fact]
	public void TheTitleReachedAgainBySaveAndReturnStartsTheGame() {
		Home();
		Assert.Contains("\"保存してタイトルに戻ります。\\nよろしいですか？\"", Open(6, 320));
		Play("tap 170 486", "wait 600");
		Assert.Equal(G.TITLE_MAIN, G.AW_ACTNO[G.baseAct]);
		Play("tap 320 780", "wait 300");	// the fairy icon flies up from the start key
		TapUntil(256);
		Assert.Equal(G.TOP_MENU, G.AW_ACTNO[G.baseAct]);
	}
}
