/*
 * Builds glyphs on demand into one shared atlas texture of equal cells, each fitting the widest
 * and tallest glyph plus a one-pixel border. useChars reference-counts characters and draws a new
 * glyph into a free cell, or into the cell of a glyph whose count has dropped to zero. unuseChars
 * lowers the counts, and getChar returns the cached CChar, so text should pass through useChars
 * first.
 */
using System.Collections;
using UnityEngine;

public class CFont : CObject
{
    private CFontData fontData;
    private RszTexture tex;
    private Color color;
    private int regionWidth;
    private int regionHeight;

    private CCache[][] cells;
    private Hashtable caches;

    public CFont(CFontData _fontData, Color _color)
    {
        fontData = _fontData;
        color = _color;

        // The +2 leaves a transparent pixel on each side, since a glyph is drawn one pixel inside
        // its cell, so bilinear sampling does not pick up neighbouring glyphs.
        regionWidth = fontData.calcMaxWidth() + 2;
        regionHeight = fontData.calcMaxHeight() + 2;

        tex = new RszTexture();
        // Leaves room for 8 cells per side, passed through Utils.calcMultiply2.
        tex.orignWidth = Utils.calcMultiply2(regionWidth * 8);
        tex.orignHeight = Utils.calcMultiply2(regionHeight * 8);
        tex.orignTex = new Texture2D(tex.orignWidth, tex.orignHeight, TextureFormat.ARGB32, false);
        // Every pixel starts fully transparent, so empty cells and borders draw nothing.
        for (int i = 0; i < tex.orignWidth; i++)
        {
            for (int j = 0; j < tex.orignHeight; j++)
            {
                tex.orignTex.SetPixel(i, j, new Color(0, 0, 0, 0));
            }
        }
        tex.orignTex.filterMode = FilterMode.Bilinear;
        tex.orignTex.wrapMode = TextureWrapMode.Clamp;
        tex.orignTex.anisoLevel = 0;

        // The cell counts use integer division, so any remainder of pixels is left unused.
        int cellNumI = tex.orignWidth / regionWidth;
        int cellNumJ = tex.orignHeight / regionHeight;
        cells = new CCache[cellNumI][];
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i] = new CCache[cellNumJ];
            for (int j = 0; j < cells[i].Length; j++)
            {
                cells[i][j] = null;
            }
        }

        caches = new Hashtable();
    }

    public override void release()
    {
        base.release();
        // Releases every cached glyph mesh, then the atlas texture.
        foreach (DictionaryEntry aa in caches)
        {
            CCache cache = (CCache)aa.Value;
            cache.ch.release();
        }
        if (tex.orignTex != null)
            Object.DestroyImmediate(tex.orignTex);
    }

    public void useChars(string text)
    {
        bool needApply = false;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] != '\n')
            {
                // A known character only gains a use, counted once per occurrence, so "aa" adds 2.
                if (caches.Contains(text[i]))
                {
                    CCache cache = (CCache)caches[text[i]];
                    cache.uses++;
                }
                else
                {
                    int cellI;
                    int cellJ;
                    // findFreeCell may evict an unused glyph to make room; -1 means every cell is
                    // in use.
                    findFreeCell(out cellI, out cellJ);
                    if (cellI >= 0 && cellJ >= 0)
                    {
                        CCharData charData = fontData.findChar(text[i]);
                        if (charData == null)
                        {
                            Debugger.addError("char data for '" + text[i] + "' not found");
                            // The cell found stays empty and is picked again by a later search.
                            continue;
                        }

                        CCache cache = new CCache();
                        cache.ch = new CChar(this, cellI * regionWidth + 1, cellJ * regionHeight + 1, charData.getWidth(), charData.getHeight(), charData.getDeltaX(), -charData.getDeltaY() - charData.getHeight(), charData.getRealWidth());
                        // The whole cell, border included, is cleared so an evicted glyph leaves
                        // no pixels behind; rows count from the top, as in drawToTexture.
                        for (int i1 = 0; i1 < regionWidth; i1++)
                        {
                            for (int j1 = 0; j1 < regionHeight; j1++)
                            {
                                tex.orignTex.SetPixel(cellI * regionWidth + i1, tex.orignHeight - 1 - (cellJ * regionHeight + j1), new Color(0, 0, 0, 0));
                            }
                        }
                        charData.drawToTexture(tex.orignTex, color, (int)cache.ch.getTexStartX(), (int)cache.ch.getTexStartY());
                        needApply = true;
                        cache.uses = 1;
                        cache.i = cellI;
                        cache.j = cellJ;
                        cells[cellI][cellJ] = cache;
                        caches.Add(text[i], cache);
                    }
                    else
                    {
                        Debugger.addError("free cell for '" + text[i] + "' not found");
                    }

                }
            }
        }
        if (needApply)
        {
            // One Apply uploads every glyph drawn by this call.
            tex.orignTex.Apply();
        }
    }

    public void unuseChars(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] != '\n')
            {
                // The Hashtable indexer gives null for an absent key, so characters never cached
                // are skipped. Counts may fall below zero, and findFreeCell treats any count of
                // zero or less as free.
                CCache cache = (CCache)caches[text[i]];
                if (cache != null)
                {
                    cache.uses--;
                }
            }
        }
    }


    /// <summary>
    /// Returns null, with a logged error, for a character not loaded through useChars.
    /// </summary>
    public CChar getChar(char c)
    {
        if (caches.Contains(c))
        {
            CCache cache = (CCache)caches[c];
            return cache.ch;
        }
        Debugger.addError("char '" + c + "' not found");
        return null;
    }

    public RszTexture getTexture()
    {
        return tex;
    }

    public float getHeight()
    {
        return fontData.getHeight();
    }

    /// <summary>
    /// Empty cells are taken first, scanning i and then j. Otherwise the first Hashtable entry with
    /// no uses is evicted, in the table's enumeration order.
    /// </summary>
    private void findFreeCell(out int cellI, out int cellJ)
    {
        cellI = -1;
        cellJ = -1;

        //find free first
        for (int i = 0; i < cells.Length; i++)
        {
            for (int j = 0; j < cells[i].Length; j++)
            {
                if (cells[i][j] == null)
                {
                    cellI = i;
                    cellJ = j;
                    return;
                }
            }
        }

        //free first unused cache
        foreach (DictionaryEntry aa in caches)
        {
            CCache cache = (CCache)aa.Value;
            if (cache.uses <= 0)
            {
                cellI = cache.i;
                cellJ = cache.j;

                cells[cache.i][cache.j] = null;
                cache.ch.release();
                caches.Remove(aa.Key);

                // Returning right after Remove matters, because the enumeration must not continue
                // once the table has changed.
                return;
            }
        }
    }

    private class CCache
    {
        public CChar ch;
        /// <summary>
        /// The reference count from useChars and unuseChars; i and j locate the cell.
        /// </summary>
        public long uses;
        public int i;
        public int j;
    }
}
