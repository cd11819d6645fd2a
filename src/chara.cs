/*
 * Builds the Japanese dialogue lines for story battles and writes them into the shared mesBuffer
 * array. makeMesBattleAdvStart is the entry point: it sorts the enemy code et into boss (512 and
 * up), minion (256 to 511) and ordinary-opponent (below 256) ranges. Boss dialogue is delegated to
 * makeMesBattleAdvBoss. That method either replaces mesBuffer with a fresh intro array or appends
 * closing lines into a buffer that already exists. The boss path also advances a per-enemy counter
 * in GameMain.abatList and saves the town file, so the first-meeting speech plays once.
 */
using UnityEngine;

using UnityEngine.UI;

public partial class chara : GameContext {
	/// <summary>
	/// Picks a boss from the low byte of et and a phase from ph. Phases below 256 allocate a new
	/// mesBuffer exactly as long as that speech and return 0. Phases of 256 and up write into the
	/// current mesBuffer instead, starting at index ph &amp; 255, and return the index after the
	/// last line written.
	/// </summary>
	public int  makeMesBattleAdvBoss( int et, int tow, int ph) {
		// Only the low byte is used, so callers can pass et with range bits set: et 770 (768 + 2)
		// selects case 2. Any low byte of 6 or more falls to the default boss.
		switch(et & 255) {
		case 0: //セコイヤン
			if(ph >= 256) {
				int line = ph & 255;
				// Values 256 to 511 append exactly one line for every boss. Values of 512 and up
				// append a boss-specific number of lines, from one to seven.
				if(ph < 512) {
					mesBuffer[line++] = "はっはー！\n思い知ったかだじょ！\nオレを部下といっしょと\n思うなだじょ！";
				} else {
					mesBuffer[line++] = "うそだじょ！\nオレが負けるなんて！？";
					mesBuffer[line++] = "うぬう、おぼえとけだじょ！";
				}
				return line;
			}
			// Each case sets mesBuffer to a new array, so any earlier lines are dropped. The start
			// method reaches phase 2 or 3 for et of 768 and up, and 5 or 6 (this default) for et
			// of 512 to 767.
			switch(ph) {
			case 0:
				mesBuffer = new string[5];
				mesBuffer[0] = "オレは、黒コゲ一家幹部\nセコイヤンだじょ。";
				mesBuffer[1] = "この町で遊ぶ妖精を、全部黒コゲにして\nオレの部下にするんだじょ。";
				mesBuffer[2] = "で、お前はなんだじょ？\nオレと戦いたいだと？";
				mesBuffer[3] = "ふん、お前みたいなザコ、\nオレの部下が相手になってやるじょ。";
				mesBuffer[4] = "まずは、オレの部下をたおして\nみろだじょ！";
				return 0;
			case 1:
				mesBuffer = new string[2];
				mesBuffer[0] = "オレと戦いたいって？";
				mesBuffer[1] = "生意気だじょ。\nまずはオレの部下をたおして\nみろっていってるだじょ！";
				return 0;
			case 2:
				mesBuffer = new string[2];
				mesBuffer[0] = "なんだとぉ！\nオレの部下を全員倒したのかだじょ！";
				mesBuffer[1] = "ゆるせん！ 勝負だじょ！";
				return 0;
			case 3:
				mesBuffer = new string[1];
				mesBuffer[0] = "なんどやっても同じだじょ！\nまた負かしてやるじょ！";
				return 0;
			case 4:
				mesBuffer = new string[1];
				mesBuffer[0] = "まだ戦うには早いじょ！";
				return 0;
			default:
				mesBuffer = new string[1];
				mesBuffer[0] = "今度こそ負かしてやるじょ！";
				return 0;
			}
		case 1: //ゴツイヤン
			if(ph >= 256) {
				int line = ph & 255;
				if(ph < 512) {
					mesBuffer[line++] = "けっ、思い知ったか！\nあきらめな、オレには\n勝てねえよ！";
				} else {
					mesBuffer[line++] = "ぐあーっ！\nまさか！まさか！まさか！\nくっそう、覚えてやがれ！";
				}
				return line;
			}
			switch(ph) {
			case 0:
				mesBuffer = new string[3];
				mesBuffer[0] = "オレ様はゴツイヤン。\nこの公園はオレ達のなわばりだ。";
				mesBuffer[1] = "スベリ台もシーソーも砂場も、\n今は使えないぞ。\n全部、部下たちが使ってるからな。";
				mesBuffer[2] = "どうしても使いたいなら、部下を\n力づくでどかすんだな。ぐふふ。";
				return 0;
			case 1:
				mesBuffer = new string[2];
				mesBuffer[0] = "ああ？ オレ様と戦おうってのか？";
				mesBuffer[1] = "オレの部下をどかせられない奴が、\nオレ様の相手になるわけないだろ！";
				return 0;
			case 2:
				mesBuffer = new string[2];
				mesBuffer[0] = "しつけぇな。\n……！　部下がいねぇ！\nまさかお前が！？";
				mesBuffer[1] = "こ、このヤロウ！ 勝負だ！";
				return 0;
			case 3:
				mesBuffer = new string[1];
				mesBuffer[0] = "今度は勝つつもりか？\n何度やっても同じだぜ！";
				return 0;
			case 4:
				mesBuffer = new string[1];
				mesBuffer[0] = "まだだぜ。まだ戦ってやらねえ！";
				return 0;
			default:
				mesBuffer = new string[1];
				mesBuffer[0] = "今度は前みたいにいかねえぜ！";
				return 0;
			}
		case 2: //モサイヤン
			if(ph >= 256) {
				int line = ph & 255;
				if(ph < 512) {
					mesBuffer[line++] = "なんじゃい、それだけか？\nせっかく相手になって\nやったちゅうに。";
				} else {
					mesBuffer[line++] = "ほおおおお。\nあんがいやりおる。\nこりゃ、わしらの野望にゃ\nジャマじゃのう。";
					// userName is read when the line is built, so the name current at that moment
					// is embedded in the stored string.
					mesBuffer[line++] = "まあ、ここは逃げとくわ。\nさらばじゃ！\n" + userName + "！";
				}
				return line;
			}
			switch(ph) {
			case 0:
				mesBuffer = new string[3];
				mesBuffer[0] = "なんじゃい、何か用か？\nわしゃいそがしいんじゃ！";
				mesBuffer[1] = "最近、わしらの仲間をジャマする奴が\nおるらしくての、お前なんぞの\n相手をしてるヒマなんぞ\nないのじゃ！";
				mesBuffer[2] = "わしら黒コゲ一家の野望をはばむものは\nみんな黒コゲにしてやるのじゃ！";
				return 0;
			case 1:
				mesBuffer = new string[2];
				mesBuffer[0] = "ああ？ 野望とは何か、じゃと？";
				mesBuffer[1] = "じゃから、忙しいというとるじゃろ！\nお前の相手は部下で充分じゃ！";
				return 0;
			case 2:
				mesBuffer = new string[4];
				mesBuffer[0] = "お前もしつこいのう。\n部下と……ん？";
				mesBuffer[1] = "部下がおらん。\nお前か？ お前なんか？\nなんと………\nよーし、相手になっちゃるわ！";
				mesBuffer[2] = "わしゃモサイヤンじゃ。\nかかってこい、……えーと。\nお前、なんちゅうんじゃ？";
				// Same userName splice as the defeat line, here used twice in one intro line.
				mesBuffer[3] = "ほうほう、" + userName + "か。\nほんじゃ、かかってこい！\n" + userName + "！";
				return 0;
			case 3:
				mesBuffer = new string[1];
				mesBuffer[0] = "またお前かい。\nま、せっかくじゃ、相手しちゃるわい！";
				return 0;
			case 4:
				mesBuffer = new string[1];
				mesBuffer[0] = "今忙しいんじゃ。あとで来いや！";
				return 0;
			default:
				mesBuffer = new string[1];
				mesBuffer[0] = "さー、今度はどうじゃ！？";
				return 0;
			}
		case 3: //キクヤメ
			if(ph >= 256) {
				int line = ph & 255;
				if(ph < 512) {
					mesBuffer[line++] = "ふう。\nこれで、おこられへんですむかなあ？";
				} else {
					mesBuffer[line++] = "あややややややややー\nアタシまでまけたぁー！";
					mesBuffer[line++] = "に、にげちゃおっ！！！";
				}
				return line;
			}
			switch(ph) {
			case 0:
				mesBuffer = new string[3];
				mesBuffer[0] = "ほえ？\nなあにアンタ？";
				mesBuffer[1] = "どこのウマのホネだかしらんけど、\nアタシはアンタのあいてをしてる\nヒマなんかないねん。";
				mesBuffer[2] = "そこらにアタシのブカがいるから、\nそいつらにあそんでもらってーや！";
				return 0;
			case 1:
				mesBuffer = new string[2];
				mesBuffer[0] = "えーい、しつっこいなあ！";
				mesBuffer[1] = "そんなにアタシにあいてをしてほしいなら、\nアタシのブカぜんぶたおしてみーや！";
				return 0;
			case 2:
				mesBuffer = new string[3];
				mesBuffer[0] = "あ、あやややや、\nほんっとにブカぜんぶたおしたんやー！？";
				mesBuffer[1] = "うっわーどうしよ、\nおこられちゃうやん。";
				mesBuffer[2] = "しゃーない、アタシがアンタ\nやっつけちゃうしかないなあ。";
				return 0;
			case 3:
				mesBuffer = new string[1];
				mesBuffer[0] = "さっきまけたくせに、またやんの？";
				return 0;
			case 4:
				mesBuffer = new string[1];
				mesBuffer[0] = "アタシじゃなくて、さきに\nブカとやりいな！";
				return 0;
			default:
				mesBuffer = new string[1];
				mesBuffer[0] = "こんどこそ、アタシがかつもんね！";
				return 0;
			}
		case 4: //ムベンキよ
			if(ph >= 256) {
				int line = ph & 255;
				if(ph < 512) {
					mesBuffer[line++] = "これで、こりたかね？";
				} else {
					mesBuffer[line++] = "ふうむ。こうなるとは…\nだが君に負けても、\n禁断のレシピは必ず\n黒コゲ一家がいただく！";
					mesBuffer[line++] = "しかし、この場所からは\n手をひこう。さらばだ。";
				}
				return line;
			}
			switch(ph) {
			case 0:
				mesBuffer = new string[3];
				mesBuffer[0] = "私に何の用だ？\n私は、たこやき妖精の箱さがしで\n忙しいのだ。";
				mesBuffer[1] = "兄より先に、禁断の妖精レシピを\n見つけなければならぬのだ！\nそれがわがボスの命令なのだよ！";
				mesBuffer[2] = "悪いが、おぬしの相手は部下に\nまかせるよ。";
				return 0;
			case 1:
				mesBuffer = new string[1];
				mesBuffer[0] = "おぬしの相手は部下だといっておろう？\n去りたまえ。";
				return 0;
			case 2:
				mesBuffer = new string[2];
				mesBuffer[0] = "これは……\nそうか、部下をすべてしりぞけたか。";
				mesBuffer[1] = "ならばしかたあるまい。\nかくごは良いな？";
				return 0;
			case 3:
				mesBuffer = new string[1];
				mesBuffer[0] = "さて。\nすこしは前回より変わっておるのかな？";
				return 0;
			case 4:
				mesBuffer = new string[1];
				mesBuffer[0] = "まだだ。\nわたしがたたかうわけにはいかんな。";
				return 0;
			default:
				mesBuffer = new string[1];
				mesBuffer[0] = "いいだろう。\nたたかってやろう。";
				return 0;
			}
		case 5: //ミヤッチヤン
			if(ph >= 256) {
				int line = ph & 255;
				if(ph < 512) {
					mesBuffer[line++] = "がっかりさせないでくれよ？\nこんなもんじゃないよね？";
				} else {
					mesBuffer[line++] = "ああ、まけたか。\nさすが、といっておくよ。";
					mesBuffer[line++] = "そうか。これなら……\nあとはもう待つだけかな。\nきっとそれだけでいい。";
					mesBuffer[line++] = "いや、もう……\nそれもいらないか。\nだからボクハ、\nモウ、キエルヨ。";
					mesBuffer[line++] = "アトハ、マツダケダカラ。\nフッカツ……\n………コ、ロマ………\n・・・・・・";
				}
				return line;
			}
			switch(ph) {
			case 0:
				mesBuffer = new string[3];
				mesBuffer[0] = "やあ、ぼくはミヤッチヤンだよ。";
				mesBuffer[1] = "ここまでくるとは、やるね。\nただものじゃないね？";
				mesBuffer[2] = "なんてね。聞いてるよキミの事は。\nでも、まずは部下のあいてを\nしてもらおうかな？";
				return 0;
			case 1:
				mesBuffer = new string[2];
				mesBuffer[0] = "だめだよ、部下とたたかうのが先さ。\nあわてなくても、別にボクはにげないよ。";
				mesBuffer[1] = "ま、キミはにげてもいいんだけどね？";
				return 0;
			case 2:
				mesBuffer = new string[2];
				mesBuffer[0] = "やっとおわったのかい？\nどうだい、わりとタイヘンだったろ？";
				mesBuffer[1] = "それじゃ、やろうか。\nみせてもらうよ、キミの力を！";
				return 0;
			case 3:
				mesBuffer = new string[1];
				mesBuffer[0] = "またやる気になったかい？\nそれなら、いこうか。";
				return 0;
			case 4:
				mesBuffer = new string[1];
				mesBuffer[0] = "いまはまだ、たたかえないなあ。\nもうすこしだよ。";
				return 0;
			default:
				mesBuffer = new string[1];
				mesBuffer[0] = "よし、これでいいかな？\nさて、やろうか。";
				return 0;
			}
		// The default boss is the only one with a phase 7 case and a different default speech.
		// Since the start method never passes 7, that phase is reached only by another caller.
		default: //ミヤコ
			if(ph >= 256) {
				int line = ph & 255;
				if(ph < 512) {
					mesBuffer[line++] = "……ざんねんね。";
				} else {
					mesBuffer[line++] = "まさか！！\nわたしが、わたしが\nまけるなんて……！";
					mesBuffer[line++] = "ねえさんが、あなたに\n入れ込むわけが……\nよくわかったわ！";
					mesBuffer[line++] = "あなたのたこやき妖精が\nいるかぎり、この世界を\n黒コゲにはできないって\nことね！";
					mesBuffer[line++] = "……でも、忘れないで！\n黒コゲ一家は永久に\nふめつよ！ふめつなのよ！";
					mesBuffer[line++] = "いつか、必ず、\nあなたの妖精たちを\nまっ黒にしてみせるわよ！";
					mesBuffer[line++] = "それまでのんきに、\nたこやき妖精をコロコロ\nつくってるがいいわ！";
					mesBuffer[line++] = "ふふ、ふふふ、\nふふふふふ。\nあはははははは。";
				}
				return line;
			}
			switch(ph) {
			case 0:
				mesBuffer = new string[2];
				mesBuffer[0] = "いちおう、はじめましてと\n言っておくわね。\nでもあなたの事は聞いてるわよ。";
				mesBuffer[1] = "さて、どうしましょうか。\nとりあえず部下に相手をさせて\nみましょうか。";
				return 0;
			case 1:
				mesBuffer = new string[2];
				mesBuffer[0] = "まだ足りないわ。まるで足りない。";
				mesBuffer[1] = "部下があいてだと、ものたりない？\nもしそうなら、さすがね。";
				return 0;
			case 7:
				mesBuffer = new string[2];
				mesBuffer[0] = "……やっとここまで来たわね。\nでも、まだ不足だわ！";
				mesBuffer[1] = "わたしとバトルしたければ、\n禁断の妖精レシピを手にいれて、\nその妖精を復活させなさい！";
				return 0;
			case 2: //コロは最強妖精
				mesBuffer = new string[4];
				mesBuffer[0] = "ふふふ、あなたのおかげで、ねんがんの\nコロ魔王を復活させることができたわ！";
				mesBuffer[1] = "お礼にたっぷり、わたしの妖精たちで、\nかわいがってあげるわ！";
				mesBuffer[2] = "さあ、いくわよ！\nわたしのコロ魔王とその仲間たち！";
				// Starting the line with userName means an empty name leaves it beginning with the
				// particle.
				mesBuffer[3] = userName + "の妖精たちを\nかわいがってあげなさ～い！";
				return 0;
			case 3:
				mesBuffer = new string[1];
				mesBuffer[0] = "……さて。\nこんどは自信あるのかしら？";
				return 0;
			case 4:
				mesBuffer = new string[1];
				mesBuffer[0] = "まだだめよ。でなおしてらっしゃい。";
				return 0;
			// Phases 5 and 6, and any other unlisted phase, land here with a three-line array.
			default:
				mesBuffer = new string[3];
				mesBuffer[0] = "何度やっても同じこと。";
				mesBuffer[1] = "さあ、いくわよ！\nわたしのコロ魔王とその仲間たち！";
				mesBuffer[2] = userName + "の妖精たちを\nかわいがってあげなさ～い！";
				return 0;
			}
		}
    }
    /// <summary>
    /// Fills mesBuffer with the pre-battle speech for enemy code et in town tow. It returns
    /// nothing, and the line count from makeMesBattleAdvBoss is discarded.
    /// </summary>
    public void makeMesBattleAdvStart(int et,int tow) {
		if(et>=512) {
			// Masks bits 16 to 23 of the second slot of this enemy's abatList record, using
			// abatEnemy as the record index and SIZEOF_ALI as the stride. A field value of exactly
			// 1 means the first-meeting branch.
			if((GameMain.abatList[abatEnemy * SIZEOF_ALI + 1] & 16711680)==65536) {
				// Adding 65536 raises that field from 1 to 2, so the next call takes the else
				// branch. The lower 16 bits are untouched.
				GameMain.abatList[abatEnemy * SIZEOF_ALI + 1]+=65536;
				// Saved before the speech is built, so the counter change is on disk even if
				// dialogue building throws.
				GameMain.saveTownFile(tow);
				// et 768 and up gets phase 2, the first-fight speech. Below that, phase 5 falls to
				// each boss's default case.
				makeMesBattleAdvBoss(et, tow, ((et >= 768) ? 2 : 5));
			} else {
				// Repeat visits use phase 3 for et of 768 and up, and 6 for 512 to 767; phase 6
				// also reaches each boss's default case.
				makeMesBattleAdvBoss(et, tow, ((et >= 768) ? 3 : 6));
			}
		} else if(et >= 256) {
			mesBuffer = new string[1];
			// Masks bits 8 to 15 of this town's recordData entry. Only a value of exactly 1
			// selects the first set; 0 or 2 and above use the second set.
			if((recordData[REC_ABAT_TOWN+tow] & 65280) == 256) {
				// et % 4 picks the line. For example, et 257 gives 1 and et 259 gives 3, which is
				// the default.
				switch(et%4) {
				case 0:
					mesBuffer[0] = "ははは！\nオレ達に、勝てるつもりか？";
					break;
				case 1:
					mesBuffer[0] = "ふっ、勝てるつもりか？\n後悔させてやるよ！";
					break;
				case 2:
					mesBuffer[0] = "あら、私たちに勝てるとでも？";
					break;
				default:
					mesBuffer[0] = "おやおや。\nいいでしょう、相手になってあげます。";
					break;
				}
			}else {
				switch(et%4) {
				case 0:
					mesBuffer[0] = "ボスがいないからって、\nいい気になるなよ！";
					break;
				case 1:
					mesBuffer[0] = "思い上がるなよ、いずれまた\nわれわれはのし上がる！";
					break;
				case 2:
					mesBuffer[0] = "前に勝ったからって、\nいい気にならないでよね！";
					break;
				default:
					mesBuffer[0] = "相手になってあげましょう。\n今度は負けませんよ！";
					break;
				}
			}
		} else {
			// Ordinary opponents: et is matched exactly, with no masking, and always one line.
			mesBuffer = new string[1];
			switch(et) {
			case 0:
				mesBuffer[0] = "では、勝負よ！全力で来なさい！";
				break;
			case 1:
				mesBuffer[0] = "それでは、勝負です！";
				break;
			case 2:
				mesBuffer[0] = "さあ、勝負だぞ！\n見せてもらうよ、君の妖精の力を！";
				break;
			case 3:
				mesBuffer[0] = "では戦いだ。\n君にはよく頼みごとをするが、\nだからと言って手加減はせんぞ！";
				break;
			case 4:
				mesBuffer[0] = "よーし、勝負だ！";
				break;
			case 6:
				mesBuffer[0] = "勝負しようじゃないか！";
				break;
			case 12:
				mesBuffer[0] = "じゃ、勝負しようよ。";
				break;
			case 13:
				mesBuffer[0] = "へへ、勝負かい？";
				break;
			case 14:
				mesBuffer[0] = "いえーい、勝負でち！";
				break;
			case 15:
				mesBuffer[0] = "まあまあ、勝負なの？\nやるのね？ いいわよ？";
				break;
			case 16:
				mesBuffer[0] = "勝負ですか。いいですよ。";
				break;
			case 17:
				mesBuffer[0] = "では、いざ、勝負ですよ。";
				break;
			case 18:
				mesBuffer[0] = "では尋常に！ いきますよ。";
				break;
			case 19:
				mesBuffer[0] = "ふふふ、見せてやろうぞ！\n漆黒の貴公子と呼ばれた\nワシの実力を！";
				break;
			// Any code without its own case, such as 5, 7 to 11 or 20 and up, gets this generic
			// line.
			default:
				mesBuffer[0] = "勝負といきましょう！";
				break;
			}
		}
	}
}
