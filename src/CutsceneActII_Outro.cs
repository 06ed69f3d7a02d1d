/// <summary>
/// The act II boss is defeated; LevelManager plays it through GameplayCam's boss-defeat sequence.
/// It completes the fountain's quest, whose repair brings out the water that ends the level. What
/// else the scene showed lived in the level's scene objects, which are not here, so it ends as
/// soon as it plays.
/// </summary>
public class CutsceneActII_Outro : Cutscene
{
	public override void Play()
	{
		base.Play();
		FindObjectOfType<FountainQuest>().CompleteQuest();
		Stop();
	}
}
