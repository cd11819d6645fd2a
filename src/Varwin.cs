/*
 * Uploads externally filled vertex, UV, colour and triangle arrays as a fresh mesh. initComp must
 * run first to cache the MeshFilter. Each reactionData destroys the old mesh and clears the
 * arrays, so they need refilling before the next call.
 */
using UnityEngine;

public class Varwin : MonoBehaviour {

	private MeshFilter meshFilter;

	public Vector3[]	workVertices;
	public Vector2[]	workUVs;
	public Color[]		workColors;
	public int[]		workTriangles;

	public void initComp () {
		meshFilter = (MeshFilter)GetComponent (typeof (MeshFilter));
		meshFilter.mesh = null;
	}

	public void reactionData(int sw) {
		Destroy(meshFilter.mesh);
		meshFilter.mesh = null;
		meshFilter.mesh = CreateSpriteMesh();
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
