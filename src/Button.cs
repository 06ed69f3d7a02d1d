/*
 * Tracks whether this quest item has been pressed and whether its quest is done, and passes
 * Unity's Awake and Start on to its MonoHolder's animated object.
 */
using UnityEngine;

public class Button : QuestItem
{
    protected bool buttonPressed;
    public bool QuestCompleted
    {
        get { return questCompleted;  }
	    set { questCompleted = value;  }
    }
    public bool ButtonPressed
    {
	    // This property is read-only, so only this class and its subclasses can change
	    // buttonPressed.
	    get { return buttonPressed;  }
    }
    protected bool questCompleted;
    protected MonoHolder monoHolder;

    public void Awake()
    {
        // Start uses monoHolder, so it relies on Awake having cached it first.
        monoHolder = GetComponent<MonoHolder>();
        monoHolder.animatedObject.AwakeUnit();
    }

    public virtual void Start()
    {
        monoHolder.animatedObject.StartUnit();
    }

    public virtual void Reset()
    {
        this.buttonPressed = false;
        this.questCompleted = false;
    }
}
