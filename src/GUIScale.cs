using UnityEngine;

public class GUIScale : MonoBehaviour {

	// Use this for initialization
	void Start () {
		ApplyScale();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Wide uses a 320 reference height and Narrow 360. Other aspects, or no UIRoot, leave it
	/// unchanged.
	/// </summary>
	public void ApplyScale(){
		UIRoot uiRoot = GetComponent<UIRoot>();

		if(uiRoot != null){
			if(Options.DisplayAspect == Options.Aspect.Wide){
				uiRoot.manualHeight = 320; 
			}else if(Options.DisplayAspect == Options.Aspect.Narrow){
				uiRoot.manualHeight = 360;
			}
		}
	}
}
