/*
 * Handles the outcomes that end a level: loss, boss or mini-boss defeat, chest opening and quest
 * completion. Each outcome updates statistics, checkpoint logs, achievements and sound, then
 * starts a camera sequence and registers a GameplayCam callback that changes screen when it ends.
 * FinishGame holds the shared success steps. The chestOpened and bossDefeated flags make those two
 * outcomes run at most once per LevelManager.
 */
using UnityEngine;


public class LevelManager
{
    private bool chestOpened;
    private bool bossDefeated;

    public LevelManager()
    {
        Main.AchievementManager.Level_Start();
    }

    /// <summary>
    /// The loss is recorded and saved before the game-over screen and death cutscene start; the
    /// change to the Statistic screen waits for FinishedCutscene.
    /// </summary>
    public void LostGame()
    {
        Game.Statistic.levelLost = true;
        Main.GlobalStatistic.Add(Game.Statistic, true);

        // Boss levels leave the difficulty modifier alone; false marks a loss here, while
        // FinishGame passes true for a win.
        if (!Game.IsBossLevel)
        {
            Main.PlayerStats.RebalanceDifficultyModifier(false);
        }

        Main.SaveGame.Save();

        if (Game.LevelId == Props.LEVEL_TUTORIAL)
        {
            CheckpointLogger.OnDeathTutorial();
        }

        CheckpointLogger.TrackTotalDeaths(Main.GlobalStatistic.totalDeaths);

        Game.IngameGui.ShowGameOverScreen();
        Main.SoundManager.TriggerEventPlayerDeath();

        Game.GameplayCam.CutsceneDeath();
        Game.GameplayCam.FinishedCutscene = GotoStatistic;
    }

    /// <summary>
    /// Ignores null and non-boss enemies; mini-bosses go to the chest quest, others to the end-boss
    /// flow.
    /// </summary>
    public void EnemyDied(Enemy enemy)
    {
        if (enemy != null && enemy.isBoss)
        {
            if (enemy.IsMiniBoss)
            {
                DefeatMiniBoss();
            }
            else
            {
                DefeatEndBoss();
            }
        }
    }
    /// <summary>
    /// In the four act boss levels it kills the first Enemy returned by FindObjectsOfType, as the
    /// inner loop breaks after one; in any other level it calls DefeatMiniBoss directly.
    /// </summary>
    public void CHEAT_DefeatMiniBoss()
    {
        switch (Game.LevelId)
        {
            case Props.LEVEL_ACT1_BOSS:
            case Props.LEVEL_ACT2_BOSS:
            case Props.LEVEL_ACT3_BOSS:
            case Props.LEVEL_ACT4_BOSS:
                var minibosses = GameObject.FindObjectsOfType<Enemy>();
                foreach (Enemy miniboss in minibosses)
                {
                    miniboss.GetComponent<Attackable>().killInstantly(false);
                    break;
                }
                break;
            default:
                DefeatMiniBoss();
                break;
        }
    }

    public void CHEAT_WinLevel()
    {
        FinishGame();
        Main.ScreenManager.ChangeScreen(ScreenManager.Screens.ChestPick);
    }

    /// <summary>
    /// Needs a ChestQuest in the scene, found by FindObjectOfType.
    /// </summary>
    private void DefeatMiniBoss()
    {
        GameObject.FindObjectOfType<ChestQuest>().KeeperDefeated();
    }

    /// <summary>
    /// Guarded so only the first call finishes the level; the chest-pick screen opens through
    /// FinishedChestSequence after the sequence plays.
    /// </summary>
    public void OpenChest()
    {
        if (chestOpened)
        {
            return;
        }

        chestOpened = true;

        FinishGame();

        Game.GameplayCam.FinishedChestSequence = GotoChestpick;
        Game.GameplayCam.PlayChestSequence();

        Main.AchievementManager.Level_Completed();
    }

    public void DefeatActIVBoss()
    {
        DefeatEndBoss();
    }

    private void DefeatEndBoss()
    {
        if (bossDefeated)
        {
            return;
        }

        bossDefeated = true;

        switch (Game.LevelId)
        {
            case Props.LEVEL_ACT1_BOSS:
                Game.GameplayCam.PlayCutsceneBossDefeat(null);
                Main.AchievementManager.AddValue("bossI", 1);
                break;
            case Props.LEVEL_ACT2_BOSS:
                Game.GameplayCam.PlayCutsceneBossDefeat(GameObject.FindObjectOfType<CutsceneActII_Outro>());
                Main.AchievementManager.AddValue("bossII", 1);
                break;
            case Props.LEVEL_ACT3_BOSS:
                Game.GameplayCam.PlayCutsceneBossDefeat(null);
                Main.AchievementManager.AddValue("bossIII", 1);
                break;
            case Props.LEVEL_ACT4_BOSS:
                Main.AchievementManager.AddValue("bossIV", 1);
                break;
        }
    }

    /// <summary>
    /// Finishes the level, then plays the boss story cutscene and moves to the Story screen when it
    /// ends.
    /// </summary>
    public void QuestComplete()
    {
        FinishGame();

        Game.GameplayCam.FinishedCutscene = GotoStory;
        Game.GameplayCam.CutsceneBossStory();
    }

    /// <summary>
    /// Shared win steps: the player becomes invincible and loses control for the closing sequence,
    /// the HUD hides, and the solve is recorded; SolveLevel's result says whether a new level was
    /// unlocked.
    /// </summary>
    private void FinishGame()
    {
        Game.UnitManager.Player.GetComponent<PlayerAttackable>().invincible = true;
        Game.UnitManager.Player.ControlEnabled = false;
        Game.IngameGui.HideInterface();

        Main.SoundManager.TriggerEventSuccess();

        //**STATISICS**
        Game.Statistic.unlockedNewLevel = Main.PlayerStats.SolveLevel(Game.LevelId);
        Main.GlobalStatistic.Add(Game.Statistic, true);

        //**CHECKPOINTS****************************************
        if (Game.LevelId == Props.LEVEL_TUTORIAL)
        {
            CheckpointLogger.OnFinishTutorial();
        }
        else
        {
            // The tutorial has its own checkpoint; other levels log their id and play time
            // truncated to whole seconds.
            CheckpointLogger.OnFinishLevel(Game.LevelId, (int)Game.Statistic.timeInSec);
        }

        if (!Game.IsBossLevel)
        {
            Main.PlayerStats.RebalanceDifficultyModifier(true);
        }
    }


    private void GotoChestpick()
    {
        Main.ScreenManager.ChangeScreen(ScreenManager.Screens.ChestPick);
    }

    private void GotoStory()
    {
        Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Story);
    }

    private void GotoStatistic()
    {
        Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Statistic);
    }
}
