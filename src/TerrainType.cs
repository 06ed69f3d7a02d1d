/// <summary>
/// What a terrain node is. Ground, Cliff and CliffDeep come from the map cells (TerrainGenerator);
/// perforation turns ground into Deep or Chasm. The tile patterns of TerrainBuilder are made of
/// these values.
/// </summary>
public enum TerrainType {
	Empty = 0,

	Ground = 1,

	Cliff = 2,

	CliffDeep = 3,

	Wall = 4,

	WallDeep = 5,

	Deep = 6,

	Chasm = 7,
}
