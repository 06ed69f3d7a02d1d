/*
 * Trigger zone that exists only with touch controls and is placed on the terrain surface. When the
 * object named "Player" leaves it, the joystick tutorial ends and the zone destroys itself.
 */
using UnityEngine;

public class TutorialJoystickZone : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
	{
		if(!Options.HasTouchControls)
		{
			DestroyImmediate(gameObject);
		}
		else
		{
			float height =  TerrainManager.Instance.HeightAt(transform.position);
			transform.position =  new Vector3(transform.position.x, height, transform.position.z);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerExit(Collider collider)
	{

		// The player is matched by its GameObject name.
		if(collider.gameObject.name == "Player")
		{
			Game.IngameGui.tutorialController.TutorialJoystickEnd();
			Destroy(gameObject);
		}
	}
}
