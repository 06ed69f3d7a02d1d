/// <summary>
/// The act III boss greets the player; BossOgerLordBehaviour plays it when the boss wakes and
/// waits for its end.
/// What the scene showed lived in the level's scene objects, which are not here, so it ends as
/// soon as it plays.
/// </summary>
public class CutsceneActIII_Intro : Cutscene
{
	public override void Play()
	{
		base.Play();
		Stop();
	}
}
