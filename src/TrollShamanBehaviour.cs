/*
 * Adds a revive state to an enemy's state machine. From cooldown or run it switches to revive once
 * the revive cooldown is spent and a revivable monster is in range. It casts for a fixed time,
 * then returns to idle. Entering picks the target, stops movement, faces the target and starts
 * effects. Leaving hands the target back to the unit manager's templates and restarts the
 * cooldown, and UpdateUnit counts both timers down.
 */
using UnityEngine;

public class TrollShamanBehaviour : EnemyBehaviour
{
    /// <summary>
    /// Seconds until another revive may start; leaveRevive resets it on every exit from revive.
    /// </summary>
    private float curReviveCooldown;
    private float curReviveDuration;

    private MonsterTemplate revivingTarget;

    public float maxReviveDistance = 10f;
    public float maxReviveCooldown = 5f;
    public float maxReviveDuration = 2f;

    private State revive = new State("Revive");

    public override void AwakeUnit()
    {
        base.AwakeUnit();

        // Runs after base.AwakeUnit so that the state machine already exists when the bridges are
        // added.
        extendStateMachine();
    }

    public override void UpdateUnit()
    {
        base.UpdateUnit();

        // Both timers are clamped to exactly 0, which the == 0 checks in the bridge conditions
        // rely on. For example, with maxReviveDuration 2 the cast ends on the first frame after
        // about two seconds.
        curReviveCooldown = Mathf.Max(0, curReviveCooldown - Time.deltaTime);
        curReviveDuration = Mathf.Max(0, curReviveDuration - Time.deltaTime);
    }

    protected override void onStateChangeHandler(State oldState)
    {
        // While reviving, the action is forced to Idle instead of going through the base handling.
        if (this.stateMachine.CurrentState == this.revive)
        {
            monoHolder.interactiveObject.CurrentAction = ActionState.Idle;
        }
        else
        {
            base.onStateChangeHandler(oldState);
        }
    }

    private void extendStateMachine()
    {
        this.revive.OnEnter += this.enterRevive;
        this.revive.OnLeave += this.leaveRevive;

        StateBridge cool2revive = new StateBridge(this.cooldown, this.revive, false);
        cool2revive.Conditions += this.ConditionForRevive;
        stateMachine.AddBridge(cool2revive);

        StateBridge run2revive = new StateBridge(this.run, this.revive, false);
        run2revive.Conditions += this.ConditionForRevive;
        stateMachine.AddBridge(run2revive);

        StateBridge revive2idle = new StateBridge(this.revive, this.idle, false);
        revive2idle.Conditions += this.ConditionForIdleFromRevive;
        stateMachine.AddBridge(revive2idle);
    }

    /// <summary>
    /// Both bridges into revive use this check, so revive is entered with a target in range.
    /// enterRevive relies on that when it reads the target's position.
    /// </summary>
    private bool ConditionForRevive(StateBridge bridge)
    {
        return curReviveCooldown == 0 &&
            HasPossibleRevivableEnemy;
    }

    private bool ConditionForIdleFromRevive(StateBridge bridge)
    {
        return curReviveDuration == 0;
    }

    protected virtual void enterRevive()
    {
        monoHolder.animatedObject.CrossFade("cast", 0.3f);
        curReviveDuration = maxReviveDuration;
        // Takes the first revivable in list order that is within range, the same test
        // HasPossibleRevivableEnemy applies for the bridge.
        revivingTarget = GetPossibleRevivableEnemy();

        monoHolder.followBehaviour.FollowActive = false;
        monoHolder.movingObject.stopWalking();
        monoHolder.movingObject.LookDirection = (revivingTarget.spawnedObject.transform.position - monoHolder.trans.position).normalized;

        // The pooled spell effect appears 0.3 seconds later, matching the cast cross-fade, at the
        // target position captured now.
        StartCoroutine(ShowReviveEffect(0.3f, revivingTarget.spawnedObject.transform.position));

        PlayCastingSound();
    }

    private System.Collections.IEnumerator ShowReviveEffect(float delay, Vector3 pos)
    {
        yield return new WaitForSeconds(delay);

        Game.AssetLibrary.GetPrefabFromPool("Effects/Attacks/SpellVampire", pos, null);
    }

    protected virtual void leaveRevive()
    {
        if (revivingTarget != null)
        {
            //movingObject.stopWalking gets called during 'die', which sets the position to Vector3.zero, if it was based on the transform.position
            if(revivingTarget.spawnedObject != null) revivingTarget.position = revivingTarget.spawnedObject.transform.position;

            //you HAVE TO remove the monster before adding it to the spawner - otherwise handleObjectLifeCycle (when the monster dies) won't be called!
            Game.UnitManager.RemoveEnemy(revivingTarget);
            Game.UnitManager.Templates.Add(revivingTarget);
            Game.UnitManager.Revivables.Remove(revivingTarget);

            PlayReviveSound(revivingTarget.position);
        }

        // Set even when no target was revived, so ConditionForRevive stays false for
        // maxReviveCooldown seconds.
        curReviveCooldown = maxReviveCooldown;
    }

    private MonsterTemplate GetPossibleRevivableEnemy()
    {
        var revivables = Game.UnitManager.Revivables;
        foreach (MonsterTemplate revivable in revivables)
        {
            // The comparison is strictly less-than, so a monster exactly maxReviveDistance away is
            // not chosen.
            if (Vector3.Distance(revivable.spawnedObject.transform.position, this.transform.position) < maxReviveDistance)
            {
                return revivable;
            }
        }

        return null;
    }

    private bool HasPossibleRevivableEnemy
    {
        get
        {
            int len = Game.UnitManager.Revivables.Count;
            for (int i = 0; i < len; i++)
            {
                if (Vector3.Distance(Game.UnitManager.Revivables[i].spawnedObject.transform.position, this.transform.position) < maxReviveDistance)
                {
                    return true;
                }
            }

            return false;
        }
    }

    protected void PlayReviveSound(Vector3 position)
    {
        if (monoHolder.audioHandler != null)
        {
            monoHolder.audioHandler.Play(SoundType.SpellEffect, position);
        }
    }
}
