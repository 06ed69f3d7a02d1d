/*
 * Chooses which attackable the health bar follows and when the bar slides in or out. Targets are
 * kept with the time they last took part in an action. Every 0.2 seconds, entries idle for more
 * than 4 seconds are pruned, and each removal, like KillTarget, arms a 0.5 second countdown. When
 * the countdown ends, the bar hides if no targets remain or switches to the nearest one, unless
 * permanent display is on. The tweener is advanced from Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealthBarManager : MonoBehaviour {

	public class Target
	{
		public Attackable target;
		public float lastAction;
	}

	private const float maxReactionTime = 4.0f;
	private const float outsortingInterval = 0.2f;
	
	private float curTime = 0;
	
	private HealthBarTweener tweener;
	private HealthBar healthBar;
	
	private List<Target> curTargets = new List<Target>();
	private bool showPermanent = false;

	private float lastOutsorting;

	private float hideHealthBarDelay = 0.5f;

	// Use this for initialization
	void Start () {
		// The manager's object starts inactive, so Update and pruning only run once something
		// activates it.
		NGUITools.SetActive(gameObject, false);
	}	
	
	// Update is called once per frame
	void Update () {
		// Example: a target last active at 10 s is pruned by the sweep at about 14.2 s, and if
		// none remain, the bar hides about 0.5 s later.
		if (Time.time - lastOutsorting > outsortingInterval) {
			lastOutsorting = Time.time;
			sortOutInactiveTargets();
		}
		
		// Permanent display freezes the countdown, so no hide or retarget happens until
		// abortPermanentHealthBar.
		if(curTime > 0 && !showPermanent){
			curTime -= Time.deltaTime;	
			
			if(curTime < 0){
				curTime = 0;
				if(curTargets.Count == 0){
					hideHealthBar();
				}else{
					searchNearestTarget();
				}
			}			
		}	
		
		tweener.UpdateUnit();
	}
	
	public void showHealthBarPermanent(){
		if(!showPermanent){
			showPermanent = true;	
			tweener.showHealthbar();
		}
	}
	
	public void abortPermanentHealthBar(){
		showPermanent = false;
		hideHealthBar();
	}
	
	private void hideHealthBar(){
		tweener.hideHealthbar();	
	}
	
	/// <summary>
	/// Slides the bar in and shows this attackable before recording it as a target.
	/// </summary>
	public void InitTarget(Attackable attackable){
		tweener.showHealthbar();
		healthBar.CurTarget = attackable;
		AddToTargets(attackable);
	}
	
	/// <summary>
	/// Only the first target switches the bar to itself; later ones just refresh their activity
	/// time, and the bar stays on its current target.
	/// </summary>
	public void AddTarget(Attackable attackable){
		if(curTargets.Count == 0){
			InitTarget(attackable);
		}else{
			AddToTargets(attackable);	
		}
		healthBar.actHealthBar();
	}
		
	/// <summary>
	/// Removal does not hide at once; the countdown gives 0.5 s before hiding or retargeting.
	/// </summary>
	public void KillTarget(Attackable attackable){
		removeFromTargets(attackable);
		healthBar.actHealthBar();
		curTime = hideHealthBarDelay;	
	}	
	
	private void AddToTargets(Attackable attackable){	
		Target target = Search(attackable);
		
		if(target == null){
			Target newTarget = new Target();
			newTarget.lastAction = Time.time;
			newTarget.target = attackable;
			curTargets.Add(newTarget);	
		}else{
			target.lastAction = Time.time;
		}
	}
	
	private void removeFromTargets(Attackable attackable){
		Target target = Search(attackable);	
		if(target != null) curTargets.Remove(target);
	}
	
	/// <summary>
	/// Linear search by reference; returns null when the attackable is not tracked.
	/// </summary>
	private Target Search(Attackable attackable){
	
		foreach(Target target in curTargets){
			if(target.target == attackable) return target;
		}	
		
		return null;
	}
	
	/// <summary>
	/// Drops entries whose attackable has been destroyed, then shows the one closest to the player;
	/// the index is stepped back so the element moved into the removed slot is still checked.
	/// </summary>
	private void searchNearestTarget(){
		
		float dist = float.MaxValue;
		Attackable found = null;
		for(int i=0; i<curTargets.Count;i++){
			
			Target target = curTargets[i];
			if(target.target == null){
				curTargets.RemoveAt(i);
				i--;
			}else{
				Attackable attackable = target.target;
				float tmpDist = Vector3.Distance(Game.UnitManager.Player.transform.position, attackable.transform.position);
				if(tmpDist < dist){
					dist = tmpDist;
					found = attackable;
				}
			}
		}
		if(found != null){
			healthBar.CurTarget = found;		
		}
	}
	
	private void sortOutInactiveTargets(){
		for(int i=0;i<curTargets.Count;i++){
			Target target = curTargets[i];
			if(Time.time - target.lastAction > maxReactionTime){
				// Stepping i back after removing keeps the next entry from being skipped.
				curTargets.Remove(target);
				curTime = hideHealthBarDelay;
				i--;
			}
		}
	}
}
