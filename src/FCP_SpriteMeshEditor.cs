/*
 * Rebuilds a sprite's geometry as an x-by-y grid of cells, each split into four triangles meeting
 * at a centre vertex. Update compares the sprite with bufferedSprite, so the mesh is rebuilt once
 * each time a different non-null sprite is assigned.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FCP_SpriteMeshEditor : MonoBehaviour 
{
	public int x;
	public int y;
	public Sprite sprite;

	private Sprite bufferedSprite;

	private void Update()
	{
		// Only the sprite reference is compared, so changing x or y alone does not rebuild the
		// mesh.
		if (sprite != bufferedSprite)
		{
			if (sprite == null)
			{
				bufferedSprite = null;
				return;
			}

			MakeMesh(sprite, x, y);
			bufferedSprite = sprite;
		}
	}

	void MakeMesh(Sprite sprite, int x, int y)
	{
		int horisontalPointsCount = x + 1;
		int vertikalPointsCount = y + 1;

		//maked vertexes
		int edgeVertexesCount = horisontalPointsCount * vertikalPointsCount;
		// Grid corners come first, then one centre per cell; for x=2, y=1 that is 3*2=6 corners
		// plus 2 centres, 8 vertices and 24 indices.
		Vector2[] vertices = new Vector2[edgeVertexesCount + (x * y)];
		ushort[] triangles = new ushort[(x * y) * 12]; //12 vertex numbers (four triangles by one quad)

		for (int xn = 0; xn < (horisontalPointsCount); xn++) //building axis-bound vertices
		{
			float xPos = (float)xn / x;

			for (int yn = 0; yn < (vertikalPointsCount); yn++) 
			{
				float yPos = (float)yn / y;
				// Positions are in sprite rect pixel units, stored row by row with
				// horisontalPointsCount points per row.
				vertices[horisontalPointsCount * yn + xn] = new Vector2(xPos * sprite.rect.width, yPos * sprite.rect.height);
			}
		}

		for (int xn = 0; xn < x; xn++) //making midle vertices
		{
			float xPos = (xn + 0.5f) / x;

			for (int yn = 0; yn < y; yn++)
			{
				float yPos = (yn + 0.5f) / y;
				vertices[yn * x + xn + edgeVertexesCount] = new Vector2(xPos * sprite.rect.width, yPos * sprite.rect.height);
			}
		}

		//maked triangle data
		for (int xn = 0; xn < x; xn++)
			for (int yn = 0; yn < y; yn++)
			{
				// Each cell's triangles go corner, centre, next corner around the bottom-left,
				// bottom-right, top-right and top-left corners.
				int ovn = 12 * (yn * x + xn); //offset vertex number (start number of four-square)

				int bl = yn * horisontalPointsCount + xn; //bottom
				ushort center = (ushort)(yn * x + xn + edgeVertexesCount); //middle

				//four triangles, outer corners
				triangles[ovn + 11] = triangles[ovn + 00] = (ushort)(bl + 00);
				triangles[ovn + 03] = triangles[ovn + 02] = (ushort)(bl + 01);
				triangles[ovn + 06] = triangles[ovn + 05] = (ushort)(bl + 01 + horisontalPointsCount);
				triangles[ovn + 09] = triangles[ovn + 08] = (ushort)(bl + horisontalPointsCount);

				//center
				triangles[ovn + 01] = triangles[ovn + 04] = triangles[ovn + 07] = triangles[ovn + 10] = center;
			}

		sprite.OverrideGeometry(vertices, triangles);
	}
}
