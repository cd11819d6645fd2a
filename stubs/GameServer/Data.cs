// Stand-in for the game's server: what it keeps, as state.json in its data folder. The operator's part (settings,
// master, ngWords, news, messages, gifts, maintenance, passwords of old accounts) may be edited while it is stopped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

class User {
	public int id, gender, purchases, paidGold, lastGold;
	public string appId, name, inviteId, friendId, transCode, password;
	public bool banned;
	public byte[] save, recipes;
	public List<int> friends = new List<int>(), readMessages = new List<int>();
	public List<DateTime> restores = new List<DateTime>();
}

class Score { public int user, type, score; public DateTime time; }

/// <summary>A notice to every player (osirase).</summary>
class News { public int id; public string title, body; public DateTime time, start, end; }

/// <summary>A message to one player, or to all when to is 0 (komes); read marks are kept per user.</summary>
class Message { public int id, to; public string title, body; public DateTime time; }

class Gift { public int id, to, from, type, trigger, item, count; public DateTime time; }

class Purchase { public int id, user, item, count; public string state, order; public DateTime time; }

class Room { public int id, winner, count; public string pass; public DateTime time; public List<int> users = new List<int>(); public Dictionary<int, byte[]> data = new Dictionary<int, byte[]>(); }

class GoldLog { public int user, trans, has; public string log; public DateTime time; }

class State {
	/// <summary>getVersion entries the operator sets: 2 the app version required, 16/17 gacha banner counts, 22 review
	/// prompt, 25 gold under which part-time work is offered, 36 movie ads on, 52 above 178 opens the gold shop.</summary>
	public SortedDictionary<int, int> settings = new SortedDictionary<int, int> { [2] = 178, [16] = 1, [17] = 1, [25] = 500, [36] = 1, [52] = 179 };
	/// <summary>Master data by category (4, 5, 6, 7, 8, 10, 12, 18, 19): rows of values in the order get_master sends.</summary>
	public SortedDictionary<int, List<List<JsonElement>>> master = new SortedDictionary<int, List<List<JsonElement>>>();
	public List<string> ngWords = new List<string> { "運営", "管理者", "admin" };
	/// <summary>While on, every request answers "maintenance", with maintenanceEnd when set; it ends by itself then.</summary>
	public bool maintenance;
	public DateTime? maintenanceEnd;
	public List<User> users = new List<User>();
	public List<Score> scores = new List<Score>();
	public List<News> news = new List<News>();
	public List<Message> messages = new List<Message>();
	public List<Gift> gifts = new List<Gift>();
	public List<Purchase> purchases = new List<Purchase>();
	public List<Room> rooms = new List<Room>();
	public List<GoldLog> goldLogs = new List<GoldLog>();

	internal string folder;
	internal static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	public static State Load(string folder) {
		Directory.CreateDirectory(Path.Combine(folder, "assets"));
		string file = Path.Combine(folder, "state.json");
		// A new server starts with the master data it ships (master.json: the shops' and the gacha's rows).
		State st = File.Exists(file) ? JsonSerializer.Deserialize<State>(File.ReadAllText(file), json)
			: new State { master = JsonSerializer.Deserialize<SortedDictionary<int, List<List<JsonElement>>>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "master.json"))) };
		st.folder = folder;
		st.Save();
		// the file it serves as it is: cover.txt ("start time,fairy" lines, -1 an owned fairy)
		string cover = Path.Combine(folder, "assets", "cover.txt");
		if (!File.Exists(cover)) File.WriteAllText(cover, "2000/01/01 00:00,-1\n");
		return st;
	}

	public void Save() {
		string file = Path.Combine(folder, "state.json");
		File.WriteAllText(file + ".new", JsonSerializer.Serialize(this, json));
		File.Move(file + ".new", file, true);
	}

	public static int Next<T>(List<T> list, Func<T, int> id) { return list.Count == 0 ? 1 : list.Max(id) + 1; }
}
