// Stand-in for the game's server: the answer to each page of comuco.url_list that the game requests, computed from
// the form that comuco.Connecting posts and from what the server keeps, in the formats comuco.ParseKorotan reads.
// Times are the host's local clock as "yyyy/MM/dd HH:mm:ss".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

class Api {
	const string CodeChars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
	/// <summary>The value types of a row of each master category, in the order comuco.parseCorotanMaster reads them.</summary>
	static readonly Dictionary<int, string> rowTypes = new Dictionary<int, string> {
		[4] = "isiiii", [5] = "isiiibhbhbhbhbhbhiiiiiii", [6] = "iibiss", [7] = "ihibhhi", [8] = "isiiibis",
		[10] = "ibhib", [12] = "bhhhhhhhhhhss", [18] = "ihihhss", [19] = "ibhibhss" };

	readonly State st;
	Dictionary<string, byte[]> form;
	User me;
	DateTime now;

	public Api(State st) { this.st = st; }

	/// <summary>The answer to the page, or null for a page the server does not have.</summary>
	public byte[] Answer(string page, Dictionary<string, byte[]> form) {
		this.form = form;
		now = DateTime.Now;
		if (st.maintenance && st.maintenanceEnd < now) st.maintenance = false;
		if (st.maintenance) return T(st.maintenanceEnd == null ? "maintenance" : "maintenance " + Tm(st.maintenanceEnd.Value));
		me = UserById(Num("userid"));
		switch (page) {
			case "get_ranking_self.php": return Need() ?? RankSelf();
			case "exec_userrecipe.php": return Need() ?? UserRecipe();
			case "get_ranking.php": return Need() ?? Ranking();
			case "get_userinfo.php": return UserData();
			case "exec_usermodify_nickname.php": return Need() ?? Rename();
			case "get_master.php": return Master();
			case "get_gacha_banner.php": return Banner();
			case "get_time.php": return new Packet().S(Tm(now));
			case "exec_purchase_confirm.php": return Need() ?? Confirm();
			case "exec_purchase_complete.php": return Need() ?? Complete();
			case "exec_purchase_cancel.php": return Need() ?? Cancel();
			case "exec_save_userdata.php": return Need() ?? SaveData();
			case "get_save_userdata.php": return RestoreByName();
			case "get_save_userdata_bytranscode.php": return Restore(st.users.Find(u => u.transCode != null && u.transCode == Str("code")));
			case "exec_send_score.php": return Need() ?? SendScore();
			case "get_boot.php": return me != null && me.banned ? T("ban01") : Boot();
			case "exec_battle.php": return Need() ?? Battle();
			case "exec_send_goldlog.php": return Need() ?? GoldLog();
			case "get_friendid.php": return Need() ?? new Packet().I(me.id).S(me.friendId ??= Unique(8, "123456789", u => u.friendId));
			case "get_transcode.php": return Need() ?? new Packet().I(me.id).S(me.transCode ??= Unique(12, CodeChars, u => u.transCode));
			case "exec_userinfo_regist.php": return Regist();
			case "get_version.php": return Versions(new Packet());
		}
		return null;
	}

	static byte[] T(string s) { return Encoding.UTF8.GetBytes(s); }
	static string Tm(DateTime t) { return t.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture); }
	string Str(string k) { return form.TryGetValue(k, out byte[] v) ? Encoding.UTF8.GetString(v) : null; }
	int Num(string k) { return int.TryParse(Str(k), out int n) ? n : 0; }
	List<int> Ids(string k) { return (Str(k) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => int.TryParse(s, out int n) ? n : -1).ToList(); }
	User UserById(int id) { return st.users.Find(u => u.id == id); }
	bool Ng(string s) { return string.IsNullOrEmpty(s) || st.ngWords.Exists(w => s.Contains(w, StringComparison.OrdinalIgnoreCase)); }

	/// <summary>"error" when the userid is no user's, "ban01" when the user is banned; null to go on.</summary>
	byte[] Need() { return me == null ? T("error") : me.banned ? T("ban01") : null; }

	string Unique(int length, string chars, Func<User, string> field) {
		string c;
		do c = new string(Enumerable.Range(0, length).Select(i => chars[Random.Shared.Next(chars.Length)]).ToArray());
		while (st.users.Exists(u => field(u) == c));
		return c;
	}

	// ---- users

	byte[] Regist() {
		if (Ng(Str("username"))) return T("ng");
		var u = new User { id = State.Next(st.users, x => x.id), appId = Str("userappid"), name = Str("username"), gender = Num("gender"), inviteId = Unique(8, CodeChars, x => x.inviteId) };
		st.users.Add(u);
		return new Packet().I(u.id).S(u.inviteId);
	}

	byte[] Rename() {
		if (Ng(Str("username"))) return T("ng");
		me.name = Str("username");
		return new Packet().I(me.id);
	}

	byte[] SaveData() {
		byte[] d = form.GetValueOrDefault("data");
		if (d == null || d.Length == 0) return T("error");
		me.save = d;
		Gold(Num("gold"));
		return T("ok");
	}

	/// <summary>Purchased gold is spent first: a drop in the gold the game reports takes it down.</summary>
	void Gold(int total) {
		if (total < me.lastGold) me.paidGold = Math.Max(0, me.paidGold - (me.lastGold - total));
		me.paidGold = Math.Min(me.paidGold, total);
		me.lastGold = total;
	}

	byte[] RestoreByName() {
		string name = Str("username");
		List<User> named = st.users.FindAll(u => u.name == name);
		if (named.Count == 0) return T("error01");
		return Restore(named.Find(u => u.password != null && Md5(name + u.password) == Str("hash")));
	}

	static string Md5(string s) { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant(); }

	/// <summary>The user's save, three times a day at most; the device asking then belongs to that user.</summary>
	byte[] Restore(User u) {
		if (u == null) return T("error03");
		if (u.banned) return T("ban01");
		if (u.save == null) return T("error01");
		u.restores.RemoveAll(t => t.Date != now.Date);
		if (u.restores.Count >= 3) return T("limit");
		u.restores.Add(now);
		u.appId = Str("userappid");
		return new Packet().I(u.id).I(u.purchases).Raw(u.save);
	}

	// ---- friends

	/// <summary>The user's friends, then how many users have the user as friend without being one.</summary>
	Packet Friends(Packet p) {
		List<User> fs = me.friends.Select(UserById).Where(u => u != null).ToList();
		p.B(fs.Count);
		foreach (User u in fs) p.I(u.id).S(u.name).B(u.gender);
		return p.I(st.users.Count(u => u.friends.Contains(me.id) && !me.friends.Contains(u.id)));
	}

	/// <summary>(recipe, status, offset of its 127 numbers) of each entry the game posted to exec_userrecipe.</summary>
	static List<(int id, int status, int at)> Recipes(byte[] d) {
		var l = new List<(int, int, int)>();
		for (int i = 0; d != null && i + 1 < d.Length; i += d[i + 1] >= 3 ? 510 : 2) l.Add((d[i], d[i + 1], i + 2));
		return l;
	}

	byte[] UserRecipe() {
		byte[] d = form.GetValueOrDefault("recipedata") ?? new byte[0];
		if (Recipes(d).Sum(r => r.status >= 3 ? 510 : 2) != d.Length) return T("error");
		me.recipes = d;
		return T("ok");
	}

	byte[] UserData() {
		User u = UserById(Num("userid"));
		return u == null ? T("error01") : new Packet().S(u.name).B(u.gender).B(Recipes(u.recipes).Count).Raw(u.recipes ?? new byte[0]);
	}

	// ---- scores

	byte[] SendScore() {
		st.scores.RemoveAll(s => s.time < now.Date.AddDays(-14));
		st.scores.Add(new Score { user = me.id, type = Num("type"), score = Num("score"), time = now });
		Gold(Num("gold"));
		return T("ok");
	}

	/// <summary>The best score of each user of the group (everyone when null) in the days from that day.</summary>
	Dictionary<int, int> Board(int type, DateTime from, int days, HashSet<int> group) {
		return st.scores.Where(s => s.type == type && s.time >= from && s.time < from.AddDays(days) && (group == null || group.Contains(s.user)))
			.GroupBy(s => s.user).ToDictionary(g => g.Key, g => g.Max(s => s.score));
	}

	static int Rank(Dictionary<int, int> board, int user) { return board.TryGetValue(user, out int v) ? 1 + board.Values.Count(x => x > v) : 0; }

	Packet Mine(Packet p, Dictionary<int, int> board) { return p.I(Rank(board, me.id)).I(board.GetValueOrDefault(me.id)); }

	DateTime Monday { get { return now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7)); } }

	byte[] RankSelf() {
		int type = Num("scoretype");
		return Mine(Mine(new Packet(), Board(type, now.Date, 1, null)), Board(type, now.Date.AddDays(-1), 1, null));
	}

	/// <summary>The user's rank today, yesterday, this week and last week; the top 100 of the asked period; friends.</summary>
	byte[] Ranking() {
		int type = Num("scoretype");
		HashSet<int> group = Num("viewtype") == 2 ? new HashSet<int>(me.friends) { me.id } : null;
		var day = Board(type, now.Date, 1, group);
		var lastDay = Board(type, now.Date.AddDays(-1), 1, group);
		var week = Board(type, Monday, 7, group);
		var lastWeek = Board(type, Monday.AddDays(-7), 7, group);
		Packet p = Mine(Mine(Mine(Mine(new Packet(), day), lastDay), week), lastWeek);
		bool weekly = Num("ranktype") == 2;
		var board = weekly ? week : day;
		List<User> top = board.OrderByDescending(kv => kv.Value).Select(kv => UserById(kv.Key)).Where(u => u != null).Take(100).ToList();
		p.B(top.Count);
		foreach (User u in top) {
			p.I(u.id).S(u.name).B(u.gender).I(Rank(board, u.id)).I(board[u.id]).I(Rank(weekly ? lastWeek : lastDay, u.id)).I(st.users.Count(x => x.friends.Contains(u.id)));
		}
		return Friends(p);
	}

	// ---- news, messages, gifts

	List<News> Current() { return st.news.FindAll(n => n.end >= now); }

	Packet Notices(Packet p) {
		List<News> ns = Current();
		p.H(ns.Count);
		foreach (News n in ns) p.H(n.id).S(Tm(n.time)).S(n.title).S(n.body).S(Tm(n.start)).S(Tm(n.end));
		return p;
	}

	Packet Messages(Packet p) {
		List<Message> ms = st.messages.FindAll(m => me != null && (m.to == 0 || m.to == me.id) && m.time <= now && !me.readMessages.Contains(m.id));
		p.H(ms.Count);
		foreach (Message m in ms) p.I(m.id).S(Tm(m.time)).S(m.title).S(m.body);
		return p;
	}

	byte[] ReadNews() {
		me.readMessages.AddRange(Ids("newsid").Except(me.readMessages).ToList());
		return T("ok");
	}

	Packet Gifts(Packet p) {
		List<Gift> gs = st.gifts.FindAll(g => me != null && g.to == me.id);
		p.H(gs.Count);
		foreach (Gift g in gs) p.I(g.id).I(g.from).S(UserById(g.from)?.name ?? "").B(g.type).I(g.trigger).B(0).I(g.item).I(g.count).S(Tm(g.time));
		return p;
	}

	// ---- boot data and versions

	/// <summary>getVersion: the operator's settings, a version of each master category and of the notices.</summary>
	Packet Versions(Packet p) {
		var v = new SortedDictionary<int, int>(st.settings);
		foreach (var kv in st.master) if (kv.Value.Count > 0) v[kv.Key] = Hash(kv.Value);
		if (Current().Count > 0) v[13] = Hash(Current());
		p.B(v.Count);
		foreach (var kv in v) p.B(kv.Key).I(kv.Value);
		return p;
	}

	static int Hash(object o) {
		int h = 17;
		foreach (char c in JsonSerializer.Serialize(o, State.json)) h = h * 31 + c;
		return h & 0x7fffffff | 1;
	}

	byte[] Boot() {
		if (me != null) ReadNews();
		return Gifts(Messages(Notices(Versions(new Packet()).S(Tm(now))))).I(me == null ? 0 : me.paidGold);
	}

	/// <summary>The asked categories ("6,7,18"): kind, row count, the counts some kinds begin with, then the rows.</summary>
	byte[] Master() {
		Packet p = new Packet();
		foreach (int k in Ids("category").Where(rowTypes.ContainsKey)) {
			List<List<JsonElement>> rows = st.master.GetValueOrDefault(k) ?? new List<List<JsonElement>>();
			p.B(k).H(rows.Count);
			int at = k == 7 ? 0 : 1;
			if (k == 7 || k == 19) p.H(rows.Count(r => r[at].ToString() == "1")).H(rows.Count(r => r[at].ToString() == "2"));
			if (k == 10) p.H(rows.Count(r => r[1].ToString() == "1")).H(rows.Count(r => r[1].ToString() != "1"));
			if (k == 18) p.I(0);
			foreach (List<JsonElement> r in rows) {
				for (int i = 0; i < r.Count && i < rowTypes[k].Length; i++) {
					p.Put(rowTypes[k][i], r[i]);
				}
			}
		}
		return p;
	}

	byte[] Banner() {
		string file = Path.Combine(st.folder, "banners", Num("bannerid") + ".png");
		return File.Exists(file) ? File.ReadAllBytes(file) : null;
	}

	// ---- purchases and gold

	/// <summary>The row of master category 8 that sells the item for money: id, name, ..., 1, gold, product code.</summary>
	List<JsonElement> Item(int id) {
		return st.master.GetValueOrDefault(8)?.Find(r => r.Count > 7 && r[0].ToString() == id.ToString() && r[5].ToString() == "1");
	}

	byte[] Confirm() {
		var pu = new Purchase { id = State.Next(st.purchases, x => x.id), user = me.id, item = Num("itemid"), count = Num("count"), state = "open", time = now };
		st.purchases.Add(pu);
		return new Packet().I(pu.id);
	}

	byte[] Complete() {
		Purchase pu = st.purchases.Find(x => x.id == Num("id") && x.user == me.id && x.item == Num("itemid") && x.state == "open");
		if (pu == null || !Paid(pu)) return T("ng");
		pu.state = "done";
		me.purchases++;
		List<JsonElement> item = Item(pu.item);
		if (item != null) me.paidGold += int.Parse(item[6].ToString()) * pu.count;
		return T("ok");
	}

	/// <summary>A paid receipt of the billing plug-in for the item's product, not used before.</summary>
	bool Paid(Purchase pu) {
		try {
			JsonElement r = JsonDocument.Parse(Str("receipt") ?? "").RootElement;
			string order = r.GetProperty("orderId").GetString(), product = r.GetProperty("productId").GetString();
			List<JsonElement> item = Item(pu.item);
			if (r.TryGetProperty("purchaseState", out JsonElement ps) && ps.GetInt32() != 0) return false;
			if (st.purchases.Exists(x => x.order == order) || item != null && item[7].ToString() != product) return false;
			pu.order = order;
			return true;
		} catch (Exception) {
			return false;
		}
	}

	byte[] Cancel() {
		Purchase pu = st.purchases.Find(x => x.id == Num("id") && x.user == me.id && x.state == "open");
		if (pu == null) return T("error01");
		pu.state = "cancel";
		return T("ok");
	}

	byte[] GoldLog() {
		int trans = Num("trans_id");
		if (!st.goldLogs.Exists(g => g.user == me.id && g.trans == trans)) {
			st.goldLogs.Add(new GoldLog { user = me.id, trans = trans, has = Num("has_gold"), log = Str("log_gold"), time = now });
		}
		return T("ok");
	}

	// ---- versus battle rooms, met by a pass word

	/// <summary>status 0 leaves the user's rooms; 1 enters the pass word's room; 2 asks after it; 10 writes and reads
	/// the 16 numbers the players pass; 11 reports the winner; 20 closes the room.</summary>
	byte[] Battle() {
		int status = Num("status");
		st.rooms.RemoveAll(r => r.time < now.AddHours(-1) || r.users.Count < 2 && r.time < now.AddMinutes(-10));
		Room room = st.rooms.Find(r => r.id == Num("roomid") && r.users.Contains(me.id));
		switch (status) {
			case 0:
				st.rooms.RemoveAll(r => r.users.Contains(me.id));
				return T("ok");
			case 1:
				string pass = Str("friend_id");
				room = st.rooms.Find(r => r.pass == pass);
				if (room == null) st.rooms.Add(room = new Room { id = State.Next(st.rooms, r => r.id), pass = pass, time = now, users = { me.id } });
				else if (!room.users.Contains(me.id)) {
					if (room.users.Count >= 2) return T("ng");
					room.users.Add(me.id);
				}
				break;
			case 2:
				if (room == null) return T("error01");
				break;
			case 10:
				if (room == null || room.users.Count < 2) return T("error01");
				if (Num("write") == 1) room.data[me.id] = form.GetValueOrDefault("data") ?? new byte[0];
				return Num("read") == 1 ? room.data.GetValueOrDefault(room.users.Find(u => u != me.id)) ?? new byte[0] : T("ok");
			case 11:
				if (room == null) return T("error01");
				room.winner = Num("win_userid");
				room.count = Num("count");
				return T("ok");
			default:
				if (room != null) st.rooms.Remove(room);
				return T("ok");
		}
		bool met = room.users.Count == 2;
		return new Packet().B(met ? 10 : 1).I(room.id).I(room.users[0]).I(met ? room.users[1] : 0).B(2);
	}
}
