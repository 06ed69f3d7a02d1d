/*
 * Caches the main, specular and emission colours read on Awake from the first skinned mesh in its
 * children, so other code can read them later, and stores a BlockColorChange flag for other code
 * to set and read.
 */
using UnityEngine;


public class MaterialColorData : MonoBehaviour
{
    private Color mainColor;
    private Color specColor;
    private Color emissiveColor;

    private bool blockColorChange;

    private void Awake()
    {
        // Needs a SkinnedMeshRenderer on this object or a child; only the first one found is read.
        var smr = GetComponentInChildren<SkinnedMeshRenderer>();
        mainColor = smr.material.GetColor("_Color");
        specColor = smr.material.GetColor("_SpecColor");
        emissiveColor = smr.material.GetColor("_Emission");
    }

    public Color MainColor
    {
        get
        {
            return mainColor;
        }
    }

    public Color SpecColor
    {
        get
        {
            return specColor;
        }
    }

    public Color EmissiveColor
    {
        get
        {
            return emissiveColor;
        }
    }

    public bool BlockColorChange
    {
        get
        {
            return blockColorChange;
        }
        set
        {
            blockColorChange = value;
        }
    }
}
