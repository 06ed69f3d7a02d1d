/*
 * Shows the rune shards already animated and then animates, one at a time, any fragments gained
 * since, while the emission blend follows emitIntensity during each animation.
 */
using UnityEngine;
using System.Collections;

public class RuneShards : MonoBehaviour {
	public Transform[] shards;
	public Transform moveShard;
	private Animation animation;
	private Material runeMat;
	private int shardsAnimated;
	
	[Range(0, 1)]
	public float emitIntensity;
	
	void Start () {
		if(Options.DisplayAspect == Options.Aspect.Narrow)
		{
			transform.parent.localScale *= 0.8888889f;
		}
		animation = GetComponent<Animation>();
		// This is the shared material, so blending changes every renderer that uses it.
		runeMat = shards[0].GetComponent<MeshRenderer>().sharedMaterial;
		shardsAnimated = Main.PlayerStats.RuneFragments_anim;
		for (int i = 0; i < shards.Length; i++) {
			// Shards at indices from the animated count upward start hidden.
			if (shardsAnimated <= i) {
				shards[i].gameObject.SetActive(false);
			}
		}
		if (shardsAnimated < Main.PlayerStats.RuneFragments) {
			StartCoroutine(ActivateShards());
		}
	}

	void Update() {
		if (animation.isPlaying) {
			runeMat.SetFloat("_Blend", emitIntensity);
		}
	}

	IEnumerator ActivateShards() {
		float totalShards = Main.PlayerStats.RuneFragments - shardsAnimated;
		yield return new WaitForSeconds(0.5f);
		while (shardsAnimated < Main.PlayerStats.RuneFragments) {
			AnimateRuneShard();
			// totalShards is a float, so the wait grows with progress. E.g. from 2 animated of 5
			// fragments the waits are 0.3, 0.4 and 0.5 real seconds.
			float waitTime = 0.3f * (shardsAnimated / totalShards);
			yield return CustomTime.WaitForRealSeconds(waitTime);
		}
	}
	
	public void AnimateRuneShard() {
		// Shards from the previous animation are moved back under this transform at its origin
		// before the next one is attached.
		while(moveShard.childCount > 0) {
			Transform shard = moveShard.GetChild(0);
			shard.parent = transform;
			shard.localPosition = Vector3.zero;
		}
		animation.Stop();
		moveShard.localPosition = Vector3.zero;
		shardsAnimated++;
		// Attaches the next shard to the moving holder and makes it visible, then replays the
		// Activate animation from the start.
		shards[shardsAnimated - 1].parent = moveShard;
		shards[shardsAnimated - 1].gameObject.SetActive(true);
		animation.Play("Activate");
	}
}
