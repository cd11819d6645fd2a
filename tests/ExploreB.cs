using System;
using Xunit;
using G = GameContext;

/// <summary>Paths of the book and the care screen that the job tests do not take.</summary>
public class ExploreBTests : GameTest {
	static bool Dialog => G.dipaAct > 0 && G.softData[16] != 0;
	static int Care => G.AW_ACTNO[G.Character.ikuMainAct];

	void Until(Func<bool> cond, Action act = null, int max = 3000) {
		for (int f = 0; !cond(); f += 30) {
			Assert.True(f < max, "stuck at 0x" + G.AW_ACTNO[G.baseAct].ToString("X") + $" {Care:X}/{G.AW_PHASE[G.Character.ikuMainAct]} d{G.dipaAct} {G.AW_ACTNO[G.dipaAct]:X}/{G.AW_PHASE[G.dipaAct]} t{G.tutoStop}\n" + Dump());
			act?.Invoke();
			Play("wait 30");
		}
	}

	void Key(int k) { Play($"tap {G.soft_TX[k]} {G.soft_TY[k]}"); }
	void Choose(int n) { Until(() => Dialog); Key(16 + n); Until(() => G.dipaAct == 0 || !Dialog); }

	/// <summary>A new player at the top menu with the tutorial done and fairy 0 made.</summary>
	void Register() {
		Play("wait 450", "tap 320 780");
		Choose(0);
		Until(() => G.keyboard != null && UnityEngine.StandIn.Host.KeyIn("たろう"), () => { if (Dialog) Key(16); else Play("tap 320 700"); });
		Until(() => G.AW_ACTNO[G.baseAct] == G.TOP_MENU && G.AW_PHASE[G.baseAct] == 256 && !Dialog, () => { if (Dialog) Key(16); else Play("tap 320 700"); });
		G.tutoPhase = 0;
		int[] z = G.zukanData[0];
		z[0] = G.ZENA_DONE;
		z[32] = 1;
		G.Character.growSet(0, 0, 1, true);
		z[44] = 1; z[2] = 100; z[35] = 220;
	}

	[Fact]
	public void TheCareScreensBeanKeyOffersTheBeansByNameAndACareBeanStartsTheHelpersDays() {
		Register();
		G.GameMain.getItem(G.ITEM_OSEWA, 1);
		Play("tap 320 790", "wait 30", "tap 320 790", "wait 250", "tap 96 190");
		Choose(0);
		Until(() => Care == G.ZUKAN_CHARA && G.AW_PHASE[G.Character.ikuMainAct] == 256);
		Key(13);
		Until(() => Dialog);
		Assert.Contains("\"おせわ豆\"", Dump());
		Choose(0);
		Until(() => Care == G.ZUKAN_CHARA, () => Play("tap 320 700"));
		Assert.True(G.zukanData[0][G.ZUKAD_KIKAN] > G.GameSub.getNowMin());
		Assert.Equal(0, G.GameMain.checkItemVolmZero(G.ITEM_OSEWA));
	}
}
