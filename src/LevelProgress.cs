/*
 * Tracks how far the player has come through a level as a value from 0 to 1 and passes it to the
 * music through SoundManager. Every fourth UpdateUnit call it finds the player's map block in the
 * main-path list from SectionManager. Ordinary levels derive progress from that block index, boss
 * levels from boss life or a boss quest. The same list supplies the goal marker position, with a
 * tracked quest's goal taking precedence while one is set. StartUnit must load the list before
 * UpdateUnit runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public class LevelProgress
{
    /// <summary>
    /// Throttles UpdateUnit: with 4, checks run on ticks 4, 8, 12 and so on.
    /// </summary>
    private const int CHECK_EVERY_NTH_FRAME = 4;
    /// <summary>
    /// Number of moves to a lower block index, without a move forward in between, before
    /// IsBacktracking reports true.
    /// </summary>
    private const int BACKTRACK_TRESHOLD = 3;
    private const float TIME_UNTIL_BACKWARDS_WARNING = 4.0f;

    private float progress;
    private float farthestProgress;
    private int farthestMapBlock;
    private int currentBlock;
    private int backtrack;

    private int updateTicker;

    private List<MapBlock> blocks;
    private MapBlock lastTrackedMapBlock;
    private Enemy boss;
    private Attackable bossAttackable;

    private Quest currentTrackedQuest;

    private OgerLordQuest ogerLordQuest;
    private DarkMageQuest darkMageQuest;

    //###GUI_COMPONENT
    private float backwardBeganAtTime = -1f;

    public float Progress
    {
        get
        {
            return progress;
        }
        // Direction is judged from the raw value before clamping, so a request above 1 while at 1
        // still counts as moving forward. The farthest value only ever rises.
        private set
        {
            if (value == progress)
            {
                return;
            }

            if (value > progress)
            {
                IsMovingForward();
            }

            if (value < progress)
            {
                IsMovingBackward();
            }

            progress = Mathf.Clamp01(value);

            if (progress > farthestProgress)
            {
                farthestProgress = progress;
            }
        }
    }

    /// <summary>
    /// False while a quest is tracked, however far back the player went. Example: moving from block
    /// 5 to 4 to 3 to 2 gives backtrack 3, which meets the threshold.
    /// </summary>
    public bool IsBacktracking
    {
        get
        {
            return backtrack >= BACKTRACK_TRESHOLD && !HasCustomTarget;
        }
    }

    private bool HasCustomTarget
    {
        get
        {
            return currentTrackedQuest != null;
        }
    }


    /// <summary>
    /// Loads the block list once; GetStartGoalPosition can load it too if it runs first.
    /// </summary>
    public void StartUnit()
    {
        if (blocks == null)
        {
            blocks = Game.SectionManager.GetMainPathMapBlocks();
        }
    }

    public void UpdateUnit()
    {
        updateTicker++;
        // Progress and music update only on checked ticks, so they lag input by at most three
        // calls.
        if (updateTicker % CHECK_EVERY_NTH_FRAME == 0)
        {
            CheckMapBlock();

            if (Game.IsBossLevel)
            {
                CalculateProgressByBoss();
            }
            else
            {
                CalculateProgressByMapBlock();
            }

            UpdateMusic();
        }
    }

    /// <summary>
    /// A quest goal takes over GetGoalPosition until the quest raises succeeded; the handler then
    /// unsubscribes itself and clears the tracking.
    /// </summary>
    public void ShowQuestGoal(Quest quest)
    {
        currentTrackedQuest = quest;
        quest.succeeded += QuestSucceeded;
    }

    private void QuestSucceeded(Quest quest)
    {
        quest.succeeded -= QuestSucceeded;
        currentTrackedQuest = null;
    }

    // ---- marker and arrow ---- //
    public Vector3 GetStartGoalPosition()
    {
        // Loads the block list if StartUnit has not run yet, so this method also works before it.
        if (blocks == null)
        {
            blocks = Game.SectionManager.GetMainPathMapBlocks();
        }
        // Prefers the next main-path block; in boss levels with no such block it falls back to the
        // BossMarker object, and otherwise returns Vector3.zero.
        MapBlock block = GetNextMapBlockOnMainPath(Game.UnitManager.Player.MapBlock);
        if (block != null)
        {
            return block.worldPos;
        }
        else
        {
            if (Game.IsBossLevel)
            {
                var bossMarker = GameObject.Find("BossMarker");
                if (bossMarker != null)
                    return bossMarker.transform.position;
            }
        }
        return Vector3.zero;

    }

    /// <summary>
    /// Priority: a tracked quest's goal, then the next main-path block, then the block tracked
    /// earlier, else null. The next block is fetched first in every case, which refreshes
    /// lastTrackedMapBlock even when the quest goal is returned.
    /// </summary>
    public Vector3? GetGoalPosition()
    {
        MapBlock block = GetNextMapBlockOnMainPath(Game.UnitManager.Player.MapBlock);


        if (currentTrackedQuest != null
            && currentTrackedQuest.HasGoalPosition)
        {
            return currentTrackedQuest.GoalPosition;
        }

        if (block != null)
        {
            return block.worldPos;
        }

        if (lastTrackedMapBlock != null)
        {
            return lastTrackedMapBlock.worldPos;
        }


        return null;
    }

    /// <summary>
    /// Returns null for a null block or one off the main path, the block itself once the end is
    /// reached, and otherwise the following block; each block found is stored in
    /// lastTrackedMapBlock. Example: with blocks A, B, C the player in B gives C, and in C gives C.
    /// </summary>
    private MapBlock GetNextMapBlockOnMainPath(MapBlock current)
    {
        if (current == null)
        {
            return null;
        }

        if (!blocks.Contains(current))
        {
            return null;
        }

        if (current == blocks.Last())
        {
            lastTrackedMapBlock = current;

            return current;
        }

        int blockIndex = blocks.IndexOf(current);

        lastTrackedMapBlock = blocks[blockIndex + 1];
        return lastTrackedMapBlock;
    }
    // -------- ----- -------- //


    private void CheckMapBlock()
    {
        //##### progress #####//
        MapBlock sec = Game.UnitManager.Player.MapBlock;

        // Blocks off the main path are ignored, leaving currentBlock and backtrack unchanged.
        // Staying in the same block changes nothing, a lower index adds one to backtrack, and any
        // higher index resets it.
        if (sec != null && blocks.Contains(sec))
        {
            int blockIndex = blocks.IndexOf(sec);

            if (blockIndex < currentBlock)
            {
                backtrack++;
            }
            else if (blockIndex > currentBlock)
            {
                backtrack = 0;
            }

            currentBlock = blockIndex;
            if (currentBlock > farthestMapBlock)
            {
                farthestMapBlock = currentBlock;
            }
        }
    }


    /// <summary>
    /// call every nth frame
    /// </summary>
    private void CalculateProgressByMapBlock()
    {
        // Index over last index: with 5 blocks, index 2 gives 2/4 = 0.5 and the last block gives
        // 1.
        Progress = (((float)currentBlock) / (float)(blocks.Count - 1));
    }

    /// <summary>
    /// call every nth frame
    /// </summary>
    private void CalculateProgressByBoss()
    {
        //#### fetch boss
        if (boss == null)
        {
            // Looked up on each check until UnitManager reports a boss, then cached together with
            // its Attackable.
            boss = Game.UnitManager.Boss;

            if (boss != null)
            {
                bossAttackable = boss.GetComponent<Attackable>();
            }
        }
        //#### calculate life progress 
        if (boss != null)
        {
            if (Game.LevelId == Props.LEVEL_ACT3_BOSS) // act IIIb boss
            {
                Progress = GetProgressActIIIBoss();
            }
            else if (Game.LevelId == Props.LEVEL_ACT4_BOSS) // act IV boss
            {
                Progress = GetProgressActIVBoss();
            }
            else
            {
                // Other boss levels use lost life: NormalizedLife 0.25 gives progress 0.75.
                Progress = (1.0f - bossAttackable.NormalizedLife);
            }
        }
    }

    /// <summary>
    /// Finds the OgerLordQuest on the first call and returns 0 that time; later calls return its
    /// QuestProgress. With no such quest the search repeats on every check and progress stays 0.
    /// </summary>
    private float GetProgressActIIIBoss()
    {
        if (ogerLordQuest == null)
        {
            ogerLordQuest = GameObject.FindObjectOfType<OgerLordQuest>();
        }
        else
        {
            return ogerLordQuest.QuestProgress;
        }

        return 0;
    }

    /// <summary>
    /// Same lookup pattern as act III, using the DarkMageQuest.
    /// </summary>
    private float GetProgressActIVBoss()
    {
        if (darkMageQuest == null)
        {
            darkMageQuest = GameObject.FindObjectOfType<DarkMageQuest>();
        }
        else
        {
            return darkMageQuest.QuestProgress;
        }

        return 0;
    }

    /// <summary>
    /// call every nth frame
    /// </summary>
    private void UpdateMusic()
    {
        Main.SoundManager.SetLevelProgress(Progress);
    }




    //###GUI_COMPONENT
    private void IsMovingForward()
    {
        // Clears the backward start time as soon as progress rises again.
        backwardBeganAtTime = -1;
    }


    //###GUI_COMPONENT
    private void IsMovingBackward()
    {
        // Records the time of the first backward step and keeps it while progress keeps falling.
        if (backwardBeganAtTime < 0)
        {
            backwardBeganAtTime = Time.time;
        }

    }
}
