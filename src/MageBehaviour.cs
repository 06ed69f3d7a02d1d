/*
 * Enemy whose particle emitter is stopped, after the base handling, whenever it is hit, dies or
 * starts running.
 */
using UnityEngine;

public class MageBehaviour : EnemyBehaviour {

    public ParticleSystem emiter;
    
	
    protected override void enterHit()
    {
        base.enterHit();
        emiter.Stop();
    }

    protected override void enterDeath()
    {
        base.enterDeath();
        emiter.Stop();
    }

    protected override void enterRun()
    {
        base.enterRun();
        emiter.Stop();
    }

	

}
