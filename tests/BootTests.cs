using UnityEngine;
using Xunit;
using G = GameContext;

public class BootTests : GameTest {

	[Fact]
	public void TheGameBootsToTheTitleAndStartAsksHowToBegin() {
		Assert.Contains("\"スタートをタッチしてね！\"", Play("wait 450", "dump"));
		string shown = Play("tap 320 780", "wait 100", "dump");
		Assert.Contains("\"新しくはじめる\"", shown);
		Assert.Contains("\"以前のつづきから\"", shown);
	}

	[Fact]
	public void TheLoopCountsASecondEverySixtyStepsAndAFullActorPoolEndsAnEffectForAnotherAct() {
		int second = G.dSecond;
		Play("wait 120");
		Assert.Equal(second + 2, G.dSecond);
		while (G.ab_AkiVolm > 0) G.GameMain.makeAct(G.EFFECT_ACT, 1, 0);
		Assert.Equal(0, G.GameMain.makeAct(G.EFFECT_ACT, 1, 0));
		Assert.NotEqual(0, G.GameMain.makeAct(0, 1, 0));
	}

	[Fact]
	public void TextLeavesOutACharacterTheFontLacks() {
		Play("wait 450");
		var droray = new GameObject[1];
		G.ExGraph.drawText("あ\u2603い", 100f, 100f, 10f, 64, 24f, 24f, 0, G.uicame, droray, 0);
		Assert.Contains("(100, 100, 10) \"あい\"", Dump());
	}

	[Fact]
	public void EffectChannelsTakeTheEffectVolume() {
		Play("wait 450");
		G.SEB[G.SEB_SOUND_VOLM] = 1;
		G.SEB[G.SEB_SE_VOLM] = 0;
		G.OscHelper.syncSaveData();
		Assert.Equal(0f, G.seo[0].GetComponent<AudioSource>().volume);
	}
}
