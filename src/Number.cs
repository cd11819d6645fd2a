/*
 * Builds the object's mesh from caller-filled quad arrays. initComp caches the MeshFilter and sets
 * inMode to 0. createArray sizes the arrays and records the count in ketaVolm. reactionData
 * replaces the mesh, sets inMode to 1 and releases the arrays.
 */
using UnityEngine;

public class Number : MonoBehaviour {

	public int	inMode;
	public int	ketaVolm;
	public int	skipVolm;
	public int	nowAnc;

	public float[] optbl;
	public float optex;
	public float optey;
	public int optVol;

	private MeshFilter meshFilter;

	public Vector2	size		= Vector2.one;		/* 表示サイズ */
	public Vector2	texSize		= Vector2.one;		/* 参照テクスチャサイズ */
	public Color	vertexColor	= Color.white;

	public Vector3[]	workVertices;
	public Vector2[]	workUVs;
	public Color[]		workColors;
	public int[]		workTriangles;

	public float fosx;			/* 表示位置Ｘ */
	public float fosy;			/* 表示位置Ｙ */
	public float crsz;
	public float[] linew;

	public void initComp () {
		meshFilter = (MeshFilter)GetComponent (typeof (MeshFilter));
		meshFilter.mesh = null;
		inMode = 0;
		linew = new float[20];
	}

	public void createArray(int vol) {
		ketaVolm = vol;
		// Four vertices and six triangle indices per quad: vol 5 gives 20 vertices and 30 indices.
		workVertices = new Vector3[vol * 4];
		workUVs = new Vector2[vol * 4];
		workColors = new Color[vol * 4];
		workTriangles = new int[vol * 6];
	}

	public void reactionData(int sw) {
		// Destroying the previous mesh before assigning a new one keeps repeated calls from
		// leaving unused meshes behind.
		Destroy(meshFilter.mesh);
		meshFilter.mesh = null;
		meshFilter.mesh = CreateSpriteMesh();
		inMode = 1;
		workVertices = null;
		workUVs = null;
		workColors = null;
		workTriangles = null;
	}

	public Mesh CreateSpriteMesh( ) {
		Mesh spriteMesh = new Mesh ();
		spriteMesh.vertices = workVertices;
		spriteMesh.uv = workUVs;
		spriteMesh.colors = workColors;
		spriteMesh.triangles = workTriangles;
		spriteMesh.RecalculateBounds ();
		spriteMesh.RecalculateNormals ();
		return spriteMesh;
	}
}
