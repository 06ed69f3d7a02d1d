/*
 * Drives a stationary ranged unit by fetching its sibling components and calling their lifecycle
 * hooks itself, in a fixed order. Awake fetches the components and wakes three of them. Start aims
 * the attack at the player and starts all four. Update ticks the behaviour every frame, but ticks
 * the others only while the unit is neither dead nor in the None state and no cutscene is running.
 */
using UnityEngine;
namespace BraveDor.Model
{
	public class Tower : MonoBehaviour
	{
		InteractiveObject interactiveObj;
		AnimatedObject animatedObj;
		StandingObject standingObj;
		AttackingObjectRange attackingObj;
		UnitBehaviour enemyBehaviour;

		void Awake ()
		{
			interactiveObj = GetComponent<InteractiveObject> ();
			standingObj = GetComponent<StandingObject> ();
			attackingObj = GetComponent<AttackingObjectRange> ();
			enemyBehaviour = GetComponent<UnitBehaviour> ();
			animatedObj = GetComponent<AnimatedObject> ();
			standingObj.AwakeUnit ();
			enemyBehaviour.AwakeUnit ();
			animatedObj.AwakeUnit ();
		}

		void Start ()
		{
			attackingObj.InitNewTarget (Game.UnitManager.Player.GetComponent<Attackable> ());
			animatedObj.StartUnit ();
			standingObj.StartUnit ();
			attackingObj.StartUnit ();
			enemyBehaviour.StartUnit ();
		}

		void Update ()
		{          
			// The behaviour is ticked before the check, so it keeps running even when the other
			// components are paused.
			enemyBehaviour.UpdateUnit ();
			if (interactiveObj.CurrentAction == ActionState.Dead || interactiveObj.CurrentAction == ActionState.None || Game.GameplayCam.IsInCutScene) {
				return;
			}
			standingObj.UpdateUnit ();
			attackingObj.UpdateUnit ();
			animatedObj.UpdateUnit ();
		}

	    void OnDestroy ()
		{
		    standingObj.DestroyUnit ();
            Game.UnitManager.removeFromSpawningObjects(gameObject);
		}

		public void removeAllScripts ()
		{
			// Destroys every script on the object, this one included, then moves the object under
			// the scene object named DeadEnemies.
			MonoBehaviour[] scripts = GetComponents<MonoBehaviour> ();
			foreach (MonoBehaviour m in scripts) {
				Destroy (m);
			}
			gameObject.transform.parent = GameObject.Find ("DeadEnemies").transform;
		}
	}
}
