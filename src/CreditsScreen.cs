/*
 * Plays the credits as a timed slideshow. Start loads every credit node into CreditEntry records.
 * UpdateCredits shows the entry at currentCreditsIndex, picks its illustration and label position,
 * fades the overlay away and starts the Wait timer. Wait fades back out and calls UpdateCredits
 * for the next entry, and a skip click or controller button jumps ahead the same way. After the
 * last entry the screen fades to black and returns to the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using InControl;

public class CreditsScreen : MonoBehaviour
{
	public UILabel labelHeadline;
	public UILabel labelNames;
	public UISprite backgroundIllu;
	public Transform labelContainer;
	public UISprite overlay;
	public ButtonHandler skipButton;
	public int waitTime = 0;

	/// <summary>
	/// Vertical range for the names: one name sits at minY and maxLines names sit at maxY.
	/// </summary>
	public int minY = -135;
	public int maxY = 17;
	public int maxLines = 6;
	public float fadeInTime = 1f;
	public float fadeOutTime = 0.5f;

	private List<CreditEntry> credits = new List<CreditEntry>();
	private int currentCreditsIndex = 0;
	private float fadeTarget = 1;
	/// <summary>
	/// 1 means the content is fully visible; the overlay alpha is 1 - fadeVal.
	/// </summary>
	private float fadeVal = 1;
	private bool skipEnabled = true;
	private Vector3 containerPos;

	void Start()
	{
		Main.XPath.Reset();
		Main.XPath.GoToNext("credits");

		XPathNodeIterator result = Main.XPath.Nav.Select("credit");
		foreach (XPathNavigator nav in result)
		{
			XpathHelper helper = new XpathHelper(nav);

			CreditEntry entry = new CreditEntry(helper.GetAttribute("type"), helper.GetLang("headline"));

			XPathNodeIterator names = helper.Nav.Select("name");
			foreach (XPathNavigator name in names)
			{
				entry.names.Add(name.InnerXml);
			}

			credits.Add(entry);
		}

		containerPos = labelContainer.localPosition;
		skipButton.OnClickEvent = ClickedSkip;
		UpdateCredits();
	}

	private void ClickedSkip()
	{
		if (skipEnabled)
			UpdateCredits();
	}

	void Update()
	{
		// Steps toward the target at 1/fadeInTime or 1/fadeOutTime per second. The clamp lands
		// exactly on 0 or 1, which makes the two values equal and stops the fade.
		if (fadeTarget != fadeVal)
		{
			fadeVal += (fadeTarget > fadeVal) ? Time.deltaTime / fadeInTime : (Time.deltaTime / fadeOutTime) * -1f ;
			fadeVal = Mathf.Clamp(fadeVal, 0, 1);
			ApplyFade();
		}

		// controller
		var inputDevice = InputManager.ActiveDevice;
		if (Options.UseController && inputDevice != null)
		{
			if (inputDevice.Action1.WasPressed)
				ClickedSkip();
		}
	}

	private IEnumerator Wait()
	{
		// Runs up to its first yield inside StartCoroutine, before UpdateCredits increments the
		// index, so it still reads the entry on screen. Entries with fewer than four names lose
		// one second per missing name; for example, waitTime 6, fadeOutTime 0.5 and 2 names give 6
		// - 0.5 - 2 = 3.5 s.
		int subTime = Mathf.Max(0, 4 - credits[currentCreditsIndex].names.Count);
		yield return new WaitForSeconds(waitTime - fadeOutTime - subTime);

		// By now the index points past the shown entry. After the last entry the fade-out is
		// skipped and UpdateCredits goes straight to ReturnToMain.
		if (currentCreditsIndex < credits.Count)
		{
			fadeTarget = 0;
			yield return new WaitForSeconds(fadeOutTime);
		}

		UpdateCredits();
	}

	private void ApplyFade()
	{
		overlay.alpha = 1 - fadeVal;
	}

	private void UpdateCredits()
	{
		// Cancels a pending Wait, so a skip does not advance twice.
		StopAllCoroutines();

		int index = currentCreditsIndex;
		if (index >= credits.Count)
		{
			// Blocks further skips, so ReturnToMain is not restarted.
			skipEnabled = false;
			StartCoroutine(ReturnToMain());
			return;
		}

		fadeVal = 0;
		fadeTarget = 1;
		ApplyFade();

		labelHeadline.text = credits[index].headline.ToUpper();
		labelNames.text = string.Join("\n", credits[index].names.ToArray());
		labelContainer.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		float offsetX = 0;
		// Places the names by count. With minY -135, maxY 17 and maxLines 6, three names give t =
		// 2/5 and y = -135 + 0.4 * 152 = -74.2. Mathf.Lerp clamps t, so more than six names stay
		// at maxY.
		float y = (float)credits[index].names.Count - 1;
		float offsetY = Mathf.Lerp((float)minY, (float)maxY, (y / (float)(maxLines - 1)));

		switch (credits[index].type)
		{
			// The game entry folds its names into the headline in black and places the block low,
			// ignoring the computed y.
			case "game": backgroundIllu.spriteName = "game"; labelContainer.localScale = new Vector3(1, 1, 1); labelHeadline.text += "\n[000000]" + labelNames.text; labelNames.text = ""; offsetY = -320; break;
			case "programming": backgroundIllu.spriteName = "shaman"; offsetX = -185; break;
			case "art": backgroundIllu.spriteName = "satyr"; offsetX = 130; break;
			case "interface": backgroundIllu.spriteName = "oger"; offsetX = -200; break;
			case "illustration": backgroundIllu.spriteName = "dragonqueen"; offsetX = 150; break;
			case "sound": backgroundIllu.spriteName = "rune"; offsetX = -166; break;
			default: NGUITools.SetActive(backgroundIllu.gameObject, false); break;
		}
		labelContainer.localPosition = new Vector3(offsetX, offsetY, containerPos.z);

		StartCoroutine(Wait());
		currentCreditsIndex++;
	}

	/// <summary>
	/// Waits out the two-second fade before switching screens.
	/// </summary>
	private IEnumerator ReturnToMain()
	{
		Main.FadingSequence.FadeOut(2, Color.black);
		yield return new WaitForSeconds(2);
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.MainMenu);
	}

	private struct CreditEntry
	{
		public string type;
		public string headline;
		public List<string> names;

		public CreditEntry(string type, string headline)
		{
			this.type = type;
			this.headline = headline;
			this.names = new List<string>();
		}
	}
}
