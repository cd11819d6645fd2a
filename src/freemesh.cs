using UnityEngine;

public class freemesh : MonoBehaviour {

	public int	inMode;

	private MeshFilter meshFilter;

	public Vector2	texSize		= Vector2.one;		/* 参照テクスチャサイズ */
	public Color	vertexColor	= Color.white;

	public Vector3[]	workVertices;
	public Vector2[]	workUVs;
	public int[]		workTriangles;
	public Color[]		workColors;
	public Vector2[]	workUVs2;

	public void initComp () {
		meshFilter = (MeshFilter)GetComponent (typeof (MeshFilter));
		meshFilter.mesh = null;
		inMode = 0;
	}
	
	/// <summary>
	/// Bit 16 forces a new mesh and destroys the old one. Otherwise the mesh is cleared and updated
	/// in place, with bounds recalculated only when bit 8 is set and normals never. The arrays are
	/// cleared either way, so all five must be refilled before the next call.
	/// </summary>
	public void reactionData(int sw) {
		if(meshFilter.mesh == null || (sw & 16)!=0) {
			Destroy(meshFilter.mesh);
			meshFilter.mesh = CreateFreeMesh();
		} else {
			meshFilter.mesh.Clear();
			meshFilter.mesh.vertices = workVertices;
			meshFilter.mesh.uv = workUVs;
			meshFilter.mesh.uv2 = workUVs2;
			meshFilter.mesh.colors = workColors;
			meshFilter.mesh.triangles = workTriangles;
			if((sw & 8)!=0) meshFilter.mesh.RecalculateBounds();
		}
		inMode = 1;
		workVertices = null;
		workUVs = null;
		workUVs2 = null;
		workColors = null;
		workTriangles = null;
	}

	public Mesh CreateFreeMesh( ) {
		Mesh spriteMesh = new Mesh ();
		spriteMesh.vertices = workVertices;
		spriteMesh.uv = workUVs;
		spriteMesh.uv2 = workUVs2;
		spriteMesh.colors = workColors;
		spriteMesh.triangles = workTriangles;
		spriteMesh.RecalculateBounds ();
		spriteMesh.RecalculateNormals ();
		return spriteMesh;
	}
}
