/*
 * Turns game milestones into short text messages and passes each one to LogMsg. Level finishes are
 * bucketed by time, and win and death totals by threshold.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public static class CheckpointLogger {

    public static void OnStart() {
        LogMsg("Launched Game");
    }
    public static void OnStartTutorial() {
        LogMsg("Started Tutorial");
    }
    public static void OnDeathTutorial() {
        LogMsg("Died in Tutorial");
    }
    public static void OnFinishTutorial() {
        LogMsg("Finished Tutorial");
    }
    public static void OnStartLevel(int level) {
        LogMsg("Started Level " + level);
    }
    public static void OnFinishLevel(int level, int secs) {
        string qualifier;
        
        // The bands are checked from shortest to longest, so 330 seconds gives " 6m" and 500 gives
        // " too long".
        if (secs <= 300) {
            qualifier = " 5m";
        } else if (secs <= 360) {
            qualifier = " 6m";
        } else if (secs <= 420) {
            qualifier = " 7m";
        } else {
            qualifier = " too long";
        }
        
        LogMsg("Finish Level " + level + " " + qualifier);
    }

    public static void TrackTotalWins(int num) {
        // Only the highest threshold reached produces a message: 7 wins logs "Won 5 times", and
        // fewer than 3 logs nothing.
        if (num >= 10) {
            LogMsg("Won 10 times"); 
        } else if (num >= 5) {
            LogMsg("Won 5 times");
        } else if (num >= 3) {
            LogMsg("Won 3 times");
        }
    }
    public static void TrackTotalDeaths(int num) {
        if (num >= 10) {
            LogMsg("Died 10 times");
        } else if (num >= 5) {
            LogMsg("Died 5 times");
        } else if (num >= 3) {
            LogMsg("Died 3 times");
        }
    }
    public static void OnShop() {
        LogMsg("Opened Shop");
    }
    public static void OnBuy() {
        LogMsg("Bought Something");
    }
    public static void OnForgeUpgrade() {
        LogMsg("Upgraded Gear");
    }
    public static void OnSkillUpgrade() {
        LogMsg("Learned Skill");
    }
    public static void OnEquipSet() {
        LogMsg("Equipped Set");
    }

    public static void LogMsg(string msg) {
    }
}
