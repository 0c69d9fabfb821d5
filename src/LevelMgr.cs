/*
 * Keeps every object of the current level in static lists, builds levels from code or from a
 * binary stream, saves them back, and drives per-frame processing, drawing and the win/lose flow.
 * Each object sits at once in a master list in add order, a list for its layer, a list for its
 * type and, when it has a joint, a joint list, and removal has to take it out of all of them. init
 * must run once to create the lists. A level is then built by beginConstructLevel, any number of
 * add calls and endConstructLevel, which measures the level bounds, creates the streak and camera
 * and switches the state to PLAY. During play, process ticks objects, releases objects removed
 * that frame and turns a win or loss into a receiver callback after a fixed delay, while draw
 * renders the background, the layers and the post-draw passes.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class LevelMgr 
{
    /// <summary>
    /// Names of resources for the level's look and music, stored by beginConstructLevel; because it
    /// is a struct, getTheme hands out a copy, and changing that copy does not alter the stored
    /// theme.
    /// </summary>
    public struct STheme
    {
        public string wallsSpriteName;
        public string wallsTextureName;
        public string backgrTextureName;
        public string musicName;
        public string frontDecorSpriteName;
        public string frontDecorImageName;
    }
    /// <summary>
    /// Kind of loss passed to loseLevel.
    /// </summary>
    public enum E_LOSE_TYPE
    {
        NONE,
        RAT,
        TRAP,
        COBWEB
    }

    /// <summary>
    /// Level lifecycle: NONE while a level is built or after destroyLevel, PLAY once prepareLevel
    /// finishes, WIN or LOSE while the result delay runs, then POST_WIN or POST_LOSE. Only winLevel
    /// and loseLevel leave PLAY, and only from PLAY; nothing but a new construction or destroyLevel
    /// leaves the POST states.
    /// </summary>
    private enum E_STATE
    {
        NONE,
        LOSE,
        WIN,
        POST_WIN,
        POST_LOSE,
        PLAY
    }
    /// <summary>
    /// Pending result notification: process sets it when the delay runs out and clears it at the
    /// start of the next process call, where the receiver is told. So it fires once per result, one
    /// call after the state becomes POST_WIN or POST_LOSE.
    /// </summary>
    private enum E_WANTED
    {
        NONE,
        LOSE,
        WIN
    }

    /// <summary>
    /// Written first by saveToWriter. loadFromReader reads the version from the stream instead and
    /// uses it to skip header fields that older files lack and to tell each object how to read its
    /// own data.
    /// </summary>
    private const int FORMAT_VERSION = 21;
    /// <summary>
    /// Seconds between winLevel or loseLevel and the receiver callback, counted down by process
    /// with Time.deltaTime.
    /// </summary>
    private const float DELAY_TIME = 2f;

    /// <summary>
    /// Optional listener for stars, achievements and results; every call site checks it for null
    /// first.
    /// </summary>
    public static ILevelReceiver receiver;

    /// <summary>
    /// Every live object in add order; this order drives process, postDraw, saving and
    /// getObject(index).
    /// </summary>
    static private ArrayList levelObjects;
    /// <summary>
    /// Objects taken out by removeObject but not yet released. process releases and clears them
    /// after its object loop, so an object removed mid-frame stays usable until then.
    /// markForDestroy keeps each object in here only once.
    /// </summary>
    static private ArrayList destroyObjects;
    /// <summary>
    /// One list per layer index, filled from getLayer(). draw walks from the highest index down to
    /// 0, so objects in layer 0 are drawn last, over the others.
    /// </summary>
    static private ArrayList[] layerObjects;

    /// <summary>
    /// One list per object type, indexed by E_OBJECT_TYPE; objects whose type is outside 0 to
    /// COUNT-1 are kept out of it.
    /// </summary>
    static private ArrayList[] typesList;
    /// <summary>
    /// Objects whose getJoint() was non-null when they were added; findJoint searches only these.
    /// </summary>
    static private ArrayList jointsList;

    static private CLevelCamera lvlCam;
    static private CLevelBackgr lvlBackgr;
    static private CLevelStreak lvlStreak;
    static private CLevelToucher lvlToucher;

    static private CPig pig;
    static private STheme theme;

    /// <summary>
    /// Level stats: reset by beginConstructLevel, restored by loadFromReader, written by
    /// saveToWriter in a play save, and used by winLevel for the score.
    /// </summary>
    static private int levstStarsCount;
    static private int levstScore;
    static private int levstTouches;
    static private float levstTime;

    /// <summary>
    /// Seconds left in the WIN or LOSE delay; set to DELAY_TIME on entry and only decreased while
    /// in those states.
    /// </summary>
    static private float leftTime;

    /// <summary>
    /// Last id handed out by genId. It is saved with the level and read back from the stream, so
    /// ids issued after a load continue from the saved counter.
    /// </summary>
    static private int idGen;
    /// <summary>
    /// Guards pauseObjects and resumeObjects, so repeated calls don't pause or resume physics and
    /// objects twice.
    /// </summary>
    static private bool paused;

    static private E_WANTED wanted;
    static private E_STATE state;

    /// <summary>
    /// Creates the empty lists every other member relies on, so it must run before any of them. It
    /// also zeroes the id counter, so genId starts again at 1.
    /// </summary>
    static public void init()
    {
        idGen = 0;
        levelObjects = new ArrayList();
        destroyObjects = new ArrayList();

        lvlCam = null;
        lvlBackgr = null;
        lvlStreak = null;
        lvlToucher = null;

        pig = null;
        paused = false;
        wanted = E_WANTED.NONE;
        state = E_STATE.NONE;

        // typesList
        typesList = new ArrayList[(int)ObjectTypes.E_OBJECT_TYPE.COUNT];
        for (int i = 0; i < typesList.Length; i++)
        {
            typesList[i] = new ArrayList();
        }

        jointsList = new ArrayList();

        // layerObjects
        layerObjects = new ArrayList[ResConfig.LAYERS_COUNT];
        for (int i = 0; i < layerObjects.Length; i++)
        {
            layerObjects[i] = new ArrayList();
        }
    }


    #region Work with objects
    /// <summary>
    /// Puts the wall in all lists before create, then calls updateLayer so the wall ends up in the
    /// list for the layer it reports after create, not the one it reported when addObject ran. The
    /// other add methods skip this step and keep the layer read before create.
    /// </summary>
    static public CWall addWall(int id, ObjectTypes.E_WALL_TYPE wallType, Vector2 posite)
    {
        CWall obj = new CWall();
        addObject(obj);
        obj.create(id, wallType, posite);
        updateLayer(obj);
        return obj;
    }
    /// <summary>
    /// Only one pig per level: a second call logs an error and returns null, leaving the first pig
    /// in place. destroyLevel clears it so the next level can add one.
    /// </summary>
    static public CPig addPig(int id, Vector2 posite)
    {
        if (pig == null)
        {
            pig = new CPig();
            addObject(pig);
            pig.create(id, posite);
            return pig;
        }
        Debugger.addError("Pig already created");
        return null;
    }
    /// <summary>
    /// Like every add method, this registers the object before create, so create already runs with
    /// the object in the lists. During play, addObject also calls onEndConstructLevel before create
    /// runs.
    /// </summary>
    static public CSpring addSpring(int id, Vector2 posite)
    {
        CSpring obj = new CSpring();
        addObject(obj);
        obj.create(id, posite);
        return obj;
    }
    static public CButton addButton(int id, ObjectTypes.E_BUTTON_TYPE btnType, Vector2 posite)
    {
        CButton obj = new CButton();
        addObject(obj);
        obj.create(id, btnType, posite);
        return obj;
    }
    static public CLighting addLighting(int id, ObjectTypes.E_LIGHTING_TYPE lightingType, Vector2 posite)
    {
        CLighting obj = new CLighting();
        addObject(obj);
        obj.create(id, lightingType, posite);
        return obj;
    }
    static public CLever addLever(int id, ObjectTypes.E_LEVER_TYPE leverType, Vector2 posite)
    {
        CLever obj = new CLever();
        addObject(obj);
        obj.create(id, leverType, posite);
        return obj;
    }
    static public CDoor addDoor(int id, ObjectTypes.E_DOOR_TYPE doorType, Vector2 posite)
    {
        CDoor obj = new CDoor();
        addObject(obj);
        obj.create(id, doorType, posite);
        return obj;
    }
    static public CRotater addRotater(int id, ObjectTypes.E_ROTATER_TYPE rotType, Vector2 posite)
    {
        CRotater obj = new CRotater();
        addObject(obj);
        obj.create(id, rotType, posite);
        return obj;
    }
    static public CVelcro addVelcro(int id, ObjectTypes.E_VELCRO_TYPE velType, Vector2 posite)
    {
        CVelcro obj = new CVelcro();
        addObject(obj);
        obj.create(id, velType, posite);
        return obj;
    }
    static public CCobweb addCobweb(int id, ObjectTypes.E_COBWEB_TYPE cobType, Vector2 posite)
    {
        CCobweb obj = new CCobweb();
        addObject(obj);
        obj.create(id, cobType, posite);
        return obj;
    }
    static public CFan addFan(int id, ObjectTypes.E_FAN_TYPE fanType, Vector2 posite)
    {
        CFan obj = new CFan();
        addObject(obj);
        obj.create(id, fanType, posite);
        return obj;
    }
    static public CBrick addBrick(int id, ObjectTypes.E_BRICK_TYPE brickType, Vector2 posite)
    {
        CBrick obj = new CBrick();
        addObject(obj);
        obj.create(id, brickType, posite);
        return obj;
    }
    static public CRat addRat(int id, ObjectTypes.E_RAT_TYPE ratType, Vector2 posite)
    {
        CRat obj = new CRat();
        addObject(obj);
        obj.create(id, ratType, posite);
        return obj;
    }
    static public CSplinter addSplinter(int id, ObjectTypes.E_SPLINTER_TYPE brickType, Vector2 posite)
    {
        CSplinter obj = new CSplinter();
        addObject(obj);
        obj.create(id, brickType, posite);
        return obj;
    }
    static public CHoney addHoney(int id, Vector2 posite)
    {
        CHoney obj = new CHoney();
        addObject(obj);
        obj.create(id, posite);
        return obj;
    }
    static public CTrap addTrap(int id, Vector2 posite)
    {
        CTrap obj = new CTrap();
        addObject(obj);
        obj.create(id, posite);
        return obj;
    }
    static public CHoneyBee addHoneyBee(int id, Vector2 centerPosite, Vector2 rotateRadius, Vector2 rotateTime, Vector2 rotateAngle)
    {
        CHoneyBee obj = new CHoneyBee();
        addObject(obj);
        obj.create(id, centerPosite, rotateRadius, rotateTime, rotateAngle);
        return obj;
    }
    static public CSunlight addSunlight(int id, Vector2 posite)
    {
        CSunlight obj = new CSunlight();
        addObject(obj);
        obj.create(id, posite);
        return obj;
    }
    static public CStar addStar(int id, Vector2 posite)
    {
        CStar obj = new CStar();
        addObject(obj);
        obj.create(id, posite);
        return obj;
    }
    static public CEffect addEffect(int id,ObjectTypes.E_EFFECT_TYPE psType, Vector2 posite)
    {
        CEffect obj = new CEffect();
        addObject(obj);
        obj.create(id, psType, posite);
        return obj;
    }
    static public CBonus addBonus(int id, ObjectTypes.E_BONUS_TYPE bonusType, Vector2 posite)
    {
        CBonus obj = new CBonus();
        addObject(obj);
        obj.create(id, bonusType, posite);
        return obj;
    }
    static public CBonusEffect addBonusEffect(int id, Vector2 posite)
    {
        CBonusEffect obj = new CBonusEffect();
        addObject(obj);
        obj.create(id, posite);
        return obj;
    }
    static public CMiniPig addMiniPig(int id, Vector2 posite)
    {
        CMiniPig obj = new CMiniPig();
        addObject(obj);
        obj.create(id, posite);
        return obj;
    }

    /* ========================================================== */
    static public void starTaked()
    {
        // Counts a star and reports the new total, so starting from zero the third star sends 3.
        // The same count picks the star bonus in winLevel's score.
        levstStarsCount++;
        if (receiver != null)
        {
            receiver.onStarTaked(levstStarsCount);
        }
    }
    /// <summary>
    /// Forwards to the receiver; dropped when no receiver is set.
    /// </summary>
    static public void makeAchievement(string text, int iconIndex)
    {
        if (receiver != null)
        {
            receiver.onAchievement(text, iconIndex);
        }
    }

    static public bool pigIsExist()
    {
        return (pig != null);
    }
    /// <summary>
    /// Removes the object from the master list and queues it for release at the end of the current
    /// process call, so it is not released here. It is then taken out of its layer, type and joint
    /// lists, found by what getLayer, getType and getJoint report now. If these changed since it
    /// was added, the search misses, and the type and joint cases log an error.
    /// </summary>
    static public void removeObject(ILevelObject lvlObj)
    {
        bool found = false;
        int i;

        // levelObjects
        for (i = 0; i < levelObjects.Count; i++)
        {
            if ((ILevelObject)levelObjects[i] == lvlObj)
            {
                markForDestroy(lvlObj);

                levelObjects.RemoveAt(i);
                found = true;
                break;
            }
        }
        // An object that was never in the master list leaves its layer list untouched, but the
        // type and joint lists are still searched.
        if (!found)
        {
            Debugger.addError("Remove object with name ='" + lvlObj.getId() + "' not found");
        }
        else
        {
            // layerObjects
            for (i = 0; i < layerObjects[lvlObj.getLayer()].Count; i++)
            {
                if ((ILevelObject)layerObjects[lvlObj.getLayer()][i] == lvlObj)
                {
                    layerObjects[lvlObj.getLayer()].RemoveAt(i);
                    break;
                }
            }
        }

        // typesList
        if (lvlObj.getType() >= 0 && lvlObj.getType() < ObjectTypes.E_OBJECT_TYPE.COUNT)
        {
            found = false;
            for (i = 0; i < typesList[(int)lvlObj.getType()].Count; i++)
            {
                if ((ILevelObject)typesList[(int)lvlObj.getType()][i] == lvlObj)
                {
                    typesList[(int)lvlObj.getType()].RemoveAt(i);
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                Debugger.addError("Remove with name ='" + lvlObj.getId() + "' not found");
            }
        }

        // jointsList
        if (lvlObj.getJoint() != null)
        {
            found = false;
            for (i = 0; i < jointsList.Count; i++)
            {
                if ((ILevelObject)jointsList[i] == lvlObj)
                {
                    jointsList.RemoveAt(i);
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                Debugger.addError("Remove joint with name ='" + lvlObj.getId() + "' not found");
            }
        }
    }
    /// <summary>
    /// Linear scan in add order that returns the first object with this id, or null. Objects
    /// already passed to removeObject are not found.
    /// </summary>
    static public ILevelObject findObject(int id)
    {
        for (int i = 0; i < levelObjects.Count; i++)
        {
            if (((ILevelObject)levelObjects[i]).getId() == id)
            {
                return ((ILevelObject)levelObjects[i]);
            }
        }
        return null;
    }
    /// <summary>
    /// Looks only at objects that had a joint when added and returns that object's current joint,
    /// or null when no such id is there.
    /// </summary>
    static public CJoint findJoint(int id)
    {
        for (int i = 0; i < jointsList.Count; i++)
        {
            if (((ILevelObject)jointsList[i]).getId() == id)
            {
                return ((ILevelObject)jointsList[i]).getJoint();
            }
        }
        return null;
    }
    /// <summary>
    /// Same search limited to one type's list; a type outside the range gives null.
    /// </summary>
    static public ILevelObject findObject(ObjectTypes.E_OBJECT_TYPE type, int id)
    {
        if (type >= 0 && type < ObjectTypes.E_OBJECT_TYPE.COUNT)
        {
            for (int i = 0; i < typesList[(int)type].Count; i++)
            {
                if (((ILevelObject)typesList[(int)type][i]).getId() == id)
                {
                    return ((ILevelObject)typesList[(int)type][i]);
                }
            }
        }
        return null;
    }
    /// <summary>
    /// The index counts within the type's list in add order; an index out of range makes ArrayList
    /// throw ArgumentOutOfRangeException.
    /// </summary>
    static public ILevelObject getObject(ObjectTypes.E_OBJECT_TYPE type, int index)
    {
        if (type >= 0 && type < ObjectTypes.E_OBJECT_TYPE.COUNT)
        {
            return (ILevelObject)typesList[(int)type][index];
        }
        return null;
    }
    /// <summary>
    /// Returns 0 for a type outside the range, so loops over getObject never run for it.
    /// </summary>
    static public int getObjectsCount(ObjectTypes.E_OBJECT_TYPE type)
    {
        if (type >= 0 && type < ObjectTypes.E_OBJECT_TYPE.COUNT)
        {
            return typesList[(int)type].Count;
        }
        return 0;
    }
    static public CPig getPig()
    {
        return pig;
    }
    /// <summary>
    /// Acts only in PLAY, so a second win or a win after a loss is ignored. It tells the receiver
    /// at once through onLevelPreWin, lowers the music, computes the score and starts the delay;
    /// onLevelWin comes later from process.
    /// </summary>
    static public void winLevel()
    {
        if (state == E_STATE.PLAY)
        {
            if (receiver != null)
            {
                receiver.onLevelPreWin();
            }
            state = E_STATE.WIN;
            leftTime = DELAY_TIME;
            if (MusicMgr.isPlaying())
            {
                MusicMgr.volumeDown(0.33f);
            }
            // Calc Levst Score
            try
            {
                // Star bonus: 1, 3 or 6 for one, two or three stars, 0 for any other count.
                float starBonus = 0f;
                if (levstStarsCount == 1)
                {
                    starBonus = 1.0f;
                }
                else if (levstStarsCount == 2)
                {
                    starBonus = 3.0f;
                }
                else if (levstStarsCount == 3)
                {
                    starBonus = 6.0f;
                }

                // The base grows by 100 per zone and 5 per level, so zone 0 and level 4 give 100 *
                // (1 + 5/20) = 125. The factor adds 20 / sqrt(time + 3 * touches): with two stars,
                // 30 seconds and 2 touches it is 3 + 20/6 = 6.33, and 125 * 6.33 gives 791.7.
                float avr = 100.0f * (LevelsData.getLastZone() + 1 + (float)(LevelsData.getLastLevel() + 1) / 20);
                avr = avr * (starBonus + 20f / Mathf.Pow(levstTime + 3f * levstTouches, 0.5f));
                // Truncates, then rounds down to a multiple of 5 by integer division: 791 becomes
                // 790.
                levstScore = (int)(avr) / 5 * 5;
            }
            catch
            {
                // Any exception thrown while computing gives a fixed score of 10000.
                levstScore = 10000;
                Debugger.addError("Calc score error");
            }
        }
    }
    /// <summary>
    /// Acts only in PLAY, so a loss after a win is ignored. Unlike winLevel it sends nothing now;
    /// process reports onLevelLose once the delay ends.
    /// </summary>
    static public void loseLevel(E_LOSE_TYPE loseType)
    {
        if (state == E_STATE.PLAY)
        {
            state = E_STATE.LOSE;
            leftTime = DELAY_TIME;
        }
    }
    static public STheme getTheme()
    {
        return theme;
    }
    static public CLevelBackgr getBackgr()
    {
        return lvlBackgr;
    }
    static public CLevelToucher getToucher()
    {
        return lvlToucher;
    }
    static public CLevelCamera getCamera()
    {
        return lvlCam;
    }

    #endregion
    #region Work with level
    /// <summary>
    /// Drops the current level through destroyLevel, then creates the background and toucher and
    /// zeroes the stats. With state NONE, objects added from here on are not given
    /// onEndConstructLevel one by one; prepareLevel calls it for all of them. The camera and streak
    /// stay null until endConstructLevel, and idGen is not reset.
    /// </summary>
    static public void beginConstructLevel(STheme _theme)
    {
        destroyLevel();

        theme = _theme;

        lvlBackgr = new CLevelBackgr();
        lvlBackgr.debugName = "level backgr";

        lvlToucher = new CLevelToucher();
        lvlToucher.create();

        levstStarsCount = 0;
        levstScore = 0;
        levstTime = 0f;
        levstTouches = 0;
        paused = false;
        state = E_STATE.NONE;
    }
    /// <summary>
    /// Must follow beginConstructLevel and the adds. It reports the starting star count, which is 0
    /// for a new level and the saved count for a loaded play save.
    /// </summary>
    static public void endConstructLevel()
    {
        prepareLevel();

        if (receiver != null)
        {
            receiver.onStarTaked(levstStarsCount);
        }
    }
    static public float getLevelTime()
    {
        return levstTime;
    }
    static public int getLevelStarsCount()
    {
        return levstStarsCount;
    }

    /// <summary>
    /// Pauses physics through Utils and then calls onPause on each object in add order.
    /// </summary>
    static public void pauseObjects()
    {
        if (!paused)
        {
            paused = true;
            Utils.pausePhysic();
            for (int i = 0; i < levelObjects.Count; i++)
            {
                ((ILevelObject)levelObjects[i]).onPause();
            }
        }
    }
    /// <summary>
    /// Mirror of pauseObjects; it acts only after a pause.
    /// </summary>
    static public void resumeObjects()
    {
        if (paused)
        {
            paused = false;
            Utils.resumePhysic();
            for (int i = 0; i < levelObjects.Count; i++)
            {
                ((ILevelObject)levelObjects[i]).onResume();
            }
        }
    }
    /// <summary>
    /// Releases every object right away, the queued ones too, which are no longer in levelObjects.
    /// </summary>
    static public void destroyLevel()
    {
        // The queued objects are released here as well, so none are left unreleased once the lists
        // are cleared.
        for (int i = 0; i < levelObjects.Count; i++)
        {
            ((ILevelObject)levelObjects[i]).release();
        }
        for (int i = 0; i < destroyObjects.Count; i++)
        {
            ((ILevelObject)destroyObjects[i]).release();
        }

        levelObjects.Clear();
        destroyObjects.Clear();
        jointsList.Clear();

        for (int i = 0; i < typesList.Length; i++)
        {
            typesList[i].Clear();
        }
        for (int i = 0; i < layerObjects.Length; i++)
        {
            layerObjects[i].Clear();
        }
        // Clearing the pig lets addPig accept a new one.
        pig = null;

        // The helpers are released and nulled, so draw, process and scrollLevel skip them until
        // the next level builds them.
        if (lvlCam != null)
        {
            lvlCam.release();
            lvlCam = null;
        }
        if (lvlBackgr != null)
        {
            lvlBackgr.release();
            lvlBackgr = null;
        }
        if (lvlToucher != null)
        {
            lvlToucher.release();
            lvlToucher = null;
        }
        if (lvlStreak != null)
        {
            lvlStreak.release();
            lvlStreak = null;
        }
        // NONE stops winLevel and loseLevel from acting and makes isPlaying false.
        state = E_STATE.NONE;
    }
    /// <summary>
    /// Moves an object into the list for its current layer. It searches layers from the highest
    /// index down, removes the first match, then always appends to layerObjects[getLayer()]; if no
    /// match is found it logs an error but still appends. Because it appends, the object is drawn
    /// after the others in that layer.
    /// </summary>
    static public void updateLayer(ILevelObject lvlObj)
    {
        bool found = false;
        for (int i = layerObjects.Length - 1; i >= 0; i--)
        {
            for (int j = 0; j < layerObjects[i].Count; j++)
            {
                if ((ILevelObject)layerObjects[i][j] == lvlObj)
                {
                    layerObjects[i].RemoveAt(j);
                    found = true;
                    break;
                }
            }
            if (found)
            {
                break;
            }
        }
        if (!found)
        {
            Debugger.addError("Last object layer not found, objName = '" + lvlObj.getObject().debugName + "'");
        }
        layerObjects[lvlObj.getLayer()].Add(lvlObj);
    }
    /// <summary>
    /// Each touch raises the time term in winLevel's score by 3, as if 3 more seconds had passed.
    /// </summary>
    static public void pigTouch()
    {
        levstTouches++;
    }
    static public int getLevelsPigTouches()
    {
        return levstTouches;
    }

    /* ========================================================== */
    static public void saveToWriter(BinaryWriter bin, bool fromEditor)
    {
        try
        {
            // Layout: version, idGen, stars, score, time as a double, touches, object count, then
            // for each object its type as an int followed by the object's own data. This layout
            // has to match what loadFromReader reads for the same version.
            bin.Write(FORMAT_VERSION);
            bin.Write(idGen);
            // An editor save writes zeroed stats so the level loads fresh; a play save keeps the
            // current progress.
            if (fromEditor)
            {
                bin.Write(0);
                bin.Write(0);
                bin.Write((double)0);
                bin.Write(0);
            }
            else
            {
                bin.Write(levstStarsCount);
                bin.Write(levstScore);
                bin.Write((double)levstTime);
                bin.Write(levstTouches);
            }

            // Count objects
            int count = 0;
            int i;
            // The count is worked out before writing so it matches the records written: only
            // objects with isSaveded() in an editor save, all of them otherwise.
            if (fromEditor)
            {
                for (i = 0; i < levelObjects.Count; i++)
                {
                    if (((ILevelObject)levelObjects[i]).isSaveded())
                    {
                        count++;
                    }
                }
            }
            else
            {
                count = levelObjects.Count;
            }

            ILevelObject lvlObj = null;

            bin.Write(count);
            for (i = 0; i < levelObjects.Count; i++)
            {
                lvlObj = (ILevelObject)levelObjects[i];
                if (lvlObj.isSaveded() || (!fromEditor))
                {
                    bin.Write((int)lvlObj.getType());

                    lvlObj.saveToWriter(bin);
                }
            }
        }
        catch
        {
            // An exception is logged and swallowed; whatever was written before it stays in the
            // stream.
            Debugger.addError("Error save level to stream");
        }
    }
    static public void saveToFile(string fileName, bool fromEditor)
    {
        try
        {
            // FileMode.Create makes a new file or truncates an existing one.
            FileStream fs = File.Open(fileName, FileMode.Create);
            BinaryWriter bin = new BinaryWriter(fs);

            saveToWriter(bin, fromEditor);

            fs.Dispose();
            fs.Close();
        }
        catch
        {
            Debugger.addError("Error save level to file '" + fileName + "'");
        }
    }

    /* ========================================================== */
    static public void loadFromReader(BinaryReader bin)
    {
        try
        {
            // Header fields are read only if the file's version has them; otherwise the values set
            // by beginConstructLevel stay. A version 10 file, for example, gives stars and score
            // but leaves time and touches at 0.
            int fVersion = bin.ReadInt32();
            idGen = bin.ReadInt32();

            if (fVersion >= 3)
            {
                levstStarsCount = bin.ReadInt32();
                levstScore = bin.ReadInt32();
            }
            if (fVersion >= 11)
            {
                levstTime = (float)bin.ReadDouble();
            }
            if (fVersion >= 15)
            {
                levstTouches = bin.ReadInt32();
            }

            // Each record starts with a type int that picks the stream overload of the matching
            // add method, which reads the rest. State is NONE here, so onEndConstructLevel waits
            // for prepareLevel.
            int objCount = bin.ReadInt32();
            int objType;
            for (int i = 0; i < objCount; i++)
            {
                objType = bin.ReadInt32();

                if (objType == (int)ObjectTypes.E_OBJECT_TYPE.PIG)
                {
                    addPig(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.WALL)
                {
                    addWall(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.SPRING)
                {
                    addSpring(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.BUTTON)
                {
                    addButton(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.LIGHTING)
                {
                    addLighting(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.LEVER)
                {
                    addLever(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.DOOR)
                {
                    addDoor(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.ROTATER)
                {
                    addRotater(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.VELCRO)
                {
                    addVelcro(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.COBWEB)
                {
                    addCobweb(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.FAN)
                {
                    addFan(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.BRICK)
                {
                    addBrick(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.SPLINTER)
                {
                    addSplinter(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.HONEY)
                {
                    addHoney(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.HONEY_BEE)
                {
                    addHoneyBee(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.RAT)
                {
                    addRat(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.TRAP)
                {
                    addTrap(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.SUNLIGHT)
                {
                    addSunlight(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.STAR)
                {
                    addStar(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.EFFECT)
                {
                    addEffect(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.BONUS)
                {
                    addBonus(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.BONUS_EFFECT)
                {
                    addBonusEffect(bin, fVersion);
                }
                else if (objType == (int)ObjectTypes.E_OBJECT_TYPE.MINI_PIG)
                {
                    addMiniPig(bin, fVersion);
                }
                else
                {
                    // For an unknown type no object data is read.
                    Debugger.addError("Unknown object type '" + objType + "'");
                }
            }
        }
        catch
        {
            // Objects added before the error stay in the level. The exception is not passed on, so
            // callers see no difference between a partial load and a full one.
            Debugger.addError("Error load level from stream");
        }
    }
    /// <summary>
    /// Callers must call endConstructLevel afterwards; loadFromFile does both steps. False when
    /// the file could not be opened: the current level is then left as it was.
    /// </summary>
    static public bool beginConstructFromFile(string fileName, bool localPath, STheme lvlSet)
    {
        try
        {
            // With localPath the data is read through ResourcesMgr into memory; otherwise the file
            // is opened read-only. In both cases beginConstructLevel runs only after the stream
            // exists. loadFromReader handles its own errors, so a damaged stream still returns
            // true here.
            if (localPath)
            {
                MemoryStream stream = ResourcesMgr.loadStream(fileName);
                BinaryReader bin = new BinaryReader(stream);

                beginConstructLevel(lvlSet);
                loadFromReader(bin);

                stream.Dispose();
                stream.Close();
            }
            else
            {
                FileStream fs = File.Open(fileName, FileMode.Open, FileAccess.Read);
                BinaryReader bin = new BinaryReader(fs);

                beginConstructLevel(lvlSet);
                loadFromReader(bin);

                fs.Dispose();
                fs.Close();
            }
        }
        catch
        {
            Debugger.addError("Error load level from file '" + fileName + "'");
            return false;
        }
        return true;
    }
    /// <summary>
    /// Runs endConstructLevel only if construction began; on false nothing changes.
    /// </summary>
    static public void loadFromFile(string fileName, bool localPath, STheme lvlSet)
    {
        if (beginConstructFromFile(fileName, localPath, lvlSet))
        {
            endConstructLevel();
        }
    }

    /// <summary>
    /// The index is in add order; an index out of range throws from ArrayList.
    /// </summary>
    static public ILevelObject getObject(int index)
    {
        return (ILevelObject)levelObjects[index];
    }
    static public int getObjectsCount()
    {
        return levelObjects.Count;
    }

    /// <summary>
    /// Draw order is background, layers from the highest index down to 0, streak, every object's
    /// postDraw in add order, then the streak's special pass, which ends up on top of everything.
    /// </summary>
    static public void draw()
    {
        if (lvlBackgr != null)
        {
            lvlBackgr.draw();
        }

        for (int i = layerObjects.Length - 1; i >= 0; i--)
        {
            for (int j = 0; j < layerObjects[i].Count; j++)
            {
                ((ILevelObject)layerObjects[i][j]).draw();
            }
        }

        if (lvlStreak != null)
        {
            lvlStreak.draw();
        }

        // Post draw
        for (int i = 0; i < levelObjects.Count; i++)
        {
            ((ILevelObject)levelObjects[i]).postDraw();
        }

        if (lvlStreak != null)
        {
            lvlStreak.specialDraw();
        }
    }
    static public void resetTime()
    {
        levstTime = 0f;
    }
    /// <summary>
    /// Per call it counts level time, ticks objects, releases objects removed this frame, reports a
    /// pending result, advances the WIN or LOSE delay, then updates the camera, background, streak
    /// and toucher. Time is counted in every state, including before PLAY and after a result.
    /// </summary>
    static public void process()
    {
        // Once the time has become infinite, nothing more is added to it.
        if (levstTime < float.PositiveInfinity)
        {
            levstTime += Time.deltaTime;
        }

        // Count is read on each pass, so objects added during process are ticked in the same
        // frame.
        for (int i = 0; i < levelObjects.Count; i++)
        {
            ILevelObject lvlObj = (ILevelObject)levelObjects[i];
            lvlObj.process();
            // An object removed during process shifts the next one down to i, which is not skipped.
            if (i < levelObjects.Count && levelObjects[i] != lvlObj)
            {
                i--;
            }
        }
        
        // Destroy objects
        if (destroyObjects.Count > 0)
        {
            // Release runs after all objects have been ticked, so an object removed mid-loop stays
            // valid for the rest of that loop.
            for (int i = 0; i < destroyObjects.Count; i++)
            {
                ((ILevelObject)destroyObjects[i]).release();
            }
            destroyObjects.Clear();
        }

        // The pending result is reported before the delay is checked, so the callback comes one
        // call after the delay ends. With 0.5 s frames, the delay of 2 ends on the fourth
        // countdown step, which sets wanted, and onLevelWin fires in the next process call.
        if (wanted != E_WANTED.NONE)
        {
            E_WANTED tmpState = wanted;
            wanted = E_WANTED.NONE;
            if (tmpState == E_WANTED.WIN)
            {
                // Restores the music volume lowered in winLevel.
                if (MusicMgr.isPlaying())
                {
                    MusicMgr.volumeUp(1f);
                }
                if (receiver != null)
                {
                    receiver.onLevelWin(levstScore);
                }
            }
            else if (tmpState == E_WANTED.LOSE)
            {
                if (receiver != null)
                {
                    receiver.onLevelLose();
                }
            }
        }

        if (state == E_STATE.WIN)
        {
            if (leftTime > 0f)
            {
                leftTime -= Time.deltaTime;
            }
            // leftTime can drop below 0; the <= test still ends the delay in that frame.
            if (leftTime <= 0f)
            {
                if (wanted == E_WANTED.NONE)
                {
                    wanted = E_WANTED.WIN;
                }
                state = E_STATE.POST_WIN;
            }            
        }
        else if (state == E_STATE.LOSE)
        {
            if (leftTime > 0f)
            {
                leftTime -= Time.deltaTime;
            }
            if (leftTime <= 0f)
            {
                if (wanted == E_WANTED.NONE)
                {
                    wanted = E_WANTED.LOSE;
                }
                state = E_STATE.POST_LOSE;
            }
        }
        
        if (lvlCam != null)
        {
            lvlCam.process();
        }
        if (lvlBackgr != null)
        {
            lvlBackgr.process();
        }
        if (lvlStreak != null)
        {
            lvlStreak.process();
        }
        if (lvlToucher != null)
        {
            lvlToucher.process();
        }
    }
    /// <summary>
    /// Pre-increments, so the first id after init is 1, and each call gives a new value until the
    /// counter is reset or loaded.
    /// </summary>
    static public int genId()
    {
        idGen++;
        return idGen;
    }
    /// <summary>
    /// Switches the camera to demo mode and restarts the background and streak; each helper is
    /// skipped while it is null.
    /// </summary>
    static public void scrollLevel()
    {
        if (lvlCam != null)
        {
            lvlCam.modeDemo();
        }
        if (lvlBackgr != null)
        {
            lvlBackgr.startGame();
        }
        if (lvlStreak != null)
        {
            lvlStreak.startGame();
        }
    }
    /// <summary>
    /// True in PLAY and WIN, so a level can be saved while the win delay runs, but not during a
    /// loss or after the win delay ends.
    /// </summary>
    static public bool isCanSave()
    {
        return ((state == E_STATE.PLAY) || (state == E_STATE.WIN));
    }
    static public bool isPlaying()
    {
        return (state == E_STATE.PLAY);
    }
    #endregion

    #region Private
    /// <summary>
    /// Same as the public addWall, except the wall reads its data from the stream.
    /// </summary>
    static private CWall addWall(BinaryReader bin, int rmsVersion)
    {
        CWall obj = new CWall();
        addObject(obj);
        obj.create(bin, rmsVersion);
        updateLayer(obj);
        return obj;
    }
    /// <summary>
    /// A second pig in the stream is logged and returns null without reading its data from the
    /// stream.
    /// </summary>
    static private CPig addPig(BinaryReader bin, int rmsVersion)
    {
        if (pig == null)
        {
            pig = new CPig();
            addObject(pig);
            pig.create(bin, rmsVersion);
            return pig;
        }
        Debugger.addError("Pig already created");
        return null;
    }
    static private CSpring addSpring(BinaryReader bin, int rmsVersion)
    {
        CSpring obj = new CSpring();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CButton addButton(BinaryReader bin, int rmsVersion)
    {
        CButton obj = new CButton();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CLighting addLighting(BinaryReader bin, int rmsVersion)
    {
        CLighting obj = new CLighting();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CLever addLever(BinaryReader bin, int rmsVersion)
    {
        CLever obj = new CLever();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CDoor addDoor(BinaryReader bin, int rmsVersion)
    {
        CDoor obj = new CDoor();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CRotater addRotater(BinaryReader bin, int rmsVersion)
    {
        CRotater obj = new CRotater();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CVelcro addVelcro(BinaryReader bin, int rmsVersion)
    {
        CVelcro obj = new CVelcro();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CCobweb addCobweb(BinaryReader bin, int rmsVersion)
    {
        CCobweb obj = new CCobweb();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CFan addFan(BinaryReader bin, int rmsVersion)
    {
        CFan obj = new CFan();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CBrick addBrick(BinaryReader bin, int rmsVersion)
    {
        CBrick obj = new CBrick();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CRat addRat(BinaryReader bin, int rmsVersion)
    {
        CRat obj = new CRat();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CSplinter addSplinter(BinaryReader bin, int rmsVersion)
    {
        CSplinter obj = new CSplinter();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CHoney addHoney(BinaryReader bin, int rmsVersion)
    {
        CHoney obj = new CHoney();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CTrap addTrap(BinaryReader bin, int rmsVersion)
    {
        CTrap obj = new CTrap();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CHoneyBee addHoneyBee(BinaryReader bin, int rmsVersion)
    {
        CHoneyBee obj = new CHoneyBee();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CSunlight addSunlight(BinaryReader bin, int rmsVersion)
    {
        CSunlight obj = new CSunlight();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CStar addStar(BinaryReader bin, int rmsVersion)
    {
        CStar obj = new CStar();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static private CEffect addEffect(BinaryReader bin, int rmsVersion)
    {
        CEffect obj = new CEffect();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static public CBonus addBonus(BinaryReader bin, int rmsVersion)
    {
        CBonus obj = new CBonus();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }
    static public CBonusEffect addBonusEffect(BinaryReader bin, int rmsVersion)
    {
        CBonusEffect obj = new CBonusEffect();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }

    static public CMiniPig addMiniPig(BinaryReader bin, int rmsVersion)
    {
        CMiniPig obj = new CMiniPig();
        addObject(obj);
        obj.create(bin, rmsVersion);
        return obj;
    }

    /// <summary>
    /// Adds the object only if it is not queued yet, so the queue never releases one object twice.
    /// </summary>
    static private void markForDestroy(ILevelObject lvlObj)
    {
        bool found = false;
        for (int i = 0; i < destroyObjects.Count; i++)
        {
            if ((ILevelObject)destroyObjects[i] == lvlObj)
            {
                found = true;
                break;
            }
        }
        if (!found)
        {
            destroyObjects.Add(lvlObj);
        }
    }
    /// <summary>
    /// getType, getJoint and getLayer are read before create, so they must already be valid on a
    /// fresh object. During play the object gets onEndConstructLevel at once, because
    /// prepareLevel's call for all objects has already run.
    /// </summary>
    static private void addObject(ILevelObject lvlObj)
    {        
        if (lvlObj.getType() >= 0 && lvlObj.getType() < ObjectTypes.E_OBJECT_TYPE.COUNT)
        {
            typesList[(int)lvlObj.getType()].Add(lvlObj);
        }

        if (lvlObj.getJoint() != null)
        {
            jointsList.Add(lvlObj);
        }

        levelObjects.Add(lvlObj);
        layerObjects[lvlObj.getLayer()].Add(lvlObj);

        if (state == E_STATE.PLAY)
        {
            lvlObj.onEndConstructLevel();
        }
    }
    /// <summary>
    /// Works out the level's bounding box, gives every object onEndConstructLevel, then builds the
    /// streak and camera from the box and starts play. A missing pig is logged, but the level is
    /// still prepared.
    /// </summary>
    static private void prepareLevel()
    {
        if (pig == null)
        {
            Debugger.addError("endConstructLevel without pig");
        }

        // Step 1
        // Walk for find angle walls
        Vector2 maxPoint = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
        Vector2 minPoint = new Vector2(float.PositiveInfinity, float.PositiveInfinity);

        ILevelObject tmpLvlObject = null;
        CPhysicObject2D tmpPhysObj = null;
        CWall tmpWall;
        int tmpCount = 0;
        int i;

        // Step 1 takes the position of each corner wall and ignores its size.
        for (i = 0; i < levelObjects.Count; i++)
        {
            tmpLvlObject = (ILevelObject)levelObjects[i];

            if (tmpLvlObject.getType() == ObjectTypes.E_OBJECT_TYPE.WALL)
            {
                tmpWall = (CWall)tmpLvlObject;
            }
            else
            {
                tmpWall = null;
            }
            if (tmpWall != null)
            {
                if (tmpWall.getWallType() == ObjectTypes.E_WALL_TYPE.ANGLE_UL ||
                    tmpWall.getWallType() == ObjectTypes.E_WALL_TYPE.ANGLE_UR ||
                    tmpWall.getWallType() == ObjectTypes.E_WALL_TYPE.ANGLE_DL ||
                    tmpWall.getWallType() == ObjectTypes.E_WALL_TYPE.ANGLE_DR)
                {
                    tmpCount++;

                    tmpPhysObj = tmpWall;
                    if (tmpPhysObj.getPositeX() > maxPoint.x)
                    {
                        maxPoint.x = tmpPhysObj.getPositeX();
                    }
                    if (tmpPhysObj.getPositeX() < minPoint.x)
                    {
                        minPoint.x = tmpPhysObj.getPositeX();
                    }
                    if (tmpPhysObj.getPositeY() > maxPoint.y)
                    {
                        maxPoint.y = tmpPhysObj.getPositeY();
                    }
                    if (tmpPhysObj.getPositeY() < minPoint.y)
                    {
                        minPoint.y = tmpPhysObj.getPositeY();
                    }
                }
            }
        }

        // Step 2
        // Find most max point
        if (tmpCount < 4)
        {
            // With fewer than four corner walls, the box is widened to the full extents of the pig
            // and every wall, measured as position plus the object's min and max offsets.
            for (i = 0; i < levelObjects.Count; i++)
            {
                tmpPhysObj = null;
                tmpLvlObject = (ILevelObject)levelObjects[i];

                if (tmpPhysObj == null)
                {
                    if (tmpLvlObject.getType() == ObjectTypes.E_OBJECT_TYPE.PIG)
                    {
                        tmpPhysObj = (CPig)tmpLvlObject;
                    }
                }
                if (tmpPhysObj == null)
                {
                    if (tmpLvlObject.getType() == ObjectTypes.E_OBJECT_TYPE.WALL)
                    {
                        tmpPhysObj = (CWall)tmpLvlObject;
                    }
                }

                if (tmpPhysObj != null)
                {
                    if (tmpPhysObj.getPositeX() + tmpPhysObj.getMaxX() > maxPoint.x)
                    {
                        maxPoint.x = tmpPhysObj.getPositeX() + tmpPhysObj.getMaxX();
                    }
                    if (tmpPhysObj.getPositeX() + tmpPhysObj.getMinX() < minPoint.x)
                    {
                        minPoint.x = tmpPhysObj.getPositeX() + tmpPhysObj.getMinX();
                    }
                    if (tmpPhysObj.getPositeY() + tmpPhysObj.getMaxY() > maxPoint.y)
                    {
                        maxPoint.y = tmpPhysObj.getPositeY() + tmpPhysObj.getMaxY();
                    }
                    if (tmpPhysObj.getPositeY() + tmpPhysObj.getMinY() < minPoint.y)
                    {
                        minPoint.y = tmpPhysObj.getPositeY() + tmpPhysObj.getMinY();
                    }
                }
            }
        }

        // Step 3
        for (int j = 0; j < levelObjects.Count; j++)
        {
            ((ILevelObject)levelObjects[j]).onEndConstructLevel();
        }

        // Step 4
        // Level streak
        lvlStreak = new CLevelStreak(minPoint, maxPoint);

        // Lowers the bottom by half the streak height plus 1 to leave room for the streak.
        minPoint.y -= (lvlStreak.getHeight() / 2f + 1f);

        // Step 5
        // Fix for game resolution
        if ((maxPoint.y - minPoint.y) < RenderMgr.getHeight())
        {
            // A level shorter than the screen is extended downward by the gap, but at most by half
            // the streak height, and the streak is scaled up. With screen height 10, level height
            // 7 and streak height 4, dy is 3 capped to 2, the scale is 1 + 0.8 * 2 / 4 = 1.4, and
            // the height becomes 9.
            float dy = RenderMgr.getHeight() - (maxPoint.y - minPoint.y);
            if (dy > (lvlStreak.getHeight() / 2f))
            {
                dy = (lvlStreak.getHeight() / 2f);
            }
            lvlStreak.rescale(1f + 0.8f * dy / lvlStreak.getHeight());
            minPoint.y -= dy;
        }

        // Step 5.1
        // Fix for horizontal too short level
        if ((maxPoint.x - minPoint.x) < RenderMgr.getWidth())
        {
            // A level narrower than the screen is centered: with screen width 20 and level width
            // 16, dx is 2, the minimum x moves 2 to the left and the maximum x becomes minimum x +
            // 20.
            float dx = (RenderMgr.getWidth() - (maxPoint.x - minPoint.x)) / 2f;
            minPoint.x -= dx;
            maxPoint.x = minPoint.x + RenderMgr.getWidth();
        }

        // Step 5.2
        // Fix for vertical too short level. base on scaled streak height
        if ((maxPoint.y - minPoint.y) < RenderMgr.getHeight())
        {
            // Any height still missing, 1 in the example above, is added at the top.
            maxPoint.y = minPoint.y + RenderMgr.getHeight();
        }

        // Step 6
        // Level camera
        lvlCam = new CLevelCamera(new Rect(minPoint.x, 
            minPoint.y, 
            (maxPoint.x - minPoint.x),
            (maxPoint.y - minPoint.y)));
        // The camera, background and streak are started only here. After beginConstructLevel the
        // camera and streak were still null during Step 3, so getCamera returned null to
        // onEndConstructLevel.
        lvlCam.startGame();

        lvlBackgr.startGame();
        lvlStreak.startGame();

        // PLAY lets winLevel and loseLevel act and makes later adds call onEndConstructLevel
        // themselves; clearing wanted drops any result left from before.
        state = E_STATE.PLAY;
        wanted = E_WANTED.NONE;
    }
    #endregion
}
