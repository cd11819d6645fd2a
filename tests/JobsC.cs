using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The kitchen (job 5) and the book and character screens (job 12).</summary>
public class JobsCTests : GameTest {
	const int Inukoro = 9, Koroawa = 21;

	/// <summary>Taps on until the screen shows the text.</summary>
	void TapUntil(string text) {
		for (int i = 0; i < 40 && !Dump().Contains(text); i++) Play("tap 320 300", "wait 40");
		Assert.Contains(text, Dump());
	}

	/// <summary>Lets the teacher's talk run out.</summary>
	void TalkOut() {
		Play("wait 60");
		for (int i = 0; i < 40 && GameContext.tutoStop; i++) Play("tap 320 300", "wait 30");
		Assert.False(GameContext.tutoStop);
	}

	/// <summary>A new player registers through the title and reaches the top menu; the kitchen lesson (the tutorial's own
	/// job) is left out, as a player who has been through it.</summary>
	void RegisterToTopMenu() {
		Play("wait 450", "tap 320 780", "wait 100", "tap 320 347", "wait 60");
		TapUntil("名前を入れてください");
		Play("tap 320 583", "wait 30");
		Assert.True(Host.KeyIn("たこ"));
		Play("wait 60", "tap 320 593", "wait 60", "tap 320 518", "wait 100");
		TapUntil("復活コード");
		Play("tap 320 638", "wait 60");
		TapUntil("用意はいいかしら");
		GameContext.tutoPhase = 0;
	}

	/// <summary>From the top menu into the book, and the fairy in its place on the page (20 a page, 5 a row).</summary>
	void OpenInBook(int chr) {
		Play("tap 320 790", "wait 30", "tap 320 790", "wait 250");
		for (int p = 0; p < chr / 20; p++) Play("tap 600 470", "wait 20");
		int i = chr % 20;
		Play("tap " + (96 + i % 5 * 112) + " " + (190 + i / 5 * 150), "wait 40");
	}

	/// <summary>Drags list slot n (ingredients or toppings) onto the point and lets go.</summary>
	string[] Drag(int n, int x, int y) {
		return new[] { "press " + (80 + n * 120) + " 185", "move " + (80 + n * 120 + x) / 2 + " 300", "move " + x + " " + y, "release", "wait 20" };
	}

	/// <summary>Rolls the piece in cell 0 over by dragging across it top to bottom.</summary>
	static readonly string[] Turn = { "press 164 250", "move 164 270", "move 164 290", "move 164 310", "move 164 330", "move 164 350", "move 164 370", "move 164 390", "release", "wait 15" };

	/// <summary>The app ends (the engine writes PlayerPrefs as it does) and starts again on the same device.</summary>
	void Restart() {
		UnityEngine.PlayerPrefs.Save();
		Host.Reset();
		Host.LogToConsole = false;
		Host.DataPath = dataPath;
		Start.Boot(640, 960);
		Host.Step();
	}

	/// <summary>No. 10's recipe and what it needs, cooked from the book into one piece, baked, plated, and on to the
	/// topping screen.</summary>
	void CookToTopping() {
		GameContext.GameMain.getItem(GameContext.ITEM_RECIPE + Inukoro, 1);
		GameContext.GameMain.getItem(GameContext.GU_BASE + 10, 1);
		GameContext.GameMain.getItem(GameContext.TOP_BASE + 10, 1);
		OpenInBook(Inukoro);
		Assert.Contains("\"作る\"", Dump());
		Play("tap 320 503", "wait 250");
		TalkOut();
		Assert.Equal(Inukoro, GameContext.recordData[GameContext.REC_YOTARGET]);

		// Batter in cell 0 at full heat, octopus and the fairy's ingredient in it, both sides baked brown, then plated.
		Play("tap 164 315", "wait 25", "tap 510 915");
		Play(Drag(0, 164, 315));
		Play(Drag(1, 164, 315));
		Assert.Equal(new[] { 256, 266 }, GameContext.recordBake[0][2..4]);
		Play("wait 200");
		Play(Turn);
		Play("wait 250", "tap 550 50", "wait 40", "tap 540 790", "wait 300");
		TalkOut();
	}

	[Fact]
	public void ACookedRecipeMakesItsFairyAndABatchLeftWhileToppingResumesAfterARestart() {
		RegisterToTopMenu();
		CookToTopping();
		Play(Drag(1, 140, 450));

		// Left through the menu while topping: the batch is saved, and the game goes back to the title.
		Play("wait 20", "tap 90 50", "wait 40", "tap 320 572", "wait 40", "tap 170 523", "wait 200");
		Assert.Contains("スタートをタッチしてね", Dump());
		Restart();
		Play("wait 450", "tap 320 780", "wait 200");
		Assert.Contains("調理中の記録があります", Dump());
		Play("tap 320 478", "wait 300");
		TalkOut();
		Play("tap 540 900", "wait 400");

		Assert.Equal(Inukoro, GameContext.metaResult[0]);
		Assert.Contains("\"イヌコロ\"", Dump());
		TapUntil("つぎへ");
		int[] z = GameContext.zukanData[Inukoro];
		Assert.Equal(GameContext.ZENA_DONE, z[0]);
		Assert.Equal(1, z[GameContext.ZUKAD_LEVEL]);
		Assert.True(z[GameContext.ZUKAD_NEXP] > 0 && z[GameContext.ZUKAD_ONAKA + 1] > 0);

		// Once the results are done the batch is over: a restart no longer offers to resume it.
		Play("tap 320 900", "wait 150");
		TalkOut();
		Play("tap 90 905", "wait 200");
		Restart();
		Play("wait 450", "tap 320 780", "wait 200");
		Assert.DoesNotContain("調理中の記録", Dump());
		Assert.Contains("\"先生\"", Dump());
	}

	[Fact]
	public void TheBookShowsAnUnmadeFairysRecipeAndBuysItsIngredients() {
		RegisterToTopMenu();
		GameContext.GameMain.getItem(GameContext.ITEM_RECIPE + Koroawa, 1);
		// The item master is the server's (stubs/GameServer/master.json): たこ, which the player has, キムチ and てんかす.
		OpenInBook(Koroawa);
		Play("tap 320 413", "wait 150");
		string shown = Dump();
		Assert.Contains("\"まだ作っていない妖精です\"", shown);
		Assert.Contains("\"たこ x1\"", shown);
		Assert.Contains("\"キムチ x1\"", shown);
		Assert.Contains("\"てんかす x1\"", shown);
		Assert.Contains("\"こんがりと\"", shown);
		Assert.Contains("\"焼き時間の目安: 32秒\"", shown);

		// Two sets of what it needs, 180 G a set (50 + 80 + 50).
		Play("tap 260 905", "wait 60", "tap 560 492", "wait 20", "tap 560 492", "wait 20");
		Assert.Contains("\"360G\"", Dump());
		Play("tap 540 820", "wait 60");
		Assert.Equal(2, GameContext.GameMain.checkItemVolmZero(262));
		Assert.Equal(2, GameContext.GameMain.checkItemVolmZero(516));
		Assert.Equal(-1, GameContext.GameMain.checkItemVolmZero(256));
		shown = Dump();
		Assert.Contains("\"640G\"", shown);
		Assert.Contains("（2匹ぶんの具材を持っています）", shown);
	}

	[Fact]
	public void TheLessonsNoSauceWarningComesOnlyWhenNoPlateIsSeasoned() {
		RegisterToTopMenu();
		CookToTopping();
		// The lesson's finish with nothing on: the teacher stops it once (recordData[2] bit 0x100).
		GameContext.tutoPhase = 0x201;
		Play("tap 540 900", "wait 80");
		Assert.Contains("ぜんぜん味付けして", Dump());
		TalkOut();
		// Seasoned, and the sprinkle long landed: the finish goes through to the results.
		GameContext.recordData[2] &= ~0x100;
		Play(Drag(1, 140, 450));
		Assert.Contains("\"その調子よ。", Dump());
		TalkOut();
		Play("wait 60", "tap 540 900", "wait 80");
		Assert.DoesNotContain("ぜんぜん味付けして", Dump());
		Play("wait 300");
		Assert.Contains("\"けっか\"", Dump());
	}

	[Fact]
	public void ANewFairysBatchGivesTheThanksGoldThePromptTheHighScoreAndHappyPointsInTheBook() {
		RegisterToTopMenu();
		GameContext.getVersion[32] = 100;
		CookToTopping();
		Play(Drag(1, 140, 450));
		int gold = GameContext.GameMain.decoInt(GameContext.recordData[GameContext.REC_GOLD]);
		Play("tap 540 900", "wait 400");
		Assert.Equal(gold + 300, GameContext.GameMain.decoInt(GameContext.recordData[GameContext.REC_GOLD]));
		// The new fairy's prompt: what it would post, or "つぶやかない".
		TapUntil("どれでつぶやきますか？");
		Assert.Equal("イヌコロができたよ！", GameContext.AW_STRING[GameContext.dipaAct][0]);
		Play("tap 320 750", "wait 30");
		TapUntil("つぎへ");
		int[] z = GameContext.zukanData[Inukoro];
		int score = GameContext.Player.metaTotal, exp = z[GameContext.ZUKAD_EXP];
		Assert.True(score > 0);
		Assert.Equal(score, z[GameContext.ZUKAD_SCORE]);

		// The book asks who gets the batch's happy points (the teacher tells of them the first time), and the new fairy takes them.
		Play("tap 320 900", "wait 300");
		Assert.Contains("\"ハッピーポイントを" + score + "あげる妖精は？\"", Dump());
		Assert.Contains("\"さあ、ハッピーポイントを\\n誰にあげるかを選んで。\"", Dump());
		TalkOut();
		Play("tap 544 340", "wait 80");
		Assert.Contains("ハッピーポイントを\\n" + score + "あげたわ。", Dump());
		Assert.True(z[GameContext.ZUKAD_EXP] > exp || z[GameContext.ZUKAD_LEVEL] > 1);
		Assert.Equal(0, GameContext.metaEXP);
	}

	[Fact]
	public void TheCareScreensNamePlateTakesATapWhileTheInteriorKeysShow() {
		RegisterToTopMenu();
		Cook(0, 26000, new[] { 256 });
		GameContext.zukanData[0][0] = GameContext.ZENA_DONE;
		OpenInBook(0);
		// The care screen as the player left it (interior keys out), the name key, and the plate it shows.
		Play("tap 320 368", "wait 200", "tap 60 510", "wait 30");
		Assert.Contains("\"コロまる\"", Dump());
		Play("tap 220 470", "wait 30");
		Assert.Contains("\"名前をえらんでね\"", Dump());
	}

	[Fact]
	public void AnotherPlayersBookShowsTheLevelAndRateOfItsFairies() {
		RegisterToTopMenu();
		CookToTopping();
		Play(Drag(1, 140, 450));
		Play("tap 540 900", "wait 400");
		TapUntil("つぎへ");
		Play("tap 320 900", "wait 300");
		TalkOut();
		Play("tap 544 340", "wait 80");
		TalkOut();
		int level = GameContext.zukanData[Inukoro][GameContext.ZUKAD_LEVEL];
		Assert.True(level > 1);
		Assert.Equal(100, GameContext.zukanData[Inukoro][GameContext.ZUKAD_PARF]);
		// みんなのずかん: the player's own posted book, picked from the ranking, and the fairy's care screen there.
		Play("tap 300 905", "wait 200", "tap 320 458", "wait 300");
		Assert.Contains("\"たこのずかん\"", Dump());
		Play("tap 544 340", "wait 100");
		Assert.Contains("\"Lv." + level + "  100%\"", Dump());
	}

	// ---- the recipes as the kitchen reads them

	readonly int[] furiData;

	public JobsCTests() {
		furiData = (int[])typeof(player).GetField("furiData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameContext.Player);
	}

	/// <summary>One plated piece: its ingredients, both sides baked to heat, its toppings (item, count); what it became.</summary>
	int Cook(int target, int heat, int[] gu, params (int item, int n)[] top) {
		GameContext.recordData[GameContext.REC_YOTARGET] = target;
		Array.Clear(GameContext.recordBake[0]);
		GameContext.recordBake[0][GameContext.BAKED_GUVOL] = gu.Length;
		gu.CopyTo(GameContext.recordBake[0], GameContext.BAKED_GUTYPE);
		GameContext.takoHeat[0][0] = GameContext.takoHeat[0][1] = heat;
		Array.Clear(furiData);
		for (int i = 0; i < top.Length; i++) (furiData[i * 2], furiData[i * 2 + 1]) = top[i];
		GameContext.Player.funeVol = 1;
		GameContext.Player.checkEvoTako();
		return GameContext.metaResult[0];
	}

	[Fact]
	public void EveryRecipeInTheBookCooksItsOwnFairy() {
		Play("wait 450");
		MethodInfo bestFire = typeof(chara).GetMethod("getBestFire", BindingFlags.Instance | BindingFlags.NonPublic);
		var wrong = new List<string>();
		for (int c = 0; c < GameContext.ZUKAN_VOLM; c++) {
			// What the recipe panel lists, baked for its time guide at the heat a batch starts with (40 a frame, both sides).
			GameContext.GameMain.makeTGL(c);
			var gu = GameContext.idTGL[..GameContext.topTGL];
			var top = new List<(int, int)>();
			for (int i = GameContext.topTGL; i < GameContext.stackTGL; i++) top.Add((GameContext.idTGL[i], GameContext.volTGL[i]));
			int heat = (int)bestFire.Invoke(GameContext.Character, new object[] { c }) * 40 / 2;
			// Another fairy is the target, so no tie is settled in this one's favour.
			int made = Cook((c + 1) % GameContext.ZUKAN_VOLM, heat, gu, top.ToArray());
			if (made != c) wrong.Add(c + "->" + made);
		}
		Assert.Empty(wrong);
	}

	[Fact]
	public void ASpoilerAWrongBakeOrTooFewToppingsMakeAnotherFairy() {
		Play("wait 450");
		int[] gu = { 256, 262 };
		// No. 22: octopus and squid, one laver, browned (grades good to dark on both sides).
		Assert.Equal(Koroawa, Cook(0, 26000, gu, (516, 1)));
		Assert.Equal(Koroawa, Cook(0, 40000, gu, (516, 3)));
		Assert.NotEqual(Koroawa, Cook(Koroawa, 15000, gu, (516, 1)));
		Assert.NotEqual(Koroawa, Cook(Koroawa, 50000, gu, (516, 1)));
		Assert.NotEqual(Koroawa, Cook(Koroawa, 26000, gu));
		// Its spoiler, item 267, in the batter.
		Assert.NotEqual(Koroawa, Cook(Koroawa, 26000, new[] { 256, 262, 267 }, (516, 1)));
		// What no recipe asks for is the plain fairy, No. 1.
		Assert.Equal(0, Cook(Koroawa, 26000, new[] { 256 }));
	}

	[Fact]
	public void ThePercentFollowsTheRecipesBakeAndABetterRateIsToldOnceAFairy() {
		Play("wait 450");
		MethodInfo bestFire = typeof(chara).GetMethod("getBestFire", BindingFlags.Instance | BindingFlags.NonPublic);
		// No. 2 wants dark to burnt: baked for the book's time guide it is a whole piece.
		int heat = (int)bestFire.Invoke(GameContext.Character, new object[] { 1 }) * 40 / 2;
		Assert.Equal(1, Cook(0, heat, new[] { 256, 261 }, (519, 2), (526, 3)));
		Assert.Equal(100, GameContext.Player.metaParf[0]);

		// Three plates of No. 1 (any bake, good is whole), made before at 40%: the best plate alone tells its rate.
		GameContext.zukanData[0][0] = GameContext.ZENA_DONE;
		GameContext.zukanData[0][GameContext.ZUKAD_PARF] = 40;
		Cook(1, 0, new[] { 256 });
		int[] heats = { 15000, 26000, 38000 };
		for (int j = 0; j < 3; j++) {
			GameContext.recordBake[j] = (int[])GameContext.recordBake[0].Clone();
			GameContext.takoHeat[j][0] = GameContext.takoHeat[j][1] = heats[j];
		}
		GameContext.Player.funeVol = 3;
		GameContext.Player.checkEvoTako();
		Assert.Equal(new[] { 70, 100, 70 }, GameContext.Player.metaParf[..3]);
		Assert.Equal(new[] { 1 }, Enumerable.Range(0, 3).Where(j => GameContext.metaNew[j] == 2 && GameContext.Player.metaParf[j] > 40));
	}

	[Fact]
	public void TheTitleReachedByQuittingTheKitchenStartsAgainAndOffersTheBatch() {
		RegisterToTopMenu();
		GameContext.GameMain.getItem(GameContext.ITEM_RECIPE + Inukoro, 1);
		OpenInBook(Inukoro);
		Play("tap 320 503", "wait 250");
		TalkOut();
		// Left through the menu while baking: the title, where start draws the cover fairy's icon.
		Play("tap 164 315", "wait 25", "tap 100 905", "wait 40", "tap 320 572", "wait 40", "tap 170 523", "wait 200");
		Assert.Contains("スタートをタッチしてね", Dump());
		Play("tap 320 780", "wait 200");
		Assert.Contains("調理中の記録があります", Dump());
	}
}
