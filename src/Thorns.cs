/*
 * Drives a thorns unit. Awake wakes the animated object, the standing object and ThornsBehaviour
 * in that order, and Start repeats the order through InitStart. Update ticks the behaviour every
 * frame but animates only while the unit is alive and no cutscene runs. Destroying the object
 * destroys its attackable unit, and HandleDeath asks a linked fountain pole, if any, to spawn
 * life.
 */
using UnityEngine;

[RequireComponent(typeof(StandingObject))]
[RequireComponent(typeof(ThornsBehaviour))]
public class Thorns : MonoBehaviour
{
    public FountainPole fountainPole;
    private MonoHolder monoHolder;

    /// <summary>
    /// Reference to <see cref="ThornsBehaviour"/>
    /// </summary>
    private ThornsBehaviour thornsBehaviour;

    private int sectionId;

    public int SectionId
    {
        get { return sectionId; }
        set { sectionId = value; }
    }

    void Awake()
    {
        monoHolder = this.GetComponent<MonoHolder>();
        this.monoHolder.animatedObject.AwakeUnit();
        this.monoHolder.standingObject.AwakeUnit();
        thornsBehaviour = this.GetComponent<ThornsBehaviour>();
        thornsBehaviour.AwakeUnit();
    }

    void Start()
    {
        // InitStart is public, so the same start sequence can be run again on a reused object.
        this.InitStart();
    }

    public void InitStart()
    {
        this.monoHolder.animatedObject.StartUnit();
        this.monoHolder.animatedObject.GetAni("stand").wrapMode = WrapMode.Loop;
        this.monoHolder.standingObject.StartUnit();
        thornsBehaviour.StartUnit();
    }

    void Update()
    {
        // The behaviour ticks before the dead/cutscene check, so state changes such as dying still
        // happen while animation is paused.
        thornsBehaviour.UpdateUnit();
        if (this.monoHolder.interactiveObject.CurrentAction == ActionState.Dead ||
             Game.GameplayCam.IsInCutScene)
        {
            return;
        }

        this.monoHolder.animatedObject.UpdateUnit();
    }

    void OnDestroy()
    {
        this.monoHolder.attackable.DestroyUnit();
    }

    public void HandleDeath()
    {
        if (fountainPole != null)
        {
            fountainPole.SpawnLife();
        }
    }
}
