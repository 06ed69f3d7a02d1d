/*
 * Drives an enemy's components, which it reaches through MonoHolder, instead of letting each
 * update on its own. Awake and Start call the components' unit hooks in a set order and aim the
 * enemy at the player. Update runs either the dead-unit path or the live path, gated by action
 * state and cutscenes. EnterDeath strips most scripts, removes the character controller after a
 * delay and starts the outline fade.
 */
using System.Collections;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public bool isRevivable;
    public bool isBoss;
    public bool isDroppingObjects = true;
    public bool removeScriptsOnDead = true;
    public bool removeColliderOnDeath = true;

    private MonoHolder monoHolder;
    private int sectionId;
    private bool isDead;

    private float? difficultyScale;
    
    void Awake()
    {
        monoHolder = GetComponent<MonoHolder>();
		
		// The components are woken in this order before any of them is started in InitStart.
		monoHolder.movingObject.AwakeUnit();
        monoHolder.animatedObject.AwakeUnit();
        monoHolder.followBehaviour.AwakeUnit();
        monoHolder.enemyBehaviour.AwakeUnit();
    }

    void Start()
    {
        InitStart(); 
    }

    void Update()
    {
		if (isDead)
		{
			// Once dead, only the moving component keeps updating.
			monoHolder.movingObject.UpdateDeadUnit();
		}
		else
		{
			monoHolder.enemyBehaviour.UpdateUnit();
            // enemyBehaviour runs every live frame, even while the others are held by a Dead or
            // Unkown action or a cutscene.
            if (ActionState.Dead != monoHolder.interactiveObject.CurrentAction && ActionState.Unkown != monoHolder.interactiveObject.CurrentAction && !Game.GameplayCam.IsInCutScene)
		    {
				if (monoHolder.buffableObject != null)
                    monoHolder.buffableObject.UpdateUnit();

		        // While frozen, buffs still tick, but movement, following, attacks and animation
		        // pause.
		        if (ActionState.Freeze != monoHolder.interactiveObject.CurrentAction)
		        {
		            monoHolder.movingObject.UpdateUnit();
		            monoHolder.followBehaviour.UpdateUnit();
		            monoHolder.attackingObject.UpdateUnit();
		            monoHolder.animatedObject.UpdateUnit();
		        }
		    }
		}
    }

    void OnDestroy()
    {
        monoHolder.attackable.DestroyUnit();
        monoHolder.movingObject.DestroyUnit();
		
		// Skipped when no Game instance exists.
		if (Game.Instance != null)
			Game.UnitManager.removeFromSpawningObjects(gameObject);
    }

    public void EnterDeath()
    {
		// isDead is only set on this path. Otherwise Update stays on the live branch, and that
		// branch is gated only by the action state.
		if (monoHolder.enemy.removeScriptsOnDead)
        {
			isDead = true;
            monoHolder.enemy.removeAllScripts();
            StartCoroutine(RemoveCharacterController(2f));
        }

        gameObject.AddComponent<DieSilhouetteEffect>();

		Main.AchievementManager.Enemy_Died();
	}

    /// <summary>
    /// The previous scale is divided out first so scales do not stack. Example: base damage 10
    /// scaled by 2 gives 20, and a later 1.5 gives 20 / 2 * 1.5 = 15.
    /// </summary>
    public void SetDifficultyScale(float scale)
    {
        if (difficultyScale != null)
        {
            monoHolder.attackingObject.attackDamage /= difficultyScale.Value;
        }

        monoHolder.attackingObject.attackDamage *= scale;

        difficultyScale = scale;
    }

	void InitStart()
	{
        // The follow target is the standing object of the attack target, so this line needs the
        // call above it to have run.
        monoHolder.attackingObject.InitNewTarget(Game.UnitManager.Player.GetComponent<Attackable>());
        monoHolder.followBehaviour.Target = monoHolder.attackingObject.Target.standingObject;

        monoHolder.animatedObject.StartUnit();
        monoHolder.movingObject.StartUnit();
        monoHolder.attackingObject.StartUnit();
        monoHolder.enemyBehaviour.StartUnit();
        monoHolder.followBehaviour.StartUnit();

        monoHolder.animatedObject.GetAni("stand").wrapMode = WrapMode.Loop;
        monoHolder.animatedObject.GetAni("run").wrapMode = WrapMode.Loop;
    }
	
    void SwapShader()
    {
        SkinnedMeshRenderer skinMesh = GetComponentInChildren<SkinnedMeshRenderer>();
        skinMesh.sharedMaterial.shader = Shader.Find("Outlined/Silhouetted Diffuse");
    }

    IEnumerator RemoveCharacterController(float waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);

        if (monoHolder.characterController != null)
        {
            Destroy(monoHolder.characterController);
        }
    }

    void removeAllScripts()
    {
        MonoBehaviour[] scripts = this.GetComponents<MonoBehaviour>();

        foreach (MonoBehaviour script in scripts)
        {
            // These components are kept so that hit and push-up effects can finish, and Update can
            // keep calling UpdateDeadUnit on MovingObject.
            if (script is HitEffect || script is PushUpEffect || script is MovingObject || script is Enemy || script is MonoHolder)
                continue;

            Destroy(script);
        }
        // Moves the body under the scene object named "DeadEnemies".
        transform.parent = GameObject.Find("DeadEnemies").transform;
    }
    
    public bool WasSpawnedByMobSpawner
    {
        get
        {
            Spawnable spawnable = GetComponent<Spawnable>();
            return spawnable != null && spawnable.WasSpawnedByMobSpawner;
        }
    }

    /// <summary>
    /// Enemies from a mob spawner give no experience; all others give 100.
    /// </summary>
    public int ExperiencePoints
    {
        get
        {
            if (WasSpawnedByMobSpawner)
                return 0;
			
            return 100;
        }
    }
	
	public int SectionId
	{
		get { return sectionId; }
		set { sectionId = value; }
	}
	
	public bool IsAlive
	{
		get { return !isDead; }
	}

    public bool IsMiniBoss
    {
        get { return GetComponent<MiniBossConfig>() != null; }
    }

    public MonoHolder Components
    {
        get { return monoHolder; }
    }
}
