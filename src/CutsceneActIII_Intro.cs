using UnityEngine;

/// <summary>
/// The act III boss greets the player; BossOgerLordBehaviour plays it when the boss wakes and
/// waits for its end. The intro camera shows the boss's "hello" clip, the level's music starts
/// (boss levels leave it to their intro), and the scene ends a second before the clip does.
/// </summary>
public class CutsceneActIII_Intro : Cutscene
{
	public GameObject introCam;

	protected override void Awake()
	{
		base.Awake();
		introCam.SetActive(false);
	}

	public override void Play()
	{
		base.Play();
		AnimatedObject bossAni = FindObjectOfType<BossOgerLordBehaviour>().GetComponent<AnimatedObject>();
		float waitTime = bossAni.GetLength("hello");
		introCam.SetActive(true);
		bossAni.Play("hello");
		Game.Instance.PlayMusic();
		StartCoroutine(Wait(waitTime - 1));
	}

	public override void Stop()
	{
		introCam.SetActive(false);
		base.Stop();
	}
}
