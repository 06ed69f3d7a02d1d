/*
 * Bundles a spell's execution callback with an animation name and that animation's length, which
 * is looked up once when the object is built.
 */
using System;
using UnityEngine;


public class SpellInfo {

    public delegate void SpellExecutionDelegate();
    public SpellExecutionDelegate spellExecution;
    private String animationName;
    private AnimatedObject animatedObject;
    private float animationTime;

    public SpellInfo (SpellExecutionDelegate spellExecution, string animationName, AnimatedObject animatedObject) {
        this.spellExecution = spellExecution;
        this.animationName = animationName;
        // The length is read only here, so setting AnimationName later leaves AnimationTime
        // unchanged unless AnimationTime is set as well.
        animationTime = animatedObject.GetAni (animationName).length;
    }

    public string AnimationName {
        get {
            return animationName;
        }
        set {
            animationName = value;
        }
    }

    public AnimatedObject AnimatedObject {
        get {
            return animatedObject;
        }
        set {
            animatedObject = value;
        }
    }

    public float AnimationTime {
        get {
            return animationTime;
        }

        set {
            animationTime = value;
        }
    }
}
