/*
 * Swaps the Georgia and Roboto fonts for the variants that match the language suffix. UpdateFonts
 * loads each prefab from Resources and sets it as the replacement on the reference fonts.
 */
using UnityEngine;

public class FontLocalizer : MonoBehaviour {

    public UIFont georgiaReference;
    public UIFont robotoReference;

    private void Start() {

    }
    private void Update() {

    }
    public void UpdateFonts() {
        Debug.Log("Updating fonts: " + Options.Language);

        string  suffix = Props.LANG_ATLAS_SUFFIX;
        // If no prefab exists at that Resources path, Load returns null and GetComponent throws.
        UIFont font = Resources.Load<GameObject>("Fonts/Georgia" + suffix).GetComponent<UIFont>();
        georgiaReference.replacement = font;
        UIFont font2 = Resources.Load<GameObject>("Fonts/Roboto" + suffix).GetComponent<UIFont>();
        robotoReference.replacement = font2;
    }
}
