// Stand-in for the game's server: a binary answer in the layout comuco's convertByte/convertUInt16/convertInt32/
// convertString read (little-endian; a string is its UTF-8 length as 16 bits, then the bytes).
using System.IO;
using System.Text;
using System.Text.Json;

class Packet {
	readonly MemoryStream m = new MemoryStream();
	readonly BinaryWriter w;

	public Packet() { w = new BinaryWriter(m); }

	public Packet B(int v) { w.Write((byte)v); return this; }
	public Packet H(int v) { w.Write((ushort)v); return this; }
	public Packet I(int v) { w.Write(v); return this; }
	public Packet Raw(byte[] b) { w.Write(b); return this; }

	public Packet S(string s) {
		byte[] b = Encoding.UTF8.GetBytes(s ?? "");
		w.Write((ushort)b.Length);
		w.Write(b);
		return this;
	}

	/// <summary>A value of a master row as its type letter says: b byte, h 16 bits, i 32 bits, s string.</summary>
	public Packet Put(char type, JsonElement v) {
		if (type == 's') return S(v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString());
		int n = v.ValueKind == JsonValueKind.Number ? v.GetInt32() : int.Parse(v.GetString());
		return type == 'b' ? B(n) : type == 'h' ? H(n) : I(n);
	}

	public static implicit operator byte[](Packet p) {
		p.w.Flush();
		return p.m.ToArray();
	}
}
