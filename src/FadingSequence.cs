/*
 * Draws a full-screen tinted overlay in OnGUI whose alpha moves linearly toward a target. Init
 * must run first, because ApplyColor writes into the texture it creates. FadeOut goes from 0 to 1,
 * FadeIn from 1 to 0, and SetColor holds at full alpha. OnFinished fires on arrival.
 * WaitForNextLevel freezes the tween until a level has loaded.
 */
using UnityEngine;

public class FadingSequence : MonoBehaviour
{
	public delegate void FadingEvent();
	public FadingEvent OnFinished;
	
	private Texture2D texture;

	private float alphaValue;
	private float targetValue;
	
	private bool finished = true;
	
	private bool waitForNextLevel;
	
	private float tweenDuration = .9f;

	public void Init()
	{
		texture = new Texture2D (1, 1);
		texture.SetPixel (1, 1, Color.black);
		texture.Apply ();
	}
	
	void ApplyColor(Color newCol)
	{
		texture.SetPixel(1, 1, newCol);
		texture.Apply();
	}
	
	void Update()
	{
		// This keeps updating until the current fade has reached its target and reported it.
		if(!finished)
			UpdateValue();
	}
	
	void OnGUI()
	{
		drawGui();
	}

	/// <summary>
	/// A loaded level releases a pause set by WaitForNextLevel.
	/// </summary>
	void OnLevelWasLoaded(int index)
	{
		waitForNextLevel = false;
	}
	
	void UpdateValue()
	{
		if(waitForNextLevel)
			return;
		
		//Arrived at target
		if(Mathf.Abs(targetValue-alphaValue) < Time.deltaTime/tweenDuration)
		{
			alphaValue = targetValue ;
			finished = true;
			
			if(OnFinished!=null)
			{
				// OnFinished runs once when the value arrives at its target.
				OnFinished();
			}
		}
		else
		{
			alphaValue += Time.deltaTime/tweenDuration * Mathf.Sign(targetValue-alphaValue);
		}
	}

	void drawGui()
	{
		if(alphaValue > 0 && texture != null)
		{
			// GUI.color scales the texture's alpha, so the overlay is fully opaque only at
			// alphaValue 1.
			GUI.color = new Color(1, 1, 1, alphaValue );
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);
		}
	}
	
	public void FadeOut(float dur)
	{
		FadeOut(dur, Color.black);
	}
	
	public void FadeOut(float dur, Color fadeCol)
	{
		ApplyColor(fadeCol);
		tweenDuration = dur;
		alphaValue = 0;
		targetValue = 1;
		finished = false;
	}
	
	public void FadeIn(float dur)
	{
		FadeIn(dur, Color.black);
	}
	
	public void FadeIn(float dur, Color fadeCol)
	{
		ApplyColor(fadeCol);
		tweenDuration = dur;
		alphaValue = 1;
		targetValue = 0;
		finished = false;
	}
	
	/// <summary>
	/// The target equals the start value, so the next unpaused Update finishes at once and fires
	/// OnFinished.
	/// </summary>
	public void SetColor(Color col)
	{
		ApplyColor(col);
		alphaValue = 1;
		targetValue = 1;
		finished = false;
	}
	
	public void WaitForNextLevel()
	{
		waitForNextLevel = true;
	}
}
