/*
 * Draws one textured, tinted quad through the object's MeshFilter. Awake builds the mesh from
 * size, texCoord, texSize and vertexColor. reactionData, UpdateCenter and UpdateUV rewrite its
 * vertices or UVs in place, while againMesh destroys and rebuilds it, which is the only path here
 * after Awake that reapplies vertexColor. Every builder fills the same reused work arrays before
 * handing them to the mesh.
 */
using UnityEngine;

public class Flatdraw : MonoBehaviour {

	/* インスペクタから操作する項目 */
	public bool		centerMode;		/* UVの読み出し位置	false:左上				true:中心 */
	public int		useComp;		/* 参照キャンバス		0:なし(単色)			1:キャンバス1	2:キャンバス2	3:キャンバス3 */

	private MeshFilter meshFilter;

	public Vector2	size		= Vector2.one;		/* 表示サイズ */
	public Vector2	texSize		= Vector2.one;		/* 参照テクスチャサイズ */
	public Rect		texCoord	= new Rect(0f,0f,1f,1f);
	public Color	vertexColor	= Color.white;

	private const int VTX_NUM = 4;

	private Vector3[] workVertices = new Vector3[] {
		Vector3.zero, Vector3.zero, Vector2.zero, Vector2.zero 
	};
	
	private Vector2[] workUVs = new Vector2[]{
		Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero
	};
	
	private Color[] workColors = new Color[]{
		Color.white, Color.white, Color.white, Color.white
	};
	
	/// <summary>
	/// Vertex 0 is bottom-left, 1 top-left, 2 bottom-right and 3 top-right, so these two triangles
	/// cover the quad as 0-1-2 and 2-1-3.
	/// </summary>
	private int[] sprTriangles = new int[]{	/* 三角形のポリゴンの作成に使用する頂点配列の構築順番を指定 */
		0,1,2,2,1,3
	};

	private void Awake() {

		// Awake needs a MeshFilter on the same object, and every other public method reads this
		// field.
		meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
		meshFilter.mesh = CreateSpriteMesh();
		transform.localPosition = transform.localPosition;
	}

	public void reactionData(bool sw) {
		centerMode = sw;
		// Bounds are recalculated after the vertex change so that they match the new extent;
		// UpdateUV skips this because UVs do not move vertices.
		meshFilter.mesh.vertices = GetVertices();
		meshFilter.mesh.uv = GetUVs();
		meshFilter.mesh.RecalculateBounds();
	}
	
	public void UpdateCenter(bool sw) {
		centerMode = sw;
		meshFilter.mesh.vertices = GetVertices();
		meshFilter.mesh.RecalculateBounds();
	}

	public void UpdateUV() {
		meshFilter.mesh.uv = GetUVs();
	}

	public void againMesh() {
		Destroy(meshFilter.mesh);
		meshFilter.mesh = null;
		meshFilter.mesh = CreateSpriteMesh();
	}

	public Mesh CreateSpriteMesh() {
		Mesh spriteMesh = new Mesh();
		
		spriteMesh.vertices = GetVertices();
		spriteMesh.uv = GetUVs();
		spriteMesh.colors = GetColors();
		spriteMesh.triangles = GetTriangles();
		spriteMesh.RecalculateBounds();
		spriteMesh.RecalculateNormals();
		
		return spriteMesh;
	}
	
	/* 表示サイジング[/w] */
	private Vector3[] GetVertices() {
		if(centerMode) {			/* UVの読み出し位置	false:左上	true:中心 */
			workVertices[0].x = workVertices[1].x = -size.x / 2f;
			workVertices[2].x = workVertices[3].x = size.x / 2f;
			workVertices[0].y = workVertices[2].y = -size.y / 2f;
			workVertices[1].y = workVertices[3].y = size.y / 2f;
		}
		else {
			// Top-left anchor: size (64,32) gives x from 0 to 64 and y from -32 to 0, so the quad
			// hangs below and to the right of the origin; centre mode gives x ±32 and y ±16.
			workVertices[0].x = workVertices[1].x = 0f;
			workVertices[2].x = workVertices[3].x = size.x;
			workVertices[1].y = workVertices[3].y = 0f;
			workVertices[0].y = workVertices[2].y = -size.y;
		}
		workVertices[0].z = workVertices[1].z = workVertices[2].z = workVertices[3].z = 0f;
		return workVertices;
	}
	
	/* \表示サイジング[w/] */
	/* UVマッピング[/w] */
	private Vector2[] GetUVs() {
		// Converts the pixel rectangle to 0..1 UVs and flips V, since texCoord counts down from
		// the top: texCoord (0,0,32,16) on a 128x64 texture gives u 0..0.25 and v 0.75..1.
		float _texUl = texCoord.xMin / texSize.x;
		float _texUr = texCoord.xMax / texSize.x;
		float _texVt = 1f - texCoord.yMin / texSize.y;
		float _texVb = 1f - texCoord.yMax / texSize.y;
		
		workUVs[0].x = workUVs[1].x = _texUl;
		workUVs[2].x = workUVs[3].x = _texUr;
		workUVs[0].y = workUVs[2].y = _texVb;
		workUVs[1].y = workUVs[3].y = _texVt;
		
		return workUVs;
	}
	/* \UVマッピング[w/] */
	
	/* 色設定[/w] */
	private Color[] GetColors() {
		workColors[0] = workColors[1] = workColors[2] = workColors[3] = vertexColor;
		return workColors;
	}
	/* \色設定[/w] */

	/* 三角ポリゴンの頂点の順番を指定[/w] */
	private int[] GetTriangles() {
		return sprTriangles;
	}
	/* \三角ポリゴンの頂点の順番を指定[/w] */

}
