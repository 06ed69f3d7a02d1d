using UnityEngine;

/// <summary>
/// One path query, handed to the worker thread and later read back for its result.
/// </summary>
public class PathRequest
{
    private Vector2 startPos;
    private Vector2 endPos;
    private MovingObject caller;
    private volatile bool isSolved;
    private RunicRampage.Path calculatedPath;

    public PathRequest(Vector2 startPos, Vector2 endPos, MovingObject caller)
    {
        this.startPos = startPos;
        this.endPos = endPos;
        this.caller = caller;
    }

    public void SolveRequest(RunicRampage.Path path)
    {
        // Path is stored before the flag is raised, so a reader on another thread that sees IsSolved
        // also sees CalculatedPath.
        calculatedPath = path;
        isSolved = true;
    }

    public RunicRampage.Path CalculatedPath { get { return calculatedPath; } }
    public bool IsSolved { get { return isSolved; } }
    public MovingObject Caller { get { return caller; } }
    public Vector2 EndPos { get { return endPos; } }
    public Vector2 StartPos { get { return startPos; } }
}
