using UnityEngine;

/// <summary>
/// Animated audio that is triggered by the movement. Mostly useful for walk/run animations.
/// </summary>
public class MovingAudio : AudioHandler
{
    private MovingObject movingObj = null;

	// Use this for initialization
	void Start ()
    {
        movingObj = GetComponent<MovingObject>();
    }
	
	void Update ()
    {        
        //play if running and no audio is running atm / or stop if we should stop
        if (movingObj.IsRunning) {
            // Starts a new loop only when none is playing, so the sound isn't restarted every
            // frame while running.
            if(currentSound == null || !currentSound.IsPlaying) {
                PlayLoop(SoundType.Custom, transform.position, 120f, transform);
            }                        
        } else {
            //no need to keep updating
            if(currentSound != null && currentSound.IsPlaying) {
                Stop();
            }            
        }
    }
}
