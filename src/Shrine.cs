/*
 * Runs a trigger shrine. When the player enters while it is active, it shows a notification, sets
 * a statistic, runs its buff check against the player, plays sound and effects, and counts an
 * achievement. Buff durations are scaled once at Start by the player's shrine duration factor.
 */
using UnityEngine;
using RunicRampage.Sound;

public class Shrine : MonoBehaviour
{
    public string name;
    public GameObject shrineFX;

    private BuffableObject buffableObj;
    private AudioHandler audioHandler;
    public bool shrineIsActive = true;
    public SoundEffectClip sound = SoundEffectClip.NONE; // used when @audioHandler is not used.

    private void Awake()
    {
        buffableObj = GetComponent<BuffableObject>();
        audioHandler = GetComponent<AudioHandler>();
    }

    private void Start()
    {
        //Change duration after character buffs.
        var player = Game.UnitManager.Player.GetComponent<BuffableObject>();
        foreach (var item in buffableObj.sourceBuffs)
        {
            // For example a buff lasting 10 with a factor of 1.5 lasts 15.
            item.maxLifeTime *= player.shrineDurationFactor;
        }
    }

    private void OnDestroy()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        buffableObj.UpdateUnit();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (shrineIsActive && other.gameObject == Game.UnitManager.Player.gameObject)
        {
            Main.XPath.Reset();
            string title = Main.XPath.GetLang("ingameGui/notifications/" + name);
            string message = Main.XPath.GetLang("ingameGui/notifications/shrineFound");

            Game.IngameGui.notificationManager.ShowMessage(title, message);
            Game.Statistic.hiddenShrine = true;

            // The shrine only deactivates and plays its death animation when the buff check
            // succeeds; otherwise it stays active, and the notification, sound and effects repeat
            // on the next entry.
            if (buffableObj.CheckSourceBuffsByCollider(other.GetComponent<BuffableObject>()))
            {
                shrineIsActive = false;

                var anim = GetComponent<Animation>();
                anim.Play("Shrine_Die");
            }

            PlaySound();

            Game.AssetLibrary.GetPrefab(shrineFX, transform.position, 4f);
            Main.AchievementManager.AddValue("shrinesFound", 1);
        }
    }

    private void PlaySound()
    {
        // An AudioHandler takes precedence and also stops any looping scene audio; the sound field
        // is used only without one, with 0.8 passed to PlayClip.
        if (audioHandler != null)
        {
            audioHandler.Play(SoundType.Custom, true);

            var loopAudio = GetComponent<SceneAudioLoop>();
            if (loopAudio != null)
            {
                loopAudio.Stop();
            }
        }
        else if (sound != SoundEffectClip.NONE)
        {
            SoundManager.Instance.PlayClip(sound, 0.8f);
        }

    }
}
