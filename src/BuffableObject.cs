using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Provides any gameobject with our default way to handle buffs.
/// </summary>
public class BuffableObject : MonoBehaviour {

    /// <summary>
    /// Authored in the inspector; each entry describes a buff this object hands out when its
    /// trigger type fires.
    /// </summary>
    [SerializeField]
    public List<SourceBuff> sourceBuffs = new List<SourceBuff>();

    /// <summary>
    /// Buffs currently applied to this object. Entries are added only through TryAddOperatingBuff,
    /// so one type with one sign of value appears at most once.
    /// </summary>
    private List<Buff> operatingBuffs = new List<Buff>();

    public float shrineDurationFactor = 1.0f;


    /// <summary>
    /// Update operating buffs and check for range (source) buffs.
    /// Should be executed every logic cycle.
    /// </summary>
    public void UpdateUnit() {
        // While the camera is in a cutscene, buffs neither tick nor spread, so their timers pause
        // for the length of the scene.
        if (!Game.GameplayCam.IsInCutScene) {
            updateOperatingBuffs();
            CheckSourceBuffsByRange();
        }
    }

    /// <summary>
    /// Updates and checks the operating buffs.
    /// Removes ended buffs.
    /// </summary>
    private void updateOperatingBuffs() {
        // A for loop with an index rather than foreach, because ended buffs are removed from this
        // list during the pass.
        for (int i = 0; i < operatingBuffs.Count; i++) {
            operatingBuffs[i].Update(Time.deltaTime);

            if (operatingBuffs[i].IsEnded) {
                RemoveOperatingBuff(operatingBuffs[i]);
                // Step back so the element that slid into slot i is not skipped after the removal.
                i--; // after mods
            }
        }
    }

    /// <summary>
    /// Is there an operating buff of the given type?
    /// </summary>
    public bool HasBuffType(BuffType buffType) {
        foreach (Buff buff in operatingBuffs) {
            if (buff.Type == buffType) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Does this buffable have source (inactive) buffs of the given type?
    /// </summary>
    public bool HasSourceBuffType(BuffType buffType) {
        foreach (SourceBuff source in sourceBuffs) {
            if (source.type == buffType) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns an operating buff of the given type if there is one.
    /// </summary>
    public Buff GetOperatingBuff(BuffType buffType) {
        foreach (Buff buff in operatingBuffs) {
            if (buff.Type == buffType) {
                return buff;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the source buff of the given type
    /// </summary>
    public SourceBuff GetSourceBuff(BuffType buffType) {
        foreach (SourceBuff source in sourceBuffs) {
            if (source.type == buffType) {
                return source;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds a new source buff to this buffable object.
    /// </summary>    
    public void AddSourceBuff(SourceBuff toAdd) {
        sourceBuffs.Add(toAdd);
    }

    /// <summary>
    /// Removes only the first matching reference. Buffs already created from this source stay
    /// operating.
    /// </summary>
    public void RemoveSourceBuff(SourceBuff toRemove) {
        sourceBuffs.Remove(toRemove);
    }

    /// <summary>
    /// Tries to add source buffs to the given object.
    /// Only checks source buffs with the BuffingEventType 'OnMeleeAttack'.
    /// </summary>
    /// <param name="target">Target to apply the buffs to.</param>
    /// <returns>Returns false when no buff was triggered.</returns>
    public bool CheckSourceBuffsByMeleeAttack(BuffableObject target) {
        return CheckSourceBuffs(SourceBuff.BuffTriggerType.TriggerOnMeleeAttack, target);
    }

    /// <summary>
    /// Tries to add source buffs to the given object.
    /// Only checks source buffs with the BuffingEventType 'OnRangeAttack'.
    /// </summary>
    /// <param name="target">Target to apply the buffs to.</param>
    /// <returns>Returns false when no buff was triggered.</returns>
    public bool CheckSourceBuffsByRangeAttack(BuffableObject target) {
        return CheckSourceBuffs(SourceBuff.BuffTriggerType.TriggerOnRangeAttack, target);
    }

    /// <summary>
    /// Tries to add source buffs to the given object.
    /// Only checks source buffs with the BuffingEventType 'OnHit'.
    /// </summary>
    /// <param name="target">Target to apply the buffs to.</param>
    /// <returns>Returns false when no buff was triggered.</returns>
    public bool CheckSourceBuffsByHit(BuffableObject target) {
        return CheckSourceBuffs(SourceBuff.BuffTriggerType.TriggerOnHit, target);
    }

    /// <summary>
    /// Tries to add source buffs to the given object.
    /// Only checks source buffs with the BuffingEventType 'OnCollider'.
    /// </summary>
    /// <param name="target">Target to apply the buffs to.</param>
    /// <returns>Returns false when no buff was triggered.</returns>
    public bool CheckSourceBuffsByCollider(BuffableObject target) {
        return CheckSourceBuffs(SourceBuff.BuffTriggerType.TriggerOnCollide, target);
    }

    public bool CheckSourceBuffByUse(BuffableObject target)
    {
        return CheckSourceBuffs(SourceBuff.BuffTriggerType.TriggerOnUse, target);
    }
    

    /// <summary>
    /// Tries to add source buffs to the given object.
    /// Only checks source buffs with the given BuffTriggerType.
    /// </summary>
    /// <param name="triggerType">SourceBuff trigger type.</param>
    /// <param name="target">Target to apply the buffs to.</param>
    /// <returns>Returns false when no buff was triggered.</returns>
    private bool CheckSourceBuffs(SourceBuff.BuffTriggerType triggerType, BuffableObject target) {
        bool operatingBuffsTriggered = false;
        foreach (SourceBuff source in sourceBuffs) {
            // A source fires only when the target's layer is set in its mask; an empty mask never
            // fires.
            if (source.triggerType == triggerType && IsInLayerMask(target.gameObject, source.layerMask)) {
                Buff buff = new Buff(target, source);
                buff.AddBuffProjection(source.buffProjection);
                buff.AddStatusIcon(source.icon);
               // Lets the buff consult this object, the giver, for a transport buff.
               buff.checkTransport(this);
                // The target decides whether this becomes a new buff or only resets an equal one
                // it already has.
                target.TryAddOperatingBuff(buff);
                
                // Reported as triggered even when the target only reset an existing buff.
                operatingBuffsTriggered = true;
            }
        }
        return operatingBuffsTriggered;
    }

    /// <summary>
    /// Checks all source buffs which are of type 'OnRange' against nearby units.
    /// </summary>
    /// <returns>Returns false when no buff was triggered.</returns>
    public bool CheckSourceBuffsByRange() {
        bool operatingBuffsTriggered = false;

        // find all source buffs with range trigger type
        foreach (SourceBuff source in sourceBuffs) {
            if (source.triggerType == SourceBuff.BuffTriggerType.TriggerOnRange) {
                // find all units in range
                List<StandingObject> units = Game.UnitManager.getAllUnitsInArea(gameObject, source.areaRange);
                foreach (StandingObject unit in units) {
                    BuffableObject buffable = unit.GetComponent<BuffableObject>();
                    // Units in the area that have no BuffableObject are skipped.
                    if (buffable != null && IsInLayerMask(unit.gameObject, source.layerMask)) {
                        Buff buff = new Buff(buffable, source);
                        buff.AddBuffProjection(source.buffProjection);
                        buff.AddStatusIcon(source.icon);
                        buff.checkTransport(this);
                        buffable.TryAddOperatingBuff(buff);
                        operatingBuffsTriggered = true;
                    }
                }
            }
        }
        return operatingBuffsTriggered;
    }

    private bool IsInLayerMask(GameObject obj, LayerMask layerMask) {
        // Example: layer 8 gives setBit 256, which is tested against the mask bits.
        int setBit = 1 << obj.layer;
        // Layer 31 gives a negative setBit, so a test of "> 0" is false for it even when its bit
        // is set.
        if ((layerMask.value & setBit) > 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Tries to add a buff to this buffable.
    /// If there is already an equal buff, that one is reset instead.
    /// </summary>
    public void TryAddOperatingBuff(Buff buff) {
        // Stacking does not add a second buff; it restarts the one already running.
        Buff existingBuff = searchForExistingBuff(buff);
        if (existingBuff != null) {
            // The incoming buff is discarded here and never started.
            existingBuff.resetBuff();
        } else {
            operatingBuffs.Add(buff);
            // Start is called only after the Add, so the buff is already listed when it starts.
            buff.Start(false);
        }
    }

    /// <summary>
    /// Removes a buff.
    /// </summary>
    public void RemoveOperatingBuff(Buff buff) {
        // Removing before End means a buff that ends itself during End is not found in the list a
        // second time.
        operatingBuffs.Remove(buff);
        buff.End(false);
    }

    /// <summary>
    /// Removes all buffs.
    /// </summary>
    public void RemoveAllOperatingBuffs() {
        // End must not add or remove operating buffs, because the list is being enumerated here.
        foreach (Buff activeBuff in operatingBuffs) {
            activeBuff.End(false);
        }
        operatingBuffs.Clear();
    }

    /// <summary>
    /// Search the current buffs for an equal buff to stack with.
    /// </summary>
    private Buff searchForExistingBuff(Buff compare) {
        foreach (Buff buff in operatingBuffs) {
            // Equal means the same type and the same sign of value. A positive and a negative buff
            // of one type run side by side. Mathf.Sign(0) is 1, so a zero value counts as
            // positive.
            if (buff.Type == compare.Type && (Mathf.Sign(buff.Value) == Mathf.Sign(compare.Value))) {
                return buff;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a list with the buffs which are currently operating.
    /// </summary>
    public List<Buff> ActiveBuffs {
        // Returns the live list, not a copy; callers that change it bypass Start and End.
        get { return operatingBuffs; }
    }

    #region BUFF ACCESING / EDITING
    /// <summary>
    /// Adds a new, empty sourcebuff.
    /// </summary>
    public void AddSourceBuff() {
        SourceBuff newBuff = new SourceBuff();
        sourceBuffs.Add(newBuff);
    }

    /// <summary>
    /// Removes the Sourcebuff at the given index
    /// </summary>
    public void RemoveSourceBuff(int index) {
        sourceBuffs.RemoveAt(index);
    }

    /// <summary>
    /// Assigns the buff at transporterIndex to deligate its buff-actions (damage, heal etc) to
    /// the buff at targetIndex.
    /// </summary>
    public void assignTransportingBuff(int transporterIndex, int targetIndex) {
        // A negative targetIndex leaves the current transport link unchanged; it does not clear
        // it.
        if (targetIndex >= 0) {
            sourceBuffs[transporterIndex].transportBuff = sourceBuffs[targetIndex];
        }
    }

    /// <summary>
    /// returns the name of sourceBuff at the given index
    /// </summary>
    public string getBuffNameOf(int index) {
        return sourceBuffs[index].Name;
    }

    /// <summary>
    /// returns an array of all sourceBuff names
    /// </summary>
    public string[] getAllBuffNames() {
        // The array indices match sourceBuffs indices, which the index-based editing methods rely
        // on.
        string[] buffNames = new string[sourceBuffs.Count];

        for (int i = 0; i < sourceBuffs.Count; i++)
            buffNames[i] = sourceBuffs[i].Name;

        return buffNames;
    }
    #endregion
}
