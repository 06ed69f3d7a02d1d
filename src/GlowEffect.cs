/*
 * Sets a renderer's _Emission colour each frame from the blend slider. The slider picks a point
 * along a chain of colours: the emissive colour at Start first, then blendColors in order. It
 * interpolates linearly between the two neighbouring entries.
 */
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
    [Range(0.0f, 1.0f)]
    public float blend;
    public Color[] blendColors;

    Renderer meshRenderer;
    Color emissiveColor;

    Color[] colors;

    void Start()
    {
        meshRenderer = GetComponent<Renderer>();

        if (meshRenderer != null)
        {
            colors = new Color[blendColors.Length + 1];
            // emissiveColor has not been assigned yet at this point, so the first stop is a
            // default Color.
            colors[0] = emissiveColor;
            for (int i = 1; i <= blendColors.Length; i++)
            {
                colors[i] = blendColors[i - 1];
            }
        }
    }

    void Update()
    {
        if (meshRenderer != null)
        {
            // Example: three blendColors give four stops, and blend 0.5 maps to 1.5, so index 1
            // with a halfway blend into index 2. Blend 1 gives index 3, which takes the else
            // branch.
            int colInd = Mathf.FloorToInt((colors.Length - 1) * blend);
            float interpl = (colors.Length - 1) * blend - colInd;

            if (colInd + 1 < colors.Length)
            {
                emissiveColor = Color.Lerp(colors[colInd], colors[colInd + 1], interpl);
            }
            else
            {
                emissiveColor = colors[colors.Length - 1];
            }

            meshRenderer.material.SetColor("_Emission", emissiveColor);
        }
    }
}
