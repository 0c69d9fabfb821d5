/*
 * Collects per-level play statistics and a few one-off system events, keeps them in a binary save
 * file, and reports the unsent part as analytics events. init builds the zone-by-level table of
 * CLevel records and loads the file. finishLevel, onBuyTrajectory and the gift counters mark data
 * as unsent, and start begins a send only when something is unsent. process is then called
 * repeatedly and walks a state machine: connection check, system events, level events one level at
 * a time, then dispatch and save. Sums are cleared and marked sent only after
 * GoogleAnalitycs.dispatch reports success.
 */
using System.IO;
using UnityEngine;

public class Analityc
{
    /// <summary>
    /// Written at the head of the save file by saveData and compared in init to choose how the rest
    /// is read; files below 2 lack the gift counters, and files below 3 lack the version string and
    /// update flag.
    /// </summary>
    private const int FORMAT_VERSION = 4;

    /// <summary>
    /// How a level ended; finishLevel adds the run to the matching CEnd bucket, and any value
    /// besides WIN, LOSE and REFRESH is counted as SKIP.
    /// </summary>
    public enum E_LEVEL_END 
    { 
        WIN, 
        LOSE, 
        REFRESH, 
        SKIP 
    }

    /// <summary>
    /// Steps of one send: start moves READY to CONNECTION, then process goes through CONNECTION,
    /// COMMIT_SYSTEM, COMMIT_LEVELS (over several calls) and SAVE, and back to READY; a failed
    /// connection check returns straight to READY.
    /// </summary>
    private enum E_STATE 
    { 
        READY, 
        CONNECTION, 
        COMMIT_SYSTEM, 
        COMMIT_LEVELS,
        SAVE
    }

    /// <summary>
    /// Running totals for one kind of level ending since the last successful dispatch; commited is
    /// false while those totals still need sending.
    /// </summary>
    private class CEnd
    {
        public int sumTime;
        public int sumJumps;
        public int sumStars;
        public int sumCount;
        public bool commited; 

        /// <summary>
        /// Called only after a successful dispatch, so the next report counts from zero again.
        /// </summary>
        public void successCommit()
        {
            sumTime = 0;
            sumJumps = 0;
            sumStars = 0;
            sumCount = 0;
            commited = true;
        }
    }

    private class CLevel
    {
        public CEnd win;
        public CEnd lose;
        public CEnd refresh;
        public CEnd skip;

        /// <summary>
        /// A level needs sending if any one of its four buckets is unsent.
        /// </summary>
        public bool isCommited()
        {
            return win.commited && lose.commited && refresh.commited && skip.commited;
        }
    }
    
    /// <summary>
    /// Indexed [zone][level] with zero-based indices and sized in init from LevelsData; after init
    /// every entry and all four of its buckets exist.
    /// </summary>
    private static CLevel[][] levels;
    private static bool installCommited;
    private static bool purchaseCommited;
    private static bool updateCommited;
    private static int giftPushes;
    private static int giftYesPushes;
    /// <summary>
    /// One-based overall level number of the last purchase, sent as the value of the purchase
    /// event.
    /// </summary>
    private static int purchaseLevelNum;
    /// <summary>
    /// Cursor for COMMIT_LEVELS, kept between process calls so the level walk resumes where the
    /// previous call stopped.
    /// </summary>
    private static int curLevel;
    private static int curZone;
    /// <summary>
    /// Set only in init, so saveData writes nothing until init has run.
    /// </summary>
    private static bool canSave;
    /// <summary>
    /// Built in init as "v" followed by the current version and passed as the first argument of
    /// every tracked event.
    /// </summary>
    private static string bundleVersion;
    private static E_STATE state = E_STATE.READY;
    
    /// <summary>
    /// Advances the send state machine by at most one step per call and must be called repeatedly
    /// after start; in READY it does nothing.
    /// </summary>
    public static void process()
    {
        if (state == E_STATE.CONNECTION)
        {
            // Waits until Connection has finished, then reads its state and resets it; only a
            // CONNECTING result moves on to sending.
            if (!Connection.isExecuting())
            {
                Connection.E_STATE connState = Connection.getState();
                Connection.resetState();
                if (connState == Connection.E_STATE.CONNECTING)
                {
                    state = E_STATE.COMMIT_SYSTEM;
                }
                else
                {
                    state = E_STATE.READY;
                }
            }
        }
        else if (state == E_STATE.COMMIT_SYSTEM)
        {
            // Each system event is queued only while its flag says unsent or its counter is
            // nonzero; the flags and counters are cleared in SAVE, not here, so a failed dispatch
            // leaves them pending for the next start.
            if (!installCommited) GoogleAnalitycs.trackEvent(bundleVersion, "system", "install", 0);
            if (!purchaseCommited) GoogleAnalitycs.trackEvent(bundleVersion, "system", "purchase", purchaseLevelNum);
            if (giftPushes > 0) GoogleAnalitycs.trackEvent(bundleVersion, "system", "gift_pushes", giftPushes);
            if (giftYesPushes > 0) GoogleAnalitycs.trackEvent(bundleVersion, "system", "yes_gift_pushes", giftYesPushes);
            if (!updateCommited) GoogleAnalitycs.trackEvent(bundleVersion, "system", "update", 0);
            state = E_STATE.COMMIT_LEVELS;
            // Puts the level cursor back on the first level of the first zone.
            curZone = 0;
            curLevel = 0;
        }
        else if (state == E_STATE.COMMIT_LEVELS)
        {
            // Each call queues events for at most one unsent level and never scans past the end of
            // the current zone; committed levels are skipped within the same call. Example with
            // three levels per zone where only zero-based level 2 of zone 0 is unsent: the call
            // skips levels 0 and 1, queues level 2, reaches the zone end and leaves the cursor at
            // zone 1.
            bool isDisp = false;
            while (true)
            {
                CLevel data = levels[curZone][curLevel];
                if (!data.isCommited())
                {
                    isDisp = true;
                    // Names use one-based numbers: curZone 0 and curLevel 2 give "level_1.3".
                    string category = "level_" + (curZone + 1).ToString() + "." + (curLevel + 1).ToString();
                    // Only unsent buckets are reported, each as four events carrying the
                    // accumulated time, jumps, stars and count.
                    if (!data.win.commited)
                    {
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "win_time", data.win.sumTime);
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "win_jumps", data.win.sumJumps);
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "win_stars", data.win.sumStars);
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "win_count", data.win.sumCount);
                    }
                    if (!data.lose.commited)
                    {
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "lose_time", data.lose.sumTime);
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "lose_jumps", data.lose.sumJumps);
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "lose_stars", data.lose.sumStars);
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "lose_count", data.lose.sumCount);
                    }
                    if (!data.refresh.commited)
                    {
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "refresh_time", data.refresh.sumTime);
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "refresh_jumps", data.refresh.sumJumps);
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "refresh_stars", data.refresh.sumStars);
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "refresh_count", data.refresh.sumCount);
                    }
                    if (!data.skip.commited)
                    {
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "skip_time", data.skip.sumTime);
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "skip_jumps", data.skip.sumJumps);
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "skip_stars", data.skip.sumStars);
                        GoogleAnalitycs.trackEvent(bundleVersion, category, "skip_count", data.skip.sumCount);
                    }
                }
                curLevel++;
                // At a zone end the cursor moves to the next zone and the call stops even if
                // nothing was sent; after the last zone the machine goes to SAVE.
                if (curLevel >= levels[curZone].Length)
                {
                    curLevel = 0;
                    curZone++;
                    if (curZone >= levels.Length)
                    {
                        state = E_STATE.SAVE;
                    }
                    break;
                }
                if (isDisp) break;
            }
        }
        else if (state == E_STATE.SAVE)
        {
            // Only a successful dispatch marks everything sent and zeroes the sums; on failure the
            // pending data is kept and saved, so the next start tries again.
            if (GoogleAnalitycs.dispatch())
            {
                installCommited = true;
                purchaseCommited = true;
                updateCommited = true;
                giftPushes = 0;
                giftYesPushes = 0;
                for (int zo = 0; zo < levels.Length; zo++)
                {
                    for (int le = 0; le < levels[zo].Length; le++)
                    {
                        CLevel data = levels[zo][le];
                        data.win.successCommit();
                        data.lose.successCommit();
                        data.refresh.successCommit();
                        data.skip.successCommit();
                    }
                }
            }
            // Saved on both outcomes; the machine then stays idle until start is called again.
            saveData();
            state = E_STATE.READY;
        }
    }

    /// <summary>
    /// Begins a send only when idle, analytics are supported and something is pending: an unsent
    /// system flag, an unsent level bucket or a nonzero gift counter. Calling it while a send is
    /// under way has no effect.
    /// </summary>
    public static void start()
    {
        if (state == E_STATE.READY && PublicRelations.isAnalitycSupport())
        {
            bool isCommited = installCommited && purchaseCommited && updateCommited;
            if (isCommited)
            {
                for (int zo = 0; zo < levels.Length; zo++)
                {
                    for (int le = 0; le < levels[zo].Length; le++)
                    {
                        if (!levels[zo][le].isCommited())
                        {
                            isCommited = false;
                            break;
                        }
                    }
                }
            }
            if (isCommited)
            {
                if (giftPushes > 0 || giftYesPushes > 0) isCommited = false;
            }
            if (!isCommited)
            {
                state = E_STATE.CONNECTION;
                Connection.detect();
            }
        }
    }
    
    /// <summary>
    /// Resets all state to defaults, then overwrites it from the save file when one exists. With no
    /// file only the install event is pending, because installCommited starts false and every level
    /// bucket starts sent with zero sums.
    /// </summary>
    public static void init()
    {
        if (PublicRelations.isAnalitycSupport())
        {
            canSave = true;
            bundleVersion = "v" + Utils.getCurrentVersion();
            purchaseCommited = true;
            installCommited = false;
            updateCommited = true;
            giftPushes = 0;
            giftYesPushes = 0;
            state = E_STATE.READY;
            levels = new CLevel[LevelsData.getZonesCount()][];
            for (int zo = 0; zo < levels.Length; zo++)
            {
                levels[zo] = new CLevel[LevelsData.getLevelsPerZone()];
                for (int le = 0; le < levels[zo].Length; le++)
                {
                    levels[zo][le] = new CLevel();
                    CLevel data = levels[zo][le];
                    data.win = new CEnd();
                    data.win.sumTime = 0; 
                    data.win.sumJumps = 0; 
                    data.win.sumStars = 0; 
                    data.win.sumCount = 0; 
                    data.win.commited = true;
                    data.lose = new CEnd();
                    data.lose.sumTime = 0; 
                    data.lose.sumJumps = 0; 
                    data.lose.sumStars = 0; 
                    data.lose.sumCount = 0; 
                    data.lose.commited = true;
                    data.refresh = new CEnd();
                    data.refresh.sumTime = 0; 
                    data.refresh.sumJumps = 0; 
                    data.refresh.sumStars = 0; 
                    data.refresh.sumCount = 0; 
                    data.refresh.commited = true;
                    data.skip = new CEnd();
                    data.skip.sumTime = 0; 
                    data.skip.sumJumps = 0; 
                    data.skip.sumStars = 0; 
                    data.skip.sumCount = 0; 
                    data.skip.commited = true;
                }
            }
            // The read order must match saveData field by field; if reading throws, fields read
            // before the failure keep their loaded values and the rest keep the defaults set
            // above.
            if (File.Exists(Platform.getSavePath() + "/" + ResConfig.SAVE_ANALITYC_FILENAME))
            {
                try
                {
                    using FileStream file = File.Open(Platform.getSavePath() + "/" + ResConfig.SAVE_ANALITYC_FILENAME, FileMode.Open, FileAccess.Read);
                    BinaryReader br = new BinaryReader(file);
                    int format = br.ReadInt32();
                    installCommited = br.ReadBoolean();
                    purchaseCommited = br.ReadBoolean();
                    purchaseLevelNum = br.ReadInt32();
                    if (format < FORMAT_VERSION)    // для обратной совместимости : при выходе новых версий увеличивать FORMAT_VERSION и дублировать необходимые else-блоки
                    {
                        // Files older than FORMAT_VERSION are read for the first five zones only,
                        // so this branch needs at least five zones in levels; zones past the fifth
                        // keep their defaults.
                        for (int zo = 0; zo < 5; zo++)
                        {
                            for (int le = 0; le < levels[zo].Length; le++)
                            {
                                CLevel data = levels[zo][le];
                                data.win.sumTime = br.ReadInt32();
                                data.win.sumJumps = br.ReadInt32();
                                data.win.sumStars = br.ReadInt32();
                                data.win.sumCount = br.ReadInt32();
                                data.win.commited = br.ReadBoolean();
                                data.lose.sumTime = br.ReadInt32();
                                data.lose.sumJumps = br.ReadInt32();
                                data.lose.sumStars = br.ReadInt32();
                                data.lose.sumCount = br.ReadInt32();
                                data.lose.commited = br.ReadBoolean();
                                data.refresh.sumTime = br.ReadInt32();
                                data.refresh.sumJumps = br.ReadInt32();
                                data.refresh.sumStars = br.ReadInt32();
                                data.refresh.sumCount = br.ReadInt32();
                                data.refresh.commited = br.ReadBoolean();
                                data.skip.sumTime = br.ReadInt32();
                                data.skip.sumJumps = br.ReadInt32();
                                data.skip.sumStars = br.ReadInt32();
                                data.skip.sumCount = br.ReadInt32();
                                data.skip.commited = br.ReadBoolean();
                            }
                        }
                    }
                    else
                    {
                        // Current-format files hold every zone and level in saveData's order: win,
                        // lose, refresh and skip, each as four ints followed by the sent flag.
                        for (int zo = 0; zo < levels.Length; zo++)
                        {
                            for (int le = 0; le < levels[zo].Length; le++)
                            {
                                CLevel data = levels[zo][le];
                                data.win.sumTime = br.ReadInt32();
                                data.win.sumJumps = br.ReadInt32();
                                data.win.sumStars = br.ReadInt32();
                                data.win.sumCount = br.ReadInt32();
                                data.win.commited = br.ReadBoolean();
                                data.lose.sumTime = br.ReadInt32();
                                data.lose.sumJumps = br.ReadInt32();
                                data.lose.sumStars = br.ReadInt32();
                                data.lose.sumCount = br.ReadInt32();
                                data.lose.commited = br.ReadBoolean();
                                data.refresh.sumTime = br.ReadInt32();
                                data.refresh.sumJumps = br.ReadInt32();
                                data.refresh.sumStars = br.ReadInt32();
                                data.refresh.sumCount = br.ReadInt32();
                                data.refresh.commited = br.ReadBoolean();
                                data.skip.sumTime = br.ReadInt32();
                                data.skip.sumJumps = br.ReadInt32();
                                data.skip.sumStars = br.ReadInt32();
                                data.skip.sumCount = br.ReadInt32();
                                data.skip.commited = br.ReadBoolean();
                            }
                        }
                    }
                    // Gift counters are present only from format 2 on; older files leave them at
                    // zero.
                    if (format >= 2)
                    {
                        giftPushes = br.ReadInt32();
                        giftYesPushes = br.ReadInt32();
                    }
                    if (format >= 3)
                    {
                        // A stored version that differs from the running one means an update,
                        // reported only if the install was already reported: installCommited true
                        // makes updateCommited false, while a pending install suppresses the
                        // update event.
                        string ver = br.ReadString();
                        updateCommited = br.ReadBoolean();
                        if (ver != Utils.getCurrentVersion())
                        {
                            updateCommited = !installCommited;
                        }
                    }
                    else
                    {
                        // Files before format 3 carry no version, so the same rule is applied
                        // without the comparison.
                        updateCommited = !installCommited;
                    }
                    file.Dispose();
                    file.Close();
                }
                catch
                {
                    Debugger.addError("Error load analityc data");
                }                
            }
            // Runs whenever analytics are supported, whether or not the file loaded.
            GoogleAnalitycs.init(PublicRelations.getAnalitycAccount());
        }
    }

    /// <summary>
    /// Writes the whole state in the layout init reads; the version string uses BinaryWriter's
    /// length-prefixed form, which matches ReadString. Errors are logged and otherwise ignored.
    /// </summary>
    public static void saveData()
    {
        if (PublicRelations.isAnalitycSupport() && canSave)
        {
            try
            {
                using FileStream file = File.Open(Platform.getSavePath() + "/" + ResConfig.SAVE_ANALITYC_FILENAME, FileMode.OpenOrCreate);
                BinaryWriter bw = new BinaryWriter(file);
                bw.Write(FORMAT_VERSION);
                bw.Write(installCommited);
                bw.Write(purchaseCommited);
                bw.Write(purchaseLevelNum);
                for (int zo = 0; zo < levels.Length; zo++)
                {
                    for (int le = 0; le < levels[zo].Length; le++)
                    {
                        CLevel data = levels[zo][le];
                        bw.Write(data.win.sumTime);
                        bw.Write(data.win.sumJumps);
                        bw.Write(data.win.sumStars);
                        bw.Write(data.win.sumCount);
                        bw.Write(data.win.commited);
                        bw.Write(data.lose.sumTime);
                        bw.Write(data.lose.sumJumps);
                        bw.Write(data.lose.sumStars);
                        bw.Write(data.lose.sumCount);
                        bw.Write(data.lose.commited);
                        bw.Write(data.refresh.sumTime);
                        bw.Write(data.refresh.sumJumps);
                        bw.Write(data.refresh.sumStars);
                        bw.Write(data.refresh.sumCount);
                        bw.Write(data.refresh.commited);
                        bw.Write(data.skip.sumTime);
                        bw.Write(data.skip.sumJumps);
                        bw.Write(data.skip.sumStars);
                        bw.Write(data.skip.sumCount);
                        bw.Write(data.skip.commited);
                    }
                }
                bw.Write(giftPushes);
                bw.Write(giftYesPushes);
                bw.Write(Utils.getCurrentVersion());
                bw.Write(updateCommited);
                file.Dispose();
                file.Close();
            }
            catch
            {
                Debugger.addError("Error save store data");
            }
        }
    }

    /// <summary>
    /// Adds the current run's figures to the bucket for this ending of the last played level and
    /// marks that bucket unsent; nothing is saved here, so the change reaches the file at the next
    /// saveData.
    /// </summary>
    public static void finishLevel(E_LEVEL_END levelEnd)
    {
        if (!PublicRelations.isAnalitycSupport()) return;
        CLevel data = levels[LevelsData.getLastZone()][LevelsData.getLastLevel()];
        CEnd curData;
        if (levelEnd == E_LEVEL_END.WIN)
        {
            curData = data.win;
        }
        else if (levelEnd == E_LEVEL_END.LOSE)
        {
            curData = data.lose;
        }
        else if (levelEnd == E_LEVEL_END.REFRESH)
        {
            curData = data.refresh;    
        }
        else
        {
            curData = data.skip;    
        }
        // The int cast truncates the level time, e.g. 12.9 adds 12.
        curData.sumTime += (int)LevelMgr.getLevelTime();
        curData.sumStars += LevelMgr.getLevelStarsCount();
        curData.sumJumps += LevelMgr.getLevelsPigTouches();
        curData.sumCount += 1;
        curData.commited = false;
    }

    public static void onBuyTrajectory()
    {
        purchaseCommited = false;
        // One-based overall index: with 20 levels per zone, zero-based zone 1 and level 4 give
        // 1*20+4+1 = 25.
        purchaseLevelNum = LevelsData.getLastZone() * LevelsData.getLevelsPerZone() + LevelsData.getLastLevel() + 1;
        // Saved at once, unlike level results and gift counts.
        Analityc.saveData();
    }
    
    /// <summary>
    /// Gift counters grow until a successful dispatch clears them; any nonzero value makes start
    /// begin a send.
    /// </summary>
    public static void onGiftPush()
    {
        giftPushes++;
    }

    public static void onYesGiftPush()
    {
        giftYesPushes++;
    }
}
