/*
 * Renders the terrain around the player into a new texture and shows it on this object's plane.
 * buildNewMinimap sizes the texture from the tilemap's 8 by 8 cell grid and the terrain tile size.
 * drawMiniMapTiles then copies one tilemap cell per on-map tile, choosing each cell through
 * getImagePart, and calculateUVs rotates the plane's UVs. The tilemap must be assigned and the
 * player must exist before Start runs.
 */
using UnityEngine;

public class MinimapBuilder : MonoBehaviour {

	private const int numOfTilesInMapX = 8;
	private const int numOfTilesInMapY = 8; 

	private const int mapWidth = 90;
	private const int mapHeight = 60;

	private const int rotation = 45;

	/* This "rotates" the UVS for the plane so it fits to the isometric view */

	public Texture2D tilemap = null;

	private Texture2D minimap = null;

	void Start() {
		Debug.LogError("WHAT THE HACK!!!");
		buildNewMinimap();
	}

	public void buildNewMinimap() {
		int tileSize = TerrainManager.Instance.TileSize;
		int imgTileWidth = tilemap.width / numOfTilesInMapX;
		int imgTileHeight = tilemap.height / numOfTilesInMapY;
		// Division comes before the multiply, so a tile size of 2 with 32-pixel cells gives 90 / 2
		// * 32 = 1440 pixels; a tile size of zero throws here.
		int minimapWidth = mapWidth / tileSize * imgTileWidth;
		int minimapHeight = mapHeight / tileSize * imgTileHeight;
		minimap = new Texture2D(minimapWidth, minimapHeight);
		minimap.wrapMode = TextureWrapMode.Clamp;

		minimap.anisoLevel = 0;
		minimap.mipMapBias = 0F;

		drawMiniMapTiles(minimap);

		GetComponent<Renderer>().material.mainTexture = minimap;

		MeshFilter mf = GetComponent<MeshFilter>();
		mf.mesh.uv = calculateUVs(rotation, mapWidth, mapHeight);
	}
	/// <summary>
	/// Rotates the corners of a w by h rectangle about its centre, shrinks them by 1/√2 and maps
	/// them into UV space. At 45° with 90 by 60, bottom-left (-45, -30) becomes (-7.5, -37.5) and
	/// then UV (0.417, -0.125).
	/// </summary>
	Vector2[] calculateUVs(int rot, int w, int h) {
		Vector2 BL = rotateVector(new Vector2(-0.5F * w,-0.5F* h), rot);
		Vector2 BR = rotateVector(new Vector2( 0.5F * w,-0.5F* h), rot);
		Vector2 TL = rotateVector(new Vector2(-0.5F * w, 0.5F* h), rot);
		Vector2 TR = rotateVector(new Vector2( 0.5F * w, 0.5F* h), rot);

		BL = BL *(1.0F/Mathf.Sqrt(2));
		BR = BR * (1.0F / Mathf.Sqrt(2));
		TL = TL * (1.0F / Mathf.Sqrt(2));
		TR = TR * (1.0F / Mathf.Sqrt(2));

		BL = new Vector2((BL.x +0.5F*w) / w, (BL.y + 0.5F*h )/ h);
		BR = new Vector2((BR.x + 0.5F* w) / w, (BR.y + 0.5F* h) / h);
		TL = new Vector2((TL.x + 0.5F*w) / w, (TL.y + 0.5F*h) / h);
		TR = new Vector2((TR.x + 0.5F*w) / w, (TR.y + 0.5F*h) / h);

		return new Vector2[] { BL,TR,BR,TL};
	}
	Vector2 rotateVector(Vector2 v, float deg) {
		float angle = deg * (Mathf.PI / 180);
		float newx = v.x * Mathf.Cos(angle) - v.y * Mathf.Sin(angle);
		float newy = v.x * Mathf.Sin(angle) + v.y * Mathf.Cos(angle);

		return new Vector2(newx, newy);
	}

	void drawMiniMapTiles(Texture2D tex) {
		Vector3 playerPos = Game.UnitManager.Player.transform.position;
		int xRange = rotation;
		int yRange = 30;
		int tileSize = TerrainManager.Instance.TileSize;
		int i = 0;
		int j = 0;
		int imgTileWidth = tilemap.width / numOfTilesInMapX;
		int imgTileHeight = tilemap.height / numOfTilesInMapY;
		// Each tileSize step in world space is one cell in the texture. Off-map positions are
		// skipped, and so are cells that would cross the texture edge, since SetPixels needs the
		// rectangle inside the texture.
		for (int x = -xRange; x < xRange; x+=tileSize) {
			j = 0;
			for (int y = -yRange; y < yRange; y+=tileSize) {

				Vector3 relativePos = new Vector3(x,0,y);
				Vector3 tilePos = playerPos + relativePos;

				if (TerrainManager.Instance.IsOnMap(tilePos) && 
					i * imgTileWidth + imgTileWidth <= tex.width && 
					j * imgTileHeight + imgTileHeight <= tex.height)
				{

					TerrainTile tile = TerrainManager.Instance.TileAt(tilePos);
					tex.SetPixels(i * imgTileWidth, j * imgTileHeight, 
								  imgTileWidth, imgTileHeight, 
								  getImagePart(tile));
				}

				j++;
			}
			i++;
		}

		tex.Apply();
	}

	/// <summary>
	/// The pattern picks a base column and row, and the tile's rotation moves the column right, so
	/// CliffCorner with Rot 2 reads column 6, row 7. A tile with no pattern ignores its rotation.
	/// </summary>
	Color[] getImagePart(TerrainTile tile) {
		int tileRot = tile.Rot;

		if (tile.PatternName == string.Empty) {
			tileRot = 0;
		}

		int imgTileWidth = tilemap.width / numOfTilesInMapX;
		int imgTileHeight = tilemap.height / numOfTilesInMapY;

		/* CAREFUL: Logic and units of the tilemap change from X to Y axis */
		int xPos = 0;
		int yPos = 0;

		// Non-ground tiles without a pattern use cell (0, 0); ground ones fall through to the
		// empty-string case below.
		if (!tile.IsGround && tile.PatternName == string.Empty) {
			return tilemap.GetPixels(0, 0, imgTileWidth, imgTileHeight);
		}

		switch (tile.PatternName) {
			case "CliffEdge":
				xPos = 0;
				yPos = 7;
				break;
			case "CliffCorner":
				xPos = 4;
				yPos = 7;
				break;
			case "CliffStraight":
				xPos = 0;
				yPos = 6;
				break;
			case "CliffDiagonal":
				xPos = 4;
				yPos = 6;
				break;
			case "SlopeCorner":
				xPos = 0;
				yPos = 7;
				break;
			case "SlopeEdge":
				xPos = 4;
				yPos = 7;
				break;
			case "SlopeStraight":
				xPos = 0;
				yPos = 6;
				break;
			case "SlopeDiagonal":
				xPos = 4;
				yPos = 6;
				break;
			case "":
				xPos = 0;
				yPos = 1;
				break;
			default:
				Debug.LogWarning("No maptile for " + tile.PatternName);
				break;
		}

		xPos = xPos + tileRot;

		return tilemap.GetPixels(xPos * imgTileWidth, yPos * imgTileHeight, 
								 imgTileWidth, imgTileHeight);
	}
}
