/*
 * Plays scripted dialogue for the tutorial and other guide scenes. One of the set…Mes methods
 * creates a message actor, builds its window and portrait, and loads the lines into shared typing
 * state through setupTutoMesData. procTuto then drives that actor once per frame through a phase
 * state machine. It either runs "cmd:" lines, which move the window, change the speaker, place a
 * vibrating marker, show item or fairy panels or set waits, or it types a text line out character
 * by character while the speaker animates. A tap moves on to the next line, and after the last
 * line the actor and its objects are released, tutoPhase may be advanced and tutoStop is cleared.
 * The typing fields are instance state, so starting a new message overwrites the progress of any
 * earlier one.
 */
using UnityEngine;
using UnityEngine.UI;

public class tutofix : GameContext {
	/// <summary>
	/// Records which extra panel the current line added: 0 for none, 1 for an item, happy-point or
	/// enemy picture drawn into droid slot 15, 2 for the list built by GameMain.makeFairyList.
	/// Phase 516 reads it to choose what to remove before rebuilding the plain window, then resets
	/// it to 0.
	/// </summary>
	public int tutoWindow;
	/// <summary>
	/// Lines of the running script, either the caller's array or one row of STB_TUTO_MES. The field
	/// holds the array reference as given, so the rows are not copied.
	/// </summary>
	private string[] tutoMes;
	/// <summary>
	/// Line count of tutoMes; once tutoMesLine reaches it, the script ends.
	/// </summary>
	private int tutoMesVolm;
	/// <summary>
	/// Index of the line being handled. It advances both when a command line is consumed in phase
	/// 512 and when a text line is tapped past in phase 516.
	/// </summary>
	private int tutoMesLine;
	/// <summary>
	/// Length of the current text line, compared against tutoMesIndex to detect that typing has
	/// finished.
	/// </summary>
	private int tutoMesLength;
	/// <summary>
	/// Number of characters of the current line already revealed.
	/// </summary>
	private int tutoMesIndex;
	/// <summary>
	/// Phase copied into tutoPhase when the script ends; a negative value leaves tutoPhase
	/// unchanged.
	/// </summary>
	private int tutoMesNPH;
	/// <summary>
	/// Frame countdown between typed characters. After the line is done, phase 516 reuses it as a
	/// 0–29 cycle that blinks the marker.
	/// </summary>
	private int tutoMesWait;
	/// <summary>
	/// When nonzero, each line is drawn whole at once and a 30-frame pause comes before the marker,
	/// unless a "wa" command already set a wait.
	/// </summary>
	private int tutoMesKino;
	/// <summary>
	/// Frames to wait after a line finishes before the marker appears. It is set by "cmd:waNNN" or
	/// by the tutoMesKino rule and counted down in phase 514.
	/// </summary>
	private int tutoMati;

	// animation control
	private GameObject[] tutoAniDR;
	/// <summary>
	/// First droid index handed to animeSelXY. It is 13 for windows built here, because
	/// setTutoChara draws the portrait into slot 13.
	/// </summary>
	private int tutoAniPO;
	/// <summary>
	/// Selects the frame pair: type 0 shows frame 1 and then 0, type 1 shows frame 3 and then 2.
	/// </summary>
	private int tutoAniType;
	/// <summary>
	/// Ticks left on the closed frame before the type flips.
	/// </summary>
	private int tutoAniCou;
	/// <summary>
	/// Frame counter; the animation advances one tick every 6 frames.
	/// </summary>
	private int tutoAniWait;
	/// <summary>
	/// 0 until the open frame of the current type has been shown, then 1.
	/// </summary>
	private int tutoAniStep;

	/// <summary>
	/// Set by "cmd:skip" so that the next text line is drawn whole. drawSlideTuto clears it once
	/// that line is complete.
	/// </summary>
	private bool tutoSkip;
	/// <summary>
	/// Portrait texture loaded by GameMain.getAbatPop. It is destroyed when the speaker becomes 0
	/// or negative and in phase 517.
	/// </summary>
	private Material tutoMaterial;

//====================
// チュートリアルメッセージ
//====================

private string[][] STB_TUTO_MES
= {
	new string[] {//0
		"こんにちは。\nこれから、たこやきの作り方を指南する\n多古屋清子(タコヤキヨコ)よ。",
		"あなたの名前を\n教えてもらえないかしら？",
	},
	new string[] {//1
		"たこやき指南の続きよ。\n調理にとりかかりましょうか。",
	},
	new string[] {//2
		"たこやきは６個つくって\nもらうけど、同時に\n６個分の指示は\nできないから、",
		"cmd:ya0170:0600:6",
		"私からはいちばん\n左下だけに限って\n手順を指示するから\nそのつもりでね。",
		"cmd:ya0000:0000:0",
		"さて、鉄板は準備済み。\nタネを流しこんで\nもらえるかしら？",
		"鉄板のくぼみを\nタッチするのよ。\nやってごらんなさい。"
	},
	new string[] {//3
		"cmd:ya0170:0600:6",
		"そこじゃないわ。\nこの後ではもう自由に\nしていいけど、\n今は左下をタッチして。"
	},
	new string[] {//4
		"それでいいわ。次は\n具を入れましょうか。",
		"cmd:ya0320:0070:6",
		"上に、あなたの持っている\n具材のリストがあるわ。",
		"ここで使うのは、たこね。\n右の灰色の所は\n仕上げ用の素材だから\n今は使わないのよ。",
		"たこのボタンに触って、\n指をはなさずタネを\n注いだ所までもって\nいって。",
		"最後に指をはなせば\nたこが中に入るわ。\nやってごらんなさい。"
	},
	new string[] {//5
		"そこじゃないわ。\n後で自由にしていいけど、\n今は左下に具を入れて。"
	},
	new string[] {//6
		"その調子よ。",
		"cmd:ya0370:0830:6",
		"ああ、そうそう。\n火加減には注意してね。\n下に見えるレバーを\n左右に動かして\n調整するのよ。",
		"では、さっき入れた\nタネが焼けるまで\n少し待ちましょう。",
		"この間に他の５つに\nタネを入れたり\n具を入れたりして\nおくのもいいわね。"
	},
	new string[] {//7
		"cmd:ya0170:0600:6",
		"そろそろ左下のタネが\nひっくり返せそうよ。",
		"指で触れば動くから、\nくるっと回してね。",
		"うまくひっくり返ると\n湯気があがるから\nわかるわ。\nやってごらんなさい。"
	},
	new string[] {//8
		"それでいいわ。",
		"あとは片側だけが\n焦げたりしないように\n今と同じ感じで時々\nコロコロしてあげるの。",
		"ほかの５つも基本は\nまったく同じよ。",
		"cmd:ya0420:0070:5",
		"そして全体がいい感じに\n焼けてきたら、右上の\n「焼けた」ボタンを\nタッチするのよ",
		"でも１つ注意しておくと、\n火に近い手前の方が\n先に焼けるから\n気を付けなさい。",
		"cmd:ya0000:0000:0",
		"じゃあ、\nしばらくまかせるわよ。"
	},
	new string[] {//9
		"それは、焼きあがった\nたこやきを乗せる\n笹船を出すボタンよ。",
		"あとで使うから、今は\nまだ触らなくていいわ。"
	},
	new string[] {//10
		"cmd:ya0320:0060:6",
		"たこやきが焼けたら\nこの笹船に乗せるのよ。",
		"たこやきを拾って笹船まで\n運んで、最後に指を\n離せばＯＫ。",
		"６個全部乗せたら仕上げ\nにとりかかるわよ！",
		"一度乗せたらもう鉄板には\n戻せないから、焼き加減\nには注意して。",
		"焼きが不足してたり、\n片側しか焼けてないと\n美味しいたこやきに\nならないわよ！",
		"まだ焼き足りないたこやきは\n鉄板に残しておくの。",
		"でも焼きすぎにも注意。\n焦がしてしまったら\nだいなしよ。",
		"cmd:ya0220:0070:7",
		"笹船をしまうには、\n「まだ焼く」をタッチ\nしてね。"
	},
	new string[] {//11
		"cmd:ya0170:0600:6",
		"少し焼けてきたわね。",
		"cmd:ya0420:0070:5",
		"あなたが、もうこれで\n焼けたと思ったら\n「焼けた」ボタンを\nタッチして。",
		"今はさすがにまだ早いと\n私は思うけど、判断は\nまかせるわ。"
	},
	new string[] {//12
		"今はまだ、生すぎるわ。\n少し焼けるまで待って。"
	},
	null,//13
	new string[] {//14
		"それでいいわ。",
		"それとね、これで鉄板の\nくぼみがあいたけど、\nそこに他の場所から\nたこやきを移動できるのよ。",
		"手前は奥より火力が強い\nから、そこが空いたら\nまだ焼けてないたこやきを\n持ってくるとか。",
		"ま、色々活用してね。"
	},
	new string[] {//15
		"仕上げといきましょうか。",
		"cmd:ya0320:0060:6",
		"上に、あなたの持ってる\n味付けが見えてるわね。",
		"え、たこがない？\nここでは使わないから\n見えなくしてるだけよ。",

		"なくなったりしてないから\n安心して。",
		"さて、たこやきにかけたい\nものをタッチで選んで。\nまあ、今はソースしか\nないけれど。",
		"cmd:ya0070:0660:5",
		"そして下に並んだ\nたこやきのどれかを\nタッチすると、選んだ\n味付けがふりかかるわ。",
		"cmd:ya0000:0000:0",
		"それでは、思うように\n味付けしてみて。"
	},
	new string[] {//16
		"その調子よ。\nそうやってたこやきに\n好きな味付けを\nしていくの。",
		"cmd:ya0546:0830:6",
		"これで完成、と思ったら\n右下の完成ボタンを\nタッチすれば調理完了よ。\nさ、続けて。"
	},
	new string[] {//17
		"うーん、いまいちね。\nまあ、最初はこんなものよ。",
		"でも、なぜかしら？\nあなたの力はこんなもの\nじゃないって気がして\nならないの。",
		"ぜひ、続けて挑戦して\nほしいわ。"
	},
	new string[] {//18
		"おつかれさま。\n今回は残念だったわね。",
		"引き続き、たこやき調理に\n励みましょうか。"
	},
	new string[0],//19
	new string[] {//20
		"こ、これは！",
		"たこやきの妖精コロ坊！",
		"私ですら、色々修行して\nやっと作れるように\nなったのに、それを\nいきなり！？",
		"あなた、\nただ者じゃないわね。",
		"……そうね、そんな\nあなたに聞いてもらいたい\nことがあるの。",
		"聞いてくれるなら\n「次へ」のボタンを\n押してちょうだい。"
	},
	new string[] {//21
		"さて、話と言うのは……\nあら、誰か来たみたいね？",
		"cmd:cc2",
		"にょにょっ！\n妖精が生まれたと\n聞いてすっとんで\n来たよっ！",
		"あ、ぼく？\nたこやき妖精研究員の\nミヤッチだよ！",
		"おや？君が今つくった\nたこやき妖精、\nお腹を空かせている\nみたいだね！",
		"これは放っておけないぞ！\nすぐにおせわしないと！",
		"cmd:cc0",
		"……さすが専門家、\n耳が早いわね。",
		"そうね、じゃあまずは\n彼の言うとおり、\n妖精のおせわをして\nあげなさい。",
		"cmd:ya0370:0920:5",
		"おせわをするには、\n妖精を選んでから\n右下の決定ボタンを\nタッチするの。",
		"cmd:ya0000:0000:0",
		"そうしたら、できる事が\n選べるから、その中の\n「おせわ」をタッチしてね。"
	},
	new string[] {//22
		"おかえりなさい。\nおせわのしかたは\nのみこめた？",
		"さてと。聞いてもらいたい\nことだけど……\nあ、その顔。\nすっかり忘れてたわね？",
		"まずは、渡すものがあるわ。"
	},
	new string[] {//23
		"これは、まだあなたが\n見たことのない\n妖精の秘密のレシピ。",
		"実はね、コロ坊以外の\nたこやき妖精は、その妖精の\n秘密のレシピを持ってないと\nつくれないの。",
		"だから、このレシピを\nあなたにあげるわ。",
		"突然だけど、その妖精を\nつくってごらんなさい。\nあなたに妖精づくりの才能が\nあるのか、みてみたいのよ。"
	},
	new string[] {//24
		"もし成功したら、もっと\n珍しい妖精のレシピを\nプレゼントするわ！",
		"それじゃ、レシピについて\nもう少しだけ説明して\nおくわね。",
		"レシピには、その妖精を\n作るのに必要な具や\n味付け、焼き加減が\n書かれてるの。",
		"cmd:ya0420:0420:4",
		"その内容は今、上に表示\nされてるわ。",
		"注意しなきゃいけないのは\n赤い字になってる所。\nそれは足りない具材よ。",
		"具材が足りないと、その\n妖精は絶対にできないの。",
		"cmd:ya0340:0920:7",
		"下のショップで買うなり\nして、その具材を\n手に入れないとね。",
		"cmd:ya0000:0000:0",
		"それから、はい。\n_GOLD。\n妖精をつくったお礼よ。",
		"これからも、つくった\n妖精に応じてお礼を\nあげるわ。",
		"ショップで材料を買う\n足しにしてね。",
		"そうそう、これもあげる。\nガチャチケットよ。",
		"時間があったら、回して\nらっしゃい。\nキッチンから行けるわよ。",
		"いいものが当たると\nいいわね。",
		"さて、私はキッチンに\nいるわね。\n用事がある時はいつでも\n来て。",
		"またクッキングするなら、\n妖精を選んで右下の\nボタンをタッチしてね。",
		"妖精をもう一度タッチ\nしてもいいわよ！"
	},
	new string[] {//25
		"コロタンをレシピに\n書き込んでおいたわ。",
		"それからお礼の_GOLDよ。",
		"うん、やはりあなたには\n天性の才能があったようね。",
		"ようこそ！\nたこやき妖精の世界へ。\n新しい仲間として歓迎\nするわ！",
		"それじゃ、次のレシピを\nあげる。\n…と言いたいとこだけど。",

		"ここでキヨコ先生の\nクッキングミッションよ！"
	},
	new string[] {//26
		"今、現れたのが、私からの\nミッションよ！",
		"前にも言ったけど、\nたこやき妖精は、それぞれの\n秘密のレシピを持ってないと\nつくれないの。",
		"この難問をクリアしたら\n新しいレシピを\nプレゼントするわ！\nがんばってね！"
	},
	null,//27
	new string[] {//28
		"持ち物入れがいっぱいに\nなったわね。"
	},
	new string[] {//29
		"今はまず「おせわ」に\n行ってちょうだい。"
	},
	new string[] {//30
		"具はそこまで。\nそれ以上入らないわ。"
	},
	new string[] {//31
		"味付けはそこまでね。\nこれ以上かけると\n潰れちゃうわよ。"
	},
	new string[] {//32
		"ちょっとまって。\nぜんぜん味付けして\nないけど、それでいいの？"
	},
	new string[] {//33
		"あ、ちょっと待って。\n具が入ってないわ。",
		"他は具なしでもいいから\nとりあえず、そこには\n具を入れておいて。"
	},
	new string[] {//34
		"持ち物入れがいっぱいに\nなったわね。\nこれ以上、新しい物は\n持てないわよ。",
		"すでに持っている物は\n99個になるまではまだ\n追加できるけど。",
		"持ち物を売るか、使って\n減らすかしないと。",
		"Sショップで持ち物入れを\nもっと大きくしてもらう\n手もあるわね。"
	},
	new string[] {//35
		"持ち物入れがいっぱいに\nなったわね。\nこれ以上、新しい物は\n持てないわよ。",
		"すでに持っている物は\n99個になるまではまだ\n追加できるけど。",
		"もうそれ以上持ち物入れも\n大きくできないようだし。",
		"持ち物を売るか、使って\n減らさないと、\nどうしようもないわね。"
	},
	new string[] {//36
		"持ち物がいっぱいよ。\nその状態ではプレゼントは\n受け取れないわ。",
		"Sショップで持ち物入れを\n大きくするか、いらない\n物を売るか使うか\nしなきゃダメね。"
	},
	new string[] {//37
		"持ち物がいっぱいよ。\nその状態ではプレゼントは\n受け取れないわ。",
		"持ち物入れはそれ以上\n大きくできないから、\nいらない物を売るか使うか\nしなきゃダメね。"
	},
	new string[] {//38
		"にょ、眠らせたんだね！",
		"この状態だとおなかは\nすかなくなるけど\nプレゼントも増えない。\nすべてが変わらなくなる。",
		"起こしたいなら何度か\nタッチすればいい。\n秘密のレシピ画面から\nでも起こせるけどね。"
	},
	new string[] {//39
		"にょ、にょにょ～！\nこれは！\nカビカビたこやき～！",
		"これはまた、ずいぶん\n長いこと放っておいたん\nだね。",
		"まあ、眠ってるのと同じで\nこれ以上何か悪い事が\n起きるわけじゃないけどさ。",
		"何度もタッチしてカビを\n落としてあげれば\n復活するよ！",
		"お腹がすいたままだと、\n結局、またカビちゃう\nけどね。"
	},
	new string[] {//40
		"色々そろってきたわね。",
		"何かあった時のために\n時々ちゃんと今の状態を\n保存しておいた方が\n安全よ。",
		"キッチンの「その他」で\n「保存して終了」を選べば、\n今の状態を保存して\nゲームを終了できるわよ。",
		"もう、やってるかも\nしれないけど。"
	},
	new string[] {//41
		"おかえりなさい。",
		"そうそう、はい。\nおこづかい 300GOLDよ。",
		"妖精をつくるのは\nGOLDがかかるものね。"
	},
	new string[] {//42
		"おや。\nたこやきを作るための\nタネが、もうありませんね。",
		"買っていきますか？\n150GOLDになります。"
	},
	new string[] {//43
		"おや。\nたこやきを作るための\nタネが、もうありませんね。",
		"もし、よかったらですけど、\nレビューを書いていただけ\nたら、1000GOLD差し上げ\nますよ。"
	},
	new string[] {//44
		"ありがとうございます。\nそれでは、レビューに\nおつなぎしますね。"
	},
	new string[] {//45
		"そうですか、\nそれは残念です。",
		"では、タネをお買いに\nなりますか？\n150GOLDになります。"
	},
	new string[] {//46
		"おかえりなさい。",
		"さて、おこづかいは……\nあら、もう結構持ってるのね。\nそれなら大丈夫ね。"
	},
	new string[] {//47
		"タネがないから、今は\nたこやきをつくれないわね。\n買うなら150GOLD必要よ。",
		"毎日あげる私からの\nおこづかいを待つか、\n急ぐのならSショップで\n買うこともできるわ。",
		"キッチンに行って、\n「タネづくり」で自力で\nタネを作ってしまうのも\nありね。"
	},
	new string[] {//48
		"その妖精をつくるための\n具材が、足りないわよ！",
		"具材が足りない時は、\nレシピの中の具材の文字が\n赤くなるのよ。",
		"cmd:ya0340:0920:7",
		"具材はショップで買える\nから、忘れずにそろえて\nおきなさい！"
	},
	new string[] {//49
		"あら、選んだ妖精をつくる\nための具材が足りないわ！",
		"cmd:ya0390:0160:8",
		"レシピで確認すればわかる\nけど、具材の文字が\n赤くなってるはずよ。",
		"cmd:ya0100:0830:6",
		"メニューをタッチして\nショップを選べば\nそこで具材は買えるわ。",
		"cmd:ya0000:0000:0",
		"どうしてもこのまま\n進めたいなら止めないけど\n今のままだと目的の\n妖精は絶対できないわよ。"
	},
	new string[] {//50
		"さて、本番ね。",
		"cmd:ya0390:0160:8",
		"ところで、ここに新しい\nボタンがあるのに気付いた\nかしら？",
		"これで、調理中でも\n作ろうとしてる妖精の\nレシピが確認できるのよ。",
		"妖精のおせわもできちゃう\nから、じっくり調理\nしてても安心ね。"
	},
	new string[] {//51
		"cmd:ya0390:0160:8",
		"ここでもほら、レシピは\n確認できるわよ。",
		"仕上げが終わるまで、\nいつでも確認できるから\n安心してちょうだい。"
	},
	new string[] {//52
		"あら。\nGOLDが足りないわね。",
		"下に見えるSショップで、\nGOLDは、買えるわよ！"
	},
	new string[] {//53
		"そのセットを買うには、\n持ち物入れの空きが\n足りないか、何かが\n99個を超えるようね。"
	},
	new string[] {//54
		"あらあらあら。\n妖精によほど気に\nいられたのね。",
		"それは宝のカケラよ。\n集めていくと、さまざまな\nアイテムに変化するの。",
		"何になるかは集めての\nお楽しみ。\nそれでないと手に入らない\n貴重なアイテムもあるのよ。",

		"興味があるなら、まずは\n集めてみることね。"
	},
	new string[] {//55
		"タネづくりですか。",
		"もし、よかったらですけど、\nレビューを書いていただけ\nたら、1000GOLD差し上げ\nますよ。"
	},
	new string[] {//56
		"そうですか、\nそれは残念です。",
		"では、どうぞ。"
	},
	null,//57
	new string[] {//58
		"まずは妖精の様子を\nチェックしてあげてね！"
	},
	new string[] {//59
		"「決定」をタッチ\nする前にどれか選んでね。"
	},
	new string[] {//60
		"おつかれさまでした。_",
		"これは25GOLDで\n買い取らせてくださいね。"
	},
	new string[] {//61
		"おつかれさまでした。\nこれで_個ですね。",
		"できたのは25GOLDで\n買い取らせてくださいね。"
	},
	new string[] {//62
		"おつかれさまでした。\n_ですね、\nどうにか時間内に\n間に合いました！",
		"これは25GOLDで\n買い取らせてくださいね。"
	},
	new string[] {//63
		"おつかれさまでした。\n_ですね。",
		"残念ながら時間切れです。\nでもせっかくなので\nこれは25GOLDで\n買い取りますね。"
	},
	new string[] {//64
		"cmd:ske",
		"さあ、ハッピーポイントを\n誰にあげるかを選んで。",
		"……そういえば説明して\nなかったわね。",
		"この前は準備ができて\nなかったけど、今回からは\nだいじょうぶ。",
		"妖精を作ったら生まれる\nハッピーポイントを、\nどの妖精にあげるかを\n選べるわよ。",
		"そういうのがあるって\nミヤッチにもう\n聞いた？\nそれなら話が早いわ。",
		"注意点としては、まだ\n作った事がない妖精には\n当然だけどあげられ\nないわよ。",
		"それと、妖精のランクに\nよって、入るハッピー\nポイントの量が変わるから\nその辺は注意ね。",
		"ランクって何か、ですって？\n簡単に言えば、妖精の\n能力の高さよ。",
		"おせわの「きろく」で\n調べられるけど、\n今はそんなに気に\nしなくていいわ。",
		"それじゃ、妖精を選んで\nハッピーポイントを\nあげなさい。"
	},
	new string[] {//65
		"cmd:ske",
		"あら。ハッピーポイントを\n受け取れる妖精が\nいないわね。",
		"眠っていると経験値は\n受け取れないのよ。",
		"じゃあ、今回ハッピー\nポイントをあげるのは\nなしね。\n仕方ないわ。"
	},
	new string[] {//66
		"cmd:ske",
		"だめだめ。いない妖精には\nハッピーポイントは\nあげられないわ。"
	},
	new string[] {//67
		"cmd:ske",
		"だめよ。眠っていると\nハッピーポイントは\n受け取れないのよ。"
	},
	new string[] {//68
		"cmd:ske",
		"だめよ。眠っていると\nハッピーポイントは\n受け取れないのよ。",
		"だめよ。眠っていると\nハッピーポイントは\n受け取れないのよ。",

		"その状態だと何もできなく\nなっちゃうの。",
		"今回は、その妖精にハッピー\nポイントをあげるのは\nあきらめて。"
	},
	null,//69
	new string[] {//70
		"さあて、まずは基本だよ。\n妖精は、かわいがって\nあげよう。",
		"まずは、かんじんのごはんを\nあげなきゃね。",
		"それじゃ、左上のごはんの\nどれかを……\nと言っても今は１つだけか。",
		"cmd:ya0120:0280:4",
		"この場合はたこのボタンを\n押して、ごはんを\n取り出すんだ。",
		"それをそのまま妖精が\n届く場所に持っていけば\n自分からよって来て\n食べてくれるよ。",
		"cmd:ya0000:0000:0",
		"さあ、やってごらん。"
	},
	new string[] {//71
		"うまくいったね。\nおせわの基本はごはん。\nそしてもう１つが、\nなでてあげること。",
		"難しくないよ。\n妖精をさわって、そのまま\nナデナデしてあげるだけだよ。",
		"ためしにやってごらん。\nあっ、１つだけ注意。",
		"なで始めたら、ハートの\nマークが出るけど、何度か\nなでないと１回分に\nならないよ。",
		"ハートが出たからって、\nそこですぐ、やめないでね。"
	},
	new string[] {//72
		"cmd:wa060",
		"うん、そんな感じだよ。",
		"cmd:ya0320:0600:2",
		"そしていま、ハッピー\nポイントが増えたろ？",
		"この、左の数字が右の数字\n以上になると、レベルが\n上がるんだ。",
		"これをもっと増やす方法も\nあるよ。\nそれは妖精をどんどん\nつくることだよ。",
		"cmd:ya0000:0000:0",
		"妖精を作るとけっこう多めの\nハッピーポイントが生まれ\nるんだ。",
		"それをどの妖精にあげるか\nキミが選ぶんだよ。",
		"え、さっきは何も聞かれ\nなかったって？\nそれはキヨコ先生が油断\nしてたんだね。",
		"まさか、キミがいきなり\n妖精を作るなんて\n思わなかったんだよ。",
		"だいじょうぶ、次からは\n準備できてるから、\nちゃんと聞かれると思うよ。",
		"さて、可愛がってあげるのは\nレベルを上げるためだけ\nじゃないよ。",
		"ゴキゲンにしてあげてれば、\n妖精がくれるプレゼントも\n中身が良くなるんだ。",
		"ああ、プレゼントの説明も\nしなきゃね。",
		"おせわしてると、妖精は\nボクらにお返しして\nくれるんだよ。",
		"cmd:ya0500:0540:2",
		"ここにプレゼントの\nマークがある。",
		"これが明るくなってたら\nその個数分のプレゼントが\nあるって合図だよ。",
		"もらうには、そのマークか、\n妖精自身をタッチすれば\nいいよ。",
		"今はプレゼントがある\nみたいだからやってごらん。"
	},
	new string[] {//73
		"ほら、もらえただろ？",
		"持ち物に空きがないと\n受け取れないから\nそれだけ注意してね。",
		"さて、次は……\nきろくボタンかな。",
		"cmd:ya0300:0510:1",
		"これは文字通り、\nきろくを見るんだ。",
		"試しに押してごらん。"
	},
	new string[] {//74
		"切り替わっただろ？",
		"cmd:ya0300:0510:1",
		"元に戻すには、おしゃれ\nボタンを押すんだよ。",
		"cmd:ya0000:0000:0",
		"ん？ このおしゃれって\n何なのかが、気になる？",
		"教えてもいいけど、今は\nそこで何もできない\nからなあ……",
		"そこでの操作が必要になった\n時にまた、教えてあげるよ。",
		"こんなとこかな？\nいや、大物が残ってたな。",
		"cmd:ya0160:0510:3",
		"このボタンを押してみて。"
	},
	new string[] {//75
		"cmd:ya0220:0440:2",
		"名札が出たろ？\nこれが妖精の名前。\nこれをキミの好きな名前に\n変えられるんだ。",
		"名札を、出てるあいだに\nタッチすると名前が入力\nできるよ。",
		"cmd:ya0000:0000:0",
		"これで、だいたいの説明は\n終わったから、そろそろ\n先生の所に戻ろうか。",
		"妖精の名前を変えたいなら、\n試してもいいよ。",
		"やりたいことが終わったら\n「もどる」を押してね。"
	},
	null,//76
	null,//77
	null,//78
	null,//79
	new string[] {//80
		"あ、まだだよ。\n最後までちゃんと\n聞いてくれないと！"
	},
	new string[] {//81
		"買い物はあとでしてね。"
	},
	new string[] {//82
		"それはごはんを出したり\nひっこめたりするボタン。\n今は別に触る必要は\nないよ。"
	},
	new string[] {//83
		"それは豆を出したり\nひっこめたりするボタン。",
		"豆を使うと色々いい事が\nあるんだよ。\nでも今はないから\nまだ触らなくていいよ。"
	},
	new string[] {//84
		"それの説明もするから\nいまは触らなくて\nいいよ。"
	},
	new string[] {//85
		"いまはまだ待って。\nあとで思う存分できるよ！"
	},
	new string[] {//86
		"この妖精もずいぶん\n育ってきたね。",
		"おなかのゲージが増えると\nごはんをあげるのが\n大変だろ？",
		"cmd:ya0120:0280:4",
		"そう思って、いいものを\n用意したんだ。\n「大だこ」だよ。",

		"これだと１つでおなかが\nいっぱい回復するよ。",
		"おなかのゲージが多い妖精は\nこれを使うといいよ！",
		"でも、たこ以外が好物の\n妖精だと、別のごはんを\nあげたほうがいいかも\nしれないけどね。",
		"cmd:ya0000:0000:0",
		"どっちにするかはキミが\n決めるといいよ！"
	},
	new string[] {//87
		"この妖精は、最初から\n大食いだね。",
		"おなかのゲージが多いと\nごはんをあげるのが\n大変だろ？",
		"cmd:ya0120:0280:4",
		"だから、いいものを用意\nしたよ。「大だこ」さ。",

		"これだと１つでおなかが\nいっぱい回復するよ。",
		"おなかのゲージが多い妖精は\nこれを使うといいよ！",
		"でも、たこ以外が好物の\n妖精だと、別のごはんを\nあげたほうがいいかも\nしれないけどね。",
		"cmd:ya0000:0000:0",
		"どっちにするかはキミが\n決めるといいよ！"
	},
	new string[] {//88
		"にょ、やったね！\nインテリアを手に\n入れたんだね！",
		"使い方を教えるから、\nあとで「おせわ」に\nおいでよ！"
	},
	null,//89
	new string[] {//90
		"とうとうインテリアを手に\n入れたね。\nおめでとう！",
		"使い方を説明するよ。\nすっごく簡単だよ！",
		"インテリアのアイテムは\n全部で5種類。\n床、壁、窓、置物で\n置物はAとBがあるんだ。",
		"新しいインテリアにしたい\n時は、そのアイテムを\nタッチして選ぶだけだよ！",
		"cmd:ya0380:0460:1",
		"ここでね。_",
		"そしてインテリアを変える\nことで、なんとその部屋に\n住んでる妖精の能力が\n変わったりするよ。",
		"たとえばあるインテリアを\n変えると、きげんゲージが\n1つ増えたりする！",
		"どれを使うと何が変わる\nのかは自分で体験して\nみるといい。",
		"cmd:ya0000:0000:0",
		"最後に注意。",
		"同じアイテムを2個\n持ってるなら2つの部屋で\n使えるけど、",
		"1つしかない場合、\nちゃんとそのアイテムを\n外してからでないと\n別の部屋には置けないよ。",
		"まあ、とりあえず\nインテリアを変えてみよう！"
	},
	new string[] {//91
		"それじゃ、妖精の進化に\nついて教えよう！",
		"でも、すでに妖精の姿が\nちょっと変わってるだろ？",
		"レベルが上がって、\nその新しい姿になる\n能力を覚えたんだ。",

		"cmd:ya0380:0280:1",
		"これが進化形さ。_",
		"元の姿が基本形。\n今のこれは進化形さ。\nいずれ、さらに上の\n超進化形も覚えるよ。",
		"でも元の姿も忘れてない\nから、基本形が好きな\n人は、いつでも戻せるよ。",
		"cmd:ya0000:0000:0",
		"ん？\n進化形のメリットかい？\nかっこいいだろ？",
		"………\n………\n………",
		"冗談だよ。実はね、\nバトルの時に、少し\n強くなるんだ！",
		"基本形では勝てない\n相手でも、進化形なら\n勝てるかもしれない！",
		"ただし、相手も進化形を\n使ってきたりする\nけどね！",
		"……でも僕は、\nカッコいいのもメリット\nだと思うけどなあ……。"
	},
	new string[] {//92
		"あら、また誰か来たわ。\n今度は誰かしら？",
		"cmd:cc4",
		"はじめまして！\n実はボクも、\nたこやき妖精を\n育てているんだけど、",
		"育てるだけだと\nちょっとつまんない……",
		"ねえ、ボクの妖精と\nどっちが強いか勝負しない？",
		"もし、ボクが負けたら、\n僕の持ってるいい物を\nプレゼントするよ！",
		"cmd:cc0",
		"ついにあなたにも挑戦者が\nあらわれたわね。\nあなたのうわさが\n伝わったようよ。",
		"おめでとう、妖精バトルの\n世界にようこそ。",
		"さてと、それじゃバトルに\nついて教えるわ。",
		"cmd:ya0080:0340:2",
		"今回みたいに、バトルの\n発生した妖精には、\n見ての通りVSマークが\nつくのよ。",
		"そこを選んでタッチすれば\n選択肢にバトルが\n追加されているから、\nあとは選ぶだけ。",
		"cmd:ya0000:0000:0",
		"そうしたら妖精同士の\n一騎打ちよ。",
		"バトルで負けると少し\nGOLDを取られちゃうけど、\n勝つとGOLDやアイテムが\nもらえたりするわよ。",
		"だいたいこんな所かしら。\nじゃあ準備ができたら\nバトルしてらっしゃい。"
	},
	new string[] {//93
		"cmd:ske",
		"バトルを始めるには、\n持ち物に空きがあって\n50GOLD以上持って\nないとだめよ。"
	},
	new string[] {//94
		"cmd:ske",
		"眠っている妖精だと、\nバトルを始められないわよ。"
	},
	new string[] {//95
		"バトルできる状態の妖精が\nいないわね。\n今はバトルできないわ。"
	},
	new string[] {//96
		"まだその妖精をあなたは\n持っていないわ。"
	},
	new string[] {//97
		"眠っている妖精は、\nバトルできないわよ。"
	},
	new string[] {//98
		"このバトルに勝たないと、\nその妖精を作るレシピは\n手に入らないのよ。"
	},
	new string[] {//99
		"あなたは指名された\n妖精を持っていないわ。\nまだこのバトルは\nできないわね。"
	},
	new string[] {//100
		"おせわ豆をあげたんだね！",
		"それじゃあ、これから\n10日間、ボクがこの\n妖精のおせわを\n手伝うよ！"
	},
	new string[] {//101
		"おせわ豆の追加だね！",
		"じゃあ、妖精のおせわの\n手伝いを、もう10日間\n延長するよ！"
	},
	new string[] {//102
		"こんにちは。\nあ、これですか？\nたこやきのタネをつくって\nいるんですよ。",
		"……やってみますか？\nそれではやり方を説明\nしますね。",
		"そのボウルの水に小麦粉を\n入れて、かき混ぜて\n溶かします。",
		"50個溶かし終えたら\n完成です。",
		"早く混ぜると早く溶け\nますが、時々逆に回すと\nより効果的です。",
		"注意点として、一度に\n小麦粉を入れ過ぎると\n混ぜにくくなります。",
		"かと言ってあまりに少し\nずつではやはり時間が\nかかってしまいます。\n要はバランスですね。",
		"では、どうぞ。\n大丈夫ですよ、\n材料代を取ったりは\nしませんから。"
	},
	new string[] {//103
		"タネ作りを手伝って\nくれるんですね、\nありがとう。",
		"それではやり方を説明\nしますね。",
		"そのボウルの水に小麦粉を\n入れて、かき混ぜて\n溶かします。",
		"50個溶かし終えたら\n完成です。",
		"早く混ぜると早く溶け\nますが、時々逆に回すと\nより効果的です。",
		"注意点として、一度に\n小麦粉を入れ過ぎると\n混ぜにくくなります。",
		"かと言ってあまりに少し\nずつではやはり時間が\nかかってしまいます。\n要はバランスですね。",
		"では、お願いします。"
	},
	null,//104
	new string[] {//105
		"まだそれは使えないわ。\nまた、そのうちね。"
	},
	new string[] {//106
		"他の事は気にしないで、\n今のクッキングに集中\nしなさい！"
	},
	new string[] {//107
		"ここのレシピは、まだ\n見つかっていないわ。\nみんな一生懸命\n探しているんだけど。",
		"見つかったらあなたにも\n知らせてあげるわ。"
	},
	new string[] {//108
		"期間限定レシピが\n終わったようね。"
	},
	new string[] {//109
		"イベントの時期が\n来たようね！",
		"これは、妖精からの\nとっておきの\nミッションよ！",
		"もし、このミッションを\nクリアできたら、とっても\nレアなレシピが\n手に入るわよ！",
		"ただし、このミッション、\n開催期間があるから\nちょっと難しいわよ！\nがんばってね！"
	},
	new string[] {//110
		"まけちゃったね。\nひとつバトルについて\nアドバイスするよ。",
		"実は、妖精の完成度は\nバトルではとっても大切\nなんだよ！",
		"妖精は、完成度分の強さ\nしか発揮できないんだ。",
		"完成度が低いと、それだけ\n本来より弱くなっちゃうん\nだよ！",
		"妖精の完成度は、普通に\n育てているだけじゃ\n上がらないんだ。",
		"上げるには、クッキングで\n同じレシピをもう一度\nやり直して、",
		"もっと完成度の高い妖精を\n作るしかないよ！",
		"万一、完成度の低い妖精が\nできちゃっても、今まで\n育てていた妖精の完成度が\n下がる事はないから、",
		"そこらへんは大丈夫、\n安心していいからね！"
	},
	new string[] {//111
		"まけちゃったね。\nひとつバトルについて\nアドバイスするよ。",
		"実は、妖精には\n甘味、旨味、辛味の\n３つの属性があるんだ。",
		"妖精がどの属性かは、\nバトル画面で出てたけど\nおせわの「きろく」でも\n見られるよ。",
		"そして、「甘」の妖精より\n「旨」の妖精が強く、\n「旨」の妖精より\n「辛」の妖精が強い。",
		"最後に「辛」の妖精より、\n「甘」の妖精が強い。\nどの属性が絶対に強い\nわけじゃない。",
		"わかりやすく表現すると、\nこんな感じかな？\n\n\u3000甘＜旨＜辛＜甘",
		"もちろん、属性だけで\n勝ち負けが決まるわけじゃ\nないよ。",
		"苦手な属性が相手でも、\n他の所で補えばちゃんと\n勝てるからね！",
		"でも、属性の事を知って\nおくと、次に生かせると\n思うよ！"
	},
	new string[] {//112
		"まけちゃったね。\nひとつバトルについて\nアドバイスするよ。",
		"おなかとか、きげんとかの\n目盛りは、実はバトルでの\n強さに影響するんだよ。",
		"おなかは体力。\nきげんは攻撃力。\n少ないとそれだけ\n弱くなるよ。",
		"逆に言えば、もし多ければ\nそれだけ強くなるんだ。",
		"バトルする前に確認して、\n足りなかったらしっかり\n回復しておいた方が\nいいかもね！"
	},
	new string[] {//113
		"まけちゃったね。\nひとつバトルについて\nアドバイスするよ。",
		"バトルは同時に体当たり\nしてるように見えるけど\n良く見ると片方ずつ\n体力が減ってるんだ。",
		"妖精には、すばやさって\n要素があって、あれは\nすばやさの高い方が\n先に攻撃してるんだよ！",
		"だから同じくらいの体力\nだと、すばやさの高い方が\n有利なんだ！",
		"すばやさは、素質で決まる\n部分が大きいけど、\nレベルが上がると高く\nなっていくよ。",
		"だから、レベルが上がると\nおなかやきげんが変わら\nなくても、それだけで\n有利になるんだよ！"
	},
	new string[] {//114
		"まけちゃったね。\nひとつバトルについて\nアドバイスするよ。",
		"妖精は、種類によって\nランクが決まってるんだ。\nこれはおせわの「きろく」\nでも見られるよ。",
		"このランクというのは、\nその妖精の身体能力を\nあらわしている。",
		"ランクが高いほど能力が\n高いってことなんだよ！",
		"だから同じレベルでも、\nランクの高い妖精は\nランクの低い妖精より\n体力や攻撃力が高くて、",
		"いざバトルしてみると、\nとっても強かったり\nするんだよ！",
		"てことで、ランクが上の\n相手に勝つには、レベルが\n上回らないと厳しいよ。"
	},
	new string[] {//115
		"お見事！狙い通りに\nNo.25を作れたわね！\nこの子は……え！？",
		"た、大変！ \nハヤオ博士を\n呼んでこなきゃ！",
		"cmd:cc/",
		"………………",
		"cmd:cc3",
		"なんと！\nあの箱が、私の追い\n求めていたコロ姫の\n箱だったというのか？",
		"そうだったのか……",
		"いや、いいのだ。\nそのコロ姫はキミのものだ。\n大切にしてくれたまえ！",
		"私も今回のことで\nつくづく反省したよ。",
		"文献ばかりを読みふけり、\nこんな身近にあるのに\nコロ姫の箱ではないと\n決めつけていたとはな。",
		"しかし、キミのおかげで、\nまたレシピの箱への想いが\nよみがえってきたぞ！",
		"また誰も見たことのない\nレシピの箱を追い求める\n旅に出ることにするぞ。",
		"そしてまた、あらたな箱が\n見つかった時には\nよろしく頼みたい！",
		"それでは、また会おう！",
		"cmd:cc0",
		"やはりあなたは天才ね！\nこれからも活躍に\n期待してるわよ！",
		"ふう。\nこれを言うのは\n何度めかしらね。"
	},
	new string[] {//116
		"前につくったときよりも\n_の完成度が\n高いようだわね。\n（=→^）",
		"前より完成度の高い\n妖精を作ると、\n育てている方の妖精の\n完成度も上がるわよ！",
		"不思議かもしれないけど\nホントなの。",
		"え？ それじゃ完成度の\n低い妖精を作ったら、\n育てている方も下がる\nかって？",
		"それは大丈夫。\n完成度は高くなるだけ。\n下がることはないのよ！"
	},
	new string[] {//117
		"_の完成度が\n高くなったようだわね。\n（=→^）"
	},
	new string[] {//118
		"完成度が高くなったよ！\n(=→^)_"
	},
	null,//119
	new string[] {//120
		"ハヤオ博士に、妖精作りを\n頼まれたのね。",
		"友達は、ランキングから\n登録できるわ。\nそしてランキングには\nキッチンから行けるのよ。",
		"その気になったら、\nキッチンにいらっしゃい。"
	},
	new string[] {//121
		"cmd:ya0198:0660:6",
		"さっきの話だけど、\nランキングはここから行けるわ。",
		"友達を登録したいのなら、\n行ってらっしゃい。"
	},
	new string[] {//122
		"友達は出来たかな？\n私のミッションを、\nひとりでクリアするのは\n大変だ！",
		"このランキングから\nプレイヤーをタッチして、\n友達登録することで、",
		"そのプレイヤーがつくった\n妖精もミッション条件の\n妖精の数に加算されるぞ！",
		"大丈夫！勝手に他人を\n友達登録しても、\n相手は気づかないし、",
		"キミと相手のどちらにも\n何のデメリットもない！",
		"だがもし、キミの友達も\nこのゲームを遊んでいるの\nならば、その友達の\nフレンドIDを、",
		"cmd:ya0400:0250:2",
		"ここに入れると、その友達と\n一緒にミッションを楽しむ\nことができるぞ！",
		"一度試してみるといい！\n世界が広がるぞ！"
	},
	new string[] {//123
		"にょ、おせわ豆を手に\n入れたんだね！",
		"それを食べた妖精は、\n謎の人がおせわを\n手伝ってくれるんだよ！"
	},
	new string[] {//124
		"にょにょ、レベル豆を\n手に入れたんだね！",
		"それを食べた妖精は、\nレベルが１つ上がるんだよ！"
	},
	new string[] {//125
		"にょにょにょ、完成豆を\n手に入れたんだね！",
		"それを食べた妖精は、\n完成度が2～6%、\n上がるんだよ！"
	},
	new string[] {//126
		"あらあら、\n意外な所でレシピを\n手に入れたのね！",
		"それなら、結果的に\nミッションも達成に\nなるわね。おめでとう！"
	},
	new string[] {//127
		"まあ！？\nとても特別なレシピを\n手に入れたのね！",
		"きっと今までにない\n妖精になるわよ！"
	},
	new string[] {//128
		"順調に妖精をつくり上げて\nいるようですね！",
		"もしよかったらですけど、\n今の気持ちを友達に\nつぶやいてみませんか？",
		"つぶやいていただけたら、\n300GOLDプレゼント\nしちゃいます！"
	},
	new string[] {//129
		"よお。ちょうど見てたぞ。\n黒コゲ一家のボスを\n倒すとはな。",
		"心配する必要はなかったな。\nどうだ？　今の気持ちを\n友達につぶやいて\nみるか？",
		"つぶやくなら、オレからも\nはげましで300GOLD\nプレゼントしてやるよ。"
	},
	new string[] {//130
		"cmd:ya0320:0490:6",
		"あら！\n珍しいわ、妖精レシピガチャが\n動いてるわ！",
		"レアな妖精のレシピが\n手に入るかも！\n今がチャンスね！"
	},
	new string[] {//131
		"cmd:ya0320:0490:6",
		"妖精レシピのガチャが止まったわね。\n次はいつ動くのかしらねえ？"
	},
	new string[] {//132
		"そのガチャは期間限定のガチャよ！\n妖精レシピがバンバン出る\n夢のガチャなんだけど……",
		"ただし、いつ動くか謎なのよ。\nたまぁ～に動くらしいんだけど。"
	},
	new string[] {//133
		"申し訳ありませんが、妖精ガチャは\nすでに限定期間を過ぎてしまって\nいるようです……"
	},
	new string[] {//134
		"そこは、あなたがある条件を\nクリアしたら使えるのよ。"
	},
	new string[] {//135
		"cmd:ya0198:0660:6",
		"あら！！\nついにチームバトルができるように\nなったのね！",
		"その「アドベンチャー」で誰か\nあなたの来るのを待ってるようよ！\n準備ができたら行ってらっしゃい！"
	},
	new string[] {//136
		"ところで、さっきボスが\n残していった戦利品だが、\n持てなかったんだな。",
		"オレが預かっとくから\n荷物の空きを作ってから\nまた来いよ。"
	},
	new string[] {//137
		"おまえの予想外の活躍で\n黒ずくめの連中が\nだいぶ減ったな。",
		"代わりに一般人が増えて\nきたようで、なによりだ。",
		"知ってるかもしれないが\n一般人とバトルして勝つと、\n相手の持ってるインテリアが\n手に入る事がある。",
		"……ま、勝てたらの話だ。\nやはり、簡単には\n勝たせてくれないぞ！"
	},
	new string[] {//138
		"あなたの手持ちの妖精も、\nわりと増えてきたわね。\nおせわに時間がかかる\nようになってきたでしょ。",
		"実は、おせわをあっと\nいうまに終わらせる\n方法が、ないでもないのよ。",
		"cmd:ya0240:0920:5",
		"このボタンでミヤッチを\n呼べば、彼の特技で\nまとめておせわして\nくれるわ。ただし……",
		"かなり特殊な技術らしくて、\nGOLDが必要になるのよ。",
		"まあ、GOLDに余裕がある\n時にでも、いちど\nためしてみたら？"
	},
	new string[] {//139
		"かなり増えたわね。\nあなたの手持ちの妖精。\n最近おせわも大変でしょ？",
		"そんなあなたにいい事を\n教えてあげるわ。",
		"妖精を選んだ時の\nメニューの中にある\n「休眠させる」で妖精を\n眠らせることができるわ。",
		"休眠中は、おなかは\nすかないし、きげんも\n悪くならないのよ。",
		"ただし、プレゼントも\nふえなくなるけどね。",
		"cmd:cc6",
		"あと、休眠させた妖精は\nバトルに参加できなく\nなるのにも、要注意だな。",
		"cmd:cc0",
		"え、あら？\nいま一瞬だれか……\nま、まあいいわ。",
		"いそがしいのなら、\nそうやって何匹か\n妖精を眠らせると\n余裕ができるわよ。"
	},
	new string[] {//140
		"おかえりなさい。",
		"あら、もうずいぶんお金を\n持っているのね。",
		"気を付けてね、たくさん\nお金を持っていると、それ以上は\nもらえなくなるの。",
		"でも大丈夫よ、使ったりして\nお金が減ったら、またもらえるように\nなるから。"
	},
	new string[] {//141
		"順調に妖精をつくり上げて\nいるようですね！",
		"もしよかったらですけど、\n今の気持ちを友達に\nつぶやいてみませんか？"
	},
	new string[] {//142
		"よお。ちょうど見てたぞ。\n黒コゲ一家のボスを\n倒すとはな。",
		"心配する必要はなかったな。\nどうだ？　今の気持ちを\n友達につぶやいて\nみるか？"
	},
	new string[] {//143
		"妖精がくれそうな物を\nどれも持てないみたいね。",
		"減らさないとプレゼントは\n受け取れないわ。"
	},
	new string[] {//144
		"おつかれさまでした。_"
	},
	new string[] {//145
		"おつかれさまでした。\nこれで_個ですね。"
	},
	new string[] {//146
		"おつかれさまでした。\n_ですね、\nどうにか時間内に\n間に合いました！"
	},
	new string[] {//147
		"おつかれさまでした。\n_ですね。",
		"残念ながら時間切れですけども。"
	},
	new string[] {//148
		"もしよかったら、まだ\nプレイしていない人たちに\n向けて、このアプリの\nレビューをお願いできま\nせんか？"
	},
	new string[] {//149
		"お見事！狙い通りに\nNo.39を作れたわね！\nこの子……は？",
		"ま、ま、ま、まさか、\nこの妖精は！\nコ、コ、コ、コ、コ、コ、\nコロまおう～～～～～～～！",
		"コロ姫たちのレシピを\n箱の中にふうじ込めた！\nあの、あの！\nコロまおう～～～～～～～！",
		"世界征服しようとして\n逆に箱の中に\n閉じ込められた！\nドジなコロまおう～～～～！",
		"きゃぁぁぁぁぁぁぁぁぁ！"
	},
};


/// <summary>
/// Help text for option items, laid out like STB_TUTO_MES with "\n" breaks inside lines. Index 0 is
/// null, so only indices 1 to 15 hold text.
/// </summary>
public string[][] STB_OPT_MES
= {
	null,
	new string[] {//1
		"このゲームの遊び方の\n詳しい説明よ。\n通信をするので\nそのつもりでね。",
	},
	new string[] {//2
		"変な事があったら\nここから問い合わせの\nメールを出せるのよ。",
	},
	new string[] {//3
		"BGMを流すかどうかよ。\nONならBGMあり。\nOFFならBGMが消えるわ。",
	},
	new string[] {//4
		"OFFにするとタイトル曲が\n歌声なしになるのよ。",
	},
	new string[] {//5
		"効果音を出すかどうかよ。\nONなら効果音あり。\nOFFだと効果音が\n出なくなるわ。",
	},
	new string[] {//6
		"振動よ。\nONなら振動あり。\nOFFで振動なしよ。",
	},
	new string[] {//7
		"ONなら、クッキングを\n始める時に、具材を\nまとめて買えるわ。\n便利でしょ？",
	},
	new string[] {//8
		"ONにして、\nおせわ画面の部屋を\nしばらく触らずにいると\n自動でボタンが隠れるわ。",
		"部屋の隅々まで見れて\n気持ちいいわよ！\nで、部屋のどこかに触ると\nボタンはまた現れるわよ。",
	},
	new string[] {//9
		"おせわ画面の部屋と、\nバトル画面のあかりよ。\nOFFなら消えるわ。",
		"端末の速度が遅いなら\nOFFにした方が\n快適かもね。",
	},
	new string[] {//10
		"妖精ができた時に、\n友達につぶやかないのなら\nOFFにしてね。",
	},
	new string[] {//11
		"OFFにするとSショップで\n買い物ができるわよ！\nただし、あなたが大人じゃ\nないとしちゃダメよ！",
	},
	new string[] {//12
		"あなたがSショップで\n買ったGOLDがいくら\n残っているかわかるわよ。",
	},
	new string[] {//13
		"あなたの名前を変更\nしたいなら、ここよ。",
	},
	new string[] {//14
		"他の端末へこのゲームの\nセーブデータを移動したい\n時に必要な復活コードを\nもらうところよ。",
		"アプリの初回起動時に\nタイトル画面で\n「以前の続きから」を\n選んでそこで入力するの。",
	},
	new string[] {//15
		"ゲームの記録を消すわ。\n何もかも消えるから、\nうかつに実行しちゃだめよ。",
		"持ち物入れの大きさ\nだけは残るわ。",
	},
};

    //**************************
    public tutofix() {
    }

    /// <summary>
    /// Clears tutoStop without touching the message actor or its objects; phase 517 does the same
    /// clear as part of its full teardown.
    /// </summary>
    public void resetTuto() {
        tutoStop = false;
    }

    // チュートリアルメッセージ取得
    public void getTutoMes(int num) {
        // Replaces mesBuffer with a new array of exactly the row's size and copies the row's lines
        // into it. A null row such as 13 or 27 throws on Length, and the empty row 19 produces an
        // empty buffer.
        mesBuffer = new string[STB_TUTO_MES[num].Length];
        for (int a = 0; a < STB_TUTO_MES[num].Length; a++) {
            mesBuffer[a] = STB_TUTO_MES[num][a];
        }
    }

    // チュートリアル流しメッセージ取得
    public string getTutoMes(int num, int li) {
        // Returns a single line without copying; num and li must be valid indices of a non-null
        // row.
        return STB_TUTO_MES[num][li];
    }

    //**************************
    public int getTutoMesLine(int num) {
        // Used to size buffers before addTutoMes; a null row throws here as well.
        return STB_TUTO_MES[num].Length;
    }

    //**************************
    public void addTutoMes(int num, int pos) {
        // Writes the row into the existing mesBuffer starting at pos, without resizing it. The
        // buffer must hold at least pos plus the row's count: appending row 1 (1 line) after row 0
        // (2 lines) needs a 3-slot buffer and pos 2, otherwise an IndexOutOfRangeException is
        // raised.
        for (int a = 0, b = STB_TUTO_MES[num].Length; a < b; a++) {
            mesBuffer[pos + a] = STB_TUTO_MES[num][a];
        }
    }

    //**************************

    //**************************
    // チュートリアルメッセージ
    public void setTopMenuTutoMes(string[] str, int ssel, int nph, GameObject[] droray, int st, bool sw) {
        // Starts in phase 256, so nothing is typed until checkFade(true) succeeds. No window or
        // portrait is built here: the caller supplies the drawn objects in droray and st is where
        // animation frames start in it. AW_CHRNO 0 selects ANITBL_SENSEI in phase 513.
        int tgt = tutoAct = makeAct(TUTO_MAIN, 2, 0);
        AW_CHRNO[tgt] = 0;
        AW_DROID[tgt] = new GameObject[20];
        AW_COUNT3[tgt] = 0;
        AW_PHASE[tgt] = 256;
        // AW_COUNT1 carries the text color later passed to ExGraph.drawText in setSlideTuto.
        AW_COUNT1[tgt] = DIMO_COLOR;
        // Fixed text origin (50, 327) and marker position (600, 450), since this actor has no
        // window position to offset from.
        AW_SCX[tgt] = 50.0f;
        AW_SCY[tgt] = 327.0f;
        AW_SDX[tgt] = 600.0f;
        AW_SDY[tgt] = 450.0f;
        // Animation frames are applied to the caller's objects instead of this actor's droid
        // array.
        tutoAniDR = droray;
        tutoAniPO = st;
        // Resets all typing state and selects the script; str may be null to use row ssel of the
        // table.
        setupTutoMesData(str, ssel, nph, 0);
        skeyCancel();
        OscHelper.skeyRenew();
        // When the flag is nonzero, phase 517 clears skeyTrans and renews the key state at the
        // end; "cmd:ske" zeroes it mid-script.
        AW_COUNT2[tgt] = sw ? 1 : 0;
        // No extra panel is open at the start.
        tutoWindow = 0;
    }

    // チュートリアルメッセージ
    public void setLobbyMes(string[] str) {
        // Speakerless message: AW_CHRNO -1 skips animation, and setSlideTuto moves the text left
        // by 160, so the 184 column becomes 24. The window is not built here. A null str falls
        // back to row 0, and nph -1 leaves tutoPhase as it was.
        int tgt = tutoAct = makeAct(TUTO_MAIN, 2, 0);
        AW_CHRNO[tgt] = -1;
        AW_DROID[tgt] = new GameObject[20];
        AW_COUNT3[tgt] = 0;
        AW_PHASE[tgt] = 512;
        AW_COUNT1[tgt] = DIMO_COLOR;
        AW_SCX[tgt] = 184.0f;
        AW_SCY[tgt] = 330.0f;
        AW_SDX[tgt] = 600.0f;
        AW_SDY[tgt] = 480.0f;
        setupTutoMesData(str, 0, -1, 0);
        skeyCancel();
        OscHelper.skeyRenew();
        AW_COUNT2[tgt] = 1;
        tutoWindow = 0;
    }

    // チュートリアルメッセージ
    public void setTutoMes(string[] str, int ssel, int nph, float y) {
        // Shortcut for the default speaker 0 at x = 0, with Kino 0.
        setTutoMesOther(str, ssel, nph, 0.0f, y, 0);
    }

    // チュートリアルメッセージ
    public void setTutoMesOther(string[] str, int ssel, int nph, float x, float y, int ch) {
        // Same as the full overload with Kino 0, so text is typed and the marker appears without
        // an extra pause.
        setTutoMesOther(str, ssel, nph, x, y, ch, 0);
    }

    // チュートリアルメッセージ
    public void setTutoMesOther(string[] str, int ssel, int nph, float x, float y, int ch, int ki) {
        // Positions every part of the message relative to (x, y). For x = 0, y = 300, text starts
        // at (210, 340) and the marker sits at (605, 545). ch picks the speaker, and ki sets
        // tutoMesKino.
        int tgt = tutoAct = makeAct(TUTO_MAIN, 2, 0);
        // AW_CHRNO has to be set before makeTutoWindow, because the window layout depends on
        // whether it is negative.
        AW_CHRNO[tgt] = ch;
        // Each actor gets 20 droid slots. Slots 0–13 belong to the window and portrait, 11 holds
        // the text, 12 the continue marker, 14 the pointing marker, and 15 and up the extra
        // panels.
        AW_DROID[tgt] = new GameObject[20];
        AW_COUNT3[tgt] = 0;
        AW_PHASE[tgt] = 512;
        AW_COUNT1[tgt] = DIMO_COLOR;
        // ActorPosX/Y keep the window origin so that commands such as "cc", "wi" and "bar" can
        // rebuild the window and panels at the same place.
        ActorPosX[tgt] = x;
        ActorPosY[tgt] = y;
        AW_SCX[tgt] = x + 210.0f;
        AW_SCY[tgt] = y + 40.0f;
        AW_SDX[tgt] = x + 605.0f;
        AW_SDY[tgt] = y + 245.0f;
        makeTutoWindow(1, tgt, x, y, 30.0f);
        // Only positive speakers need a loaded texture; speaker 0 draws from matbox[MAB_SENSEI],
        // and negative speakers draw no portrait.
        if (ch > 0) {
            loadTutoChara(ch);
        }
        setTutoChara(tgt, x, y);
        // Animation frames go to this actor's own objects, starting at the portrait slot.
        tutoAniDR = AW_DROID[tgt];
        tutoAniPO = 13;
        setupTutoMesData(str, ssel, nph, ki);
        skeyCancel();
        OscHelper.skeyRenew();
        AW_COUNT2[tgt] = 1;
        tutoWindow = 0;
    }

    //**************************
    private void makeTutoWindow(int type, int ix, float x, float y, float z) {
        // A window is considered present when slot 1 is filled. Its earlier pieces are then
        // released with killDroid(…, 0, 13) before new ones are drawn, so rebuilding never stacks
        // windows.
        if (AW_DROID[ix][1] != null) {
            killDroid(AW_DROID[ix], 0, 13);
        }
        // Type 1 with a speaker draws a full dialog box, a narrower 450-wide text box shifted 92
        // to the right, and a frame at x + 100 for the portrait.
        if ((type == 1) && (AW_CHRNO[ix] >= 0)) {
            GameMain.makeDiaWindow(1, x + 320.0f, y + 140.0f, z, 640.0f, 280.0f, AW_DROID[ix], 0, 0);
            GameMain.makeDiaWindow(2, x + 320.0f + 92.0f, y + 140.0f, z, 450.0f, 282.0f, AW_DROID[ix], 0, 0);
            ExGraph.makeFreeWindow(DBOX_ND_CWAKU, x + 100.0f, y + 120.0f + 4.0f, z - 2.4f, 170.0f, 230.0f, 32906, AW_DROID[ix], 6);
        } else {
            // Other types draw two full-width boxes, taller by va: 0 for types 1 and 2, 80 for
            // type 3, 100 for type 4, and DEFD_WIDTH otherwise. The center moves by va/2, so for
            // type 4 the box spans y − 100 to y + 280 if the position is its center, leaving the y
            // + 280 edge in place.
            float va = (type <= 2) ? 0.0f : (type == 3) ? 80.0f : (type == 4) ? 100.0f : DEFD_WIDTH;
            GameMain.makeDiaWindow(1, x + 320.0f, y + 140.0f - va / 2.0f, z, 640.0f, 280.0f + va, AW_DROID[ix], 0, 0);
            GameMain.makeDiaWindow(2, x + 320.0f, y + 140.0f - va / 2.0f, z, 640.0f, 280.0f + va, AW_DROID[ix], 0, 0);
        }
    }

    //**************************

    public void setupTutoMesData(string[] str, int ssel, int nph, int ki) {
        // A caller-supplied array takes precedence; ssel is used only when str is null.
        if (str != null) {
            tutoMes = str;
        } else {
            // Each table row is one script. Every string is a page of text with "\n" line breaks,
            // except strings containing "cmd:", which phase 512 runs as commands. Rows set to null
            // cannot be selected.
            tutoMes = STB_TUTO_MES[ssel];
        }
        // The script must have at least one line: phase 512 reads tutoMes[tutoMesLine] before
        // comparing against this count, so a row such as 19 has no line to read.
        tutoMesVolm = tutoMes.Length;
        tutoMesLine = 0;
        tutoMesNPH = nph;
        tutoMesKino = ki;
        // The pause is cleared for each new script; a "wa" command or tutoMesKino will set it
        // again.
        tutoMati = 0;
        // tutoStop stays true while the script runs and is cleared only in phase 517 or by
        // resetTuto.
        tutoStop = true;
        tutoSkip = false;
        skeyTrans = true;
        // true picks the first animation type at random instead of flipping the previous one.
        makeTutoAniSelect(true);
    }

    //**************************
    private void makeTutoAniSelect(bool sw) {
        // Chooses the frame pair and how many closed-frame ticks to hold. With sw false, the type
        // flips with XOR, so 0 becomes 1 and 1 becomes 0. Wait and step are reset so the new type
        // begins with its open frame.
        tutoAniType = sw ? makeRandomInt(2) : (tutoAniType ^ 1);
        tutoAniCou = makeRandomInt(3) + 1;
        tutoAniWait = tutoAniStep = 0;
    }

    //**************************
    private void loadTutoChara(int chr) {
        // A negative number only releases the current portrait texture; nothing new is loaded.
        if (chr < 0) {
            if (tutoMaterial != null) {
                Destroy(tutoMaterial);
            }
            return;
        }
        // Loads the speaker's portrait texture into tutoMaterial; setTutoChara then draws from it.
        tutoMaterial = GameMain.getAbatPop(chr, 1);
    }

    //**************************
    private void setTutoChara(int ix, float x, float y) {
        // Chooses the crop of tutoMaterial from the speaker number. The ranges are tested in this
        // order, and the first match wins.
        int li = AW_CHRNO[ix];
        if (li>=ITEM_HAPPY) {
            // Numbers at or above ITEM_HAPPY draw the whole 256×256 image, shifted left and down.
            ExGraph.drawZoomImage(tutoMaterial, x-15.0f, y+25.0f, 25.8f, 0, 0, 256.0f, 256.0f, ANC_UI, 256.0f, 256.0f, uicame, AW_DROID[ix], 13);
        } else
        if (li>=768) {
            // From 768 the cell is column li % 4 of the first row of 256-pixel cells, with a
            // 4-pixel inset; for example, li = 770 gives u = 516, v = 4.
            ExGraph.drawZoomImage(tutoMaterial, x, y + 28.0f, 25.8f,
                              li%4*256.0f + 4.0f, 4.0f, 252.0f, 252.0f, ANC_UI, 252.0f, 252.0f, uicame, AW_DROID[ix], 13);
        } else
        if (li >= 256) {
            // From 256 the cell is column li % 4 of the second row (v = 260); for example, li =
            // 257 gives u = 260, v = 260.
            ExGraph.drawZoomImage(tutoMaterial, x, y + 28.0f, 25.8f,
                              li % 4 * 256.0f + 4.0f, 260.0f, 252.0f, 252.0f, ANC_UI, 252.0f, 252.0f, uicame, AW_DROID[ix], 13);
        } else
        if (li >= 12 && li < 20) {
            // Numbers 12–19 index a 4×2 grid that starts 512 pixels down; for example, li = 17
            // gives column 1, row 1, which is u = 260, v = 772.
            ExGraph.drawZoomImage(tutoMaterial, x, y + 28.0f, 25.8f,
                              (li - 12) % 4 * 256.0f + 4.0f, (li - 12) / 4 * 256.0f + 4.0f + 512.0f, 252.0f, 252.0f, ANC_UI, 252.0f, 252.0f, uicame, AW_DROID[ix], 13);
        } else {
            switch (li) {
            case -1:
                // -1 removes the portrait from slot 13.
                killDroid(AW_DROID[ix], 13, 1);
                break;
            case 0:
                // Speaker 0 draws from the shared matbox texture, so it does not need
                // tutoMaterial.
                ExGraph.drawZoomImage(matbox[MAB_SENSEI], x + 10.0f, y + 34.0f, 25.8f,
                                  0, 0, 250.0f, 300.0f, ANC_UI, 200.0f, 240.0f, uicame, AW_DROID[ix], 13);
                break;
            case 1:
                ExGraph.drawZoomImage(tutoMaterial, x, y + 49.0f, 25.8f,
                                  640, 0, 320.0f, 300.0f, ANC_UI, 240.0f, 225.0f, uicame, AW_DROID[ix], 13);
                break;
            case 2:
                ExGraph.drawZoomImage(tutoMaterial, x + 15.0f, y + 31.0f, 25.8f,
                                  0, 0, 320.0f, 400.0f, ANC_UI, 192.0f, 240.0f, uicame, AW_DROID[ix], 13);
                break;
            case 3:
                ExGraph.drawZoomImage(tutoMaterial, x, y + 39.0f, 25.8f,
                                  0, 0, 310.0f, 350.0f, ANC_UI, 212.0f, 240.0f, uicame, AW_DROID[ix], 13);
                break;
            case 4:
                ExGraph.drawZoomImage(tutoMaterial, x, y + 31.0f, 25.8f,
                                  0, 0, 280.0f, 320.0f, ANC_UI, 210.0f, 240.0f, uicame, AW_DROID[ix], 13);
                break;
            case 6:
                ExGraph.drawZoomImage(tutoMaterial, x + 15.0f, y + 31.0f, 25.8f,
                                  0, 0, 240.0f, 320.0f, ANC_UI, 180.0f, 240.0f, uicame, AW_DROID[ix], 13);
                break;
            case 7:
            // Speakers 5, 7 and any other unlisted number use a 2×2 grid of 210×250 cells, at
            // column li % 2 and row li % 4 / 2. For example, li = 5 gives u = 214, v = 4, and li =
            // 7 gives u = 214, v = 254.
            default:
                ExGraph.drawZoomImage(tutoMaterial, x + 15.0f + 4.0f - 5.0f, y + 27.0f + 3.0f, 25.8f,
                                  (li %2)*210.0f + 4.0f, (li%4/2)*250.0f +4.0f, 206.0f, 246.0f, ANC_UI, 206.0f, 246.0f, uicame, AW_DROID[ix], 13);
                break;
            }
        }
    }

    //**************************
    private void setSlideTuto(int ix) {
        // Resets slot 11 to an empty string at the text origin; windows without a portrait start
        // 160 further left to use the space.
        float fv = AW_SCX[ix];
        if (AW_CHRNO[ix] < 0) {
            fv -= 160.0f;
        }
        ExGraph.drawText(string.Empty, fv, AW_SCY[ix], 26.0f, 32832, 30.0f, 32.0f, 40.0f, AW_COUNT1[ix], uicame, AW_DROID[ix], 11);
        // Typing restarts at index 0. Setting the wait to 1 makes the first character appear on
        // the very first drawSlideTuto call.
        tutoMesLength = tutoMes[tutoMesLine].Length;
        tutoMesIndex = 0;
        tutoMesWait = 1;
    }

    //**************************
    private bool drawSlideTuto(int ix, bool sw) {
        // A finished line returns true straight away, and so does an empty string, whose length is
        // 0 from the start.
        if (tutoMesIndex == tutoMesLength) {
            tutoSkip = false;
            return true;
        }
        // sw comes from a tap or a nonzero tutoMesKino. Like tutoSkip, it draws the whole line in
        // one call and marks it finished.
        if (sw || tutoSkip) {
            ExGraph.drawTextS(tutoMes[tutoMesLine], 0.0f, 0.0f, 0.0f, 0.0f, 32896, AW_DROID[ix], 11);
            tutoMesIndex = tutoMesLength;
            tutoSkip = false;
            return true;
        }
        // One character is revealed on every second call. For a 6-character line such as "その調子よ。",
        // the characters appear on calls 1, 3, 5, 7, 9 and 11, and call 11 returns true.
        if (--tutoMesWait <= 0) {
            // A "\n" still uses one tick but is not redrawn, because adding a line break alone
            // changes nothing visible.
            if (tutoMes[tutoMesLine][tutoMesIndex] != '\n') {
                ExGraph.drawTextS(tutoMes[tutoMesLine].Substring(0, (tutoMesIndex + 1)), 0.0f, 0.0f, 0.0f, 0.0f, 32896, AW_DROID[ix], 11);
            }
            tutoMesWait = 2;
            if (++tutoMesIndex == tutoMesLength) {
                tutoSkip = false;
                return true;
            }
            return false;
        }
        return false;
    }

    //**************************
    // フレーム更新
    public void procTuto(int ix, int pmode, int ph) {
        // Only the TUTO_MAIN actor mode is handled here.
        if (pmode != TUTO_MAIN) {
            return;
        }
        bool sw;
        int va;
        // While a pointing marker is active, it is offset each frame from AW_DX/AW_DY by twice
        // vive(8, 1). Direction values 1 and 3 move it along x in opposite senses with
        // ZAHYO.MIGIUE, and 2 and 4 move it along y with ZAHYO.MIGISITA.
        if (AW_COUNT3[ix] > 0) {
            va = vive(8, 1);
            switch (AW_COUNT3[ix]) {
            case 1:
                overObjectPos(AW_DROID[ix][14], ZAHYO.MIGIUE, AW_DX[ix] + va * 2, 0.0f, 0.0f);
                break;
            case 2:
                overObjectPos(AW_DROID[ix][14], ZAHYO.MIGISITA, 0.0f, AW_DY[ix] + va * 2, 0.0f);
                break;
            case 3:
                overObjectPos(AW_DROID[ix][14], ZAHYO.MIGIUE, AW_DX[ix] - va * 2, 0.0f, 0.0f);
                break;
            default:
                overObjectPos(AW_DROID[ix][14], ZAHYO.MIGISITA, 0.0f, AW_DY[ix] - va * 2, 0.0f);
                break;
            }
        }
        // ph selects the phase step to run, and the code writes AW_PHASE[ix] for the next frame.
        // goto case lets a single call pass through several phases, for example 256 into 512 once
        // the fade is done.
        switch (ph) {
        case 256:
            // Phase 256 holds the script until checkFade(true) succeeds.
            if (!checkFade(true)) {
                return;
            }
            goto case 512;
        case 496:
            // Phase 496 follows "cmd:fcs" and waits while dipaAct is positive. It then restores
            // skeyTrans and resumes the script.
            if (dipaAct > 0) {
                return;
            }
            skeyTrans = true;
            AW_PHASE[ix] = 512;
            goto case 512;
        case 512:
            // Consecutive command lines are all run in the same frame. The checks below are tried
            // in order, starting after "cmd:", so a command whose text also contains an earlier
            // key would be taken as that earlier command.
            while (tutoMes[tutoMesLine].IndexOf("cmd:") >= 0) {
                // "cc" plus one digit changes the speaker and redraws the portrait in place.
                if ((va = tutoMes[tutoMesLine].IndexOf("cc", 4)) >= 4) {
                    int yo = AW_CHRNO[ix];
                    // The speaker number is the character code minus '0', so "cmd:cc2" gives 2,
                    // and "cmd:cc/" gives -1, which removes the portrait.
                    AW_CHRNO[ix] = tutoMes[tutoMesLine][va + 2] - 48;
                    if (AW_CHRNO[ix] > 0) {
                        loadTutoChara(AW_CHRNO[ix]);
                    }
                    setTutoChara(ix, ActorPosX[ix], ActorPosY[ix]);
                    // Speaker 0 and negative speakers do not use tutoMaterial, so the previous
                    // speaker's texture is released.
                    if ((AW_CHRNO[ix] <= 0)&&(tutoMaterial!=null)) {
                        Destroy(tutoMaterial);
                    }
                    // The window layout depends on whether a portrait exists, so it is rebuilt
                    // only when the old or new speaker is negative.
                    if ((yo < 0)||(AW_CHRNO[ix]<0)) {
                        makeTutoWindow(1, ix, ActorPosX[ix], ActorPosY[ix], 30.0f);
                    }
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("cur", 4)) >= 4) {
                    // "cur" plus one digit is passed to Character.matchCursor.
                    Character.matchCursor(tutoMes[tutoMesLine][va + 3] - 48, true);
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("ya", 4)) >= 4) {
                    // "ya" places the pointing marker using fixed-width fields. For
                    // "cmd:ya0170:0600:6", x is 170, y is 600 and the direction digit is 6.
                    AW_DX[ix] = float.Parse(tutoMes[tutoMesLine].Substring(va + 2, 4));
                    AW_DY[ix] = float.Parse(tutoMes[tutoMesLine].Substring(va + 7, 4));
                    AW_COUNT3[ix] = tutoMes[tutoMesLine][va + 12] - 48;
                    // Direction 0 removes the marker, and because AW_COUNT3 is then 0 the
                    // frame-by-frame offset stops.
                    if (AW_COUNT3[ix] == 0) {
                        killDroid(AW_DROID[ix], 14, 1);
                    } else {
                        // Digits 5–8 mean directions 1–4 with tray added to y. In the example, 6
                        // becomes 2 and y becomes 600 + tray.
                        if (AW_COUNT3[ix] > 4) {
                            AW_COUNT3[ix] -= 4;
                            AW_DY[ix] += tray;
                        }
                        ExGraph.drawZoomImage(matbox[5], AW_DX[ix], AW_DY[ix], 30.0f,
                                          704.0f, 336.0f, 90.0f, 64.0f, 32906, 60.0f, 64.0f, uicame, AW_DROID[ix], 14);
                        // The marker image is turned by −90° per direction step: 0° for direction
                        // 1 and −270° for direction 4.
                        AW_DROID[ix][14].transform.Rotate(new Vector3(0.0f, 0.0f, (AW_COUNT3[ix] - 1) * -90.0f));
                    }
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("wi", 4)) >= 4) {
                    // "wi" moves the whole window to the new origin, read from the same field
                    // layout as "ya". It recomputes the text and marker positions with the offsets
                    // used in setTutoMesOther, then rebuilds the window and portrait.
                    ActorPosX[ix] = float.Parse(tutoMes[tutoMesLine].Substring(va + 2, 4));
                    ActorPosY[ix] = float.Parse(tutoMes[tutoMesLine].Substring(va + 7, 4));
                    AW_SCX[ix] = ActorPosX[ix] + 210.0f;
                    AW_SCY[ix] = ActorPosY[ix] + 40.0f;
                    AW_SDX[ix] = ActorPosX[ix] + 605.0f;
                    AW_SDY[ix] = ActorPosY[ix] + 245.0f;
                    makeTutoWindow(1, ix, ActorPosX[ix], ActorPosY[ix], 30.0f);
                    if (AW_CHRNO[ix] >= 0) {
                        setTutoChara(ix, ActorPosX[ix], ActorPosY[ix]);
                    }
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("ug", 4)) >= 4) {
                    // "ug" moves the text origin up by DEFD_WIDTH and builds the type 5 window,
                    // which is taller by the same amount. tutoWindow is not set, so this layout
                    // stays in place for the following lines.
                    AW_SCY[ix] = ActorPosY[ix] + 30.0f - DEFD_WIDTH;
                    makeTutoWindow(5, ix, ActorPosX[ix], ActorPosY[ix], 30.0f);
                } else
                if ((va=tutoMes[tutoMesLine].IndexOf("JGL", 4))>=4) {
                    // "JGL" and "JG2" each start a jingle through playFan.
                    playFan(JGL_HAPPY);
                } else
                if ((va=tutoMes[tutoMesLine].IndexOf("JG2", 4))>=4) {
                    playFan(JGL_WIN);
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("ske", 4)) >= 4) {
                    // "ske" clears the flag, so the end of the script leaves skeyTrans as it is.
                    AW_COUNT2[ix] = 0;
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("wa", 4)) >= 4) {
                    // "wa" is followed by three digits giving the frame count to wait after the
                    // next text line; "cmd:wa060" waits 60 frames.
                    tutoMati = (tutoMes[tutoMesLine][va + 2] - 48) * 100 + (tutoMes[tutoMesLine][va + 3] - 48) * 10 + (tutoMes[tutoMesLine][va + 4] - 48);
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("bar", 4)) >= 4) {
                    // "bar" shows battleItem in the taller type 4 window, as a furniture miniature
                    // when the value lies in the KAGU_BASE–KAGU_END range and as an item icon
                    // otherwise. Nothing is shown when battleItem is 0 or less.
                    if (battleItem > 0) {
                        makeTutoWindow(4, ix, ActorPosX[ix], ActorPosY[ix], 30.0f);
                        if (battleItem >= KAGU_BASE && battleItem <= KAGU_END) {
                            GameMain.drawMiniKagu(battleItem, 1, ActorPosX[ix] + 320.0f, ActorPosY[ix] + 40.0f, 25.8f, 32906, uicame, AW_DROID[ix], 15);
                        } else {
                            GameMain.drawItemIcon(battleItem, ActorPosX[ix] + 320.0f, ActorPosY[ix] + 40.0f, 25.8f, 138.0f, 138.0f, 32906, uicame, AW_DROID[ix], 15);
                        }
                        tutoWindow = 1;
                    }
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("hap", 4)) >= 4) {
                    // "hap" shows the ITEM_HAPOI icon in the same panel layout as "bar".
                    makeTutoWindow(4, ix, ActorPosX[ix], ActorPosY[ix], 30.0f);
                    GameMain.drawItemIcon(ITEM_HAPOI, ActorPosX[ix] + 320.0f, ActorPosY[ix] + 40.0f, 25.8f, 138.0f, 138.0f, 32906, uicame, AW_DROID[ix], 15);
                    tutoWindow = 1;
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("abaF", 4)) >= 4) {
                    makeTutoWindow(3, ix, ActorPosX[ix], ActorPosY[ix], 30.0f);
                    // "abaF" shows the opponent's picture. Its number is the first field of the
                    // abatEnemy entry in GameMain.abatList, and the crop is chosen from that
                    // number with the same cell grid that setTutoChara uses.
                    int yo = GameMain.abatList[abatEnemy * SIZEOF_ALI];
                    Material ma = GameMain.getAbatPop(yo, 0);
                    if (yo < 8) {
                        ExGraph.drawZoomImage(ma, ActorPosX[ix] + 320.0f, ActorPosY[ix] + 70.0f, 25.8f, 0, 0, 254.0f, 224.0f, 138 + ((yo == 4) ? 16 : 0) + ANC_UI, 254.0f, 224.0f, uicame, AW_DROID[ix], 15);
                    } else
                    if (yo >= 8 && yo < 12) {
                        // Numbers 8–11 use a 2×2 grid; for example, 11 gives u = 210 and v = (11 &
                        // 2) * 125 = 250.
                        ExGraph.drawZoomImage(ma, ActorPosX[ix] + 320.0f, ActorPosY[ix] + 70.0f, 25.8f, ((yo) & 1) * 210, ((yo) & 2) * 125.0f, 210.0f, 224.0f, 32906, 210.0f, 224.0f, uicame, AW_DROID[ix], 15);
                    } else
                    if (yo >= 12 && yo < 20) {
                        ExGraph.drawZoomImage(ma, ActorPosX[ix] + 320.0f + 20.0f, ActorPosY[ix] + 70.0f + 4.0f, 25.8f, (yo - 12) % 4 * 256.0f, (yo - 12) / 4 * 256.0f + 512.0f + 4.0f, 252.0f, 220.0f, 32906, 252.0f, 220.0f, uicame, AW_DROID[ix], 15);
                    } else
                    if (yo < ITEM_HAPPY) {
                        // Other numbers below ITEM_HAPPY become a cell index: below 768 it is in
                        // the second row, from 768 in the first. For example, 258 becomes cell 6,
                        // which is u = 512, v = 260, and 769 becomes cell 1, which is u = 256, v =
                        // 4.
                        yo = yo<768 ? 4+yo%4 : yo%4;
                        ExGraph.drawZoomImage(ma, ActorPosX[ix] + 320.0f + 20.0f, ActorPosY[ix] + 70.0f + 4.0f, 25.8f, yo % 4 * 256.0f, yo / 4 * 256.0f + 4.0f, 252.0f, 220.0f, 32906, 252.0f, 220.0f, uicame, AW_DROID[ix], 15);
                    } else {
                        ExGraph.drawZoomImage(ma, ActorPosX[ix] + 320.0f, ActorPosY[ix] + 70.0f, 25.8f, 0.0f, 0.0f, 254.0f, 224.0f, 32906, 254.0f, 224.0f, uicame, AW_DROID[ix], 15);
                    }
                    tutoWindow = 1;
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("abaY", 4)) >= 4) {
                    // "abaY" plus one digit draws GameMain.makeFairyList at the window origin.
                    // tutoWindow 2 makes the tap handler release drobal afterwards.
                    makeTutoWindow(2, ix, ActorPosX[ix], ActorPosY[ix], 30.0f);
                    GameMain.makeFairyList(ActorPosX[ix], ActorPosY[ix], 25.8f, tutoMes[tutoMesLine][va + 4] - 48);
                    tutoWindow = 2;
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("skip", 4)) >= 4) {
                    // "skip" makes the next text line appear whole.
                    tutoSkip = true;
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("sew", 4)) >= 4) {
                    Character.chargeSpaceGauge(true);
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("end", 4)) >= 4) {
                    // "end" finishes the script immediately, whatever lines remain.
                    goto case 517;
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("stp", 4)) >= 4) {
                    // "stp" is followed by three digits that are stored in tutoComm; "cmd:stp012"
                    // stores 12.
                    tutoComm = (tutoMes[tutoMesLine][va + 3] - 48) * 100 + (tutoMes[tutoMesLine][va + 4] - 48) * 10 + (tutoMes[tutoMesLine][va + 5] - 48);
                } else
                if ((va = tutoMes[tutoMesLine].IndexOf("fcs", 4)) >= 4) {
                    // "fcs" removes the text, opens GameMain.makeRecodeDialog(1) and parks the
                    // actor in phase 496. The line index advances here because this path returns
                    // before the shared increment below.
                    killDroid(AW_DROID[ix], 11, 1);
                    skeyTrans = false;
                    GameMain.makeRecodeDialog(1);
                    AW_PHASE[ix] = 496;
                    tutoMesLine += 1;
                    return;
                }
                // When the script ends on a command line, phase 515 still shows the marker and
                // waits for a tap before closing.
                if ((tutoMesLine += 1) >= tutoMesVolm) {
                    AW_PHASE[ix] = 515;
                    return;
                }
            }
            // The first non-command line starts typing in phase 513.
            setSlideTuto(ix);
            AW_PHASE[ix] = 513;
            return;
        case 513:
            va = -1;
            // sw is true while the line is still typing. A tap or a nonzero tutoMesKino completes
            // it at once.
            if (sw = !drawSlideTuto(ix, tutoMesKino != 0 || TAP_UP)) {
                // Every 6 frames the speaker's frame changes. With type 0 and a count of 2, the
                // frames go 1, 0, 2 (the count hits 0 and the type flips to 1), then 3.
                // makeTutoAniSelect runs before va is chosen, so the flipped type is used
                // immediately.
                if (++tutoAniWait >= 6) {
                    tutoAniWait = 0;
                    if (tutoAniStep == 0) {
                        va = (tutoAniType == 0) ? 1 : 3;
                        tutoAniStep += 1;
                    } else {
                        if (--tutoAniCou == 0) {
                            makeTutoAniSelect(false);
                        }
                        va = (tutoAniType == 0) ? 0 : 2;
                    }
                }
            } else {
                // Once the line is complete, the closed frame 0 is shown and the frame counter
                // restarts.
                va = 0;
                tutoAniWait = 0;
            }
            if (va >= 0) {
                // Only speakers 0 and 1 have animation tables; every other speaker stays still.
                switch (AW_CHRNO[ix]) {
                case -1:
                    break;
                case 0:
                    animeSelXY(va, tutoAniDR, tutoAniPO, GameSub.ANITBL_SENSEI);
                    break;
                case 1:
                    animeSelXY(va, tutoAniDR, tutoAniPO, GameSub.ANITBL_SHOP);
                    break;
                default:
                    break;
                }
            }
            if (sw) {
                return;
            }
            // Restarts the blink cycle for the marker.
            tutoMesWait = 0;
            // With Kino on and no "wa" pending, the marker is held back for 30 frames.
            if ((tutoMati == 0)&&(tutoMesKino > 0)) {
                tutoMati = 30;
            }
            AW_PHASE[ix] = 514;
            return;
        case 514:
            // tutoMati is decremented before the test, so a value of 0 goes straight to phase 515
            // in the same frame, while 60 waits 60 calls.
            if (--tutoMati > 0) {
                return;
            }
            goto case 515;
        case 515:
            // Draws the continue marker at AW_SDX/AW_SDY in slot 12, turned 90°.
            ExGraph.drawZoomImage(matbox[5], AW_SDX[ix], AW_SDY[ix], 25.0f,
                              400.0f, 338.0f, 60.0f, 60.0f, 32906, 40.0f, 40.0f, uicame, AW_DROID[ix], 12);
            AW_DROID[ix][12].transform.Rotate(new Vector3(0.0f, 0.0f, 90.0f));
            AW_PHASE[ix] = 516;
            return;
        case 516:
            // The marker is visible for 20 of every 30 frames.
            AW_DROID[ix][12].SetActive((tutoMesWait < 20));
            tutoMesWait = (tutoMesWait + 1) % 30;
            // Only a tap moves the script forward, even with tutoMesKino on.
            if (!TAP_UP) {
                return;
            }
            playSE(SE_TAP, 0, -1);
            killDroid(AW_DROID[ix], 12, 1);
            // An extra panel is removed and the plain window is rebuilt, so the next line is shown
            // in the standard layout.
            if (tutoWindow > 0) {
                if (tutoWindow == 1) {
                    killDroid(AW_DROID[ix], 15, 2);
                } else {
                    killDroid(drobal);
                }
                makeTutoWindow(1, ix, ActorPosX[ix], ActorPosY[ix], 30.0f);
                tutoWindow = 0;
            }
            // If more lines remain, the next frame resumes in phase 512, which first runs any
            // commands that come next.
            if ((tutoMesLine += 1) >= tutoMesVolm) {
                AW_PHASE[ix] = 517;
            } else {
                AW_PHASE[ix] = 512;
            }
            return;
        case 517:
            // The end phase sets tutoPhase only when a non-negative next phase was given.
            if (tutoMesNPH >= 0) {
                tutoPhase = tutoMesNPH;
            }
            tutoStop = false;
            // Key handling is handed back only when the flag is still set; "cmd:ske" and
            // setTopMenuTutoMes with sw false leave it alone.
            if (AW_COUNT2[ix] > 0) {
                skeyTrans = false;
                OscHelper.skeyRenew();
            }
            // Drops the reference to the animated objects so that a caller-supplied array is no
            // longer held.
            tutoAniDR = null;
            // Releases every object of the actor, then the portrait texture, and finally the actor
            // itself.
            killDroid(AW_DROID[ix]);
            if (tutoMaterial != null) {
                Destroy(tutoMaterial);
            }
            killAct(ix);
            return;
        }
    }
}
