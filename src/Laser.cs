using System.Collections;
using UnityEngine;

/// <summary>
/// Boss laser: turns to a start offset beside the player, then sweeps toward the player for
/// laserTime seconds and alternates the side it starts from each time.
/// </summary>
public class Laser : MonoBehaviour
{
    //EXTERNAL VARIABLES                                              DESCRIPTION
    public ParticleEmitter[] laserSourceFX;							//particles which run in the laser's source
	public Transform laserTransform;								//laser base and laser parent
	public Transform laserTransformHeightRotation;					//turning of the laser's height
	public float laserTime = 4.0f;  								//for how long the laser is active
    public float laserRotationSpeed = 120;                          //the speed of the laser turning
    public float laserStartAngle = 40;                              //the start angle offset of the laser before it starts turning to the player
    public float preRotationSpeed = 500;                            //the speed of the laser's turning to its start angle
    public BuffArea buffArea;										//the buffarea that gets triggered when the laser hit the player
    
    //INTERNAL VARIABLES
    private bool laserObjectIsActive;
    private Direction laserDirection;
    private MonoHolder monoHolder;
    private float timer;
    private bool laserPhaseIsActive;
	private AudioSource laserSound;

    private enum Direction { Right, Left }
    //events
    public event System.Action laserFinished;
	
	public bool IsActive { get { return laserPhaseIsActive; } }
	
	#region Properties
    private float targetRotation
    {
        get {return GeneralHelper.GetYRotationFromPosToPos(transform.position, Game.UnitManager.Player.transform.position); }
    }
 
    private float currentRotation
    {
        get { return monoHolder.interactiveObject.Model.rotation.eulerAngles.y; }
    }
    #endregion

    //MONOMETHODS
    private void Awake()
	{
		
		laserSound = laserTransform.GetComponent<AudioSource>();
		
        laserTransform.gameObject.SetActive(false);
        monoHolder = GetComponent<MonoHolder>();
        // The handler only shakes the camera while the laser object is active; hits outside that
        // time are ignored.
        buffArea.wasTriggered += LaserWasTouched;
        laserDirection = GetRandomDirection();
        ToggleLaserSourceFX(false);
    }
	
	
	
    public void Update()
    {
        //move with the player while the laser is active
        if (laserObjectIsActive)
        {
            UpdateLaser();   
        }
    }

    //PUBLIC METHODS
    public void ActivateLaser()
    {
        laserPhaseIsActive = true;
        StartCoroutine(StartLaser());
    }
    
    public void DeactiveLaser()
    {
        if (laserPhaseIsActive)
        {
            // Stops the start coroutine as well, so a laser stopped during its wind-up never
            // switches on.
            StopAllCoroutines();
            //deactivate laser effect
            ToggleLaserSourceFX(false);
            // the next laser will turn into the opposite direction
            if (laserDirection == Direction.Left)
            {
                laserDirection = Direction.Right;
            }
            else
            {
                laserDirection = Direction.Left;
            }
            ToggleLaserObject(false);
            laserPhaseIsActive = false;

            if (laserFinished != null)
            {
                laserFinished();
            }
        }
    }

    //PRIVATE METHODS
    //COROUTINES
    IEnumerator StartLaser()
    {
        monoHolder.audioHandler.Play(SoundType.Attack, true);
        monoHolder.animatedObject.Play("laserbegin");
        monoHolder.movingObject.BlockRotation = true;

        //activate laser effect
        ToggleLaserSourceFX(true);

        float targetOffset = 0;
        // start rotation
        if (laserDirection == Direction.Right)
        {
            // Right starts at minus laserStartAngle from the player's bearing and Left at plus.
            // With 40, the sweep starts 40 degrees to one side.
            targetOffset -= laserStartAngle;
        }
        else
        {
            targetOffset += laserStartAngle;
        }
        yield return StartCoroutine(RotateAndWaitForAnimation(currentRotation, targetOffset, preRotationSpeed));

        //activate laser
        monoHolder.animatedObject.Play("laserloop");
        ToggleLaserObject(true);

        //start tracking the player
        timer = laserTime;
    }

    void UpdateLaser()
    {

		// turn the Unit into the player direction
		float rotation = Mathf.MoveTowardsAngle(currentRotation, targetRotation, laserRotationSpeed * Time.deltaTime);
        Vector3 rot = new Vector3(0, rotation, 0);
        monoHolder.interactiveObject.Model.rotation = Quaternion.Euler(rot);

        // turn the laser into the player direction
        laserTransform.rotation = Quaternion.Euler(rot);

        // is player above or below the laser's height

        Vector3 playerCenter = Game.UnitManager.Player.transform.position + Vector3.up * 1.5f;
        Vector3 direction = playerCenter - laserTransformHeightRotation.position;
        Quaternion rotationTo = Quaternion.LookRotation(direction);
        laserTransformHeightRotation.localEulerAngles = new Vector3(rotationTo.eulerAngles.x, 0, 0);


        // reduce the timer, when it goes to zero, the laser will turn off
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            DeactiveLaser();
        }
    }

    IEnumerator RotateAndWaitForAnimation(float startAngle, float offsetAngle, float speed)
    {
        float currentAngle = startAngle;
        // Waits for both the angle to be within 2 degrees and the begin animation to finish.
        while (Mathf.Abs(Mathf.DeltaAngle(currentAngle, targetRotation + offsetAngle)) > 2.0f
            || monoHolder.animatedObject.IsPlaying)
        {
			
            currentAngle = Mathf.MoveTowardsAngle(currentAngle, targetRotation + offsetAngle, speed * Time.deltaTime);
            var rot = new Vector3(0, currentAngle, 0);
			monoHolder.interactiveObject.Model.rotation = Quaternion.Euler(rot);

            yield return new WaitForEndOfFrame();
        }
    }

    private void ToggleLaserObject(bool toggle)
    {
        laserTransform.gameObject.SetActive(toggle);
        monoHolder.movingObject.BlockRotation = toggle;
        laserObjectIsActive = toggle;
    }

    void LaserWasTouched(BuffableObject obj)
    {
        if (laserObjectIsActive)
        {
            Game.CameraShaker.Shake(CameraShaker.LOW_INTENSITY, 0.007f);
            
        }
    }

    Direction GetRandomDirection()
    {
        if (Random.Range(0, 2) == 0)
        {
            return Direction.Right;
        }
        return Direction.Left;
    }

    private void ToggleLaserSourceFX(bool val)
    {
        foreach (ParticleEmitter emitter in laserSourceFX)
        {
            emitter.emit = val;
        }
    }

}
