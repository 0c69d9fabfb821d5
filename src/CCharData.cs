/*
 * Reads one glyph from a font stream and paints it into a texture. The record holds three metrics,
 * then an optional grid of per-pixel values stored column by column, and each short passes through
 * Utils.reverseShort.
 */
using UnityEngine;
using System.IO;

public class CCharData
{
    private short deltaX;
    private short deltaY;
    private short realWidth;

    private short[][] lines;

    public CCharData(BinaryReader bin, int version)
    {

        deltaX = Utils.reverseShort(bin.ReadInt16());
        deltaY = Utils.reverseShort(bin.ReadInt16());
        realWidth = Utils.reverseShort(bin.ReadInt16());
        short width = Utils.reverseShort(bin.ReadInt16());
        // A width of zero or less means an empty glyph, and no height field follows it in the
        // stream.
        if (width <= 0)
        {
            lines = null;
        }
        else
        {
            lines = new short[width][];
            short height = Utils.reverseShort(bin.ReadInt16());
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = new short[height];
                for (int j = 0; j < height; j++)
                {
                    lines[i][j] = Utils.reverseShort(bin.ReadInt16());
                }
            }
        }
    }

    /// <summary>
    /// startX and startY count from the texture's top-left, so rows are flipped for Texture2D,
    /// whose y runs upward. Each pixel gets the colour with its alpha scaled by 1 - value/255: with
    /// alpha 1, value 0 gives 1, 64 gives about 0.75 and 255 gives 0. The caller must call Apply.
    /// </summary>
    public void drawToTexture(Texture2D tex, Color color, int startX, int startY)
    {
        if (lines != null)
        {
            float aa;
            for (int i = 0; i < lines.Length; i++)
            {
                for (int j = 0; j < lines[i].Length; j++)
                {
                    aa = lines[i][j];
                    tex.SetPixel(startX + i, tex.height - 1 - (startY + j), new Color(color.r, color.g, color.b, color.a - color.a * aa / 255.0f));
                }
            }
        }
    }

    public short getRealWidth()
    {
        return realWidth;
    }

    public short getWidth()
    {
        if (lines == null)
            return 0;
        return (short)lines.Length;
    }

    /// <summary>
    /// Height is taken from the first column, because every column shares the length read once in
    /// the constructor.
    /// </summary>
    public short getHeight()
    {
        if (lines == null)
            return 0;
        return (short)lines[0].Length;
    }

    public short getDeltaX()
    {
        return deltaX;
    }

    public short getDeltaY()
    {
        return deltaY;
    }
}
