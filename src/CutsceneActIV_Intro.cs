/// <summary>
/// The start of the act IV boss level, played by GameplayCam in place of the usual intro. It starts
/// the level's music (boss levels leave it to their intro); when it has played, the level starts as
/// every other level does (GameplayCam.CutsceneGameControl), whose end hands control to the player
/// and tells the waiting boss through FinishedCutscene. What the scene showed lived in the level's
/// scene objects, which are not here, so it ends as soon as it plays.
/// </summary>
public class CutsceneActIV_Intro : Cutscene
{
	public override void Play()
	{
		base.Play();
		Game.Instance.PlayMusic();
		Stop();
		Game.GameplayCam.CutsceneGameControl();
	}
}
