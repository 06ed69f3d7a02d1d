/*
 * Hit flash. The child skinned mesh's main colour starts at white and its emission at red, then
 * both ease back linearly to the colours in MaterialColorData over 0.3 s. The component then
 * removes itself. It removes itself at Start if colour changes are blocked.
 */
using UnityEngine;

public class HitEffect : MonoBehaviour
{

    const float hitDuration = 0.3f;

    public float process;

    float hitTime;
    SkinnedMeshRenderer meshRenderer;
    MaterialColorData data;

    void Start()
    {
        data = GetComponent<MaterialColorData>();
        if (data == null) data = gameObject.AddComponent<MaterialColorData>();
        hitTime = Time.time;
        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();

        if (data.BlockColorChange)
			Destroy(this);
    }

    void Update()
    {
        process = Mathf.Clamp01((Time.time - hitTime) / hitDuration);

        // At process 0.5 each colour is halfway between the flash colour and the stored colour.
        Color colMain = data.MainColor + (Color.white - data.MainColor) * (1f - process);
        Color colEmissive = data.EmissiveColor + (Color.red - data.EmissiveColor) * (1f - process);

        meshRenderer.material.SetColor("_Color", colMain);
        meshRenderer.material.SetColor("_Emission", colEmissive);

        if (process == 1) Destroy(this);
    }

    /// <summary>
    /// Restarting the timer lets a repeated hit extend the flash instead of adding another
    /// component.
    /// </summary>
    public void Reset()
    {
        hitTime = Time.time;
    }
}
