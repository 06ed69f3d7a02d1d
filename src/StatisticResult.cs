/*
 * Shows one labelled statistic value with an optional row of result thumbs, then raises
 * OnFinished. Init fills the labels and thumbs and leaves the object hidden. Show makes it
 * visible. When animated, Show plays both sounds and starts Wait, which pauses 0.2 s for runes or
 * 0.5 s otherwise, then calls ShowThumbs. ShowThumbs staggers the thumbs and starts WaitForFinish,
 * which raises OnFinished after the stored timeout. A non-animated Show stops pending coroutines
 * and raises OnFinished at once.
 */
using UnityEngine;
using System.Collections;

[SLua.CustomLuaClass]
public class StatisticResult : MonoBehaviour {

	public delegate void StatisticResultEvent();

	public StatisticResultEvent OnFinished;
	public UILabel label;
	public UILabel labelHiLite;
	public UILabel valueLabel;
	public GameObject thumbContainer;
	public StatisticResultThumb[] thumbs;
	public SoundEffectClip soundEffect = SoundEffectClip.GUI_FORGEUPGRADE;
	public SoundEffectClip additionalSound = SoundEffectClip.NONE;

	public bool isRunes = false;



	bool showThumbs = false;
	float timeout = 0;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void Init(string label, string value, bool showThumbs = false, params Statistic.ScoreResult[] result) {
		this.label.text = Main.XPath.GetLang (label);
		if(labelHiLite != null) {
			labelHiLite.text = this.label.text;
		}
		valueLabel.text = value;
		this.showThumbs = showThumbs;
		if(thumbContainer != null) {
			NGUITools.SetActive (thumbContainer, showThumbs);
			for(int i = 0; i<thumbs.Length; i++) {
				// Thumbs with no matching result are hidden: with 3 thumbs and 2 results, thumb 2
				// gets Init(true).
				if (i <= result.Length-1) {
					thumbs [i].Init (result [i]);
				} else {
					thumbs [i].Init (true);
				}
			}
		}
		// The object stays inactive until Show is called.
		NGUITools.SetActive (this.gameObject, false);
	}

	public void Show(bool animated = true) {
		NGUITools.SetActive (this.gameObject, true);
		if(animated) {
			SoundManager.Instance.PlayClip(soundEffect, 0.8f);
			SoundManager.Instance.PlayClip(additionalSound, 0.8f);
			StartCoroutine ("Wait");
		} else {
		  	// Stopping coroutines cancels any pending Wait or WaitForFinish, so OnFinished is not
		  	// raised a second time by them.
		  	StopAllCoroutines ();
			ShowThumbs(false);
		}
	}

	public IEnumerator Wait() {
		float wait = isRunes ? 0.2f : 0.5f;
		yield return new WaitForSeconds (wait);
		ShowThumbs ();
	}

	void ShowThumbs(bool animated = true) {
		float timeOut = 1f;
		float waitTime = 0.5f;
		if(isRunes)
		{
			timeOut = 0;
			waitTime = 0f;
		}
		if(showThumbs) {
			for (int i = 0; i<thumbs.Length; i++) {
				// The delays step by waitTime: with 3 thumbs they are 0, 0.5 and 1.0 s, or all 0
				// for runes.
				thumbs [i].Show (animated, waitTime*i);
			}
		}
		if (animated) {
			// WaitForFinish reads this field, so it must be set before the coroutine starts.
			this.timeout = timeOut;
			StartCoroutine ("WaitForFinish");
		} else {
			if(OnFinished != null) {
				OnFinished();
			}
		}
	}

	IEnumerator WaitForFinish() {
		yield return new WaitForSeconds (timeout);
		if(OnFinished != null) {
			OnFinished();
		}
	}
}
