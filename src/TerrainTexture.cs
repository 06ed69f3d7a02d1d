/*
 * Holds data for one terrain texture: layer, a noise threshold tested when texture maps are built,
 * tileset position, base flag and footstep sound.
 */
using UnityEngine;

public class TerrainTexture
{
	public int layer;
	public float mapVal;
	public Vector2 tilesetPos;
    public bool isBaseTexture;
    public SoundType soundType;

    public TerrainTexture(int layer, float mapVal, Vector2 tilesetPos, bool isBaseTexture = false, SoundType soundType = SoundType.Footstep_Gravel)
	{
		this.layer      = layer;
		this.mapVal     = mapVal;
		this.tilesetPos = tilesetPos;
        this.isBaseTexture = isBaseTexture;
        this.soundType = soundType;
	}


}
