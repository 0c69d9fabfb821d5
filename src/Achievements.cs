/*
 * Tracks progress toward a fixed list of game achievements and two kinds of score board, keeping
 * all state in static fields. init must run first: it picks one of two id sets from Config.VERSION
 * and restores counters from a binary save file or sets starting values. Gameplay hooks and the
 * per-frame process update counters and progress fractions, announcing completion through
 * LevelMgr.makeAchievement and reporting progress through GameCenterSender.changeAchi. beginLevel
 * resets per-level timers and tracks an unbroken run of won levels. winLevel recomputes the
 * level-based achievements, submits zone and total scores and persists everything through
 * saveData. Every public method returns at once when PublicRelations.isAchisSupport() is false, so
 * achis stays null in that case.
 */
using System.IO;
using UnityEngine;
public class Achievements
{
    /// <summary>
    /// Pairs a platform achievement id with its progress fraction; every check treats percent &gt;=
    /// 1.0 as earned and skips further work on it.
    /// </summary>
    public struct CAchi
    {
        public string achiId;
        public float percent;
    };
    /// <summary>
    /// Values index the achis array and COUNT sizes it. Percents are saved and loaded by position,
    /// so an entry appended before COUNT leaves older files readable (its slot stays 0), while
    /// reordering would move saved progress onto other achievements.
    /// </summary>
    enum E_ACHIS
    {
        ALL_STARS = 0,
        MINIMAL_TIME = 1,
        LEVELS10_FOR10 = 2,
        LEVEL3 = 3,
        BRICKS100 = 4,
        LIGHTINGS100 = 5,
        FLY_MINUTE = 6,
        ZONE1_ALL_STARS = 7,
        ZONE2_ALL_STARS = 8,
        ZONE3_ALL_STARS = 9,
        ZONE4_ALL_STARS = 10,
        ZONE5_ALL_STARS = 11,
        ZONE6_ALL_STARS = 12,
        BEES100 = 13,
        WALLS10 = 14,
        MINI_AIR = 15,
        STAR_LOSER = 16,
        GAME_LOSER = 17,
        LUCKER = 18,
        TRAPS100 = 19,
        RATS100 = 20,
        STARS3_FOR10 = 21,
        COUNT
    };
    /// <summary>
    /// Written first by saveData; init reads wallTime only when the stored version is 2 or higher,
    /// because files of version 1 end before it.
    /// </summary>
    private const int FORMAT_VERSION = 2;
    /// <summary>
    /// False until init runs, so saveData writes nothing before the tables exist.
    /// </summary>
    static bool canSave;
    /// <summary>
    /// Set by every beginLevel and cleared by winLevel; still true at the next beginLevel means the
    /// previous level was started but not won.
    /// </summary>
    static bool wantWin;
    /// <summary>
    /// True once the run of consecutive wins that began at level 0 of winZone is broken; LUCKER
    /// needs it false.
    /// </summary>
    static bool winRefresh;
    /// <summary>
    /// Index of the last level reached in the current run; -1 in the starting state.
    /// </summary>
    static int winLastLevel = 0;
    static int winZone = 0;
    /// <summary>
    /// Seconds counted by process while a level plays; reset per level and when the pig lands on
    /// top of a wall. Drives FLY_MINUTE.
    /// </summary>
    static float flyTime = 0.0f;
    /// <summary>
    /// Count of consecutive side hits on walls spaced at least 0.33 seconds apart.
    /// </summary>
    static int wallJumpsCount = 0;
    /// <summary>
    /// Seconds since the last side hit on a wall; not reset by beginLevel.
    /// </summary>
    static float wallTime = 0.0f;
    /// <summary>
    /// Seconds since the first star of the current level; only advances while starsStart is true.
    /// </summary>
    static float starsTime = 0.0f;
    static bool starsStart = false;
    static int takedStars = 0;
    /// <summary>
    /// Lifetime totals behind the 100-event achievements; persisted across sessions and cleared
    /// only by resetAchisAndScore.
    /// </summary>
    static int bricksCount = 0;
    static int lightingsCount = 0;
    static int beesCount = 0;
    static int ratsCount = 0;
    static int trapsCount = 0;
    static CAchi[] achis = null;
    /// <summary>
    /// One board id per zone plus a final entry for the overall score.
    /// </summary>
    static string[] boards = null;
    static public void init()
    {
        if (!PublicRelations.isAchisSupport())
            return;
        // Stays true only if loading fails before this field is read; both branches below
        // otherwise overwrite it.
        winRefresh = true;
        // A new array starts every percent at 0, so achievements missing from an older save file
        // begin unearned.
        achis = new CAchi[(int)E_ACHIS.COUNT];
        canSave = true;
        if (Config.VERSION == Config.E_VERSION.IOS_IPAD)
        {
            achis[(int)E_ACHIS.ALL_STARS].achiId = "Pick_a_Piggy_HD_AllStars";
            achis[(int)E_ACHIS.MINIMAL_TIME].achiId = "Pick_a_Piggy_HD_SpeedPig";
            achis[(int)E_ACHIS.LEVELS10_FOR10].achiId = "Pick_a_Piggy_HD_Accuracy";
            achis[(int)E_ACHIS.LEVEL3].achiId = "Pick_a_Piggy_HD_Sharpshooter";
            achis[(int)E_ACHIS.BRICKS100].achiId = "Pick_a_Piggy_HD_Hit";
            achis[(int)E_ACHIS.LIGHTINGS100].achiId = "Pick_a_Piggy_HD_Blackout";
            achis[(int)E_ACHIS.FLY_MINUTE].achiId = "Pick_a_Piggy_HD_Astro";
            achis[(int)E_ACHIS.ZONE1_ALL_STARS].achiId = "Pick_a_Piggy_HD_Darkness";
            achis[(int)E_ACHIS.ZONE2_ALL_STARS].achiId = "Pick_a_Piggy_HD_MainCourse";
            achis[(int)E_ACHIS.ZONE3_ALL_STARS].achiId = "Pick_a_Piggy_HD_QuietTime";
            achis[(int)E_ACHIS.ZONE4_ALL_STARS].achiId = "Pick_a_Piggy_HD_KidsPranks";
            achis[(int)E_ACHIS.ZONE5_ALL_STARS].achiId = "Pick_a_Piggy_HD_RubberRoof";
            achis[(int)E_ACHIS.ZONE6_ALL_STARS].achiId = "Pick_a_Piggy_HD_BonusRoof";
            achis[(int)E_ACHIS.BEES100].achiId = "Pick_a_Piggy_HD_Honey";
            achis[(int)E_ACHIS.WALLS10].achiId = "Pick_a_Piggy_HD_HumptyDumpty";
            achis[(int)E_ACHIS.MINI_AIR].achiId = "Pick_a_Piggy_HD_PigsFly";
            achis[(int)E_ACHIS.STAR_LOSER].achiId = "Pick_a_Piggy_HD_BlackHole";
            achis[(int)E_ACHIS.GAME_LOSER].achiId = "Pick_a_Piggy_HD_StartScratch";
            achis[(int)E_ACHIS.LUCKER].achiId = "Pick_a_Piggy_HD_StepByStep";
            achis[(int)E_ACHIS.TRAPS100].achiId = "Pick_a_Piggy_HD_Glutton";
            achis[(int)E_ACHIS.RATS100].achiId = "Pick_a_Piggy_HD_Den";
            achis[(int)E_ACHIS.STARS3_FOR10].achiId = "Pick_a_Piggy_HD_StarShower";
        }
        else
        {
            achis[(int)E_ACHIS.ALL_STARS].achiId = "Pick_a_Piggy_AllStars";
            achis[(int)E_ACHIS.MINIMAL_TIME].achiId = "Pick_a_Piggy_SpeedPig";
            achis[(int)E_ACHIS.LEVELS10_FOR10].achiId = "Pick_a_Piggy_Accuracy";
            achis[(int)E_ACHIS.LEVEL3].achiId = "Pick_a_Piggy_Sharpshooter";
            achis[(int)E_ACHIS.BRICKS100].achiId = "Pick_a_Piggy_Hit";
            achis[(int)E_ACHIS.LIGHTINGS100].achiId = "Pick_a_Piggy_Blackout";
            achis[(int)E_ACHIS.FLY_MINUTE].achiId = "Pick_a_Piggy_Astro";
            achis[(int)E_ACHIS.ZONE1_ALL_STARS].achiId = "Pick_a_Piggy_Darkness";
            achis[(int)E_ACHIS.ZONE2_ALL_STARS].achiId = "Pick_a_Piggy_MainCourse";
            achis[(int)E_ACHIS.ZONE3_ALL_STARS].achiId = "Pick_a_Piggy_QuietTime";
            achis[(int)E_ACHIS.ZONE4_ALL_STARS].achiId = "Pick_a_Piggy_KidsPranks";
            achis[(int)E_ACHIS.ZONE5_ALL_STARS].achiId = "Pick_a_Piggy_RubberRoof";
            achis[(int)E_ACHIS.ZONE6_ALL_STARS].achiId = "Pick_a_Piggy_BonusRoof";
            achis[(int)E_ACHIS.BEES100].achiId = "Pick_a_Piggy_Honey";
            achis[(int)E_ACHIS.WALLS10].achiId = "Pick_a_Piggy_HumptyDumpty";
            achis[(int)E_ACHIS.MINI_AIR].achiId = "Pick_a_Piggy_PigsFly";
            achis[(int)E_ACHIS.STAR_LOSER].achiId = "Pick_a_Piggy_BlackHole";
            achis[(int)E_ACHIS.GAME_LOSER].achiId = "Pick_a_Piggy_StartScratch";
            achis[(int)E_ACHIS.LUCKER].achiId = "Pick_a_Piggy_StepByStep";
            achis[(int)E_ACHIS.TRAPS100].achiId = "Pick_a_Piggy_Glutton";
            achis[(int)E_ACHIS.RATS100].achiId = "Pick_a_Piggy_Den";
            achis[(int)E_ACHIS.STARS3_FOR10].achiId = "Pick_a_Piggy_StarShower";
        }
        if (Config.VERSION == Config.E_VERSION.IOS_IPAD)
        {
            // Index i holds zone i's board and index getZonesCount() the total board; with three
            // zones the array has four entries and the last is the overall one.
            boards = new string[LevelsData.getZonesCount() + 1];
            for (int i = 0; i < LevelsData.getZonesCount(); i++)
            {
                boards[i] = "Pick_a_Piggy_HD_Box" + (i + 1);
            }
            boards[LevelsData.getZonesCount()] = "Pick_a_Piggy_HD_AllBoxes";
        }
        else
        {
            boards = new string[LevelsData.getZonesCount() + 1];
            for (int i = 0; i < LevelsData.getZonesCount(); i++)
            {
                boards[i] = "Pick_a_Piggy_Box" + (i + 1);
            }
            boards[LevelsData.getZonesCount()] = "Pick_a_Piggy_AllBoxes";
        }
        if (File.Exists(Platform.getSavePath() + "/" + ResConfig.SAVE_ACHIEVEMENTS_FILENAME))
        {
            try
            {
                using FileStream f = File.Open(Platform.getSavePath() + "/" + ResConfig.SAVE_ACHIEVEMENTS_FILENAME, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(f);
                // Fields are read in exactly the order saveData writes them; any change to one
                // method must be mirrored in the other.
                int version = reader.ReadInt32();
                int achisCount = reader.ReadInt32();
                // Reads as many percents as the file stored, not as many as COUNT.
                for (int i = 0; i < achisCount; i++)
                {
                    // Stored as double and narrowed back to float.
                    achis[i].percent = (float)reader.ReadDouble();
                }
                bricksCount = reader.ReadInt32();
                lightingsCount = reader.ReadInt32();
                beesCount = reader.ReadInt32();
                ratsCount = reader.ReadInt32();
                trapsCount = reader.ReadInt32();
                wantWin = reader.ReadBoolean();
                winRefresh = reader.ReadBoolean();
                winLastLevel = reader.ReadInt32();
                winZone = reader.ReadInt32();
                flyTime = (float)reader.ReadDouble();
                wallJumpsCount = reader.ReadInt32();
                starsTime = (float)reader.ReadDouble();
                starsStart = reader.ReadBoolean();
                takedStars = reader.ReadInt32();
                if (version >= 2)
                {
                    // Version 1 files lack this value, so wallTime keeps its previous value.
                    wallTime = (float)reader.ReadDouble();
                }
                f.Dispose();
                f.Close();
            }
            catch
            {
                // On a read failure the fields read so far keep their loaded values and the
                // remaining ones keep whatever they held before; loading is not retried.
                Debugger.addError("Error load achis data");
            }
        }
        else  //начальные значения
        {
            // Same starting state that resetAchisAndScore restores; winLastLevel and winZone use
            // -1 to mean no run has begun.
            for (int i = 0; i < achis.Length; i++)
            {
                achis[i].percent = 0;
            }
            bricksCount = 0;
            lightingsCount = 0;
            beesCount = 0;
            ratsCount = 0;
            trapsCount = 0;
            wantWin = true;
            winRefresh = false;
            winLastLevel = -1;
            winZone = -1;
            flyTime = 0;
            wallJumpsCount = 0;
            starsTime = 0.0f;
            starsStart = false;
            takedStars = 0;
            wallTime = 0.0f;
        }
    }
    static public void saveData()
    {
        if (!PublicRelations.isAchisSupport())
            return;
        if (!canSave)
            return;
        try
        {
            using FileStream f = File.Open(Platform.getSavePath() + "/" + ResConfig.SAVE_ACHIEVEMENTS_FILENAME, FileMode.Create);
            BinaryWriter writer = new BinaryWriter(f);
            // Layout: version and count as ints, count percents as doubles, five lifetime ints,
            // two bools, two ints, flyTime as double, an int, starsTime as double, a bool, an int
            // and wallTime as double.
            writer.Write(FORMAT_VERSION);
            writer.Write(achis.Length);
            for (int i = 0; i < achis.Length; i++)
            {
                writer.Write((double)achis[i].percent);
            }
            writer.Write(bricksCount);
            writer.Write(lightingsCount);
            writer.Write(beesCount);
            writer.Write(ratsCount);
            writer.Write(trapsCount);
            writer.Write(wantWin);
            writer.Write(winRefresh);
            writer.Write(winLastLevel);
            writer.Write(winZone);
            writer.Write((double)flyTime);
            writer.Write(wallJumpsCount);
            writer.Write((double)starsTime);
            writer.Write(starsStart);
            writer.Write(takedStars);
            // Always written, matching FORMAT_VERSION 2.
            writer.Write((double)wallTime);
            f.Dispose();
            f.Close();
        }
        catch
        {
            Debugger.addError("Error save achis data");
        }
    }
    static public void resetAchisAndScore()
    {
        if (!PublicRelations.isAchisSupport())
            return;
        // Clears local progress and the remote achievements but does not call saveData; the file
        // keeps the old values until the next save.
        for (int i = 0; i < achis.Length; i++)
        {
            achis[i].percent = 0;
        }
        bricksCount = 0;
        lightingsCount = 0;
        beesCount = 0;
        ratsCount = 0;
        trapsCount = 0;
        wantWin = true;
        winRefresh = false;
        winLastLevel = -1;
        winZone = -1;
        flyTime = 0;
        wallJumpsCount = 0;
        starsTime = 0.0f;
        starsStart = false;
        takedStars = 0;
        wallTime = 0.0f;
        GameCenterSender.resetAchis();
    }
    static public void beginLevel()
    {
        if (!PublicRelations.isAchisSupport())
            return;
        // Per-level trackers start fresh on every attempt, including retries of the same level.
        flyTime = 0.0f;
        wallJumpsCount = 0;
        starsTime = 0.0f;
        starsStart = false;
        takedStars = 0;
        // Starting level 0 of a zone begins a new run in that zone with no break recorded.
        if (LevelsData.getLastLevel() == 0)
        {
            winZone = LevelsData.getLastZone();
            winRefresh = false;
            winLastLevel = LevelsData.getLastLevel();
        }
        else
        {
            // Otherwise the run breaks if the zone changed, the level is not the one after
            // winLastLevel, or the previous level was not won. Example: win level 0, start level 1
            // and lose, then start level 1 again; 1 is not winLastLevel + 1 = 2 and wantWin is
            // still true, so any retry breaks the run.
            if (LevelsData.getLastZone() != winZone)
            {
                winRefresh = true;
            }
            if (LevelsData.getLastLevel() == winLastLevel + 1)
            {
                winLastLevel = LevelsData.getLastLevel();
            }
            else
            {
                winRefresh = true;
            }
            if (wantWin) 
            {
                winRefresh = true;
            }
        }
        // Cleared only if winLevel is called before the next beginLevel.
        wantWin = true;
    }
    /// <summary>
    /// Has no effect beyond the support check.
    /// </summary>
    static public void continueLevel()
    {
        if (!PublicRelations.isAchisSupport())
            return;
    }
    static public void winLevel()
    {
        if (!PublicRelations.isAchisSupport())
            return;
        // Marks this attempt as won so the next beginLevel does not break the run.
        wantWin = false;
        if (achis[(int)E_ACHIS.ALL_STARS].percent < 1.0f)
        {
            // Float division across all levels; e.g. 90 stars over 60 levels gives 90 / 180 = 0.5.
            achis[(int)E_ACHIS.ALL_STARS].percent = (float)LevelsData.getSumStarsCount() / (LevelsData.getLevelsCount() * 3);
            if (achis[(int)E_ACHIS.ALL_STARS].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi1 descr"), 13);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.ALL_STARS].achiId, achis[(int)E_ACHIS.ALL_STARS].percent);
        }
        // Evaluated only when the level just won is the last level of the last zone.
        if (achis[(int)E_ACHIS.MINIMAL_TIME].percent < 1.0f && 
            LevelsData.getPrevZone() == LevelsData.getZonesCount() - 1 &&
            LevelsData.getPrevLevel() == LevelsData.getLevelsPerZone() - 1)
        {
            float sumTime = LevelsData.getSumTime();
            if (sumTime <= 18000.0f)
            {
                achis[(int)E_ACHIS.MINIMAL_TIME].percent = 1.0f;
            }
            else
            {
                // Progress shrinks as total time grows; a sum of 36000 gives 0.5.
                achis[(int)E_ACHIS.MINIMAL_TIME].percent = 18000.0f / sumTime;
            }
            if (achis[(int)E_ACHIS.MINIMAL_TIME].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi2 descr"), 6);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.MINIMAL_TIME].achiId, achis[(int)E_ACHIS.MINIMAL_TIME].percent);
        }
        if (achis[(int)E_ACHIS.LEVELS10_FOR10].percent < 1.0f)
        {
            int fullLevels = 0;
            // Scans every level of every zone each time a level is won.
            for (int z = 0; z < LevelsData.getZonesCount(); z++)
            {
                for (int l = 0; l < LevelsData.getLevelsPerZone(); l++)
                {
                    // A negative starsCount is treated elsewhere in this method as an unfinished
                    // level, so only finished levels with at most 10 touches count.
                    if (LevelsData.getLevelData(z, l).touchesCount <= 10 && LevelsData.getLevelData(z, l).starsCount >= 0)
                    {
                        fullLevels++;
                    }
                }
            }
            if (fullLevels >= 10)
            {
                achis[(int)E_ACHIS.LEVELS10_FOR10].percent = 1.0f;
            }
            else
            {
                // E.g. 4 such levels give 0.4.
                achis[(int)E_ACHIS.LEVELS10_FOR10].percent = fullLevels / 10.0f;
            }
            if (achis[(int)E_ACHIS.LEVELS10_FOR10].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi3 descr"), 14);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.LEVELS10_FOR10].achiId, achis[(int)E_ACHIS.LEVELS10_FOR10].percent);
        }
        if (achis[(int)E_ACHIS.LEVEL3].percent < 1.0f)
        {
            // Uses only the level just won, so the fraction is recomputed from the latest win
            // rather than the best one.
            int touchesCount = LevelsData.getLevelData(LevelsData.getPrevZone(), LevelsData.getPrevLevel()).touchesCount;
            if (touchesCount <= 3)
            {
                achis[(int)E_ACHIS.LEVEL3].percent = 1.0f;
            }
            else
            {
                // E.g. 6 touches give 3 / 6 = 0.5.
                achis[(int)E_ACHIS.LEVEL3].percent = 3.0f / touchesCount;
            }
            if (achis[(int)E_ACHIS.LEVEL3].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi4 descr"), 7);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.LEVEL3].achiId, achis[(int)E_ACHIS.LEVEL3].percent);
        }
        if (achis[(int)E_ACHIS.ZONE1_ALL_STARS].percent < 1.0f)
        {
            // Zones 0 to 5 map to the six ZONE achievements by fixed index.
            achis[(int)E_ACHIS.ZONE1_ALL_STARS].percent = LevelsData.getSumStarsCount(0) / (float)(LevelsData.getLevelsPerZone() * 3);
            if (achis[(int)E_ACHIS.ZONE1_ALL_STARS].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi8 descr"), 19);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.ZONE1_ALL_STARS].achiId, achis[(int)E_ACHIS.ZONE1_ALL_STARS].percent);
        }
        if (achis[(int)E_ACHIS.ZONE2_ALL_STARS].percent < 1.0f)
        {
            achis[(int)E_ACHIS.ZONE2_ALL_STARS].percent = LevelsData.getSumStarsCount(1) / (float)(LevelsData.getLevelsPerZone() * 3);
            if (achis[(int)E_ACHIS.ZONE2_ALL_STARS].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi9 descr"), 12);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.ZONE2_ALL_STARS].achiId, achis[(int)E_ACHIS.ZONE2_ALL_STARS].percent);
        }
        if (achis[(int)E_ACHIS.ZONE3_ALL_STARS].percent < 1.0f)
        {
            achis[(int)E_ACHIS.ZONE3_ALL_STARS].percent = LevelsData.getSumStarsCount(2) / (float)(LevelsData.getLevelsPerZone() * 3);
            if (achis[(int)E_ACHIS.ZONE3_ALL_STARS].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi10 descr"), 8);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.ZONE3_ALL_STARS].achiId, achis[(int)E_ACHIS.ZONE3_ALL_STARS].percent);
        }
        if (achis[(int)E_ACHIS.ZONE4_ALL_STARS].percent < 1.0f)
        {
            achis[(int)E_ACHIS.ZONE4_ALL_STARS].percent = LevelsData.getSumStarsCount(3) / (float)(LevelsData.getLevelsPerZone() * 3);
            if (achis[(int)E_ACHIS.ZONE4_ALL_STARS].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi11 descr"), 10);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.ZONE4_ALL_STARS].achiId, achis[(int)E_ACHIS.ZONE4_ALL_STARS].percent);
        }
        if (achis[(int)E_ACHIS.ZONE5_ALL_STARS].percent < 1.0f)
        {
            achis[(int)E_ACHIS.ZONE5_ALL_STARS].percent = LevelsData.getSumStarsCount(4) / (float)(LevelsData.getLevelsPerZone() * 3);
            if (achis[(int)E_ACHIS.ZONE5_ALL_STARS].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi12 descr"), 20);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.ZONE5_ALL_STARS].achiId, achis[(int)E_ACHIS.ZONE5_ALL_STARS].percent);
        }
        if (achis[(int)E_ACHIS.ZONE6_ALL_STARS].percent < 1.0f)
        {
            achis[(int)E_ACHIS.ZONE6_ALL_STARS].percent = LevelsData.getSumStarsCount(5) / (float)(LevelsData.getLevelsPerZone() * 3);
            if (achis[(int)E_ACHIS.ZONE6_ALL_STARS].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi12 descr"), 35);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.ZONE6_ALL_STARS].achiId, achis[(int)E_ACHIS.ZONE6_ALL_STARS].percent);
        }
        if (achis[(int)E_ACHIS.STAR_LOSER].percent < 1.0f)
        {
            // The check waits until every level of the zone just won has a non-negative
            // starsCount.
            bool isZoneComplete = true;
            for (int i = 0; i < LevelsData.getLevelsPerZone(); i++)
            {
                if (LevelsData.getLevelData(LevelsData.getPrevZone(), i).starsCount < 0)
                {
                    isZoneComplete = false;
                    break;
                }
            }
            if (isZoneComplete)
            {
                // Reaches 1 only when the whole zone was finished with no stars; e.g. 10 levels
                // and 6 stars give 1 - 6/30 = 0.8.
                achis[(int)E_ACHIS.STAR_LOSER].percent = 1.0f - LevelsData.getSumStarsCount(LevelsData.getPrevZone()) / (LevelsData.getLevelsPerZone() * 3.0f);
                if (achis[(int)E_ACHIS.STAR_LOSER].percent >= 1.0f)
                {
                    LevelMgr.makeAchievement(Localization.getLocText("achi16 descr"), 17);
                }
                GameCenterSender.changeAchi(achis[(int)E_ACHIS.STAR_LOSER].achiId, achis[(int)E_ACHIS.STAR_LOSER].percent);
            }
        }
        //LUCKER
        if (achis[(int)E_ACHIS.LUCKER].percent < 1.0f &&
            LevelsData.getPrevLevel() == LevelsData.getLevelsPerZone() - 1 && 
            LevelsData.getPrevZone() == winZone &&
            !winRefresh)
        {
            // Earned by winning the last level of the zone in which the run started, with every
            // level from 0 won in order and no failed attempt.
            achis[(int)E_ACHIS.LUCKER].percent = 1.0f;
            LevelMgr.makeAchievement(Localization.getLocText("achi18 descr"), 27);
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.LUCKER].achiId, achis[(int)E_ACHIS.LUCKER].percent);
        }
        //GAME_LOSER
        if (achis[(int)E_ACHIS.GAME_LOSER].percent < 1.0f)
        {
            bool none = true;
            // The scan includes GAME_LOSER itself (still below 1 here) and sees any achievement
            // set to 1 earlier in this call, so this block must stay after the others.
            for (int i = 0; i < achis.Length; i++)
            {
                if (achis[i].percent >= 1.0f)
                {
                    none = false;
                    break;
                }
            }
            // Awarded only when the final level of the final zone is won without any achievement
            // earned.
            if (none && 
                LevelsData.getPrevLevel() == LevelsData.getLevelsPerZone() - 1 && 
                LevelsData.getPrevZone() == LevelsData.getZonesCount() - 1)
            {
                achis[(int)E_ACHIS.GAME_LOSER].percent = 1.0f;
                LevelMgr.makeAchievement(Localization.getLocText("achi17 descr"), 26);
                GameCenterSender.changeAchi(achis[(int)E_ACHIS.GAME_LOSER].achiId, achis[(int)E_ACHIS.GAME_LOSER].percent);
            }
        }

        // Zone score goes to that zone's board and the overall sum to the final entry, whose index
        // is getZonesCount().
        GameCenterSender.changeBoard(boards[LevelsData.getPrevZone()], LevelsData.getSumScores(LevelsData.getPrevZone()));
        GameCenterSender.changeBoard(boards[LevelsData.getZonesCount()], LevelsData.getSumScores());
        // Local progress and the remote sender's data are persisted after every win.
        saveData();
        GameCenterSender.saveData();
    }
    static public void onPigCollision(Collision collision, ILevelObject lvlObject)
    {
        if (!PublicRelations.isAchisSupport())
            return;
        // Keeps the normal of the last contact point; Vector2 takes x and y of the 3D normal. With
        // no contacts it stays zero, and because 0 < 0 is false the hit counts as a side hit.
        Vector2 normal = Vector2.zero;
        foreach (ContactPoint contact in collision.contacts)
        {
            normal = contact.normal;
        }
        if (lvlObject.getType() == ObjectTypes.E_OBJECT_TYPE.WALL)
        {
            // A normal mostly along y means a top or bottom hit, which ends the run of side jumps.
            if (Mathf.Abs(normal.x) < Mathf.Abs(normal.y))
            {
                wallJumpsCount = 0;
            }
            else
            {
                // Side hits closer than 0.33 seconds apart restart the count; e.g. ten side hits
                // 0.4 seconds apart reach 10 and earn WALLS10.
                if (wallTime >= 0.33f)
                {
                    wallJumpsCount++;
                }
                else
                {
                    wallJumpsCount = 0;
                }
                // Restarts the spacing timer that process advances each frame.
                wallTime = 0.0f;
                if (achis[(int)E_ACHIS.WALLS10].percent < 1.0f)
                {
                    if (wallJumpsCount >= 10)
                    {
                        achis[(int)E_ACHIS.WALLS10].percent = 1.0f;
                    }
                    else
                    {
                        // Overwritten with the current run length, e.g. 4 jumps give 0.4.
                        achis[(int)E_ACHIS.WALLS10].percent = wallJumpsCount / 10.0f;
                    }
                    if (achis[(int)E_ACHIS.WALLS10].percent >= 1.0f)
                    {
                        LevelMgr.makeAchievement(Localization.getLocText("achi14 descr"), 15);
                    }
                    GameCenterSender.changeAchi(achis[(int)E_ACHIS.WALLS10].achiId, achis[(int)E_ACHIS.WALLS10].percent);
                }
            }
            // An upward-pointing, mostly vertical normal means the pig is resting on the wall's
            // top, so flight time restarts.
            if (Mathf.Abs(normal.x) < Mathf.Abs(normal.y) && normal.y > 0)
            {
                flyTime = 0.0f;
            }
        }
        else
        {
            // Touching anything that is not a wall breaks the run of wall jumps.
            wallJumpsCount = 0;
        }
    }
    static public void onStarTaked()
    {
        if (!PublicRelations.isAchisSupport())
            return;
        takedStars++;
        // The first star starts the starsTime clock in process; it keeps running for the rest of
        // the level.
        starsStart = true;
        // Evaluated on the third star and again on every later one, each time overwriting the
        // fraction.
        if (takedStars >= 3 && achis[(int)E_ACHIS.STARS3_FOR10].percent < 1.0f)
        {
            if (starsTime <= 10.0f)
            {
                achis[(int)E_ACHIS.STARS3_FOR10].percent = 1.0f;
            }
            else
            {
                // E.g. three stars within 20 seconds give 10 / 20 = 0.5.
                achis[(int)E_ACHIS.STARS3_FOR10].percent = 10.0f / starsTime;
            }
            if (achis[(int)E_ACHIS.STARS3_FOR10].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi21 descr"), 25);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.STARS3_FOR10].achiId, achis[(int)E_ACHIS.STARS3_FOR10].percent);
        }
    }
    static public void onBrickCracked()
    {
        if (!PublicRelations.isAchisSupport())
            return;
        // The total grows even after the achievement is earned, because the increment comes before
        // the check.
        bricksCount++;
        if (achis[(int)E_ACHIS.BRICKS100].percent < 1.0f)
        {
            if (bricksCount >= 100)
            {
                achis[(int)E_ACHIS.BRICKS100].percent = 1.0f;
            }
            else
            {
                // E.g. 37 bricks give 0.37. The four handlers below follow the same pattern with
                // their own counters.
                achis[(int)E_ACHIS.BRICKS100].percent = bricksCount / 100.0f;
            }
            if (achis[(int)E_ACHIS.BRICKS100].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi5 descr"), 9);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.BRICKS100].achiId, achis[(int)E_ACHIS.BRICKS100].percent);
        }
    }
    static public void onBeeCollis()
    {
        if (!PublicRelations.isAchisSupport())
            return;
        beesCount++;
        if (achis[(int)E_ACHIS.BEES100].percent < 1.0f)
        {
            if (beesCount >= 100)
            {
                achis[(int)E_ACHIS.BEES100].percent = 1.0f;
            }
            else
            {
                achis[(int)E_ACHIS.BEES100].percent = beesCount / 100.0f;
            }
            if (achis[(int)E_ACHIS.BEES100].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi13 descr"), 11);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.BEES100].achiId, achis[(int)E_ACHIS.BEES100].percent);
        }
    }
    static public void onLighting()
    {
        if (!PublicRelations.isAchisSupport())
            return;
        lightingsCount++;
        if (achis[(int)E_ACHIS.LIGHTINGS100].percent < 1.0f)
        {
            if (lightingsCount >= 100)
            {
                achis[(int)E_ACHIS.LIGHTINGS100].percent = 1.0f;
            }
            else
            {
                achis[(int)E_ACHIS.LIGHTINGS100].percent = lightingsCount / 100.0f;
            }
            if (achis[(int)E_ACHIS.LIGHTINGS100].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi6 descr"), 16);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.LIGHTINGS100].achiId, achis[(int)E_ACHIS.LIGHTINGS100].percent);
        }
    }
    static public void onRat()
    {
        if (!PublicRelations.isAchisSupport())
            return;
        ratsCount++;
        if (achis[(int)E_ACHIS.RATS100].percent < 1.0f)
        {
            if (ratsCount >= 100)
            {
                achis[(int)E_ACHIS.RATS100].percent = 1.0f;
            }
            else
            {
                achis[(int)E_ACHIS.RATS100].percent = ratsCount / 100.0f;
            }
            if (achis[(int)E_ACHIS.RATS100].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi19 descr"), 24);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.RATS100].achiId, achis[(int)E_ACHIS.RATS100].percent);
        }
    }
    static public void onTrap()
    {
        if (!PublicRelations.isAchisSupport())
            return;
        trapsCount++;
        if (achis[(int)E_ACHIS.TRAPS100].percent < 1.0f)
        {
            if (trapsCount >= 100)
            {
                achis[(int)E_ACHIS.TRAPS100].percent = 1.0f;
            }
            else
            {
                achis[(int)E_ACHIS.TRAPS100].percent = trapsCount / 100.0f;
            }
            if (achis[(int)E_ACHIS.TRAPS100].percent >= 1.0f)
            {
                LevelMgr.makeAchievement(Localization.getLocText("achi20 descr"), 28);
            }
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.TRAPS100].achiId, achis[(int)E_ACHIS.TRAPS100].percent);
        }
    }
    /// <summary>
    /// One-shot achievement with no progress steps; only the first call reports anything.
    /// </summary>
    static public void onMiniPigAir()
    {
        if (!PublicRelations.isAchisSupport())
            return;
        if (achis[(int)E_ACHIS.MINI_AIR].percent < 1.0f)
        {
            achis[(int)E_ACHIS.MINI_AIR].percent = 1.0f;
            LevelMgr.makeAchievement(Localization.getLocText("achi15 descr"), 23);
            GameCenterSender.changeAchi(achis[(int)E_ACHIS.MINI_AIR].achiId, achis[(int)E_ACHIS.MINI_AIR].percent);
        }
    }
    /// <summary>
    /// Meant to run once per frame, since every timer here adds Time.deltaTime.
    /// </summary>
    static public void process()
    {
        if (!PublicRelations.isAchisSupport())
            return;
        if (flyTime < float.PositiveInfinity)
        {
            // Flight time grows only while a level plays; wallTime and starsTime below advance
            // regardless.
            if (LevelMgr.isPlaying())
            {
                flyTime += Time.deltaTime;
            }
            if (achis[(int)E_ACHIS.FLY_MINUTE].percent < 1.0f)
            {
                float flyPercent;
                if (flyTime >= 60.0f)
                {
                    flyPercent = 1.0f;
                }
                else
                {
                    flyPercent = flyTime / 60.0f;
                }
                // Progress only rises, so the best flight is kept even after flyTime resets; e.g.
                // 45 seconds gives 0.75 and a later 30-second flight leaves it there. Reporting
                // only on a rise avoids a call every frame.
                if (flyPercent > achis[(int)E_ACHIS.FLY_MINUTE].percent)
                {
                    achis[(int)E_ACHIS.FLY_MINUTE].percent = flyPercent;
                    if (achis[(int)E_ACHIS.FLY_MINUTE].percent >= 1.0f)
                    {
                        LevelMgr.makeAchievement(Localization.getLocText("achi7 descr"), 22);
                    }
                    GameCenterSender.changeAchi(achis[(int)E_ACHIS.FLY_MINUTE].achiId, achis[(int)E_ACHIS.FLY_MINUTE].percent);
                }
            }
        }
        if (wallTime < float.PositiveInfinity)
        {
            wallTime += Time.deltaTime;
        }
        // Stays frozen until onStarTaked sets starsStart, and beginLevel resets it.
        if (starsStart && starsTime < float.PositiveInfinity)
        {
            starsTime += Time.deltaTime;
        }
    }
}
