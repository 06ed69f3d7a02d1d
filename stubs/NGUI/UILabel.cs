// Stand-in for the UI toolkit's (NGUI 2.x) UILabel: a widget that keeps its text and line width.
// Nothing is printed, so relativeSize is an estimate (see below).
using UnityEngine;

public class UILabel : UIWidget
{
	private string mText = "";
	private int mLineWidth = 0;

	public string text { get { return mText; } set { mText = value != null ? value : ""; } }

	/// <summary>Maximum line width in pixels, 0 for none.</summary>
	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }

	/// <summary>
	/// Printed size relative to the font size (one line is 1 high). With no font metrics here,
	/// every character counts as half a line height wide: "abcd" on one line gives (2, 1).
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int longest = 0;
			foreach (string line in lines) if (line.Length > longest) longest = line.Length;
			return new Vector2(longest * 0.5f, lines.Length);
		}
	}
}
