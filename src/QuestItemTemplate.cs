using UnityEngine;

/// <summary>
/// A door, button or shrine a level asks for: the prefab path under Models/, the section it belongs
/// to (null lets a shrine go into any section), the side of the square kept free of doodads
/// around it, the ground texture painted there, and for a door the index of the section's block
/// whose entrance it closes. QuestItemGenerator fills in block, position and rotation.
/// </summary>
public class QuestItemTemplate
{
	public string path;
	public LevelSection section;
	public float areaSize;
	public float rotationOffset;
	public TerrainTexture groundTexture;
	public int blockIndex;

	public MapBlock block;
	public Vector3 position;
	public Quaternion rotation;

	public QuestItemTemplate(string path, LevelSection section, float areaSize, int blockIndex = 0) : this(path, section, areaSize, 0f, null, blockIndex)
	{
	}

	public QuestItemTemplate(string path, LevelSection section, float areaSize, TerrainTexture groundTexture) : this(path, section, areaSize, 0f, groundTexture, 0)
	{
	}

	/// <summary>
	/// rotationOffset is added, in degrees around y, to the rotation the item gets from its block.
	/// </summary>
	public QuestItemTemplate(string path, LevelSection section, float areaSize, float rotationOffset, TerrainTexture groundTexture, int blockIndex = 0)
	{
		this.path = path;
		this.section = section;
		this.areaSize = areaSize;
		this.rotationOffset = rotationOffset;
		this.groundTexture = groundTexture;
		this.blockIndex = blockIndex;
	}
}
