/*
 * Loads a font's glyph table from a binary stream, keying each CCharData by its character code.
 * Several tables can be merged, and the largest glyph sizes set CFont's atlas cells.
 */
using System.Collections;
using System.IO;
using UnityEngine;


public class CFontData
{
    private Hashtable chars;
    private float height;

    public CFontData(Stream stream)
    {
        create(stream);
    }

    /// <summary>
    /// Starts empty with height 0, to be filled through add().
    /// </summary>
    public CFontData()
    {
        chars = new Hashtable();
    }

    public CFontData(byte[] bytes)
    {
        MemoryStream stream = new MemoryStream(bytes.Length);
        stream.Write(bytes, 0, bytes.Length);
        stream.Position = 0;
        create(stream);
        stream.Close();
    }

    public CCharData findChar(char c)
    {
        if (chars.Contains(c))
        {
            return (CCharData)chars[c];
        }
        return null;
    }

    /// <summary>
    /// Merges another table: characters already present keep their data, and the larger height is
    /// kept.
    /// </summary>
    public void add(CFontData fontData)
    {
        foreach (DictionaryEntry aa in fontData.chars)
        {
            if (!chars.Contains(aa.Key))
            {
                chars.Add(aa.Key, aa.Value);
            }
        }
        if (fontData.height > height)
        {
            height = fontData.height;
        }
    }

    public ICollection getChars()
    {
        return chars.Keys;
    }

    public float getHeight()
    {
        return height;
    }

    /// <summary>
    /// Returns 0 for an empty table, and glyphs without a bitmap count as width 0.
    /// </summary>
    public int calcMaxWidth()
    {
        int aa = 0;
        foreach (char c in chars.Keys)
        {
            if (aa < ((CCharData)chars[c]).getWidth())
            {
                aa = ((CCharData)chars[c]).getWidth();
            }
        }

        return aa;
    }

    public int calcMaxHeight()
    {
        int aa = 0;
        foreach (char c in chars.Keys)
        {
            if (aa < ((CCharData)chars[c]).getHeight())
            {
                aa = ((CCharData)chars[c]).getHeight();
            }
        }

        return aa;
    }

    /// <summary>
    /// The stream holds the version (int), the height (short) and the glyph count (int), then for
    /// each glyph its code followed by its CCharData record. Each value passes through
    /// Utils.reverseInt or Utils.reverseShort.
    /// </summary>
    private void create(Stream stream)
    {
        chars = new Hashtable();
        BinaryReader bin = new BinaryReader(stream);
        int version = Utils.reverseInt(bin.ReadInt32());
        height = Utils.reverseShort(bin.ReadInt16());
        int bb = Utils.reverseInt(bin.ReadInt32());
        for (int i = 0; i < bb; i++)
        {
            char c = (char)Utils.reverseShort(bin.ReadInt16());
            CCharData data = new CCharData(bin, version);
            // Hashtable.Add throws on a duplicate code, which ends the load.
            chars.Add(c, data);
        }
    }
}
