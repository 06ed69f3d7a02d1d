/*
 * Base class for panels that slide and fade in, wait, then slide and fade out. FadeIn and FadeOut
 * rebuild a TweenPosition on the panel and a TweenAlpha on each object registered through
 * AddAlphaElements. The TimeOut coroutine calls FadeOut after timeOut seconds. The position
 * tween's finish message then triggers FinishedFadeOut, which deactivates the panel. OnFadeOut
 * fires as the fade out starts, and OnFinishFadeOut fires after it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NotificationTweener : MonoBehaviour
{
    public delegate void FadeEvent();

    public FadeEvent OnFadeOut;
    public FadeEvent OnFinishFadeOut;

    public float fadeInDur = 0.3f;
    public float fadeOutDur = 0.8f;
    public float fadeOffset = 50f;
    public float timeOut = 4f;

    private Transform trans;
    protected bool timeOutRunning;
    private List<GameObject> alphaGo = new List<GameObject>();

    void Awake()
    {
        trans = transform;
    }

    void OnEnable()
    {
        // Unity stops coroutines when the GameObject is deactivated, so a timeout that was still
        // waiting restarts from the beginning when the panel is enabled again.
        if (timeOutRunning)
        {
            StartCoroutine(TimeOut());
        }
    }

    protected void AddAlphaElements(params GameObject[] alphaObjects)
    {
        alphaGo.AddRange(alphaObjects);
    }

    public virtual void Show()
    {
        NGUITools.SetActive(gameObject, true);
    }

    public virtual void Hide()
    {
        NGUITools.SetActive(gameObject, false);
    }

    public void FadeIn()
    {
        // Cancels any pending timeout; callers must start a new one if the panel should close by
        // itself.
        StopAllCoroutines();

        // The panel slides from fadeOffset (50 units up by default) down to its resting place
        // while fading from transparent to opaque.
        StartTweenPos(gameObject, fadeInDur, false, fadeOffset, 0, UITweener.Method.EaseOut);
        StartAlphaTween(0, 1, fadeInDur);

        NGUITools.SetActive(gameObject, true);

        SoundManager.Instance.PlayClip(SoundEffectClip.GUI_ATTENTIONGRABBER, 0.8f);
    }

    public void FadeOut()
    {
        StartTweenPos(gameObject, fadeOutDur, true, 0, fadeOffset, UITweener.Method.EaseIn);
        StartAlphaTween(1, 0, fadeOutDur);

        if (OnFadeOut != null)
        {
            OnFadeOut();
        }
    }

    protected IEnumerator TimeOut()
    {
        timeOutRunning = true;

        // WaitForSeconds uses scaled time, so this wait stalls while Time.timeScale is 0.
        yield return new WaitForSeconds(timeOut);

        FadeOut();

        timeOutRunning = false;
    }

    // all tween util methods
    void StartTweenPos(GameObject go, float duration, bool callFinished, float from, float to, UITweener.Method method)
    {
        // Any existing tween is destroyed and replaced, so each fade starts from its own from
        // value instead of resuming the previous tween.
        TweenPosition tPos = go.GetComponent<TweenPosition>();
        if (tPos != null)
        {
            Destroy(tPos);
        }
        tPos = go.AddComponent<TweenPosition>();
        tPos.method = method;
        tPos.from = new Vector3(0, from, 0);
        tPos.to = new Vector3(0, to, 0);
        tPos.duration = duration;
        tPos.eventReceiver = gameObject;
        if (callFinished)
        {
            // Only the fade out asks for the FinishedFadeOut message, which is sent by name to
            // this GameObject.
            tPos.callWhenFinished = "FinishedFadeOut";
        }
        tPos.Play(true);
    }

    void StartAlphaTween(float from, float to, float duration)
    {
        foreach (GameObject go in alphaGo)
        {
            StartTweenA(go, from, to, duration);
        }
    }

    void StartTweenA(GameObject go, float from, float to, float duration, float wait = 0f)
    {
        TweenAlpha tAlpha = go.GetComponent<TweenAlpha>();
        if (tAlpha != null)
        {
            Destroy(tAlpha);
        }
        tAlpha = go.AddComponent<TweenAlpha>();
        tAlpha.duration = duration;
        tAlpha.delay = wait;
        tAlpha.from = from;
        tAlpha.to = to;
    }

    protected virtual void FinishedFadeOut()
    {
        NGUITools.SetActive(gameObject, false);

        if (OnFinishFadeOut != null)
        {
            OnFinishFadeOut();
        }
    }

}
