/*
 * Holds the serialised settings of one buff: its trigger, type, timing, area, value, visuals and
 * an optional chained buff. Beyond that it only sets a default layer mask and derives a name from
 * the type.
 */
using UnityEngine;

using System;

[Serializable]
public class SourceBuff
{
    public enum BuffTriggerType
    {
        TriggerOnMeleeAttack,
        TriggerOnRangeAttack,
        TriggerOnHit,
        TriggerOnRange,
        TriggerOnCollide,
        TriggerOnUse,
        TriggerNever
    }

    public BuffTriggerType triggerType;
    public BuffType type;
    public bool isTransportBuff = false;
    public float maxLifeTime;
    public float tickInterval;
    public float areaRange;
    public float value;
    public BuffVisualisation buffProjection;
    public SpritePicker icon;
    public SourceBuff transportBuff;
    public int transportBuffIndex;
    public LayerMask layerMask = new LayerMask();
    public bool isContinuous;
    public bool useHitEffect = false;
    public bool resetStatsOnEnd = true;

    public SourceBuff()
    {
        // int.MaxValue sets bits 0 to 30, so by default every layer except 31 passes the mask.
        layerMask.value = int.MaxValue;
    }

    public string Name
    {
        get
        {
            return type.ToString("f") + "Buff";
        }
    }
}
