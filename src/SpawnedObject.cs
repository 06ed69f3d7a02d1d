using UnityEngine;

/// <summary>
/// Spawned creature that runs its animation, standing and behaviour parts itself from its own
/// Awake, Start and Update.
/// </summary>
[RequireComponent(typeof(SpawnedObjectBehaviour))]
[RequireComponent(typeof(StandingObject))]
public class SpawnedObject : MonoBehaviour
{
    /// <summary>
    /// Availabale birth clips
    /// </summary>
    public SoundEffectClip[] birthSounds;

    /// <summary>
    /// Availabale death clips
    /// </summary>
    public SoundEffectClip[] deathSounds;

    /// <summary>
    /// Reference to the MonoHolder.
    /// </summary>
    private MonoHolder monoHolder;

    /// <summary>
    /// Reference to <see cref="SpawnedObjectBehaviour"/> component.
    /// </summary>
    private SpawnedObjectBehaviour spawnedObjectBehaviour;

    /// <summary>
    /// Section number of the spawnable area where is object have been spawned
    /// </summary>
    int sectionId;

    public int SectionId
    {
        get { return sectionId; }
        set { sectionId = value; }
    }

    /// <summary>
    /// Should this monster start rotated in a random angle
    /// </summary>
    public bool randomRotated = true;

    /// <inheritdoc />
    void Awake()
    {
        this.monoHolder = this.GetComponent<MonoHolder>();
        // The buffable object is optional; later code checks it for null.
        this.monoHolder.buffableObject = this.GetComponent<BuffableObject>();
        this.monoHolder.animatedObject.AwakeUnit();
        this.monoHolder.standingObject.AwakeUnit();
        this.spawnedObjectBehaviour = this.GetComponent<SpawnedObjectBehaviour>();
        this.spawnedObjectBehaviour.AwakeUnit();
    }

    /// <inheritdoc />
    void Start()
    {
        this.InitStart();
    }

    /// <summary>
    /// implement birth fct.
    /// </summary>
    public void Birth()
    {
        // The unit's own audio handler is used when present; otherwise a random birth clip plays
        // at the unit's position.
        if (monoHolder.audioHandler != null)
        {
            monoHolder.audioHandler.Play(SoundType.Hello, true);
        }
        else
        {
            SoundManager.Instance.PlayRandomClip(this.birthSounds, this.transform.position);
        }
    }

    /// <summary>
    /// implement death fct.
    /// </summary>
    public void Death()
    {
        if (monoHolder.audioHandler != null)
        {
            monoHolder.audioHandler.Play(SoundType.Death, true);
        }
        else
        {
            SoundManager.Instance.PlayRandomClip(this.deathSounds, this.transform.position);
        }
    }

    public void InitStart()
    {
        if (randomRotated)
        {
            // Random yaw in whole degrees from 0 to 359, since the int overload of Random.Range
            // excludes the maximum.
            this.transform.Rotate(0.0f, Random.Range(0, 360), 0.0f);
        }

        this.monoHolder.animatedObject.StartUnit();
        // The stand clip loops so idle keeps playing after the crossfade into it.
        this.monoHolder.animatedObject.GetAni("stand").wrapMode = WrapMode.Loop;
        this.monoHolder.standingObject.StartUnit();
        this.spawnedObjectBehaviour.StartUnit();
    }

    /// <inheritdoc />
    void Update()
    {
        // The behaviour updates even when dead or in a cutscene, so a finished death animation
        // still removes the object.
        spawnedObjectBehaviour.UpdateUnit();

        // Animation and buffs freeze while dead or during a cutscene.
        if (this.monoHolder.interactiveObject.CurrentAction == ActionState.Dead ||
             Game.GameplayCam.IsInCutScene)
        {
            return;
        }

        this.monoHolder.animatedObject.UpdateUnit();
        // Buffs are disabled until idle is entered, so they tick only after birth.
        if (this.monoHolder.buffableObject != null && this.monoHolder.buffableObject.enabled)
        {
            this.monoHolder.buffableObject.UpdateUnit();
        }
    }

    void OnDestroy()
    {
    }
}
