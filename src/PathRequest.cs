using UnityEngine;

/// <summary>
/// One path query, handed to the worker thread and later read back for its result.
/// </summary>
public class PathRequest
{
    private Vector2 startPos;
    private Vector2 endPos;
    private MovingObject caller;
    private bool isSolved;
    private RunicRampage.Path calculatedPath;

    public PathRequest(Vector2 startPos, Vector2 endPos, MovingObject caller)
    {
        this.startPos = startPos;
        this.endPos = endPos;
        this.caller = caller;
    }

    public void SolveRequest(RunicRampage.Path path)
    {
        // Flagged before the path is stored, so a reader on another thread may see IsSolved while
        // CalculatedPath is still null.
        isSolved = true;
        calculatedPath = path;
    }

    public RunicRampage.Path CalculatedPath { get { return calculatedPath; } }
    public bool IsSolved { get { return isSolved; } }
    public MovingObject Caller { get { return caller; } }
    public Vector2 EndPos { get { return endPos; } }
    public Vector2 StartPos { get { return startPos; } }
}
