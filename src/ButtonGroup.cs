/*
 * Watches a fixed set of buttons tied to a gate and polls them on each UpdateUnit call. When every
 * button is pressed, it raises allButtonsPressed. Otherwise, when the pressed count changes to a
 * nonzero value, it shows a localized message with the number still to press. The constructor
 * calls InitText, so both message strings are loaded before the first check runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ButtonGroup
{
    public Gate gate;
    private List<Button> buttons;
    public event ButtonGroupEventHandler allButtonsPressed;
    public delegate void ButtonGroupEventHandler(ButtonGroup group);
    /// <summary>
    /// Holds the pressed count from the last completed check, so a message only appears when the
    /// count changes.
    /// </summary>
    private int buttonsPressed;
    private string oneRemainingText;
    private string remainingText;

    public ButtonGroup(Gate gate, List<Button> buttons)
    {
        this.gate = gate;
        this.buttons = ListExtensions.Clone<Button>(buttons);
        InitText();
    }

    public void InitText()
    {
        Main.XPath.Reset();
        Main.XPath.GoToNext("ingameGui", "notifications", "bossfightActIII");
        this.oneRemainingText = Main.XPath.GetLang("oneButtonRemaining");
        this.remainingText = Main.XPath.GetLang("buttonsRemaining");
    }

    public void UpdateUnit()
    {
        this.CheckAllButtons();
    }

    public void Reset()
    {
        this.buttonsPressed = 0;
        for (int i = 0; i < this.buttons.Count; i++)
        {
            this.buttons[i].Reset();
        }
        // The coroutine runs on the first button because ButtonGroup is not a MonoBehaviour, so an
        // empty button list throws here.
        this.buttons[0].StartCoroutine(this.PlayResetSound(2f));
    }

    private System.Collections.IEnumerator PlayResetSound(float time)
    {
        yield return new WaitForSeconds(time);
    }

    /// <summary>
    /// A HitButton that is still resetting aborts the whole check without updating buttonsPressed,
    /// so no event or message fires during its reset.
    /// </summary>
    private void CheckAllButtons()
    {
        int pressedCount = 0;
        for (int i = 0; i < this.buttons.Count; i++)
        {
            if (this.buttons[i].ButtonPressed)
            {
                pressedCount++;
            }

            Button b = this.buttons[i];
            if (b is HitButton && (b as HitButton).IsResetting)
            {
                return;
            }
        }
        // While all buttons stay pressed, the event is raised again on every update, because
        // nothing here stops it from repeating.
        if (pressedCount >= this.buttons.Count)
        {
            this.buttonsPressed = pressedCount;
            if (this.allButtonsPressed != null)
            {
                this.allButtonsPressed.Invoke(this);
            }
        }
        else
        {
            // For example, with 4 buttons and the count going from 1 to 2, this shows "2 " plus
            // remainingText, and at 3 pressed it shows the single-button text. A drop back to 0
            // shows nothing.
            if (pressedCount != this.buttonsPressed && pressedCount != 0)
            {
                int remainingCount = this.buttons.Count - pressedCount;
                if (remainingCount == 1)
                {
                    Game.IngameGui.notificationManager.ShowMessage(this.oneRemainingText, string.Empty);
                }
                else
                {
                    Game.IngameGui.notificationManager.ShowMessage(remainingCount + " " + this.remainingText, string.Empty);
                }
            }
            this.buttonsPressed = pressedCount;
        }
    }
}
