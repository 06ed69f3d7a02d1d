/*
 * Caches the transform and a set of sibling components of this GameObject in Awake, so other
 * scripts can read fields instead of calling GetComponent. A field is null when its component is
 * missing at Awake, and components added later are not picked up.
 */
using UnityEngine;

public class MonoHolder : MonoBehaviour
{
    #region Cache Components-Holder
    [HideInInspector]
    public Transform trans;

    [HideInInspector]
    public CharacterController characterController;

    //Scripts 
    [HideInInspector]
    public InteractiveObject interactiveObject;
    [HideInInspector]
    public AnimatedObject animatedObject;
    [HideInInspector]
    public StandingObject standingObject;
    [HideInInspector]
    public MovingObject movingObject;
    [HideInInspector]
    public FollowBehaviour followBehaviour;
    [HideInInspector]
    public Attackable attackable;
    [HideInInspector]
    public Enemy enemy;
    [HideInInspector]
    public Player player;
    [HideInInspector]
    public EnemyBehaviour enemyBehaviour;
    [HideInInspector]
    public BuffableObject buffableObject;
    [HideInInspector]
    public AttackingObject attackingObject;
    [HideInInspector]
    public SpawnedObject spawnedObject;
    [HideInInspector]
    public Transform modelTransform;
    [HideInInspector]
    public AudioHandler audioHandler;
    [HideInInspector]
    public ItemContainer itemContainer;

    #endregion

    /// <summary>
    /// Awake runs before any Start on the object, so other scripts can read these fields from their
    /// Start. Reading them from another Awake may see nulls, as Awake order between scripts is not
    /// fixed.
    /// </summary>
    void Awake ()
    {
        trans = transform;
        characterController = GetComponent<CharacterController>();
        interactiveObject = GetComponent<InteractiveObject>();
        animatedObject = GetComponent<AnimatedObject>();
        standingObject = GetComponent<StandingObject>();
        movingObject = GetComponent<MovingObject>();
        followBehaviour = GetComponent<FollowBehaviour>();
        attackable = GetComponent<Attackable>();
        enemy = GetComponent<Enemy>();
        player = GetComponent<Player>();
        enemyBehaviour = GetComponent<EnemyBehaviour>();
        buffableObject = GetComponent<BuffableObject>();
        attackingObject = GetComponent<AttackingObject>();
        spawnedObject = GetComponent<SpawnedObject>();
        audioHandler = GetComponent<AudioHandler>();
        itemContainer = GetComponent<ItemContainer>();
	}
}
