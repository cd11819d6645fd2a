/*
 * Sends game requests to the server as HTTP POST forms through Unity's WWW class, decodes the
 * binary replies into shared GameContext fields, and separately downloads resource files to local
 * storage. ConnectStart stores an endpoint index in urlno, resets the status flags and starts the
 * Connecting coroutine. Connecting builds a form for that index, waits frame by frame until the
 * request finishes, fails, is cancelled or times out, and then writes a CORET_* code. It passes
 * successful replies to ParseKorotan, which reads them with cursor-based readers and helper
 * parsers. Callers poll comuBusy for completion and then read comuResult, or comuResult2 for index
 * 18. goDownLoad and DownRes follow the same pattern, with dowBusy and dowResult as their flags.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コロタン用サーバー通信スクリプト
/// </summary>

public class comuco : GameContext {
	/// <summary>
	/// ParseKorotan treats a reply that begins with this text as server maintenance and any text
	/// after it as the end time. RESULT_ERROR must match the whole reply, and Connecting also sends
	/// it as the receipt field when iabReceipt is null.
	/// </summary>
	const string RESULT_MAINTENANCE = "maintenance";
	const string RESULT_ERROR = "error";

	/// <summary>
	/// Passphrase for encrypt_rijndael, which MD5-hashes it before using it as the cipher key for
	/// the password sent with index 24.
	/// </summary>
	private const string RIJNDAEL_PSWD = "RIJNDAEL_KEY_PLACEHOLDER";

	public const int RECIPESTATUS_NONE = 0;	// ？
	public const int RECIPESTATUS_HIDE = 1;	// シルエット
	public const int RECIPESTATUS_OPEN = 2;	// 配布
	public const int RECIPESTATUS_MAKE = 3;	// 作成済み

	/// <summary>
	/// Connecting picks the ranktype value from bit 0 of CUB[16]: set means weekly, clear means
	/// daily.
	/// </summary>
	public const int RANKTYPE_DAY_ALL = 1;	// 1日ごと全ユーザ
	public const int RANKTYPE_WEEK_ALL = 2;	// 1週間ごと全ユーザ

	/// <summary>
	/// The scoretype value comes from bits 0x0c of CUB[16]: 0 selects RESULTSCORE, 0x04 selects
	/// RESULTHP, and both 0x08 and 0x0c select RESULTTANE.
	/// </summary>
	public const int RANKSCORE_RESULTSCORE = 1;	// 1つの戦いの結果のスコア
	public const int RANKSCORE_RESULTHP = 2;	// 1つの戦いの結果の残りヒーローズHP
	public const int RANKSCORE_RESULTTANE = 3;	// 1つの戦いの結果のショートケーキ数
	/// <summary>
	/// The viewtype value comes from bit 1 of CUB[16]: clear ranks against all users, set ranks
	/// against friends.
	/// </summary>
	public const int RANKVIEW_ALL = 1;	// 全ユーザの中で順位
	public const int RANKVIEW_FRIEND = 2;	// フレンドの中で順位

	public const int GIFT_TRIGGER_SUPPORT = 1;	// フレンド同士の交流用メッセージ
     public const int GIFT_TRIGGER_INVITE = 2; // フレンド招待用メッセージ
     public const int GIFT_TRIGGER_INVITED = 3; // 招待者への特典メッセージ

	private const int COROTAN_URL = 0;	// コロ女通信

    /// <summary>
    /// Index into url_list, set by ConnectStart. Connecting uses it to choose the form fields and
    /// ParseKorotan uses it to choose the reply layout, so it must stay unchanged until the request
    /// ends.
    /// </summary>
    private int urlno;          // コロ女でやりとりするURLのリストの添数
    /// <summary>
    /// Set true by ConnectStart and cleared on every path where Connecting ends: abort, HTTP error
    /// or parsed reply.
    /// </summary>
    public bool comuBusy;       // コロ女通信中フラグ
	/// <summary>
	/// Result code for every endpoint except index 18. ParseKorotan may replace the preset
	/// CORET_GOOD with a more specific code.
	/// </summary>
	public int comuResult;      // コロ女通信後の結果
    /// <summary>
    /// Result code for index 18 only, so a server-time query does not overwrite comuResult.
    /// </summary>
    public int comuResult2;     // コロタンm通信結果
	/// <summary>
	/// Text after the maintenance keyword and one separator character. It is null when the reply is
	/// exactly the keyword.
	/// </summary>
	public string menteTime;	// サーバーメンテナンス開始時刻
	/// <summary>
	/// A caller sets this to true to cancel the request in flight. The wait loop checks it once per
	/// frame and then reports CORET_ERROR.
	/// </summary>
	public bool comuBreak;     // 中断要求
	/// <summary>
	/// Counts the frames spent waiting. Once it passes 900 the request is abandoned, which at 60
	/// frames per second is 15 seconds.
	/// </summary>
	private int inCount;
	private int wireError;      // 通信エラー状態
	/// <summary>
	/// Set only for index 24, to the Rijndael-encrypted, base64 and URI-escaped form of userPass.
	/// </summary>
	private string encrypt_password;
	/// <summary>
	/// Set only for index 24, to the lowercase hex MD5 of userName followed by userPass.
	/// </summary>
	private string hash;        // ハッシュコード

	private const int STATE_START = 0;
	private const int STATE_WAIT = 1;
	private const int STATE_RESULT = 2;

	public int downArea;
	/// <summary>
	/// 1 after the file was written; 0 for timeout, HTTP error or an empty body; -1, -2 or -3 when
	/// writing threw IOException, NullReferenceException or ArgumentException.
	/// </summary>
	public int dowResult;
	/// <summary>
	/// 1 while DownRes is running and 0 once it finishes.
	/// </summary>
	public int dowBusy;
	private WWW dowww;
	/// <summary>
	/// Full request address, built in Connecting as DOMAIN_COROTAN followed by the url_list entry.
	/// </summary>
	private string url = string.Empty;
	private string downName = string.Empty;
	private string dowurl = string.Empty;

     /// <summary>
     /// Endpoint paths relative to DOMAIN_COROTAN, indexed by urlno. Entries 33 and 34 gain a
     /// "dummy/" prefix when GameContext.NETTEST is true; this is decided once, when the static
     /// array is initialised.
     /// </summary>
     static readonly string[] url_list = new string[] {
		"exec_userinfo.php",                // 0:このアプリ用ユーザー情報取得
        "exec_present_code.php",            // 1:アイテム受取
        "get_ranking_self.php",             // 2:一つの戦いのスコアランキング情報取得
        "exec_userrecipe.php",              // 3:獲得レシピ情報送信
		"exec_registfriend.php",            // 4:フレンド登録
		"exec_unregistfriend.php",          // 5:フレンド登録解除
		"get_ranking.php",                  // 6:ランキング情報取得
        "get_recipe.php",                   // 7:フレンドレシピ情報取得
        "get_userinfo.php",                 // 8:全ユーザー情報取得
		"exec_registfriend_byname.php",     // 9:フレンド名でフレンド登録
        "exec_usermodify.php",              // 10:ユーザー情報修正
		"get_master.php",                   // 11:共通データ取得
		"get_gacha_banner.php",             // 12:ガチャバナー画像取得
		"exec_send_gift.php",               // 13:ギフト送信
		"exec_invite.php",                  // 14:招待
		"get_gift.php",                     // 15:受取ギフト受信
		"nouse.php",                        // 16:旧　ユーザー情報取得
		"get_friend.php",                   // 17:フレンド情報取得
		"get_time.php",                     // 18:サーバー時刻取得
		"exec_accept_gift.php",             // 19:ギフト受取
		"exec_purchase_confirm.php",        // 20:仮課金
		"exec_purchase_complete.php",       // 21:本課金
		"exec_purchase_cancel.php",         // 22:課金キャンセル
		"exec_save_userdata.php",           // 23:セーブデータ保存
		"get_save_userdata.php",            // 24:セーブデータ取得
		"exec_send_score.php",              // 25:戦いスコア送信
        "get_news.php",                     // 26:お知らせ取得
		"/help/help.html",                  // 27:ヘルプ
		"exec_send_mission_thank.php",		// 28:課金お礼ギフト送信
		"get_boot.php",		 				// 29:売上データ＆起動データセット、取得
		"get_battle_target.php",			// 30:戦い相手データ取得
		"exec_read_news.php",				// 31:お知らせ既読情報送信
		"exec_check_ng.php",				// 32:ユーザー名やデートネーム不正文字チェック
		(GameContext.NETTEST?"dummy/":"")+"get_ranking.php",                  // 33:ランキング情報取得
        (GameContext.NETTEST?"dummy/":"")+"get_userinfo.php",                 // 34:改良全ユーザー情報取得
        "get_userinfo.php",                 // 35:改良全ユーザー情報取得
        string.Empty,                       // 36:未使用
        "exec_battle.php",                  // 37:連携データ処理取得
        "exec_send_goldlog.php",            // 38:ゴールドログ
        "get_friendid.php",                 // 39:フレンドID取得
        "get_transcode.php",                // 40:引継ぎコード取得
        "exec_registfriend_byfriendid.php", // 41:フレンドIDでフレンド登録
        "exec_userinfo_regist.php",         // 42:登録
        "get_save_userdata_bytranscode.php",// 43:引継ぎセーブデータ取得
        "exec_usermodify_nickname.php",     // 44:ニックネーム変更
        "exec_admovie_start.php",     		// 45:動画再生開始
        "exec_admovie_end.php",     		// 46:動画再生終了
		"get_version.php",     				// 47:データバージョン取得
	};
    /// <summary>
    /// 通信接続（開始）
    /// </summary>
    /// <param name="num">対象URLインデックス</param>
    public void ConnectStart( int num ){
        // The flags are reset before the coroutine starts, and comuBusy becomes true at once, so a
        // caller can poll it right after this call returns.
        urlno = num;
        comuBusy = true;
		comuBreak = false;
		inCount = 0;
		wireError = 0;
        // Only the result slot that the request will write is cleared to CORET_NONE, so the other
        // slot keeps its last value.
        if( num == 18 ){
            comuResult2 = CORET_NONE;
        }else{
            comuResult = CORET_NONE;
        }
		// The coroutine is started by its name as a string, so renaming Connecting breaks this
		// call without a compile error. Wait for comuBusy to be false before calling again,
		// because a second coroutine would share urlno, inCount and wireError.
		StartCoroutine ("Connecting");
	}

	/// <summary>
	/// Runs in three phases: build the form for urlno, wait frame by frame, then record a result
	/// and parse the reply. Every phase reads or writes fields shared with the rest of GameContext.
	/// </summary>
	IEnumerator Connecting() {
		// ====================================================== フォーム設定
        WWWForm wwwForm = null;
        WWW www = null;
        url = DOMAIN_COROTAN;
        url += url_list[urlno];
		switch (urlno) {
		    // Registration. gender is sent as 1 plus recordData[REC_SEX], so a stored 0 is sent as
		    // 1. os is always sent as 1.
		    case 42:        // 登録。ここから
                wwwForm = new WWWForm();
        		wwwForm.AddField("userappid", termID);
				wwwForm.AddField("username", userName);
				wwwForm.AddField("gender",1+recordData[REC_SEX]);
				wwwForm.AddField("os", 1);
                wwwForm.AddField("osver",osver);
                wwwForm.AddField("pgver",PROG_VER_H);
                www = new WWW(url, wwwForm);
                break;
            // The present code typed by the player comes from comuString[0]. ParseKorotan stores
            // the reply text in comuString[1].
            case 1:    // プレゼントコード送信
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
				wwwForm.AddField("code", comuString[0]);
                www = new WWW( url, wwwForm );
                break;
            case 2:
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("scoretype",sndBuffer[0]);
                www = new WWW( url, wwwForm );
                break;
            // Packs the owned recipes into one binary field instead of separate form fields.
            case 3: // 送信
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
            	int cx, dx;
				MemoryStream sendMemory = new MemoryStream();
				BinaryWriter sendBinary = new BinaryWriter(sendMemory);
				// Writes each of the 210 recipes whose bit is set. For each one it writes an id
				// byte (cx < 210 always fits in a byte) and a level byte taken from
				// zukanData[cx][0]: below 20 gives 0, 20–29 gives 1, 30–39 gives 2, and 40 or more
				// gives 3. For example, 35 gives 2. Only level 3 recipes then append entries 1 to
				// 127 of their zukanData row, each at the element type's width.
				for( cx = 0;cx < 210;cx++){
					if( Character.checkRecipeBit( cx )){
						sendBinary.Write((byte)cx);
						dx = zukanData[cx][0];
						sendBinary.Write((byte)(dx < 20 ? 0 : (dx < 30 ? 1 : (dx < 40 ? 2 : 3) ) ));
						if( dx >= 40 ){
                            dx = 1;
							for(;dx < 128;dx++){
								sendBinary.Write(zukanData[cx][dx]);
							}
						}
					}
				}
				sendBinary.Flush();
				sendBinary.Close();
				sendMemory.Flush();
                // MemoryStream.ToArray still returns the contents after the writer has closed the
                // stream, so this order works.
                byte[] sendBinaryData = sendMemory.ToArray();
				sendMemory.Close();
        		wwwForm.AddBinaryData("recipedata",sendBinaryData);	// レシピデータ
                www = new WWW( url, wwwForm );
                break;
            case 4: // フレンド登録送信
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("friendid",sndBuffer[0]);
                www = new WWW( url, wwwForm );
                break;
            case 5: // フレンド登録解除
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("friendid",sndBuffer[0]);
                www = new WWW( url, wwwForm );
                break;
            // CUB[16] drives all three ranking options. For example, 0x07 has bit 0 set (weekly),
            // 0x04 in the 0x0c bits (HP) and bit 1 set (friends). follower is always 1.
            case 6:
            case 33:	// ランキング情報(33 : dummy)
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("ranktype",(CUB[16] & 1) != 0 ? RANKTYPE_WEEK_ALL : RANKTYPE_DAY_ALL);
                wwwForm.AddField("scoretype", (CUB[16] & 0x0c) == 0 ? RANKSCORE_RESULTSCORE : ((CUB[16] & 0x0c) == 0x04 ? RANKSCORE_RESULTHP : RANKSCORE_RESULTTANE));
                wwwForm.AddField("viewtype",(CUB[16] & 2) == 0 ? RANKVIEW_ALL : RANKVIEW_FRIEND );
                wwwForm.AddField("follower",1);
                www = new WWW( url, wwwForm );
                break;
            // Builds a comma list from sndBuffer[1] to sndBuffer[sndBuffer[0]]. A count of 3 with
            // 5, 9, 12 gives "5,9,12", and a count of 0 sends an empty string. ParseKorotan later
            // compares the reply with sndBuffer[1..3], so sndBuffer must stay unchanged until the
            // reply is parsed.
            case 7: // フレンドレシピ取得送信
			    int dxx;
                string sendString = string.Empty;
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                for(dxx = 0;dxx < sndBuffer[0];dxx++){
                    if( dxx == sndBuffer[0] - 1 ){
                        sendString += sndBuffer[1+dxx].ToString();
                    }else{
                        sendString += sndBuffer[1+dxx].ToString()+",";
                    }
                }
                wwwForm.AddField("recipelist",sendString);
                www = new WWW( url, wwwForm );
                break;
            // These requests send another user's id from sndBuffer[0] as userid, not the player's
            // own userID.
            case 8:     // 指定ユーザー情報取得
            case 34:    // 改良指定ユーザー情報取得
            case 35:    // 改良指定ユーザー情報取得
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", sndBuffer[0]);
                wwwForm.AddField("recipeid","all");
                wwwForm.AddField("pgver",PROG_VER_H);
                www = new WWW( url, wwwForm );
                break;
            // Both endpoints take the value from inviteName. Index 9 sends it as a name and index
            // 41 as an id.
            case 9:     // フレンド名でフレンド登録送信
            case 41:    // フレンドIDでフレンド登録送信
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
				if (urlno == 9) {
					wwwForm.AddField("friendname", inviteName);
				} else {
					wwwForm.AddField("friendid", inviteName);
				}
                www = new WWW( url, wwwForm );
                break;
			// Sends no user id, so it can run before the user has registered.
			case 47:	// データバージョンを要求
                wwwForm = new WWWForm();
        		wwwForm.AddField("pgver",PROG_VER_H);
				wwwForm.AddField("os", 1);
                www = new WWW( url, wwwForm );
                break;
            case 10:     // ユーザー情報修正送信
            case 44:     // ユーザー名名修正送信
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("username",comuString[0]);
                www = new WWW( url, wwwForm );
                break;
            // The reply is a sequence of sections decoded by parseCorotanMaster.
            case 11:     // マスターデータ取得
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("os",1);
                wwwForm.AddField("category",comuString[0]);
                www = new WWW( url, wwwForm );
                break;
            // Sends sndBuffer[0] and sndBuffer[1] as the banner id and type. The reply is read as
            // a texture, not parsed.
            case 12:     // バナーデータ取得
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("bannerid",sndBuffer[0]);
                wwwForm.AddField("bannertype",sndBuffer[1]);
                wwwForm.AddField("os",1);
                wwwForm.AddField("pgver",PROG_VER_H);
                www = new WWW( url, wwwForm );
                break;
            // Sends fixed literal values rather than caller data.
            case 13:     // プレゼントテスト送信
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("target_userid","24");
                wwwForm.AddField("itemtype","3");
                wwwForm.AddField("itemid","4");
                wwwForm.AddField("count","5");
                www = new WWW( url, wwwForm );
                break;
            case 14:     // 招待テスト送信
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("invite_code","INVITE_CODE_PLACEHOLDER");
                www = new WWW( url, wwwForm );
                break;
            // The reply is decoded by getPresent.
            case 15:     // 受け取った贈り物ホールド設定テスト送信
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("autoaccept","0");
                www = new WWW( url, wwwForm );
                break;
            // These five endpoints share a form containing only userid and pgver. They differ only
            // in URL and reply layout.
            case 17: // フレンド受取
            case 18: // サーバー時刻受取
			case 26: // お知らせ受取＋ギフトカウント
			case 39: // フレンドID取得
			case 40: // 引継ぎコード取得
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                www = new WWW( url, wwwForm );
              break;
            // sendRcvPresent adds the ids of gifts marked in rpreEnd, so it depends on an earlier
            // getPresent having filled rpre* arrays.
            case 19: // 贈り物受け取りテスト送信
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                sendRcvPresent(wwwForm);
                www = new WWW( url, wwwForm );
                break;
            // The reply's transaction id goes into rcvTID. Indices 21 and 22 send an id back from
            // sndBuffer[2].
            case 20:     // アイテム購入手続きテスト送信
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("shopitemid","73");
                wwwForm.AddField("itemid",sndBuffer[0]);
                wwwForm.AddField("count",sndBuffer[1]);
                www = new WWW( url, wwwForm );
                break;
            case 21:     // アイテム購入完了テスト送信
                wwwForm = new WWWForm();
                wwwForm.AddField("id", sndBuffer[2]);
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("shopitemid","73");
                wwwForm.AddField("itemid",sndBuffer[0]);
                wwwForm.AddField("count",sndBuffer[1]);
                wwwForm.AddField("os",1);
                wwwForm.AddField("userappid",termID);
				// When SEB[12] is positive, debug=1 is sent instead of a receipt. Otherwise the
				// store receipt is sent, or RESULT_ERROR text if none is held.
				if( SEB[12] > 0 ) {
					wwwForm.AddField("debug",1);
				}else{
					wwwForm.AddField("receipt",(iabReceipt != null) ? iabReceipt : RESULT_ERROR);
				}
                www = new WWW( url, wwwForm );
                break;
            case 22:     // アイテム購入キャンセルテスト送信
                wwwForm = new WWWForm();
                wwwForm.AddField("id", sndBuffer[2]);
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                www = new WWW( url, wwwForm );
                break;
            // The save data is serialised by OscHelper.saveStream into memory before the form is
            // built.
            case 23: // セーブデータ保存
				MemoryStream saveMemory = new MemoryStream();
				BinaryWriter saveBinary = new BinaryWriter(saveMemory);
				OscHelper.saveStream(saveBinary, false);
				saveBinary.Flush();
				saveBinary.Close();
				saveMemory.Flush();
                byte[] saveBinaryData = saveMemory.ToArray();
				saveMemory.Close();
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("happy",sndBuffer[0]);
                // Gold is passed through decoInt before it is sent, which matches how this file
                // stores gold values in recordData with encoInt.
                wwwForm.AddField("gold",decoInt(recordData[REC_GOLD]));
                wwwForm.AddBinaryData("data",saveBinaryData);
                www = new WWW( url, wwwForm );
                break;
            case 24: // データ引継ぎ-取得
                // Account transfer by name and password. The password is sent encrypted, together
                // with the MD5 of name plus password.
                hash = hash_md5(userName + userPass);
                encrypt_password = encrypt_rijndael(userPass, RIJNDAEL_PSWD);
                wwwForm = new WWWForm();
                wwwForm.AddField("os",1);
                wwwForm.AddField("osver",osver);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("userappid",termID);
                wwwForm.AddField("username",userName);
                wwwForm.AddField("password",encrypt_password);
                wwwForm.AddField("hash",hash);
                www = new WWW( url, wwwForm );
               break;
            case 43: // データ引継ぎ-取得
                wwwForm = new WWWForm();
                wwwForm.AddField("os",1);
                wwwForm.AddField("osver",osver);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("userappid",termID);
                // Transfer by code. userPass is sent directly as code, and no hash field is sent.
                wwwForm.AddField("code",userPass);
                www = new WWW( url, wwwForm );
               break;
            // sndBuffer[0] holds the score and sndBuffer[1] holds the type.
            case 25: // 戦いスコア送信
                wwwForm = new WWWForm();
        		wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                wwwForm.AddField("type",sndBuffer[1]);
                wwwForm.AddField("gold",decoInt(recordData[REC_GOLD]));
                wwwForm.AddField("score",sndBuffer[0]);
                www = new WWW( url, wwwForm );
                break;
            case 29: // データ売上送信＆起動データ、既読データ取得
                wwwForm = new WWWForm();
                wwwForm.AddField("userid", userID);
                wwwForm.AddField("os",1);
                wwwForm.AddField("osver",osver);
                wwwForm.AddField("userappid",termID);
                wwwForm.AddField("pgver",PROG_VER_H);
                // sendKidoku adds a newsid field only when some news item is marked read. The
                // reply also brings the fresh news list.
                sendKidoku(wwwForm);
                www = new WWW( url, wwwForm );
                break;
		    case 30: // 戦い相手データ取得
                wwwForm = new WWWForm();
                wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                // sndBuffer[0] is sent as the battle type and sndBuffer[1] as the princess value.
                // The reply fills zukanData row 210.
                wwwForm.AddField("type", sndBuffer[0]);
                wwwForm.AddField("princess",sndBuffer[1]);
                www = new WWW( url, wwwForm );
                break;
		    case 31: // お知らせ既読情報送信
                wwwForm = new WWWForm();
                wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
                sendKidoku(wwwForm);
                www = new WWW( url, wwwForm );
                break;
		    // Sends only the word to check, with no user fields. The server answers with the "ng"
		    // or "ok" keywords.
		    case 32: // ユーザー名不正文字チェック
                wwwForm = new WWWForm();
                wwwForm.AddField("word", comuString[0]);
                www = new WWW( url, wwwForm );
                break;
			case 38:
                wwwForm = new WWWForm();
                wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
				wwwForm.AddField("userappid",termID);
				wwwForm.AddField("os", 1);
				
                // trans_id comes from recordData[REC_UGTID], has_gold is the decoded REC_KGOLD
                // value, and log_gold is the text in comuString[0].
                wwwForm.AddField(@"trans_id", recordData[REC_UGTID]);
                wwwForm.AddField("has_gold", decoInt(recordData[REC_KGOLD]));
				wwwForm.AddField("log_gold",comuString[0]);
				
                Debug.Log(@"SEND DATA:" + comuString[0]);
				
                www = new WWW(url, wwwForm);
                break;
			case 37:
                wwwForm = new WWWForm();
                wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
				// cvsSubFix selects the status code: 0→0, 1→1 with friend_id, 2→2 with roomid,
				// 3→10 reading and writing cvsData, 4→10 reading only, 5→11 with the winner and
				// cvsSerial, and any other value→20.
				switch (cvsSubFix) {
					case 0:
		        		wwwForm.AddField("status", 0);						
						break;
					case 1:
		        		wwwForm.AddField("status", 1);
						wwwForm.AddField("friend_id", comuString[0]);
						break;
					case 2:
		        		wwwForm.AddField("status", 2);
						wwwForm.AddField("roomid", cvsTID);
						break;
					case 3:
		        		wwwForm.AddField("status", 10);
		        		wwwForm.AddField("roomid", cvsTID);
						wwwForm.AddField("read", 1);
						wwwForm.AddField("write", 1);
						MemoryStream cvsMemory = new MemoryStream();
						BinaryWriter cvsBinary = new BinaryWriter(cvsMemory);
						// Sends exactly 16 cvsData values, each at its element type's width.
						// ParseKorotan reads 16 four-byte integers back for subtypes 3 and 4.
						for (int vx = 0; vx < 16; vx ++) {
							cvsBinary.Write(cvsData[vx]);
						}
						cvsBinary.Flush();
						cvsBinary.Close();
						cvsMemory.Flush();
						byte[] cvsBinaryData = cvsMemory.ToArray();
						cvsMemory.Close();
						wwwForm.AddBinaryData("data",cvsBinaryData);
						break;
					case 4:
		        		wwwForm.AddField("status", 10);
		        		wwwForm.AddField("roomid", cvsTID);
						wwwForm.AddField("read", 1);
						wwwForm.AddField("write", 0);
						break;
					case 5:
		        		wwwForm.AddField("status", 11);
		        		wwwForm.AddField("roomid", cvsTID);
						wwwForm.AddField("win_userid", sndBuffer[0]);
						wwwForm.AddField("count", cvsSerial);
						break;
					default:
		        		wwwForm.AddField("status", 20);
		        		wwwForm.AddField("roomid", cvsTID);
						break;
				}
                www = new WWW(url, wwwForm);
                break;
			// The token that ParseKorotan stores from the index 45 reply is sent back by index 46,
			// so the start request must finish before the end request is made.
			case 45: // 動画再生開始
			case 46: // 動画再生終了
                wwwForm = new WWWForm();
                wwwForm.AddField("userid", userID);
                wwwForm.AddField("pgver",PROG_VER_H);
				wwwForm.AddField("userappid",termID);
				wwwForm.AddField("os",1);
				if (urlno == 45) {
					wwwForm.AddField("param1", "2");
					wwwForm.AddField("param2", con_movieScene);
				} else {
					wwwForm.AddField("token", con_token);
					wwwForm.AddField("result", con_movieResult);
				}
                www = new WWW(url, wwwForm);
                break;
		}
		// ====================================================== 送信待ち
		while (!www.isDone) {
			if( !string.IsNullOrEmpty(www.error) ) {
				wireError = 1;
				// 通信エラー
				break;
			}
			inCount ++;
			// A cancel request or more than 900 waiting frames abandons the request.
			if( comuBreak || inCount > 900 ) {
				UnityEngine.Debug.Log("テスト切断受領");
				wireError = 2;
				break;
			}
			yield return null;
		}
		// The abort path disposes the request, reports CORET_ERROR in the right slot and returns
		// without parsing anything.
		if( wireError >= 2 ) {
			if( wwwForm != null){
				wwwForm = null;
			}
			if( www != null ) {
				// Dispose is wrapped so that a throwing Dispose still lets the abort path reach
				// its result write.
				try {
					www.Dispose();
					www = null;
				} catch(Exception) {
					www = null;
				}
			}
            if( urlno == 18 ){
                comuResult2 = CORET_ERROR;
            }else{
                comuResult = CORET_ERROR;
            }
			comuBusy = false;
			yield break;
		}
		// ====================================================== 通信結果
        string errorCode = www.error;
		// comuBusy is cleared before parsing, but the rest of the method runs in this same frame
		// without yielding, so a poller never sees false before the result is written.
		comuBusy = false;
        if( errorCode != null ) {
            UnityEngine.Debug.Log(www.error);
            if( urlno == 18 ){
                comuResult2 = CORET_ERROR;
            }else{
                comuResult = CORET_ERROR;
            }
		} else {
			// ParseKorotan always writes comuResult, so for index 18 the old value is saved, the
			// parse result is copied to comuResult2, and the old value is restored. For example, a
			// reply starting with "maintenance" leaves comuResult2 = CORET_SV_MENTE and comuResult
			// unchanged.
			if( urlno == 18 ){
				int temp = comuResult;
				comuResult = CORET_GOOD;
				ParseKorotan( www.text, www.bytes );
                comuResult2 = comuResult;
				comuResult = temp;
			}else if( urlno == 12 ){
				comuResult = CORET_RES_GOOD;
				banaTex = www.texture;
			}else{
				// CORET_GOOD is a preset that ParseKorotan overwrites when a keyword reply or a
				// bad save is found.
				comuResult = CORET_GOOD;
				ParseKorotan( www.text, www.bytes );
			}
		}
		if( wwwForm != null){
			wwwForm = null;
		}
		if( www != null) {
			www.Dispose();
			www = null;
		}
	}

	/// <summary>
	/// サーバーからの受信パケットの解析
	/// </summary>
	/// <param name="text">str.</param>
	/// <param name="bytes">Bytes.</param>
	private void ParseKorotan(string text, byte[] bytes){
		// Text keywords are checked before any binary decoding. The maintenance check is a prefix
		// match. For example, "maintenance" followed by one separator and a time stores the text
		// from character 12 onward; the bare keyword stores null.
		if (text.IndexOf(RESULT_MAINTENANCE) == 0) {
			comuResult = CORET_SV_MENTE;
			if (text.Length == RESULT_MAINTENANCE.Length) {
				// 終了予定時刻は無い
				menteTime = null;
			} else {
				menteTime = text.Substring(RESULT_MAINTENANCE.Length + 1);	// XXXX/XX/XX XX:XX:XX 終了予定
			}
			return;
		}
		// Each of these keywords must match the whole reply. A match sets a specific CORET_* code
		// and skips decoding.
		if (text.CompareTo(RESULT_ERROR) == 0) {
			comuResult = CORET_SV_ERROR;
			return;
		}
		if (text.CompareTo("none") == 0) {
			comuResult = CORET_NO_TARGET;
			return;
		}
		if (text.CompareTo("ng") == 0) {
			comuResult = CORET_NG_WORD;
			return;
		}
		if (text.CompareTo("limit") == 0) {
			comuResult = CORET_SAVE_LIMIT;
			return;
		}
		if (text.CompareTo("error01") == 0) {
			comuResult = CORET_ERROR1;
			return;
		}
		if (text.CompareTo("error02") == 0) {
			comuResult = CORET_ERROR2;
			return;
		}
		if (text.CompareTo("error03") == 0) {
			comuResult = CORET_ERROR3;
			return;
		}
		if (text.CompareTo("error04") == 0) {
			comuResult = CORET_ERROR4;
			return;
		}
		if (text.CompareTo("ban01") == 0) {
			comuResult = CORET_BAN_USER;
			return;
		}
		// For indices 45 and 46, "ok" is not a keyword. The reply falls through to decoding, where
		// 45 reads a token and 46 reads nothing.
		if (text.CompareTo("ok") == 0 && urlno != 45 && urlno != 46) {
			comuResult = CORET_OK_WORD;
			return; 
		}
		// Single cursor for the whole reply. Each case must read fields in exactly the server's
		// order, because every reader advances cx.
		int cx = 0;
		switch (urlno) {
			case 0:
            case 42:    // 登録
                // The reply is the new user id as a four-byte integer, followed by the invite id
                // string.
                userID = convertInt32( bytes, ref(cx) );
                inviteID = convertString( bytes, ref(cx) );
                break;
            case 39: // フレンドID取得
				// Skips a leading four-byte field. int.Parse throws FormatException if the friend
				// id string is not numeric.
				cx = cx + 4;
                recordData[REC_FID] = int.Parse( convertString( bytes, ref(cx) ) );
				break;
            case 40: // 引継ぎコード取得
				cx = cx + 4;
                con_rescode = convertString( bytes, ref(cx) );
                break;
            case 10:     // ユーザー情報修正送信
				convertInt32( bytes, ref(cx) );
                break;
            case 1:	// 受け取ったアイテムの内容
				comuString[1] = convertString( bytes, ref(cx) );
                break;
            case 2:     // 送ったスコアに対してのランキング
                // Reads ranks and scores for slots 0 and 2. A score of 0 forces the rank to 0; for
                // example, rank 15 with score 0 becomes rank 0.
                rankJuniP[0] = convertInt32( bytes, ref(cx) );
                rankScoreP[0] = convertInt32( bytes, ref(cx) );
                rankJuniP[2] = convertInt32( bytes, ref(cx) );
                rankScoreP[2] = convertInt32( bytes, ref(cx) );
                if( rankScoreP[0] == 0 ){
                    rankJuniP[0] = 0;
                }
                if( rankScoreP[2] == 0 ){
                    rankJuniP[2] = 0;
                }
                break;
            case 6:     // ランキング情報取得
            case 33:    // ランキング情報取得
                // The wire order fills slots 1, 3, 0, 2. Slots 1 and 3 are taken as the player's
                // entry when bit 0 of CUB[16] is clear (daily); slots 0 and 2 are used when it is
                // set (weekly).
                rankJuniP[1] = convertInt32( bytes, ref(cx) );
                rankScoreP[1] = convertInt32( bytes, ref(cx) );
                rankJuniP[3] = convertInt32( bytes, ref(cx) );
                rankScoreP[3] = convertInt32( bytes, ref(cx) );
                rankJuniP[0] = convertInt32( bytes, ref(cx) );
                rankScoreP[0] = convertInt32( bytes, ref(cx) );
                rankJuniP[2] = convertInt32( bytes, ref(cx) );
                rankScoreP[2] = convertInt32( bytes, ref(cx) );
                if( rankScoreP[0] == 0 ){
                    rankJuniP[0] = 0;
                }
                if( rankScoreP[1] == 0 ){
                    rankJuniP[1] = 0;
                }
                if( rankScoreP[2] == 0 ){
                    rankJuniP[2] = 0;
                }
                if( rankScoreP[3] == 0 ){
                    rankJuniP[3] = 0;
                }
                if( ( CUB[16] & 1 ) == 0 ){
                    rankJuni_MY = rankJuniP[1];
                    rankScore_MY = rankScoreP[1]; 
                    rankJuniBF_MY = rankJuniP[3];
                }else{
                    rankJuni_MY = rankJuniP[0];
                    rankScore_MY = rankScoreP[0];
                    rankJuniBF_MY = rankJuniP[2];
                }
                // The row count is one byte, so at most 255 rows. Each row is an id, a name, a
                // skipped byte, rank, score, previous rank and a skipped integer. The friend list
                // then follows on the same cursor.
                rankVolm = convertByte( bytes, ref(cx) );
                rankID = new int[rankVolm];
                rankJuni = new int[rankVolm];
                rankJuniBF = new int[rankVolm];
                rankScore = new int[rankVolm];
                rankName = new string[rankVolm];
                for( int dx = 0;dx < rankVolm;dx++){
                    rankID[dx] = convertInt32( bytes, ref(cx) );
                    rankName[dx] = convertString( bytes, ref(cx) );
                    convertByte( bytes, ref(cx) );
                    rankJuni[dx] = convertInt32( bytes, ref(cx) );
                    rankScore[dx] = convertInt32( bytes, ref(cx) );
                    rankJuniBF[dx] = convertInt32( bytes, ref(cx) );
                    convertInt32( bytes, ref(cx) );
                }
                getFriend( bytes, ref cx );
                break;
            case 7:     // フレンドレシピ情報取得
				// A reply made of the single byte 0x30 (ASCII '0') means no friends were returned.
				if (bytes.Length == 1 && bytes[0] == 0x30) {
					netFriend = 0;
				} else {
					netFriend = convertByte( bytes, ref(cx) ); // 取得できたフレンドの数
					Debug.Log("フレンド数 " + netFriend);
					for( int dx = 0;dx < netFriend;dx ++) {
						convertInt32( bytes, ref(cx) ); // フレンドのuserID
						tmpstr = convertString( bytes, ref(cx) );
						Debug.Log("フレンド " + (dx+1) + "名前:" + tmpstr);
						// Each friend name is stored in four blocks spaced 10 apart, while the
						// matching minaResult blocks are spaced 11 apart. Results start at 0 and
						// are filled only by matching recipes.
						minaName[dx] = tmpstr;	// フレンド名
						minaName[10+dx] = tmpstr;	// フレンド名（こぴー
						minaName[20+dx] = tmpstr;	// フレンド名（こぴー
						minaName[30+dx] = tmpstr;	// フレンド名（こぴー
						minaResult[dx] = 0;
						minaResult[11+dx] = 0;
						minaResult[22+dx] = 0;
						minaResult[33+dx] = 0;
						int ex, fx;
						int gx = convertByte( bytes, ref(cx) );	// 持ってるレシピの数
						Debug.Log("RECIPE:" + gx);
						for( fx = 0;fx < gx;fx ++){
							ex = convertByte( bytes, ref(cx) );
							int mx = convertInt32( bytes, ref(cx) );
							Debug.Log((fx+1)  + ":" + ex + "/" + mx);
							// Each (recipe id, count) pair is matched against the three ids sent
							// in sndBuffer[1..3], and unmatched ids go to block 3. minaOther is
							// only added to here, never reset.
							if( sndBuffer[1] == ex ){
								minaResult[dx] = mx;
								minaOther[0] += mx;
							}else if( sndBuffer[2] == ex ){
								minaResult[11+dx] = mx;
								minaOther[1] += mx;
							}else if( sndBuffer[3] == ex ){
								minaResult[22+dx] = mx;
								minaOther[2] += mx;
							}else{
								minaResult[33+dx] = mx;
								minaOther[3] += mx;
							}
						}
					}
				}
                break;
            case 8:     // ユーザー情報取得
                // Reads a name, a skipped byte and an entry count, then (recipe id, status) pairs
                // written into the shared zukanData table. Status 0 or 1 gives level 0, 2 gives
                // 30, and 3 or more gives 40 plus 127 integers. For example, status 2 stores 30.
                rankingName = convertString( bytes, ref(cx) );
                convertByte( bytes, ref(cx) );
        		int ax, bx;
        		int xx = convertByte(bytes, ref(cx));
        		while (xx-- > 0) {
        			ax = convertByte(bytes, ref(cx));
					bx = convertByte(bytes, ref(cx));
        			if (bx < 3) {
        				zukanData[ax][0] = bx < 2 ? 0 : 30;
        			} else {
        				zukanData[ax][0] = 40;
					    bx = 1;
					    for(;bx < 128;bx ++){
						    zukanData[ax][bx] = convertInt32( bytes, ref(cx) );
						}
						// Copies the ZUKAD_LEVEL entry to index 3, so another user's level shows
						// at [3].
						zukanData[ax][3] = zukanData[ax][ZUKAD_LEVEL];	// 他の人の図鑑はレベルを [3] で見せる
					}
        		}
        		break;
            case 11:	// マスターデータ取得
                parseCorotanMaster( bytes );
				break;
            case 15: // ギフト受信
				getPresent( bytes, ref cx);
				break;
            case 17: // フレンド受取
                getFriend( bytes, ref cx );
               break;
            case 18: // サーバー時刻受
                svtimeS = convertString( bytes, ref(cx) );
                break;
            case 20: // 購入受け付け
                rcvTID = convertInt32( bytes, ref(cx) );
                break;
            case 24: // セーブデータ取得
            case 43: // セーブデータ取得
				// Skips a four-byte field and reads rcvUVol. The rest of the buffer is wrapped
				// without copying and handed to OscHelper.loadStream; a false result is reported
				// as CORET_DATA_BAD.
				cx += 4;
                rcvUVol = convertInt32( bytes, ref(cx) );
				MemoryStream getMemory = new MemoryStream(bytes, cx, bytes.Length - cx);
				BinaryReader getBinary = new BinaryReader(getMemory);
				if( !OscHelper.loadStream(getBinary)) {
					comuResult = CORET_DATA_BAD;
				}
				getBinary.Close();
				break;
            case 26: // お知らせ受取
                getKomes( bytes, ref cx );
                break;
            case 29: // データ売上送信＆起動データ、既読データ取得
            case 47: // バージョン取得
                // getVersion is zeroed first, so entries the reply does not send read as 0. The
                // reply gives (index byte, value) pairs, and index 28 also sets goldMax through
                // encoInt.
                fillArray(getVersion, 0);
				byte vx = convertByte( bytes, ref(cx) );
				int ix;
				for (ix = 0;ix < vx;ix ++) {
					byte jx = convertByte( bytes, ref(cx) );
					getVersion[jx] = convertInt32( bytes, ref(cx) );
					if (jx == 28) {
						goldMax = encoInt(getVersion[jx]);
					}
				}
				// Index 47 stops after the version table. Index 29 continues with server time,
				// news, messages, gifts and the held gold, in that order. getOsirase relies on
				// getVersion having been filled just above.
				if (urlno == 47) {
					break;
				}
                svtimeN = convertString( bytes, ref(cx) );      // サーバー時刻
				getOsirase( bytes, ref(cx) );					// お知らせ受取
                getKomes( bytes, ref(cx) );
				getPresent( bytes, ref(cx) );
				recordData[REC_KGOLD] = encoInt(convertInt32( bytes, ref(cx) ));
				break;
            case 30: // 戦い相手データ取得
                // The opponent's data goes into zukanData row 210, one past the 0–209 range that
                // the recipe upload scans. Element 1 is a byte, and elements 2 to 127 are 126
                // integers.
                rcvBuffer[0] = convertInt32( bytes, ref(cx) ); // 親APIID
				comuString[0] = convertString( bytes, ref(cx) );
                rcvBuffer[1] = convertByte( bytes, ref(cx) ); // 親住人
                zukanData[210][1] = convertByte( bytes, ref(cx) );
				int kkx;
				for( kkx = 0;kkx < 126;kkx ++){
					zukanData[210][kkx + 2] = convertInt32( bytes, ref(cx) );
				}
				break;
            case 34:	// 
            case 35:	// 
				// Reads a name, a gender byte and an entry count, then (id, status) pairs. Only
				// entries with status 3 or more carry a 508-byte body, which is 127 four-byte
				// values. abatComBuf gets 12 slots per kept entry.
				cvsVName = convertString( bytes, ref(cx) );
			    abatComGend = convertByte( bytes, ref(cx) ); // 性別
        		int cvsHasAbate;
        		int cvsAbate;
        		int cvsAbateVolm = convertByte(bytes, ref(cx));
				abatComBuf = new int[cvsAbateVolm * 12];
				abatComVolm = 0;
        		while (cvsAbateVolm-- > 0) {
        			cvsAbate = convertByte(bytes, ref(cx));
					cvsHasAbate = convertByte(bytes, ref(cx)); 
					if (cvsHasAbate < 3) {
						continue;
					}
					// 結愛実装前にスキップ
					if ((battleMode & 8192) == 0 && cvsAbate == 24 && zukanData[24][0] < 40){	/* 結愛依存 */
						cx += 508;
						continue;
					}
					abatComBuf[abatComVolm * 12] = cvsAbate;
					cx += 4;
					abatComBuf[abatComVolm * 12 + 2] = convertInt32( bytes, ref(cx) ); // HP
					// HP is the first value plus the second value times 100, and exactly 200 is
					// clamped to 100. For example, 100 and 1 give 200, which becomes 100.
					abatComBuf[abatComVolm * 12 + 2] += convertInt32( bytes, ref(cx) ) * 100; // 翌HP
					if (abatComBuf[abatComVolm * 12 + 2] == 200) {
						abatComBuf[abatComVolm * 12 + 2] = 100;
					}
					// The skips and reads add up to the 508-byte body: 3 values, skip 28, ATK,
					// skip 4, SPE, skip 3, AGL, skip 8, then 7 values, skip 71, for 127 values in
					// all.
					cx += 112;
					abatComBuf[abatComVolm * 12 + 1] = convertInt32( bytes, ref(cx) ); // ATK
					cx += 16;
					abatComBuf[abatComVolm * 12 + 3] = convertInt32( bytes, ref(cx) ); // SPE
					cx += 12;
					abatComBuf[abatComVolm * 12 + 4] = convertInt32( bytes, ref(cx) ); // AGL
					cx += 32;
					abatComBuf[abatComVolm * 12 + 11] = convertInt32( bytes, ref(cx) );
					abatComBuf[abatComVolm * 12 + 5] = convertInt32( bytes, ref(cx) ); // ﾏﾘｵﾈｯﾄ
					abatComBuf[abatComVolm * 12 + 6] = convertInt32( bytes, ref(cx) ); // ﾊﾞﾝｸｼｮｯﾄ
					abatComBuf[abatComVolm * 12 + 7] = convertInt32( bytes, ref(cx) ); // ﾐｶ゙ﾂﾝﾚﾌｨ
					abatComBuf[abatComVolm * 12 + 8] = convertInt32( bytes, ref(cx) ); // ﾐｶ゙ﾊﾟﾝﾁ
					abatComBuf[abatComVolm * 12 + 9] = convertInt32( bytes, ref(cx) ); // ｾﾙﾃﾞｨｰﾛｯﾄ
					abatComBuf[abatComVolm * 12 + 10] = convertInt32( bytes, ref(cx) ); // ｼﾑﾄﾞﾗｰ
					cx += 284;
					abatComVolm ++;
        		}
				break;
			case 37:
				// Subtypes 1 and 2 return the thread id in cvsTID, which later subtypes send as
				// roomid. Subtypes 3 and 4 read 16 values, and an empty reply zeroes cvsData.
				// Other subtypes ignore the reply.
				switch (cvsSubFix) {
					case 1:
					case 2:
		        		rcvBuffer[0] = convertByte( bytes, ref(cx) ); // 結果
		        		cvsTID = convertInt32( bytes, ref(cx) ); // スレッドID
		        		rcvBuffer[1] = convertInt32( bytes, ref(cx) ); // スレットメッセージ数
		        		rcvBuffer[2] = convertInt32( bytes, ref(cx) ); // メールメッセージ数
						cvsCWait = convertByte( bytes, ref(cx) );
						break;
					case 3:
					case 4:
						if (bytes == null || bytes.Length == 0) {
							fillArray(cvsData, 0);
						} else {
							for (int pex = 0; pex < 16; pex ++) {
		        				cvsData[pex] = convertInt32( bytes, ref(cx) );
							}
						}
						break;
				}
				break;
              case 44: // ユーザー名名修正送信
				convertInt32( bytes, ref(cx) );
				break;
			case 45:
				// The token is kept for the index 46 request.
				con_token = convertString( bytes, ref cx);
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// Reads one byte and advances the cursor. Reading past the end throws
	/// IndexOutOfRangeException.
	/// </summary>
	private byte convertByte(byte[] data, ref int cursor) {
		return data[cursor++];
	}

	/// <summary>
	/// Reads two bytes in the machine's byte order through BitConverter and advances by 2.
	/// </summary>
	private ushort convertUInt16(byte[] data, ref int cursor) {
		ushort result = BitConverter.ToUInt16(data, cursor);
		cursor += sizeof(ushort);

		return result;
	}

	/// <summary>
	/// Reads four bytes in the machine's byte order and advances by 4.
	/// </summary>
	private int convertInt32(byte[] data, ref int cursor) {
		int result = BitConverter.ToInt32(data, cursor);
		cursor += sizeof(int);

		return result;
	}

	/// <summary>
	/// A string is a two-byte length followed by that many UTF-8 bytes. On a little-endian machine,
	/// 03 00 61 62 63 gives "abc" and moves the cursor 5 bytes. A length of 0 gives an empty
	/// string, and 65535 bytes is the largest possible.
	/// </summary>
	private string convertString(byte[] data, ref int cursor) {
		ushort length = convertUInt16(data, ref cursor);
		byte[] bytes = new byte[length];
		System.Array.Copy(data, cursor, bytes, 0, length);
		string result = System.Text.Encoding.UTF8.GetString(bytes);

		cursor += length;
		return result;
	}

	/// <summary>
	/// フレンド受取
	/// </summary>
	/// <param name="bytes">Bytes.</param>
	/// <param name="cursor">Cursor.</param>
	private void getFriend( byte[] bytes, ref int cursor){
		// The count is one byte. Each friend is an id, a skipped name and a skipped byte, and the
		// count of offers received follows the list.
		netFriend = convertByte( bytes, ref(cursor) );
		int hx;
		for( hx = 0;hx < netFriend;hx ++){
			friendID[hx] = convertInt32( bytes, ref(cursor) );
			convertString( bytes, ref(cursor) );
			convertByte( bytes, ref(cursor) );
		}
		ukeFriend = convertInt32( bytes, ref(cursor) );     // オファーボタン用受けた数
	}

	/// <summary>
	/// お知らせ取得
	/// </summary>
	/// <param name="bytes">Bytes.</param>
	/// <param name="cursor">Cursor.</param>
	private void getOsirase( byte[] bytes, ref int cursor){
		// The count is unsigned, so the check only catches zero. Zero clears every news array,
		// including the read marks.
		osiraseVolm = convertUInt16( bytes, ref(cursor) );
		if( osiraseVolm <= 0 ){
			osiraseTitle = null;
			osirase = null;
			osiraseTime = null;
			osiraseStart = null;
			osiraseEnd = null;
			osiraseRead = null;
			return;
		}
		osiraseTitle = new string[osiraseVolm];
		osirase = new string[osiraseVolm];
		osiraseTime = new int[osiraseVolm];
		osiraseStart = new int[osiraseVolm];
		osiraseEnd = new int[osiraseVolm];
		// Read marks are rebuilt only when version slot 13 has changed, no marks exist yet, or the
		// count differs. Otherwise marks survive a refresh.
		if( getVersion[13] != holdVersion[13] || osiraseRead == null || osiraseVolm != osiraseRead.Length ){
			holdVersion[13] = getVersion[13];
			osiraseRead = new int[osiraseVolm];
		}
		int cx;
		for( cx = 0;cx < osiraseVolm;cx ++){
			// Each entry is a skipped 16-bit field, a time in convTime mode 2, a title, a body,
			// and start and end times in mode 0.
			convertUInt16( bytes, ref(cursor) );
			osiraseTime[cx] = GameSub.convTime( convertString( bytes, ref(cursor) ), 2 );
			osiraseTitle[cx] = convertString( bytes, ref(cursor) );
			osirase[cx] = convertString( bytes, ref(cursor) );
			osiraseStart[cx] = GameSub.convTime( convertString( bytes, ref(cursor) ), 0 ) ;
			osiraseEnd[cx] = GameSub.convTime( convertString( bytes, ref(cursor) ), 0 ) ;
		}
	}
	/// <summary>
	/// おしらせ受取
	/// </summary>
	private void getKomes( byte[] bytes, ref int cursor){
		// Unlike getOsirase, komesRead is always recreated as zeroed. Marks must therefore be sent
		// by sendKidoku (requests 29 and 31) before the next fetch replaces them.
		komesVolm = convertUInt16( bytes, ref(cursor) );
		if( komesVolm <= 0 ){
			komesTitle = null;
			komes = null;
			komesTime = null;
			komesID = null;
			komesRead = null;
			return;
		}
		komesTitle = new string[komesVolm];
		komes = new string[komesVolm];
		komesTime = new int[komesVolm];
		komesID = new int[komesVolm];
		komesRead = new int[komesVolm];
		int cx;
		for( cx = 0;cx < komesVolm;cx ++){
			komesID[cx] = convertInt32( bytes, ref(cursor) );
			komesTime[cx] = GameSub.convTime( convertString( bytes, ref(cursor) ), 2 );
			komesTitle[cx] = convertString( bytes, ref(cursor) );
			komes[cx] = convertString( bytes, ref(cursor) );
		}
	}
	/// <summary>
	/// お知らせ、宅配既読状態を送信
	/// </summary>
	/// <param name="wwwForm">Www form.</param>
	private void sendKidoku( WWWForm wwwForm ){
		// Lists the komesID values of messages with a positive read mark. For example, ids 4, 7, 9
		// with marks 1, 0, 2 give "4,9". With none marked, no newsid field is added.
		if( komesVolm > 0 ){
			string sendString = null;
			int cx;
			for( cx = 0;cx < komesVolm;cx ++){
				if( komesRead[cx] > 0 ){
					if( sendString == null ){
						sendString = string.Empty + komesID[cx];
					}else{
						sendString += "," + komesID[cx];
					}
				}
			}
			if( sendString != null ){
				wwwForm.AddField("newsid",sendString);
			}
		}
	}

	/// <summary>
	/// 宅配便受取
	/// </summary>
	/// <param name="bytes">Bytes.</param>
	/// <param name="cursor">Cursor.</param>
	private void getPresent( byte[] bytes, ref int cursor){
		// rpreEnd starts zeroed, so no gift counts as accepted until caller code marks it.
		rpreVolm = convertUInt16( bytes, ref(cursor) );
		if( rpreVolm <= 0 ){
			rpreEnd = null;
			rpreID = null;
			rpreAite = null;
			rpreType = null;
			rpreItem = null;
			rpreStack = null;
			rpreTime = null;
			return;
		}
		rpreEnd = new int[rpreVolm];
		rpreID = new int[rpreVolm];
		rpreAite = new int[rpreVolm];
		rpreType = new int[rpreVolm];
		rpreItem = new int[rpreVolm];
		rpreStack = new int[rpreVolm];
		rpreTime = new int[rpreVolm];
		int cx;
		for( cx = 0;cx < rpreVolm;cx ++){
			// Each entry is an id, a sender id, a skipped string, a type byte, a skipped integer,
			// a skipped byte, an item, a stack count and a time in convTime mode 1.
			rpreID[cx] = convertInt32( bytes, ref(cursor) );
			rpreAite[cx] = convertInt32( bytes, ref(cursor) );
			convertString( bytes, ref(cursor) );
			rpreType[cx] = convertByte( bytes, ref(cursor) );
			convertInt32( bytes, ref(cursor) );
			convertByte( bytes, ref(cursor) );
			rpreItem[cx] = convertInt32( bytes, ref(cursor) );
			rpreStack[cx] = convertInt32( bytes, ref(cursor) );
			rpreTime[cx] = GameSub.convTime( convertString( bytes, ref(cursor) ), 1 );
		}
	}
	/// <summary>
	/// 宅配便受け取り完了情報送信
	/// </summary>
	/// <param name="wwwForm">Www form.</param>
	private void sendRcvPresent( WWWForm wwwForm ){
		// Lists the rpreID values whose rpreEnd is positive, as a comma list in the giftid field.
		// Nothing is added when none are marked.
		if( rpreVolm > 0 ){
			string sendString = null;
			int cx;
			for( cx = 0;cx < rpreVolm;cx ++){
				if( rpreEnd[cx] > 0 ){
					if( sendString == null ){
						sendString = string.Empty + rpreID[cx];
					}else{
						sendString += "," + rpreID[cx];
					}
				}
			}
			if( sendString != null ){
				wwwForm.AddField("giftid",sendString);
			}
		}
	}

	/// <summary>
	/// BASE64エンコード
	/// </summary>
	/// <returns>The base6 4.</returns>
	/// <param name="input">Input.</param>
	public static string encode_base64( string input ){   
        // Encodes the text as UTF-8 before base64.
        byte[] bytesToEncode = Encoding.UTF8.GetBytes (input);
        return Convert.ToBase64String (bytesToEncode);
    } 
    /// <summary>
	/// BASE64エンコード　バイト指定
	/// </summary>
	/// <returns>The base64.</returns>
	/// <param name="input">Input.</param>
	public static string encode_base64(byte[] input){   
        return Convert.ToBase64String (input);
    } 
	/// <summary>
	///  BASE64デコード
	/// </summary>
	/// <returns>The base64.</returns>
	/// <param name="input">Input.</param>
	public static string decode_base64(string input){   
        // Convert.FromBase64String throws FormatException on malformed input, and the bytes are
        // read back as UTF-8.
        byte[] decodedBytes = Convert.FromBase64String (input);
        return Encoding.UTF8.GetString (decodedBytes);
    }
	/// <summary>
	/// BASE64デコード　バイト指定
	/// </summary>
	/// <returns>The base64 tobyte.</returns>
	/// <param name="input">Input.</param>
	public static byte[] decode_base64_tobyte(string input){   
        byte[] decodedBytes = Convert.FromBase64String (input);
        return decodedBytes;
    }
	/// <summary>
	/// MD5ハッシを取得する
	/// </summary>
	/// <returns>The md5.</returns>
	/// <param name="input">文字列はUTF8、引数はString</param>
	public static string hash_md5( string input ) {
        // BitConverter writes each byte as two uppercase hex digits separated by hyphens.
        // Lowercasing and removing the hyphens gives 32 characters; for example, bytes 9E 10 give
        // "9e10".
        byte[] convertBytes = Encoding.UTF8.GetBytes( input );
        MD5CryptoServiceProvider cryptoProvider = new MD5CryptoServiceProvider();
        byte[] hashBytes = cryptoProvider.ComputeHash(convertBytes);

        string hash = BitConverter.ToString(hashBytes).ToLower().Replace("-", string.Empty);

        return hash;
    }
	/// <summary>
	/// 暗号化後BASE64変換
	/// </summary>
	/// <returns>The rijndael.</returns>
	/// <param name="input">Input.</param>
	/// <param name="password">Password.</param>
	public static string encrypt_rijndael( string input, string password){
        // Rijndael with 256-bit key and blocks, CBC, PKCS7 padding (Bouncy Castle's RijndaelEngine).
        int keySize = 0x100;
        // Both sizes are 256 bits, or 32 bytes. The MD5 hex string is 32 ASCII bytes and the IV
        // text is 32 characters, so padding leaves both unchanged.
        int blockSize = 0x100;

        string hash = hash_md5(password);
        string iv = "11111111111111111111111111111111";

        byte[] key = System.Text.Encoding.UTF8.GetBytes(hash);
        byte[] ivBuffer = System.Text.Encoding.UTF8.GetBytes(iv);
        key = padding(key, keySize/8);
        ivBuffer = padding(ivBuffer, blockSize/8);
        var rijndaelProvider = new Org.BouncyCastle.Crypto.Paddings.PaddedBufferedBlockCipher(
            new Org.BouncyCastle.Crypto.Modes.CbcBlockCipher(new Org.BouncyCastle.Crypto.Engines.RijndaelEngine(blockSize)), new Org.BouncyCastle.Crypto.Paddings.Pkcs7Padding());
        rijndaelProvider.Init(true, new Org.BouncyCastle.Crypto.Parameters.ParametersWithIV(new Org.BouncyCastle.Crypto.Parameters.KeyParameter(key), ivBuffer));
        byte[] inputBuffer = System.Text.Encoding.UTF8.GetBytes(input);

        // DoFinal applies PKCS7 padding, so the output is a whole number of 32-byte blocks. It is
        // then base64-encoded and passed through Uri.EscapeUriString.
        byte[] resultBytes = rijndaelProvider.DoFinal(inputBuffer);

        string resultString = encode_base64(resultBytes);
        resultString = System.Uri.EscapeUriString(resultString);

        return resultString;
	}

	/// <summary>
	/// バイト配列規定値％残りの場合を指定して０の部分を指定するように加工
	/// </summary>
	/// <returns>The padding.</returns>
	/// <param name="data">Data.</param>
	/// <param name="size">バイトサイズ</param>
	public static byte[] padding(byte[] data, int size){
		// Copies or cuts to exactly size bytes. For example, 5 bytes padded to 8 become those 5
		// plus three zeros, and 40 bytes cut to 32 keep the first 32.
		byte[] resultBytes = new byte[size];
        for (int i = 0; i < size; i ++) {
            if( i < data.Length){
                resultBytes[i] = data[i];
            }else{
                resultBytes[i] = 0;
            }
        }
        return resultBytes;
	}
    
    /// <summary>
	/// マスターデータ受け取り分解
	/// </summary>
	/// <param name="bytes">Bytes.</param>
	private void parseCorotanMaster(byte[] bytes){
		// The reply is a series of sections, each a kind byte and a 16-bit record count followed
		// by records, read until the cursor reaches the end. A kind not listed here consumes only
		// its 3-byte header.
		int cx = 0;
		int ax;
		int bx;
		int mastDataKind;
		ushort mastDataVolm;
		while (cx < bytes.Length) {
            mastDataKind = convertByte( bytes, ref(cx) );
			mastDataVolm = convertUInt16( bytes, ref(cx) );
			switch( mastDataKind ){
				case 0x04:						// 雑貨データ
					svguzaiVolm = mastDataVolm;
					svguzai_ID = new int[mastDataVolm];
					svguzai_Name = new string[mastDataVolm];
					svguzai_Buy = new int[mastDataVolm];
					svguzai_Yen = new int[mastDataVolm];
					svguzai_Sel = new int[mastDataVolm];
					svguzai_Pow = new int[mastDataVolm];
					for( bx = 0;bx < mastDataVolm;bx ++){
						// Each record is an id, a name, Pow, Buy, Yen and Sel. Pow comes before
						// Buy on the wire.
						svguzai_ID[bx] = convertInt32( bytes, ref(cx) );
						svguzai_Name[bx] = convertString( bytes, ref(cx) );
						svguzai_Pow[bx] = convertInt32( bytes, ref(cx) );
						svguzai_Buy[bx] = convertInt32( bytes, ref(cx) );
						svguzai_Yen[bx] = convertInt32( bytes, ref(cx) );
						svguzai_Sel[bx] = convertInt32( bytes, ref(cx) );
					}
		            break;
				case 0x05:						// 家具データ
					svkaguVolm = mastDataVolm;
					svkagu_ID = new int[mastDataVolm];
					svkagu_Name = new string[mastDataVolm];
					svkagu_Buy = new int[mastDataVolm];
					svkagu_Yen = new int[mastDataVolm];
					svkagu_Sel = new int[mastDataVolm];
					svkagu_P1G = new int[mastDataVolm * 3];
					svkagu_P1 = new int[mastDataVolm * 3];
					svkagu_P2G = new int[mastDataVolm * 3];
					svkagu_P2 = new int[mastDataVolm * 3];
					svkagu_Idx = new int[mastDataVolm];
					svkagu_Map = new int[mastDataVolm][];
					for( bx = 0;bx < mastDataVolm;bx ++){
						// svkagu_Idx starts as the identity order. The three P1 pairs and three P2
						// pairs of each record go to slots bx*3 to bx*3+2; for example, bx 2 uses
						// 6, 7 and 8.
						svkagu_Idx[bx] = bx;
						svkagu_ID[bx] = convertInt32( bytes, ref(cx) );
						svkagu_Name[bx] = convertString( bytes, ref(cx) );
						svkagu_Buy[bx] = convertInt32( bytes, ref(cx) );
						svkagu_Yen[bx] = convertInt32( bytes, ref(cx) );
						svkagu_Sel[bx] = convertInt32( bytes, ref(cx) );
						for( ax = 0;ax < 3;ax ++){
							svkagu_P1G[bx * 3 + ax] = convertByte( bytes, ref(cx) );
							svkagu_P1[bx * 3 + ax] = convertUInt16( bytes, ref(cx) );
						}
						for( ax = 0;ax < 3;ax ++){
							svkagu_P2G[bx * 3 + ax] = convertByte( bytes, ref(cx) );
							svkagu_P2[bx * 3 + ax] = convertUInt16( bytes, ref(cx) );
						}
						svkagu_Map[bx] = new int[7];
						for( ax = 0;ax < 7;ax ++){
							svkagu_Map[bx][ax] = convertInt32( bytes, ref(cx) );
						}
					}
		            break;
				case 0x06:						// その他
					// Every record has the same fields whatever its id: an id, an integer, a byte,
					// an integer and two strings. Id 1 fills gaprice[0] and kakeraGacha, id 2
					// fills recipeGoal, and id 3 fills gaprice[2], takaraLimit, takaraPar and a
					// period. Other fields are skipped.
					for( bx = 0;bx < mastDataVolm;bx ++){
						int dx = convertInt32( bytes, ref(cx) );
						if( dx == 1 || dx == 3){
							gaprice[ dx == 1 ? 0 : 2] = convertInt32( bytes, ref(cx) );
						}else{
							cx += 4;
						}
						if( dx == 1 ){
							kakeraGacha = convertByte( bytes, ref(cx) ) == 0 ? false : true;
						}else if( dx == 3){
							takaraLimit = convertByte( bytes, ref(cx) );
						}else{
							cx ++;
						}
						if( dx == 2 ){
							recipeGoal = convertInt32( bytes, ref(cx) );
						} else if( dx == 3) {
							takaraPar = convertInt32( bytes, ref(cx) );
						}else{
							cx += 4;
						}
						if( dx == 3){
							string tempStr = convertString( bytes, ref(cx) );
							// A first string of one character or fewer means there is no period.
							// The second string is still consumed, and both times become -1.
							if( tempStr.Length > 1 ) {
								svyoga_st = GameSub.convTime( tempStr, 0 );
								svyoga_en = GameSub.convTime( convertString( bytes, ref(cx) ), 0 );
							}else{
								convertString( bytes, ref(cx) );
								svyoga_st = -1;
								svyoga_en = -1;
							}
						}else{
							convertString( bytes, ref(cx) );
							convertString( bytes, ref(cx) );
						}
					}
					break;
				case 0x07:						// 雑貨ガチャデータ
					gact_ID = new int[mastDataVolm];
					gact_Min = new int[mastDataVolm];
					gact_Max = new int[mastDataVolm];
					gact_Rate = new int[mastDataVolm];
					gact_RTo = new int[mastDataVolm];
					// Two counts split the records into three groups. Type 1 fills from index 0,
					// type 2 from nGachaVolm, and any other type from nGachaVolm + sGachaVolm.
					nGachaVolm = convertUInt16( bytes, ref(cx) );
					sGachaVolm = convertUInt16( bytes, ref(cx) );
					int noffs = 0;
					int soffs = nGachaVolm;
					int kx = nGachaVolm + sGachaVolm;
					nGachaRate = 0;
					sGachaRate = 0;
					yGachaRate = 0;
					yGachaVolm = mastDataVolm - nGachaVolm - sGachaVolm;
					for( bx = 0;bx < mastDataVolm;bx ++){
						ax = convertInt32( bytes, ref(cx) );
						switch( ax ){
							case 1:
								cx += 2;
								gact_ID[noffs] = convertInt32( bytes, ref(cx) );
								cx ++;
								gact_Min[noffs] = convertUInt16( bytes, ref(cx) );
								gact_Max[noffs] = convertUInt16( bytes, ref(cx) );
								gact_Rate[noffs] = convertInt32( bytes, ref(cx) );
								// gact_RTo holds the running rate total before each entry. Rates
								// 50, 30, 20 give 0, 50, 80 and a group total of 100.
								gact_RTo[noffs] = nGachaRate;
								nGachaRate += gact_Rate[noffs++];
								break;
							case 2:
								cx += 2;
								gact_ID[soffs] = convertInt32( bytes, ref(cx) );
								cx ++;
								gact_Min[soffs] = convertUInt16( bytes, ref(cx) );
								gact_Max[soffs] = convertUInt16( bytes, ref(cx) );
								gact_Rate[soffs] = convertInt32( bytes, ref(cx) );
								gact_RTo[soffs] = sGachaRate;
								sGachaRate += gact_Rate[soffs++];
								break;
							default:
								cx += 2;
								gact_ID[kx] = convertInt32( bytes, ref(cx) );
								cx ++;
								gact_Min[kx] = convertUInt16( bytes, ref(cx) );
								gact_Max[kx] = convertUInt16( bytes, ref(cx) );
								gact_Rate[kx] = convertInt32( bytes, ref(cx) );
								gact_RTo[kx] = yGachaRate;
								yGachaRate += gact_Rate[kx++];
								break;
						}
					}
					// 一番安いガチャポジションを調べる
					mGachaPos = nGachaVolm;
					bx = nGachaVolm - 1;
					for( ;bx >= 0;bx --){
						if( gact_ID[bx] >= ITEM_OSEWA && gact_ID[bx] <= ITEM_KANSEI ){
							mGachaPos = bx;
						}else{
							break;
						}
					}
		            break;
				case 0x0c: // 戦いメッセージ
					int[] boss = new int[10];
					for( bx = 0;bx < mastDataVolm;bx ++){
						// The button number is 1-based on the wire. The same boss array is reused
						// for every record, and the two strings are read in argument order, left
						// to right.
						int boutNo = convertByte( bytes, ref(cx) ) - 1; // 勝負ボタン番号
						for( ax = 0;ax < 10;ax ++){
							boss[ax] = convertUInt16( bytes, ref(cx) );
						}
						Character.setGenMis(boutNo, boss, convertString( bytes, ref(cx) ), convertString( bytes, ref(cx) ) );
					}
					break;
				case 0x12: // 群衆ガチャ
					// Skips four bytes before the records. endFlg is read to advance the cursor
					// but is not passed on, and genNo is converted to 0-based.
					cx += 4;
					for( bx = 0;bx < mastDataVolm;bx ++){
						int genNo = convertInt32( bytes, ref(cx) );
						int endFlg = convertUInt16( bytes, ref(cx) );
						GameMain.setGenGac(genNo - 1, convertInt32( bytes, ref(cx) ), convertUInt16( bytes, ref(cx) ), convertUInt16( bytes, ref(cx) ), convertString( bytes, ref(cx) ), convertString( bytes, ref(cx) ) );
					}
					break;
				case 0x08:						// 道具データ
					svitemVolm = mastDataVolm;
					svitem_ID = new int[mastDataVolm];
					svitem_Name = new string[mastDataVolm];
					svitem_Buy = new int[mastDataVolm];
					svitem_Yen = new int[mastDataVolm * 3];
					svitem_Sel = new int[mastDataVolm * 3];
					// The shop lists are rebuilt from scratch. Only records whose flag byte is 1
					// add a gold value and code; others skip four bytes and a string.
					shlist_ID.Clear();
					shlist_Gold.Clear();
					shlist_Code.Clear();
					for( bx = 0;bx < mastDataVolm;bx ++){
						svitem_ID[bx] = convertInt32( bytes, ref(cx) );
						svitem_Name[bx] = convertString( bytes, ref(cx) );
						svitem_Buy[bx] = convertInt32( bytes, ref(cx) );
						svitem_Yen[bx] = convertInt32( bytes, ref(cx) );
						svitem_Sel[bx] = convertInt32( bytes, ref(cx) );
						byte realList = bytes[cx++];
						ax = realList;
						if( realList == 1 ){
							shlist_ID.Add(svitem_ID[bx]);
							shlist_Gold.Add(convertInt32( bytes, ref(cx) ));
							shlist_Code.Add(convertString( bytes, ref(cx) ) );
						}else {
							cx += 4;
							convertString( bytes, ref(cx) );
						}
					}
					break;
				case 0x0a:						// 課金道具データ
					// The two counts must match the records' type bytes. A type 1 record goes to
					// the normal shop and any other type to the special shop.
					svnshopVolm = convertUInt16( bytes, ref(cx) );
					svsshopVolm = convertUInt16( bytes, ref(cx) );
					svnshop_ID = new int[svnshopVolm];
					svnshop_Dis = new int[svnshopVolm];
					svsshop_ID = new int[svsshopVolm];
					svsshop_Dis = new int[svsshopVolm];
					int nx = 0;
					int sx = 0;
					for( bx = 0;bx < mastDataVolm;bx ++){
						cx += 4;
						if (convertByte( bytes, ref(cx) ) == 1) {
							cx += 2;
							svnshop_ID[nx] = convertInt32( bytes, ref(cx) );
							svnshop_Dis[nx++] = convertByte( bytes, ref(cx) );
						} else {
							cx += 2;
							svsshop_ID[sx] = convertInt32( bytes, ref(cx) );
							svsshop_Dis[sx++] = convertByte( bytes, ref(cx) );
						}
					}
					break;
				case 0x13:						// ガチャ群衆&課金道具データ
					svgenShopVolm = mastDataVolm;
					svgenNSVolm = convertUInt16( bytes, ref(cx) );
					svgenSSVolm = convertUInt16( bytes, ref(cx) );
					svgenSH_Type = new int[svgenShopVolm];
					svgenSH_ID = new int[svgenShopVolm];
					svgenSH_Dis = new int[svgenShopVolm];
					svgenSH_Rest = new int[svgenShopVolm];
					svgenSH_ST = new int[svgenShopVolm];
					svgenSH_EN = new int[svgenShopVolm];
					svgenSH_Idx = new int[svgenShopVolm];
					for( bx = 0;bx < mastDataVolm;bx ++){
						cx += 4;
						// The type byte is stored 0-based. Start and end strings are converted
						// with convTime mode 0.
						svgenSH_Type[bx] = convertByte( bytes, ref(cx) ) - 1;
						cx += 2;
						svgenSH_ID[bx] = convertInt32( bytes, ref(cx) );
						svgenSH_Dis[bx] = convertByte( bytes, ref(cx) );
						svgenSH_Rest[bx] = convertUInt16( bytes, ref(cx) );
						svgenSH_ST[bx] = GameSub.convTime( convertString( bytes, ref(cx) ), 0 );
						svgenSH_EN[bx] = GameSub.convTime( convertString( bytes, ref(cx) ), 0 );
					}
					break;
			}
		}
	}
    /// <summary>
    /// 外部データをダウンロードする為の要求を発行
    /// </summary>
    /// <param name="name">URLからの相対パス</param>
    /// <param name="ar">保存先</param>
	public void goDownLoad(string name, int ar){
		// Sets the flags before starting the coroutine, so dowBusy can be polled at once. The
		// coroutine is started by name as a string.
		downName = name;
		downArea = ar;
        dowBusy = 1;
		dowResult = 0;
		StartCoroutine ("DownRes");
	}
	private IEnumerator DownRes() {
		// The URL is resurl, a slash and the relative name. More than 900 waiting frames gives up
		// with dowResult 0.
		dowurl = resurl + "/" + downName;
		dowww = new WWW(dowurl);
		int tout = 0;
		while (!dowww.isDone) {
			tout ++;
			if (tout > 900) {
				if( dowww != null ) {
					dowww.Dispose();
					dowww = null;
				}
                dowResult = 0;
                dowBusy = 0;
				yield break;
			}
			yield return null;
		}
		if( dowww != null ) {
			string errorCode = dowww.error;
			if (errorCode != null) {
                dowResult = 0;
                dowBusy = 0;
			} else if( dowww.bytes == null || dowww.bytes.Length == 0) {
				dowResult = 0;
	            dowBusy = 0;
			} else {
                // The result is set to 1 before writing and replaced by a negative code if the
                // write throws. FileMode.Create overwrites any existing file at dataPath/name.
                dowResult = 1;
   				try{
   	                using(FileStream stream = new FileStream(dataPath + @"/" + downName, FileMode.Create, FileAccess.Write)){
   				    BinaryWriter binaryWriter = new BinaryWriter(stream);
   				    binaryWriter.Write(dowww.bytes);
   				    binaryWriter.Flush();
   				    binaryWriter.Close();
   				    }
   				} catch ( IOException ) {
   					dowResult = -1;
   				} catch (NullReferenceException) {
   					dowResult = -2;
   				} catch (ArgumentException) {
   					dowResult = -3;
   				}
                dowBusy = 0;
			}
		} else {
			dowResult = 0;
			dowBusy = 0;
		}
		// Runs after every path that did not time out, so the request is disposed once.
		if( dowww != null ) {
			dowww.Dispose();
			dowww = null;
		}
	}
}
