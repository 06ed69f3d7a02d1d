/*
 * Shows the combo popup: the hit count as "Nx" with an optional description line, and two decals
 * that frame it. Show makes every widget opaque and starts a tween-in in which the decals slide to
 * rest and the label container pulses in scale. hide fades the widgets out while pushing the
 * decals apart. While the popup is visible, the decals also drift apart steadily over the combo
 * cooldown, so their spread shows how much time is left.
 */
using UnityEngine;

public class ComboDisplay : MonoBehaviour {
	
	public float showTime = 0.4f;
	public float hideTime = 0.4f;
	public float scaleFactor = 0.2f;
	public float decalFadeInOffset = 10f;
	public float decalFadeOutOffset = 15f;
	public float decalDecayOffset = 20f;
	
	public UILabel numberLabel, numberLabelBG;
	public UILabel descriptionLabel, descriptionLabelBG;
	public UISprite decalUpper, decalLower;
	public Transform labelContainer;
	
	UIWidget[] widgets;
	
	/// <summary>
	/// Starts true, so no decay runs and hide is ignored before the first Show.
	/// </summary>
	bool isOut = true;
	float startTime;
	float curTime;
	bool tweenIn, tweenOut;
	
	float decalDecayDuration;
	
	Vector3 originalScale;
	Vector3 decalUpperPos, decalLowerPos;
	
	string displayText = string.Empty;
	/// <summary>
	/// One-shot: the next Show uses displayText instead of the rage text and clears this flag.
	/// </summary>
	bool textDisplay = false;
	
	void Start () {
		originalScale = labelContainer.localScale;
		decalUpperPos = decalUpper.transform.localPosition;
		decalLowerPos = decalLower.transform.localPosition;
		widgets = GetComponentsInChildren<UIWidget>();
		SetWidgetAlpha(0, widgets);
	}
	
	/// <summary>
	/// A count of 0 or less is ignored. The default of float.MaxValue makes the decay step
	/// effectively zero.
	/// </summary>
	public void Show(int comboCount, bool rageMode, string ragemodeText, float comboCooldownDuration=float.MaxValue){
		if(comboCount > 0) {
			string value;
			numberLabelBG.text = numberLabel.text = value = comboCount.ToString()+"x";
			if(textDisplay){
				descriptionLabelBG.text = descriptionLabel.text = value = displayText;
				descriptionLabel.gameObject.SetActive(true);
				descriptionLabelBG.gameObject.SetActive(true);
				
				textDisplay = false;
			}else if(rageMode){
				descriptionLabelBG.text = descriptionLabel.text = value = ragemodeText;
				descriptionLabel.gameObject.SetActive(true);
				descriptionLabelBG.gameObject.SetActive(true);
			}else{
				descriptionLabel.gameObject.SetActive(false);
				descriptionLabelBG.gameObject.SetActive(false);
			}
			
			tweenIn = true;
			tweenOut = false;
			isOut = false;
			startTime = Time.time;
			decalDecayDuration = comboCooldownDuration;
			
			SetWidgetAlpha(1, widgets);
		}
	}

	public void ShowText(string msg){
		displayText = msg;
		textDisplay = true;
	}
	
	public void hide(){
		if(!tweenOut && !isOut){
			tweenOut = true;
			tweenIn = false;
			startTime = Time.time;
		}
	}
	
	void Update () {
		if(tweenIn){
			// Example: showTime 0.4 and 0.2s elapsed give 0.5, so each decal sits 10 × 0.5 = 5
			// units off its rest position.
			float percent = (Time.time - startTime) / showTime;
			if(percent > 1){
				tweenIn = false;
				percent = 1;
			}
			decalUpper.transform.localPosition = new Vector3(decalUpperPos.x+decalFadeInOffset*(1-percent), decalUpperPos.y, decalUpperPos.z);
			decalLower.transform.localPosition = new Vector3(decalLowerPos.x-decalFadeInOffset*(1-percent), decalLowerPos.y, decalLowerPos.z);
			
			// The sine maps 0 to 0, 0.5 to 1 and 1 to 0, so the container grows to 1 + scaleFactor
			// (1.2x) at mid-tween and returns.
			percent = Mathf.Sin(percent*Mathf.PI);
			
			Vector3 scale = labelContainer.localScale;
			scale.x = originalScale.x + scaleFactor*originalScale.x*percent;
			scale.y = originalScale.y + scaleFactor*originalScale.y*percent;
			labelContainer.localScale = scale;
			
		}else if(tweenOut){
			float percent = (Time.time - startTime) / hideTime;
			if(percent > 1){
				tweenOut = false;
				isOut = true;
				percent = 1;
			}
			
			// Inverted so alpha runs from 1 to 0 over hideTime.
			percent = 1-percent;
			
			SetWidgetAlpha(percent*1, widgets);
			// Fade-out offsets build on the current position each frame and scale with timeScale.
			decalUpper.transform.localPosition = new Vector3(decalUpper.transform.localPosition.x-decalFadeOutOffset*(1-percent)*Time.timeScale, decalUpperPos.y, decalUpperPos.z);
			decalLower.transform.localPosition = new Vector3(decalLower.transform.localPosition.x+decalFadeOutOffset*(1-percent)*Time.timeScale, decalLowerPos.y, decalLowerPos.z);
		}
		
		if(!isOut){
			//decay
			float decayStep = decalDecayOffset/decalDecayDuration*Time.deltaTime;
			decalUpper.transform.localPosition = new Vector3(decalUpper.transform.localPosition.x-decayStep, decalUpperPos.y, decalUpperPos.z);
			decalLower.transform.localPosition = new Vector3(decalLower.transform.localPosition.x+decayStep, decalLowerPos.y, decalLowerPos.z);
		}
	}
	
	void SetWidgetAlpha(float alpha, params UIWidget[] widgets){
		foreach(UIWidget widget in widgets){
			Color c = widget.color;
			c.a = alpha;
			widget.color = c;
		}
	}
	
	void UpdateDecoration(){
		
	}
}
