using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//キャラ図鑑

public partial class chara : GameContext {

	//図鑑！ バトルモードアフター汎用アイテムなど
	private void makeMesBattleAfter(){
		int kind, kata;
		int zer	= recordData[25];
		int tale= zukanData[zer][80];
		int necoNo		= -1;
		int necoLen		= 0;
		int necoStart	= 0;
		// This is cleared on every call so that only the gold granted in this battle can set it.
		goldBreak		= false;

		if(clearMission == 0){
			// When a mission is neither cleared nor failed and resultMission is 0, nothing is
			// shown. Otherwise the opponent's reply to a declined battle is shown.
			if(resultMission == 0) return;
			if(tale == 0)
				mesBuffer = new string[]{"わかったわ、今回は\nやめておきましょう。\nでも、いずれ戦うことに\nなるでしょうね。"};
			else
				mesBuffer = new string[]{"やんわりと、\n断っておいたわ。\n貴重なアイテムがもらえる\nこともあるから、あまり\n断らない方がいいわよ。"};
			TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
			return;
		}

		// Only a loss can show a hint. Each hint has its own bit in recordData[6], set as soon as
		// the hint is chosen, so each hint appears once. Earlier checks take priority.
		if(clearMission < 0){	//レアヒント発動チェック
		 if((recordData[6] & 16777216) ==0
		 && zukanData[battleData[0]][2] < 90
		 ){	//ネガティブ・チャームアップ！
			recordData[6] = recordData[6] | 16777216;
			necoNo= 110;
		}else if((recordData[6] & 33554432) ==0
		 && battleData[16] == (battleData[17]+2)%3
		 ){	//大事にしてる盾
			recordData[6] = recordData[6] | 33554432;
			necoNo= 111;
		}else if((recordData[6] & 67108864) ==0
		 && (zukanData[battleData[0]][36]   < zukanData[battleData[0]][37]
		 || zukanData[battleData[0]][40]   < zukanData[battleData[0]][41])
		 ){	//調子悪い
			recordData[6] = recordData[6] | 67108864;
			necoNo= 112;
		}else if((recordData[6] & 134217728) ==0
		) {
			recordData[6] = recordData[6] | 134217728;
			necoNo= 113;
		}else if((recordData[6] & 268435456) ==0
		 && (rankdata[calSerNumber(battleData[0], true)] > rankdata[calSerNumber(battleData[2], true)])
		) {	//レベルが上
			recordData[6] = recordData[6] | 268435456;
			necoNo= 114;
		}else if((recordData[6] & 67108864)==0
		) {	//それ以外練習済み
			recordData[6] = recordData[6] | 67108864;
			necoNo= 112;
		}
		 if(necoNo >= 0)
			necoLen = TutorialFix.getTutoMesLine(necoNo) + 1;
		}

		// Phase 4 records the result under battleChara. The other branches record it under zer.
		if(battlePhase == 4){	//勝敗メッセージ　デッキ預かり
			if(clearMission > 0){
				addBattleRecord(battleChara, 1);
				mesBuffer = new string[4];
				// While gold is capped, the prize-money part is left out of the message.
				if(GameMain.limitGold()){
		switch(tale){
		case 0:
				mesBuffer[0] = ("さすがね！\nレシピを渡しましょう。");
				break;
		case 1:
				mesBuffer[0] = ("さすがです！\nレシピを渡しますね。");
				break;
		case 2:
				mesBuffer[0] = ("君の勝ちだ！\nレシピを渡すぞ！");
				break;
		case 3:
				mesBuffer[0] = ("君の勝ちだな。\nレシピを渡そう。");
				break;
		case 4:
				mesBuffer[0] = ("負けちゃった。\nレシピを渡すよ。");
				break;
		case 6:
				mesBuffer[0] = ("今回は引き下がろう。\nレシピは渡しておくぞ。");
				break;
		}
				}else{
		switch(tale){
		case 0:
				mesBuffer[0] = ("さすがね！\nレシピを渡しましょう。\nそれと賞金"+battleGold+"GOLDよ。");
				break;
		case 1:
				mesBuffer[0] = ("さすがです！\n賞金"+battleGold+"GOLDですよ。\nレシピも渡しますね。");
				break;
		case 2:
				mesBuffer[0] = ("君の勝ちだ！\n賞金"+battleGold+"GOLDだよ。\nレシピも渡すぞ！");
				break;
		case 3:
				mesBuffer[0] = ("君の勝ちだな。\n"+battleGold+"GOLDは君のものだ。\nレシピも渡そう。");
				break;
		case 4:
				mesBuffer[0] = ("負けちゃった。\n"+battleGold+"GOLDは君のものだよ！\nレシピも渡すよ。");
				break;
		case 6:
				mesBuffer[0] = ("今回は引き下がろう。\n"+battleGold+"GOLDとレシピは\n渡しておくぞ。");
				break;
		}
				}
				addHappyMes(1, true);
			}else{
				addBattleRecord(battleChara, 0);
				// In deck-keeping mode a loss always costs 5 GOLD. The negative value is passed to
				// getGold, and its sign is flipped for display.
				battleGold= -5;
				// The hint lines are placed after the three loss lines, starting at necoStart.
				mesBuffer = new string[3 + necoLen];
				necoStart = 3;
		switch(tale){
		case 0:
				mesBuffer[0] = ("あなたの負けね。\nまだレシピは渡せないわね。");
				break;
		case 1:
				mesBuffer[0] = ("残念ですけど、あなたの\n負けなので、レシピは\n渡せません。");
				break;
		case 2:
				mesBuffer[0] = ("にょ、君の負けだ！\nレシピを渡すのは\nもうちょっと先になるね！");
				break;
		case 3:
				mesBuffer[0] = ("バトルは君の負けだ。\nまだレシピは渡せないな。");
				break;
		case 4:
				mesBuffer[0] = ("君の負けだよ！\nレシピは渡せないからね。");
				break;
		case 6:
				mesBuffer[0] = ("お前の負けだな。\nレシピは渡せないよ。");
				break;
		}
				mesBuffer[1] = ("cmd:cc/");
				mesBuffer[2] = (-battleGold+"GOLDを、失いました……");
				// The amount is logged as a positive number before the gold is actually removed.
				GameMain.logGold(30, 2, -battleGold, 1);
				GameMain.getGold(battleGold);
			}
		}else if(clearMission > 0){	//勝ち
			addBattleRecord(zer, 1);
			
			kind = zukanData[zer][81];
			battleItem	= -1;

			if(kind == 1){				//モンスター
				battleItem = 768;
				// Layout: slot 0 is the speech, slots 1 to 3 come from addHappyMes(1, true), and
				// slots 4 to 6 from battleItemMes(4).
				mesBuffer = new string[7];
				setCharaMesBattleAfter(tale);
				addHappyMes(1, true);
				battleItemMes(4);
				GameMain.getItem(battleItem, 1);

			}else if(kind != 0){			//ランダム
				// This is the fallback when there is no prize item or no room for it. Only gold
				// and happiness are given, so 4 slots are enough.
				if((battleItem = zukanData[zer][85]) <= 0 || GameMain.checkHaveSpace(battleItem) <=0){
				mesBuffer = new string[4];
				if(GameMain.limitGold()){
					mesBuffer[0] = ("私の負けです。");
				}else{
					mesBuffer[0] = ("私の負けです。\n"+battleGold+"GOLDを渡しましょう。");
				}
				addHappyMes(1, true);
				}else{
				if((recordData[6] & DIPAW_SKEY) ==0){
					recordData[6] = recordData[6] | DIPAW_SKEY;	//おまけメッセージ
					// The bonus message adds slot 7 for "cmd:cc2", and addTutoMes is given start
					// index 8. That makes 10 slots.
					mesBuffer = new string[10];
					mesBuffer[7] = ("cmd:cc2");
					TutorialFix.addTutoMes(88, 8);
				}else
					mesBuffer = new string[7];
				if(GameMain.limitGold()){
					mesBuffer[0] = ("私の負けです。\n賞品を渡しましょう。");
				}else{
					mesBuffer[0] = ("私の負けです。\n"+battleGold+"GOLD、そして\n賞品も渡しましょう。");
				}
				addHappyMes(1, true);
				battleItemMes(4);
				GameMain.getItem(battleItem, 1);
				}
			}else{	//kind == 0
				battleItem	=-1;
				int a = 0;
				kata	= zukanData[zer][84];		 //そういえば前も勝ったね
				// Each kata can give its special reward once, tracked by bit kata in
				// recordData[30]. Kata 2 has no reward, so it always drops to item 768.
				if((recordData[30] & (1 << kata)) ==0){
				    recordData[30] = recordData[30] |(1 << kata);
					switch(kata){
					case 0: battleItem = GameMain.getSpecialItem(1280, 1280); break;
					case 1: battleItem = GameMain.getSpecialItem(1536, 1536); break;
					case 2: break;
					case 3: battleItem = GameMain.getSpecialItem(TrainingItemId, TrainingItemId); break;
					case 4: battleItem = GameMain.getSpecialItem(2048, 2048); break;
					}
				}
				// If there is no reward, or no inventory space, item 768 is given instead.
				if(battleItem >= 0 && GameMain.checkHaveSpace(battleItem) > 0){
					if((recordData[6] & DIPAW_SKEY) ==0){
						recordData[6] = recordData[6] | DIPAW_SKEY;	//おまけメッセージ
						a = 2;
					}
					mesBuffer = new string[a==0? 7 : 10];
					if(a > 0){
						mesBuffer[7] = ("cmd:cc2");
						TutorialFix.addTutoMes(88, 8);
					}
					GameMain.getItem(battleItem, 1);
				}else{
					battleItem = 768;
					mesBuffer = new string[7];
					GameMain.getItem(battleItem, 1);
				}
				setCharaMesBattleAfter(tale);
				addHappyMes(1, true);
				battleItemMes(4);
			}
			// This is evaluated after the message is built. It reuses the fields reset at the top.
			goldBreak = GameMain.getGoldLim(battleGold);
		}else{	//負け
			addBattleRecord(zer, 0);
			kata=zukanData[zer][83];
			// The loss layout has 4 fixed lines, followed by an optional hint block that starts at
			// index 4.
			mesBuffer = new string[4 + necoLen];			 //mesか後頭部か場所か
			necoStart = 4;
		switch(tale){
		case 0:
				mesBuffer[0] = ("あなたの負けよ。");
				mesBuffer[1] = ("再挑戦するなら、\n"+makeBatTime(kata)+"は\n待ってるわよ。");
				break;
		case 1:
				mesBuffer[0] = ("やったー、\n私の勝ちですよー！");
				mesBuffer[1] = (makeBatTime(kata)+"は\nここにいるので、\n再戦大歓迎ですよー！");
				break;
		case 2:
				mesBuffer[0] = ("君の負けだ！");
				mesBuffer[1] = ("また戦うなら、\n"+makeBatTime(kata)+"なら\n待ってるよ！");
				break;
		case 3:
				mesBuffer[0] = ("私の勝ちだな。");
				mesBuffer[1] = (makeBatTime(kata)+"は\n待つので、また戦うなら\n受けて立とう。");
				break;
		case 4:
				mesBuffer[0] = ("ぼくの勝ちだー！");
				mesBuffer[1] = (makeBatTime(kata)+"は\nここにいるよ！\nもしバトルしたくなったら\nまた、おいでよ！");
				break;
		case 6:
				mesBuffer[0] = ("お前の負けだな。");
				mesBuffer[1] = ("再戦を望むなら、\n"+makeBatTime(kata)+"は\n待ってやるよ。");
				break;
		default:
				mesBuffer[0] = ("私の勝ちですね。");
				mesBuffer[1] = ("再戦するなら、\n"+makeBatTime(kata)+"は\n待っていますよ。");
				break;
		}
				mesBuffer[2] = ("cmd:cc/");
				mesBuffer[3] = (-battleGold+"GOLDを、失いました……");
				GameMain.logGold(30, 2, -battleGold, 1);
				GameMain.getGold(battleGold);
		}

		// The hint block is only filled on a loss; necoLen stays 0 on a win. Line kata-1 of the
		// hint goes into slot necoStart+kata.
		if(necoLen > 0){				//おまけメッセージ
			mesBuffer[necoStart] = "/cmd:cc2";
			for(kata = 1; kata < necoLen; kata++){
				mesBuffer[necoStart + kata] = TutorialFix.getTutoMes(necoNo, kata-1);
			}
		}

		TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, tale);
	}

	//図鑑！ バトル後ハッピーポイント加算など
	private int addHappyMes(int poi, bool sw){
		if(sw)mesBuffer[poi++] = "cmd:cc/";
		mesBuffer[poi++] = ("cmd:hap");
		mesBuffer[poi++] = "\n\n\nハッピーポイント"+ zukanData[battleData[0]][34]/12 +"をもらいました！";
		// Experience is the value at index 34 divided by 12, rounded up: 13 gives (13+11)/12 = 2.
		addEXP(battleData[0], (zukanData[battleData[0]][34] + 11)/12);
		if(onLevelUp(battleData[0]))zukanLevel = true;
		return poi;
	}

	//図鑑！ 後頭部、盾以外アイテムもらいました
	private void battleItemMes(int poi){
		mesBuffer[poi++] = "cmd:JGL";
		mesBuffer[poi++] = ("cmd:bar");
		mesBuffer[poi++] = "\n\n\n"+ GameMain.getItemName(battleItem) +"を\nもらいました！";
	}

	//図鑑！ 戻ってくるまでの期間文言指定するよ
	private string makeBatTime(int ti){
		if(ti < 8  )	return "あともう少し";
		if(ti < 18 )	return "あと半日くらい";
		// This rounds to the nearest day. For example, 30 gives (30+8)/24 = 1 day, and 40 gives
		// 48/24 = 2 days. Values from 8 to 17 never reach this line.
		return "あと"+ (ti + 8)/24 +"日くらい";
	}

	//図鑑！ バトル勝ち負け後のキャラ反応wwwww
	private void setCharaMesBattleAfter(int chr){
		if(GameMain.limitGold()){
		switch(chr){
		case 0:
				mesBuffer[0] = ("さすがね！\n賞品をあげるわね。");
				break;
		case 1:
				mesBuffer[0] = ("さすがです！\nはい、賞品です。");
				break;
		case 2:
				mesBuffer[0] = ("君の勝ちだ！\nほら賞品だよ。");
				break;
		case 3:
				mesBuffer[0] = ("君の勝ちだな。\n賞品を渡そう。");
				break;
		case 4:
				mesBuffer[0] = ("負けちゃった。\n賞品を渡すよ。");
				break;
		case 6:
				mesBuffer[0] = ("今回は引き下がろう。\n賞品を一応渡すぞ。");
				break;
		}
		}else{
		switch(chr){
		case 0:
				mesBuffer[0] = ("さすがね！\n賞金"+battleGold+"GOLDよ。\n賞品もあげるわね。");
				break;
		case 1:
				mesBuffer[0] = ("さすがです！\nはい、賞金"+battleGold+"GOLDです。\n賞品もありますよ。");
				break;
		case 2:
				mesBuffer[0] = ("君の勝ちだ！\n賞金"+battleGold+"GOLDだよ。\n賞品もあるよ。");
				break;
		case 3:
				mesBuffer[0] = ("君の勝ちだな。\n"+battleGold+"GOLDは君のものだ。\n賞品も渡そう。");
				break;
		case 4:
				mesBuffer[0] = ("負けちゃった。\n"+battleGold+"GOLDは君のものだよ！\n賞品も渡すよ。");
				break;
		case 6:
				mesBuffer[0] = ("今回は引き下がろう。\n"+battleGold+"GOLDと賞品は\n一応渡す。");
				break;
		}
		}
	}

	//図鑑！　バトル勝敗記録
	private void addBattleRecord(int det, int re){
		// Index 88 counts battles and index 89 counts wins.
		zukanData[det][88]++;
		if(re > 0)zukanData[det][89]++;
	}

	//アバンバトル
	private void makeMesBattleAdvAfter(bool win, int tow){
		int	len = 0;
		goldBreak		= false;

		// Twenty-five slots cover the longest path: three lines for case 19, the gold lines,
		// happiness, the item and the end marker.
		mesBuffer = new string[25];
		// In versus mode the opponent ID, the current minute and the name (16 entries from index
		// 516) are stored before the result counters change. The record is then saved.
		if((battleMode & 8192) !=0) {
			setVBatLog(cvsVID);
			recordData[513] = GameSub.getNowMin();
			GameSub.storeName(cvsVName, recordData, 516, 16);
			if(win) {
				recordData[514]++;
				mesBuffer[len++] = "cmd:JG2";
				mesBuffer[len++] = "あなたの勝ちね！";
				len = makeVBatResMes(len);
			}else {
				recordData[515]++;
				mesBuffer[len++] = "あなたの負けね。";
				len = makeVBatResMes(len);
			}
			OscHelper.saveRecord(false);
			mesBuffer[len++] = "cmd:end";
			TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, 0);
			return;
		}

		// abatList uses 8 entries per enemy. Entry 0 is the enemy character and entry 5 is the
		// prize.
		int enety	= GameMain.abatList[abatEnemy * 8];			//8=最大要素数　0=敵キャラ
		int szsz	= recordData[156 + tow];

		if(win){	//勝ったとき
			// The last argument is true only for enemies below 512, so bosses are priced
			// differently.
			battleGold = GameMain.getAbatPrice(abatEnemy, tow, true, true, enety < 512);

			// IDs from 256 up are gang enemies, 512 up are bosses with their own messages, and 768
			// up also drop a boss item.
			if(enety >= 256){
				if(enety >= 512){
					len = makeMesBattleAdvBoss(enety, tow, 512 + len);
				}else if((szsz & 0xFF00) == 256) {
					switch(enety%4){
					case 0	 : mesBuffer[len++] = ("くっ！\nや、やるじゃねえか！\nだがボスには勝てねえぜ！"); break;
					case 1	 : mesBuffer[len++] = ("見くびっていたか……！\nだが次は、こうはいかんぞ！"); break;
					case 2	 : mesBuffer[len++] = ("思ったよりやるわね……\nここは、逃げるか……"); break;
					default			 : mesBuffer[len++] = ("私としたことが、甘く\n見ていたようね。\n次は、こうはいきませんよ。"); break;
					}
				}else{
					switch(enety%4){
					case 0	 : mesBuffer[len++] = ("ちっ！\nここは引き下がってやらあ！"); break;
					case 1	 : mesBuffer[len++] = ("やるな。\nボスを下がらせただけの\nことはあるか。"); break;
					case 2	 : mesBuffer[len++] = ("ああもう、じゃまねあなた！"); break;
					default			 : mesBuffer[len++] = ("まず、あなたをどうにか\nしないと、私たちの思うよう\nにはいかないようね。"); break;
					}
				}
				mesBuffer[len++] = ("cmd:cc/");
				if(!GameMain.limitGold()){
					mesBuffer[len++] = ("賞金"+ battleGold +"GOLDを手に入れた！");
				}
				len = addHappyAbat(len, false);
				if(enety >= 768){
					// The table is indexed by the low byte of the ID.
					battleItem	= TBL_BOSS_RESULT[enety & 0xFF];
					mesBuffer[len++] = "cmd:JGL";
					mesBuffer[len++] = ("cmd:bar");
					if(GameMain.checkHaveSpace(battleItem) > 0){
						mesBuffer[len++] = "\n\n\n"+ GameMain.getItemName(battleItem) +"を手に入れた！";
						GameMain.getItem(battleItem, 1);
					}else{
						mesBuffer[len++] = "\n\n\n"+ GameMain.getItemName(battleItem) +"だ！\nでも、持ち物入れがいっぱいだ！";
						// When the inventory is full, the item is kept in recordData[77] instead
						// of being dropped.
						recordData[77] = battleItem;
						//持ち物置き場
					}
				}
				mesBuffer[len++] = "cmd:end";
				goldBreak = GameMain.getGoldLim(battleGold);
			}else{	//Z情報
				battleItem	= -1;
				if(GameMain.limitGold()){
					switch(enety){
					case 0	: mesBuffer[len++] = ("あなたの勝ちよ。さすがね！"); break;
					case 1	: mesBuffer[len++] = ("さすがです！\nまた戦いましょう！"); break;
					case 2		: mesBuffer[len++] = ("君の勝ちだ！\nではまた戦おう！"); break;
					case 3		: mesBuffer[len++] = ("君の勝ちだな。\n感心したぞ。"); break;
					case 4		: mesBuffer[len++] = ("負けちゃった。\n強いなあ。"); break;
					case 6		: mesBuffer[len++] = ("なかなかやるじゃないか。"); break;
					case 12		: mesBuffer[len++] = ("うっわー、強いなあ。\nでも次はまけないぞ！"); break;
					case 13		: mesBuffer[len++] = ("おお、やるじゃねえか。\n見上げたもんだぞ。"); break;
					case 14		: mesBuffer[len++] = ("うきゃー、負けでちー！\nまた戦うでち！"); break;
					case 15		: mesBuffer[len++] = ("わたしの負けなの？\nそうなのねー。"); break;
					case 16		: mesBuffer[len++] = ("負けました。\n勉強になります！"); break;
					case 17		: mesBuffer[len++] = ("どうでしょう、いい勝負\nでしたかね？"); break;
					case 18		: mesBuffer[len++] = ("お強いですね。\n私もまだまだです。"); break;
					case 19		: mesBuffer[len++] = ("ぬおぅっ！\n" +
					 "この漆黒の貴公子を\n"+ "打ち破るとは、おヌシ\n" + "ただ者ではあるまい……。"); 
					 					mesBuffer[len++] = ("まさかおヌシこそが\n"+
					 "ワシの永遠のライバル、\n" + "嵐のプリンスなのか……？");
					 					mesBuffer[len++] = ("いや、しかし……\n"+
					 "なに、話が長い？\n" + "ええい、付き合いが\n"+ "悪いのう。"); break;
					default: 
						// A prize is promised only when the entry is positive and there is room
						// for it. Otherwise battleItem becomes -1, so the item lines further down
						// are skipped.
						battleItem = GameMain.abatList[abatEnemy * 8 +5];	//5=賞品
						if(battleItem > 0 && GameMain.checkHaveSpace(battleItem) > 0){
							mesBuffer[len++] = "やりますね。\nでは賞品です。";
						}else{
							battleItem = -1;
							mesBuffer[len++] = "やりますね。";
						}
						break;
					}
				}else{
					switch(enety){
					case 0	: mesBuffer[len++] = ("あなたの勝ちよ。さすがね！\n賞金"+ battleGold +"GOLDよ。"); break;
					case 1	: mesBuffer[len++] = ("さすがです！\nはい、賞金"+ battleGold +"GOLDです。"); break;
					case 2		: mesBuffer[len++] = ("君の勝ちだ！\n賞金"+ battleGold +"GOLDだよ。"); break;
					case 3		: mesBuffer[len++] = ("君の勝ちだな。\n"+ battleGold +"GOLDは君のものだ。"); break;
					case 4		: mesBuffer[len++] = ("負けちゃった。\n"+ battleGold +"GOLDは君のものだよ！"); break;
					case 6		: mesBuffer[len++] = ("なかなかやるじゃないか。\n"+ battleGold +"GOLDを渡そう。"); break;
					case 12		: mesBuffer[len++] = ("うっわー、強いなあ。\nそれじゃ、はい。\n賞金"+ battleGold +"GOLD。"); break;
					case 13		: mesBuffer[len++] = ("おお、やるじゃねえか。\n賞金わたしとくぜ、\n"+ battleGold +"GOLDな。"); break;
					case 14		: mesBuffer[len++] = ("うきゃー、負けでちー！\nえいっ、"+ battleGold +"GOLDでち！"); break;
					case 15		: mesBuffer[len++] = ("わたしの負けなの？\nそうなのねー、はい、\n賞金"+ battleGold +"GOLDー。"); break;
					case 16		: mesBuffer[len++] = ("負けました。\n勉強になります！ \nあ、賞金"+ battleGold +"GOLDです。"); break;
					case 17		: mesBuffer[len++] = ("どうでしょう、いい勝負\nでしたかね？\nでは、はい、賞金です。\n"+ battleGold +"GOLDですね。"); break;
					case 18		: mesBuffer[len++] = ("お強いですね。\n私もまだまだです。\nでは賞金"+ battleGold +"GOLDを\nお渡しします。"); break;
					case 19		: mesBuffer[len++] = ("ぬおぅっ！\n" +
					 "この漆黒の貴公子を\n"+ "打ち破るとは、おヌシ\n" + "ただ者ではあるまい……。"); 
					 					mesBuffer[len++] = ("まさかおヌシこそが\n"+
					 "ワシの永遠のライバル、\n" + "嵐のプリンスなのか……？");
					 					mesBuffer[len++] = ("いや、しかし……\n"+
					 "なに、話が長い？\n" + "仕方ないのう、ほれ\n"+ "賞金"+ battleGold +"GOLDじゃ。"); break;
					default: 
						battleItem = GameMain.abatList[abatEnemy * 8 +5];	//5=賞品
						if(battleItem > 0 && GameMain.checkHaveSpace(battleItem) > 0){
							mesBuffer[len++] = "やりますね。\n賞金"+ battleGold +"GOLDです。\n賞品もありますよ。";
						}else{
							battleItem = -1;
							mesBuffer[len++] = "やりますね。\n賞金"+ battleGold +"GOLDです。";
						}
						break;
					}
				}
				len = addHappyAbat(len, true);
				if(battleItem > 0){
					mesBuffer[len++] = "cmd:JGL";
					mesBuffer[len++] = ("cmd:bar");
					mesBuffer[len++] = "\n\n\n"+ GameMain.getItemName(battleItem) +"を\n手に入れた！";
					GameMain.getItem(battleItem, 1);
				}
				mesBuffer[len++] = "cmd:end";
				goldBreak = GameMain.getGoldLim(battleGold);
			}
		}else{	//負けたとき
			battleGold = GameMain.getAbatPrice(abatEnemy, tow, false, false, enety < 512);
			if(enety >= 512){
				len = makeMesBattleAdvBoss(enety, tow, 256 + len);
			}else if(enety >= 256){
				if((szsz & 0xFF00) == 256) {//ボス強い！
					switch(enety%4){
					case 0	 : mesBuffer[len++] = ("みたかよ！\nそんなんじゃボスが出る\nまでもないな！"); break;
					case 1	 : mesBuffer[len++] = ("ふん、その程度か。"); break;
					case 2: mesBuffer[len++] = ("はい、あなたの負けー！\n出直してくるのね。"); break;
					default			 : mesBuffer[len++] = ("思い知りました？\nさっさと帰りなさい！"); break;
					}
				}else{
					switch(enety%4){
					case 0	 : mesBuffer[len++] = ("みたかよ！\nいずれまたここは、\nオレたちが支配してやる\nからな！"); break;
					case 1	 : mesBuffer[len++] = ("いつまでも幸運は続かない\n……って事さ。\nもうさからうなよ。"); break;
					case 2: mesBuffer[len++] = ("見たか！\nやっぱりこうよね！"); break;
					default			 : mesBuffer[len++] = ("いつまでも負けては\nいないわよ。\n見てなさい！"); break;
					}
				}
			}else{	//Z情報負け
				switch(enety){
				case 0	: mesBuffer[len++] = ("あなたの負けよ。"); break;
				case 1	: mesBuffer[len++] = ("やったー、\n私の勝ちですよー！"); break;
				case 2		: mesBuffer[len++] = ("君の負けだ！"); break;
				case 3		: mesBuffer[len++] = ("私の勝ちだな。"); break;
				case 4		: mesBuffer[len++] = ("ぼくの勝ちだー！"); break;
				case 6		: mesBuffer[len++] = ("お前の負けだな。"); break;
				case 12		: mesBuffer[len++] = ("あはは、勝っちゃった。\nまたやろうね！"); break;
				case 13		: mesBuffer[len++] = ("今回は勝ったが、アンタも\nけっこうやるねえ。"); break;
				case 14		: mesBuffer[len++] = ("わーい、勝ちでち！"); break;
				case 15		: mesBuffer[len++] = ("わたしの勝ちなの？\n勝ちなのねー。"); break;
				case 16		: mesBuffer[len++] = ("わ！ 勝っちゃった！"); break;
				case 17		: mesBuffer[len++] = ("おお。勝ちました。\nまた今度戦いましょう。"); break;
				case 18		: mesBuffer[len++] = ("私の勝ちで、よろしい\nですね？"); break;
				case 19		: mesBuffer[len++] = ("くっくっ、\n漆黒の貴公子は無敵\nなのじゃ！");
									mesBuffer[len++] = ("そう、あれはいつだったか。\nあの嵐の夜に出会った\n謎の天使がワシにこの力を\n………");
									mesBuffer[len++] = "cmd:cc/";
									mesBuffer[len++] = ("話が長そうなので、そっと離れた。"); break;
				default				: mesBuffer[len++] = ("あなたの負けです。"); break;
				}
			}
			mesBuffer[len++] = "cmd:cc/";
			mesBuffer[len++] = (-battleGold+"GOLDを、失いました……");
			GameMain.logGold(30, 2, -battleGold, 1);
			GameMain.getGold(battleGold);
			mesBuffer[len++] = "cmd:end";
		}
		TutorialFix.setTutoMesOther(mesBuffer, 0, -1, 0f, RE_TUMY+tray, enety);
		drawMoneyZukan();
	}

	//図鑑！　ハッピー貯めます
	private int addHappyAbat(int mep, bool sw){
		if(sw)mesBuffer[mep++] = "cmd:cc/";
		int i, ati, hap, haph=0;
		// The bound is inclusive, so abatSerMy is the last index and not a count. Each character
		// earns its own rounded-up share of points, and the message shows the total.
		for(i = 0; i <= abatSerMy; i++){			//最大３キャラ
			// Only the low 8 bits of each history entry hold the character index.
			ati	= GameMain.abatHist[i] & 0xff;			//8bitずつ3種類
			hap = (zukanData[ati][34] + 11)/12;
			addEXP(ati, hap);
			haph += hap;
		}
		mesBuffer[mep++] = "cmd:JGL";
		mesBuffer[mep++] = ("cmd:hap");
		mesBuffer[mep++] = "\n\n\nハッピーポイントを合計"+ haph +"\nもらいました！";
		return mep;
	}

	//対戦バトル勝敗記録だとー
	private int makeVBatResMes(int mep){
		int		win = recordData[514];
		int		los = recordData[515];
		// This is never zero here, because one of the two counters is incremented just before this
		// call. The rate is kept in tenths of a percent: 3 wins and 1 loss gives 750, which is
		// shown as 75%.
		int 	ave = win * 1000 / (win + los);
		mesBuffer[mep++] = cvsVName +"との\nこれまでの戦績は、\n"+ win +"勝 "+ los +"敗よ。\n（勝率 "+ ave/10f +"%）";
		return mep;
	}
}
