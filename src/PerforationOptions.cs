/// <summary>
/// Tuning for perforation: a per-section chance, a tile-count range, a minimum bounding area and
/// the hole tile type.
/// </summary>
public class PerforationOptions {

	public enum PerforationType {
		Deeps,
		Cliffs
	}

	public float chanceToPerforate = 0.3f;
	public int minTilesToPerforate = 5;
	public int maxTilesToPerforate = 5;

	public int minBlockSizeToPerforate = 300;

	public PerforationType type = PerforationType.Deeps;
}
