/*
 * Turns caller-filled vertex, UV, colour and triangle arrays into the object's mesh. initComp
 * caches the MeshFilter and sets inMode to 0. createArray sizes the arrays, the caller fills them,
 * and reactionData replaces the old mesh and sets inMode to 1.
 */
using UnityEngine;

public class Mojida : MonoBehaviour {

	public int	inMode;
	public int	nowAnc;
	public int	wall;
	public float wsz;

	private MeshFilter meshFilter;

	public Vector2	size		= Vector2.one;		/* 表示サイズ */
	public Vector2	texSize		= Vector2.one;		/* 参照テクスチャサイズ */
	public Color	vertexColor	= Color.white;
	public Color	wallColor	= Color.black;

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
		wall = 0;
	}

	public void createArray(int vol) {
		// Each quad takes four vertices and six triangle indices, so vol 3 gives 12 vertices and
		// 18 indices.
		workVertices = new Vector3[vol * 4];
		workUVs = new Vector2[vol * 4];
		workColors = new Color[vol * 4];
		workTriangles = new int[vol * 6];
	}

	public void reactionData(int sw) {
		Destroy(meshFilter.mesh);
		meshFilter.mesh = null;
		meshFilter.mesh = CreateSpriteMesh();
		inMode = 1;
		// The arrays are dropped after upload, so createArray must run again before the next
		// reactionData.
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
