/*
 * Creates one slot per character attribute before running the base initialization.
 */
using UnityEngine;

public class CharacterSlotManager : ItemSlotManager 
{
    public override void Init ()
    {
        
        CreateSlots(Main.CharacterStatsManager.Attributes.Count);
        base.Init();
    }
}
