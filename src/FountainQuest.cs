using UnityEngine;

public class FountainQuest : MonoBehaviour {

	// Der Brunnen muss Reparaiert werden
	private Light lamp;
	// Brunnen wird repariert
	private bool animateMaterial = false;
	private float t = 0;
	private float duration = 4;
	public MeshRenderer fountainModel;
	public Attackable[] fountainThorns;
	public GameObject questCollider;

	// Use this for initialization
	void Start () {
		// The light sits on the quest collider and starts dark until the repair animates it.
		lamp = questCollider.GetComponent<Light>();
		lamp.intensity = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (animateMaterial) {
			// Blends from 0 to 1 over `duration` seconds: at 4 s, 2 s in gives t = 0.5 and a light
			// intensity of 0.25.
			t = Mathf.Min(1, t + CustomTime.DeltaTime / duration);
			fountainModel.material.SetFloat("_Blend", t);
			lamp.intensity = t * 0.5f;
			if (t >= 1) {
				animateMaterial = false;
			}
		} 
	}

	public void CompleteQuest () {
		foreach (Attackable thorn in fountainThorns) {
			thorn.killInstantly(true);
		}
		animateMaterial = true;
		questCollider.SetActive(true);
	}
}
