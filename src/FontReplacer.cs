/*
 * Redirects each reference font to its HD counterpart by matching list index.
 */
using System.Collections.Generic;
using UnityEngine;

public class FontReplacer : MonoBehaviour {
    public List<UIFont> referenceFonts;
    public List<UIFont> SDFonts;
    public List<UIFont> HDFonts;
    public int HDResolutionCutOff = 960;
	
	void Awake () {
        // HDFonts needs at least as many entries as referenceFonts.
        for (var i = 0; i < referenceFonts.Count; i++)
        {
            referenceFonts[i].replacement = HDFonts[i];
        }
	}	
}
