/*
 * Checks that the mesh components turn their data into a Unity mesh. Flatdraw builds one sprite
 * quad from its size and a pixel rectangle of its texture. Mojida, Number, Varwin and freemesh
 * instead take work arrays the caller fills, build the mesh from them in reactionData and then
 * drop those arrays, so every rebuild needs freshly filled arrays. FillQuads supplies the same
 * two-quad layout to all four.
 */
using UnityEngine;
using Xunit;

public class MeshTests : EngineTest {

	/// <summary>
	/// Compares x and y to three decimal places and ignores z.
	/// </summary>
	static void AssertVertex(Vector3 v, float x, float y) {
		Assert.Equal(x, v.x, 3);
		Assert.Equal(y, v.y, 3);
	}

	[Fact]
	public void FlatdrawBuildsItsSpriteQuadFromSizeAndPixelRect() {
		var go = new GameObject("sprite");
		MeshFilter mf = go.AddComponent<MeshFilter>();
		Flatdraw fd = go.AddComponent<Flatdraw>();
		Assert.NotNull(mf.mesh);

		fd.size = new Vector2(100f, 50f);
		fd.texSize = new Vector2(256f, 256f);
		fd.texCoord = new Rect(64f, 0f, 64f, 64f);
		// The quad hangs from the object's origin, with width along +x and height along -y. The
		// pixel rect 64..128 across a 256 texture gives u 0.25 to 0.5, and rows 0..64 counted from
		// the top give v 1 down to 0.75.
		fd.reactionData(false);

		Vector3[] v = mf.mesh.vertices;
		AssertVertex(v[0], 0f, -50f);
		AssertVertex(v[1], 0f, 0f);
		AssertVertex(v[2], 100f, -50f);
		AssertVertex(v[3], 100f, 0f);
		Vector2[] uv = mf.mesh.uv;
		Assert.Equal(0.25f, uv[0].x, 3);
		Assert.Equal(0.75f, uv[0].y, 3);
		Assert.Equal(0.5f, uv[3].x, 3);
		Assert.Equal(1f, uv[3].y, 3);
		Assert.Equal(new[] { 0, 1, 2, 2, 1, 3 }, mf.mesh.triangles);

		// Centring moves every corner by half the size: (0, -50) becomes (-50, -25) and (100, 0)
		// becomes (50, 25).
		fd.UpdateCenter(true);
		v = mf.mesh.vertices;
		AssertVertex(v[0], -50f, -25f);
		AssertVertex(v[3], 50f, 25f);
	}

	[Fact]
	public void FlatdrawColourShowsOnlyAfterAgainMesh() {
		var go = new GameObject("sprite");
		MeshFilter mf = go.AddComponent<MeshFilter>();
		Flatdraw fd = go.AddComponent<Flatdraw>();
		fd.vertexColor = Color.black;
		fd.reactionData(false);
		// reactionData alone does not carry vertexColor into the mesh, so the red channel is still
		// 1.
		Assert.Equal(1f, mf.mesh.colors[0].r);
		fd.againMesh();
		Assert.Equal(0f, mf.mesh.colors[2].r);
	}

	/// <summary>Fills two quads the way exgraph fills them: 4 vertices and 6 indices each.</summary>
	static void FillQuads(Vector3[] v, Vector2[] uv, Color[] c, int[] t) {
		// Quad q starts at x = q * 32 and is 32 wide, and its indices are offset by q * 4. So the
		// last index is 4 + 3 = 7, and vertex 7 sits at (64, 0).
		for (int q = 0; q < 2; q++) {
			float x = q * 32f;
			v[q * 4] = new Vector3(x, -32f, 0f);
			v[q * 4 + 1] = new Vector3(x, 0f, 0f);
			v[q * 4 + 2] = new Vector3(x + 32f, -32f, 0f);
			v[q * 4 + 3] = new Vector3(x + 32f, 0f, 0f);
			for (int k = 0; k < 4; k++) { uv[q * 4 + k] = new Vector2(k / 4f, 0f); c[q * 4 + k] = Color.white; }
			int[] tri = { 0, 1, 2, 2, 1, 3 };
			for (int k = 0; k < 6; k++) t[q * 6 + k] = q * 4 + tri[k];
		}
	}

	[Fact]
	public void TextNumberAndWindowQuadsBecomeOneMeshAndTheWorkArraysAreReleased() {
		var go = new GameObject("text");
		go.AddComponent<MeshFilter>();
		Mojida moj = go.AddComponent<Mojida>();
		moj.initComp();
		moj.createArray(2);
		// createArray takes a quad count, so 2 gives 8 vertices and 12 indices.
		Assert.Equal(8, moj.workVertices.Length);
		Assert.Equal(12, moj.workTriangles.Length);
		FillQuads(moj.workVertices, moj.workUVs, moj.workColors, moj.workTriangles);
		moj.reactionData(0);
		Mesh m = go.GetComponent<MeshFilter>().mesh;
		Assert.Equal(8, m.vertices.Length);
		Assert.Equal(7, m.triangles[11]);
		AssertVertex(m.vertices[7], 64f, 0f);
		Assert.Equal(1, moj.inMode);
		Assert.Null(moj.workVertices);
		// The build released the arrays, so they must be created and filled again before the next
		// one.
		moj.createArray(2);
		FillQuads(moj.workVertices, moj.workUVs, moj.workColors, moj.workTriangles);
		moj.reactionData(0);
		Assert.True(m == null);	// each build destroys the mesh it replaces

		var ngo = new GameObject("number");
		ngo.AddComponent<MeshFilter>();
		Number num = ngo.AddComponent<Number>();
		num.initComp();
		num.createArray(2);
		// For Number, createArray also keeps the count in ketaVolm.
		Assert.Equal(2, num.ketaVolm);
		FillQuads(num.workVertices, num.workUVs, num.workColors, num.workTriangles);
		num.reactionData(0);
		Mesh digits = ngo.GetComponent<MeshFilter>().mesh;
		Assert.Equal(12, digits.triangles.Length);
		Assert.Null(num.workTriangles);
		num.createArray(2);
		FillQuads(num.workVertices, num.workUVs, num.workColors, num.workTriangles);
		num.reactionData(0);
		Assert.True(digits == null);

		var wgo = new GameObject("window");
		wgo.AddComponent<MeshFilter>();
		Varwin win = wgo.AddComponent<Varwin>();
		win.initComp();
		// Varwin gets its work arrays assigned directly rather than through createArray.
		win.workVertices = new Vector3[8];
		win.workUVs = new Vector2[8];
		win.workColors = new Color[8];
		win.workTriangles = new int[12];
		FillQuads(win.workVertices, win.workUVs, win.workColors, win.workTriangles);
		win.reactionData(0);
		Mesh first = wgo.GetComponent<MeshFilter>().mesh;
		Assert.Equal(8, first.uv.Length);
		Assert.Null(win.workColors);
		win.workVertices = new Vector3[8];
		win.workUVs = new Vector2[8];
		win.workColors = new Color[8];
		win.workTriangles = new int[12];
		// This second build uses arrays left all zero, which still replaces the first mesh and
		// destroys it.
		win.reactionData(0);
		Assert.True(first == null);
	}

	[Fact]
	public void FreemeshUpdatesInPlaceUnlessBit16AsksForANewMesh() {
		var go = new GameObject("free");
		MeshFilter mf = go.AddComponent<MeshFilter>();
		freemesh fm = go.AddComponent<freemesh>();
		fm.initComp();

		// Allocates fresh arrays on each call, since every reactionData releases the ones it used;
		// workUVs2 feeds the mesh's second UV set.
		void Fill() {
			fm.workVertices = new Vector3[8];
			fm.workUVs = new Vector2[8];
			fm.workUVs2 = new Vector2[8];
			fm.workColors = new Color[8];
			fm.workTriangles = new int[12];
			FillQuads(fm.workVertices, fm.workUVs, fm.workColors, fm.workTriangles);
		}

		Fill();
		fm.reactionData(0);
		Mesh first = mf.mesh;
		Assert.Equal(8, first.uv2.Length);

		Fill();
		fm.workVertices[7] = new Vector3(99f, 0f, 0f);
		// Flag 8 rewrites the existing mesh in place, so the moved vertex shows in the same Mesh
		// object.
		fm.reactionData(8);
		Assert.Same(first, mf.mesh);
		AssertVertex(mf.mesh.vertices[7], 99f, 0f);
		Assert.Null(fm.workUVs2);

		fm.workVertices = new Vector3[4];
		fm.workUVs = new Vector2[4];
		fm.workUVs2 = new Vector2[4];
		fm.workColors = new Color[4];
		fm.workTriangles = new int[] { 0, 1, 2, 2, 1, 3 };
		fm.reactionData(0);
		Assert.Equal(4, mf.mesh.vertices.Length);	// fewer vertices than the old triangles used

		Fill();
		// Bit 16 builds a new Mesh and destroys the old one, which == then reports as null.
		fm.reactionData(16);
		Assert.NotSame(first, mf.mesh);
		Assert.True(first == null);
	}
}
