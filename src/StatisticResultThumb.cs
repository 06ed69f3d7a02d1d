/*
 * Shows one result slot: either a thumb sprite when the score was achieved, or a label with the
 * required value. Init(result) stores the achieved flag and the text. Init(bool) deactivates the
 * slot and sets the hidden flag, which makes Show return early. Show sets the final visibility at
 * once, or starts ShowAnimated. After the delay, ShowAnimated swaps the label for the sprite and
 * tweens the sprite's scale.
 */
using UnityEngine;
using System.Collections;

[SLua.CustomLuaClass]
public class StatisticResultThumb : MonoBehaviour {

	public UISprite thumb;
	public UILabel thumbLabel;

	public float tweenDuration = 0.2f;

	bool achieved = false;
	float delay = 0f;
	bool animated = false;
	bool hidden = false;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void Init(Statistic.ScoreResult result) {
		NGUITools.SetActive (thumb.gameObject, false);
		achieved = result.achieved;
		thumbLabel.text = result.requiredStr;
	}

	public void Init(bool hidden) {
		NGUITools.SetActive (this.gameObject, false);
		this.hidden = hidden;
	}

	public void Show(bool animated = true, float delay = 0) {
		if(hidden) {
			return;
		}
		NGUITools.SetActive (this.gameObject, true);
		this.animated = animated;
		if(animated) {
			this.delay = delay;
			StartCoroutine (ShowAnimated ());
		} else {
			// Cancels a pending ShowAnimated so it cannot later override the state set here.
			StopAllCoroutines ();
			NGUITools.SetActive (thumbLabel.gameObject, !achieved);
			NGUITools.SetActive (thumb.gameObject, achieved);
		}
	}

	private IEnumerator ShowAnimated() {
		yield return new WaitForSeconds (delay);
		// Only achieved thumbs change after the delay; otherwise the label stays as it is.
		if(achieved) {
			NGUITools.SetActive (thumbLabel.gameObject, false);
			Vector3 pos = thumb.transform.localPosition;
			// The z offset grows with the delay, e.g. a delay of 1.0 moves z by -5.
			pos.z -= delay*5f;
			thumb.transform.localPosition = pos;
			if(animated) {
				SoundManager.Instance.PlayClip(SoundEffectClip.GUI_THUMBSUP, 0.8f);
				Vector3 toScale = thumb.transform.localScale;
				TweenScale tween = thumb.gameObject.AddComponent<TweenScale> ();
				tween.method = UITweener.Method.EaseIn;
				// The tween shrinks the sprite from three times its current scale back to that
				// scale over tweenDuration.
				tween.from = toScale * 3f;
				tween.to = toScale;
				tween.duration = tweenDuration;
			}
			NGUITools.SetActive (thumb.gameObject, true);

		}
	}

	public bool Achieved {
		get {
			return achieved;
		}
	}
}
