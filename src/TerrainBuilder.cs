/*
 * Builds a level's terrain from its grid of TerrainNodes. The constructor loads the terrain
 * material, the optional AO map and shaders, and indexes the terrain prefab's child models by
 * name. It also defines the four-corner type patterns that decide which model a tile gets.
 * BuildTerrain creates a builder and runs Build, which makes two passes over the tiles. The first
 * pass lets CheckTextures limit how many textures one tile blends. The second turns flat tiles
 * into quads packed into 3x3-tile chunk meshes, and gives every other tile a rotated model with
 * reprojected UVs, node heights baked into its vertices, and colliders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TerrainBuilder {

	/// <summary>
	/// Source of the node grid, texture settings, model and material names, rail material and the
	/// texturedEmpty flag used throughout Build.
	/// </summary>
	LevelAbstract level;
	/// <summary>
	/// CheckTextures compares node textures against this by reference.
	/// </summary>
	TerrainTexture baseTexture;
	/// <summary>
	/// Shared by every tile whose counted texture layers are two or fewer; tiles with more use
	/// material3Layer.
	/// </summary>
	Material material2Layer;
	Material material3Layer;

	/// <summary>
	/// Maps child name to child GameObject of the terrain prefab. Pattern names double as model
	/// names, so a missing key yields a null model rather than an error.
	/// </summary>
	Hashtable terrainModels;
	/// <summary>
	/// Pattern name to four corner types, listed in the cyclic corner order findTerrainObject
	/// builds: nodes (0,1), (1,1), (1,0), (0,0) of the tile. Enumeration order of a Hashtable is
	/// not defined, and findTerrainObject returns the first pattern that matches at any rotation.
	/// </summary>
	Hashtable tilePatterns;
	/// <summary>
	/// Compared by matchPattern in plain node order without rotation; since all four entries are
	/// equal, the order does not matter.
	/// </summary>
	TerrainType[] groundPattern;
	TerrainType[] deepPattern;

	public TerrainBuilder( LevelAbstract level ) {
		this.level = level;

		// Looked up under the Terrain folder of Resources by the level's material name.
		Material terrainMaterial = Resources.Load( "Terrain/" + level.materialName ) as Material;
		if ( terrainMaterial == null ) {
			Debug.LogError( "Terrain-Material not found: " + level.materialName );
			Debug.DebugBreak();
		}

        // Stays null on Low quality; otherwise the same texture also seeds AOBaker.
        Texture aoMap = null;
        if (Main.Options.qualitySetting != Options.Quality.Low)
        {
            aoMap = Resources.Load("Terrain/aomap") as Texture;
            AOBaker.Instance.InitAOMap( aoMap as Texture2D );
        }

		// A new Material copies the loaded one, so the shader swaps below do not alter the shared
		// asset. On Low quality material2Layer keeps the source material's shader.
		this.material2Layer = new Material( terrainMaterial );
        if (Main.Options.qualitySetting != Options.Quality.Low)
        {
            material2Layer.shader = Resources.Load("Terrain/GroundShaderAO") as Shader;
            material2Layer.SetTexture("_AOBake", aoMap);
        }
		// The three-layer copy always gets its own three-pass shader, with or without AO depending
		// on quality.
		this.material3Layer = new Material( terrainMaterial );
        if (Main.Options.qualitySetting != Options.Quality.Low)
        {
            material3Layer.shader = Resources.Load("Terrain/GroundShaderAO3Pass") as Shader;
            material3Layer.SetTexture("_AOBake", aoMap);
        }
        else
        {
            material3Layer.shader = Resources.Load("Terrain/GroundShader3Pass") as Shader;
        }

		baseTexture = level.baseTexture;

		// Only the prefab's direct children become tile models.
		GameObject terrainPrefab = Resources.Load( "Terrain/" + level.terrainName ) as GameObject;
		if ( terrainPrefab == null ) {
			Debug.LogError( "Terrain-FBX not found: " + level.terrainName );
			Debug.DebugBreak();
		}

		// put all TerrainTiles in a hashtable with their name as key
		terrainModels = new Hashtable();
		// Hashtable.Add throws if two children share a name.
		foreach ( Transform item in terrainPrefab.transform ) {
			terrainModels.Add( item.gameObject.name, item.gameObject );
		}
		
		// predefined patterns that fill whole tile
		groundPattern = new TerrainType[] {
			TerrainType.Ground,
			TerrainType.Ground,
			TerrainType.Ground,
			TerrainType.Ground
		};

		deepPattern = new TerrainType[] {
			TerrainType.CliffDeep,
			TerrainType.CliffDeep,
			TerrainType.CliffDeep,
			TerrainType.CliffDeep
		};

		// predefined pattens with collider and model
		tilePatterns = new Hashtable();
		// Each pattern is matched under all four rotations. For example, CliffStraight means two
		// adjacent Ground corners followed by two Cliff corners anywhere around the tile.
		tilePatterns.Add( "CliffStraight", new TerrainType[] {
			TerrainType.Ground,
			TerrainType.Ground,
			TerrainType.Cliff,
			TerrainType.Cliff
		} );
		tilePatterns.Add( "CliffEdge", new TerrainType[] {
			TerrainType.Ground,
			TerrainType.Ground,
			TerrainType.Ground,
			TerrainType.Cliff
		} );
		tilePatterns.Add( "CliffCorner", new TerrainType[] {
			TerrainType.Cliff,
			TerrainType.Ground,
			TerrainType.Cliff,
			TerrainType.Cliff,
		} );
		tilePatterns.Add( "CliffDiagonal", new TerrainType[] {
			TerrainType.Ground,
			TerrainType.Cliff,
			TerrainType.Ground,
			TerrainType.Cliff
		} );
		
		// predefined pattens with collider and model
		tilePatterns.Add( "CliffDeepStraight", new TerrainType[] {
			TerrainType.CliffDeep,
			TerrainType.CliffDeep,
			TerrainType.Cliff,
			TerrainType.Cliff
		} );
		tilePatterns.Add( "CliffDeepEdge", new TerrainType[] {
			TerrainType.CliffDeep,
			TerrainType.CliffDeep,
			TerrainType.CliffDeep,
			TerrainType.Cliff
		} );
		tilePatterns.Add( "CliffDeepCorner", new TerrainType[] {
			TerrainType.Cliff,
			TerrainType.CliffDeep,
			TerrainType.Cliff,
			TerrainType.Cliff,
		} );
		tilePatterns.Add( "CliffDeepDiagonal", new TerrainType[] {
			TerrainType.CliffDeep,
			TerrainType.Cliff,
			TerrainType.CliffDeep,
			TerrainType.Cliff
		} );

		// The Trans patterns mix all three corner types for tiles where cliff, deep cliff and
		// ground meet.
		tilePatterns.Add( "TransCliffDeepL", new TerrainType[] {
			TerrainType.CliffDeep,
			TerrainType.Ground,
			TerrainType.Cliff,
			TerrainType.Cliff,
		} );
		tilePatterns.Add( "TransCliffDeepR", new TerrainType[] {
			TerrainType.Cliff,
			TerrainType.Ground,
			TerrainType.CliffDeep,
			TerrainType.Cliff
		} );
		tilePatterns.Add( "TransCliffDeepDiagonal", new TerrainType[] {
			TerrainType.CliffDeep,
			TerrainType.Cliff,
			TerrainType.Ground,
			TerrainType.Cliff
		} );
		
		tilePatterns.Add( "TransCliffDeepSlopeDiagonal", new TerrainType[] {
			TerrainType.CliffDeep,
			TerrainType.Cliff,
			TerrainType.CliffDeep,
			TerrainType.Ground,
		} );
		tilePatterns.Add( "TransDeepCliffR", new TerrainType[] {
			TerrainType.Ground,
			TerrainType.Ground,
			TerrainType.CliffDeep,
			TerrainType.Cliff
		});
		tilePatterns.Add( "TransDeepCliffL", new TerrainType[] {
			TerrainType.Ground,
			TerrainType.Ground,
			TerrainType.Cliff,
			TerrainType.CliffDeep
		});
		tilePatterns.Add( "TransSlopeCliff", new TerrainType[] {
			TerrainType.CliffDeep,
			TerrainType.Ground,
			TerrainType.Cliff,
			TerrainType.CliffDeep
		});
		tilePatterns.Add( "TransCliffSlope", new TerrainType[] {
			TerrainType.Cliff,
			TerrainType.Ground,
			TerrainType.CliffDeep,
			TerrainType.CliffDeep
		});
		tilePatterns.Add( "TransCliffSlopeDiagonal", new TerrainType[] {
			TerrainType.Ground,
			TerrainType.CliffDeep,
			TerrainType.Ground,
			TerrainType.Cliff
		});
		
		// predefined pattens with collider and model
		tilePatterns.Add( "SlopeStraight", new TerrainType[] {
			TerrainType.Ground,
			TerrainType.Ground,
			TerrainType.CliffDeep,
			TerrainType.CliffDeep
		} );
		tilePatterns.Add( "SlopeEdge", new TerrainType[] {
			TerrainType.CliffDeep,
			TerrainType.Ground,
			TerrainType.CliffDeep,
			TerrainType.CliffDeep
		} );
		tilePatterns.Add( "SlopeCorner", new TerrainType[] {
			TerrainType.Ground,
			TerrainType.Ground,
			TerrainType.Ground,
			TerrainType.CliffDeep
		} );
		tilePatterns.Add( "SlopeDiagonal", new TerrainType[] {
			TerrainType.Ground,
			TerrainType.CliffDeep,
			TerrainType.Ground,
			TerrainType.CliffDeep
		} );

		// Only logs. A pattern without a model still matches, and Build then treats the tile as
		// having no model and fills it with a raised flat quad.
		foreach ( DictionaryEntry data in tilePatterns ) {
			if ( !terrainModels.ContainsKey( data.Key ) ) {
				Debug.Log( "Missing TerrainTile: " + data.Key );
			}
		}

		// Shared by every AddColliderAt call during one Build, so capsules placed by earlier tiles
		// suppress duplicates on later ones.
		capsuleColliders = new List<Vector2>();
	}

    /// <summary>
    /// Entry point: each call makes a fresh builder, so the collider list and loaded resources are
    /// never reused between builds.
    /// </summary>
    public static void BuildTerrain( LevelAbstract level )
    {
        TerrainBuilder builder = new TerrainBuilder( level );
        builder.Build();
    }

	void Build() {
		// Only logs here; the boss level's real differences are the checks inside the tile loop.
		if(Main.ScreenManager.SelectedLevel == Props.LEVEL_ACT4_BOSS) { //tower of terror
			Debug.Log( "HACKED FOR TOWER OF TERROR" );
		}

		GameObject terrainGo = new GameObject( "Terrain" );
		Vector3 terrainBase = terrainGo.transform.position;
		Transform twoLayerTransform = new GameObject( "Terrain2Layer" ).transform;
		Transform threeLayerTransform = new GameObject( "Terrain4Layer" ).transform;

		twoLayerTransform.parent = terrainGo.transform;
		threeLayerTransform.parent = terrainGo.transform;

		// Nodes are indexed [y, x], so dimension 1 is the width and dimension 0 the height.
		TerrainNode[,] terrainNodes = level.nodes;

		int width = terrainNodes.GetLength( 1 );
		int height = terrainNodes.GetLength( 0 );

		// Tiles sit between nodes, so there is one fewer of each; a 10-wide, 8-high node grid
		// gives tiles [7, 9].
		TerrainTile[,] terrainTiles = new TerrainTile[height - 1, width - 1];
		TerrainMesh[,] tileMeshes;
		TerrainMesh[,] multiTextureMeshes;

		// the terrain size
		int tileSize = TerrainManager.Instance.TileSize;

		// Chunk counts come from node counts, which always covers tile indices x / 3. Any chunk
		// that receives no tile stays null and is skipped when the chunks are instantiated.
		int tileMeshWidth = Mathf.CeilToInt( width / 3.0f );
		int tileMeshHeight = Mathf.CeilToInt( height / 3.0f );

		tileMeshes = new TerrainMesh[tileMeshHeight, tileMeshWidth];
		multiTextureMeshes = new TerrainMesh[tileMeshHeight, tileMeshWidth];

		// set all uv's
		for ( int y = 0; y < height - 1; y++ ) {
			for ( int x = 0; x < width - 1; x++ ) {
				// get lower left corner for each tile
				TerrainNode[] tileNodes = findNodes( new Vector2( x, y ), terrainNodes );

				CheckTextures( tileNodes );
			}
		}

		for ( int y = 0; y < height - 1; y++ ) {
			for ( int x = 0; x < width - 1; x++ ) {
				// get lower left corner for each tile
				TerrainNode[] tileNodes = findNodes( new Vector2( x, y ), terrainNodes );

				TerrainTile terrainTile = new TerrainTile( tileNodes, x, y, false );
				terrainTiles[y, x] = terrainTile;

				// get the right model and rotation for the tile
				TerrainObject terrainObject = findTerrainObject( tilePatterns, tileNodes );

				// Rot and PatternName stay 0 and empty for tiles that matched no pattern.
				terrainTile.Rot = terrainObject.rotation;
				terrainTile.PatternName = terrainObject.patternName;

				// check if it's a ground or deep tile
				bool isGroundMesh = matchPattern( groundPattern, tileNodes );
				// Ground is checked first, so a tile is never both ground and deep.
				bool isDeepMesh = !isGroundMesh && matchPattern( deepPattern, tileNodes );

				terrainTile.IsGround = isGroundMesh;
				terrainTile.IsDeep = isDeepMesh;

				if ( isGroundMesh || isDeepMesh ) {
					// On the boss level, ground and deep tiles produce no geometry, but their
					// TerrainTile data is still recorded.
					if(Main.ScreenManager.SelectedLevel != Props.LEVEL_ACT4_BOSS) {
						Vector2[] sourceUvs;
						// Unit-square UVs in findNodes' corner order, so each corner maps to one
						// corner of an atlas tile.
						sourceUvs = new Vector2[4];
						sourceUvs[0] = new Vector2( 0.0f, 0.0f );
						sourceUvs[1] = new Vector2( 1.0f, 0.0f );
						sourceUvs[2] = new Vector2( 0.0f, 1.0f );
						sourceUvs[3] = new Vector2( 1.0f, 1.0f );
	
						UVLayers uvLayers = CreateUVLayers( tileNodes, sourceUvs );
	
						// place the tile in a multi purpose mesh which 3x3 tiles
						TerrainMesh[,] meshList = uvLayers.count > 2 ? multiTextureMeshes : tileMeshes;
	
						// Integer division groups tiles into 3x3 chunks; tile (x 7, y 4) lands in
						// chunk [1, 2].
						int meshListX = x / 3;
						int meshListY = y / 3;
	
						if ( meshList[meshListY, meshListX] == null ) {
							meshList[meshListY, meshListX] = new TerrainMesh( 9 );
						}
	
						if ( isGroundMesh ) {
							meshList[meshListY, meshListX].AddQuad( tileNodes, uvLayers.layers );
						} else if ( isDeepMesh ) {
							if (Main.ScreenManager.SelectedLevel != Props.LEVEL_ACT4_BOSS) {
								// Deep tiles are the same quad lowered by 10 units.
								meshList[meshListY, meshListX].AddQuad( tileNodes, uvLayers.layers, new Vector3( 0.0f, -10.0f, 0.0f ) );
							}
						}
	
					}
				} else {

					if ( terrainObject.gameObject != null ) {
						// Tiles are laid out tileSize apart from the terrain root. The 270-degree
						// X tilt turns the model's local z axis to world up, which is why
						// adjustVerts writes heights into z and why local y maps to world minus z.
						GameObject terrainTileGo = MonoBehaviour.Instantiate( terrainObject.gameObject, terrainBase + new Vector3( x * tileSize, 0.0f, y * tileSize ),
																						Quaternion.Euler( 270.0f, terrainObject.rotation * 90.0f, 0.0f ) ) as GameObject;

						if(Main.ScreenManager.SelectedLevel == Props.LEVEL_ACT4_BOSS) {
							// On the boss level the model is hidden but keeps its colliders.
							terrainTileGo.GetComponent<MeshRenderer>().enabled = false;
						}
					

						// project a new uv on the gameObject was complicated, because of unity's inability to jump seams in the mesh

						// we fetch the current uv's and convert them to world
						// set new uv's and convert them back.
						UVLayers uvLayers = ProjectUVs( tileNodes, terrainTileGo, terrainObject.rotation );

						// bake the heightmap onto the object
						adjustVerts( terrainTileGo, tileNodes, terrainObject.rotation );

						if ( uvLayers.count > 2 ) {
							ApplyTerrainMaterialTo( terrainTileGo, material3Layer );
							terrainTileGo.transform.parent = threeLayerTransform;
						} else {
							ApplyTerrainMaterialTo( terrainTileGo, material2Layer );
							terrainTileGo.transform.parent = twoLayerTransform;
						}

						Vector3 position = terrainTileGo.transform.position;

						// In all collider cases, local z is world up (direction 2 = z axis), and
						// the collider base is placed 2 units above the tile's lowest node.
						switch ( terrainObject.collider ) {
							case TerrainObjectColliderType.Edge:

								// A local center of (-2, 2) lands at world offset (-2, -2) after
								// the X tilt, the same offset AddColliderAt checks. Neighbouring
								// tiles that share this corner therefore get only one capsule.
								if ( AddColliderAt( position, new Vector2( -2f, -2f ), terrainObject.rotation ) ) {
									CapsuleCollider collider = terrainTileGo.AddComponent( typeof( CapsuleCollider ) ) as CapsuleCollider;
									collider.direction = 2;
									collider.radius = 2.6f;
									collider.height = 12.0f;
									collider.center = new Vector3( -2f, 2f, terrainTile.LowestNode.position.y + 2.0f );
								}

								break;

							case TerrainObjectColliderType.DoubleEdge:

								// Each capsule sits on its own child object carrying the tile's
								// transform, and each is deduplicated separately against earlier
								// tiles.
								if ( AddColliderAt( position, new Vector2( -2f, -2f ), terrainObject.rotation ) ) {
									GameObject collider1Go = new GameObject( "Collider1" );
									collider1Go.transform.position = terrainTileGo.transform.position;
									collider1Go.transform.rotation = terrainTileGo.transform.rotation;
									collider1Go.transform.parent = terrainTileGo.transform;

									CapsuleCollider capsuleCollider1 = collider1Go.AddComponent( typeof( CapsuleCollider ) ) as CapsuleCollider;
									capsuleCollider1.direction = 2;
									capsuleCollider1.radius = 2.6f;
									capsuleCollider1.height = 12.0f;
									capsuleCollider1.center = new Vector3( -2f, 2f, terrainTile.LowestNode.position.y + 2.0f );
								}

								// The opposite corner: local (2, -2) maps to world offset (2, 2).
								if ( AddColliderAt( position, new Vector2( 2f, 2f ), terrainObject.rotation ) ) {
									GameObject collider2Go = new GameObject( "Collider2" );
									collider2Go.transform.position = terrainTileGo.transform.position;
									collider2Go.transform.rotation = terrainTileGo.transform.rotation;
									collider2Go.transform.parent = terrainTileGo.transform;
									CapsuleCollider capsuleCollider2 = collider2Go.AddComponent( typeof( CapsuleCollider ) ) as CapsuleCollider;
									capsuleCollider2.direction = 2;
									capsuleCollider2.radius = 2.6f;
									capsuleCollider2.height = 12.0f;
									capsuleCollider2.center = new Vector3( 2f, -2f, terrainTile.LowestNode.position.y + 2.0f );
								}

								break;

							case TerrainObjectColliderType.Straight:

								// In world terms the box is 4 wide along x, 2.6 deep along z and 8
								// tall, shifted 0.7 along local y.
								BoxCollider boxCollider = terrainTileGo.AddComponent( typeof( BoxCollider ) ) as BoxCollider;
								boxCollider.size = new Vector3( 4.0f, 2.6f, 8.0f );
								boxCollider.center = new Vector3( 0.0f, 0.70000005f, terrainTile.LowestNode.position.y + 2.0f );

								break;

							case TerrainObjectColliderType.Corner:
								// SlopeEdge gets one centered capsule of radius 2, not
								// deduplicated through AddColliderAt.
								if ( terrainTile.PatternName == "SlopeEdge" ) {
									// only single collider
									GameObject singleColliderGo = new GameObject( "Collider3" );
									singleColliderGo.transform.position = terrainTileGo.transform.position;
									singleColliderGo.transform.rotation = terrainTileGo.transform.rotation;
									singleColliderGo.transform.parent = terrainTileGo.transform;
									CapsuleCollider capsuleColliderSingle = singleColliderGo.AddComponent<CapsuleCollider>();
									capsuleColliderSingle.radius = 2;
									capsuleColliderSingle.direction = 2;
									capsuleColliderSingle.height = 12;
									capsuleColliderSingle.center = new Vector3( 0, 0, terrainTile.LowestNode.position.y + 2.0f );
								} else {

									// sets two box colliders to create a corner on top of the model
									GameObject collider1Go = new GameObject( "Collider1" );
									collider1Go.transform.position = terrainTileGo.transform.position;
									collider1Go.transform.rotation = terrainTileGo.transform.rotation;

									collider1Go.transform.parent = terrainTileGo.transform;

									BoxCollider boxCollider1 = collider1Go.AddComponent( typeof( BoxCollider ) ) as BoxCollider;
									boxCollider1.size = new Vector3( 4.0f, 2.6f, 8.0f );
									boxCollider1.center = new Vector3( 0.0f, 0.70000005f, terrainTile.LowestNode.position.y + 2.0f );


									GameObject collider2Go = new GameObject( "Collider2" );
									collider2Go.transform.position = terrainTileGo.transform.position;
									collider2Go.transform.rotation = terrainTileGo.transform.rotation;
									collider2Go.transform.parent = terrainTileGo.transform;
									BoxCollider boxCollider2 = collider2Go.AddComponent( typeof( BoxCollider ) ) as BoxCollider;
									boxCollider2.size = new Vector3( 2.6f, 4.0f, 8.0f );
									boxCollider2.center = new Vector3( -0.70000005f, 0.0f, terrainTile.LowestNode.position.y + 2.0f );
								}

								break;
						}
					} else if ( Main.ScreenManager.SelectedLevel != Props.LEVEL_ACT4_BOSS ) {
						// no model for this tile, fill it with a flat quad
						Vector2[] sourceUvs = new Vector2[4];
						sourceUvs[0] = new Vector2( 0.0f, 0.0f );
						sourceUvs[1] = new Vector2( 1.0f, 0.0f );
						sourceUvs[2] = new Vector2( 0.0f, 1.0f );
						sourceUvs[3] = new Vector2( 1.0f, 1.0f );

						UVLayers uvLayers = CreateUVLayers( tileNodes, sourceUvs );

						if ( !level.texturedEmpty ) {
							// layers[3] holds the UVs of textures[0], the highest-layer texture.
							// Pointing all four corners at one fixed atlas point gives that layer
							// a single uniform sample.
							uvLayers.layers[3] = new Vector2[] {
								new Vector2( 0.51f, 1.0f ),
								new Vector2( 0.51f, 1.0f ),
								new Vector2( 0.51f, 1.0f ),
								new Vector2( 0.51f, 1.0f )
							};
						}

						// Fallback quads always go to the two-layer chunks, whatever their texture
						// count.
						TerrainMesh[,] meshList = tileMeshes;

						int meshListX = x / 3;
						int meshListY = y / 3;

						if ( meshList[meshListY, meshListX] == null ) {
							meshList[meshListY, meshListX] = new TerrainMesh( 9 );
						}

						meshList[meshListY, meshListX].AddQuad( tileNodes, uvLayers.layers, new Vector3( 0.0f, 5.0f, 0.0f ) );
					}
				}

			}
		}
		
		// t walks chunk rows and y walks chunk columns.
		for(int t = 0; t < tileMeshHeight; t++ ) {
			for(int y = 0; y < tileMeshWidth; y++) {
				if ( tileMeshes[t,y] != null ) {
					tileMeshes[t, y].Instantiate( twoLayerTransform, material2Layer );
				}
				if ( multiTextureMeshes[t,y] != null ) {
					multiTextureMeshes[t, y].Instantiate( threeLayerTransform, material3Layer );
				}
			}
		}
		// Published only after every tile is built, so readers of Tiles never see a partial grid.
		TerrainManager.Instance.Tiles = terrainTiles;
		// Combines the static children under each parent; model tiles were flagged static in
		// ApplyTerrainMaterialTo for this.
		StaticBatchingUtility.Combine(twoLayerTransform.gameObject);
        StaticBatchingUtility.Combine(threeLayerTransform.gameObject);
	}

	/// <summary>
	/// Acts only when all four corners carry different textures. It finds the first Cliff or
	/// CliffDeep corner using the base texture and gives the base texture to one other random
	/// corner, leaving three distinct textures. If no such corner exists, nothing changes. Results
	/// differ between runs because of the random pick.
	/// </summary>
	void CheckTextures( TerrainNode[] nodes ) {
		int usedTextures = CountUsedTextures( nodes );

		if ( usedTextures > 3 ) {
			for ( int i = 0; i < nodes.Length; i++ ) {
				if ( nodes[i].type == TerrainType.Cliff || nodes[i].type == TerrainType.CliffDeep ) {
					if ( nodes[i].texture == baseTexture ) {
						int count = 0;
						int rndId;
						do {
							// Range with int arguments excludes 4, so this picks corners 0 to 3
							// and retries until it differs from i.
							rndId = UnityEngine.Random.Range( 0, 4 );
							count++;
						} while ( rndId == i );

						nodes[rndId].texture = baseTexture;
						break;
					}
				}
			}
		}
	}

	List<Vector2> capsuleColliders;
	/// <summary>
	/// Returns true and records the spot when no earlier capsule lies within 1 unit on the xz
	/// plane; otherwise returns false. For example, with rot 1 the offset (-2, -2) becomes (-2, 2),
	/// so a tile at world (8, 0, 12) tests point (6, 14).
	/// </summary>
	bool AddColliderAt( Vector3 position, Vector2 offset, int rot ) {
		// rotating the Vector2 offset
		Vector3 offset3 = new Vector3( offset.x, 0, offset.y );
		offset3 = Quaternion.Euler( 0, rot * 90, 0 ) * offset3;
		offset = new Vector2( offset3.x, offset3.z );

		Vector2 newPosition = new Vector2( position.x + offset.x, position.z + offset.y );

		if ( capsuleColliders.Exists( a => Vector2.Distance( a, newPosition ) <= 1 ) ) {
			return false;
		}

		capsuleColliders.Add( new Vector2( position.x + offset.x, position.z + offset.y ) );
		return true;
	}

	/// <summary>
	/// Uses sharedMaterial so all model tiles share the one material instance instead of each
	/// getting a copy. Shadows are turned off, and static marking lets Build's
	/// StaticBatchingUtility.Combine include the tile.
	/// </summary>
	void ApplyTerrainMaterialTo( GameObject go, Material material ) {
		go.GetComponent<Renderer>().sharedMaterial = material;
		go.GetComponent<Renderer>().castShadows = false;
		go.GetComponent<Renderer>().receiveShadows = false;
		go.isStatic = true;
	}

	/// <summary>
	/// Returns the first pattern, in table order, that matches the tile at some rotation r. The
	/// rotation is returned as a count of quarter turns, and Build applies it as r * 90 degrees
	/// about world Y.
	/// </summary>
	TerrainObject findTerrainObject( Hashtable patterns, TerrainNode[] nodes ) {

		TerrainType[] tilePattern = new TerrainType[4];

		// Reorders the corners into the cyclic order used by tilePatterns.
		tilePattern[0] = nodes[2].type;
		tilePattern[1] = nodes[3].type;
		tilePattern[2] = nodes[1].type;
		tilePattern[3] = nodes[0].type;

		foreach ( DictionaryEntry data in patterns ) {
			TerrainType[] pattern = ( TerrainType[] )data.Value;

			// find the right rotation
			for ( int r = 0; r < 4; r++ ) {
				bool match = true;
				for ( int n = 0; n < 4; n++ ) {

					// Compares pattern[n] with corner (n + r) mod 4. For example, corners Ground,
					// Cliff, Cliff, Ground match CliffStraight (G, G, C, C) at r = 3.
					int id = n + r;

					if ( id > 3 ) {
						id -= 4;
					}
					if ( pattern[n] != tilePattern[id] ) {
						match = false;
					}
				}

				if ( match ) {
					TerrainObjectColliderType colliderType = TerrainObjectColliderType.None;

					string patternName = data.Key as string;

					// Slope tiles on rail material swap to a model named with a Rail suffix. If
					// that model is missing, the error is logged and the tile gets a null model.
					if ( level.railMaterial != MapBlockMaterial.None ) {
						if ( patternName == "SlopeStraight" || patternName == "SlopeEdge" || patternName == "SlopeCorner" ) {
							for ( int n = 0; n < nodes.Length; n++ ) {
								if ( nodes[n].material == level.railMaterial ) {
									patternName = patternName + "Rail";

									if ( !terrainModels.ContainsKey( patternName ) ) {
										Debug.LogError( "Missing TerrainTile: " + patternName );
									}
									break;
								}
							}
						}
					}

					// Maps the final pattern name, rail suffix included, to how Build shapes the
					// tile's colliders.
					switch ( patternName ) {
						case "WallStraight":
						case "CliffStraight":
						case "CliffDeepStraight":
						case "SlopeStraight":
						case "SlopeStraightRail":
						case "TransDeepCliffR":
						case "TransDeepCliffL":
							colliderType = TerrainObjectColliderType.Straight;
							break;
						case "WallEdge":
						case "CliffEdge":
						case "CliffDeepEdge":
						case "SlopeCorner":
						case "SlopeCornerRail":
							colliderType = TerrainObjectColliderType.Edge;
							break;
						case "WallCorner":
						case "TransWallCliffR":
						case "TransWallCliffL":
						case "CliffCorner":
						case "CliffDeepCorner":
						case "SlopeEdge":
						case "SlopeEdgeRail":
						case "TransSlopeCliff":
						case "TransCliffSlope":
						case "TransCliffDeepL":
						case "TransCliffDeepR":
						case "TransCliffDeepSlopeDiagonal":
							colliderType = TerrainObjectColliderType.Corner;
							break;
						case "CliffDiagonal":
						case "CliffDeepDiagonal":
						case "SlopeDiagonal":
						case "TransCliffDeepDiagonal":
						case "TransCliffSlopeDiagonal":
							colliderType = TerrainObjectColliderType.DoubleEdge;
							break;
						default:
							// Logs the unsuffixed key, and the tile keeps
							// TerrainObjectColliderType.None.
							Debug.LogWarning( "No collider fround for " + data.Key );
							break;
					}

					return new TerrainObject( terrainModels[patternName] as GameObject, r, colliderType, patternName );
				}
			}
		}

		// Also reached by every all-ground and all-deep tile, since no pattern has four equal
		// corners.
		return new TerrainObject( null, 0, TerrainObjectColliderType.None, string.Empty );
	}

	/// <summary>
	/// Compares in findNodes order with no rotation, so it is only meaningful for patterns that
	/// look the same from every side, as groundPattern and deepPattern do.
	/// </summary>
	bool matchPattern( TerrainType[] pattern, TerrainNode[] nodes ) {
		for ( int count = 0; count < 4; count++ ) {
			if ( pattern[count] != nodes[count].type ) {
				return false;
			}
		}

		return true;
	}

	// get the nodes for each tile
	TerrainNode[] findNodes( Vector2 position, TerrainNode[,] terrainNodes ) {
		// for 1 tile
		Vector2[] nodePositions = new Vector2[] {
				new Vector2(0, 0),	new Vector2(1, 0),
				new Vector2(0, 1),	new Vector2(1, 1)
		};

		TerrainNode[] nodes = new TerrainNode[4];

		for ( int i = 0; i < 4; i++ ) {
			// Requires position.x below width - 1 and position.y below height - 1, or the +1
			// corner is out of range.
			nodes[i] = terrainNodes[( int )( position.y + nodePositions[i].y ),( int )( position.x + nodePositions[i].x )];
		}

		return nodes;
	}
	/// <summary>
	/// count is the number of blended textures as judged by CreateUVLayers; layers holds four UV
	/// arrays, unused slots zero-filled.
	/// </summary>
	struct UVLayers {
		public int count;
		public Vector2[][] layers;

		public UVLayers( int count ) {
			this.count = count;
			this.layers = new Vector2[4][];
		}
	}

	UVLayers ProjectUVs( TerrainNode[] nodes, GameObject go, int rot ) {
		// extract uv's for each node of the tiles

		// get an rotation quatinion for right relation between worldspace and localspace
		// we do it with Y rotation only
		Quaternion tileRot = Quaternion.Euler( 0.0f, rot * 90.0f, 0.0f );
		// fetch world outlines for the new uv's
		MeshFilter meshFilter = ( MeshFilter )go.GetComponent( typeof( MeshFilter ) );

		// we must change the uv's in the FBX files, sadly it reverts itself after import, so we do it like this.
		// first create a copy
		Mesh mesh = meshFilter.mesh;
		Vector3[] vertices = mesh.vertices;
		Vector2[] newUvs = new Vector2[vertices.Length];
		Vector2[] topUvs = mesh.uv;

		// create new uv's for the top layer
		for ( int i = 0; i < vertices.Length; i++ ) {
			// Model vertices span -2 to 2 in x and y, with local y pointing to world minus z.
			// Rotating by the tile's Y turn gives world-aligned positions mapped to 0 to 1; for
			// example, vertex (2, -2) at rot 0 gives UV (1, 1).
			Vector3 p = tileRot * new Vector3( vertices[i].x, 0, vertices[i].y * -1.0f );
			newUvs[i] = new Vector2( ( p.x + 2.0f ) / 4f, ( p.z + 2.0f ) / 4f );
		}

		UVLayers layers = CreateUVLayers( nodes, newUvs );

		// offset top layer uv's
		for ( int i = 0; i < topUvs.Length; i++ ) {
			// The model's own UVs are squeezed into the upper-right quarter of the 0 to 1 range.
			topUvs[i] = new Vector2( topUvs[i].x * 0.5f + 0.5f, topUvs[i].y * 0.5f + 0.5f );
		}

		// The model's own UVs become an extra layer. The slots shift down one, dropping layers[0],
		// which CreateUVLayers leaves zero-filled when fewer than four textures are used.
		layers.count++;
		// since they are added after, we have to cycle them
		layers.layers[0] = layers.layers[1];
		layers.layers[1] = layers.layers[2];
		layers.layers[2] = layers.layers[3];
		layers.layers[3] = topUvs;

		// With two textures, uv ends up with the higher texture, uv3 with the bottom texture, and
		// uv2 with the model's own UVs.
		mesh.uv = layers.layers[2];
		mesh.uv2 = layers.layers[3];
		mesh.uv3 = layers.layers[1];

		return layers;
	}

	/// <summary>
	/// Builds one UV set per texture, highest layer last in layers and bottom texture first among
	/// the filled slots. The base texture is left out of count when other textures are present:
	/// base, grass and sand give count 2, while base alone gives 1.
	/// </summary>
	UVLayers CreateUVLayers( TerrainNode[] nodes, Vector2[] sourceUvs ) {

		List<TerrainTexture> textures = GetTexturesFromNodes( nodes );

		int actualTextureCount = textures.Count;

		if ( textures.Count > 1 ) {
			for ( int i = 0; i < textures.Count; i++ ) {
				if ( textures[i].isBaseTexture ) {
					actualTextureCount--;
					break;
				}
			}
		}

		int bottomLayer = textures.Count - 1;

		UVLayers layers = new UVLayers( actualTextureCount );

		// cycle through alpha map layers and fill them with texture data
		for ( int i = 3; i >= 0; i-- ) {

			// Slots past the last texture get null, which CalculateUVs turns into a zero array.
			TerrainTexture texture = i <= bottomLayer ? textures[i] : null;

			// change uv's to match 4 tiles from the tileset
			layers.layers[3 - i] = CalculateUVs( nodes, sourceUvs, texture, i, bottomLayer, textures.Count );
		}

		return layers;
	}

	List<TerrainTexture> GetTexturesFromNodes( TerrainNode[] nodes ) {
		// find all used textures for this tile
		List<TerrainTexture> textures = new List<TerrainTexture>();
		for ( int i = 0; i < nodes.Length; i++ ) {
			// Distinct by reference, and null textures are skipped, so the result holds zero to
			// four entries.
			if ( textures.Exists( val => val == nodes[i].texture ) == false && nodes[i].texture != null ) {
				textures.Add( nodes[i].texture );
			}
		}

		// sort them so the bottom texture goes last
		textures.Sort( ( TerrainTexture t1, TerrainTexture t2 ) => {
			return t2.layer.CompareTo( t1.layer );
		} );

		return textures;
	}

	/// <summary>
	/// Same distinct count as GetTexturesFromNodes without sorting; CheckTextures uses it.
	/// </summary>
	int CountUsedTextures( TerrainNode[] nodes ) {
		// find all used textures for this tile
		List<TerrainTexture> textures = new List<TerrainTexture>();
		for ( int i = 0; i < nodes.Length; i++ ) {
			if ( textures.Exists( val => val == nodes[i].texture ) == false && nodes[i].texture != null ) {
				textures.Add( nodes[i].texture );
			}
		}

		return textures.Count;
	}

	/// <summary>
	/// Picks the tile's atlas cell for the texture and maps the source UVs into it. A null texture
	/// yields zeros of the same length.
	/// </summary>
	Vector2[] CalculateUVs( TerrainNode[] nodes, Vector2[] srcUvs, TerrainTexture terrainTexture, int currentLayer, int bottomLayer, int textureCount ) {
		if ( terrainTexture == null ) {
			return new Vector2[srcUvs.Length];
		}

		Vector2 texturePosition;

		// Base texture uses cell (0, 0). A lone non-base texture, or the bottom of four, uses (2,
		// 0). Others pick the cell whose corner coverage matches, via findUVTile.
		if ( terrainTexture.isBaseTexture ) {
			texturePosition = new Vector2( 0f, 0f );
		} else {
			if ( textureCount == 1 ) {
				texturePosition = new Vector2( 2.0f, 0.0f );
			} else {
				if ( currentLayer == bottomLayer ) {
					if ( currentLayer == 3 ) {
						texturePosition = new Vector2( 2.0f, 0.0f );
					} else {
						texturePosition = findUVTile( terrainTexture, nodes );
					}
				} else {
					texturePosition = findUVTile( terrainTexture, nodes );
				}
			}
		}

		// One atlas tile is 128 of 16384 pixels, so pixelUV = 0.0078125.
		float pixelUV = 128.0f / 16384f;	// Pixel of tile / pixels of tileset
		float tilesInRow = 4;	// how many tiles horizontally
		float totalSize = 8f;

		Vector2[] newUvs = new Vector2[srcUvs.Length];

		// recalculate them to match new texture position
		for ( int i = 0; i < newUvs.Length; i++ ) {
			// Pulls each UV toward 0.5 by twice pixelUV, so 1 becomes 0.9921875 and 0 becomes
			// 0.0078125. This writes back into the caller's array.
			srcUvs[i].x -= ( srcUvs[i].x - 0.5f ) * 2f * pixelUV;
			srcUvs[i].y -= ( srcUvs[i].y - 0.5f ) * 2f * pixelUV;

			// Each cell is 1/8 of the sheet: u = src / 8 + cell.x / 8 + tilesetPos.x. For cell (2,
			// 0) and src 1, this gives 0.3740234375 plus tilesetPos.x.
			newUvs[i].x = ( srcUvs[i].x / totalSize ) + ( ( texturePosition.x / tilesInRow ) / 2.0f ) + terrainTexture.tilesetPos.x;
			newUvs[i].y = ( srcUvs[i].y / totalSize ) + ( ( texturePosition.y / tilesInRow ) / 2.0f ) + terrainTexture.tilesetPos.y;
		}

		return newUvs;
	}

	// with permutations below, we look up the matching uv tile for the texture
	Vector2 findUVTile( TerrainTexture curTex, TerrainNode[] nodes ) {
		// Sixteen rows of four per-corner flags in findNodes order. A flag of 1 requires the
		// corner to use curTex, and 0 requires it not to.
		int[] permutations = new int[] {
				0,0,0,1,
				0,0,1,1,
				1,1,1,1,
				0,0,1,0,
				0,1,1,0,
				1,1,1,0,
				1,1,0,1,
				1,0,1,0,
				0,1,0,1,
				1,0,1,1,
				0,1,1,1,
				1,1,1,1,
				0,1,0,0,
				1,0,0,1,
				1,1,0,0,
				1,0,0,0
		};

		for ( int i = 0; i < 16; i++ ) {
			bool match = true;
			for ( int j = 0; j < 4; j++ ) {
				int id = j + ( i * 4 );

				if ( ( ( permutations[id] == 1 && nodes[j].texture != curTex ) || ( permutations[id] == 0 && nodes[j].texture == curTex ) ) ) {
					match = false;
					break;
				}
			}

			// Row index i becomes cell (i % 4, i / 4); row 6 gives (2, 1).
			if ( match ) {
				int row = i / 4;
				int column = i - row * 4;
				return new Vector2( column, row );
			}
		}

		Debug.LogError( "no texture tile found? : " + curTex.layer + " nodes: " + nodes[0].texture.layer + "," + nodes[1].texture.layer + "," + nodes[2].texture.layer + "," + nodes[3].texture.layer );

		// When no row matches, the error is logged and cell (0, 3) is used.
		return new Vector2( 0, 3 );
	}

	/// <summary>
	/// Bakes node heights into the model's local z and sets edge and corner normals so neighbouring
	/// tiles shade alike. It also stores each vertex's world x and z divided by 256 in the red and
	/// green of the vertex colour.
	/// </summary>
	void adjustVerts( GameObject go, TerrainNode[] nodes, int rot ) {
		MeshFilter meshFilter = ( MeshFilter )go.GetComponent( typeof( MeshFilter ) );

		Mesh mesh = meshFilter.mesh;
		Vector3[] vertices = mesh.vertices;
		Vector3[] normals = mesh.normals;

		// Puts the corners in loop order (0,0), (1,0), (1,1), (0,1).
		TerrainNode[] swizzleNodes = new TerrainNode[4];
		swizzleNodes[0] = nodes[0];
		swizzleNodes[1] = nodes[1];
		swizzleNodes[2] = nodes[3];
		swizzleNodes[3] = nodes[2];

		Vector3[] swizzleNormals = new Vector3[4];
		float[] swizzleHeights = new float[4];

		for ( int i = 0; i < 4; i++ ) {
			// (i - rot) mod 4 undoes the tile's quarter turns, so model corner i reads the world
			// node now sitting there.
			int id = i - rot < 0 ? 4 + ( i - rot ) : i - rot;
			// The normal is tilted into the model's z-up space, then turned back by the tile's
			// rotation.
			Quaternion rotation = Quaternion.AngleAxis( 90.0f, new Vector3( 1.0f, 0.0f, 0.0f ) );
			swizzleNormals[i] = rotation * swizzleNodes[id].normal;

			rotation = Quaternion.AngleAxis( rot * -90.0f, new Vector3( 0.0f, 0.0f, 1.0f ) );
			swizzleNormals[i] = rotation * swizzleNormals[i];

			swizzleHeights[i] = swizzleNodes[id].position.y;
		}

		Color[] colors = new Color[vertices.Length];

		Transform trans = go.transform;
		for ( int i = 0; i < vertices.Length; i++ ) {

			// Vertices on the tile's side edges lose their across-edge normal component, so both
			// neighbours agree along the seam.
			if ( GeneralHelper.NearlyEqual( vertices[i].x, -2f, 0.01f ) || GeneralHelper.NearlyEqual( vertices[i].x, 2f, 0.01f ) ) {
				normals[i] = new Vector3( 0, normals[i].y, normals[i].z );
				normals[i].Normalize();
			}
			if ( GeneralHelper.NearlyEqual( vertices[i].y, -2f, 0.01f ) || GeneralHelper.NearlyEqual( vertices[i].y, 2f, 0.01f ) ) {
				normals[i] = new Vector3( normals[i].x, 0, normals[i].z );
				normals[i].Normalize();
			}

			// Vertices at local z 5 get a straight-up normal.
			if ( GeneralHelper.NearlyEqual( vertices[i].z, 5f, 0.01f ) ) {
				normals[i] = new Vector3( 0, 0, 1f );
			}

			// The four model corners, at z 0 or -10, take the matching node normal. For example,
			// (-2, -2) uses slot 3, the same corner calculateHeight reads at UV (0, 0).
			if ( GeneralHelper.NearlyEqual3( vertices[i], new Vector3( -2, -2, 0 ), 0.01f ) || GeneralHelper.NearlyEqual3( vertices[i], new Vector3( -2, -2, -10 ), 0.01f ) ) {
				normals[i] = swizzleNormals[3];
			}
			if ( GeneralHelper.NearlyEqual3( vertices[i], new Vector3( 2, -2, 0 ), 0.01f ) || GeneralHelper.NearlyEqual3( vertices[i], new Vector3( 2, -2, -10 ), 0.01f ) ) {
				normals[i] = swizzleNormals[2];
			}
			if ( GeneralHelper.NearlyEqual3( vertices[i], new Vector3( 2, 2, 0 ), 0.01f ) || GeneralHelper.NearlyEqual3( vertices[i], new Vector3( 2, 2, -10 ), 0.01f ) ) {
				normals[i] = swizzleNormals[1];

			}
			if ( GeneralHelper.NearlyEqual3( vertices[i], new Vector3( -2, 2, 0 ), 0.01f ) || GeneralHelper.NearlyEqual3( vertices[i], new Vector3( -2, 2, -10 ), 0.01f ) ) {
				normals[i] = swizzleNormals[0];
			}

			// translate from the vertex coords ( which is between -2 and 2 ) to uv coords between 0 and 1
			Vector2 uv = new Vector2( ( vertices[i].x + 2.0f ) / 4.0f, ( vertices[i].y + 2.0f ) / 4.0f );
			// The interpolated node height is added to the model's own z, keeping its modelled
			// relief.
			vertices[i].z = calculateHeight( uv, swizzleHeights ) + vertices[i].z;

			Vector3 world = trans.TransformPoint( vertices[i] );
			colors[i] = new Color( world.x / 256.0f, world.z / 256.0f, 0.0f, 0.0f );
		}

		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.colors = colors;
		// Bounds must follow the moved vertices, or culling would use the flat model's box.
		mesh.RecalculateBounds();
	}

	// calculate a merged heights between both lows and highs
	float calculateHeight( Vector2 coords, float[] heights ) {
		float xLow = Mathf.Lerp( heights[3], heights[0], coords.y );
		float xHigh = Mathf.Lerp( heights[2], heights[1], coords.y );

		return Mathf.Lerp( xLow, xHigh, coords.x );
	}
}
