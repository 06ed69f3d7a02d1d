using System.Collections.Generic;

/// <summary>
/// The quest items a level definition asks for, by kind. QuestItemGenerator places and spawns
/// them: doors and buttons under "QuestItems", shrines under "Shrines".
/// </summary>
public class QuestItemManager
{
	public List<QuestItemTemplate> doors = new List<QuestItemTemplate>();
	public List<QuestItemTemplate> buttons = new List<QuestItemTemplate>();
	public List<QuestItemTemplate> shrines = new List<QuestItemTemplate>();
}
