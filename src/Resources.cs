/*
 * Loads, caches and looks up game assets by file name, choosing path variants by screen size.
 * setScreenSize picks a resource width and a GUI size from the ascending tables RES_SCREEN_WIDTHS,
 * GUI_SCREEN and GUI_COMMONS, and getResoFileName puts them into '@' placeholders in names.
 * cacheFiles starts a job that process advances one step per call through COMPARE, REMOVE, UNLOAD,
 * LOAD and WAIT to DONE. The job drops resources missing from the new list and loads the rest as
 * textures, audio, physic materials or sprites. Fonts and registered CText objects are kept here
 * too, so texts can be refreshed when fonts reload.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// Texture whose pixels sit in the lower-left corner of a possibly larger texture; orignWidth and
/// orignHeight keep the size of the loaded image.
/// </summary>
public class RszTexture
{
    public Texture2D orignTex;
    public int orignWidth, orignHeight;
}

public class ResourcesMgr : IAutoCalled
{
    /// <summary>
    /// Cache entry; loading fills whichever fields the file produced and leaves the rest null.
    /// fileName is the name as passed to cacheFiles, with its ' -' options.
    /// </summary>
    public struct SResource
    {
        public RszTexture texture;
        public SpriteData sprite;
        public AudioClip audio;
        public PhysicMaterial physicMaterial;
        public String fileName;
    };

    /// <summary>
    /// process walks these in declaration order except that UNLOAD runs before LOAD; DONE means
    /// idle and is the only state in which cacheFiles accepts work.
    /// </summary>
    enum E_PROCESS_STATE
    {
        COMPARE = 0,
        REMOVE = 1,
        LOAD = 2,
        UNLOAD = 3,
        WAIT = 4,
        DONE = 5
    };

    /// <summary>
    /// Seconds between file loads while delayEnable is set.
    /// </summary>
    const float DELAY_TIME = 0.05f;

    /// <summary>
    /// Must be ascending; setScreenWidth picks the resource width from these.
    /// </summary>
    public static float[] RES_SCREEN_WIDTHS;
    public static Vector2[] GUI_SCREEN;
    /// <summary>
    /// Parallel to GUI_SCREEN: entry i is the number used for 'common @' when GUI_SCREEN[i] is
    /// chosen.
    /// </summary>
    public static int[] GUI_COMMONS;

    static ArrayList resources;
    static ArrayList cacheList;

    static CFont normalFont1;
    static CFont smallFont1;
    static CFont normalFont2;
    static CFont smallFont2;

    static int curProgress;
    static int maxProgress;
    static int curIndex;

    static float resScreenWidth;
    static Vector2 guiScreenSize;
    static int guiCommon;

    /// <summary>
    /// Resource width used by the last finished cache; -1 after init, so the first cache keeps
    /// nothing, and after any width change the next cache reloads every file.
    /// </summary>
    static float cacheResScreenWidth;
    static float leftTime;
    static bool delayEnable;

    static ArrayList texts = new ArrayList();

    static E_PROCESS_STATE processState;

    /// <summary>
    /// Chooses the smallest table width not below screenWidth, or the largest entry when the screen
    /// is wider than all. E.g. widths {480, 960, 1920}: 800 gives 960 and 2500 gives 1920. An
    /// unsorted table is logged, but the search still runs.
    /// </summary>
    public static void setScreenWidth(float screenWidth)
    {
        resScreenWidth = RES_SCREEN_WIDTHS[RES_SCREEN_WIDTHS.Length - 1];
        for (int i = 0; i < RES_SCREEN_WIDTHS.Length - 1; i++)
        {
            if (RES_SCREEN_WIDTHS[i] > RES_SCREEN_WIDTHS[i + 1])
            {
                Debugger.addError("Error resource screen width");
                break;
            }
        }
        // Walking downward, each fit overwrites the previous one, so the lowest fitting index
        // wins.
        for (int i = RES_SCREEN_WIDTHS.Length - 1; i >= 0; i--)
        {
            if (screenWidth <= RES_SCREEN_WIDTHS[i])
            {
                resScreenWidth = RES_SCREEN_WIDTHS[i];
            }
        }
    }

    /// <summary>
    /// Same choice by width for the GUI table, except that an exact width and height match stops
    /// the search. E.g. sizes {(960,640),(1024,768),(2048,1536)}: (1024,768) stops at index 1, and
    /// (1000,700) also ends at (1024,768) because 960 does not fit.
    /// </summary>
    public static void setScreenSize(Vector2 screenSize)
    {
        setScreenWidth(screenSize.x);

        guiScreenSize = GUI_SCREEN[GUI_SCREEN.Length - 1];
        // Indexed by GUI_SCREEN's length, so GUI_COMMONS needs at least as many entries as
        // GUI_SCREEN.
        guiCommon = GUI_COMMONS[GUI_SCREEN.Length - 1];
        for (int i = 0; i < GUI_SCREEN.Length - 1; i++)
        {
            if (GUI_SCREEN[i].x > GUI_SCREEN[i + 1].x)
            {
                Debugger.addError("Error gui screen width");
                break;
            }
        }
        for (int i = 0; i < GUI_SCREEN.Length - 1; i++)
        {
            if (GUI_SCREEN[i].y > GUI_SCREEN[i + 1].y)
            {
                Debugger.addError("Error gui screen height");
                break;
            }
        }
        for (int i = GUI_SCREEN.Length - 1; i >= 0; i--)
        {
            if (screenSize.x <= GUI_SCREEN[i].x)
            {
                guiScreenSize = GUI_SCREEN[i];
                guiCommon = GUI_COMMONS[i];

                if (screenSize.x == GUI_SCREEN[i].x && screenSize.y == GUI_SCREEN[i].y)
                {
                    break;
                }
            }
        }
    }

    public static float getGuiScreenWidth()
    {
        return guiScreenSize.x;
    }

    public static float getGuiScreenHeight()
    {
        return guiScreenSize.y;
    }

    public static float getResoScreenWidth()
    {
        return resScreenWidth;
    }

    public static Vector2 getGuiScreenSize()
    {
        return guiScreenSize;
    }

    /// <summary>
    /// Exact comparison of the int with the float table values.
    /// </summary>
    public static bool isSupportedResWidth(int resWidth)
    {
        for (int i = 0; i < RES_SCREEN_WIDTHS.Length; i++)
        {
            if (resWidth == RES_SCREEN_WIDTHS[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stops all sounds, copies the list and starts the job; process does the work over later
    /// calls. maxProgress counts one COMPARE step, one per existing resource, one per requested
    /// file and ten more; e.g. 3 cached resources and 5 files give 3 + 5 + 1 + 10 = 19.
    /// </summary>
    public static void cacheFiles(String[] _cacheList)
    {
        if (processState == E_PROCESS_STATE.DONE)
        {
            SoundsMgr.stopAllSounds();

            cacheList.Clear();

            for (int i = 0; i < _cacheList.Length; i++)
            {
                cacheList.Add(_cacheList[i]);
            }

            curProgress = 0;
            maxProgress = resources.Count + cacheList.Count + 1 + 10;
            processState = E_PROCESS_STATE.COMPARE;

        }
        else
        {
            Debugger.addError("Resources already caching");
        }
    }

    /// <summary>
    /// Before the first cacheFiles call both counts are 0, and the float division yields NaN.
    /// During a job the value stays below 1 until WAIT pads curProgress up to maxProgress.
    /// </summary>
    public static float getCacheProgress()
    {
        return (float)curProgress / (float)maxProgress;
    }

    public static bool isCacheDone()
    {
        return processState == E_PROCESS_STATE.DONE;
    }

    /// <summary>
    /// The match ignores ' -' options on both sides, so 'bg.png -bilinear' is found as 'bg.png'.
    /// With no match, the returned struct has every field null and an error is logged.
    /// </summary>
    public static SResource getResource(String fileName)
    {
        int i;
        for (i = 0; i < resources.Count; i++)
        {
            if (getOnlyFileName(((SResource)resources[i]).fileName) == getOnlyFileName(fileName))
            {
                return (SResource)resources[i];
            }
        }

        SResource resource;
        resource.texture = null;
        resource.audio = null;
        resource.physicMaterial = null;
        resource.sprite = null;
        resource.fileName = null;
        Debugger.addError("Resource not found - '" + fileName + "'");
        return resource;
    }

    /// <summary>
    /// Blocks in a busy loop until the WWW request finishes or reports an error. The image is
    /// copied into the lower left of a new texture sized by Utils.calcMultiply2, and the source is
    /// destroyed. The filter mode comes from a ' -BILINEAR' option, otherwise Point. Failures are
    /// logged and return null.
    /// </summary>
    public static RszTexture loadTexture(String fileName)
    {
        try
        {
            Texture2D tex = null;

            string loadName = getResoFileName(Platform.getResourcesPath() + "/" + fileName);
            WWW loader = new WWW(loadName);
            while (!loader.isDone && loader.error == null) { }

            if (loader.error == null && loader.texture != null)
            {
                tex = loader.texture;
            }
            loader.Dispose();

            // A loaded texture of exactly 8 by 8 is not accepted and goes to the error path below.
            if (tex != null && (tex.width != 8 || tex.height != 8))
            {
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.filterMode = FilterMode.Point;
                
                RszTexture rsz = new RszTexture();

                rsz.orignWidth = tex.width;
                rsz.orignHeight = tex.height;

                int maxWidth = Utils.calcMultiply2(tex.width);
                int maxHeight = Utils.calcMultiply2(tex.height);

                rsz.orignTex = new Texture2D(maxWidth, maxHeight, tex.format, false);

                Color[] colors = tex.GetPixels(0, 0, tex.width, tex.height);
                rsz.orignTex.SetPixels(0, 0, tex.width, tex.height, colors);
                // Passing makeNoLongerReadable as true drops the CPU-side pixel copy, so pixels of
                // orignTex cannot be read back afterwards.
                rsz.orignTex.Apply(false, true);

                UnityEngine.Object.DestroyImmediate(tex);

                rsz.orignTex.wrapMode = TextureWrapMode.Clamp;
                String fileNameUpper = getFileUpperOptions(fileName);
                if (fileNameUpper.IndexOf("-BILINEAR") >= 0)
                {
                    rsz.orignTex.filterMode = FilterMode.Bilinear;
                }
                else
                {
                    rsz.orignTex.filterMode = FilterMode.Point;
                }

                return rsz;
            }

            UnityEngine.Object.DestroyImmediate(tex);
            Debugger.addError("Error load texture - '" + getResoFileName(Platform.getResourcesPath() + "/" + fileName) + "'");
        }
        catch
        {
            Debugger.addError("Error load texture - '" + getResoFileName(Platform.getResourcesPath() + "/" + fileName) + "'");
        }
        return null;
    }

    public static void destroyTexture(Texture2D tex)
    {
        UnityEngine.Object.DestroyImmediate(tex);
    }

    /// <summary>
    /// Position is reset to 0 after writing so that readers start at the first byte; the method
    /// returns null when loadBytes fails.
    /// </summary>
    public static MemoryStream loadStream(String fileName)
    {
        try
        {
            byte[] data = loadBytes(fileName);
            if (data != null)
            {
                MemoryStream mem = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(mem);

                writer.Write(data);
                mem.Position = 0;
                mem.Seek(0, SeekOrigin.Current);
                return mem;
            }
        }
        catch
        {
            Debugger.addError("Error load stream - '" + fileName + "'");
        }
        return null;
    }

    /// <summary>
    /// Same blocking WWW read as loadTexture, with the name expanded by getResoFileName under the
    /// platform resources path.
    /// </summary>
    public static byte[] loadBytes(String fileName)
    {
        try
        {
            byte[] ret = null;

            string loadName = getResoFileName(Platform.getResourcesPath() + "/" + fileName);
            WWW loader = new WWW(loadName);
            while (!loader.isDone && loader.error == null) { }

            if (loader.error == null && loader.bytes != null)
            {
                ret = loader.bytes;
            }
            loader.Dispose();


            if (ret != null)
            {
                return ret;
            }
            else
            {
                Debugger.addError("Error load bytes - '" + fileName + "'");
            }
        }
        catch
        {
            Debugger.addError("Exc: Error load bytes '" + fileName + "'");
        }
        return null;
    }

    /// <summary>
    /// Resources.Load takes a path without extension, so the extension is stripped before
    /// placeholders are expanded; a clip that is absent gives null without an error here.
    /// </summary>
    public static AudioClip loadAudio(String fileName)
    {
        try {
            return (AudioClip)Resources.Load(getResoFileName (getFileNameWithoutExtension (fileName)), typeof (AudioClip));
        } catch {
            Debugger.addError ("Error load audioClip '" + fileName + "'");
            return null;
        }
    }

    public static void destroyAudio(AudioClip audioClip)
    {
    }

    /// <summary>
    /// Resets all lists and leaves the job idle, picks sizes from the current screen, paces loading
    /// only on iPad, and registers with ProcessMgr, which then calls process.
    /// </summary>
    public void init()
    {
        texts = new ArrayList();
        cacheList = new ArrayList();
        resources = new ArrayList();
        processState = E_PROCESS_STATE.DONE;
        cacheResScreenWidth = -1;

        setScreenSize(new Vector2(RenderMgr.getWidth(), RenderMgr.getHeight()));

        delayEnable = Platform.isIPad();

        ProcessMgr.regProc(this);
    }

    /// <summary>
    /// Runs one step of the caching job per call; processState selects the step.
    /// </summary>
    public void process()
    {
        if (processState == E_PROCESS_STATE.COMPARE)
        {
            int i, j;

            // Duplicates are only reported, once for each ordered pair, and they stay in the list.
            for (i = 0; i < cacheList.Count; i++)
            {
                for (j = 0; j < cacheList.Count; j++)
                {
                    if (i != j && (String)cacheList[i] == (String)cacheList[j])
                    {
                        Debugger.addError("Double resource - '" + cacheList[i] + "'");
                    }
                }
            }
            curProgress++;
            curIndex = 0;
            processState = E_PROCESS_STATE.REMOVE;
        }
        else if (processState == E_PROCESS_STATE.REMOVE)
        {
            // Each call examines one resource. If the width matches the last cache and the file is
            // requested again, the entry stays and is taken off cacheList, so LOAD skips it.
            // Otherwise it is released and removed, and curIndex does not advance because the list
            // shifts down.
            if (curIndex < resources.Count)
            {
                bool isExist = false;

                if (cacheResScreenWidth == resScreenWidth)
                {
                    for (int i = 0; i < cacheList.Count; i++)
                    {
                        if (((String)cacheList[i]) == ((SResource)resources[curIndex]).fileName)
                        {
                            cacheList.RemoveAt(i);
                            isExist = true;
                            break;
                        }
                    }
                }

                if (!isExist)
                {
                    SResource resource = (SResource)resources[curIndex];

                    // Only the first non-null field is handled: a texture is destroyed and a
                    // sprite's meshes released, while audio and physic material references are
                    // just dropped before RemoveAt.
                    if (resource.texture != null)
                    {
                        UnityEngine.Object.DestroyImmediate(resource.texture.orignTex);
                        resource.texture = null;
                    }
                    else if (resource.audio != null)
                    {
                        resource.audio = null;
                    }
                    else if (resource.sprite != null)
                    {
                        if (resource.sprite.meshesIsExist())
                        {
                            resource.sprite.releaseMeshes();
                        }
                        resource.sprite = null;
                    }
                    else if (resource.physicMaterial != null)
                    {
                        resource.physicMaterial = null;
                    }

                    resources.RemoveAt(curIndex);
                }
                else {
                    curIndex++;
                }

                curProgress++;
            }
            else
            {
                processState = E_PROCESS_STATE.UNLOAD;
            }
        }
        else if (processState == E_PROCESS_STATE.UNLOAD)
        {
            // Unity frees assets that nothing references after the removals above.
            Resources.UnloadUnusedAssets();
            curProgress++;

            processState = E_PROCESS_STATE.LOAD;
            leftTime = DELAY_TIME;
            curIndex = 0;
        }
        else if (processState == E_PROCESS_STATE.LOAD)
        {
            if (curIndex < cacheList.Count)
            {
                // With delayEnable, one file loads per DELAY_TIME seconds of frame time; otherwise
                // one file loads per call.
                if (delayEnable && leftTime > 0)
                {
                    leftTime -= Time.deltaTime;
                }
                if (!delayEnable || leftTime <= 0)
                {
                    leftTime = DELAY_TIME;

                    SResource res;
                    res.fileName = (String)cacheList[curIndex];
                    // Every file is tried as audio and as a physic material, but only PNG or JPG
                    // as a texture and only BIN as a sprite. An entry with nothing loaded is
                    // logged and not added, yet still counts toward progress.
                    res.audio = loadAudio(res.fileName);

                    if (isTexture(res.fileName))
                    {
                        res.texture = loadTexture(res.fileName);
                    }
                    else
                    {
                        res.texture = null;
                    }

                    res.physicMaterial = loadPhysicMaterial(res.fileName);

                    if (isSprite(res.fileName))
                    {
                        res.sprite = loadSprite(res.fileName);
                    }
                    else
                    {
                        res.sprite = null;
                    }
                    if (res.texture == null && res.audio == null && res.sprite == null && res.physicMaterial == null)
                    {
                        Debugger.addError("Unknown resource - '" + getResoFileName(res.fileName) + "'");
                    }

                    else
                    {
                        resources.Add(res);
                    }

                    curProgress++;
                    curIndex++;
                }
            }
            else
            {
                processState = E_PROCESS_STATE.WAIT;
            }
        }
        else if (processState == E_PROCESS_STATE.WAIT)
        {
            // Pads progress by one step per call up to maxProgress, then records the width so the
            // next cache can keep matching files. E.g. 3 resources and 5 files with 2 kept:
            // COMPARE 1, REMOVE 3, UNLOAD 1 and LOAD 3 reach 8, so 11 calls here reach 19 and one
            // more switches to DONE.
            if (curProgress < maxProgress)
            {
                curProgress++;
            }
            else
            {
                processState = E_PROCESS_STATE.DONE;

                cacheResScreenWidth = resScreenWidth;
            }
        }
    }

    static bool isTexture(String fileName)
    {
        // The extension is the text after the last dot with options removed, compared in upper
        // case.
        String fileUpper = getFileUpperExtension(fileName);
        if (fileUpper == "PNG" || fileUpper == "JPG")
        {
            return true;
        }
        return false;
    }

    static bool isSprite(String fileName)
    {
        String fileUpper = getFileUpperExtension(fileName);
        if (fileUpper == "BIN")
        {
            return true;
        }
        return false;
    }

    private static PhysicMaterial loadPhysicMaterial(String fileName)
    {
        try
        {
            return (PhysicMaterial)Resources.Load(getResoFileName (getFileNameWithoutExtension (fileName)), typeof(PhysicMaterial));
        }
        catch
        {
            Debugger.addError("Error load physicMaterial '" + fileName + "'");
            return null;
        }
    }

    static SpriteData loadSprite(String fileName)
    {
        try
        {
            byte[] data = loadBytes(fileName);

            if (data != null)
            {
                return Spriter.loadSprite(data);
            }
            else
            {
                Debugger.addError("Error load sprite '" + fileName + "'");
            }

        }
        catch
        {
            Debugger.addError("Error load sprite '" + fileName + "'");
        }
        return null;
    }

    static CFontData loadFontData(String fileName)
    {
        try
        {
            byte[] data = loadBytes(fileName);

            if (data != null)
            {
                return new CFontData(data);
            }
            else
            {
                Debugger.addError("Error load sprite '" + fileName + "'");
            }

        }
        catch
        {
            Debugger.addError("Error load sprite '" + fileName + "'");
        }
        return null;
    }



    static String getResName()
    {
        // E.g. width 960 gives '960x'.
        return ((int)resScreenWidth).ToString() + "x";
    }

    static String getGuiName()
    {
        // E.g. GUI size (1024,768) gives '1024x768'.
        return ((int)guiScreenSize.x).ToString() + "x" + ((int)guiScreenSize.y).ToString();
    }

    static String getCommonName()
    {
        return "common " + guiCommon.ToString();
    }

    /// <summary>
    /// Cuts at the last ' -', so 'ui/bg.png -bilinear' becomes 'ui/bg.png'; names without it come
    /// back unchanged.
    /// </summary>
    static String getOnlyFileName(String fileName)
    {
        int idx = fileName.LastIndexOf(" -");
        if (idx >= 0)
        {
            return fileName.Substring(0, idx);
        }
        return fileName;
    }

    static String getResoFileName(String fileName)
    {
        fileName = getOnlyFileName(fileName);
        fileName = fileName.Replace("@x@", getGuiName());
        fileName = fileName.Replace("@X@", getGuiName());
        fileName = fileName.Replace("@x", getResName());
        fileName = fileName.Replace("@X", getResName());
        fileName = fileName.Replace("common @", getCommonName());
        return fileName;
    }

    /// <summary>
    /// Returns the options with their leading ' -' in upper case, e.g. ' -BILINEAR', or an empty
    /// string when there are none.
    /// </summary>
    static String getFileUpperOptions(String fileName)
    {
        int idx = fileName.LastIndexOf(" -");
        if (idx >= 0)
        {
            return fileName.Substring(idx, fileName.Length - idx).ToUpper();
        }
        return String.Empty;
    }

    /// <summary>
    /// Cuts at the last dot, which also drops any options written after the extension.
    /// </summary>
    static String getFileNameWithoutExtension(String fileName)
    {
        int idx = fileName.LastIndexOf('.');
        if (idx >= 0)
        {
            fileName = fileName.Substring(0, idx);
        }
        return fileName;
    }

    /// <summary>
    /// E.g. 'ui/bg.png -bilinear' gives 'png -bilinear' after the dot, then 'PNG'.
    /// </summary>
    static String getFileUpperExtension(String fileName)
    {
        int idx = fileName.LastIndexOf('.');
        if (idx >= 0)
        {
            fileName = fileName.Substring(idx + 1, fileName.Length - idx - 1);
        }
        idx = fileName.LastIndexOf(" -");
        if (idx >= 0)
        {
            fileName = fileName.Substring(0, idx);
        }
        return fileName.ToUpper();
    }

    public static CFont getWhiteNormalFont()
    {
        return normalFont1;
    }

    public static CFont getBlackNormalFont()
    {
        return normalFont2;
    }

    public static CFont getWhiteSmallFont()
    {
        return smallFont1;
    }

    public static CFont getBlackSmallFont()
    {
        return smallFont2;
    }

    /// <summary>
    /// When given, the special font is added to the shared data before the English one. White and
    /// black fonts are built from the same CFontData, and the old fonts are released first.
    /// </summary>
    public static void loadNormalFont(String enFontName, String specFontName)
    {
        CFontData fontData = new CFontData();
        if (specFontName != null && specFontName.Length > 0)
        {
            fontData.add(loadFontData(specFontName));
        }
        fontData.add(loadFontData(enFontName));

        if (normalFont1 != null)
        {
            normalFont1.release();
        }
        normalFont1 = new CFont(fontData, new Color(1, 1, 1, 1));

        if (normalFont2 != null)
        {
            normalFont2.release();
        }
        normalFont2 = new CFont(fontData, new Color(0, 0, 0, 1));
    }

    /// <summary>
    /// Same steps as loadNormalFont, applied to the small white and black pair.
    /// </summary>
    public static void loadSmallFont(String enFontName, String specFontName)
    {
        CFontData fontData = new CFontData();
        if (specFontName != null && specFontName.Length > 0)
        {
            fontData.add(loadFontData(specFontName));
        }
        fontData.add(loadFontData(enFontName));

        if (smallFont1 != null)
        {
            smallFont1.release();
        }
        smallFont1 = new CFont(fontData, new Color(1, 1, 1, 1));

        if (smallFont2 != null)
        {
            smallFont2.release();
        }
        smallFont2 = new CFont(fontData, new Color(0, 0, 0, 1));
    }

    /// <summary>
    /// Each text registered through regText is told to pick up the current fonts.
    /// </summary>
    public static void onReloadFonts()
    {
        for (int i = 0; i < texts.Count; i++)
        {
            ((CText)texts[i]).updateFont();
        }
    }

    /// <summary>
    /// Compares by reference; registering the same object a second time is logged and ignored.
    /// </summary>
    public static void regText(CText text)
    {
        bool isExist = false;

        for (int i = 0; i < texts.Count; i++)
        {
            if (texts[i] == text)
            {
                isExist = true;
                break;
            }
        }
        if (!isExist)
        {
            texts.Add(text);
        }
        else
        {
            Debugger.addError("Text already aded");
        }
    }

    /// <summary>
    /// Removes the first matching reference; a text that was never registered is ignored without an
    /// error.
    /// </summary>
    public static void unregText(CText text)
    {
        for (int i = 0; i < texts.Count; i++)
        {
            if (texts[i] == text)
            {
                texts.RemoveAt(i);
                break;
            }
        }
    }
}
