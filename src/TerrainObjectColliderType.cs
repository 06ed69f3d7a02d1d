/// <summary>
/// The collider TerrainBuilder adds to a placed terrain tile, chosen by the tile's pattern.
/// </summary>
public enum TerrainObjectColliderType {
	None = 0,

	Straight = 1,

	Edge = 2,

	Corner = 3,

	DoubleEdge = 4,
}
