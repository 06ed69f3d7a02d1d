/*
 * Enemy that stays dormant until the player comes within startDistance, then plays a birth state
 * before joining the normal idle flow. Following stays disabled until birth ends. It swaps the
 * inherited sleep-to-idle bridge for sleep-to-birth and birth-to-idle, and it reports Sleep as its
 * action during birth.
 */
using UnityEngine;
using System.Collections;

public class OgreSlaveBehaviour : EnemyBehaviour
{


    public float startDistance = 10f;
    public Transform slaveBase;
    public bool isBirthState = true;

    private State birth;
    private Transform playerTransform;

    public override void AwakeUnit()
    {
        base.AwakeUnit();

        StartCoroutine(HOTFIX_StandingAnimation());        

        playerTransform = Game.UnitManager.Player.transform;

        monoHolder.followBehaviour.FollowActive = false;

        // Picks a random facing of 0, 90, 180 or 270 degrees; the integer Random.Range excludes 4.
        transform.rotation = Quaternion.Euler(0, (90 * Random.Range(0, 4)), 0);
    }

    IEnumerator HOTFIX_StandingAnimation()
    {
        GetComponentInChildren<Animation>().Play("OgerSlave_birth");
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        GetComponentInChildren<Animation>().Stop();
    }

    public override void StartUnit()
    {
        base.StartUnit();

        // STATE MACHINE INIT
        // States

        //HOTFIX FOR BIRTH ANIMATION
        birth = new State("birth");
        // Events
        birth.OnEnter += enterBirth;
        birth.OnLeave += leaveBirth;

        // Bridges
        // Remove the IDLE FROM SLEEP Bridge
        StateBridge bridge = stateMachine.FindBridge(sleep, idle);
        stateMachine.RemoveBridge(bridge);
        // ADD Sleep to Birth
        bridge = new StateBridge(sleep, birth, false);
        bridge.Conditions += ConditionForBirth;
        stateMachine.AddBridge(bridge);

        // Leaves birth for idle with no condition, passing 0 and the length of the birth animation
        // as extra bridge arguments.
        bridge = new StateBridge(birth, idle, false, 0f, monoHolder.animatedObject.GetLength("birth"));
        stateMachine.AddBridge(bridge);
    }



    protected override void onStateChangeHandler(State oldState)
    {

        // birth is not named after an ActionState, so it is mapped to Sleep instead of being
        // parsed.
        if (stateMachine.CurrentState == birth)
        {
                   
            monoHolder.interactiveObject.CurrentAction = ActionState.Sleep;
        }
        else
        {
            monoHolder.interactiveObject.CurrentAction = (ActionState)System.Enum.Parse(typeof(ActionState), stateMachine.CurrentState.Name);
        }
        
    }

    private bool ConditionForBirth(StateBridge bridge)
    {
        return Vector3.Distance(monoHolder.trans.position, playerTransform.position) < startDistance;
    }

    private void enterBirth()
    {
        slaveBase.gameObject.SetActive(false);
        monoHolder.animatedObject.Play("birth");

        if (monoHolder.audioHandler != null)
        {
			monoHolder.audioHandler.Play(SoundType.Hello, true);
        }
    }

    /// <summary>
    /// Undoes enterBirth: it enables following, shows the base again and moves it under Doodads,
    /// and clears isBirthState.
    /// </summary>
    private void leaveBirth()
    {
        monoHolder.followBehaviour.FollowActive = true;
        slaveBase.gameObject.SetActive(true);
        slaveBase.parent = GameObject.Find("Doodads").transform;

        isBirthState = false;

    }

}
