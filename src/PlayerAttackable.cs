/*
 * Adds the player's GUI and sound reactions to Attackable. Every life change refreshes the health
 * bar through SetLife. Each hit glows the bar, swaps the portrait to hitIcon for hitIconDuration
 * seconds, interrupts the combo and plays a sound chosen by remaining life. Update restores the
 * normal portrait once that time has passed.
 */
using UnityEngine;

public class PlayerAttackable : Attackable
{
    private const float hitIconDuration = 0.8f;

    public SpritePicker hitIcon;

    private float hitTimestamp;

    private bool showsHitIcon;

    private ComboCounter comboCounter;

    protected override void StartUnit()
    {
        base.StartUnit();
        this.comboCounter = GetComponent<ComboCounter>();
    }

    void Update()
    {
        if (Time.time > this.hitTimestamp + hitIconDuration && this.showsHitIcon)
        {
            Game.IngameGui.playerHealthBar.changePortrait(this.icon.spriteName);
            this.showsHitIcon = false;
        }
    }

    protected override bool shouldGoToHit()
    {
        // The random chance still applies, and the hit animation plays only from Idle or Run, not
        // during attacks or other actions.
        return base.shouldGoToHit() && (monoHolder.interactiveObject.CurrentAction == ActionState.Idle ||
            monoHolder.interactiveObject.CurrentAction == ActionState.Run);
    }
    protected override void SetLife(float newValue)
    {
        base.SetLife(newValue);
        Game.IngameGui.playerHealthBar.actHealthBar();
    }

    public override void hit(AttackingObject source, DamageReport report, bool forceHit = false)
    {
        base.hit(source, report, forceHit);
        Game.IngameGui.playerHealthBar.glowHitOutline();
        Game.IngameGui.playerHealthBar.changePortrait(this.hitIcon.spriteName);
        this.hitTimestamp = Time.time;
        this.showsHitIcon = true;
        this.comboCounter.interruptCombo(false);
        // Fraction of life left when hit runs, which picks the extra sound below after the one
        // base.hit already played.
        float l = this.CurLife / this.MaxLife;

        if (monoHolder.audioHandler != null)
        {
            // At 0.66 or more the lo sound plays, above 0.33 the mid sound, otherwise the hi
            // sound. For example, a fraction of 0.5 plays the mid sound.
            if (l >= 0.66f)
            {
                monoHolder.audioHandler.Play(SoundType.Player_Hit_lo);
            }
            else if (l > 0.33f)
            {
                monoHolder.audioHandler.Play(SoundType.Player_Hit_mid);
            }
            else
            {
                monoHolder.audioHandler.Play(SoundType.Player_Hit_hi);
            }
        }
        else
        {
            // The index runs from the first clip at full life to the last at zero. Example with 3
            // clips: n = 2, so l = 1 gives 0, l = 0.5 gives 1 and l = 0 gives 2. A single clip
            // plays nothing.
            int numSounds = this.hitSounds.Length - 1;
            if (numSounds > 0)
            {
                SoundManager.Instance.PlayClip(this.hitSounds[Mathf.RoundToInt(numSounds - numSounds * l)], PlayerAttackable.hitIconDuration);
            }
        }
    }

    public override void playHitAni(bool playHitSound)
    {
        base.playHitAni(false);
    }
}
