/*
 * Fades the _OutlineColor of the first child skinned mesh from its starting colour to the same
 * colour with zero alpha over dieDuration seconds, then removes this component. Start removes it
 * at once when there is no such mesh or its material lacks that property.
 */
using UnityEngine;

public class DieSilhouetteEffect : MonoBehaviour
{
    const float dieDuration = 1f;

    SkinnedMeshRenderer meshRenderer;
    Color initColor, targetColor;
    float process;

    void Start()
    {
        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        if (meshRenderer != null && meshRenderer.material.HasProperty("_OutlineColor"))
        {
            initColor = meshRenderer.material.GetColor("_OutlineColor");
            targetColor = initColor;
            targetColor.a = 0f;
        }
		else
		{
			Destroy(this);	
		}
    }

    void Update()
    {
        // Progress is capped at 1, so the exact check on 1 below is reached once the fade has
        // finished.
        process = Mathf.Min(1f, process + Time.deltaTime / dieDuration);
		
		Color newColor = Color.Lerp(initColor, targetColor, process);
		meshRenderer.material.SetColor("_OutlineColor", newColor);
		
		if (process == 1) Destroy(this);
    }
}
