/*
 * Stores an int blocksBuild and a MapBlockTemplate list; the constructor keeps the given list
 * reference rather than a copy.
 */
using System.Collections.Generic;

public class ErrorReport {
    public int blocksBuild;
    public List<MapBlockTemplate> blocksLeft;

    public ErrorReport(int blocksBuild, List<MapBlockTemplate> blocksLeft) {
        this.blocksBuild = blocksBuild;
        this.blocksLeft = blocksLeft;
    }
}
