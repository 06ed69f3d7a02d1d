/*
 * Pairs an upgrade, looked up by type through the upgrade manager, with a value for each level.
 * Value returns the entry at the current level, which starts at 0 and must stay within the array.
 */
using UnityEngine;

public class UpgradeProperty
{
    private Upgrade upgrade;
    private float[] values;
    private int level;

    public UpgradeProperty(string type, float[] values)
    {
        this.upgrade = Main.UpgradeManager.GetUpgrade(type);
        this.values = values;
    }

    public string Name
    {
        get { return upgrade.Name; }
    }

    public string Type
    {
        get { return upgrade.Type; }
    }

    public float Value
    {
        get { return values[level]; }
    }

    public int Level
    {
        get { return level; }
        set { level = value; }
    }
}
