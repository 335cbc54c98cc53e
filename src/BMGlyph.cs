using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// BMGlyph class contains the description of the characters within the texture atlas.
/// </summary>

[System.Serializable]
public class BMGlyph
{
	public int index;	// Character ID
	public int x;		// Glyph's X coordinate within the atlas
	public int y;		// Glyph's Y coordinate within the atlas
	public int width;	// Glyph's width within the atlas
	public int height;	// Glyph's height within the atlas
	public int offsetX;	// Hotspot's X coordinate
	public int offsetY;	// Hotspot's Y coordinate
	public int advance; // How much to advance the print position by
	public int channel;	// Bit field: 1 = blue, 2 = green, 4 = red, 8 = alpha, 15 = all.

	/// <summary>
	/// Flat list of pairs: previous character id, then kerning amount.
	/// </summary>
	public List<int> kerning;

	/// <summary>
	/// Convenience function that returns the amount of kerning specified for the character.
	/// </summary>

	public int GetKerning (int previousChar)
	{
		// previousChar 0 means there is no previous character, so there is no kerning.
		if (kerning != null && previousChar != 0)
		{
			for (int i = 0, imax = kerning.Count; i < imax; i += 2)
			{
				if (kerning[i] == previousChar)
					return kerning[i + 1];
			}
		}
		return 0;
	}

	/// <summary>
	/// Sets the amount of kerning for the specified glyph ID.
	/// </summary>

	public void SetKerning (int previousChar, int amount)
	{
		if (kerning == null) kerning = new List<int>();

		// An existing pair is updated in place, so each previous character appears at most once.
		for (int i = 0; i < kerning.Count; i += 2)
		{
			if (kerning[i] == previousChar)
			{
				kerning[i + 1] = amount;
				return;
			}
		}

		kerning.Add(previousChar);
		kerning.Add(amount);
	}

	/// <summary>
	/// Trims the glyph so that it fits within the box specified by the two points
	/// </summary>
	public void Trim (int xMin, int yMin, int xMax, int yMax)
	{
		// The right and bottom edges are taken before the left and top trim changes x, y, width
		// and height.
		int x1 = x + width;
		int y1 = y + height;

		if (x < xMin)
		{
			// The offset moves with the trim so the remaining pixels keep their place, e.g. x=5
			// and xMin=8 give x=8, width-3 and offsetX+3.
			int overflow = xMin - x;
			x += overflow;
			width -= overflow;
			offsetX += overflow;
		}

		if (y < yMin)
		{
			int overflow = yMin - y;
			y += overflow;
			height -= overflow;
			offsetY += overflow;
		}

		if (x1 > xMax) width -= x1 - xMax;
		if (y1 > yMax) height -= y1 - yMax;
	}
}
