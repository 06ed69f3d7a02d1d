/*
 * Plays the hit animation only while the dark mage behaviour is vulnerable, without any random
 * chance.
 */
using UnityEngine;

public class BossDarkMageAttackable : Attackable {

	BossDarkMageBehaviour darkMageBehaviour;

	protected override void StartUnit(){
		base.StartUnit();
        darkMageBehaviour = GetComponent<BossDarkMageBehaviour>();
	}
    
	protected override bool shouldGoToHit(){
        if (darkMageBehaviour.isVulnerable)
        {
			return true;
		}
		return false;
	}
}
