/// <summary>
/// The elder dwarf is freed from his cage; OgerLordQuest plays it. When it has played, the level
/// is won through LevelManager.QuestComplete, which goes on to the story.
/// What the scene showed lived in the level's scene objects, which are not here, so it ends as
/// soon as it plays.
/// </summary>
public class CutsceneActIII_Outro : Cutscene
{
	public override void Play()
	{
		base.Play();
		Stop();
		Game.LevelManager.QuestComplete();
	}
}
