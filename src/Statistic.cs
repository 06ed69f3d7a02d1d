/*
 * Holds one level's counters, or a running total of several levels, and turns them into medal
 * checks. Each Score property compares fields with a threshold table in Props and returns achieved
 * flags plus requirement text. ScoreTotal counts the achieved entries, and that count drives
 * ScoreRunes, RunesGained and, through Add, totalScore. Part of the counters round-trips through
 * XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Statistic : Writable {

    public struct ScoreResult
    {
        public bool achieved;
        public string requiredStr;

        public ScoreResult(bool achieved, string requirements)
        {
            this.achieved = achieved;
            this.requiredStr = requirements;
        }
    }

    public float timeInSec;
    public int runesLeft;
    public int totalEnemies;
    public int killedEnemys;
    public float damageOutput;
    public float damageInput;
    public int collectedMoney;
    public int collectedRunes;

    public float movedDistance;
    public int highestCombo;
    public int totalScore;
    public int totalDeaths;
    public int totalWins;
    public bool hiddenShrine;
    public int comboPoints;

    public int levelId;
    public bool levelLost;
    public bool unlockedNewLevel;
    public int[] minComboPointsForMedal = new int[3];
    private Statistic lastLevelStatistic;
    public int doodadCount;

    /// <summary>
    /// Only ten counters are written, as attributes of one element. Float fields are cast to int,
    /// so 12.9 seconds is stored as 12 and the fraction is lost on reload.
    /// </summary>
    public override void WriteToXml(XmlWriter xmlWriter) {
        xmlWriter.WriteStartElement(GetWritableType());

        xmlWriter.WriteStartAttribute("timeInSec");
        xmlWriter.WriteValue((int)timeInSec);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute("killedEnemys");
        xmlWriter.WriteValue(killedEnemys);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute("damageOutput");
        xmlWriter.WriteValue((int)damageOutput);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute("damageInput");
        xmlWriter.WriteValue((int)damageInput);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute("collectedMoney");
        xmlWriter.WriteValue(collectedMoney);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute("movedDistance");
        xmlWriter.WriteValue((int)movedDistance);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute("highestCombo");
        xmlWriter.WriteValue(highestCombo);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute("totalScore");
        xmlWriter.WriteValue(totalScore);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute("totalDeaths");
        xmlWriter.WriteValue(totalDeaths);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute("totalWins");
        xmlWriter.WriteValue(totalWins);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Expects the reader on the element written above and reads the same ten attributes.
    /// GetAttribute returns null for a missing attribute, which Int32.Parse rejects with an
    /// exception.
    /// </summary>
    public override void ReadFromXml(XmlReader xmlReader) {
        timeInSec = GeneralHelper.floatParse(xmlReader.GetAttribute("timeInSec"));
        killedEnemys = Int32.Parse(xmlReader.GetAttribute("killedEnemys"));
        damageOutput = GeneralHelper.floatParse(xmlReader.GetAttribute("damageOutput"));
        damageInput = GeneralHelper.floatParse(xmlReader.GetAttribute("damageInput"));
        collectedMoney = Int32.Parse(xmlReader.GetAttribute("collectedMoney"));
        movedDistance = GeneralHelper.floatParse(xmlReader.GetAttribute("movedDistance"));
        highestCombo = Int32.Parse(xmlReader.GetAttribute("highestCombo"));
        totalScore = Int32.Parse(xmlReader.GetAttribute("totalScore"));
        totalDeaths = Int32.Parse(xmlReader.GetAttribute("totalDeaths"));
        totalWins = Int32.Parse(xmlReader.GetAttribute("totalWins"));
    }

    /// <summary>
    /// Zeroes the per-level counters but leaves totalDeaths, totalWins and the other fields
    /// untouched.
    /// </summary>
    public override void Reset() {
        this.timeInSec = 0f;
        this.killedEnemys = 0;
        this.damageOutput = 0f;
        this.damageInput = 0f;
        this.collectedMoney = 0;
        this.movedDistance = 0f;
        this.highestCombo = 0;
        this.totalScore = 0;
    }

    /// <summary>
    /// Folds one level into this running total: amounts are summed. With addScore, the best combo
    /// is kept as a maximum, totalScore grows by the level's count of achieved medals, and the
    /// level counts as a death if lost, else as a win. The level is remembered either way.
    /// </summary>
    public void Add(Statistic newStatistic, bool addScore=true) {
	    this.collectedMoney += newStatistic.collectedMoney;
        this.collectedRunes += newStatistic.collectedRunes;
	    this.damageInput += newStatistic.damageInput;
	    this.damageOutput += newStatistic.damageOutput;
	    this.killedEnemys += newStatistic.killedEnemys;
        this.movedDistance += newStatistic.movedDistance;
	    this.timeInSec += newStatistic.timeInSec;
        if (addScore)
        {
            if (newStatistic.highestCombo > highestCombo)
            {
                this.highestCombo = newStatistic.highestCombo;
            }
            this.totalScore += newStatistic.ScoreTotal;

            if (newStatistic.levelLost)
            {
                this.totalDeaths++;
            }
            else
            {
                this.totalWins++;
            }
        }

	    this.lastLevelStatistic = newStatistic;
	}

	/// <summary>
	/// Before any Add, this returns a new empty Statistic on each call, so changes made to it are
	/// not kept.
	/// </summary>
	public Statistic LastLevelStatistic {
		get {
            if (this.lastLevelStatistic != null) {
		        return this.lastLevelStatistic;
            }
            return new Statistic();
		}
	}

    public ScoreResult[] ScoreDefeatedEnemies
    {
        get
        {
            ScoreResult[] retArray = new ScoreResult[Props.SCORE_ENEMIES.Length];
            for (int i = 0; i < Props.SCORE_ENEMIES.Length; i++)
            {
                // The threshold is a percentage of totalEnemies rounded up. With 37 enemies and a
                // table value of 50, the result is ceil(18.5) = 19, so at least 19 kills are
                // needed and "19" is the requirement text.
                retArray[i] = new ScoreResult(killedEnemys >= Mathf.Ceil(totalEnemies / 100f * Props.SCORE_ENEMIES[i]), Mathf.Ceil(totalEnemies / 100f * Props.SCORE_ENEMIES[i]).ToString());
            }
            return retArray;
        }
    }

    public ScoreResult[] ScoreHitchain
    {
        get
        {
            ScoreResult[] retArray = new ScoreResult[Props.SCORE_HITCHAIN.Length];
            for (int i = 0; i < Props.SCORE_HITCHAIN.Length; i++)
            {
                // Each entry is achieved when the best combo reaches that table value, which also
                // serves as the requirement text.
                retArray[i] = new ScoreResult(highestCombo >= Props.SCORE_HITCHAIN[i], Props.SCORE_HITCHAIN[i].ToString());
            }
            return retArray;
        }
    }

    public ScoreResult[] ScoreShrine
    {
        get
        {
            ScoreResult[] retArray = new ScoreResult[1];
            // The shrine is a single pass/fail entry with no requirement text.
            retArray[0] = new ScoreResult(hiddenShrine, string.Empty);
            return retArray;
        }
    }

    public ScoreResult[] ScoreTime
    {
        get
        {
            ScoreResult[] retArray = new ScoreResult[Props.SCORE_TIME.Length];
            for (int i = 0; i < Props.SCORE_TIME.Length; i++)
            {
                // Minutes are whole and rounded down: 185 seconds gives 3, which beats a limit of
                // 5 and shows "<5". A lost level never achieves a time medal.
                int curMin = Mathf.FloorToInt(timeInSec / 60f);
                retArray[i] = new ScoreResult(curMin < Props.SCORE_TIME[i] && !levelLost, "<" + Props.SCORE_TIME[i]);
            }
            return retArray;
        }
    }

    public int ScoreTotal
    {
        get {
            var allScores = new List<ScoreResult>();
            allScores.AddRange(ScoreDefeatedEnemies);
            allScores.AddRange(ScoreHitchain);
            allScores.AddRange(ScoreShrine);
            allScores.AddRange(ScoreTime);
            // Counts achieved entries over all four lists; for example, 2 enemy tiers, 1 combo
            // tier and the shrine give 4.
            return allScores.FindAll(x => x.achieved).Count;
        }
    }

    public ScoreResult[] ScoreRunes
    {
        get
        {
            int score = ScoreTotal;
            // There is one entry per rune left, and each needs ScoreTotal to reach the matching
            // SCORE_RUNES value. With runesLeft 2 and ScoreTotal 4, rune i is gained when 4 >=
            // SCORE_RUNES[i].
            ScoreResult[] retArray = new ScoreResult[runesLeft];
            for (int i = 0; i < runesLeft; i++)
            {
                retArray[i] = new ScoreResult(score >= Props.SCORE_RUNES[i], Props.SCORE_RUNES[i].ToString());
            }
            return retArray;
        }
    }

    public int RunesGained
    {
        get
        {
            int retInt = 0;
            ScoreResult[] gainedRunes = ScoreRunes;
            foreach (ScoreResult sr in gainedRunes)
            {
                // The result ranges from 0 up to runesLeft.
                retInt += sr.achieved ? 1 : 0;
            }
            return retInt;
        }
    }

    public string TimeMinSec
    {
        get
        {
            // 185.7 seconds gives min 3 and sec 185 - 180 = 5, shown as "3:05" because D2 pads
            // seconds to two digits.
            var min = (int)(this.timeInSec / 60f);
            var sec = (int)this.timeInSec - (min * 60);
            return min + ":" + sec.ToString("D2");
        }
    }
}
