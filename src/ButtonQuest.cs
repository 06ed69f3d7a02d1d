/*
 * A quest that is met once every button in a section before the target section is either pressed
 * or already marked quest-completed. InitQuest loads the texts and collects the buttons.
 * IsQuestTargetComplete rebuilds remainingButtons on each call, and HasGoalPosition and
 * GoalPosition read that list to point at the first unfinished button. SucceedQuest marks every
 * button completed, so later checks find none remaining.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ButtonQuest : Quest
{
    protected string helpText;
    protected string succeedText;

    protected List<Button> allButtons = new List<Button>();
    protected List<Button> remainingButtons = new List<Button>();

    public ButtonQuest(LevelSection section, string testFlightCheckpointText = "") 
        : base(section, testFlightCheckpointText)
    {
    }
    
    public override void InitQuest()
    {
        Main.XPath.Reset();
        Main.XPath.GoToNext("ingameGui", "notifications");
        this.succeedText = Main.XPath.GetLang("doorUnlocked");
        this.helpText = Main.XPath.GetLang("buttonQuestHelp");
        this.FindAllButtons();
    }

    public override bool IsQuestTargetComplete ()
	{
        // The list is rebuilt from allButtons each time, so it reflects only the current button
        // states.
        remainingButtons.Clear();
        foreach (Button b in allButtons)
        {
            if (!b.ButtonPressed)
            {
                if (!b.QuestCompleted)
                {
                    remainingButtons.Add(b);
                }
            }
        }
        return remainingButtons.Count == 0;
    }

    public override void SucceedQuest ()
	{
		base.SucceedQuest ();
        foreach (Button b in allButtons)
        {
            b.QuestCompleted = true;
        }
        Game.IngameGui.notificationManager.ShowMessage(this.succeedText, string.Empty);
	}

    public override bool HasGoalPosition
    {
        get
        {
            return remainingButtons.Count > 0;
        }
    }

    public override Vector3 GoalPosition
    {
        get
        {
            // This indexes the list directly, so callers must check HasGoalPosition first or an
            // empty list throws.
            return remainingButtons[0].transform.position;
        }
    }

    protected void FindAllButtons()
    {
        // Appends to both lists without clearing them first.
        Button[] buttons = (Button[])UnityEngine.Object.FindObjectsOfType(typeof(Button));
        foreach (Button b in buttons)
        {
            // Only strictly lower section ids count; buttons inside the target section itself are
            // left out.
            if (b.Section.id < targetSection.id)
            {
                allButtons.Add(b);
                remainingButtons.Add(b);
            }
        }
        Debug.LogWarning("found buttons Quest: " + allButtons.Count);
    }

	protected override string GetHelpText()
	{
		return this.helpText;
	}	
}
