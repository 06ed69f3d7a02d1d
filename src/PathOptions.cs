/// <summary>
/// Flags and a distortion amount that steer path generation for a level.
/// </summary>
public class PathOptions {
    public float pathDistortion;
    public bool closePathHoles;
    public bool forcePathTroughConnector;
	public bool doubleWidth;
}
